using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Win32;
using LibGlobal;

namespace UCAlarm
{
    /// <summary>
    /// After the user answered the install popup: the next automatic run is the next time of the alarm schedule
    /// (Setting.xml, as QuaneTix's clsSettingSchedule reads it), kept as Parameters\NextAutomatic.
    /// </summary>
    public class clsSettingScheduleAutomatic
    {
        public void SettingScheduleAutomatic()
        {
            DateTime? next = NextRun(DateTime.Now);
            if (next != null)
            {
                Registry.SetValue(@"HKEY_USERS\.DEFAULT\Software\GALRALIO\SELSALIO Update Center\Parameters", "NextAutomatic", next.Value.ToString("yyyy-MM-dd HH:mm"));
            }
        }

        /// <summary>
        /// The first scheduled time after now (day one of clsEnum.UpdateDay, time HH:mm), or null without a schedule.
        /// </summary>
        public static DateTime? NextRun(DateTime now)
        {
            if (!File.Exists(clsGlobal.FILE_POOL_SETTING)) return null;
            DateTime? next = null;
            foreach (XElement schedule in XElement.Load(clsGlobal.FILE_POOL_SETTING).Elements("schedule"))
            {
                clsEnum.UpdateDay day;
                TimeSpan time;
                if (!Enum.TryParse((string)schedule.Attribute("day"), out day) || !TimeSpan.TryParse((string)schedule.Attribute("time"), out time)) continue;
                for (int i = 0; i <= 7; i++)
                {
                    DateTime candidate = now.Date.AddDays(i) + time;
                    int weekday = candidate.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)candidate.DayOfWeek;
                    if (candidate > now && (day == clsEnum.UpdateDay.Everyday || (int)day == weekday))
                    {
                        if (next == null || candidate < next) next = candidate;
                        break;
                    }
                }
            }
            return next;
        }
    }
}
