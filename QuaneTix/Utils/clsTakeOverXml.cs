using System.IO;
using System.Xml.Linq;
using LibGlobal;

namespace QuaneTix.Utils
{
    /// <summary>
    /// The install that a started program hands over (clsGlobal.File_TAKEOVER): &lt;root&gt;&lt;setuptype&gt;Full|Required&lt;/setuptype&gt;&lt;/root&gt;.
    /// </summary>
    public class clsTakeOverXml
    {
        public static clsTakeOverXml Instance = new clsTakeOverXml();

        public bool Exists
        {
            get { return File.Exists(clsGlobal.File_TAKEOVER); }
        }

        /// <summary>
        /// Required unless the file asks for the full list.
        /// </summary>
        public clsType.SetupType SetupType
        {
            get
            {
                try
                {
                    return (string)XElement.Load(clsGlobal.File_TAKEOVER).Element("setuptype") == "Full" ? clsType.SetupType.Full : clsType.SetupType.Required;
                }
                catch
                {
                    return clsType.SetupType.Required;
                }
            }
        }
    }
}
