using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using LibGlobal;

namespace LibBeforeConCheck
{
    /// <summary>
    /// The device list of this PC, clsGlobal.FILE_DRIVER (Driver.xml, written by PnpDetect.PnpStart): under
    /// DRIVER_LIST one element per device, named by its type, with VER, DRIVERVERSION, DRIVERDATE, STATUS, NAME,
    /// PROVIDER and DETECTS/DETECT. Read once and kept until Refresh().
    /// </summary>
    public class clsDriverXml
    {
        public static clsDriverXml Instance = new clsDriverXml();

        private List<XElement> devices;

        private clsDriverXml()
        {
        }

        private List<XElement> Devices
        {
            get
            {
                lock (this)
                {
                    if (devices == null)
                    {
                        devices = File.Exists(clsGlobal.FILE_DRIVER)
                            ? XElement.Load(clsGlobal.FILE_DRIVER).Elements().Where(e => e.Element("DETECTS") != null).ToList()
                            : new List<XElement>();
                    }
                    return devices;
                }
            }
        }

        /// <summary>
        /// Reads Driver.xml again, after PnpStart has rewritten it.
        /// </summary>
        public void Refresh()
        {
            lock (this)
            {
                devices = null;
            }
        }

        private static IEnumerable<string> Detects(XElement device)
        {
            return device.Element("DETECTS").Elements("DETECT").Select(d => d.Value.Trim()).Where(d => d != "");
        }

        /// <summary>
        /// The rule of clsPoolXml.CheckHWKEY: after "\\" is collapsed, the shorter id is the start of the longer one.
        /// </summary>
        private static bool IsSameHWKEY(string strHwid, string subHwid)
        {
            strHwid = strHwid.Replace(@"\\", @"\").Trim();
            subHwid = subHwid.Replace(@"\\", @"\").Trim();
            return strHwid != "" && subHwid != "" &&
                (strHwid.Length <= subHwid.Length ? subHwid.StartsWith(strHwid) : strHwid.StartsWith(subHwid));
        }

        private XElement Find(string hwid)
        {
            return Devices.FirstOrDefault(device => Detects(device).Any(d => IsSameHWKEY(d, hwid ?? "")));
        }

        private static string Value(XElement device, string name)
        {
            return device == null || device.Element(name) == null ? "" : device.Element(name).Value.Trim();
        }

        public string GetItemVersion(string hwid)
        {
            return Value(Find(hwid), "DRIVERVERSION");
        }

        public string GetItemDate(string hwid)
        {
            return Value(Find(hwid), "DRIVERDATE");
        }

        /// <summary>
        /// The type of the device with that id: the name of its element.
        /// </summary>
        public string GetItemType(string hwid)
        {
            XElement device = Find(hwid);
            return device == null ? "" : device.Name.LocalName;
        }

        /// <summary>
        /// The installed version of the device that an install condition names: its value is
        /// "version^!^hwid[,hwid...]"; the first of those devices with a version gives it.
        /// </summary>
        public string GetItemVersion(string con, string str, string value)
        {
            if (value == null || !value.Contains("^!^")) return "";
            foreach (string hwid in value.Substring(value.LastIndexOf("^!^") + 3).Split(','))
            {
                string version = GetItemVersion(hwid);
                if (version != "") return version;
            }
            return "";
        }

        public bool CheckHWKEY(string hwkey)
        {
            return Find(hwkey) != null;
        }

        /// <summary>
        /// The DETECT id of the first device on this PC that one of the ids matches, or "".
        /// </summary>
        public string CheckHWKEY(List<string> hwids)
        {
            foreach (string hwid in hwids ?? new List<string>())
            {
                XElement device = Find(hwid);
                if (device != null) return Detects(device).First(d => IsSameHWKEY(d, hwid));
            }
            return "";
        }

        public bool IsDriverType(string typeName)
        {
            return Devices.Any(device => string.Equals(device.Name.LocalName, typeName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// One DriverItem (NAME, DETECT ids, DRIVERVERSION) per device of that type.
        /// </summary>
        public List<clsEnum.DriverItem> GetHWID(string typeName)
        {
            return Devices.Where(device => string.Equals(device.Name.LocalName, typeName, StringComparison.OrdinalIgnoreCase))
                .Select(device => new clsEnum.DriverItem { Name = Value(device, "NAME"), HWID = Detects(device).ToList(), Version = Value(device, "DRIVERVERSION") })
                .ToList();
        }

        /// <summary>
        /// The folder a path token (%WINDIR%, %PROGRAMFILES%, %REG% ...) stands for, as the install conditions read it.
        /// </summary>
        public string GetDefaultPath(string token, string regPath)
        {
            return clsInstallCheck.Instance.GetDefaultPath(token, regPath);
        }
    }
}
