/*
 * Resolves, on first use, the folders, data files, registry locations, user and language identity,
 * Windows edition, hardware class and update-server address that the program shares, and keeps
 * each one in a static backing field. Every lazy getter treats string.Empty as "not yet computed":
 * a lookup that comes back empty is repeated on the next read, and a non-empty result is kept for
 * the life of the process. Paths build on each other: PATH_INSTALL first, then the user language
 * code or the user ID, so those values are fixed the first time a dependent path is read.
 * PATH_SETUP must be set before the FILE_SETUP_POOL_* paths are first read. Hardware
 * classification runs COMPUTER_TYPE (WMI, then a registry battery scan) and then getProjectName,
 * which matches the model name and the ID cut from a PCI device key against Model.xml; a matching
 * entry can set SERVER_NAME, which decides which encrypted server file SERVER_SITE decrypts.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Runtime.InteropServices;


namespace LibGlobal
{
    /// <summary>
    /// Every member is static, so all state here is process-wide. The public setters (PATH_SETUP,
    /// SERVER_NAME, SERVER_CONNECTING) and the public fields change what later reads return for
    /// every caller.
    /// </summary>
    public class clsGlobal
    {
        /// <summary>
        /// Windows primary language IDs, the low ten bits of a language identifier. getUserLanguage
        /// and getSystemLanguage compare them with LCID &amp; 0x3ff, so every regional variant of a
        /// language lands on the same case. Only the constants used as case labels there change the
        /// result.
        /// </summary>
        private const short LANG_ARABIC = 0x01;
        private const short LANG_HEBREW = 0x0d;
        private const short LANG_RUSSIAN = 0x19;
        private const short LANG_FARSI = 0x29;
        private const short LANG_ENGLISH = 0x09;
        private const short LANG_KOREAN = 0x12;
        private const short LANG_PORTUGUESE = 0x16;
        private const short LANG_SPANISH = 0x0a;
        private const short LANG_CHINESE = 0x04;

        /// <summary>
        /// Full locale IDs, used where the primary language alone is not enough. Portuguese splits
        /// into PTG and BRZ, and Chinese into CHS, CHT and CHK, by comparing the whole LCID.
        /// </summary>
        private const short LANG_POR_BRA = 0x0416;
        private const short LANG_POR_STD = 0x0816;
        private const short LANG_CHI_SIM = 0x0804;

        private const short LANG_CHI_TRA = 0x0404;
        private const short LANG_CHI_HK = 0x0c04;
        private const short LANG_CHI_SING = 0x1004;
        private const short LANG_CHI_MAC = 0x1404;
        private const short LANG_ESN_COL = 0x240a;
        private const short LANG_NEUTRAL = 0x00;
        private const short LANG_AFRIKAANS = 0x36;
        private const short LANG_ALBANIAN = 0x1c;
        private const short LANG_ARMENIAN = 0x2b;
        private const short LANG_ASSAMESE = 0x4d;
        private const short LANG_AZERI = 0x2c;
        private const short LANG_BASQUE = 0x2d;
        private const short LANG_BELARUSIAN = 0x23;
        private const short LANG_BENGALI = 0x45;
        private const short LANG_BULGARIAN = 0x02;
        private const short LANG_CATALAN = 0x03;
        private const short LANG_CROATIAN = 0x1A;
        private const short LANG_CZECH = 0x05;
        private const short LANG_DANISH = 0x06;
        private const short LANG_DUTCH = 0x13;
        private const short LANG_ESTONIAN = 0x25;
        private const short LANG_FAEROESE = 0x38;
        private const short LANG_FINNISH = 0x0b;
        private const short LANG_FRENCH = 0x0c;
        private const short LANG_GEORGIAN = 0x37;
        private const short LANG_GERMAN = 0x07;
        private const short LANG_GREEK = 0x08;
        private const short LANG_GUJARATI = 0x47;
        private const short LANG_HINDI = 0x39;
        private const short LANG_HUNGARIAN = 0x0e;
        private const short LANG_ICELANDIC = 0x0f;
        private const short LANG_INDONESIAN = 0x21;
        private const short LANG_ITALIAN = 0x10;
        private const short LANG_JAPANESE = 0x11;
        private const short LANG_KANNADA = 0x4b;
        private const short LANG_KASHMIRI = 0x60;
        private const short LANG_KAZAK = 0x3f;
        private const short LANG_KONKANI = 0x57;
        private const short LANG_LATVIAN = 0x26;
        private const short LANG_LITHUANIAN = 0x27;
        private const short LANG_MACEDONIAN = 0x2f;
        private const short LANG_MALAY = 0x3e;
        private const short LANG_MALAYALAM = 0x4c;
        private const short LANG_MANIPURI = 0x58;
        private const short LANG_MARATHI = 0x4e;
        private const short LANG_NEPALI = 0x61;
        private const short LANG_NORWEGIAN = 0x14;
        private const short LANG_ORIYA = 0x48;
        private const short LANG_POLISH = 0x15;
        private const short LANG_PUNJABI = 0x46;
        private const short LANG_ROMANIAN = 0x18;
        private const short LANG_SANSKRIT = 0x4f;
        private const short LANG_SERBIAN = 0x1A;
        private const short LANG_SINDHI = 0x59;
        private const short LANG_SLOVAK = 0x1B;
        private const short LANG_SLOVENIAN = 0x24;
        private const short LANG_SWAHILI = 0x41;
        private const short LANG_SWEDISH = 0x1d;
        private const short LANG_TAMIL = 0x49;
        private const short LANG_TATAR = 0x44;
        private const short LANG_TELUGU = 0x4a;
        private const short LANG_THAI = 0x1e;
        private const short LANG_TURKISH = 0x1f;
        private const short LANG_UKRAINIAN = 0x22;
        private const short LANG_URDU = 0x20;
        private const short LANG_UZBEK = 0x43;
        private const short LANG_VIETNAMESE = 0x2a;
        private const short LANG_YIDDISH = 0x3d;

        /// <summary>
        /// Turns off file-system redirection for the calling thread, so that a 32-bit process on
        /// 64-bit Windows sees the real System32 folder. The old state comes back through ptr and
        /// must be passed to Wow64RevertWow64FsRedirection on the same thread, as IsDomestic does.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "Wow64DisableWow64FsRedirection", SetLastError = true)]
        private static extern bool Wow64DisableWow64FsRedirection(ref IntPtr ptr);

        /// <summary>
        /// Restores the redirection state saved by Wow64DisableWow64FsRedirection. Call it only
        /// when the disable call returned true, because ptr holds a saved state only then.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "Wow64RevertWow64FsRedirection", SetLastError = true)]
        public static extern bool Wow64RevertWow64FsRedirection(IntPtr ptr);

        /// <summary>
        /// Backing fields for the lazy path properties; an empty string means "not yet resolved". A
        /// non-empty value is never recomputed, so a path already handed out does not follow a
        /// later change of language or user.
        /// </summary>
        private static String strPATH_SETUP = string.Empty;
        private static String strPATH_INSTALL = string.Empty;
        private static String strPATH_IMAGES = string.Empty;
        private static String strPATH_DATA = string.Empty;
        private static String strPATH_DATA_USER = string.Empty;
        private static String strPATH_DATA_DOWNLOAD = string.Empty;
        private static String strPATH_POOL = string.Empty;
        private static String strPATH_POOLBACKUP = string.Empty;
        private static String strPATH_DEFAULT_SETUP = string.Empty;

        /// <summary>
        /// Per-language pool folder under the install folder. It uses the raw LANGUAGE_USER_CODE,
        /// not the filtered POOL_SUBPATH that the FILE_POOL_* properties use: with user code PTG
        /// and install folder C:\App it is C:\App\DB\POOL\PTG, while the pool files come from the
        /// ENG folder.
        /// </summary>
        public static String PATH_POOL
        {
            get
            {
                if (strPATH_POOL == string.Empty)
                {
                    strPATH_POOL = PATH_INSTALL + "\\DB\\POOL\\" + LANGUAGE_USER_CODE;
                }

                return strPATH_POOL;
            }
        }

        /// <summary>
        /// The backup folder is created on the first read so callers can write into it straight
        /// away. CreateFolder swallows its errors, so the returned path may still not exist.
        /// </summary>
        public static String PATH_POOLBACKUP
        {
            get
            {
                if (strPATH_POOLBACKUP == string.Empty)
                {
                    strPATH_POOLBACKUP = PATH_INSTALL + "\\DB\\BACKUP";
                    CreateFolder(strPATH_POOLBACKUP);
                }

                return strPATH_POOLBACKUP;
            }
        }

        /// <summary>
        /// Setup root used by the FILE_SETUP_POOL_* paths. The setter can replace it at any time,
        /// but those file properties cache their own value on first read, so a new root must be set
        /// before then to have any effect on them.
        /// </summary>
        public static String PATH_SETUP
        {
            get
            {
                if (strPATH_SETUP == string.Empty)
                {
                    // Falls back to the registry-derived default. If that is empty too, the field
                    // stays empty and the registry is read again on the next access.
                    strPATH_SETUP = PATH_DEFAULT_SETUP;
                }

                return strPATH_SETUP;
            }
            set { strPATH_SETUP = value; }
        }

        /// <summary>
        /// Reads the SetupPath value written under the module-info key of the .DEFAULT user and
        /// turns it upper case with a trailing backslash. It then strips a final SETUP\ folder, so
        /// the result is the folder that contains it; the FILE_SETUP_POOL_* properties then add
        /// \Setup\POOL\... to that folder.
        /// </summary>
        public static String PATH_DEFAULT_SETUP
        {
            get
            {
                try
                {
                    if (strPATH_DEFAULT_SETUP == string.Empty)
                    {
                        string reg = string.Empty;
                        String _regValue;
                        Microsoft.Win32.RegistryKey key = null;
                        Microsoft.Win32.RegistryKey baseKey = null;

                        // The path is relative to HKEY_USERS, so .DEFAULT is the default user's
                        // hive rather than the current user's. The value found is the same
                        // whichever account runs the process.
                        reg = @".DEFAULT\Software\GALRALIO\SELSALIO Update Center\ModuleInfo";

                        // Opening the explicit 64-bit view on a 64-bit system stops a 32-bit
                        // process from being redirected to the WOW6432Node copy of the key.
                        if (Environment.Is64BitOperatingSystem)
                        {
                            baseKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.Users, Microsoft.Win32.RegistryView.Registry64);
                        }
                        else
                        {
                            baseKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.Users, Microsoft.Win32.RegistryView.Registry32);
                        }

                        // The key is opened read-only. A missing key returns null, which leaves
                        // the field empty and makes the getter try again on the next read.
                        key = baseKey.OpenSubKey(reg, false);
                        if ((key != null))
                        {
                            // A missing SetupPath value makes GetValue return null, and the
                            // ToString call then throws into the catch below.
                            _regValue = key.GetValue("SetupPath").ToString();

                            _regValue = _regValue.ToUpper();
                            if (_regValue.ToUpper().Substring(_regValue.Length) != @"\")
                            {
                                _regValue = _regValue.Trim() + @"\";
                            }

                            string restPath = _regValue.ToUpper().Substring(_regValue.Length - @"\SETUP\".Length - 1);

                            // Worked example: a stored D:\App\Setup becomes D:\APP\SETUP\, whose
                            // last eight characters P\SETUP\ contain \SETUP\. The cut at the index
                            // of SETUP\ (7) then yields D:\APP\. A value such as D:\APP\BIN\ has
                            // no such tail and is kept whole.
                            if (restPath.Contains("\\SETUP\\"))
                            {
                                int index = _regValue.IndexOf("SETUP\\");

                                strPATH_DEFAULT_SETUP = _regValue.ToUpper().Substring(0, index);

                            }
                            else
                            {
                                strPATH_DEFAULT_SETUP = _regValue;
                            }


                            
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure is logged at debug level, and the getter returns whatever the
                    // field holds. This is normally still empty, so the next read repeats the
                    // lookup.
                    clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "SetupFilderWatcher : EXCEPTION :: " + ex.ToString());
                }

                return strPATH_DEFAULT_SETUP;
            }
        }

        /// <summary>
        /// Folder of the running executable as reported by Windows Forms, without a trailing
        /// backslash. That is why every path built on it starts its suffix with a backslash.
        /// </summary>
        public static String PATH_INSTALL
        {
            get
            {
                if (strPATH_INSTALL == string.Empty)
                {
                    strPATH_INSTALL = System.Windows.Forms.Application.StartupPath;
                }

                return strPATH_INSTALL;
            }
        }

        /// <summary>
        /// Image folder for the user's language code, e.g. &lt;install&gt;\image\KOR. Like
        /// PATH_POOL it takes the unfiltered code and does not check that the folder exists.
        /// </summary>
        public static String PATH_IMAGES
        {
            get
            {
                if (strPATH_IMAGES == string.Empty)
                {
                    strPATH_IMAGES = PATH_INSTALL + "\\image\\" + LANGUAGE_USER_CODE;
                }

                return strPATH_IMAGES;
            }
        }

        /// <summary>
        /// Machine-wide data folder under the all-users application-data folder, created on first
        /// read. PATH_DATA_DOWNLOAD nests inside it.
        /// </summary>
        public static String PATH_DATA
        {
            get
            {
                if (strPATH_DATA == string.Empty)
                {
                    strPATH_DATA = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\SELSALIO Software\\SELSALIO Update Center";

                    CreateFolder(strPATH_DATA);
                }

                return strPATH_DATA;
            }
        }

        /// <summary>
        /// Per-user folder under the install folder, named by USER_ID. USER_ID is the last part of
        /// the logged-on user's SID (for example &lt;install&gt;\Users\1001), or 1000 when that
        /// lookup fails. Every FILE_* property built on it shares one folder per account, created
        /// on first use.
        /// </summary>
        public static String PATH_DATA_USER
        {
            get
            {
                if (strPATH_DATA_USER == string.Empty)
                {
                    strPATH_DATA_USER = PATH_INSTALL + "\\Users\\" + USER_ID;
                    CreateFolder(strPATH_DATA_USER);
                }

                return strPATH_DATA_USER;
            }
        }

        /// <summary>
        /// Download folder inside PATH_DATA; reading it first creates PATH_DATA and then this
        /// subfolder.
        /// </summary>
        public static String PATH_DATA_DOWNLOAD
        {
            get
            {
                if (strPATH_DATA_DOWNLOAD == string.Empty)
                {
                    strPATH_DATA_DOWNLOAD = PATH_DATA + "\\Download";
                    CreateFolder(strPATH_DATA_DOWNLOAD);
                }

                return strPATH_DATA_DOWNLOAD;
            }
        }

        /// <summary>
        /// Windows and System32 folders from Environment, cached like the paths above.
        /// </summary>
        private static String strSYS_PATH_WINDOWS = string.Empty;
        private static String strSYS_PATH_SYSTEM = string.Empty;

        public static String SYS_PATH_WINDOWS
        {
            get
            {
                if (strSYS_PATH_WINDOWS == string.Empty)
                {
                    strSYS_PATH_WINDOWS = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
                }

                return strSYS_PATH_WINDOWS;
            }
        }

        public static String SYS_PATH_SYSTEM
        {
            get
            {
                if (strSYS_PATH_SYSTEM == string.Empty)
                {
                    strSYS_PATH_SYSTEM = Environment.GetFolderPath(Environment.SpecialFolder.System);
                }

                return strSYS_PATH_SYSTEM;
            }
        }

        /// <summary>
        /// Loads the whole XML file and returns the inner text of the first node that the XPath
        /// strNode selects. A missing file, bad XML or a missing node all return an empty string,
        /// so callers cannot tell a missing node from an empty one.
        /// </summary>
        static string readXML(string strPath, string strNode)
        {
            try
            {
                string result;

                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, DTDs and external entities referenced by the file are not
                // fetched while loading.
                xmlDoc.XmlResolver = null;

                xmlDoc.Load(strPath);

                // SelectSingleNode returns null when nothing matches; reading InnerText then
                // throws into the catch, which gives the empty result.
                XmlNode myNode = xmlDoc.SelectSingleNode(strNode);

                result = myNode.InnerText;

                myNode = null;
                xmlDoc = null;

                return result;
            }
            catch (Exception ex)
            {
                return "";
            }

        }

        /// <summary>
        /// Creates strPath one level at a time when it does not exist yet and swallows every error.
        /// A caller learns of a failure only when it later uses the folder.
        /// </summary>
        static void CreateFolder(string strPath)
        {
            try
            {
                if (!System.IO.Directory.Exists(strPath))
                {
                    //폴더생성
                    string[] arrPath = strPath.Split('\\');

                    string tmp = "";

                    // The first segment (the drive, such as C:) only seeds tmp and is never
                    // created; each later segment is appended and created if missing. For C:\A\B
                    // the loop creates C:\A and then C:\A\B.
                    foreach (string item in arrPath)
                    {
                        if (tmp == "")
                        {
                            tmp = item;
                        }
                        else
                        {
                            tmp += "\\" + item;

                            if (!System.IO.Directory.Exists(tmp))
                            {
                                System.IO.Directory.CreateDirectory(tmp);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Language folder used inside the setup and install pools. Only KOR, ENG, BRZ, ESN, FRA
        /// and DEU pass through; every other user code, such as PTG or CHS, maps to ENG.
        /// </summary>
        private static string POOL_SUBPATH
        {
            get
            {
                if (LANGUAGE_USER_CODE.ToUpper() == "KOR") return LANGUAGE_USER_CODE.ToUpper();
                else if (LANGUAGE_USER_CODE.ToUpper() == "ENG") return LANGUAGE_USER_CODE.ToUpper();
                else if (LANGUAGE_USER_CODE.ToUpper() == "BRZ") return LANGUAGE_USER_CODE.ToUpper();
                else if (LANGUAGE_USER_CODE.ToUpper() == "ESN") return LANGUAGE_USER_CODE.ToUpper();
                else if (LANGUAGE_USER_CODE.ToUpper() == "FRA") return LANGUAGE_USER_CODE.ToUpper();
                else if (LANGUAGE_USER_CODE.ToUpper() == "DEU")  return LANGUAGE_USER_CODE.ToUpper();
                else return "ENG";
            }
        }

        private static String strFILE_SETUP_POOL_DRIVER = string.Empty;
        private static String strFILE_SETUP_POOL_SOFTWARE = string.Empty;
        private static String strFILE_SETUP_POOL_UPDATE = string.Empty;

        /// <summary>
        /// Driver pool inside the setup tree, e.g. &lt;setup&gt;\Setup\POOL\ENG\DriverPool.xml for
        /// any language outside POOL_SUBPATH's list. The software and update variants below follow
        /// the same pattern, and none of the three is checked for existence.
        /// </summary>
        public static String FILE_SETUP_POOL_DRIVER
        {
            get
            {
                if (strFILE_SETUP_POOL_DRIVER == string.Empty)
                {
                    strFILE_SETUP_POOL_DRIVER = PATH_SETUP + "\\Setup\\POOL\\" + POOL_SUBPATH + "\\DriverPool.xml";
                }

                return strFILE_SETUP_POOL_DRIVER;
            }
        }

        public static String FILE_SETUP_POOL_SOFTWARE
        {
            get
            {
                if (strFILE_SETUP_POOL_SOFTWARE == string.Empty)
                {
                    strFILE_SETUP_POOL_SOFTWARE = PATH_SETUP + "\\Setup\\POOL\\" + POOL_SUBPATH + "\\SoftwarePool.xml";
                }

                return strFILE_SETUP_POOL_SOFTWARE;
            }
        }

        public static String FILE_SETUP_POOL_UPDATE
        {
            get
            {
                if (strFILE_SETUP_POOL_UPDATE == string.Empty)
                {
                    strFILE_SETUP_POOL_UPDATE = PATH_SETUP + "\\Setup\\POOL\\" + POOL_SUBPATH + "\\UpdatePool.xml";
                }

                return strFILE_SETUP_POOL_UPDATE;
            }
        }

        private static String strFILE_POOL_DRIVER = string.Empty;
        private static String strFILE_POOL_SOFTWARE = string.Empty;
        private static String strFILE_POOL_UPDATE = string.Empty;
        private static String strFILE_POOL_NOTICE = string.Empty;

        /// <summary>
        /// Installed driver pool. The language folder from POOL_SUBPATH is used only when both it
        /// and its DriverPool.xml exist at the first read. Otherwise the ENG copy is chosen and
        /// cached, even if the language file appears later.
        /// </summary>
        public static String FILE_POOL_DRIVER
        {
            get
            {
                if (strFILE_POOL_DRIVER == string.Empty)
                {
                    if (System.IO.Directory.Exists(PATH_INSTALL + "\\DB\\POOL\\" + POOL_SUBPATH) && System.IO.File.Exists(PATH_INSTALL + "\\DB\\POOL\\" + POOL_SUBPATH + "\\DriverPool.xml"))
                    {
                        strFILE_POOL_DRIVER = PATH_INSTALL + "\\DB\\POOL\\" + POOL_SUBPATH + "\\DriverPool.xml";

                    }
                    else
                    {
                        strFILE_POOL_DRIVER = PATH_INSTALL + "\\DB\\POOL\\ENG\\DriverPool.xml";
                    }
                }

                return strFILE_POOL_DRIVER;
            }
        }

        /// <summary>
        /// Same rule as FILE_POOL_DRIVER, for SoftwarePool.xml; FILE_POOL_UPDATE below does the
        /// same for UpdatePool.xml.
        /// </summary>
        public static String FILE_POOL_SOFTWARE
        {
            get
            {
                if (strFILE_POOL_SOFTWARE == string.Empty)
                {
                    if (System.IO.Directory.Exists(PATH_INSTALL + "\\DB\\POOL\\" + POOL_SUBPATH) && System.IO.File.Exists(PATH_INSTALL + "\\DB\\POOL\\" + POOL_SUBPATH + "\\SoftwarePool.xml"))
                    {
                        strFILE_POOL_SOFTWARE = PATH_INSTALL + "\\DB\\POOL\\" + POOL_SUBPATH + "\\SoftwarePool.xml";
                    }
                    else
                    {
                        strFILE_POOL_SOFTWARE = PATH_INSTALL + "\\DB\\POOL\\ENG\\SoftwarePool.xml";
                    }
                }

                return strFILE_POOL_SOFTWARE;
            }
        }

        public static String FILE_POOL_UPDATE
        {
            get
            {
                if (strFILE_POOL_UPDATE == string.Empty)
                {
                    if (System.IO.Directory.Exists(PATH_INSTALL + "\\DB\\POOL\\" + POOL_SUBPATH) && System.IO.File.Exists(PATH_INSTALL + "\\DB\\POOL\\" + POOL_SUBPATH + "\\UpdatePool.xml"))
                    {
                        strFILE_POOL_UPDATE = PATH_INSTALL + "\\DB\\POOL\\" + POOL_SUBPATH + "\\UpdatePool.xml";
                    }
                    else
                    {
                        strFILE_POOL_UPDATE = PATH_INSTALL + "\\DB\\POOL\\ENG\\UpdatePool.xml";
                    }
                }

                return strFILE_POOL_UPDATE;
            }
        }

        private static String strFILE_POOLBACKUP_DRIVER = string.Empty;
        private static String strFILE_POOLBACKUP_SOFTWARE = string.Empty;
        private static String strFILE_POOLBACKUP_UPDATE = string.Empty;

        /// <summary>
        /// Backup copies sit in one folder for all languages, so pools of different languages share
        /// these three file names.
        /// </summary>
        public static String FILE_POOLBACKUP_DRIVER
        {
            get
            {
                if (strFILE_POOLBACKUP_DRIVER == string.Empty)
                {
                    strFILE_POOLBACKUP_DRIVER = PATH_INSTALL + "\\DB\\Backup\\DriverPool.xml";
                }

                return strFILE_POOLBACKUP_DRIVER;
            }
        }

        public static String FILE_POOLBACKUP_SOFTWARE
        {
            get
            {
                if (strFILE_POOLBACKUP_SOFTWARE == string.Empty)
                {
                    strFILE_POOLBACKUP_SOFTWARE = PATH_INSTALL + "\\DB\\Backup\\SoftwarePool.xml";
                }

                return strFILE_POOLBACKUP_SOFTWARE;
            }
        }

        public static String FILE_POOLBACKUP_UPDATE
        {
            get
            {
                if (strFILE_POOLBACKUP_UPDATE == string.Empty)
                {
                    strFILE_POOLBACKUP_UPDATE = PATH_INSTALL + "\\DB\\Backup\\UpdatePool.xml";
                }

                return strFILE_POOLBACKUP_UPDATE;
            }
        }

        private static String strFILE_DESC = string.Empty;
        private static String strFILE_SWLIST8 = string.Empty;

        public static String FILE_SWLIST8
        {
            get
            {
                if (strFILE_SWLIST8 == string.Empty)
                {
                    strFILE_SWLIST8 = PATH_INSTALL + "\\INFO\\SWList8.xml";
                }

                return strFILE_SWLIST8;
            }
        }

        private static String strFILE_MODEL = string.Empty;

        /// <summary>
        /// Model catalogue read by getProjectName, IsAllModel, isAIO and isNotebookWithoutBattery.
        /// Each of them opens and parses the file anew, and a missing file makes File.OpenRead
        /// throw in them.
        /// </summary>
        public static String FILE_MODEL
        {
            get
            {
                if (strFILE_MODEL == string.Empty)
                {
                    strFILE_MODEL = PATH_INSTALL + "\\INFO\\Model.xml";
                }

                return strFILE_MODEL;
            }
        }

        private static String strFILE_DEVICELIST = string.Empty;

        public static String FILE_DEVICELIST
        {
            get
            {
                if (strFILE_DEVICELIST == string.Empty)
                {
					strFILE_DEVICELIST = PATH_INSTALL + "\\INFO\\DeviceList.xml";
                }

                return strFILE_DEVICELIST;
            }
        }

        private static String strFILE_HIDELIST = string.Empty;

        public static String FILE_HIDELIST
        {
            get
            {
                if (strFILE_HIDELIST == string.Empty)
                {
                    strFILE_HIDELIST = PATH_INSTALL + "\\INFO\\Hidelist.xml";
                }

                return strFILE_HIDELIST;
            }
        }

        private static String strFILE_HELP = string.Empty;

        /// <summary>
        /// Help file for the user's language code. It falls back to the ENG file when the localized
        /// one is missing at first read; the fallback file itself is not checked.
        /// </summary>
        public static String FILE_HELP
        {
            get
            {
                if (strFILE_HELP == string.Empty)
                {
                    strFILE_HELP = PATH_INSTALL + "\\Help\\QuaneTix_" + LANGUAGE_USER_CODE + ".CHM";

                    if (!System.IO.File.Exists(strFILE_HELP))
                    {
                        strFILE_HELP = PATH_INSTALL + "\\Help\\QuaneTix_ENG.CHM";
                    }
                }

                return strFILE_HELP;
            }
        }

        private static String strFILE_USERINFO = string.Empty;
        private static String strFILE_UPLIST = string.Empty;
        private static String strFILE_UPTEMP = string.Empty;
        private static String strFILE_UPTEMPSYS = string.Empty;
        private static String strFILE_DRIVER = string.Empty;
        private static String strFile_TAKEOVER = string.Empty;
        private static String strFILE_POOL_REQUIREDLIST = string.Empty;
        private static String strFILE_POOL_SETTING = string.Empty;
        private static String strFILE_AUTOUPDATE = string.Empty;

        /// <summary>
        /// Unlike the other user files, this one sits directly in &lt;install&gt;\Users, so every
        /// account shares it rather than each having its own in PATH_DATA_USER.
        /// </summary>
        public static String FILE_AUTOUPDATE
        {
            get
            {
                if (strFILE_AUTOUPDATE == string.Empty)
                {
                    strFILE_AUTOUPDATE = PATH_INSTALL + "\\Users\\RunAutomaticItem.xml";
                }

                return strFILE_AUTOUPDATE;
            }
        }

        /// <summary>
        /// Reading any of these per-user file paths first resolves PATH_DATA_USER, which reads the
        /// session's user SID from the registry and creates the user folder.
        /// </summary>
        public static String FILE_USERINFO
        {
            get
            {
                if (strFILE_USERINFO == string.Empty)
                {
                    strFILE_USERINFO = PATH_DATA_USER + "\\UserInfo.xml";
                }

                return strFILE_USERINFO;
            }
        }

        public static String FILE_UPLIST
        {
            get
            {
                if (strFILE_UPLIST == string.Empty)
                {
                    strFILE_UPLIST = PATH_DATA_USER + "\\Up_list.xml";
                }

                return strFILE_UPLIST;
            }
        }

        public static String FILE_UPTEMP
        {
            get
            {
                if (strFILE_UPTEMP == string.Empty)
                {
                    strFILE_UPTEMP = PATH_DATA_USER + "\\Up_temp.xml";
                }

                return strFILE_UPTEMP;
            }
        }

        public static String FILE_UPTEMPSYS
        {
            get
            {
                if (strFILE_UPTEMPSYS == string.Empty)
                {
                    strFILE_UPTEMPSYS = PATH_DATA_USER + "\\Up_temp_sys.xml";
                }

                return strFILE_UPTEMPSYS;
            }
        }

        public static String FILE_DRIVER
        {
            get
            {
                if (strFILE_DRIVER == string.Empty)
                {
                        strFILE_DRIVER = PATH_DATA_USER + "\\Driver.xml";
                }

                return strFILE_DRIVER;
            }
        }

        public static String File_TAKEOVER
        {
            get
            {
                if (strFile_TAKEOVER == string.Empty)
                {
                    strFile_TAKEOVER = PATH_DATA_USER + "\\TakeOver.xml";
                }
                return strFile_TAKEOVER;
            }
        }

        public static String FILE_POOL_SETTING
        {
            get
            {
                if (strFILE_POOL_SETTING == string.Empty)
                {
                    strFILE_POOL_SETTING = PATH_DATA_USER + "\\Setting.xml";
                }

                return strFILE_POOL_SETTING;
            }
        }

        /// <summary>
        /// Resolves to NoticeList.xml in the user folder.
        /// </summary>
        public static String FILE_POOL_REQUIREDLIST
        {
            get
            {
                if (strFILE_POOL_REQUIREDLIST == string.Empty)
                {
                    strFILE_POOL_REQUIREDLIST = PATH_DATA_USER + "\\NoticeList.xml";
                }

                return strFILE_POOL_REQUIREDLIST;
            }
        }

        /// <summary>
        /// Makes sure the Notice key exists under the .DEFAULT user and returns its full name, in
        /// the form that Registry.GetValue and Registry.SetValue accept. It opens the key for
        /// writing on every read and creates it when missing, so reading this property needs write
        /// access to that hive.
        /// </summary>
        public static string REG_APPPATH
        {
            get
            {
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.Users.OpenSubKey(@".DEFAULT\Software\GALRALIO\SELSALIO Update Center\Notice", true);

                if (key == null)
                {
                    Microsoft.Win32.Registry.Users.CreateSubKey(@".DEFAULT\Software\GALRALIO\SELSALIO Update Center\Notice");
                }

                return @"HKEY_USERS\.DEFAULT\Software\GALRALIO\SELSALIO Update Center\Notice";
            }
        }

        private static String strUSER_NAME = string.Empty;
        private static String strUSER_ID = string.Empty;
        private static String strUSER_RIGHT = string.Empty;

        /// <summary>
        /// USER_NAME and USER_ID come from getUserInfo with the matching type string. A failed
        /// lookup yields non-empty fallbacks, which are cached like real values.
        /// </summary>
        public static String USER_NAME
        {
            get
            {
                if (strUSER_NAME == string.Empty)
                {
                    strUSER_NAME = getUserInfo("NAME");
                }

                return strUSER_NAME;
            }
        }

        public static String USER_ID
        {
            get
            {
                if (strUSER_ID == string.Empty)
                {
                    strUSER_ID = getUserInfo("ID");
                }

                 return strUSER_ID;
            }
        }

        /// <summary>
        /// USER_ID is the last dash-separated part of the SID, so this compares that final number.
        /// 501 gives GUEST; anything else, including the 1000 fallback, gives ADMIN.
        /// </summary>
        public static String USER_RIGHT
        {
            get
            {
                if (strUSER_RIGHT == string.Empty)
                {
                    strUSER_RIGHT = (USER_ID == "501") ? "GUEST" : "ADMIN";
                }

                return strUSER_RIGHT;
            }
        }

        /// <summary>
        /// Reads the logged-on user recorded for this process's session under the LogonUI
        /// SessionData key in HKLM. NAME returns the part after the last backslash of
        /// LoggedOnSAMUser (DOMAIN\name gives name). ID returns the last dash-separated part of
        /// LoggedOnUserSID (S-1-5-21-1-2-3-1001 gives 1001). Any other type string returns empty.
        /// </summary>
        private static String getUserInfo(string strType)
        {
            string _sessionId;
            string _Key = string.Empty;
            string _value = string.Empty;

            string _result = string.Empty;

            try
            {
                Microsoft.Win32.RegistryKey key = null;
                Microsoft.Win32.RegistryKey baseKey = null;

                // The session number selects the subkey, so each interactive session reads its own
                // entry.
                _sessionId = System.Diagnostics.Process.GetCurrentProcess().SessionId.ToString();

                _Key = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Authentication\\LogonUI\\SessionData\\" + _sessionId;

                if (Environment.Is64BitOperatingSystem)
                {
                    baseKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64);
                }
                else
                {
                    baseKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32);
                }

                // A missing subkey leaves key null. The GetValue call below then throws, and the
                // catch supplies the fallback values.
                key = baseKey.OpenSubKey(_Key, false);

                switch (strType)
                {
                    case "NAME":
                        _value = key.GetValue("LoggedOnSAMUser").ToString();

                        string[] _strPur = _value.Trim().Split('\\');
                        _result = _strPur[_strPur.Length - 1];
                        break;

                    case "ID":
                        _value = key.GetValue("LoggedOnUserSID").ToString();
                        string[] _strSID = _value.Trim().Split('-');
                        _result = _strSID[_strSID.Length - 1];
                        break;

                    default:
                        break;
                }

                return _result;
            }
            catch (Exception ex)
            {
                // Fallbacks: NAME becomes the process's Environment.UserName, and ID becomes the
                // fixed string 1000. That string then names the user folder and makes USER_RIGHT
                // ADMIN.
                switch (strType)
                {
                    case "NAME":
                        _result = Environment.UserName;
                        break;

                    case "ID":
                        _result = "1000";
                        break;

                    default:
                        break;
                }

                return _result;
            }
        }

        private static string strLANGUAGE_USER_CODE = string.Empty;
        private static string strLANGUAGE_USER_ID = string.Empty;
        private static string strLANGUAGE_SYSTEM_CODE = string.Empty;
        private static string strLANGUAGE_SYSTEM_ID = string.Empty;

        /// <summary>
        /// Both user-language properties fill both fields from one getUserLanguage call. Whichever
        /// is read first fixes the pair for the rest of the run.
        /// </summary>
        public static string LANGUAGE_USER_CODE
        {
            get
            {
                if (strLANGUAGE_USER_CODE == string.Empty)
                {
                    LANGUAGE_INFO languageUser = getUserLanguage();

                    strLANGUAGE_USER_CODE = languageUser.CODE;
                    strLANGUAGE_USER_ID = languageUser.ID;
                }

                return strLANGUAGE_USER_CODE;
            }
        }

        public static string LANGUAGE_USER_ID
        {
            get
            {
                if (strLANGUAGE_USER_ID == string.Empty)
                {
                    LANGUAGE_INFO languageUser = getUserLanguage();

                    strLANGUAGE_USER_CODE = languageUser.CODE;
                    strLANGUAGE_USER_ID = languageUser.ID;
                }

                return strLANGUAGE_USER_ID;
            }
        }

        /// <summary>
        /// Same pairing for the installed system language: the first of the two reads fills both
        /// fields from getSystemLanguage.
        /// </summary>
        public static string LANGUAGE_SYSTEM_CODE
        {
            get
            {
                if (strLANGUAGE_SYSTEM_CODE == string.Empty)
                {
                    LANGUAGE_INFO languageSystem = getSystemLanguage();

                    strLANGUAGE_SYSTEM_CODE = languageSystem.CODE;
                    strLANGUAGE_SYSTEM_ID = languageSystem.ID;
                }

                return strLANGUAGE_SYSTEM_CODE;
            }
        }

        public static string LANGUAGE_SYSTEM_ID
        {
            get
            {
                if (strLANGUAGE_SYSTEM_ID == string.Empty)
                {
                    LANGUAGE_INFO languageSystem = getSystemLanguage();

                    strLANGUAGE_SYSTEM_CODE = languageSystem.CODE;
                    strLANGUAGE_SYSTEM_ID = languageSystem.ID;
                }

                return strLANGUAGE_SYSTEM_ID;
            }
        }

        private static string strOS = string.Empty;

        /// <summary>
        /// Edition label such as W10-64-PRO-SP0, built once by getOSName. getOSName starts from XP
        /// and never returns empty, so the first result is kept.
        /// </summary>
        public static string OS
        {
            get
            {
                if (strOS == string.Empty)
                {
                    strOS = getOSName();
                }

                return strOS;
            }
        }

        /// <summary>
        /// Describes the current UI culture. NAME is its English name, LCID its locale ID as four
        /// upper-case hex digits, ID the primary language as four hex digits, CODE the three-letter
        /// code used in folder and file names, and DISPLAY KOR for Korean, ENG otherwise.
        /// </summary>
        private static LANGUAGE_INFO getUserLanguage()
        {
            LANGUAGE_INFO result = new LANGUAGE_INFO();
            System.Globalization.CultureInfo CultureInfo = System.Globalization.CultureInfo.CurrentUICulture;

            try
            {
                result.NAME = CultureInfo.EnglishName;
                // Worked example: a Korean UI has LCID 0x0412, so LCID is 0412 and ID is 0x0412 &
                // 0x3ff = 0x12, formatted 0012. DISPLAY then becomes KOR, and the switch sets CODE
                // to KOR.
                result.LCID = string.Format("{0:X4}", CultureInfo.LCID);
                result.ID = string.Format("{0:X4}", CultureInfo.LCID & 0x3ff);

                if (result.ID == "0012")
                {
                    result.DISPLAY = "KOR";
                }
                else
                {
                    result.DISPLAY = "ENG";
                }

                // Default code. It is kept for any language without a case and for Chinese locales
                // that match none of the inner cases.
                result.CODE = "ENG";

                int _defaultLang = CultureInfo.LCID & 0x3ff;

                switch (_defaultLang)
                {
                    case LANG_ARABIC:
                        result.CODE = "ARA";
                        break;
                    case LANG_HEBREW:
                        result.CODE = "HEB";
                        break;
                    case LANG_RUSSIAN:
                        result.CODE = "RUS";
                        break;
                    case LANG_KOREAN:
                        result.CODE = "KOR";
                        break;
                    case LANG_ENGLISH:
                        result.CODE = "ENG";
                        break;
                    case LANG_PORTUGUESE:
                        // Only LCID 0x0816 becomes PTG; every other Portuguese locale becomes BRZ.
                        // ID is replaced by the full LCID (0416 for Brazil), so callers can tell
                        // the variants apart.
                        if (CultureInfo.LCID == LANG_POR_STD) result.CODE = "PTG";
                        else result.CODE = "BRZ";
                        result.ID = result.LCID;
                        break;
                    case LANG_SPANISH:
                        result.CODE = "ESN";
                        break;
                    case LANG_CHINESE:
                        // Chinese is resolved by full LCID: 0804 gives CHS, 0404 CHT and 0C04 CHK.
                        // The Singapore and Macao labels fall through and keep ENG, while ID still
                        // becomes the full LCID.
                        switch (CultureInfo.LCID)
                        {
                            case LANG_CHI_SIM:
                                result.CODE = "CHS";
                                break;
                            case LANG_CHI_TRA:
                                result.CODE = "CHT";
                                break;
                            case LANG_CHI_HK:
                                result.CODE = "CHK";
                                break;
                            case LANG_CHI_SING:
                                break;
                            case LANG_CHI_MAC:
                                break;
                            default:
                                break;
                        }
                        result.ID = result.LCID;
                        break;
                    case LANG_CZECH:
                        result.CODE = "CSY";
                        break;
                    case LANG_DANISH:
                        result.CODE = "DAN";
                        break;
                    case LANG_FINNISH:
                        result.CODE = "FIN";
                        break;
                    case LANG_FRENCH:
                        result.CODE = "FRA";
                        break;
                    case LANG_GERMAN:
                        result.CODE = "DEU";
                        break;
                    case LANG_GREEK:
                        result.CODE = "ELL";
                        break;
                    case LANG_HUNGARIAN:
                        result.CODE = "HUN";
                        break;
                    case LANG_ITALIAN:
                        result.CODE = "ITA";
                        break;
                    case LANG_NORWEGIAN:
                        result.CODE = "NOR";
                        break;
                    case LANG_POLISH:
                        result.CODE = "PLK";
                        break;
                    case LANG_SWEDISH:
                        result.CODE = "SVE";
                        break;
                    case LANG_TURKISH:
                        result.CODE = "TRK";
                        break;
                    default:
                        result.CODE = "ENG";
                        break;
                }
            }
            catch (Exception ex)
            {
                // Reading the culture failed, so the result reports US English, whose LCID 0409
                // has primary language 0009.
                result.NAME = "English";
                result.LCID = "0409";
                result.ID = "0009";
                result.DISPLAY = "ENG";
                result.CODE = "ENG";
            }
            return result;
        }
        /// <summary>
        /// Same mapping as getUserLanguage but for InstalledUICulture, the UI language Windows was
        /// installed with. The system and user codes can therefore differ when a user has switched
        /// display language.
        /// </summary>
        private static LANGUAGE_INFO getSystemLanguage()
        {
            LANGUAGE_INFO result = new LANGUAGE_INFO();
            System.Globalization.CultureInfo CultureInfo = System.Globalization.CultureInfo.InstalledUICulture;

            try
            {
                result.NAME = CultureInfo.EnglishName;
                result.LCID = string.Format("{0:X4}", CultureInfo.LCID);
                result.ID = string.Format("{0:X4}", CultureInfo.LCID & 0x3ff);

                if (result.ID == "0012")
                {
                    result.DISPLAY = "KOR";
                }
                else
                {
                    result.DISPLAY = "ENG";
                }

                result.CODE = "ENG";

                int _defaultLang = CultureInfo.LCID & 0x3ff;

                switch (_defaultLang)
                {
                    case LANG_ARABIC:
                        result.CODE = "ARA";
                        break;
                    case LANG_HEBREW:
                        result.CODE = "HEB";
                        break;
                    case LANG_RUSSIAN:
                        result.CODE = "RUS";
                        break;
                    case LANG_KOREAN:
                        result.CODE = "KOR";
                        break;
                    case LANG_ENGLISH:
                        result.CODE = "ENG";
                        break;
                    case LANG_PORTUGUESE:
                        if (CultureInfo.LCID == LANG_POR_STD) result.CODE = "PTG";
                        else result.CODE = "BRZ";
                        result.ID = result.LCID;
                        break;
                    case LANG_SPANISH:
                        result.CODE = "ESN";
                        break;
                    case LANG_CHINESE:
                        switch (CultureInfo.LCID)
                        {
                            case LANG_CHI_SIM:
                                result.CODE = "CHS";
                                break;
                            case LANG_CHI_TRA:
                                result.CODE = "CHT";
                                break;
                            case LANG_CHI_HK:
                                result.CODE = "CHK";
                                break;
                            case LANG_CHI_SING:
                                break;
                            case LANG_CHI_MAC:
                                break;
                            default:
                                break;
                        }
                        result.ID = result.LCID;
                        break;
                    case LANG_CZECH:
                        result.CODE = "CSY";
                        break;
                    case LANG_DANISH:
                        result.CODE = "DAN";
                        break;
                    case LANG_FINNISH:
                        result.CODE = "FIN";
                        break;
                    case LANG_FRENCH:
                        result.CODE = "FRA";
                        break;
                    case LANG_GERMAN:
                        result.CODE = "DEU";
                        break;
                    case LANG_GREEK:
                        result.CODE = "ELL";
                        break;
                    case LANG_HUNGARIAN:
                        result.CODE = "HUN";
                        break;
                    case LANG_ITALIAN:
                        result.CODE = "ITA";
                        break;
                    case LANG_NORWEGIAN:
                        result.CODE = "NOR";
                        break;
                    case LANG_POLISH:
                        result.CODE = "PLK";
                        break;
                    case LANG_SWEDISH:
                        result.CODE = "SVE";
                        break;
                    case LANG_TURKISH:
                        result.CODE = "TRK";
                        break;
                    default:
                        result.CODE = "ENG";
                        break;
                }
            }
            catch (Exception ex)
            {
                result.NAME = "English";
                result.LCID = "0409";
                result.ID = "0009";
                result.DISPLAY = "ENG";
                result.CODE = "ENG";
            }
            return result;
        }

		/// <summary>
		/// Builds a short label of Windows family, bitness, edition and service pack, such as
		/// W7-64-PRO-SP1 or XP-PRO64-SP3. getOSPlatform supplies the family name. getOSSKU, and for
		/// unlisted SKUs the WMI caption, pick the edition tag.
		/// </summary>
		private static string getOSName()
        {
            string _osName;
            string _info = "";
            string _osSP = "";
            string _osXX = "";

            // Starting value, returned unchanged for Windows 95, Win32s names or an empty name
            // from getOSPlatform.
            _osName = "XP";
            // 현재 OS의 Service Pack 버전 읽기 
            _osSP = Environment.OSVersion.ServicePack;

            PlatformID _osPlatform = Environment.OSVersion.Platform; // operating system 플랫폼을 가져옴

            // The XP and VS branches append 64 with no dash (XP-PRO64); the later branches
            // overwrite this with -64 or -32.
            if (Environment.Is64BitOperatingSystem) _osXX = "64";

            string _osPlatformName = getOSPlatform();

            switch (_osPlatformName)
            {
                case "Windows ME":
                    _osName = "ME";
                    break;
                case "Windows 98SE":
                case "Windows 98":
                    _osName = "98";
                    break;
                case "Windows 2000":
                    _osName = "2K";
                    break;
                case "Windows XP":
                case "Windows XP64":
                    // OSFullName from the Visual Basic runtime's Computer.Info supplies the
                    // edition text that separates Home from other XP editions.
                    _info = new Microsoft.VisualBasic.Devices.Computer().Info.OSFullName;

                    // IndexOf returns -1 when the text is absent, so adding 1 and testing > 0 is
                    // the same as testing >= 0. Either Home wording gives XP-HOME; everything else
                    // gives XP-PRO.
                    if ((_info.IndexOf("Windows XP Home Edition") + 1) > 0 || (_info.IndexOf("Windows XP Home 64 Edition") + 1) > 0)
                    {
                        _osName = "XP-HOME" + _osXX;
                    }
                    else
                    {
                        _osName = "XP-PRO" + _osXX;
                    }

                    if (_osSP != "" && _osSP != "0")
                    {
                        // ServicePack reads like Service Pack 3; splitting on spaces gives three
                        // parts, and the third, 3, makes the suffix -SP3. A value of fewer than
                        // three words is appended whole, and an empty value gives -SP0.
                        _osName += "-SP" + (_osSP.Split(' ').Length > 2 ? _osSP.Split(' ')[2] : _osSP);
                    }
                    else
                    {
                        _osName += "-SP0"; ;
                    }
                    break;
                case "Windows VS":
                    _osName = "VS";
                    // SKU numbers map to edition tags. In this branch an SKU not listed adds no
                    // edition tag at all, unlike the later branches, which ask WMI for the
                    // caption.
                    switch (getOSSKU())
                    {
                        case 6:
                        case 16:
                            _osName += "-BUS" + _osXX;

                            break;
                        case 4:
                            _osName += "-ENT" + _osXX;
                            break;
                        case 3:
                            _osName += "-HOMP" + _osXX;
                            break;
                        case 1:
                            _osName += "-ULT" + _osXX;
                            break;
                        case 2:
                        case 5:
                            _osName += "-HOMB" + _osXX;
                            break;
                        case 11:
                            _osName += "-STA" + _osXX;
                            break;
                        default:
                            break;
                    }

                    if (_osSP != "" && _osSP != "0")
                    {
                        _osName += "-SP" + (_osSP.Split(' ').Length > 2 ? _osSP.Split(' ')[2] : _osSP);
                    }
                    else
                    {
                        _osName += "-SP0"; ;
                    }
                    break;
                // Windows 7 label: W7, then -64 or -32, then an edition tag, then the service
                // pack.
                case "Windows 7":
                    _osName = "W7";

                    if (Environment.Is64BitOperatingSystem)
                    {
                        _osXX = "-64";
                    }
                    else
                    {
                        _osXX = "-32";
                    }

                    // Known SKUs give the tag directly. Compared with the VS branch, this table
                    // adds 101 to HOMP and 48 to PRO.
                    switch (getOSSKU())
                    {
                        case 6:
                        case 16:
                            _osName += "-BUS" + _osXX;

                            break;
                        case 4:
                            _osName += "-ENT" + _osXX;
                            break;
                        case 3:
                        case 101:
                            _osName += "-HOMP" + _osXX;
                            break;
                        case 1:
                            _osName += "-ULT" + _osXX;
                            break;
                        case 2:
                        case 5:
                            _osName += "-HOMB" + _osXX;
                            break;
                        case 11:
                            _osName += "-STA" + _osXX;
                            break;
                        case 48:
                            _osName += "-PRO" + _osXX;
                            break;
                        default:
                            // Unlisted SKU: the code reads the Caption of Win32_OperatingSystem
                            // (the last instance returned wins) and picks the tag from words in
                            // it.
                            System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("select * from win32_operatingsystem");
                            string productCaption = "";

                            foreach (System.Management.ManagementObject x in searcher.Get())
                            {
                                productCaption = x["caption"].ToString();
                            }

                            string strCaption = productCaption;
                            // The order of the tests matters. enter is tested before home premium,
                            // and pro before pre, so a caption containing Professional gives -PRO.
                            // A caption that matches none of the words falls back to -HOMP.
                            if (strCaption.ToLowerInvariant().Contains("business"))
                            {
                                _osName += "-BUS" + _osXX;
                            }
                            else if (strCaption.ToLowerInvariant().Contains("enter"))
                            {
                                _osName += "-ENT" + _osXX;
                            }
                            else if (strCaption.ToLowerInvariant().Contains("home premium"))
                            {
                                _osName += "-HOMP" + _osXX;
                            }
                            else if (strCaption.ToLowerInvariant().Contains("ultimate"))
                            {
                                _osName += "-ULT" + _osXX;
                            }
                            else if (strCaption.ToLowerInvariant().Contains("home basic"))
                            {
                                _osName += "-HOMB" + _osXX;
                            }
                            else if (strCaption.ToLowerInvariant().Contains("pro"))
                            {
                                _osName += "-PRO" + _osXX;
                            }
                            else if (strCaption.ToLowerInvariant().Contains("pre"))
                            {
                                _osName += "-PRE" + _osXX;
                            }
                            else if (strCaption.ToLowerInvariant().Contains("starter"))
                            {
                                _osName += "-STA" + _osXX;
                            }
                            else
                            {
                                _osName += "-HOMP" + _osXX;
                            }

                            break;
                    }

                    // Reduces Service Pack 1 to 1 before it is appended; a value of fewer than
                    // three words is kept as it is.
                    try
                    {
                        string[] arrSP = _osSP.Split(' ');

                        if (arrSP.Length > 2 )
                        {
                            _osSP = arrSP[2];
                        }
                    }
                    catch (Exception)
                    {
                        _osSP = "0";

                    }

                    if (_osSP != "" && _osSP != "0")
                    {
                        _osName += "-SP" + _osSP;
                    }
                    else
                    {
                        _osName += "-SP0"; ;
                    }

                    break;
                // Windows 8 and 8.1 share this branch; the platform name decides between W8 and
                // W81.
                case "Windows 8":
                case "Windows 8.1":
                    if (_osPlatformName == "Windows 8.1")
                    {
                        _osName = "W81";
                    }
                    else
                    {
                        _osName = "W8";
                    }
                    if (Environment.Is64BitOperatingSystem)
                    {
                        _osXX = "-64";
                    }
                    else
                    {
                        _osXX = "-32";
                    }

                    switch (getOSSKU())
                    {
                        case 6:
                        case 16:
                            _osName += "-BUS" + _osXX;
                            break;
                        case 4:
                            _osName += "-ENT" + _osXX;
                            break;
                        case 3:
                        case 101:
                            _osName += "-HOMP" + _osXX;
                            break;
                        case 1:
                            _osName += "-ULT" + _osXX;
                            break;
                        case 2:
                        case 5:
                            _osName += "-HOMB" + _osXX;
                            break;
                        case 11:
                            _osName += "-STA" + _osXX;
                            break;
                        case 48:
                            _osName += "-PRO" + _osXX;
                            break;
                        // SKU 74 is tagged -CPV, a case that only the 8 and 10 branches have.
                        case 74 : 
                            _osName += "-CPV" + _osXX;
                            break;
                        default:
                            System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("select * from win32_operatingsystem");
                            string productCaption = "";

                            foreach (System.Management.ManagementObject x in searcher.Get())
                            {
                                productCaption = x["caption"].ToString();
                            }

                            string strCaption = productCaption;
                            if (strCaption.ToLowerInvariant().Contains("business"))
                            {
                                _osName += "-BUS" + _osXX;
                            }
                            else if (strCaption.ToLowerInvariant().Contains("enter"))
                            {
                                _osName += "-ENT" + _osXX;
                            }
                            else if (strCaption.ToLowerInvariant().Contains("home premium"))
                            {
                                _osName += "-HOMP" + _osXX;
                            }
                            else if (strCaption.ToLowerInvariant().Contains("ultimate"))
                            {
                                _osName += "-ULT" + _osXX;
                            }
                            else if (strCaption.ToLowerInvariant().Contains("home basic"))
                            {
                                _osName += "-HOMB" + _osXX;
                            }
                            else if (strCaption.ToLowerInvariant().Contains("pro"))
                            {
                                _osName += "-PRO" + _osXX;
                            }
                            else if (strCaption.ToLowerInvariant().Contains("pre"))
                            {
                                _osName += "-PRE" + _osXX;
                            }
                            else if (strCaption.ToLowerInvariant().Contains("starter"))
                            {
                                _osName += "-STA" + _osXX;
                            }
                            else
                            {
                                _osName += "-HOMP" + _osXX;
                            }

                            break;
                    }

                    // Here _osSP is appended without the three-word split used in the W7 branch.
                    // When it is empty or 0, the suffix is -SP0.
                    if (_osSP != "" && _osSP != "0")
                    {
                        _osName += "-SP" + _osSP;
                    }
                    else
                    {
                        _osName += "-SP0"; ;
                    }

                    break;
                // Windows 10 label, built with the same SKU table and caption fallback as the 8
                // branch, e.g. W10-64-PRO-SP0.
                case "Windows 10":
                    _osName = "W10";

                    if (Environment.Is64BitOperatingSystem)
                    {
                        _osXX = "-64";
                    }
                    else
                    {
                        _osXX = "-32";
                    }

                    switch (getOSSKU())
                    {
                        case 6:
                        case 16:
                            _osName += "-BUS" + _osXX;
                            break;
                        case 4:
                            _osName += "-ENT" + _osXX;
                            break;
                        case 3:
                        case 101:
                            _osName += "-HOMP" + _osXX;
                            break;
                        case 1:
                            _osName += "-ULT" + _osXX;
                            break;
                        case 2:
                        case 5:
                            _osName += "-HOMB" + _osXX;
                            break;
                        case 11:
                            _osName += "-STA" + _osXX;
                            break;
                        case 48:
                            _osName += "-PRO" + _osXX;
                            break;
                        case 74:
                            _osName += "-CPV" + _osXX;
                            break;
                        default:
                            System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("select * from win32_operatingsystem");
                            string productCaption = "";

                            foreach (System.Management.ManagementObject x in searcher.Get())
                            {
                                productCaption = x["caption"].ToString();
                            }

                            string strCaption = productCaption;
                            if (strCaption.ToLowerInvariant().Contains("business"))
                            {
                                _osName += "-BUS" + _osXX;
                            }
                            else if (strCaption.ToLowerInvariant().Contains("enter"))
                            {
                                _osName += "-ENT" + _osXX;
                            }
                            else if (strCaption.ToLowerInvariant().Contains("home premium"))
                            {
                                _osName += "-HOMP" + _osXX;
                            }
                            else if (strCaption.ToLowerInvariant().Contains("ultimate"))
                            {
                                _osName += "-ULT" + _osXX;
                            }
                            else if (strCaption.ToLowerInvariant().Contains("home basic"))
                            {
                                _osName += "-HOMB" + _osXX;
                            }
                            else if (strCaption.ToLowerInvariant().Contains("pro"))
                            {
                                _osName += "-PRO" + _osXX;
                            }
                            else if (strCaption.ToLowerInvariant().Contains("pre"))
                            {
                                _osName += "-PRE" + _osXX;
                            }
                            else if (strCaption.ToLowerInvariant().Contains("starter"))
                            {
                                _osName += "-STA" + _osXX;
                            }
                            else
                            {
                                _osName += "-HOMP" + _osXX;
                            }

                            break;
                    }

                    if (_osSP != "" && _osSP != "0")
                    {
                        _osName += "-SP" + _osSP;
                    }
                    else
                    {
                        _osName += "-SP0"; ;
                    }
                    break;
                // Family names with no case here keep the starting XP label.
                default:
                    break;
            }
            return _osName;
        }

        /// <summary>
        /// Returns the OperatingSystemSKU number from WMI's Win32_OperatingSystem; the last
        /// instance returned wins. Nothing is caught here, so query or parse failures reach
        /// getOSName's caller.
        /// </summary>
        public static int getOSSKU()
        {
            System.Management.ManagementObjectSearcher mosObject = new System.Management.ManagementObjectSearcher("select * from win32_operatingsystem");

            int result = 0;
            string productType = "";

            foreach (System.Management.ManagementObject mo in mosObject.Get())
            {
                productType = mo["operatingsystemsku"].ToString();
            }

            result = int.Parse(productType);
            return result;
        }

        /// <summary>
        /// The Version of Win32_OperatingSystem, or "" when WMI gives none.
        /// </summary>
        private static string getWmiOSVersion()
        {
            string str_result = "";

            try
            {
                System.Management.ManagementObjectSearcher mosOSInfo = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");

                foreach (System.Management.ManagementObject moOSInfo in mosOSInfo.Get())
                {
                    str_result = moOSInfo["Version"].ToString();

                    // Only the first instance is read. A null Version makes ToString throw into
                    // the empty catch, which leaves the empty result.
                    break;
                }
            }
            catch (Exception)
            {
            }

            return str_result;
        }

        /// <summary>
        /// The Windows version that getOSPlatform reads: WMI's, else Environment.OSVersion's.
        /// </summary>
        public static Version getOSVersion()
        {
            try
            {
                // new Version throws on the empty string that getWmiOSVersion gives when WMI
                // fails, which routes to the Environment value. A WMI value such as 10.0.19045
                // parses into Major 10, Minor 0, Build 19045.
                return new Version(getWmiOSVersion());
            }
            catch (Exception)
            {
                return Environment.OSVersion.Version;
            }
        }

        /// <summary>
        /// Maps version numbers to the names getOSName switches on. The WMI Version is tried first
        /// because Environment.OSVersion can report 6.2 on later Windows to applications without a
        /// compatibility manifest. Platform comes from Environment.OSVersion unless WMI gave the version. Major 6 gives
        /// "Windows VS" for minor 0, "Windows 7" for 1, "Windows 8" for 2 and "Windows 8.1" for 3
        /// and above, and major 10 gives "Windows 10". Any other NT major yields "".
        /// </summary>
        public static string getOSPlatform()
        {
            string _result = "";
            string str_result = "";

            int os_major = 0;
            int os_minor = 0;

            Version _ver;

            OperatingSystem _osInfo;

            _osInfo = Environment.OSVersion;

            try
            {
                // An empty WMI answer skips parsing, and an unparsable one throws into the catch;
                // both end with Environment.OSVersion.Version. str_result keeps the raw text, so
                // the platform test below knows which source was used.
                str_result = getWmiOSVersion();

                if (str_result.Trim() != "")
                {
                    _ver = new Version(str_result);
                }
                else
                {
                    _ver = _osInfo.Version;
                }
            }
            catch (Exception ex)
            {
                _ver = _osInfo.Version;
            }

            try
            {
                os_major = _ver.Major;
                os_minor = _ver.Minor;

                // Win32_OperatingSystem answers only on the Windows NT family: its version is read as one.
                switch ((short)(str_result.Trim() != "" ? PlatformID.Win32NT : _osInfo.Platform))
                {
                    // Win32s yields Windows followed by major.minor, a name for which getOSName
                    // has no case.
                    case (short) PlatformID.Win32S:
                    {
                        _result = "Windows " + os_major.ToString() + "." + os_minor.ToString();
                        break;
                    }

                    case (short) PlatformID.Win32Windows:  // operating system = Windows 95, 98 or ME
                    {
                        // The 9x family is split by minor version: 10 is 98, 90 is ME, anything
                        // else 95. getOSName has cases for 98 and ME but not for 95.
                        if (os_minor == 10)
                        {
                            _result = "Windows 98";
                        }
                        else if (os_minor == 90)
                        {
                            _result = "Windows ME";
                        }
                        else
                        {
                            _result = "Windows 95";
                        }

                        break;
                    }

                    case (short) PlatformID.Win32NT:  // operating system = Windows NT family
                    {
                        switch (os_major)
                        {
                            // NT 5.0 gives Windows 2000, 5.1 Windows XP, and 5.2 or above Windows
                            // XP64; getOSName handles the last two in one branch.
                            case 5:
                                if (os_minor == 0)
                                {
                                    _result = "Windows 2000";
                                }
                                else if (os_minor == 1)
                                {
                                    _result = "Windows XP";
                                }
                                else if (os_minor >= 2)
                                {
                                    _result = "Windows XP64";
                                }
                                break;
                            case 6:
                                _result = "Windows VS";
                                if (os_minor == 1)
                                {
                                    _result = "Windows 7";
                                }
                                else if (os_minor == 2)
                                {
                                    _result = "Windows 8";
                                }
                                else if (os_minor >= 3)
                                {
                                    _result = "Windows 8.1";
                                }
                                break;
                            case 10:
                                _result = "Windows 10";
                                break;
                        }

                        break;
                    }
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading the numbers gives an empty name, which getOSName turns
                // into the starting XP label.
                _result = "";
            }

            return _result;
        }

        /// <summary>
        /// Cached server and hardware values; each is filled on first read and read again while it
        /// is still empty.
        /// </summary>
        private static string strServer_Name = string.Empty;
        private static string strSERVER_SITE = string.Empty;
        private static string strSERVER_URL = string.Empty;
        private static string strSERVER_CONNECT_CHECK = string.Empty;
        private static string strCOMPUTER_TYPE = string.Empty;
        private static string strCOMPUTER_MODEL = string.Empty;
        private static string strCOMPUTER_PROJECTNAME = string.Empty;
        private static string strCOMPUTER_SSID = string.Empty;

        /// <summary>
        /// Reading the name while it is empty runs getProjectName. That call classifies the machine
        /// and may assign SERVER_NAME through the setter from a SERVER attribute in Model.xml. The
        /// project name it returns is stored in strCOMPUTER_PROJECTNAME, so COMPUTER_PROJECTNAME
        /// need not repeat the work.
        /// </summary>
        public static string SERVER_NAME
        {
            get
            {
                if (strServer_Name == string.Empty)
                {
                    strCOMPUTER_PROJECTNAME = getProjectName();

                    // No catalogue entry set a name, so the built-in default is used and cached.
                    if (strServer_Name == string.Empty) strServer_Name = "liu";
                }

                return strServer_Name;
            }
            set
            {
                // Names are stored in lower case, so the comparison in SERVER_SITE works whatever
                // the case in the XML. Assigning an empty string, as getProjectName does for an
                // entry without a SERVER attribute, selects the default.
                if (value != "")
                {
                    strServer_Name = value.ToLower();
                }
                else
                {
                    strServer_Name = "liu";
                }
            }
        }

        /// <summary>
        /// Base address of the update server. The second server name reads INFO\server.dat, and any
        /// other name reads INFO\server_new.dat. The file's trimmed text is turned into the address
        /// by clsEncrypt.DecryptString with ENCRYPT_KEY. Reading SERVER_NAME here may trigger the
        /// whole machine classification the first time.
        /// </summary>
        public static string SERVER_SITE
        {
            get
            {
                if (strSERVER_URL == string.Empty)
                {
                    string result = string.Empty;

                    string strFile;

                    if (SERVER_NAME == "liu2")
                    {
                        strFile = PATH_INSTALL + "\\INFO\\server.dat";
                    }
                    else
                    {
                        strFile = PATH_INSTALL + "\\INFO\\server_new.dat";
                    }

                    // When the file is missing, the result stays empty. When reading or decrypting
                    // fails, a built-in address for the chosen server name is used instead.
                    if (System.IO.File.Exists(strFile))
                    {
                        try
                        {
                            string _value = System.IO.File.ReadAllText(strFile).Trim();

                            LibCommonFnc.clsEncrypt _enc = new LibCommonFnc.clsEncrypt();
                            result = _enc.DecryptString(ENCRYPT_KEY, _value);
                        }
                        catch (Exception ex)
                        {
                            #region [SELSALIO UPDATE CENTER]

                            if (SERVER_NAME == "liu2")
                            {
                                result = "http://server2.update.example";
                            }
                            else
                            {
                                result = "http://server1.update.example";
                            }

                            #endregion
                        }
                    }

                    strSERVER_SITE = result;
                }

                return strSERVER_SITE;
            }
        }

        /// <summary>
        /// Server data folder: SERVER_SITE plus a fixed suffix. Because the suffix is non-empty,
        /// the value is cached even when SERVER_SITE was empty, and is then only the bare suffix.
        /// </summary>
        public static string SERVER_URL
        {
            get
            {
                if (strSERVER_URL == string.Empty)
                {
                    strSERVER_URL = SERVER_SITE + "/QuaneTix/drvdata";
                }

                return strSERVER_URL;
            }
        }

        /// <summary>
        /// Same construction, ending in check.dat, with the same caching rule.
        /// </summary>
        public static string SERVER_CONNECT_CHECK
        {
            get
            {
                if (strSERVER_CONNECT_CHECK == string.Empty)
                {
                    strSERVER_CONNECT_CHECK = SERVER_SITE + "/QuaneTix/check.dat";
                }

                return strSERVER_CONNECT_CHECK;
            }
        }

        private static bool isServerConnected = false;

        /// <summary>
        /// Plain read/write flag with no logic; nothing in this class sets it.
        /// </summary>
        public static bool SERVER_CONNECTING
        {
            get { return isServerConnected; }
            set { isServerConnected = value; }
        }

        /// <summary>
        /// Classifies the machine as D, N or T and sets AIO_SYSTEM on the way. WMI's PCSystemType
        /// is consulted first. If the query throws or returns no instance, the registry battery
        /// scan below decides instead.
        /// </summary>
        public static string COMPUTER_TYPE
        {
            get
            {
                if (strCOMPUTER_TYPE == string.Empty)
                {
                    #region WMI 를 이용한 확인

                    try
                    {
                        var win32System = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_ComputerSystem");

                        string _pcSystemType;

                        foreach (System.Management.ManagementObject mo in win32System.Get())
                        {
                            _pcSystemType = mo["PCSystemType"].ToString();

                            // PCSystemType arrives as text, and only the value 1 takes this
                            // branch. Any other value gives T when WPF reports a tablet, N
                            // otherwise.
                            if (_pcSystemType == "1")
                            {
                                // AIO_SYSTEM is set as a side effect, and a model that Model.xml
                                // marks AIO is counted as N rather than D.
                                AIO_SYSTEM = isAIO();

                                if (AIO_SYSTEM)
                                {
                                    strCOMPUTER_TYPE = "N";
                                }
                                else
                                {
                                    strCOMPUTER_TYPE = "D";

                                    // IsAllModel is true whenever Model.xml has any notebook list
                                    // whose SSID contains ALL, regardless of this machine. Such a
                                    // catalogue turns every machine on this path into N.
                                    if (IsAllModel())
                                    {
                                        strCOMPUTER_TYPE = "N";
                                    }
                                }
                            }
                            else if (IsTabletPC())
                            {
                                strCOMPUTER_TYPE = "T";
                            }
                            else
                            {
                                strCOMPUTER_TYPE = "N";
                            }
                        }
                    }
                    catch { }
                    #endregion

                    // Reached only when WMI gave no type. An ACPI battery gives N or T. Without
                    // one, models that Model.xml lists under notebooks give N, and the rest give
                    // D.
                    if (string.IsNullOrWhiteSpace(strCOMPUTER_TYPE))
                    {
                        if (isNotebook())
                        {
                            if (IsTabletPC())
                            {
                                strCOMPUTER_TYPE = "T";
                            }
                            else
                            {
                                strCOMPUTER_TYPE = "N";
                            }
                        }
                        else
                        {
                            AIO_SYSTEM = isAIO();

                            if (isNotebookWithoutBattery())
                            {
                                strCOMPUTER_TYPE = "N";
                            }
                            else
                            {
                                strCOMPUTER_TYPE = "D";

                                if (IsAllModel())
                                {
                                    strCOMPUTER_TYPE = "N";
                                }
                            }
                        }
                    }
                }

                return strCOMPUTER_TYPE;
            }
        }
        

        /// <summary>
        /// True when the user's UI language ID is 0012, matching LANG_KOREAN, or when a specific
        /// OOBE.XML exists under System32. Nothing is cached, so every read repeats the file check.
        /// </summary>
        public static bool IsDomestic
        {
            get
            {
                if (LANGUAGE_USER_ID.ToUpper() == "0012") return true;
                else
                {
                    bool _isDomestic = false;

                    string _filePath = Environment.GetFolderPath(Environment.SpecialFolder.Windows) + @"\System32\oobe\INFO\DEFAULT\1042\OOBE.XML";

                    IntPtr oldValue = new IntPtr();
                    bool ret = false;

                    // On 64-bit Windows a 32-bit process looking in System32 would otherwise be
                    // sent to SysWOW64. Redirection is therefore switched off for this thread just
                    // around the File.Exists call.
                    if (Environment.Is64BitOperatingSystem)
                    {
                        ret = Wow64DisableWow64FsRedirection(ref oldValue);
                    }

                    _isDomestic = System.IO.File.Exists(_filePath);

                    if (Environment.Is64BitOperatingSystem)
                    {
                        // Redirection is restored only if it was actually disabled. Leaving it off
                        // would affect every later file access on this thread.
                        if (ret)
                        {
                            Wow64RevertWow64FsRedirection(oldValue);
                        }
                    }

                    return _isDomestic;
                }

            }
        }

        /// <summary>
        /// Model string from WMI's Win32_ComputerSystem; the last instance wins. It stays empty on
        /// failure and is then queried again on each read. getProjectName and the Model.xml checks
        /// compare it against APPLYMODEL patterns.
        /// </summary>
        public static string COMPUTER_MODEL
        {
            get
            {
                if (strCOMPUTER_MODEL == string.Empty)
                {
                    try
                    {
                        var win32System = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_ComputerSystem");

                        foreach (System.Management.ManagementObject mo in win32System.Get())
                        {
                            strCOMPUTER_MODEL = mo["model"].ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }

                return strCOMPUTER_MODEL;
            }
        }

        /// <summary>
        /// Often already filled as a side effect of the SERVER_NAME getter. Otherwise it runs the
        /// same classification, which may also set SERVER_NAME.
        /// </summary>
        public static string COMPUTER_PROJECTNAME
        {
            get
            {
                if (strCOMPUTER_PROJECTNAME == string.Empty)
                {
                    strCOMPUTER_PROJECTNAME = getProjectName();
                }

                return strCOMPUTER_PROJECTNAME;
            }
        }

        /// <summary>
        /// Scans the PCI device keys in HKLM for a key name that has 1854 at positions 29 to 32,
        /// and returns the eight characters at positions 25 to 32. Three passes loosen the test:
        /// first a device instance's DeviceDesc must mention CPU or PROCESSOR, then its Class must
        /// contain SYSTEM, then the name alone decides. An empty result is not cached, so the scan
        /// repeats on every read.
        /// </summary>
        public static string COMPUTER_SSID
        {
            get
            {
                if (strCOMPUTER_SSID == string.Empty)
                {
                    try
                    {
                        string reg = string.Empty, regValue;

                        string[] sKeyName, hNameSub;
                        string _regValue;
                        Microsoft.Win32.RegistryKey hKeys;
                        Microsoft.Win32.RegistryKey key = null;
                        Microsoft.Win32.RegistryKey baseKey = null;

                        reg = @"SYSTEM\CurrentControlSet\Enum\PCI";

                        if (Environment.Is64BitOperatingSystem)
                        {
                            baseKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64);
                        }
                        else
                        {
                            baseKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32);
                        }

                        key = baseKey.OpenSubKey(reg, false);
                        // The names under Enum\PCI are the hardware-ID folders; the device
                        // instances are one level below each of them.
                        sKeyName = key.GetSubKeyNames();

                        // System String 값을 검색합니다. 
                        foreach (string sName in sKeyName)
                        {
                            //1854값을 확인
                            if (sName.Contains("1854"))
                            {
                                hKeys = key.OpenSubKey(sName);
                                hNameSub = hKeys.GetSubKeyNames();
                                // System Sub String 값을 검색합니다. 

                                foreach (string hName in hNameSub)
                                {
                                    //Key 값이 존재할 시 값을 저장합니다.  
                                    if (hKeys.OpenSubKey(hName).GetValue("DeviceDesc") != null)
                                    {
                                        regValue = hKeys.OpenSubKey(hName).GetValue("DeviceDesc").ToString().ToUpperInvariant();

                                        if (regValue.Contains("CPU") || regValue.Contains("PROCESSOR"))
                                        {
                                            // Worked example:
                                            // VEN_1111&DEV_2222&SUBSYS_33331854&REV_00 is 40
                                            // characters long, and Substring(29,4) is 1854. The
                                            // result is 33331854, the SUBSYS field. Names of 33
                                            // characters or fewer are skipped.
                                            if (sName.Length > 33)
                                            {
                                                //20150827 새로운 SSID 처리
                                                if (sName.Substring(29, 4) == "1854")
                                                {
                                                    strCOMPUTER_SSID = sName.Substring(25, 8);
                                                    // break only leaves the loop over instances, and the
                                                    // outer loop goes on. A later matching key name
                                                    // therefore replaces the value, so the last match
                                                    // wins in this pass and the next one.
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }

                               
                            }
                        }

                        // Second pass, taken only if the first found nothing: an instance of the
                        // key must have a Class containing SYSTEM.
                        if (strCOMPUTER_SSID == string.Empty)
                        {
                            // System String 값을 검색합니다. 
                            foreach (string sName in sKeyName)
                            {
                                //1854값을 확인
                                if (sName.Contains("1854"))
                                {
                                    hKeys = key.OpenSubKey(sName);
                                    hNameSub = hKeys.GetSubKeyNames();
                                    // System Sub String 값을 검색합니다. 

                                    foreach (string hName in hNameSub)
                                    {
                                        //Key 값이 존재할 시 값을 저장합니다.  
                                        if (hKeys.OpenSubKey(hName).GetValue("Class") != null)
                                        {
                                            regValue = hKeys.OpenSubKey(hName).GetValue("Class").ToString().ToUpperInvariant();

                                            if (regValue.Contains("SYSTEM"))
                                            {
                                                if (sName.Length > 33)
                                                {
                                                    //20150827 새로운 SSID 처리
                                                    if (sName.Substring(29, 4) == "1854")
                                                    {
                                                        strCOMPUTER_SSID = sName.Substring(25, 8);
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Last pass: the key name alone decides, without looking at any instance
                        // values.
                        if (strCOMPUTER_SSID == string.Empty)
                        {
                            // System String 값을 검색합니다. 
                            foreach (string sName in sKeyName)
                            {
                                //1854값을 확인
                                if (sName.Contains("1854"))
                                {
                                    if (sName.Length > 33)
                                    {
                                        //20150827 새로운 SSID 처리
                                        if (sName.Substring(29, 4) == "1854")
                                        {
                                            strCOMPUTER_SSID = sName.Substring(25, 8);
                                            // Here break leaves the only loop, so the first
                                            // matching key name wins.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }

                return strCOMPUTER_SSID;
            }
        }

        private static string strCOMPUTER_MANUFACTURER = string.Empty;

        /// <summary>
        /// Manufacturer from WMI, with the same caching and failure rule as COMPUTER_MODEL.
        /// </summary>
        public static string COMPUTER_MANUFACTURER
        {
            get
            {
                if (strCOMPUTER_MANUFACTURER == string.Empty)
                {
                    try
                    {
                        var win32System = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_ComputerSystem");
                        foreach (System.Management.ManagementObject mo in win32System.Get())
                        {
                            strCOMPUTER_MANUFACTURER = mo["Manufacturer"].ToString();
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                }

                return strCOMPUTER_MANUFACTURER;
            }
        }

        /// <summary>
        /// Derives the catalogue name for this machine from Model.xml and may set SERVER_NAME on
        /// the way. Notebooks and tablets are matched by an ALL marker, then by subsystem ID, then
        /// by model pattern, ending in ETC_NOTE. Desktops are matched by a DT pattern list or by
        /// letters cut from the model, ending in ETC_DESK or a series code.
        /// </summary>
        private static string getProjectName()
        {
            string enkey, model, type, machine;

            string file = string.Empty;

            System.IO.FileStream fs;
            System.Xml.Linq.XElement xml;

            System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> items;
            System.Xml.Linq.XAttribute attr;

            System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> items3, items4;

            int startpoint = 0;
            int sstartpoint = 0;
            int endpoint = 0;

            string subsys_no;

            string result = string.Empty;
            string serverName = string.Empty;

            // Each of these reads can reach WMI or the registry. COMPUTER_TYPE may itself load
            // Model.xml through isAIO and IsAllModel before it is loaded here.
            enkey = clsGlobal.ENCRYPT_KEY;
            model = clsGlobal.COMPUTER_MODEL;
            type = clsGlobal.COMPUTER_TYPE;
            subsys_no = clsGlobal.COMPUTER_SSID;

            // The whole catalogue is loaded into memory and the stream closed before any query. A
            // missing file throws to the caller.
            fs = System.IO.File.OpenRead(FILE_MODEL);
            xml = System.Xml.Linq.XElement.Load(fs);
            fs.Close();
            

            if (type.ToUpperInvariant() == "N" || type.ToUpperInvariant() == "T")
            {
                #region 노트북

                //서버체크만
                items = from list in xml.Descendants("NT").Descendants("LIST")
                        where list.Attribute("SSID").Value.Contains("ALL")
                        select list;

                // Any notebook list with ALL in its SSID wins outright. The first such list's
                // SERVER attribute, or the default name when it has none, becomes SERVER_NAME, and
                // its NAME is the result.
                if (items.Count() >= 1)
                {
                    foreach (System.Xml.Linq.XElement item in items)
                    {
                        attr = item.Attribute("SERVER");
                        if (attr != null)
                        {
                            serverName = attr.Value;
                        }
                        SERVER_NAME = serverName;

                        result = item.Attribute("NAME").Value;
                        return result;
                    }
                }

                //서브시스템 아이디 검색
                if (subsys_no != string.Empty)
                {
                    // Selects the lists whose SSID attribute contains the subsystem ID as a
                    // substring. Only the first is used, because every path inside the loop
                    // returns.
                    items = from list in xml.Descendants("NT").Descendants("LIST")
                            where list.Attribute("SSID").Value.Contains(subsys_no)
                            select list;

                    if (items.Count() >= 1)
                    {
                        foreach (System.Xml.Linq.XElement item in items)
                        {
                            attr = item.Attribute("SERVER");
                            if (attr != null)
                            {
                                serverName = attr.Value;
                            }

                            // With SUBCHECK 1, the APPLYMODEL patterns under every matched list
                            // are tried against the model, and the first match decides. When none
                            // matches, the list's own NAME is returned.
                            if (item.Attribute("SUBCHECK").Value == "1")
                            {
                                items3 = from item2 in items.Descendants("APPLYMODEL")
                                         select item2;

                                foreach (System.Xml.Linq.XElement applyModel in items3)
                                {
                                    if (IsModelEmpty(applyModel.Value, model))
                                    {
                                        #region 스토어 모델이 젤먼저 체크되도록
                                        SERVER_NAME = serverName;

                                        //MSSTORE_MODEL
                                        if (applyModel.Attribute("MS_SPECI") != null)
                                        {
                                            // MS_SPECI 1 plus a true IsMsModel returns the
                                            // MSSTORE_MODEL attribute. It is tested before
                                            // SUBNAME, so that entry takes priority.
                                            if (applyModel.Attribute("MS_SPECI").Value == "1")
                                            {
                                                //MS 모델의 경우 HW 데이타가 "MS-XXXX" 로 변경되기 때문에 스토어 모델체크는 여기서
                                                if (IsMsModel())
                                                {
                                                    result = applyModel.Attribute("MSSTORE_MODEL").Value;
                                                    return result;
                                                }
                                            }
                                        }

                                        result = applyModel.Attribute("SUBNAME").Value;
                                        return result;
                                        #endregion

                                    }
                                }

                                SERVER_NAME = serverName;
                                result = item.Attribute("NAME").Value;
                                return result;

                            }
                            else
                            {
                                SERVER_NAME = serverName;
                                result = item.Attribute("NAME").Value;
                                return result;
                            }
                        }
                    }
                    else //일반 모델명 검색
                    {
                        // No list carries this subsystem ID, so the model is tested against every
                        // notebook APPLYMODEL. The parent list's SERVER attribute sets SERVER_NAME
                        // when present; otherwise SERVER_NAME is left as it was. With no match,
                        // the code falls through to ETC_NOTE.
                        items3 = from item2 in xml.Descendants("NT").Descendants("LIST").Descendants("APPLYMODEL")
                                 select item2;

                        foreach (System.Xml.Linq.XElement applyModel in items3)
                        {
                            if (IsModelEmpty(applyModel.Value, model))
                            {
                                attr = applyModel.Parent.Attribute("SERVER");
                                if (attr != null)
                                {
                                    SERVER_NAME = attr.Value;
                                }

                                result = applyModel.Attribute("SUBNAME").Value;
                                return result;
                            }
                        }

                    }
                }
                else
                {
                    // No subsystem ID could be read, so the same model-pattern search runs. It is
                    // skipped entirely when the model is empty too.
                    if (model != string.Empty)
                    {
                        items = from list in xml.Descendants("NT").Descendants("LIST").Descendants("APPLYMODEL")
                                 select list;

                        foreach (System.Xml.Linq.XElement item in items)
                        {
                            if (IsModelEmpty(item.Value, model))
                            {
                                attr = item.Parent.Attribute("SERVER");
                                if (attr != null)
                                {
                                    SERVER_NAME = attr.Value;
                                }

                                    result = item.Attribute("SUBNAME").Value;
                                    return result;
                            }
                        }
                    }
                }

                // Notebook or tablet that no rule matched.
                result = "ETC_NOTE";
                #endregion
                
            }
            else if (type.ToUpperInvariant() == "D")
            {
                // Models starting with * are matched only against the DT APPLYMODEL patterns. Here
                // the SERVER attribute is read from the APPLYMODEL element itself, not from its
                // parent.
                if (model.StartsWith("*"))
                {
                    #region 모델명을 사용하지 못하는 제조사의 대형 모델 => 제조사 정보 이용

                    items4 = from item2 in xml.Descendants("DT").Descendants("APPLYMODEL")
                             select item2;

                    foreach (System.Xml.Linq.XElement item in items4)
                    {
                        if (IsModelEmpty(item.Value, model))
                        {
                            attr = item.Attribute("SERVER");
                            if (attr != null)
                            {
                                SERVER_NAME = attr.Value;
                            }

                            result = item.Attribute("SUBNAME").Value;
                            return result;
                        }
                    }

                    #endregion

                    result = "ETC_DESK";
                }
                else
                {
                    // Finds where the series letters start. DV models skip four characters. If the
                    // second character is a digit, startpoint is the first non-digit from index 1
                    // on, so A12BC gives 3; a non-digit second character gives 1 (XYZ gives 1). If
                    // every character after the first is a digit, startpoint stays 0 (A123 gives
                    // 0).
                    if (model.StartsWith("DV"))
                    {
                        startpoint = 4;
                    }
                    else
                    {
                        int temp = 0;

                        if (int.TryParse(model.Substring(1, 1), out temp))
                        {
                            for (int i = 1; i < model.Length; i++)
                            {
                                if (int.TryParse(model.Substring(i, 1), out temp) == false)
                                {
                                    startpoint = i;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            startpoint = 1;
                        }
                    }

                    // The two characters at startpoint are tried against each comma list in DT
                    // TWOLENGTHMODEL, with that element's SERVER attribute applied when present.
                    // For A12BC, BC is returned if it is listed, otherwise the single letter B.
                    if (startpoint + 2 <= model.Length)
                    {
                        #region 2length model compare (Both), Pro pn
                        //2length model compare
                        items4 = from item2 in xml.Descendants("DT").Descendants("TWOLENGTHMODEL")
                                 select item2;

                        string two_length = "";
                        two_length = model.Substring(startpoint, 2);

                        foreach (System.Xml.Linq.XElement item in items4)
                        {
                            string[] _model = item.Value.Split(',');

                            foreach (string _mdl in _model)
                            {
                                if (two_length == _mdl)
                                {
                                    attr = item.Attribute("SERVER");
                                    if (attr != null)
                                    {
                                        SERVER_NAME = attr.Value;
                                    }

                                    result = _mdl;
                                    return result;
                                }
                            }
                        }

                        result = model.Substring(startpoint, 1);
                        #endregion
                    }
                    else
                    {
                        // Fewer than two characters remain from startpoint, so only the character
                        // at startpoint is the result.
                        result = model.Substring(startpoint, 1);
                    }
                }
            }
            else //non desktop, non notebook
            {
                // Any type other than N, T or D.
                result = "ETC_DESK";
            }

            return result;
        }

        /// <summary>
        /// True only when the model has a dash, the part after it starts with A, and the Windows
        /// Signature key in HKLM has ImageType 1. Any error, such as ImageType not being a DWORD,
        /// yields false.
        /// </summary>
        private static bool IsMsModel()
        {
            bool _ismodel = false;
            
            try
            {
                // Splitting on dashes turns MS-A123 into MS and A123, which passes the first test.
                // A model with no dash has one part and returns false.
                string[] _model = COMPUTER_MODEL.Split('-');

                //MS-XXXX 형태의 모델명을 가짐
                if (_model.Length > 1)
                {
                    //MS-A0XXX : 노트북 , MS-X0XXX : 데스크탑
                    if (_model[1].ToUpperInvariant().StartsWith("A"))
                    {
                        Microsoft.Win32.RegistryKey key, baseKey;

                        string reg = @"SOFTWARE\Microsoft\Windows\Signature";

                        if (Environment.Is64BitOperatingSystem)
                        {
                            key = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64);
                        }
                        else
                        {
                            key = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32);
                        }

                        baseKey = key.OpenSubKey(reg, false);

                        if (baseKey != null)
                        {
                            object val = baseKey.GetValue("ImageType", null);

                            if (val != null)
                            {
                                if ((int)val == 1)
                                {
                                    _ismodel = true;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return _ismodel;
        }

        /// <summary>
        /// True when any notebook LIST's SSID attribute contains ALL. It does not look at this
        /// machine's model or ID, and a missing file throws to the caller.
        /// </summary>
        private static bool IsAllModel()
        {
            System.IO.FileStream fs = System.IO.File.OpenRead(FILE_MODEL);
            System.Xml.Linq.XElement xml = System.Xml.Linq.XElement.Load(fs);
            fs.Close();

            System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> items = from list in xml.Descendants("NT").Descendants("LIST")
                                                                                     where list.Attribute("SSID").Value.Contains("ALL")
                                                                                     select list;
            if (items.Count() >= 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tests submodel against a comma-separated list of patterns and returns true on the first
        /// one that matches. Each pattern is expanded into a candidate: literal characters are
        /// copied, and wildcards are filled from submodel. @ takes the one character at the
        /// candidate's current length, ~ takes the rest, and % takes the text up to the literal run
        /// that follows it. For example, AB@D matches ABCD and AB~ matches anything starting with
        /// AB.
        /// </summary>
        private static bool IsModelEmpty(string subname, string submodel)
        {
            string[] arrSubname = subname.Split(',');

            int iLoop = 0;

            while (iLoop < arrSubname.Length)
            {
                try
                {
                    string itemSubName = arrSubname[iLoop];
                    
                    string result_Model = "";

                    for (int i = 0; i < itemSubName.Length; i++)
                    {
                        switch (itemSubName.Substring(i, 1))
                        {
                            // A % with a literal run after it (up to the next @, ~ or %) looks for
                            // that run in submodel after the part already built and appends the
                            // text in between. The run itself is appended later by the default
                            // case. Example: AB%-X against AB123-X finds AB at 0 and -X at 5,
                            // appends 123, then - and X. If either IndexOf fails, nothing is
                            // appended for the %.
                            case "%":
                                {
                                    string another_part = string.Empty;
                                    int k = i + 1;

                                    while (k < itemSubName.Length)
                                    {
                                        if (itemSubName.Substring(k, 1) != "@" && itemSubName.Substring(k, 1) != "~" && itemSubName.Substring(k, 1) != "%")
                                        {
                                            another_part += itemSubName.Substring(k, 1);
                                        }
                                        else
                                        {
                                            break;
                                        }
                                        k += 1;
                                    }

                                    if (another_part != string.Empty)
                                    {
                                        int wcp = submodel.IndexOf(result_Model);

                                        if (wcp != -1)
                                        {
                                            int wcp2 = submodel.IndexOf(another_part, wcp + result_Model.Length);
                                            if (wcp2 != -1)
                                            {
                                                another_part = submodel.Substring(wcp + result_Model.Length, wcp2 - (wcp + result_Model.Length));
                                                result_Model += another_part;
                                            }
                                        }
                                    }
                                    else if (itemSubName.EndsWith("%"))
                                    {
                                        // A trailing % behaves like ~ and takes the rest of
                                        // submodel.
                                        if (submodel.Length >= result_Model.Length)
                                        {
                                            another_part = submodel.Substring(result_Model.Length);
                                            result_Model += another_part;
                                        }
                                    }

                                    break;
                                }
                            // @ copies the single character at the candidate's current length.
                            // When submodel is exactly as long as the candidate, Substring throws,
                            // and the catch moves on to the next pattern.
                            case "@":
                                {
                                    if (submodel.Length >= result_Model.Length)
                                    {
                                        result_Model += submodel.Substring(result_Model.Length, 1);
                                    }

                                    break;
                                }
                            case "~":
                                {
                                    if (submodel.Length >= result_Model.Length)
                                    {
                                        result_Model += submodel.Substring(result_Model.Length);
                                    }

                                    break;
                                }
                            default:
                                {
                                    result_Model += itemSubName.Substring(i, 1);

                                    break;
                                }
                        }
                    }

                    // A pattern matches only if the whole candidate equals the whole model,
                    // ignoring case. A pattern with no wildcard is therefore an exact,
                    // case-insensitive model name.
                    if (submodel.ToUpperInvariant() == result_Model.ToUpperInvariant())
                    {
                        return true;
                    }
                }
                catch
                {
                }

                iLoop++;
            }

            return false;

        }

        /// <summary>
        /// WPF's tablet flag. Where WPF is missing (Mono) the reading fails and gives false, like
        /// the WMI failures around its callers.
        /// </summary>
        private static bool IsTabletPC()
        {
            try { return SystemParametersIsTabletPC(); }
            catch { return false; }
        }

        /// <summary>
        /// NoInlining keeps the reference to WPF's SystemParameters in its own method. If the WPF
        /// assembly cannot be loaded, the failure then happens when this method is compiled or
        /// called, inside IsTabletPC's try, rather than when IsTabletPC itself is compiled.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool SystemParametersIsTabletPC()
        {
            return System.Windows.SystemParameters.IsTabletPC;
        }

        /// <summary>
        /// True when any ACPI device instance in HKLM looks like a battery: Class BATTERY, a
        /// Service containing CMBATT, or a DeviceDesc containing BATTERY. Any failure while opening
        /// or listing the ACPI key gives false.
        /// </summary>
        private static bool isNotebook()
        {
            try
            {
                string reg = string.Empty;

                string[] sKeyName, hNameSub;
                string _regValue;
                Microsoft.Win32.RegistryKey hKeys;
                Microsoft.Win32.RegistryKey key = null;
                Microsoft.Win32.RegistryKey baseKey = null;

                reg = @"SYSTEM\CurrentControlSet\Enum\ACPI";

                if (Environment.Is64BitOperatingSystem)
                {
                    baseKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64);
                }
                else
                {
                    baseKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32);
                }

                key = baseKey.OpenSubKey(reg, false);
                sKeyName = key.GetSubKeyNames();

                // System String 값을 검색합니다. 
                foreach (string sName in sKeyName)
                {
                    hKeys = key.OpenSubKey(sName);
                    hNameSub = hKeys.GetSubKeyNames();
                    // System Sub String 값을 검색합니다. 

                    foreach (string hName in hNameSub)
                    {
                        try
                        {
                            // Each test has its own try because a missing value makes GetValue
                            // return null and ToString throw. A missing value therefore skips only
                            // that one test, not the instance.
                            _regValue = hKeys.OpenSubKey(hName, false).GetValue("Class").ToString().ToUpper();

                            if (_regValue == "BATTERY")
                            {
                                return true;
                            }
                        }
                        catch (Exception ex)
                        {
                        }

                        try
                        {
                            _regValue = hKeys.OpenSubKey(hName).GetValue("Service").ToString().ToUpper();

                            if (_regValue.Contains("CmBatt".ToUpper()))
                            {
                                return true;
                            }
                        }
                        catch (Exception ex)
                        {
                        }

                        try
                        {
                            _regValue = hKeys.OpenSubKey(hName).GetValue("DeviceDesc").ToString().ToUpper();

                            if (_regValue.Contains("BATTERY"))
                            {
                                return true;
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }

            return false;
        }

        /// <summary>
        /// True when the Model.xml entry that fits this machine carries SYSTYPE AIO. The lookup
        /// order follows getProjectName's notebook branch: lists matched by subsystem ID first,
        /// otherwise model patterns across all notebook lists.
        /// </summary>
        private static bool isAIO()
        {
            string enkey, model;

            System.IO.FileStream fs;
            System.Xml.Linq.XElement xml;

            System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> items;
            System.Xml.Linq.XAttribute attr;

            System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> items3, items4;

            string subsys_no;

            enkey = clsGlobal.ENCRYPT_KEY;
            model = clsGlobal.COMPUTER_MODEL;
            subsys_no = clsGlobal.COMPUTER_SSID;

            fs = System.IO.File.OpenRead(FILE_MODEL);
            xml = System.Xml.Linq.XElement.Load(fs);
            fs.Close();

            if (subsys_no != string.Empty)
            {
                items = from list in xml.Descendants("NT").Descendants("LIST")
                        where list.Attribute("SSID").Value.Contains(subsys_no)
                        select list;

                if (items.Count() >= 1)
                {
                    foreach (System.Xml.Linq.XElement item in items)
                    {
                        // With SUBCHECK 1, AIO can come from any APPLYMODEL under the matched
                        // lists whose pattern fits the model, or from the list itself. Without it,
                        // only the list's own SYSTYPE counts. Unlike getProjectName, this loop
                        // goes through every matched list.
                        if (item.Attribute("SUBCHECK").Value == "1")
                        {
                            items3 = from item2 in items.Descendants("APPLYMODEL")
                                     select item2;

                            foreach (System.Xml.Linq.XElement applyModel in items3)
                            {
                                if (IsModelEmpty(applyModel.Value, model))
                                {
                                    attr = applyModel.Attribute("SYSTYPE");
                                    if (attr != null)
                                    {
                                        if (attr.Value.ToUpper().Trim() == "AIO")
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }

                            attr = item.Attribute("SYSTYPE");
                            if (attr != null)
                            {
                                if (attr.Value.ToUpper().Trim() == "AIO")
                                {
                                    return true;
                                }
                            }
                        }
                        else
                        {
                            attr = item.Attribute("SYSTYPE");
                            if (attr != null)
                            {
                                if (attr.Value.ToUpper().Trim() == "AIO")
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                else //일반 모델명 검색
                {
                     // No list carries the subsystem ID, so AIO can come only from an APPLYMODEL
                     // whose pattern fits the model.
                     items3 = from item2 in xml.Descendants("NT").Descendants("LIST").Descendants("APPLYMODEL")
                                 select item2;

                        foreach (System.Xml.Linq.XElement applyModel in items3)
                        {
                            if (IsModelEmpty(applyModel.Value, model))
                            {
                                attr = applyModel.Attribute("SYSTYPE");
                                if (attr != null)
                                {
                                    if (attr.Value.ToUpper().Trim() == "AIO")
                                    {
                                        return true;
                                    }
                                }
                            }
                        }

                }
            }
            else
            {
                if (model != string.Empty)
                {
                    items = from list in xml.Descendants("NT").Descendants("LIST").Descendants("APPLYMODEL")
                             select list;

                    foreach (System.Xml.Linq.XElement item in items)
                    {
                        if (IsModelEmpty(item.Value, model))
                        {
                            attr = item.Attribute("SYSTYPE");
                            if (attr != null)
                            {
                                if (attr.Value.ToUpper().Trim() == "AIO")
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True when Model.xml places this machine among the notebook lists: an exact subsystem ID
        /// entry in a LIST's comma-separated SSID, or, when no SSID attribute contains the ID at
        /// all, any matching notebook APPLYMODEL pattern.
        /// </summary>
        private static bool isNotebookWithoutBattery()
        {
            string enkey, model;

            System.IO.FileStream fs;
            System.Xml.Linq.XElement xml;

            System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> items;

            System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> items3, items4;

            string subsys_no;

            enkey = clsGlobal.ENCRYPT_KEY;
            model = clsGlobal.COMPUTER_MODEL;
            subsys_no = clsGlobal.COMPUTER_SSID;

            fs = System.IO.File.OpenRead(FILE_MODEL);
            xml = System.Xml.Linq.XElement.Load(fs);
            fs.Close();


            if (subsys_no != string.Empty)
            {
                items = from list in xml.Descendants("NT").Descendants("LIST")
                        where list.Attribute("SSID").Value.Contains(subsys_no)
                        select list;

                if (items.Count() >= 1)
                {
                    foreach (System.Xml.Linq.XElement item in items)
                    {
                        // The query matched on a substring; this split requires an exact entry.
                        // With SSID 1111AAAA,2222BBBB, the ID 2222BBBB is accepted, while 2222BBB
                        // matches the query but not this check, and the method returns false.
                        if (item.Attribute("SSID").Value != "")
                        {
                            string[] _subsys = item.Attribute("SSID").Value.Split(',');

                            foreach (string subsys_num in _subsys)
                            {
                                if (subsys_num == subsys_no)
                                {
                                    return true;
                                }
                            }

                        }
                    }
                }
                else
                {
                    items3 = from item2 in xml.Descendants("NT").Descendants("LIST").Descendants("APPLYMODEL")
                             select item2;

                    foreach (System.Xml.Linq.XElement applyModel in items3)
                    {
                        if (IsModelEmpty(applyModel.Value, model))
                        {
                            return true;
                        }
                    }
                }
            }
            else
            {
                // Without a subsystem ID only the model patterns decide, and an empty model
                // returns false.
                if (model != string.Empty)
                {
                    items = from list in xml.Descendants("NT").Descendants("LIST").Descendants("APPLYMODEL")
                             select list;

                    foreach (System.Xml.Linq.XElement item in items)
                    {
                        if (IsModelEmpty(item.Value, model))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Key string that SERVER_SITE passes to clsEncrypt.DecryptString.
        /// </summary>
        public static string ENCRYPT_KEY
        {
            get
            {
                return "ENCRYPT_KEY_PLACEHOLDER";
            }
        }

        /// <summary>
        /// A new array is built on every read, so a caller that changes its copy does not affect
        /// later readers.
        /// </summary>
        public static byte[] ENCRYPT_IV
        {
            get
            {
                byte[] iv = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 16, 17, 18, 19, 20, 21, 22 };
                return iv;
            }
        }

        /// <summary>
        /// Text of root/setting/option in the user's UserInfo.xml. It is read from disk on every
        /// access and is empty when the file or the node is missing.
        /// </summary>
        public static string SETTING_OPTION
        {
            get
            {
                return readXML(FILE_USERINFO, "//root/setting/option");
            }
        }

        /// <summary>
        /// Set by COMPUTER_TYPE from isAIO while it classifies the machine, and false until then.
        /// Being public and writable, other code can overwrite it.
        /// </summary>
        public static bool AIO_SYSTEM = false;
        public static bool isStopDown = false;

        /// <summary>
        /// Result record of getUserLanguage and getSystemLanguage. CODE is the three-letter code
        /// used in folder and file names, and ID is the four-hex-digit language or full locale ID.
        /// </summary>
        private struct LANGUAGE_INFO
        {
            public string NAME;
            public string ID;
            public string CODE;
            public string DISPLAY;
            public string LCID;
        }
    }
}
