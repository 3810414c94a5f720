/*
 * Reads and writes the alarm entries as "day time" strings. GetSchedule gives an empty array when
 * the file is missing or cannot be read. SetSchedule rewrites the whole file from the given
 * entries.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using LibGlobal;

namespace QuaneTix.Utils
{
    /// <summary>
    /// The alarm schedule in clsGlobal.FILE_POOL_SETTING (Setting.xml): &lt;root&gt;&lt;schedule day="Monday" time="10:00" /&gt;...&lt;/root&gt;,
    /// day one of clsEnum.UpdateDay. Each entry reads "day time".
    /// </summary>
    public class clsSettingSchedule
    {
        public string[] GetSchedule()
        {
            try
            {
                if (!File.Exists(clsGlobal.FILE_POOL_SETTING)) return new string[0];
                // A missing attribute reads as null and joins as empty, so an entry without a time
                // reads as "Monday ".
                return XElement.Load(clsGlobal.FILE_POOL_SETTING).Elements("schedule")
                    .Select(s => (string)s.Attribute("day") + " " + (string)s.Attribute("time")).ToArray();
            }
            catch
            {
                return new string[0];
            }
        }

        public void SetSchedule(string[] schedule)
        {
            // Entries that do not split into exactly two parts on a space are dropped: "Monday
            // 10:00" is kept, while "Monday" is not.
            new XElement("root", schedule.Select(s => s.Split(' ')).Where(s => s.Length == 2)
                .Select(s => new XElement("schedule", new XAttribute("day", s[0]), new XAttribute("time", s[1]))))
                .Save(clsGlobal.FILE_POOL_SETTING);
        }
    }
}
