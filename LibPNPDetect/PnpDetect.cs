/*
 * Builds a driver inventory XML file for this machine from the Windows device tree. PnpStart
 * settles the model, hardware type and language, then Init loads the HW_DB.XML category database
 * and clears the per-run lists, CreateDriverXML writes a fresh file with header fields and an
 * SMBIOS entry, and GetDeviceList walks the device set from SetupAPI. Each kept device is
 * classified through HW_DB.XML, hw_list.ini and the registry, sorted into category lists, filtered
 * per category and appended to that file by DeviceNodeAdd, followed by model entries from a device
 * list XML and feature entries. Because DeviceNodeAdd reopens the file CreateDriverXML wrote, that
 * call order is required.
 */
using System;
using System.Xml;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Management;
using System.Text.RegularExpressions;
using System.Text;
using System.Runtime.InteropServices.ComTypes;
using Microsoft.Win32;
using System.Windows.Forms;
using LibGlobal;

namespace LibPNPDetect
{
    /// <summary>
    /// An instance holds one run's state: the loaded HW_DB document, the category lists and the
    /// output path. Each PnpStart call resets and refills all of it, so an instance is reused by
    /// calling PnpStart again. The lists are not meant to be filled from outside.
    /// </summary>
    public class PnpDetect
    {
        #region DLL imports
        // CONSTANTS
        private const int DIGCF_PRESENT = 0x00000002;
        private const int DIGCF_ALLCLASSES = 0x00000004;
        private const int DN_STARTED = 0x00000008; // Is currently in a started state * code per OSR list
        /// <summary>
        /// Compared with the stored status code in the Set…DeviceAdd writers. A positive status
        /// equal to 22 is written unchanged, while every other positive status is written as "0".
        /// </summary>
        private const int CM_PROB_DISABLED = 22;
        /// <summary>
        /// CM_LOCATE_DEVNODE_NORMAL and CM_REENUMERATE_NORMAL pass no flags to the two CfgMgr32
        /// calls in ScanForHardwareChanges. CR_SUCCESS is the zero code both calls return when they
        /// succeed.
        /// </summary>
        public const Int32 CM_LOCATE_DEVNODE_NORMAL = 0x00000000;
        public const Int32 CM_REENUMERATE_NORMAL = 0x00000000;
        public const int CR_SUCCESS = 0;

        /// <summary>
        /// CSIDL codes passed straight to SHGetSpecialFolderPath as integers. MyDocuments and
        /// Personal share 0x05, so they are aliases and name the same folder.
        /// </summary>
        public enum SpecialFolder
        {
            Desktop = 0x00,
            Internet = 0x01,
            Programs = 0x02,
            Controls = 0x03,
            Printers = 0x04,
            Personal = 0x05,
            Favorites = 0x06,
            Startup = 0x07,
            Recent = 0x08,
            SendTo = 0x09,
            BitBucket = 0x0a,
            StartMenu = 0x0b,
            MyDocuments = 0x05,
            MyMusic = 0x0d,
            MyVideo = 0x0e,
            DesktopDirectory = 0x10,
            Drives = 0x11,
            Network = 0x12,
            NetHood = 0x13,
            Fonts = 0x14,
            Templates = 0x15,
            CommonStartMenu = 0x16,
            CommonPrograms = 0x17,
            CommonStartup = 0x18,
            CommonDesktopDirectory = 0x19,
            AppData = 0x1a,
            PrintHood = 0x1b,
            LocalAppData = 0x1c,
            AltStartup = 0x1d,
            CommonAltStartup = 0x1e,
            CommonFavorite = 0x1f,
            InternetCache = 0x20,
            Cookies = 0x21,
            History = 0x22,
            CommonAppData = 0x23,
            Windows = 0x24,
            System = 0x25,
            ProgramFiles = 0x26,
            MyPictures = 0x27,
            Profile = 0x28,
            SystemX86 = 0x29,
            ProgramFilesX86 = 0x2a,
            ProgramFilesCommon = 0x2b,
            ProgramFilesCommon86 = 0x2c,
            CommonTemplates = 0x2d,
            CommonDocuments = 0x2e,
            CommonAdminTools = 0x2f,
            AdminTools = 0x30,
            Connections = 0x31,
            CommonMusic = 0x35,
            CommonPictures = 0x36,
            CommonViedo = 0x37,
            Resource = 0x38,
        }

        /// <summary>
        /// CONFIGRET codes returned by Configuration Manager functions. GetDeviceList stores the
        /// CM_Get_DevNode_Status result as a decimal string, so these numbers are what appear in
        /// STATUS, and CR_NO_SUCH_DEVNODE (13) marks a device that is known but has no live node.
        /// Names that share a value, such as CR_INVALID_DEVINST and CR_INVALID_DEVNODE, are
        /// aliases.
        /// </summary>
        private enum PNP_ERROR_CODES : int
        {
            CR_SUCCESS = 0,
            CR_DEFAULT = 1,
            CR_OUT_OF_MEMORY = 2,
            CR_INVALID_POINTER = 3,
            CR_INVALID_FLAG = 4,
            CR_INVALID_DEVNODE = 5,
            CR_INVALID_DEVINST = CR_INVALID_DEVNODE,
            CR_INVALID_RES_DES = 6,
            CR_INVALID_LOG_CONF = 7,
            CR_INVALID_ARBITRATOR = 8,
            CR_INVALID_NODELIST = 9,
            CR_DEVNODE_HAS_REQS = 10,
            CR_DEVINST_HAS_REQS = CR_DEVNODE_HAS_REQS,
            CR_INVALID_RESOURCEID = 11,
            CR_DLVXD_NOT_FOUND = 12,   // WIN 95 ONLY
            CR_NO_SUCH_DEVNODE = 13,
            CR_NO_SUCH_DEVINST = CR_NO_SUCH_DEVNODE,
            CR_NO_MORE_LOG_CONF = 14,
            CR_NO_MORE_RES_DES = 15,
            CR_ALREADY_SUCH_DEVNODE = 16,
            CR_ALREADY_SUCH_DEVINST = CR_ALREADY_SUCH_DEVNODE,
            CR_INVALID_RANGE_LIST = 17,
            CR_INVALID_RANGE = 18,
            CR_FAILURE = 19,
            CR_NO_SUCH_LOGICAL_DEV = 20,
            CR_CREATE_BLOCKED = 21,
            CR_NOT_SYSTEM_VM = 22,   // WIN 95 ONLY
            CR_REMOVE_VETOED = 23,
            CR_APM_VETOED = 24,   // WIN 95 ONLY
            CR_INVALID_LOAD_TYPE = 25,
            CR_BUFFER_SMALL = 26,
            CR_NO_ARBITRATOR = 27,
            CR_NO_REGISTRY_HANDLE = 28,
            CR_REGISTRY_ERROR = 29,
            CR_INVALID_DEVICE_ID = 30,
            CR_INVALID_DATA = 31,
            CR_INVALID_API = 32,
            CR_DEVLOADER_NOT_READY = 33,
            CR_NEED_RESTART = 34,
            CR_NO_MORE_HW_PROFILES = 35,
            CR_DEVICE_NOT_THERE = 36,
            CR_NO_SUCH_VALUE = 37,
            CR_WRONG_TYPE = 38,
            CR_INVALID_PRIORITY = 39,
            CR_NOT_DISABLEABLE = 40,
            CR_FREE_RESOURCES = 41,
            CR_QUERY_VETOED = 42,
            CR_CANT_SHARE_IRQ = 43,
            CR_NO_DEPENDENT = 44,
            CR_SAME_RESOURCES = 45,
            CR_NO_SUCH_REGISTRY_KEY = 46,
            CR_INVALID_MACHINENAME = 47,   // NT ONLY
            CR_REMOTE_COMM_FAILURE = 48,   // NT ONLY
            CR_MACHINE_UNAVAILABLE = 49,   // NT ONLY
            CR_NO_CM_SERVICES = 50,   // NT ONLY
            CR_ACCESS_DENIED = 51,   // NT ONLY
            CR_CALL_NOT_IMPLEMENTED = 52,
            CR_INVALID_PROPERTY = 53,
            CR_DEVICE_INTERFACE_ACTIVE = 54,
            CR_NO_SUCH_DEVICE_INTERFACE = 55,
            CR_INVALID_REFERENCE_STRING = 56,
            CR_INVALID_CONFLICT_LIST = 57,
            CR_INVALID_INDEX = 58,
            CR_INVALID_STRUCTURE_SIZE = 59
        }

        /// <summary>
        /// SPDRP property codes for SetupDiGetDeviceRegistryProperty. GetDeviceList reads only
        /// DRIVER, CLASS, DEVICEDESC, HARDWAREID, FRIENDLYNAME and LOCATION_INFORMATION.
        /// </summary>
        private enum SetupDiGetDeviceRegistryPropertyEnum : uint
        {
            SPDRP_DEVICEDESC = 0x00000000, // DeviceDesc (R/W)
            SPDRP_HARDWAREID = 0x00000001, // HardwareID (R/W)
            SPDRP_COMPATIBLEIDS = 0x00000002, // CompatibleIDs (R/W)
            SPDRP_UNUSED0 = 0x00000003, // unused
            SPDRP_SERVICE = 0x00000004, // Service (R/W)
            SPDRP_UNUSED1 = 0x00000005, // unused
            SPDRP_UNUSED2 = 0x00000006, // unused
            SPDRP_CLASS = 0x00000007, // Class (R--tied to ClassGUID)
            SPDRP_CLASSGUID = 0x00000008, // ClassGUID (R/W)
            SPDRP_DRIVER = 0x00000009, // Driver (R/W)
            SPDRP_CONFIGFLAGS = 0x0000000A, // ConfigFlags (R/W)
            SPDRP_MFG = 0x0000000B, // Mfg (R/W)
            SPDRP_FRIENDLYNAME = 0x0000000C, // FriendlyName (R/W)
            SPDRP_LOCATION_INFORMATION = 0x0000000D, // LocationInformation (R/W)
            SPDRP_PHYSICAL_DEVICE_OBJECT_NAME = 0x0000000E, // PhysicalDeviceObjectName (R)
            SPDRP_CAPABILITIES = 0x0000000F, // Capabilities (R)
            SPDRP_UI_NUMBER = 0x00000010, // UiNumber (R)
            SPDRP_UPPERFILTERS = 0x00000011, // UpperFilters (R/W)
            SPDRP_LOWERFILTERS = 0x00000012, // LowerFilters (R/W)
            SPDRP_BUSTYPEGUID = 0x00000013, // BusTypeGUID (R)
            SPDRP_LEGACYBUSTYPE = 0x00000014, // LegacyBusType (R)
            SPDRP_BUSNUMBER = 0x00000015, // BusNumber (R)
            SPDRP_ENUMERATOR_NAME = 0x00000016, // Enumerator Name (R)
            SPDRP_SECURITY = 0x00000017, // Security (R/W, binary form)
            SPDRP_SECURITY_SDS = 0x00000018, // Security (W, SDS form)
            SPDRP_DEVTYPE = 0x00000019, // Device Type (R/W)
            SPDRP_EXCLUSIVE = 0x0000001A, // Device is exclusive-access (R/W)
            SPDRP_CHARACTERISTICS = 0x0000001B, // Device Characteristics (R/W)
            SPDRP_ADDRESS = 0x0000001C, // Device Address
            SPDRP_UI_NUMBER_DESC_FORMAT = 0X0000001D, // UiNumberDescFormat (R/W)
            SPDRP_DEVICE_POWER_DATA = 0x0000001E, // Device Power Data (R)
            SPDRP_REMOVAL_POLICY = 0x0000001F, // Removal Policy (R)
            SPDRP_REMOVAL_POLICY_HW_DEFAULT = 0x00000020, // Hardware Removal Policy (R)
            SPDRP_REMOVAL_POLICY_OVERRIDE = 0x00000021, // Removal Policy Override (RW)
            SPDRP_INSTALL_STATE = 0x00000022, // Device Install State (R)
            SPDRP_LOCATION_PATHS = 0x00000023, // Device Location Paths
            SPDRP_BASE_CONTAINERID = 0x00000024  // Base ContainerID (R)
        }

        /// <summary>
        /// Managed form of the SetupAPI device record that SetupDiEnumDeviceInfo fills. cbSize must
        /// be set before each enumeration call, and devInst is the node handle later passed to
        /// CM_Get_DevNode_Status.
        /// </summary>
        private struct SP_DEVINFO_DATA
        {
            public uint cbSize;
            public Guid classGuid;
            public IntPtr devInst;
            public ulong reserved;
        }

        private struct DeviceInfo
        {
            public string STATUS;
            public string VER;
            public string DRIVERDATE;
            public string NAME;            /* 機能名 */
            public string PROVIDER;         /* ベンダ名 */
            public string DETECT;           /* ハードウェアキー */
        }

        /// <summary>
        /// One row per detected device. It is a struct, so every list Add and every local copy in
        /// the writers is independent, and changing CLASS or STATUS on a copy leaves the list entry
        /// as it was. Fields GetDeviceList does not set stay null, and DeviceNodeAdd writes them as
        /// empty text.
        /// </summary>
        private struct DeviceItemList
        {
            public string CLASS;            /* CHIPSET,PROCESSOR,VIDEO,SOUND,LAN,USB,TPAD,IDE,AGP,DRIVER */
            public string DEVICEDESC;       /* デバイス名 */
            public string HARDWAREID;       /* ハードウェアキー */
            public string DRIVER;           /* ドライバキー */
            public string VER;              /* ハードVer */
            public string DRIVERVERSION;    /* ドライバVer */
            public string DRIVERDATE;       /* ドライバ日付 */
            public string STATUS;           /* ステータス */
            public string NAME;             /* 機能名 */
            public string PROVIDER;         /* ベンダ名 */
            public string DETECT;           /* ハードウェアキー */
            public string BUSNO;
            public string DEVNO;
            public string FUNCNO;
            public string ALL_HARDWAREID;
            public string ACTIVESERVICE;
        }

        /// <summary>
        /// Version, provider and date read from the driver's Class registry key by
        /// GetRegDeviceInfo. DRIVERVERSION is copied from VER there, so the two differ only where a
        /// caller overwrites one of them.
        /// </summary>
        private struct RegDeviceInfo
        {
            public string VER;
            public string DRIVERVERSION;
            public string DRIVERDATE;
            public string PROVIDER;
        }

        /// <summary>
        /// Every device that passes the enumerator prefix filter and the duplicate check. It is
        /// filled before the disconnected-device skip, so it can hold devices that reach no
        /// category list.
        /// </summary>
        private List<DeviceItemList> DeviceList = new List<DeviceItemList>();
        /// <summary>
        /// Per-category buffers filled during enumeration and written in a fixed order after it.
        /// Each list's writer applies its own filter before calling DeviceNodeAdd.
        /// </summary>
        private List<DeviceItemList> ChipsetDeviceList = new List<DeviceItemList>();
        private List<DeviceItemList> ProcessorDeviceList = new List<DeviceItemList>();
        private List<DeviceItemList> VideoDeviceList = new List<DeviceItemList>();
        private List<DeviceItemList> SoundDeviceList = new List<DeviceItemList>();
        private List<DeviceItemList> UsbDeviceList = new List<DeviceItemList>();
        private List<DeviceItemList> TpadDeviceList = new List<DeviceItemList>();
        private List<DeviceItemList> IdeDeviceList = new List<DeviceItemList>();
        private List<DeviceItemList> RstDeviceList = new List<DeviceItemList>();
        private List<DeviceItemList> AgpDeviceList = new List<DeviceItemList>();
        private List<DeviceItemList> DriverDeviceList = new List<DeviceItemList>();
        private List<DeviceItemList> EtcDeviceList = new List<DeviceItemList>();
        private List<DeviceItemList> TempDeviceList = new List<DeviceItemList>();
        private List<DeviceItemList> VCPDeviceList = new List<DeviceItemList>();
        /// <summary>
        /// Read only by SetMacAfee, which writes nothing while the list is empty. Init clears it at
        /// the start of each run.
        /// </summary>
        private List<string> MacAfeeList = new List<string>();

        /// <summary>
        /// Hardware IDs already accepted with a non-empty driver key. HWKey_Check against this list
        /// drops a later device whose trimmed ID matches case-insensitively, so the first such
        /// device wins.
        /// </summary>
        private List<string> HardwareidList = new List<string>();
        /// <summary>
        /// IDs placed in a category list. SetXMLDeviceAdd skips any model DETECTS entry that equals
        /// one of these or is a prefix of one, so database entries do not repeat a detected device.
        /// </summary>
        private List<string> HwIdXmlList = new List<string>();

        /// <summary>
        /// Output file path, copied into DriverXML by Init. CreateDriverXML deletes and recreates
        /// this file on every run.
        /// </summary>
        private string sDriverXMLPath = LibGlobal.clsGlobal.FILE_DRIVER;
        /// <summary>
        /// Holds the global subsystem ID recorded by CreateDriverXML; Init empties it first.
        /// </summary>
        private string SUBSYSNO = "";
        private string DriverXML = "";
        private string HW_DB_File = "";
        private string HW_List_File = "";
        /// <summary>
        /// HW_DB.XML, loaded once per run in Init and searched by GetHWTypeNode. Its DEVICE
        /// elements carry an HWKEY attribute, and the element name of a matching DEVICE's parent is
        /// used as the device's category.
        /// </summary>
        private XmlDocument HW_DB_XMLDoc = new XmlDocument();

        /// <summary>
        /// Public result for display: one ListViewItem per accepted device. Columns follow a fixed
        /// order: class, version, driver version, date, status, description, provider, hardware ID,
        /// bus, device, function, driver key and active service.
        /// </summary>
        public List<ListViewItem> TempItemList = new List<ListViewItem>();

        private string SystemUILanguage = string.Empty;
        private string HwType = string.Empty;

        #endregion

        // スペシャルフォルダーパス取得
        [DllImport("shell32")]
        private static extern bool SHGetSpecialFolderPath(
            IntPtr hwndOwner,
            [Out] System.Text.StringBuilder lpszPath,
            int csidl,
            bool fCreate);

        /// <summary>
        /// Fills a 260-character buffer, the Windows MAX_PATH length, with the path for the given
        /// CSIDL code. The native success flag is ignored, so the result is whatever the builder
        /// holds after the call.
        /// </summary>
        public static string GetSpecialFolderPath(SpecialFolder sf)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(260);
            SHGetSpecialFolderPath(IntPtr.Zero, sb, (int)sf, false);
            return sb.ToString();
        }

        //書き込み
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        /// <summary>
        /// Writes one key into an INI section through the kernel32 profile API; the native result
        /// is discarded.
        /// </summary>
        public void WriteValue(string Section, string Key, string Value, string path)
        {
            WritePrivateProfileString(Section, Key, Value, path);
        }

        //読み込み
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);
        /// <summary>
        /// Reads an INI value into a 255-character buffer with "" as the default. A missing file,
        /// section or key therefore returns "", and a longer value comes back cut to the buffer
        /// size. It serves hw_list.ini lookups and the DriverVer read from .inf files.
        /// </summary>
        public string ReadValue(string Section, string Key, string path)
        {
            StringBuilder temp = new StringBuilder(255);
            int i = GetPrivateProfileString(Section, Key, String.Empty, temp, 255, path);
            return temp.ToString();
        }

        //指定したキーが含まれているデバイスノードを検索する。
        [DllImport("CfgMgr32.dll", SetLastError = true)]
        public static extern int CM_Locate_DevNodeA(ref Int32 pdnDevInst, string pDeviceID, Int32 ulFlags);

        //ハードウェアプロファイル内に存在するデバイスノードをスキャンし、ハードウェアツリーに新しいデバイスを登録して、デバイスドライバをロードする。この関数は ConfigManager API の関数のエントリ ポイントルーチンを通じて呼び出される。
        [DllImport("CfgMgr32.dll", SetLastError = true)]
        public static extern int CM_Reenumerate_DevNode(Int32 dnDevInst, Int32 ulFlags);

        /// <summary>
        /// Called with no class GUID and only DIGCF_ALLCLASSES, so the set holds devices of every
        /// class, including ones not present now. GetDeviceList separates those out later by their
        /// status code.
        /// </summary>
        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr SetupDiGetClassDevs([InAttribute] IntPtr classGuid, [MarshalAs(UnmanagedType.LPTStr)] String enumerator, IntPtr parentWindow, UInt32 flags);

        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr SetupDiDestroyDeviceInfoList(IntPtr devInfo);

        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern bool SetupDiEnumDeviceInfo(IntPtr deviceInfoSet, int memberIndex, ref SP_DEVINFO_DATA deviceInfoData);

        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern bool SetupDiGetDeviceRegistryProperty(IntPtr deviceInfoSet, ref SP_DEVINFO_DATA deviceInfoData, uint property, out uint propertyRegDataType, IntPtr propertyBuffer, uint propertyBufferSize, out UInt32 requiredSize);

        /// <summary>
        /// Returns a CONFIGRET code. The callers keep only that code and do not use the Status and
        /// Problem outputs.
        /// </summary>
        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int CM_Get_DevNode_Status(ref uint status, ref uint probNum, IntPtr devInst, Int32 flags);

        /// <summary>
        /// Start 
        /// /// </summary>
        public bool PnpStart(string model, string type, string lang)
        {
            // Runs the whole detection. A null or empty model is stored as empty, which later
            // makes SetXMLDeviceAdd do nothing, while empty type and language fall back to
            // SystemInfo values. Init, CreateDriverXML and GetDeviceList then run in that order.
            // The result is false only when Init or CreateDriverXML throws, for example when
            // HW_DB.XML fails to load or the output cannot be written, because GetDeviceList
            // catches its own errors.
            try
            {
                if (model == String.Empty || model == null)
                {
                    SystemInfo.GetModel = String.Empty;
                }
                else
                {
                    SystemInfo.GetModel = model;
                }

                if (type == String.Empty || type == null)
                {
                    HwType = SystemInfo.GetHardWareType;
                }
                else
                {
                    HwType = type;
                }

                if (lang == String.Empty || lang == null)
                {
                    SystemUILanguage = SystemInfo.GetSystemUILanguage;
                }
                else
                {
                    SystemUILanguage = lang;
                }

                // Initialize
                Init();
                // CreateDriverXMLファイル
                CreateDriverXML();
                // driver.xmlファイル作成
                GetDeviceList();
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Must run before the other two steps. It fixes the output path and both lookup paths
        /// under the install folder's INFO directory and loads HW_DB.XML. A failed load propagates
        /// to PnpStart, which then returns false. The clears make each run start empty, since the
        /// lists are instance fields kept between calls.
        /// </summary>
        private void Init()
        {
            SUBSYSNO = String.Empty;
            DriverXML = sDriverXMLPath;
            HW_DB_File = LibGlobal.clsGlobal.PATH_INSTALL + "\\INFO\\HW_DB.XML";
            HW_List_File = LibGlobal.clsGlobal.PATH_INSTALL + "\\INFO\\hw_list.ini";

            HW_DB_XMLDoc.Load(HW_DB_File);
            DeviceList.Clear();
            ChipsetDeviceList.Clear();
            ProcessorDeviceList.Clear();
            VideoDeviceList.Clear();
            SoundDeviceList.Clear();
            UsbDeviceList.Clear();
            TpadDeviceList.Clear();
            IdeDeviceList.Clear();
            AgpDeviceList.Clear();
            DriverDeviceList.Clear();
            EtcDeviceList.Clear();
            TempDeviceList.Clear();
            RstDeviceList.Clear();
            VCPDeviceList.Clear();
            HardwareidList.Clear();
            HwIdXmlList.Clear();
            TempItemList.Clear();
            MacAfeeList.Clear();
        }
        private void CreateDriverXML()
        {
            // Deletes any previous output, so each run starts from a file holding only the header
            // and the SMBIOS entry. Every later DeviceNodeAdd call loads this file, appends one
            // element and saves it again.
            if (File.Exists(DriverXML))
            {
                File.Delete(DriverXML);
            }

            XmlDocument xmldoc = new XmlDocument();
            XmlDeclaration dec = xmldoc.CreateXmlDeclaration("1.0", "utf-8", null);
            xmldoc.AppendChild(dec);

            // DRIVER_LIST is the root that every DeviceNodeAdd call selects. Its header children
            // come first, in the order OS, LANG, HWTYPE, INST_PATH, MODEL, MAKER, SUBMODEL and
            // SUBSYSNO, followed by the SMBIOS entry.
            XmlElement TLast_root = xmldoc.CreateElement("DRIVER_LIST");

            XmlElement OStag = xmldoc.CreateElement("OS");
            OStag.InnerText = LibGlobal.clsGlobal.OS;
            TLast_root.AppendChild(OStag);

            XmlElement LANGtag = xmldoc.CreateElement("LANG");
            LANGtag.InnerText = LibGlobal.clsGlobal.LANGUAGE_USER_CODE;
            TLast_root.AppendChild(LANGtag);

            XmlElement HWTYPEtag = xmldoc.CreateElement("HWTYPE");
            HWTYPEtag.InnerText = LibGlobal.clsGlobal.COMPUTER_TYPE;
            TLast_root.AppendChild(HWTYPEtag);

            XmlElement PathPAth = xmldoc.CreateElement("INST_PATH");
            PathPAth.InnerText = Application.StartupPath;
            TLast_root.AppendChild(PathPAth);

            XmlElement Modeltag = xmldoc.CreateElement("MODEL");
            Modeltag.InnerText = LibGlobal.clsGlobal.COMPUTER_PROJECTNAME;
            TLast_root.AppendChild(Modeltag);

            XmlElement MakerTag = xmldoc.CreateElement("MAKER");
            MakerTag.InnerText = LibGlobal.clsGlobal.COMPUTER_MANUFACTURER;
            TLast_root.AppendChild(MakerTag);

            XmlElement subModeltag = xmldoc.CreateElement("SUBMODEL");
            subModeltag.InnerText = LibGlobal.clsGlobal.COMPUTER_MODEL;
            TLast_root.AppendChild(subModeltag);

            XmlElement subSysNoTag = xmldoc.CreateElement("SUBSYSNO");
            subSysNoTag.InnerText = LibGlobal.clsGlobal.COMPUTER_SSID;
            TLast_root.AppendChild(subSysNoTag);

            // SUBSYSNOを記憶しておく
            SUBSYSNO = LibGlobal.clsGlobal.COMPUTER_SSID;

            // The SMBIOS entry uses nearly the same child layout as device entries (VER,
            // DRIVERDATE, STATUS, NAME, PROVIDER, DETECTS/DETECT) but has no DRIVERVERSION. Only
            // the version, name and detect text are filled; date, status and provider stay empty.
            XmlElement smBiosNode = xmldoc.CreateElement("SMBIOS");
            XmlElement smVar = xmldoc.CreateElement("VER");
            XmlElement smDriverDate = xmldoc.CreateElement("DRIVERDATE");
            XmlElement smStatus = xmldoc.CreateElement("STATUS");
            XmlElement smName = xmldoc.CreateElement("NAME");
            XmlElement smProvider = xmldoc.CreateElement("PROVIDER");
            XmlElement smDetects = xmldoc.CreateElement("DETECTS");
            XmlElement smDetect = xmldoc.CreateElement("DETECT");


            smVar.InnerText = SystemInfo.GetSMBIOSVER.Trim();
            smBiosNode.AppendChild(smVar);
            smBiosNode.AppendChild(smDriverDate);
            smBiosNode.AppendChild(smStatus);

            smName.InnerText = "SM BIOS";
            smBiosNode.AppendChild(smName);
            smBiosNode.AppendChild(smProvider);

            smDetect.InnerText = "SMBIOS";
            smDetects.AppendChild(smDetect);
            smBiosNode.AppendChild(smDetects);

            TLast_root.AppendChild(smBiosNode);
            xmldoc.AppendChild(TLast_root);

            xmldoc.Save(DriverXML);
        }
        private void SubSysNo_add(string sNo)
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.Load(DriverXML);
            XmlNode TLast_root = xmldoc.SelectSingleNode("DRIVER_LIST" + "//SUBSYSNO");
            TLast_root.InnerText = SUBSYSNO;
            xmldoc.Save(DriverXML);
        }
        /// <summary>
        /// Appends one device entry as an element named by node. The entry holds VER,
        /// DRIVERVERSION, DRIVERDATE, STATUS, NAME, PROVIDER and a DETECTS wrapper around one
        /// DETECT. Each call reloads and resaves the whole file, so writing n entries costs n full
        /// reads and writes.
        /// </summary>
        private void DeviceNodeAdd(string node, string status, string ver, string driverversion, string driverdate, string name, string provider, string detect)
        {
            // Null, empty and whitespace-only arguments all become "". This keeps the Trim calls
            // below away from null, and it is how struct fields that were never set reach the file
            // as empty elements.
            if (string.IsNullOrWhiteSpace(node))
            {
                node = string.Empty;
            }
            if (string.IsNullOrWhiteSpace(status))
            {
                status = string.Empty;
            }
            if (string.IsNullOrWhiteSpace(ver))
            {
                ver = string.Empty;
            }
            if (string.IsNullOrWhiteSpace(driverversion))
            {
                driverversion = string.Empty;
            }
            if (string.IsNullOrWhiteSpace(driverdate))
            {
                driverdate = string.Empty;
            }
            if (string.IsNullOrWhiteSpace(name))
            {
                name = string.Empty;
            }
            if (string.IsNullOrWhiteSpace(provider))
            {
                provider = string.Empty;
            }
            if (string.IsNullOrWhiteSpace(detect))
            {
                detect = string.Empty;
            }

            // An AIRMODE element always gets the name AIRMODE and an empty provider, whatever the
            // caller passed.
            if (node.ToUpperInvariant() == "AIRMODE")
            {
                name = "AIRMODE";
                provider = "";
            }

            // Any failure is swallowed, and the entry is then simply missing from the file. Causes
            // include a node value that is not a legal element name, such as "" or text with
            // spaces, or an unreadable file.
            try
            {
                // XMLで保存
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(DriverXML);
                XmlNode root = xmldoc.SelectSingleNode("DRIVER_LIST");
                XmlElement childElm = xmldoc.CreateElement(node);

                XmlElement elemhd = xmldoc.CreateElement("VER");
                elemhd.InnerText = ver.Trim();
                childElm.AppendChild(elemhd);

                elemhd = xmldoc.CreateElement("DRIVERVERSION");
                elemhd.InnerText = driverversion.Trim();
                childElm.AppendChild(elemhd);

                elemhd = xmldoc.CreateElement("DRIVERDATE");
                elemhd.InnerText = driverdate.Trim();
                childElm.AppendChild(elemhd);

                elemhd = xmldoc.CreateElement("STATUS");
                elemhd.InnerText = status.Trim();
                childElm.AppendChild(elemhd);

                elemhd = xmldoc.CreateElement("NAME");
                // NAME and PROVIDER pass through XMLNotString because they come from the registry
                // and INI files and may contain characters an XML document cannot hold.
                elemhd.InnerText = XMLNotString(name.Trim());
                childElm.AppendChild(elemhd);

                elemhd = xmldoc.CreateElement("PROVIDER");
                elemhd.InnerText = XMLNotString(provider.Trim());
                childElm.AppendChild(elemhd);

                elemhd = xmldoc.CreateElement("DETECTS");
                XmlElement subelemhd = xmldoc.CreateElement("DETECT");
                subelemhd.InnerText = detect.Trim();
                elemhd.AppendChild(subelemhd);
                childElm.AppendChild(elemhd);

                root.AppendChild(childElm);

                xmldoc.Save(DriverXML);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Uses the category HW_DB.XML gives for the hardware ID and falls back to the
        /// class-derived node name only when that lookup is empty. For example, a Display-class
        /// device first mapped to VIDEO takes the HW_DB parent name for its ID when there is one.
        /// </summary>
        private string DeviceNodeName(string node, string hwid)
        {
            string sRet = node;
            sRet = GetHWTypeNode(hwid);
            if (sRet == string.Empty)
            {
                sRet = node;
            }
            return sRet;
        }
        /// <summary>
        /// Returns the element name of the parent of the first DEVICE whose HWKEY equals the
        /// hardware ID, or "" when nothing matches or the query throws. The full upper-cased ID is
        /// tried first. After that, the last '&amp;' segment is removed repeatedly while at least
        /// two '&amp;' remain.
        /// </summary>
        private string GetHWTypeNode(string hwkey)
        {
            try
            {
                XmlNodeList nodelist;
                string sHwKey = string.Empty;
                string CheckHwKey = string.Empty;
                int chrNum = 0;

                // XML内ハードウェアキーの文字列は取得してくるデータより
                // 大文字で記述されているので文字列比較するための変換を実施
                // ハードウェアは大小文字を判定しないとのことで置き換え
                sHwKey = hwkey.ToUpperInvariant();
                sHwKey.Replace(@"\\", @"\");

                // 近いキーを検索する際に利用
                CheckHwKey = sHwKey;

                //XMLノード検索
                nodelist = HW_DB_XMLDoc.SelectNodes("//DEVICE[@HWKEY='" + CheckHwKey + "']");

                foreach (XmlNode n in nodelist)
                {
                    return n.ParentNode.Name;   // ノード名を返す
                }

                // & を検索
                string[] ss = sHwKey.Split('&');
                // Trimming example: PCI\VEN_1234&DEV_5678&SUBSYS_9ABC is tried whole, then as
                // PCI\VEN_1234&DEV_5678. There the only '&' is both first and last, so the loop
                // stops without trying PCI\VEN_1234 alone. An ID with one '&' or none gets only
                // the exact lookup.
                if (ss.Count() > 1)
                {
                    // ?を前から検索、はじめから&だった場合はdeviceはないので
                    // Driverとして処理させるため、そのまま空白でノード名を返却
                    while (true)
                    {
                        chrNum = CheckHwKey.LastIndexOf("&");
                        
                        // chrNum is -1 when no '&' is left and 0 when the key starts with '&';
                        // either ends the search.
                        if (0 < chrNum)
                        {
                            if(chrNum != CheckHwKey.IndexOf("&"))
                            {
                                // 文末のチェック項目を削って再チェック
                                CheckHwKey = CheckHwKey.Substring(0, chrNum);
                                nodelist = HW_DB_XMLDoc.SelectNodes("//DEVICE[@HWKEY='" + CheckHwKey + "']");
                                foreach (XmlNode n in nodelist)
                                {
                                    return n.ParentNode.Name;   // ノード名を返す
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            catch
            {
            }
            return string.Empty;
        }
        /// <summary>
        /// Looks up a description for a hardware ID in the hw_list section of hw_list.ini. It tries
        /// the ID as given, then the upper-cased ID with trailing '&amp;' segments removed one at a
        /// time while two or more remain, as GetHWTypeNode does. With no entry it returns the
        /// passed description, so a caller passing "" reads an empty result as "not listed".
        /// </summary>
        private string GetDeviceDesc(string devicedesc, string hwkey)
        {
            string sRet = String.Empty;
            string CheckHwKey = string.Empty;
            try
            {
                sRet = ReadValue("hw_list", hwkey, HW_List_File);
                if (sRet.Trim() == String.Empty)
                {
                    // & を検索
                    int chrNum = 0;
                    string[] ss = hwkey.Split('&');
                    if (ss.Count() > 1)
                    {
                        // ?を前から検索、はじめから&だった場合はdeviceはないので
                        // Driverとして処理させるため、そのまま空白でノード名を返却
                        CheckHwKey = hwkey.ToUpperInvariant();
                        while (true)
                        {
                            chrNum = CheckHwKey.LastIndexOf("&");
                            if (0 < chrNum)
                            {
                                if (chrNum != CheckHwKey.IndexOf("&"))
                                {
                                    // 文末のチェック項目を削って再チェック
                                    CheckHwKey = CheckHwKey.Substring(0, chrNum);
                                    sRet = ReadValue("hw_list", CheckHwKey, HW_List_File);
                                    // Stops at the first shorter key with a non-blank entry, so
                                    // the most specific listed prefix wins.
                                    if (!string.IsNullOrWhiteSpace(sRet))
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    break;
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
                // Reached when every lookup came back blank. A description of only spaces is also
                // replaced by the fallback here.
                if (sRet.Trim() == String.Empty)
                {
                    sRet = devicedesc;
                }
            }
            catch
            {
            }
            return sRet;
        }
        /// <summary>
        /// Returns true when the key is absent from the list, comparing whole strings without
        /// regard to case; false means it is already present.
        /// </summary>
        private bool HWKey_Check(List<string> hardwareidList, string key)
        {
            foreach (string ss in hardwareidList)
            {
                if (ss.ToUpperInvariant() == key.ToUpperInvariant())
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Returns true when no list entry begins with the key, ignoring case. Example: with
        /// PCI\VEN_1234&amp;DEV_5678 in the list, the key PCI\VEN_1234 gives false, while
        /// PCI\VEN_1234&amp;DEV_5678&amp;SUBSYS_1 gives true because the list entry is shorter than
        /// that key.
        /// </summary>
        private bool HWKey_Check2(List<string> hardwareidList, string key)
        {
            foreach (string ss in hardwareidList)
            {
                if (ss.ToUpperInvariant().StartsWith(key.ToUpperInvariant()))
                {
                    return false;
                }
            }
            return true;
        }
        private bool DETECT_Check(List<DeviceItemList> devicelist, string detect)
        {
            for (int i = 0; i < devicelist.Count; i++)
            {
                if (devicelist[i].HARDWAREID.ToUpperInvariant() == detect.ToUpperInvariant())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Locates the root of the device tree by passing a null device ID and asks Configuration
        /// Manager to re-enumerate from there, so newly attached hardware appears before
        /// GetDeviceList enumerates. Returns false on any non-zero code or exception; GetDeviceList
        /// ignores the result.
        /// </summary>
        private bool ScanForHardwareChanges()
        {
            try
            {
                // devcon.exe rescan 相当の機能を実装
                Int32 pdnDevInst = 0;
                Int32 ret = CM_Locate_DevNodeA(ref pdnDevInst, null, CM_LOCATE_DEVNODE_NORMAL);
                if (ret != CR_SUCCESS) return false;
                ret = CM_Reenumerate_DevNode(pdnDevInst, CM_REENUMERATE_NORMAL);
                if (ret != CR_SUCCESS) return false;
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Enumerates every device, builds a DeviceItemList for each accepted one, sorts it into
        /// category lists, then writes the categories, the model database entries and the feature
        /// entries. An exception anywhere silently ends the rest of the run, including the writes
        /// after the loop.
        /// </summary>
        private void GetDeviceList()
        {
            try
            {
                ScanForHardwareChanges();
                // PROCESSOR VIDEO その他は分ける
                // デバイス情報取得
                IntPtr hDevInfo = SetupDiGetClassDevs(IntPtr.Zero, null, IntPtr.Zero, DIGCF_ALLCLASSES);

                // -1 is INVALID_HANDLE_VALUE, which SetupAPI returns when it cannot build the set.
                // Nothing beyond the header is then written.
                if (hDevInfo.ToInt32() == -1)
                {
                    return;
                }

                string DeviceKey = string.Empty;
                HardwareidList.Clear();
                DeviceList.Clear();
                // The index counts up until SetupDiEnumDeviceInfo finds no device at that
                // position. Skipped devices leave the iteration through continue, so the index
                // still advances.
                for (int i = 0; ; i++)
                {
                    bool check = false;
                    string sxXML = string.Empty;
                    DeviceItemList devicelist = new DeviceItemList();
                    SP_DEVINFO_DATA devInfo = new SP_DEVINFO_DATA();

                    devInfo.devInst = (IntPtr)0;
                    devInfo.classGuid = Guid.Empty;
                    devInfo.reserved = 0;

                    if (Environment.Is64BitOperatingSystem)
                    {
                        devInfo.cbSize = 28;
                    }
                    else
                    {
                        devInfo.cbSize = 28;
                    }

                    if (!SetupDiEnumDeviceInfo(hDevInfo, i, ref devInfo))
                    {
                        break;
                    }

                    UInt32 PropertyRegDataType = 0;
                    UInt32 RequiredSize = 0;

                    // デバイスの情報
                    UInt32 BufferSize = 1024;
                    IntPtr pDevName;
                    pDevName = Marshal.AllocHGlobal((Int32)BufferSize);
                    Marshal.WriteInt32(pDevName, 0);
                    // Each property gets a fresh 1024-byte buffer, cleared to an empty string, that
                    // is freed right after it is read. A property the device lacks reads as "".
                    bool bResult = SetupDiGetDeviceRegistryProperty(hDevInfo, ref devInfo, (uint)SetupDiGetDeviceRegistryPropertyEnum.SPDRP_DRIVER, out PropertyRegDataType, pDevName, BufferSize, out RequiredSize);
                    // The driver key names the device's subkey under Control\Class in the
                    // registry. It is empty for a device with no installed driver, and that keeps
                    // the device out of every category list further down.
                    string DriverKey = Marshal.PtrToStringAuto(pDevName);
                    Marshal.FreeHGlobal(pDevName);

                    // デバイスの情報
                    IntPtr pDevName2;
                    pDevName2 = Marshal.AllocHGlobal((Int32)BufferSize);
                    Marshal.WriteInt32(pDevName2, 0);
                    SetupDiGetDeviceRegistryProperty(hDevInfo, ref devInfo, (uint)SetupDiGetDeviceRegistryPropertyEnum.SPDRP_CLASS, out PropertyRegDataType, pDevName2, BufferSize, out RequiredSize);
                    string DeviceClass = Marshal.PtrToStringAuto(pDevName2);
                    Marshal.FreeHGlobal(pDevName2);

                    IntPtr pDevName3;
                    pDevName3 = Marshal.AllocHGlobal((Int32)BufferSize);
                    Marshal.WriteInt32(pDevName3, 0);
                    // デバイスの情報
                    SetupDiGetDeviceRegistryProperty(hDevInfo, ref devInfo, (uint)SetupDiGetDeviceRegistryPropertyEnum.SPDRP_DEVICEDESC, out PropertyRegDataType, pDevName3, BufferSize, out RequiredSize);
                    string DeviceDesc = Marshal.PtrToStringAuto(pDevName3);
                    Marshal.FreeHGlobal(pDevName3);

                    IntPtr pDevName4;
                    pDevName4 = Marshal.AllocHGlobal((Int32)BufferSize);
                    Marshal.WriteInt32(pDevName4, 0);
                    // デバイスの情報
                    SetupDiGetDeviceRegistryProperty(hDevInfo, ref devInfo, (uint)SetupDiGetDeviceRegistryPropertyEnum.SPDRP_HARDWAREID, out PropertyRegDataType, pDevName4, BufferSize, out RequiredSize);
                    // HARDWAREID is a multi-string, and reading it as one string keeps only its
                    // first entry, the most specific ID.
                    string HardwareId = Marshal.PtrToStringAuto(pDevName4);
                    Marshal.FreeHGlobal(pDevName4);

                    IntPtr pDevName5;
                    pDevName5 = Marshal.AllocHGlobal((Int32)BufferSize);
                    Marshal.WriteInt32(pDevName5, 0);
                    // デバイスの情報
                    bool bBROKENDEVICE = SetupDiGetDeviceRegistryProperty(hDevInfo, ref devInfo, (uint)SetupDiGetDeviceRegistryPropertyEnum.SPDRP_FRIENDLYNAME, out PropertyRegDataType, pDevName5, BufferSize, out RequiredSize);
                    // bBROKENDEVICE is true only when the device has a friendly name. The flag
                    // decides below whether the friendly name or the plain description is the
                    // fallback for the hw_list.ini lookup.
                    string DeviceDesc2 = Marshal.PtrToStringAuto(pDevName5);
                    Marshal.FreeHGlobal(pDevName5);

                    IntPtr pDevName6;
                    pDevName6 = Marshal.AllocHGlobal((Int32)BufferSize);
                    Marshal.WriteInt32(pDevName6, 0);
                    // デバイスの情報
                    SetupDiGetDeviceRegistryProperty(hDevInfo, ref devInfo, (uint)SetupDiGetDeviceRegistryPropertyEnum.SPDRP_LOCATION_INFORMATION, out PropertyRegDataType, pDevName6, BufferSize, out RequiredSize);
                    // The location text is split on commas further down to fill the bus, device
                    // and function numbers.
                    string locinfo = Marshal.PtrToStringAuto(pDevName6);
                    Marshal.FreeHGlobal(pDevName6);

                    // デバイスの状態
                    uint Status = 0;
                    uint Problem = 0;
                    // Only the return code is kept: 0 for a device with a live node, and 13
                    // (CR_NO_SUCH_DEVNODE) for one that is recorded but not present.
                    int res = CM_Get_DevNode_Status(ref Status, ref Problem, devInfo.devInst, 0);

                    DeviceKey = HardwareId;
                    // Only devices whose first ID starts with one of these enumerator prefixes go
                    // on. The test is case-sensitive, and because USB and PCI are listed, longer
                    // prefixes such as USBSTOR, USBVIDEO or PCMCIA already pass through those
                    // entries. IDs from enumerators such as ROOT are skipped.
                    if (HardwareId.StartsWith("ACPI") || HardwareId.StartsWith("HID")
                        || HardwareId.StartsWith("HIDClass") || HardwareId.StartsWith("USBSTOR")
                        || HardwareId.StartsWith("USB20") || HardwareId.StartsWith("USB")
                        || HardwareId.StartsWith("PCMCIA") || HardwareId.StartsWith("HDAUDIO")
                        || HardwareId.StartsWith("IDE") || HardwareId.StartsWith("PCI")
                        || HardwareId.StartsWith("DISPLAY") || HardwareId.StartsWith("SD")
                        || HardwareId.StartsWith("IDE") || HardwareId.StartsWith("HDC")
                        || HardwareId.StartsWith("USBVIDEO") || HardwareId.StartsWith("SCSI"))
                    {
                        check = true;
                    }
                    else
                    {
                        continue;
                    }

                    // IDs ending in &OS_NT, in any case, are left out.
                    if (HardwareId.ToUpperInvariant().EndsWith("&OS_NT"))
                    {
                        continue;
                    }


                    // An empty class becomes UNKNOWN, which the mapping below turns into DRIVER.
                    if (DeviceClass == String.Empty)
                    {
                        DeviceClass = "UNKNOWN";
                    }

                    // Removes the revision segment. PCI\VEN_1234&DEV_5678&REV_01 has &REV at index
                    // 21 and length 28; 29 is not below 28, so everything from &REV is cut, giving
                    // PCI\VEN_1234&DEV_5678. USB\VID_1234&PID_5678&REV_0100 has length 30; 29 is
                    // below 30, so the nine characters &REV_0100 are removed.
                    if (HardwareId.Contains("&REV"))
                    {
                        if (HardwareId.IndexOf("&REV") + 8 < HardwareId.Length)
                        {
                            HardwareId = HardwareId.Remove(HardwareId.IndexOf("&REV"), 9);
                        }
                        else
                        {
                            HardwareId = HardwareId.Substring(0, HardwareId.IndexOf("&REV"));
                        }
                    }

                    // Only the first accepted device with a given trimmed ID is processed, and a
                    // second identical device is dropped. The ID joins the list only after the
                    // disconnected-device check and only with a driver key, so a device skipped
                    // there does not block a later one with the same ID.
                    if (HWKey_Check(HardwareidList, HardwareId) == true)
                    {
                        // An hw_list.ini entry for the ID takes precedence. Otherwise a device
                        // with a friendly name uses the friendly name, and one without uses the
                        // SetupAPI description.
                        if (bBROKENDEVICE)
                        {
                            DeviceDesc = GetDeviceDesc(DeviceDesc2, HardwareId);
                        }
                        else
                        {
                            DeviceDesc = GetDeviceDesc(DeviceDesc, HardwareId);
                        }

                        sxXML = DeviceClass;

                        // Maps the SetupAPI class name to an output node name, for example Net to
                        // LAN, Media to SOUND and Mouse to TPAD. Unlisted classes and UNKNOWN
                        // become DRIVER.
                        switch (DeviceClass.ToUpperInvariant())
                        {
                            case "NET":
                                sxXML = "LAN";
                                break;
                            case "DISPLAY":
                                sxXML = "VIDEO";
                                break;
                            case "MEDIA":
                                sxXML = "SOUND";
                                break;
                            case "MOUSE":
                                sxXML = "TPAD";
                                break;
                            case "MASS IDE DEVICE":
                            case "HDC":
                                sxXML = "IDE";
                                break;
                            case "TV CARD":
                                sxXML = "TVCARD";
                                break;
                            case "CHIPSET AGP DEVICE":
                                sxXML = "AGP";
                                break;
                            case "USBVIDEO":
                            case "IMAGE":
                                sxXML = "WEBCAM";
                                break;
                            case "MEMORY":
                                sxXML = "TMEMORY";
                                break;
                            case "PROCESSOR":
                                sxXML = "PROCESSOR";
                                break;
                            // A System-class device becomes CHIPSET only when its ID starts with
                            // PCI and its description contains PROCESSOR, or CPU with a space on
                            // each side. Every other System device becomes DRIVER.
                            case "SYSTEM":
                                if (HardwareId.ToUpperInvariant().StartsWith("PCI"))
                                {
                                    if (DeviceDesc.ToUpperInvariant().Contains("PROCESSOR"))
                                    {
                                        sxXML = "CHIPSET";
                                    }
                                    else
                                    {
                                        if (DeviceDesc.ToUpperInvariant().Contains(" CPU "))
                                        {
                                            sxXML = "CHIPSET";
                                        }
                                        else
                                        {
                                            sxXML = "DRIVER";
                                        }
                                    }
                                }
                                else
                                {
                                    sxXML = "DRIVER";
                                }
                                break;
                            case "CDROM":
                                sxXML = "CDROM";
                                break;
                            case "UNKNOWN":
                                sxXML = "DRIVER";
                                break;
                            default:
                                sxXML = "DRIVER";
                                break;
                        }

                        devicelist.DRIVER = string.Empty;
                        // The HW_DB lookup can override the mapping above, so the final CLASS can
                        // be any parent element name in HW_DB.XML.
                        sxXML = DeviceNodeName(sxXML, HardwareId);
                        devicelist.CLASS = sxXML.ToUpperInvariant();
                        try
                        {
                            // Descriptions longer than 100 characters are cut to their first 100.
                            if (DeviceDesc.Length > 100)
                            {
                                DeviceDesc = DeviceDesc.Substring(0, 100);
                            }
                        }
                        catch
                        {
                        }
                        devicelist.DEVICEDESC = DeviceDesc;
                        devicelist.HARDWAREID = HardwareId;
                        devicelist.DRIVER = DriverKey;
                        devicelist.STATUS = res.ToString();

                        // The driver key goes in as the first argument, so the registry values
                        // come from Control\Class\<driver key>. CLASS and the description then
                        // drive the chipset and Microsoft version rules inside GetRegDeviceInfo.
                        RegDeviceInfo regdevice = GetRegDeviceInfo(DriverKey, devicelist.CLASS, devicelist.DEVICEDESC);
                        devicelist.VER = regdevice.VER;
                        devicelist.DRIVERVERSION = regdevice.DRIVERVERSION;
                        devicelist.DRIVERDATE = regdevice.DRIVERDATE;
                        devicelist.PROVIDER = regdevice.PROVIDER;
                        // Example: "PCI bus 0, device 31, function 3" splits into three parts, and
                        // each part is cut from its last space. BUSNO becomes " 0", DEVNO " 31"
                        // and FUNCNO " 3", each keeping a leading space. A part with no space
                        // after its first character leaves that field null.
                        string[] saPosition = locinfo.Split(',');
                        for (int locindex = 0; locindex < saPosition.Length; locindex++)
                        {
                            if (locindex == 0)
                            {
                                if (saPosition[locindex].LastIndexOf(' ') > 0)
                                {
                                    string sPosition = saPosition[locindex].Substring(saPosition[locindex].LastIndexOf(' '));
                                    if (sPosition != String.Empty)
                                    {
                                        devicelist.BUSNO = sPosition;
                                    }
                                }
                            }
                            if (locindex == 1)
                            {
                                if (saPosition[locindex].LastIndexOf(' ') > 0)
                                {
                                    string sPosition = saPosition[locindex].Substring(saPosition[locindex].LastIndexOf(' '));
                                    if (sPosition != String.Empty)
                                    {
                                        devicelist.DEVNO = sPosition;
                                    }
                                }
                            }
                            if (locindex == 2)
                            {
                                if (saPosition[locindex].LastIndexOf(' ') > 0)
                                {
                                    string sPosition = saPosition[locindex].Substring(saPosition[locindex].LastIndexOf(' '));
                                    if (sPosition != String.Empty)
                                    {
                                        devicelist.FUNCNO = sPosition;
                                    }
                                }
                            }
                        }

                        // Fills the ActiveService column from the Enum registry branch, or with a
                        // fixed label for newer Windows versions and for processors.
                        string slogTxt = ActiveService(devicelist);
                        devicelist.ACTIVESERVICE = slogTxt;

                        // デバイスリストに登録
                        DeviceList.Add(devicelist);

                        // Disconnected USB devices are kept only when hw_list.ini lists their ID,
                        // and disconnected devices from any other enumerator are dropped. Both
                        // kinds were already added to DeviceList just above.
                        if (HardwareId.ToUpperInvariant().StartsWith("USB"))
                        {
                            if (res == (int)PNP_ERROR_CODES.CR_NO_SUCH_DEVNODE && GetDeviceDesc(string.Empty, HardwareId) == string.Empty)
                            {
                                continue;   // 未接続のUSB装置でデバイス名が無い場合は処理しない。
                            }
                        }
                        else
                        {
                            if (!HardwareId.ToUpperInvariant().StartsWith("USB") && res == (int)PNP_ERROR_CODES.CR_NO_SUCH_DEVNODE)
                            {
                                continue;   // USB機器以外で未接続のものは処理しない。
                            }
                        }

                        // Only devices with a driver key reach a category list. Devices without
                        // one still get a TempItemList row below.
                        if (!String.IsNullOrWhiteSpace(devicelist.DRIVER))
                        {
                            HardwareidList.Add(HardwareId);

                            // CLASS here is the name after the HW_DB override. Known category
                            // names go straight to their list. Any other name goes to
                            // EtcDeviceList when HW_DB has the ID; otherwise the category is
                            // worked out again from the raw SetupAPI class.
                            switch (devicelist.CLASS.ToUpperInvariant())
                            {
                                case "CHIPSET":
                                    ChipsetDeviceList.Add(devicelist);
                                    HwIdXmlList.Add(devicelist.HARDWAREID);
                                    break;
                                case "PROCESSOR":
                                    ProcessorDeviceList.Add(devicelist);
                                    HwIdXmlList.Add(devicelist.HARDWAREID);
                                    break;
                                case "VIDEO":
                                    VideoDeviceList.Add(devicelist);
                                    HwIdXmlList.Add(devicelist.HARDWAREID);
                                    break;
                                case "SOUND":
                                    SoundDeviceList.Add(devicelist);
                                    HwIdXmlList.Add(devicelist.HARDWAREID);
                                    break;
                                case "IDE":
                                    IdeDeviceList.Add(devicelist);
                                    HwIdXmlList.Add(devicelist.HARDWAREID);
                                    break;
                                case "RST":
                                    RstDeviceList.Add(devicelist);
                                    HwIdXmlList.Add(devicelist.HARDWAREID);
                                    break;
                                case "AGP":
                                    AgpDeviceList.Add(devicelist);
                                    HwIdXmlList.Add(devicelist.HARDWAREID);
                                    break;
                                case "USB":
                                    UsbDeviceList.Add(devicelist);
                                    HwIdXmlList.Add(devicelist.HARDWAREID);
                                    break;
                                case "TPAD":
                                    TpadDeviceList.Add(devicelist);
                                    HwIdXmlList.Add(devicelist.HARDWAREID);
                                    break;
                                case "DRIVER":
                                    DriverDeviceList.Add(devicelist);
                                    HwIdXmlList.Add(devicelist.HARDWAREID);
                                    break;
                                default:
                                    // A HW_DB category outside the cases above, such as WLAN,
                                    // lands in EtcDeviceList, and SetEtcDriverDeviceAdd writes it
                                    // under that category name.
                                    if (GetHWTypeNode(HardwareId) != string.Empty)
                                    {
                                        EtcDeviceList.Add(devicelist);
                                        HwIdXmlList.Add(devicelist.HARDWAREID);
                                    }
                                    else
                                    {
                                        // devicelist is a struct, so the CLASS changes in these
                                        // branches reach only this copy, its category entry and
                                        // its TempItemList row; the copy already in DeviceList
                                        // keeps the earlier class. TV CARD and classes not named
                                        // here join no category list.
                                        switch (DeviceClass.ToUpperInvariant())
                                        {
                                            case "NET":
                                                sxXML = "LAN";
                                                devicelist.CLASS = sxXML;
                                                DriverDeviceList.Add(devicelist);
                                                HwIdXmlList.Add(devicelist.HARDWAREID);
                                                break;
                                            case "DISPLAY":
                                                sxXML = "VIDEO";
                                                devicelist.CLASS = sxXML;
                                                VideoDeviceList.Add(devicelist);
                                                HwIdXmlList.Add(devicelist.HARDWAREID);
                                                break;
                                            case "MEDIA":
                                                sxXML = "SOUND";
                                                devicelist.CLASS = sxXML;
                                                SoundDeviceList.Add(devicelist);
                                                HwIdXmlList.Add(devicelist.HARDWAREID);
                                                break;
                                            case "MODEM":
                                                sxXML = "MODEM";
                                                devicelist.CLASS = sxXML;
                                                EtcDeviceList.Add(devicelist);
                                                HwIdXmlList.Add(devicelist.HARDWAREID);
                                                break;
                                            case "MOUSE":
                                                sxXML = "TPAD";
                                                devicelist.CLASS = sxXML;
                                                TpadDeviceList.Add(devicelist);
                                                HwIdXmlList.Add(devicelist.HARDWAREID);
                                                break;
                                            case "MASS IDE DEVICE":
                                            case "HDC":
                                                sxXML = "IDE";
                                                devicelist.CLASS = sxXML;
                                                IdeDeviceList.Add(devicelist);
                                                HwIdXmlList.Add(devicelist.HARDWAREID);
                                                break;
                                            case "TV CARD":
                                                sxXML = "TVCARD";
                                                break;
                                            case "CHIPSET AGP DEVICE":
                                                sxXML = "AGP";
                                                devicelist.CLASS = sxXML;
                                                AgpDeviceList.Add(devicelist);
                                                HwIdXmlList.Add(devicelist.HARDWAREID);
                                                break;
                                            case "USBVIDEO":
                                            case "IMAGE":
                                                sxXML = "WEBCAM";
                                                devicelist.CLASS = sxXML;
                                                EtcDeviceList.Add(devicelist);
                                                HwIdXmlList.Add(devicelist.HARDWAREID);
                                                break;
                                            case "MEMORY":
                                                sxXML = "TMEMORY";
                                                devicelist.CLASS = sxXML;
                                                EtcDeviceList.Add(devicelist);
                                                HwIdXmlList.Add(devicelist.HARDWAREID);
                                                break;
                                            case "CDROM":
                                                sxXML = "CDROM";
                                                devicelist.CLASS = sxXML;
                                                EtcDeviceList.Add(devicelist);
                                                HwIdXmlList.Add(devicelist.HARDWAREID);
                                                break;
                                            case "PCMCIA":
                                            case "HIDCLASS":
                                            case "INPUT DEVICES":
                                            case "DOCKING STATION":
                                            case "SYSTEM":
                                            case "BLUETOOTH":
                                            case "BIOMETRIC":
                                            case "SECURITYDEVICES":
                                            case "SIDESHOW":
                                            case "PORTS":
                                            case "UNKNOWN":
                                                sxXML = "DRIVER";
                                                devicelist.CLASS = sxXML;
                                                DriverDeviceList.Add(devicelist);
                                                HwIdXmlList.Add(devicelist.HARDWAREID);
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                    break;
                            }
                        }
                        // 一時的に取得し、TempDeviceListはクリアする、追加用
                        string[] sTempItems = { 
                                                  devicelist.CLASS
                                                  , devicelist.VER   
                                                  , devicelist.DRIVERVERSION         
                                                  , devicelist.DRIVERDATE   
                                                  , devicelist.STATUS      
                                                  , devicelist.DEVICEDESC 
                                                  , devicelist.PROVIDER
                                                  , devicelist.HARDWAREID
                                                  , devicelist.BUSNO
                                                  , devicelist.DEVNO
                                                  , devicelist.FUNCNO
                                                  , devicelist.DRIVER
                                                  , devicelist.ACTIVESERVICE
                                              };
                        // One row is added per device that passed the disconnect checks, whether
                        // or not it had a driver key.
                        TempItemList.Add(new ListViewItem(sTempItems));
                    }
                }
                // The device set is released before the category writes. The calls below fix the
                // element order in the output file. The RST and AGP lists go through
                // SetIdeDeviceAdd, which writes an entry's own CLASS as its element name.
                SetupDiDestroyDeviceInfoList(hDevInfo);
                SetChipsetDeviceAdd("CHIPSET", ChipsetDeviceList);
                SetProcessorDeviceAdd("PROCESSOR", ProcessorDeviceList);
                SetVideoDeviceAdd("VIDEO", VideoDeviceList);
                SetSoundDeviceAdd("SOUND", SoundDeviceList);
                SetUsbDeviceAdd("USB", UsbDeviceList);
                SetTpadDeviceAdd("TPAD", TpadDeviceList);
                SetIdeDeviceAdd("IDE", IdeDeviceList);
                SetIdeDeviceAdd("RST", RstDeviceList);
                SetIdeDeviceAdd("AGP", AgpDeviceList);
                SetEtcDriverDeviceAdd("ETC", EtcDeviceList);
                SetDriverDeviceAdd("DRIVER", DriverDeviceList);
                // Model entries are added only after all category lists are written, because their
                // check uses HwIdXmlList, which is complete only at this point.
                SetXMLDeviceAdd();
                // NAV実行中判定
                SetNAV();
                // Each remaining call writes one fixed feature entry only when its helper reports
                // the feature. SetNAV, called just above, writes its entry every time.
                SetWIDI();
                SetEXCACHE();
                SetSSD();
                SetMacAfee();
                SetLGNS();
                SetVCP();
                SetAPTX();
                SetMTV();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Writes chipset entries after three filters. An entry with an INTEL provider needs an
        /// hw_list.ini entry, and one with an empty provider is dropped. The ID must start with
        /// PCI\VEN_. A description naming neither PROCESSOR nor CPU is dropped when the provider
        /// contains MICROSOFT or INTEL. An empty list returns false, and the caller ignores the
        /// result.
        /// </summary>
        private bool SetChipsetDeviceAdd(string device, List<DeviceItemList> devicelist)
        {
            if (devicelist.Count == 0)
            {
                return false;
            }

            // BusNo and DevNo hold the bus/device pair used to suppress duplicates. A device whose
            // BUSNO and DEVNO equal the pair is skipped unless its class is IDE or MODEM, and only
            // such a device stores its numbers. The pair starts as "99". The other writers use the
            // same check.
            string BusNo = "99";
            string DevNo = "99";
            for (int i = 0; i < devicelist.Count; i++)
            {
                DeviceItemList dev = devicelist[i];
                // int.Parse throws on non-numeric text. In the category lists STATUS always comes
                // from res.ToString(), so it is a decimal code.
                if (int.Parse(dev.STATUS) >= 0)
                {
                    if (dev.PROVIDER.ToUpperInvariant() == "INTEL")
                    {
                        if (ReadValue("hw_list", dev.HARDWAREID, HW_List_File) == String.Empty)
                        {
                            continue;
                        }
                    }
                    else if (dev.PROVIDER.ToUpperInvariant() == String.Empty)
                    {
                        continue;
                    }
                }

                // Example: an ID starting with ACPI\ or USB\ is dropped here even if it reached
                // the chipset list through HW_DB.
                if (!(dev.HARDWAREID.ToUpperInvariant().StartsWith("PCI\\VEN_")))
                {
                    continue;
                }

                // Example: a device described as PCI Express Root Port with an INTEL provider can
                // pass the first filter through hw_list.ini. It is still dropped here, because its
                // description names neither PROCESSOR nor CPU.
                if (!dev.DEVICEDESC.ToUpperInvariant().Contains("PROCESSOR"))
                {
                    if (!dev.DEVICEDESC.ToUpperInvariant().Contains("CPU"))
                    {
                        if (dev.PROVIDER.ToUpperInvariant().Contains("MICROSOFT"))
                        {
                            continue;
                        }

                        if (dev.PROVIDER.ToUpperInvariant().Contains("INTEL"))
                        {
                            continue;
                        }
                    }
                }

                // 同じ番号を持つデバイスの最も優先度の高いものを登録
                if (dev.BUSNO != string.Empty && dev.DEVNO != string.Empty)
                {
                    if (BusNo.ToUpperInvariant() == dev.BUSNO
                        && DevNo.ToUpperInvariant() == dev.DEVNO)
                    {
                        if (dev.CLASS.ToUpperInvariant() != "IDE"
                            && dev.CLASS.ToUpperInvariant() != "MODEM")
                        {
                            continue;
                        }
                        BusNo = dev.BUSNO;
                        DevNo = dev.DEVNO;
                    }
                }

                // Status codes 0 and 22 are written unchanged and every other positive code is
                // written as "0"; only the local copy is changed.
                if ((0 < int.Parse(dev.STATUS)) && (int.Parse(dev.STATUS) != CM_PROB_DISABLED))
                {
                    dev.STATUS = "0";
                }

                DeviceNodeAdd(
                    dev.CLASS,
                    dev.STATUS,
                    dev.VER,
                    dev.DRIVERVERSION,
                    dev.DRIVERDATE,
                    dev.DEVICEDESC,
                    dev.PROVIDER,
                    dev.HARDWAREID
                    );
            }
            return true;
        }
        /// <summary>
        /// Writes processor entries without any provider or ID filter. Only the bus/device pair
        /// check can drop an entry, and status codes are rewritten as in the chipset writer.
        /// </summary>
        private bool SetProcessorDeviceAdd(string device, List<DeviceItemList> devicelist)
        {
            if (devicelist.Count == 0)
            {
                return false;
            }

            string BusNo = "99";
            string DevNo = "99";
            for (int i = 0; i < devicelist.Count; i++)
            {
                DeviceItemList dev = devicelist[i];

                // 同じ番号を持つデバイスの最も優先度の高いものを登録
                if (dev.BUSNO != string.Empty && dev.DEVNO != string.Empty)
                {
                    if (BusNo.ToUpperInvariant() == dev.BUSNO
                        && DevNo.ToUpperInvariant() == dev.DEVNO)
                    {
                        if (dev.CLASS.ToUpperInvariant() != "IDE"
                            && dev.CLASS.ToUpperInvariant() != "MODEM")
                        {
                            continue;
                        }
                        BusNo = dev.BUSNO;
                        DevNo = dev.DEVNO;
                    }
                }
                if ((0 < int.Parse(dev.STATUS)) && (int.Parse(dev.STATUS) != CM_PROB_DISABLED))
                {
                    dev.STATUS = "0";
                }
                DeviceNodeAdd(
                    dev.CLASS,
                    dev.STATUS,
                    dev.VER,
                    dev.DRIVERVERSION,
                    dev.DRIVERDATE,
                    dev.DEVICEDESC,
                    dev.PROVIDER,
                    dev.HARDWAREID
                    );
            }
            return true;
        }
        /// <summary>
        /// Video entries follow the processor writer's rules: no extra filter, the pair check, and
        /// positive codes other than 22 written as "0".
        /// </summary>
        private bool SetVideoDeviceAdd(string device, List<DeviceItemList> devicelist)
        {
            if (devicelist.Count == 0)
            {
                return false;
            }

            string BusNo = "99";
            string DevNo = "99";
            for (int i = 0; i < devicelist.Count; i++)
            {
                DeviceItemList dev = devicelist[i];
                // 同じ番号を持つデバイスの最も優先度の高いものを登録
                if (dev.BUSNO != string.Empty && dev.DEVNO != string.Empty)
                {
                    if (BusNo.ToUpperInvariant() == dev.BUSNO
                        && DevNo.ToUpperInvariant() == dev.DEVNO)
                    {
                        if (dev.CLASS.ToUpperInvariant() != "IDE"
                            && dev.CLASS.ToUpperInvariant() != "MODEM")
                        {
                            continue;
                        }
                        BusNo = dev.BUSNO;
                        DevNo = dev.DEVNO;
                    }
                }
                if ((0 < int.Parse(dev.STATUS)) && (int.Parse(dev.STATUS) != CM_PROB_DISABLED))
                {
                    dev.STATUS = "0";
                }
                DeviceNodeAdd(
                    dev.CLASS,
                    dev.STATUS,
                    dev.VER,
                    dev.DRIVERVERSION,
                    dev.DRIVERDATE,
                    dev.DEVICEDESC,
                    dev.PROVIDER,
                    dev.HARDWAREID
                    );
            }
            return true;
        }
        /// <summary>
        /// An ID containing VEN_ is kept as SOUND. A USB ID without it is written under the DRIVER
        /// node, and any other ID without VEN_ is skipped. For example, an HDAUDIO ID with VEN_
        /// stays SOUND, while USB\VID_1234&amp;PID_5678 becomes a DRIVER entry.
        /// </summary>
        private bool SetSoundDeviceAdd(string device, List<DeviceItemList> devicelist)
        {
            if (devicelist.Count == 0)
            {
                return false;
            }
            string BusNo = "99";
            string DevNo = "99";
            for (int i = 0; i < devicelist.Count; i++)
            {
                DeviceItemList dev = devicelist[i];
                if (!dev.HARDWAREID.ToUpperInvariant().Contains("VEN_"))
                {
                    if (dev.HARDWAREID.ToUpperInvariant().Contains("USB\\"))
                    {
                        dev.CLASS = "DRIVER";
                    }
                    else
                    {
                        continue;
                    }
                }
                // 同じ番号を持つデバイスの最も優先度の高いものを登録
                if (dev.BUSNO != string.Empty && dev.DEVNO != string.Empty)
                {
                    if (BusNo.ToUpperInvariant() == dev.BUSNO
                        && DevNo.ToUpperInvariant() == dev.DEVNO)
                    {
                        if (dev.CLASS.ToUpperInvariant() != "IDE"
                            && dev.CLASS.ToUpperInvariant() != "MODEM")
                        {
                            continue;
                        }
                        BusNo = dev.BUSNO;
                        DevNo = dev.DEVNO;
                    }
                }
                if ((0 < int.Parse(dev.STATUS)) && (int.Parse(dev.STATUS) != CM_PROB_DISABLED))
                {
                    dev.STATUS = "0";
                }
                DeviceNodeAdd(
                    dev.CLASS,
                    dev.STATUS,
                    dev.VER,
                    dev.DRIVERVERSION,
                    dev.DRIVERDATE,
                    dev.DEVICEDESC,
                    dev.PROVIDER,
                    dev.HARDWAREID
                    );
            }
            return true;
        }
        /// <summary>
        /// Entries with a zero status are filtered. A Microsoft provider needs an hw_list.ini
        /// entry, and other providers are dropped when the ID contains ROOT_HUB or PCI. An entry
        /// with a positive code, such as 13 for a device not present, skips these checks and is
        /// then written with status "0".
        /// </summary>
        private bool SetUsbDeviceAdd(string device, List<DeviceItemList> devicelist)
        {
            if (devicelist.Count == 0)
            {
                return false;
            }

            string BusNo = "99";
            string DevNo = "99";
            for (int i = 0; i < devicelist.Count; i++)
            {
                DeviceItemList dev = devicelist[i];

                if (int.Parse(dev.STATUS) <= 0)
                {
                    if (dev.PROVIDER.ToUpperInvariant().Contains("MICROSOFT"))
                    {
                        if (ReadValue("hw_list", dev.HARDWAREID, HW_List_File) == String.Empty)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (dev.HARDWAREID.ToUpperInvariant().Contains("ROOT_HUB"))
                        {
                            continue;
                        }
                        if (dev.HARDWAREID.ToUpperInvariant().Contains("PCI"))
                        {
                            continue;
                        }
                    }
                }

                // 同じ番号を持つデバイスの最も優先度の高いものを登録
                if (dev.BUSNO != string.Empty && dev.DEVNO != string.Empty)
                {
                    if (BusNo.ToUpperInvariant() == dev.BUSNO
                        && DevNo.ToUpperInvariant() == dev.DEVNO)
                    {
                        if (dev.CLASS.ToUpperInvariant() != "IDE"
                            && dev.CLASS.ToUpperInvariant() != "MODEM")
                        {
                            continue;
                        }
                        BusNo = dev.BUSNO;
                        DevNo = dev.DEVNO;
                    }
                }
                if ((0 < int.Parse(dev.STATUS)) && (int.Parse(dev.STATUS) != CM_PROB_DISABLED))
                {
                    dev.STATUS = "0";
                }
                DeviceNodeAdd(
                    dev.CLASS,
                    dev.STATUS,
                    dev.VER,
                    dev.DRIVERVERSION,
                    dev.DRIVERDATE,
                    dev.DEVICEDESC,
                    dev.PROVIDER,
                    dev.HARDWAREID
                    );
            }
            return true;
        }
        /// <summary>
        /// A non-ACPI entry is dropped when its status is zero or less and its provider contains
        /// MICROSOFT. ACPI entries always go on to the pair check.
        /// </summary>
        private bool SetTpadDeviceAdd(string device, List<DeviceItemList> devicelist)
        {
            if (devicelist.Count == 0)
            {
                return false;
            }

            string BusNo = "99";
            string DevNo = "99";
            for (int i = 0; i < devicelist.Count; i++)
            {
                DeviceItemList dev = devicelist[i];

                if (!dev.HARDWAREID.ToUpperInvariant().Contains("ACPI"))
                {
                    if ((int.Parse(dev.STATUS) <= 0) && (dev.PROVIDER.ToUpperInvariant().Contains("MICROSOFT")))
                    {
                        continue;
                    }
                }

                // 同じ番号を持つデバイスの最も優先度の高いものを登録
                if (dev.BUSNO != string.Empty && dev.DEVNO != string.Empty)
                {
                    if (BusNo.ToUpperInvariant() == dev.BUSNO
                        && DevNo.ToUpperInvariant() == dev.DEVNO)
                    {
                        if (dev.CLASS.ToUpperInvariant() != "IDE"
                            && dev.CLASS.ToUpperInvariant() != "MODEM")
                        {
                            continue;
                        }
                        BusNo = dev.BUSNO;
                        DevNo = dev.DEVNO;
                    }
                }
                if ((0 < int.Parse(dev.STATUS)) && (int.Parse(dev.STATUS) != CM_PROB_DISABLED))
                {
                    dev.STATUS = "0";
                }
                DeviceNodeAdd(
                    dev.CLASS,
                    dev.STATUS,
                    dev.VER,
                    dev.DRIVERVERSION,
                    dev.DRIVERDATE,
                    dev.DEVICEDESC,
                    dev.PROVIDER,
                    dev.HARDWAREID
                    );
            }
            return true;
        }
        /// <summary>
        /// Used for the IDE, RST and AGP lists alike. The device argument is not read, so each
        /// entry is written under its own CLASS.
        /// </summary>
        private bool SetIdeDeviceAdd(string device, List<DeviceItemList> devicelist)
        {
            if (devicelist.Count == 0)
            {
                return false;
            }

            string BusNo = "99";
            string DevNo = "99";
            for (int i = 0; i < devicelist.Count; i++)
            {
                DeviceItemList dev = devicelist[i];

                // 同じ番号を持つデバイスの最も優先度の高いものを登録
                if (dev.BUSNO != string.Empty && dev.DEVNO != string.Empty)
                {
                    if (BusNo.ToUpperInvariant() == dev.BUSNO
                        && DevNo.ToUpperInvariant() == dev.DEVNO)
                    {
                        if (dev.CLASS.ToUpperInvariant() != "IDE"
                            && dev.CLASS.ToUpperInvariant() != "MODEM")
                        {
                            continue;
                        }
                        BusNo = dev.BUSNO;
                        DevNo = dev.DEVNO;
                    }
                }
                if ((0 < int.Parse(dev.STATUS)) && (int.Parse(dev.STATUS) != CM_PROB_DISABLED))
                {
                    dev.STATUS = "0";
                }
                DeviceNodeAdd(
                    dev.CLASS,
                    dev.STATUS,
                    dev.VER,
                    dev.DRIVERVERSION,
                    dev.DRIVERDATE,
                    dev.DEVICEDESC,
                    dev.PROVIDER,
                    dev.HARDWAREID
                    );
            }
            return true;
        }
        private bool SetAgpDeviceAdd(string device, List<DeviceItemList> devicelist)
        {
            if (devicelist.Count == 0)
            {
                return false;
            }

            string BusNo = "99";
            string DevNo = "99";
            for (int i = 0; i < devicelist.Count; i++)
            {
                DeviceItemList dev = devicelist[i];

                // 同じ番号を持つデバイスの最も優先度の高いものを登録
                if (dev.BUSNO != string.Empty && dev.DEVNO != string.Empty)
                {
                    if (BusNo.ToUpperInvariant() == dev.BUSNO
                        && DevNo.ToUpperInvariant() == dev.DEVNO)
                    {
                        if (dev.CLASS.ToUpperInvariant() != "IDE"
                            && dev.CLASS.ToUpperInvariant() != "MODEM")
                        {
                            continue;
                        }
                        BusNo = dev.BUSNO;
                        DevNo = dev.DEVNO;
                    }
                }

                if ((0 < int.Parse(dev.STATUS)) && (int.Parse(dev.STATUS) != CM_PROB_DISABLED))
                {
                    dev.STATUS = "0";
                }
                DeviceNodeAdd(
                    dev.CLASS,
                    dev.STATUS,
                    dev.VER,
                    dev.DRIVERVERSION,
                    dev.DRIVERDATE,
                    dev.DEVICEDESC,
                    dev.PROVIDER,
                    dev.HARDWAREID
                    );
            }
            return true;
        }
        /// <summary>
        /// An entry with a zero status is kept only when its ID starts with ACPI\, USB\, SD\ or
        /// SCSI\. Entries with a positive code are kept and written with status "0", or with 22
        /// unchanged.
        /// </summary>
        private bool SetDriverDeviceAdd(string device, List<DeviceItemList> devicelist)
        {
            if (devicelist.Count == 0)
            {
                return false;
            }

            string BusNo = "99";
            string DevNo = "99";
            for (int i = 0; i < devicelist.Count; i++)
            {
                DeviceItemList dev = devicelist[i];

                if (!(0 < int.Parse(dev.STATUS)))
                {
                    if (dev.HARDWAREID.ToUpperInvariant().StartsWith(@"ACPI\")
                        || dev.HARDWAREID.ToUpperInvariant().StartsWith(@"USB\")
                        || dev.HARDWAREID.ToUpperInvariant().StartsWith(@"SD\")
                        || dev.HARDWAREID.ToUpperInvariant().StartsWith(@"SCSI\")
                        )
                    {
                    }
                    else
                    {
                        continue;
                    }
                }

                // 同じ番号を持つデバイスの最も優先度の高いものを登録
                if (dev.BUSNO != string.Empty && dev.DEVNO != string.Empty)
                {
                    if (BusNo.ToUpperInvariant() == dev.BUSNO
                        && DevNo.ToUpperInvariant() == dev.DEVNO)
                    {
                        // Here RST entries are exempt from the pair check as well as IDE and
                        // MODEM.
                        if (dev.CLASS.ToUpperInvariant() != "IDE"
                            && dev.CLASS.ToUpperInvariant() != "RST"
                            && dev.CLASS.ToUpperInvariant() != "MODEM")
                        {
                            continue;
                        }
                        BusNo = dev.BUSNO;
                        DevNo = dev.DEVNO;
                    }
                }
                if ((0 < int.Parse(dev.STATUS)) && (int.Parse(dev.STATUS) != CM_PROB_DISABLED))
                {
                    dev.STATUS = "0";
                }

                DeviceNodeAdd(
                    dev.CLASS,
                    dev.STATUS,
                    dev.VER,
                    dev.DRIVERVERSION,
                    dev.DRIVERDATE,
                    dev.DEVICEDESC,
                    dev.PROVIDER,
                    dev.HARDWAREID
                    );
            }
            return true;
        }
        /// <summary>
        /// Renames each entry to its HW_DB category when there is one, so the element name is the
        /// database group. STATUS is written as stored, without the rewrite to "0" that the other
        /// writers apply.
        /// </summary>
        private bool SetEtcDriverDeviceAdd(string device, List<DeviceItemList> devicelist)
        {
            if (devicelist.Count == 0)
            {
                return false;
            }

            string BusNo = "99";
            string DevNo = "99";
            for (int i = 0; i < devicelist.Count; i++)
            {
                DeviceItemList dev = devicelist[i];

                // 同じ番号を持つデバイスの最も優先度の高いものを登録
                if (dev.BUSNO != string.Empty && dev.DEVNO != string.Empty)
                {
                    if (BusNo.ToUpperInvariant() == dev.BUSNO
                        && DevNo.ToUpperInvariant() == dev.DEVNO)
                    {
                        if (dev.CLASS.ToUpperInvariant() != "IDE"
                            && dev.CLASS.ToUpperInvariant() != "MODEM")
                        {
                            continue;
                        }
                        BusNo = dev.BUSNO;
                        DevNo = dev.DEVNO;
                    }
                }
                if (GetHWTypeNode(dev.HARDWAREID) != String.Empty)
                {
                    dev.CLASS = GetHWTypeNode(dev.HARDWAREID);
                }

                // For the VCP group, a version from csVCP replaces VER and DRIVERVERSION unless it
                // is "0".
                if (dev.CLASS == "VCP")
                {
                    string test = csVCP.GetRegVCPVersion();

                    if (test != "0")
                    {
                        dev.VER = test;
                        dev.DRIVERVERSION = test;
                    }
                }

                DeviceNodeAdd(
                    dev.CLASS,
                    dev.STATUS,
                    dev.VER,
                    dev.DRIVERVERSION,
                    dev.DRIVERDATE,
                    dev.DEVICEDESC,
                    dev.PROVIDER,
                    dev.HARDWAREID
                    );
            }
            return true;
        }
        /// <summary>
        /// Adds devices listed for the current model in the device list XML that detection has not
        /// already covered. Each child of DRIVER_LIST names a group. Its MODEL element's NAME
        /// attribute holds comma-separated model names, compared trimmed and without regard to
        /// case, and each child of MODEL/DETECTS is a hardware ID. Entries are written with status
        /// "0", empty versions and provider, the group name as the element and MODEL/NAME as the
        /// description.
        /// </summary>
        private bool SetXMLDeviceAdd()
        {
            // Xmlデータベースにあるデバイス追加
            try
            {
                // With no model name nothing can match, so the method stops and returns false.
                if (SystemInfo.GetModel.ToUpperInvariant() == String.Empty)
                {
                    return false;
                }

                List<DeviceItemList> xmldeviceitemlist = new List<DeviceItemList>();
                DeviceItemList devicelist = new DeviceItemList();

                // 要素取得
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(clsGlobal.FILE_DEVICELIST);
                XmlNode root = xmldoc.SelectSingleNode("DRIVER_LIST");
                // 検索タグから始める
                for (int i = 0; i < root.ChildNodes.Count; i++)
                {
                    string[] nodeName = root.ChildNodes[i].SelectSingleNode("MODEL").Attributes["NAME"].Value.Split(',');
                    foreach (string model in nodeName)
                    {
                        if (model.ToUpperInvariant().Trim() == SystemInfo.GetModel.ToUpperInvariant())
                        {
                            for (int j = 0; j < root.ChildNodes[i].SelectSingleNode("MODEL").SelectSingleNode("DETECTS").ChildNodes.Count; j++)
                            {


                                // An ID is added only when no detected ID equals it and no
                                // detected ID starts with it.
                                if (HWKey_Check(HwIdXmlList, root.ChildNodes[i].SelectSingleNode("MODEL").SelectSingleNode("DETECTS").ChildNodes[j].InnerText) == true)
                                {
                                    if (HWKey_Check2(HwIdXmlList, root.ChildNodes[i].SelectSingleNode("MODEL").SelectSingleNode("DETECTS").ChildNodes[j].InnerText) == true)
                                    {
                                        devicelist.PROVIDER = "";
                                        devicelist.STATUS = "0";
                                        devicelist.VER = "";
                                        devicelist.DRIVERVERSION = "";
                                        devicelist.DRIVERDATE = "";
                                        devicelist.CLASS = root.ChildNodes[i].Name;
                                        devicelist.DEVICEDESC = root.ChildNodes[i].SelectSingleNode("MODEL").SelectSingleNode("NAME").InnerText;
                                        devicelist.HARDWAREID = root.ChildNodes[i].SelectSingleNode("MODEL").SelectSingleNode("DETECTS").ChildNodes[j].InnerText;
                                        // Add copies the struct, so reusing devicelist for the
                                        // next match leaves earlier entries unchanged.
                                        xmldeviceitemlist.Add(devicelist);
                                    }
                                }
                            }
                        }
                    }
                }

                // Writing starts only after the whole document has been scanned. An exception
                // during the scan, such as a child with no MODEL element or NAME attribute, drops
                // every match and nothing is written.
                if (xmldeviceitemlist.Count > 0)
                {
                    for (int i = 0; i < xmldeviceitemlist.Count; i++)
                    {
                        DeviceItemList dev = xmldeviceitemlist[i];
                        DeviceNodeAdd(
                            dev.CLASS,
                            dev.STATUS,
                            dev.VER,
                            dev.DRIVERVERSION,
                            dev.DRIVERDATE,
                            dev.DEVICEDESC,
                            dev.PROVIDER,
                            dev.HARDWAREID
                            );
                    }
                }
            }
            catch (Exception)
            {
            }
            return true;
        }
        private bool Check_Present2(SP_DEVINFO_DATA DevInfoData)
        {
            bool bRet = false;

            // デバイスの状態
            UInt32 Status = 0;
            UInt32 Problem = 0;
            int res = CM_Get_DevNode_Status(ref Status, ref Problem, DevInfoData.devInst, 0);

            // 上記で取得した状態にステータスチェック
            if (((int)PNP_ERROR_CODES.CR_NO_SUCH_DEVNODE == res) || ((int)(PNP_ERROR_CODES.CR_NO_SUCH_DEVINST) == res))
            {
                // AHCI未接続機器チェック
            }
            else
            {
                // その他は挿入する
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// Reads DriverVersion, InfPath, ProviderName and DriverDate from
        /// HKLM\SYSTEM\CurrentControlSet\Control\Class\ plus the first argument, which
        /// GetDeviceList fills with the driver key. The second argument is the device's category
        /// and the third its description; both feed the chipset and Microsoft rules at the end.
        /// </summary>
        private RegDeviceInfo GetRegDeviceInfo(String deviceClass, string deviceName, string deviceDesc)
        {
            Object obj = null;

            RegDeviceInfo regDev = new RegDeviceInfo();
            String Key = "SYSTEM\\CurrentControlSet\\Control\\Class\\" + deviceClass;
            RegistryKey regPCIKey;

            // The view follows the operating system's bitness rather than the process's, so a
            // 32-bit process on 64-bit Windows still reads the 64-bit keys.
            if (Environment.Is64BitOperatingSystem)
            {
                regPCIKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            }
            else
            {
                regPCIKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            }

            try
            {
                regDev.VER = String.Empty;
                obj = null;
                // A missing Class subkey makes OpenSubKey return null and GetValue throw, and the
                // catch leaves an empty version. Each value is read in its own try, so one failure
                // does not hide the others.
                obj = regPCIKey.OpenSubKey(Key, false).GetValue("DriverVersion");
                if (obj != null)
                {
                    regDev.VER = obj.ToString();
                }
            }
            catch
            {
                regDev.VER = String.Empty;
            }
            try
            {
                obj = null;
                // InfPath lets GetDriverVer replace a version that is not only digits and dots
                // with the version in the named .inf file.
                obj = regPCIKey.OpenSubKey(Key, false).GetValue("InfPath");
                if (obj != null)
                {
                    regDev.VER = GetDriverVer(regDev.VER, obj.ToString());
                }
            }
            catch
            {
            }

            try
            {
                regDev.PROVIDER = String.Empty;
                obj = null;
                obj = regPCIKey.OpenSubKey(Key, false).GetValue("ProviderName");
                if (obj != null)
                {
                    regDev.PROVIDER = obj.ToString();
                }
            }
            catch
            {
                regDev.PROVIDER = String.Empty;
            }

            try
            {
                obj = null;
                // DRIVERDATE stays null when the value is absent, and DeviceNodeAdd later writes
                // it as empty.
                obj = regPCIKey.OpenSubKey(Key, false).GetValue("DriverDate");
                if (obj != null)
                {
                    regDev.DRIVERDATE = obj.ToString();
                }
            }
            catch
            {
                regDev.DRIVERDATE = String.Empty;
            }

            // INTELだけ特殊
            if (deviceName.ToUpperInvariant() == "CHIPSET")
            {
                // For a CHIPSET entry whose provider is exactly INTEL, ignoring case, the version
                // comes from SOFTWARE\intel\InfInst, then from SOFTWARE\intel\chipset. It is "0"
                // when neither key has a Version value.
                if (regDev.PROVIDER.ToUpperInvariant() == "INTEL")
                {
                    string sChipsetVer = string.Empty;
                    sChipsetVer = GetRegInfo(@"SOFTWARE\intel\InfInst", "Version");
                    if (sChipsetVer == string.Empty)
                    {
                        sChipsetVer = GetRegInfo(@"SOFTWARE\intel\chipset", "Version");
                        if (sChipsetVer == string.Empty)
                        {
                            regDev.VER = "0";
                        }
                        else
                        {
                            regDev.VER = sChipsetVer;
                        }
                    }
                    else
                    {
                        regDev.VER = sChipsetVer;
                    }
                }
            }

            // From here DRIVERVERSION mirrors VER; only the rule below and later callers change
            // either field.
            regDev.DRIVERVERSION = regDev.VER;

            // Windowsのバージョンで取得できないケース対策
            if (deviceName.ToUpperInvariant() != "PROCESSOR")
            {
                // Outside the PROCESSOR category, a driver whose provider is exactly MICROSOFT, or
                // whose description mentions MICROSOFT CORPORATION, gets "0" in both version
                // fields.
                if (deviceDesc.ToUpperInvariant().Contains("MICROSOFT CORPORATION")
                    || regDev.PROVIDER.ToUpperInvariant().Trim() == "MICROSOFT")
                {
                    regDev.VER = "0";
                    regDev.DRIVERVERSION = regDev.VER;
                }
            }
            return regDev;
        }
        /// <summary>
        /// Reads one named value from an HKLM subkey in the view that matches the OS bitness. It
        /// returns the value as text, or "" when the key or the value is missing.
        /// </summary>
        private string GetRegInfo(String subKey, string name)
        {
            Object obj = null;
            string ver = string.Empty;

            RegistryKey regPCIKey;

            if (Environment.Is64BitOperatingSystem)
            {
                regPCIKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            }
            else
            {
                regPCIKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            }

            try
            {
                obj = null;
                obj = regPCIKey.OpenSubKey(subKey, false).GetValue(name);
                if (obj != null)
                {
                    ver = obj.ToString();
                }
            }
            catch
            {
                ver = string.Empty;
            }
            return ver;
        }

        /// <summary>
        /// Finds the ActiveService registry value for a device. The hardware ID is split at its
        /// first backslash into an enumerator and the rest. Under
        /// HKLM\SYSTEM\CurrentControlSet\Enum\&lt;enumerator&gt;, every subkey whose name contains
        /// the rest, ignoring case, is searched, and each of its instances' Control\ActiveService
        /// values is read.
        /// </summary>
        private string ActiveService(DeviceItemList ditemlist)
        {
            //デバイスIDの確認
            string sDetectID = ditemlist.HARDWAREID;

            // W8の場合、AS：W8
            if (SystemInfo.GetOSVersion.Major == 6 && SystemInfo.GetOSVersion.Minor >= 2)
            {
                // The W8 check comes before the PROCESSOR check, so on Windows 6.2 and later every
                // device, processors included, gets "W8" without a registry read.
                return "W8";
            }
            // AS：Processor
            else if (ditemlist.CLASS.ToUpperInvariant() == "PROCESSOR")
            {
                return "PROCESSOR";
            }
            else
            {
                //デバイスの取得
                string[] HWID = sDetectID.Split(new char[] { '\\' });
                // Example: PCI\VEN_1234&DEV_5678&SUBSYS_9ABC gives the enumerator PCI and the sub
                // ID VEN_1234&DEV_5678&SUBSYS_9ABC, so the search runs under Enum\PCI.
                string HDWD_SubID = sDetectID.Replace(HWID[0] + "\\", "");
                Object obj = null;
                string ret = string.Empty;
                String Key = "SYSTEM\\CurrentControlSet\\Enum\\" + HWID[0];
                RegistryKey regEnumKey;

                if (Environment.Is64BitOperatingSystem)
                {
                    regEnumKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                }
                else
                {
                    regEnumKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                }

                try
                {
                    regEnumKey = regEnumKey.OpenSubKey(Key);
                    // Enum配下のデバイスキーからActiveServiceを取得
                    foreach (string sDeviceKey in regEnumKey.GetSubKeyNames())
                    {
                        try
                        {
                            // Matching is by substring, so a device key name with extra segments
                            // around the trimmed ID, such as &REV_01, still matches.
                            if (sDeviceKey.ToUpperInvariant().Contains(HDWD_SubID.ToUpperInvariant()))
                            {
                                RegistryKey regDeviceKey = regEnumKey.OpenSubKey(sDeviceKey);
                                foreach (string sInstance in regDeviceKey.GetSubKeyNames())
                                {
                                    // Instances without a Control subkey are skipped; a later
                                    // instance's value overwrites an earlier one.
                                    RegistryKey regControlKey = regDeviceKey.OpenSubKey(sInstance + "\\Control", false);
                                    if (regControlKey == null)
                                    {
                                        continue;
                                    }
                                    obj = regControlKey.GetValue("ActiveService", null);
                                    if (obj != null)
                                    {
                                        ret = obj.ToString();
                                    }
                                }
                            }
                        }
                        catch
                        {
                            ret = string.Empty;
                        }
                    }
                }
                catch
                {
                    ret = string.Empty;
                }

                // The result is cleared whenever obj is null after the search, which includes the
                // case where no device key matched.
                if (obj == null)
                {
                    ret = string.Empty;
                }
                return ret;
            }
        }
        private string GetDriverVer(string ver, string file)
        {
            try
            {
                string DriverVer = string.Empty;
                long iverNo = 0;
                bool bverNo;

                // 既に取得できているverは数値かどうか
                DriverVer = ver.Replace(".", String.Empty).Trim();
                // A digit string too long for a long also fails TryParse and takes the .inf path.
                bverNo = long.TryParse(DriverVer, out iverNo);
                if (bverNo)
                {
                    DriverVer = ver;
                }
                else
                {

                    // infファイルからの取得
                    if (File.Exists(GetSpecialFolderPath(SpecialFolder.Windows) + @"\inf\" + file))
                    {
                        string strtemp = ReadValue("Version", "DriverVer", GetSpecialFolderPath(SpecialFolder.Windows) + @"\inf\" + file);
                        if (!string.IsNullOrWhiteSpace(strtemp))
                        {
                            string[] vers = strtemp.Split(',');
                            foreach (string a in vers)
                            {
                                DriverVer = a.Trim();
                            }

                        }
                        else
                        {
                            DriverVer = ver;
                        }
                    }
                    else
                    {
                        DriverVer = ver;
                    }

                }
                return DriverVer;
            }
            catch
            {
            }
            // On an exception the incoming version is returned unchanged.
            return ver;
        }

        /// <summary>
        /// Writes a NAV entry with status "0" on every run; the DETECT text comes from
        /// csNAV.GetNAVName.
        /// </summary>
        private void SetNAV()
        {
            DeviceNodeAdd(
                "NAV",
                "0",
                String.Empty,
                String.Empty,
                String.Empty,
                "NAV",
                String.Empty,
                csNAV.GetNAVName()
                );
        }

        /// <summary>
        /// Writes a fixed WIDI entry only when csWIDI reports support.
        /// </summary>
        private void SetWIDI()
        {
            if (csWIDI.GetWIDICheck() == true)
            {
                DeviceNodeAdd(
                    "WIDI",
                    "0",
                    String.Empty,
                    String.Empty,
                    String.Empty,
                    "WIDI",
                    String.Empty,
                    "WIDI"
                    );
            }
        }

        /// <summary>
        /// Writes a fixed EXCACHE entry only when csEXCACHE reports support.
        /// </summary>
        private void SetEXCACHE()
        {
            if (csEXCACHE.GetEXCACHECheck() == true)
            {
                DeviceNodeAdd(
                    "EXCACHE",
                    "0",
                    String.Empty,
                    String.Empty,
                    String.Empty,
                    "EXCACHE",
                    String.Empty,
                    "EXCACHE"
                    );
            }
        }

        /// <summary>
        /// Skipped when the global computer type is "D"; otherwise an SSD entry is written when
        /// csSSD reports one.
        /// </summary>
        private void SetSSD()
        {
            if(LibGlobal.clsGlobal.COMPUTER_TYPE != "D")
            {
                if (csSSD.GetSSD() == true)
                {
                    DeviceNodeAdd(
                        "SSD",
                        "0",
                        String.Empty,
                        String.Empty,
                        String.Empty,
                        "SSD",
                        String.Empty,
                        "SSD"
                        );
                }
            }
        }

        /// <summary>
        /// Writes nothing while MacAfeeList is empty. Otherwise csMacAfee.CPU_HM_Check receives the
        /// list and decides whether the entry is written.
        /// </summary>
        private void SetMacAfee()
        {
            if (MacAfeeList.Count > 0)
            {
                if (csMacAfee.CPU_HM_Check(MacAfeeList) == true)
                {
                    DeviceNodeAdd(
                        "MACAFEE",
                        "0",
                        String.Empty,
                        String.Empty,
                        String.Empty,
                        "MACAFEE",
                        String.Empty,
                        "MACAFEE"
                        );
                }
            }
        }

        /// <summary>
        /// Writes one LGNS entry when EtcDeviceList holds a WLAN-category device whose version is
        /// non-blank and not "0". The break stops after the first such device, so at most one entry
        /// is written.
        /// </summary>
        private void SetLGNS()
        {
            foreach (DeviceItemList a in EtcDeviceList)
            {
                if (a.CLASS == "WLAN")
                {
                    if(!string.IsNullOrWhiteSpace(a.VER))
                    {
                        if (a.VER.Trim() != "0")
                        {
                            DeviceNodeAdd(
                                "LGNS",
                                "0", 
                                String.Empty,
                                String.Empty,
                                String.Empty,
                                "LGNS",
                                String.Empty,
                                "LGNS"
                                );
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Writes a fixed LTE_VCP entry only when csVCP reports its driver as installed.
        /// </summary>
        private void SetVCP()
        {
            if (csVCP.IsVCPDriverInstall() == true)
            {
                DeviceNodeAdd(
                    "LTE_VCP",
                    "0",
                    String.Empty,
                    String.Empty,
                    String.Empty,
                    "LTE_VCP",
                    String.Empty,
                    "LTE_VCP"
                    );
            }
        }

        /// <summary>
        /// Writes a fixed APTX entry only when csAPTX reports the Bluetooth driver as installed.
        /// </summary>
        private void SetAPTX()
        {
            if (csAPTX.IsBLUETOOTHDriverInstall() == true)
            {
                DeviceNodeAdd(
                    "APTX",
                    "0",
                    String.Empty,
                    String.Empty,
                    String.Empty,
                    "APTX",
                    String.Empty,
                    "APTX"
                    );
            }
        }

        /// <summary>
        /// Writes a fixed MTV entry only when csMTV reports support.
        /// </summary>
        private void SetMTV()
        {
            if (csMTV.IsMTVSupport() == true)
            {
                DeviceNodeAdd(
                    "MTV",
                    "0",
                    String.Empty,
                    String.Empty,
                    String.Empty,
                    "MTV",
                    String.Empty,
                    "MTV"
                    );
            }
        }

        private string XMLNotString(string mString)
        {
            try
            {
                // 文字削り
                const string pattern = @"[\u0000-\u0008\u000B-\u000C\u000E-\u001F\uD800-\uDB7F\uDB80-\uDBFF\uDC00-\uDFFF\uFFFE\uFFFF]";

                return Regex.Replace(mString, pattern, "");
            }
            catch {
                return "";
            }
        }
    }
}
