/*
 * Gathers user, OS, language, path, hardware and server settings into lazily computed static
 * properties that the rest of the program reads. Most properties store their first non-empty
 * answer in a private string field. Many are built from other properties: file paths come from
 * PATH_INSTALL, PATH_DATA_USER or PATH_SETUP plus LANGUAGE_USER_CODE, and the user folder comes
 * from the SID suffix found in the registry. Hardware identity comes from WMI and from the PCI and
 * ACPI registry enumeration keys. It is matched against the rules in INFO\Model.xml to pick a
 * project name and, as a side effect, the server name that SERVER_SITE uses to choose and decrypt
 * its server file. Reading SERVER_NAME or COMPUTER_PROJECTNAME therefore pulls in COMPUTER_TYPE,
 * COMPUTER_MODEL, COMPUTER_SSID, several registry scans and repeated parsing of Model.xml.
 */
using System;
using System.Net.NetworkInformation;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Windows.Controls;
using System.Xml;
using Microsoft.Win32;
using Microsoft.VisualBasic.Devices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Xml.Linq;

namespace BrateZa
{
    /// <summary>
    /// Every member is static, so a cached value lives for the whole process and is shared by all
    /// callers.
    /// </summary>
    public class csGlobal
    {
        #region update flag

        /// <summary>
        /// Process-wide flag that any caller can read or set; it starts false.
        /// </summary>
        public static bool isUpdating = false;

        #endregion

        #region define path

        /// <summary>
        /// Each path field holds string.Empty until its property first builds a value. The
        /// properties test for string.Empty, so an empty result is not kept: PATH_SETUP with no
        /// registry key, for example, is looked up again on the next read.
        /// </summary>
        private static string strPATH_SETUP = string.Empty;      //설치 파일 경로
        private static string strPATH_INSTALL = string.Empty;
        private static string strPATH_IMAGES = string.Empty;
        private static string strPATH_DATA = string.Empty;
        private static string strPATH_DATA_USER = string.Empty;
        private static string strPATH_DATA_DOWNLOAD = string.Empty;
        private static string strPATH_POOL = string.Empty;
        private static string strPATH_POOLBACKUP = string.Empty;
        private static string strSYS_PATH_WINDOWS = string.Empty;
        private static string strSYS_PATH_SYSTEM = string.Empty;

        public static string PATH_POOL  //Install path\DB\POOL
        {
            get
            {
                if (strPATH_POOL == string.Empty)
                {
                    // Points at the language folder of the pool, e.g. <install>\DB\POOL\KOR when
                    // LANGUAGE_USER_CODE is "KOR". Unlike the backup and data folders, this getter
                    // does not create the directory.
                    strPATH_POOL = PATH_INSTALL + "\\DB\\POOL\\" + LANGUAGE_USER_CODE;
                }
                return strPATH_POOL;
            }
        }
        public static string PATH_POOLBACKUP  //Install path\DB\Backup
        {
            get
            {
                if (strPATH_POOLBACKUP == string.Empty)
                {
                    // The backup folder has no language level. It is created on first read through
                    // CreateFolder, which swallows its errors, so the returned path may still not
                    // exist.
                    strPATH_POOLBACKUP = PATH_INSTALL + "\\DB\\BACKUP";
                    CreateFolder(strPATH_POOLBACKUP);
                }
                return strPATH_POOLBACKUP;
            }
        }
        public static string PATH_SETUP //Setup path from registry
        {
            get
            {
                if (strPATH_SETUP == string.Empty)
                {
                    string strRegInfo = string.Empty;

                    // The setup location is read from the .DEFAULT profile under HKEY_USERS rather
                    // than from the hive of the signed-in user.
                    strRegInfo = ".DEFAULT\\Software\\GALRALIO\\QuaneTix\\ModuleInfo";
                    RegistryKey regRead = null;
                    RegistryKey regReadBase = null;
                    // The view is chosen by OS bitness, not process bitness, so a 32-bit build on
                    // 64-bit Windows asks for the 64-bit view.
                    if (Environment.Is64BitOperatingSystem)
                    {
                        regReadBase = RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.Users, RegistryView.Registry64);
                    }
                    else
                    {
                        regReadBase = RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.Users, RegistryView.Registry32);
                    }                    

                    // The key is opened read-only. If it is missing, OpenSubKey returns null, the
                    // cache stays empty and the lookup is repeated on the next read.
                    regRead = regReadBase.OpenSubKey(strRegInfo, false);

                    if (regRead != null)
                    {
                        string str = regRead.GetValue("SetupPath").ToString();
                        // The value is upper-cased before "\SETUP\" is removed, so the match
                        // ignores case and the result is upper case: "C:\App\Setup\" becomes
                        // "C:\APP". Every occurrence is removed, including one in the middle of
                        // the path.
                        strPATH_SETUP = str.ToUpper().Replace("\\SETUP\\","");
                    }
                } 
                return strPATH_SETUP;
            }
        }

        public static string PATH_INSTALL  //Application path
        {
            get
            {
                if (strPATH_INSTALL == string.Empty)
                {
                    // StartupPath is the folder of the running executable without a trailing
                    // separator, which is why every path built from it adds its own leading "\\".
                    strPATH_INSTALL = System.Windows.Forms.Application.StartupPath;
                }
                return strPATH_INSTALL;
            }
        }

        public static string PATH_IMAGES  //Install path\Images
        {
            get
            {
                if (strPATH_IMAGES == string.Empty)
                {
                    // Images are split per user language, e.g. <install>\images\ENG; the folder is
                    // not created here.
                    strPATH_IMAGES = PATH_INSTALL + "\\images\\" + LANGUAGE_USER_CODE;
                }
                return strPATH_IMAGES;
            }
        }
        public static string PATH_DATA  //ProgramData\ObveRel\QuaneTix
        {
            get
            {
                if (strPATH_DATA == string.Empty)
                {
                    // CommonApplicationData is the machine-wide data folder shared by all users.
                    // The fixed two-level subfolder under it is created on first read.
                    strPATH_DATA = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\ObveRel\\QuaneTix";
                    CreateFolder(strPATH_DATA);
                }
                return strPATH_DATA;
            }
        }

        public static string PATH_DATA_USER  //Install path\Users\<user id>
        {
            get
            {
                if (strPATH_DATA_USER == string.Empty)
                {
                    // This is the per-user folder keyed by USER_ID, the last SID segment or the
                    // fallback "1000": a SID ending in -1001 gives <install>\Users\1001. The first
                    // read runs the registry lookup in getUserInfo and creates the folder.
                    strPATH_DATA_USER = PATH_INSTALL + "\\Users\\" + USER_ID;
                    CreateFolder(strPATH_DATA_USER);
                }
                return strPATH_DATA_USER;
            }
        }

        public static string PATH_DATA_DOWNLOAD  //ProgramData\ObveRel\QuaneTix\Download
        {
            get
            {
                if (strPATH_DATA_DOWNLOAD == string.Empty)
                {
                    // Built on PATH_DATA, so the first read creates both the data folder and its
                    // Download subfolder.
                    strPATH_DATA_DOWNLOAD = PATH_DATA + "\\Download";
                    CreateFolder(strPATH_DATA_DOWNLOAD);
                }
                return strPATH_DATA_DOWNLOAD;
            }
        }

        public static string SYS_PATH_WINDOWS  //Windows path
        {
            get
            {
                if (strSYS_PATH_WINDOWS == string.Empty)
                {
                    // The Windows and System32 locations come straight from
                    // Environment.GetFolderPath and are kept after the first non-empty answer.
                    strSYS_PATH_WINDOWS = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
                }
                return strSYS_PATH_WINDOWS;
            }
        }

        public static string SYS_PATH_SYSTEM  //System32 path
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
        /// Loads the whole XML file and returns the inner text of the first node matching an XPath
        /// expression. Any failure becomes an empty string: a missing file, bad XML or no matching
        /// node. Callers therefore cannot tell an empty element from an error.
        /// </summary>
        private static string readXML(string strPath, string strNode)
        {
            try
            {
                string strReturn;

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(strPath);

                // SelectSingleNode returns null when nothing matches. The InnerText access below
                // then throws, and the catch turns that into "".
                XmlNode xmlNode1 = xmlDoc.SelectSingleNode(strNode);

                strReturn = xmlNode1.InnerText;

                xmlNode1 = null;
                xmlDoc = null;

                return strReturn;
            }
            catch (Exception ex) { return ""; }
        }

        /// <summary>
        /// Creates a folder and its missing parents by walking the path one segment at a time. It
        /// does nothing when the full path already exists and swallows every exception, so callers
        /// must not assume the folder exists afterwards.
        /// </summary>
        private static void CreateFolder(string strPath)
        {
            try
            {
                if (!Directory.Exists(strPath))
                {
                    // Example: "C:\Data\Pool\X" splits into "C:", "Data", "Pool" and "X". The loop
                    // then checks and creates "C:\Data", "C:\Data\Pool" and "C:\Data\Pool\X" in
                    // that order.
                    string[] arrTemp = strPath.Split('\\');

                    string strTemppath = "";

                    foreach (string s in arrTemp)
                    {
                        if (strTemppath == "")
                        {
                            // The first segment, the drive such as "C:", only starts the prefix
                            // and is never created. Empty leading segments also land here and
                            // leave the prefix empty.
                            strTemppath = s;
                        }
                        else
                        {
                            strTemppath = strTemppath + "\\" + s;
                            if (!Directory.Exists(strTemppath))
                            {
                                // An exception at any level leaves the loop through the outer
                                // catch, so deeper levels are not attempted.
                                Directory.CreateDirectory(strTemppath);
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
        /// Cached paths of the pool XML files under the setup location; like the other caches, they
        /// stay empty until first read.
        /// </summary>
        private static string strFILE_SETUP_POOL_DRIVER = string.Empty;
        private static string strFILE_SETUP_POOL_SOFTWARE = string.Empty;
        private static string strFILE_SETUP_POOL_UPDATE = string.Empty;

        public static string FILE_SETUP_POOL_DRIVER //Setup path\Setup\POOL\DriverPool.xml
        {
            get
            {
                if (strFILE_SETUP_POOL_DRIVER == string.Empty)
                {
                    // Built from PATH_SETUP plus a language folder, e.g.
                    // "C:\APP\Setup\POOL\KOR\DriverPool.xml". The result is never empty, so it is
                    // cached on first read even if PATH_SETUP was still empty. In that case it
                    // stays a rootless "\Setup\POOL\..." path for the rest of the process.
                    strFILE_SETUP_POOL_DRIVER = PATH_SETUP + "\\Setup\\POOL\\" + LANGUAGE_USER_CODE + "\\DriverPool.xml";
                }
                return strFILE_SETUP_POOL_DRIVER;
            }
        }
        public static string FILE_SETUP_POOL_SOFTWARE  //Setup path\Setup\POOL\SoftwarePool.xml
        {
            get
            {
                if (strFILE_SETUP_POOL_SOFTWARE == string.Empty)
                {
                    strFILE_SETUP_POOL_SOFTWARE = PATH_SETUP + "\\Setup\\POOL\\" + LANGUAGE_USER_CODE + "\\SoftwarePool.xml";
                }
                return strFILE_SETUP_POOL_SOFTWARE;
            }
        }
        public static string FILE_SETUP_POOL_UPDATE  //Setup path\Setup\POOL\UpdatePool.xml
        {
            get
            {
                if (strFILE_SETUP_POOL_UPDATE == string.Empty)
                {
                    strFILE_SETUP_POOL_UPDATE = PATH_SETUP + "\\Setup\\POOL\\" + LANGUAGE_USER_CODE + "\\UpdatePool.xml";
                }
                return strFILE_SETUP_POOL_UPDATE;
            }
        }
        public static string FILE_POOL_DRIVER //Install path\DB\POOL\DriverPool.xml
        {
            get
            {
                if (strFILE_POOL_DRIVER == string.Empty)
                {
                    // Names a file in the same folder as PATH_POOL but is built straight from
                    // PATH_INSTALL; neither getter creates that folder.
                    strFILE_POOL_DRIVER = PATH_INSTALL + "\\DB\\POOL\\" + LANGUAGE_USER_CODE + "\\DriverPool.xml";
                }
                return strFILE_POOL_DRIVER;
            }
        }
        public static string FILE_POOL_SOFTWARE  //Install path\DB\POOL\SoftwarePool.xml
        {
            get
            {
                if (strFILE_POOL_SOFTWARE == string.Empty)
                {
                    strFILE_POOL_SOFTWARE = PATH_INSTALL + "\\DB\\POOL\\" + LANGUAGE_USER_CODE + "\\SoftwarePool.xml";
                }
                return strFILE_POOL_SOFTWARE;
            }
        }
        public static string FILE_POOL_UPDATE  //Install path\DB\POOL\UpdatePool.xml
        {
            get
            {
                if (strFILE_POOL_UPDATE == string.Empty)
                {
                    strFILE_POOL_UPDATE = PATH_INSTALL + "\\DB\\POOL\\" + LANGUAGE_USER_CODE + "\\UpdatePool.xml";
                }
                return strFILE_POOL_UPDATE;
            }
        }
        public static string FILE_POOLBACKUP_DRIVER  //Install path\DB\Backup\DriverPool.xml
        {
            get
            {
                if (strFILE_POOLBACKUP_DRIVER == string.Empty)
                {
                    // Backup copies have no language folder. These getters do not create the
                    // folder; reading PATH_POOLBACKUP does.
                    strFILE_POOLBACKUP_DRIVER = PATH_INSTALL + "\\DB\\Backup\\DriverPool.xml";
                }
                return strFILE_POOLBACKUP_DRIVER;
            }
        }
        public static string FILE_POOLBACKUP_SOFTWARE  //Install path\DB\Backup\SoftwarePool.xml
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
        public static string FILE_POOLBACKUP_UPDATE  //Install path\DB\Backup\UpdatePool.xml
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

        /// <summary>
        /// Backing fields for the file paths below, each empty until its property first builds it.
        /// </summary>
        private static string strFILE_POOL_DRIVER = string.Empty;
        private static string strFILE_POOL_SOFTWARE = string.Empty;
        private static string strFILE_POOL_UPDATE = string.Empty;
        private static string strFILE_POOL_NOTICE = string.Empty;
        private static string strFILE_POOLBACKUP_DRIVER = string.Empty;
        private static string strFILE_POOLBACKUP_SOFTWARE = string.Empty;
        private static string strFILE_POOLBACKUP_UPDATE = string.Empty;
        private static string strFILE_DESC = string.Empty;
        private static string strFILE_SWLIST8 = string.Empty;
        private static string strFILE_MODEL = string.Empty;
        private static string strFILE_DEVICELIST = string.Empty;
        private static string strFILE_HIDELIST = string.Empty;
        private static string strFILE_USERINFO = string.Empty;
        private static string strFILE_UPLIST = string.Empty;
        private static string strFILE_UPTEMP = string.Empty;
        private static string strFILE_UPTEMPSYS = string.Empty;
        private static string strFILE_DRIVER = string.Empty;
        private static string strFile_TAKEOVER = string.Empty;
        private static string strFILE_POOL_REQUIREDLIST = string.Empty;
        private static string strFILE_POOL_SETTING = string.Empty;

        public static string FILE_SWLIST8  //Install path\INFO\SWList8.xml
        {
            get
            {
                if (strFILE_SWLIST8 == string.Empty)
                {
                    // The INFO files sit directly under the install folder, with no language or
                    // user level.
                    strFILE_SWLIST8 = PATH_INSTALL + "\\INFO\\SWList8.xml";
                }
                return strFILE_SWLIST8;
            }
        }

        public static string FILE_MODEL  //Install path\INFO\Model.xml
        {
            get
            {
                if (strFILE_MODEL == string.Empty)
                {
                    // Model.xml is the rule file read by getProjectName, isAIO,
                    // isNotebookWithoutBattery and IsAllModel. Each of them opens and parses it
                    // again on every call.
                    strFILE_MODEL = PATH_INSTALL + "\\INFO\\Model.xml";
                }
                return strFILE_MODEL;
            }
        }

        public static string FILE_DEVICELIST  //Install path\INFO\DeviceList.xml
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

        public static string FILE_HIDELIST  //Install path\INFO\Hidelist.xml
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

        public static string FILE_USERINFO  //Install path\Users\<user id>\UserInfo.xml
        {
            get
            {
                if (strFILE_USERINFO == string.Empty)
                {
                    // Building this path reads PATH_DATA_USER, so the first access to any per-user
                    // file path creates the user folder and resolves USER_ID from the registry.
                    // The file itself is not created.
                    strFILE_USERINFO = PATH_DATA_USER + "\\UserInfo.xml";
                }
                return strFILE_USERINFO;
            }
        }
        public static string FILE_UPLIST  //Install path\Users\<user id>\Up_list.xml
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

        public static string FILE_UPTEMP  //Install path\Users\<user id>\Up_temp.xml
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

        public static string FILE_UPTEMPSYS  //Install path\Users\<user id>\Up_temp_sys.xml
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

        public static string FILE_DRIVER  //Install path\Users\<user id>\Driver.xml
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

        public static string File_TAKEOVER  //Install path\Users\<user id>\TakeOver.xml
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

        public static string FILE_POOL_SETTING  //Install path\Users\<user id>\Setting.xml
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

        public static string FILE_POOL_REQUIREDLIST  //Install path\Users\<user id>\NoticeList.xml
        {
            get
            {
                if (strFILE_POOL_REQUIREDLIST == string.Empty)
                {
                    // Despite the property name, this resolves to NoticeList.xml in the per-user
                    // folder.
                    strFILE_POOL_REQUIREDLIST = PATH_DATA_USER + "\\NoticeList.xml";  
                }
                return strFILE_POOL_REQUIREDLIST;
            }
        }
        
        public static string REG_APPPATH  //Registry : HKEY_USERS\.DEFAULT\Software\GALRALIO\QuaneTix\Notice
        {
            get
            {
                // Not cached: every read opens the key for writing and creates it when missing, so
                // the key normally exists by the time the name is returned. The key objects opened
                // here are not kept.
                RegistryKey regWrite = Registry.Users.OpenSubKey(".DEFAULT\\Software\\GALRALIO\\QuaneTix\\Notice", true);
                if (regWrite == null)
                {
                    Registry.Users.CreateSubKey(".DEFAULT\\Software\\GALRALIO\\QuaneTix\\Notice");
                }
                // Returns the full key name with its hive prefix, the form taken by
                // Registry.GetValue and Registry.SetValue.
                return "HKEY_USERS\\.DEFAULT\\Software\\GALRALIO\\QuaneTix\\Notice";
            }
        }
        #endregion

        #region define user

        /// <summary>
        /// Backing fields for the user properties, filled from the registry session data on first
        /// read.
        /// </summary>
        private static string strUSER_NAME = string.Empty;
        private static string strUSER_ID = string.Empty;
        private static string strUSER_RIGHT = string.Empty;

        public static string USER_NAME  //Current user name
        {
            get
            {
                if (strUSER_NAME == string.Empty)
                {
                    // Resolved once from the LogonUI session data for this process's session; see
                    // getUserInfo for the fallback to Environment.UserName.
                    strUSER_NAME = getUserInfo("NAME");
                }
                return strUSER_NAME;
            }
        }

        public static string USER_ID  //Current user id(sid)
        {
            get
            {
                if (strUSER_ID == string.Empty)
                {
                    // Only the last dash-separated SID segment is kept, e.g.
                    // "S-1-5-21-10-20-30-1001" gives "1001".
                    strUSER_ID = getUserInfo("ID");
                }
                return strUSER_ID;
            }
        }

         public static string USER_RIGHT  //Guest or Admin
        {
            get
            {
                if (strUSER_RIGHT == string.Empty)
                {
                    // Only the exact value "501" gives "GUEST". Anything else, including the
                    // "1000" fallback, gives "ADMIN". The check looks at the SID suffix alone, not
                    // at group membership.
                    strUSER_RIGHT = USER_ID == "501" ? "GUEST" : "ADMIN";
                }
                return strUSER_RIGHT;
            }
        }

        /// <summary>
        /// Looks up the signed-in user of the current Windows session. "NAME" returns the account
        /// name and "ID" the last SID segment. Any other strType returns "" on the success path.
        /// </summary>
        private static string getUserInfo(string strType)
        {
            string strKey;
            string strAuthPath = string.Empty;
            string strValue = string.Empty;
            string strUser = string.Empty;

            string[] arrValue;
            try
            {
                RegistryKey regKey;
                RegistryKey regKeyBase;
                // The registry data is kept per session, so the process's own session id picks the
                // entry: session 1 reads ...\SessionData\1.
                strKey = Process.GetCurrentProcess().SessionId.ToString();

                strAuthPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Authentication\LogonUI\SessionData\" + strKey;
                if (Environment.Is64BitOperatingSystem)
                {
                    // The LocalMachine view follows OS bitness, as in PATH_SETUP.
                    regKeyBase = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64);
                }
                else
                {
                    regKeyBase = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32);
                }
                // If the session key does not exist, regKey is null and the first GetValue throws.
                // That sends both types to the fallbacks in the catch.
                regKey = regKeyBase.OpenSubKey(strAuthPath, false);

                switch (strType)
                {
                    case "NAME":
                        {
                            strValue = regKey.GetValue("LoggedOnSAMUser").ToString();
                            arrValue = strValue.Trim().Split('\\');
                            strUser = arrValue[arrValue.Length - 1];
                            break;
                        }
                    case "ID":
                        {
                            // Example: "S-1-5-21-10-20-30-1001" splits into eight parts, and
                            // "1001" is returned.
                            strValue = regKey.GetValue("LoggedOnUserSID").ToString();
                            arrValue = strValue.Trim().Split('-');
                            strUser = arrValue[arrValue.Length - 1];
                            break;
                        }
                }

                return strUser;
            }
            catch (System.Exception ce)
            {
                // Every exception is handled the same way, whether it comes from a missing key, a
                // missing value or a permission error.
                switch (strType)
            {
                case "NAME":
                    {
                        // Environment.UserName is the account running the process, which can
                        // differ from the signed-in user when the process runs under another
                        // account.
                        strUser = Environment.UserName;
                        break;
                    }
                case "ID":
                    {
                        // With no registry data the ID is "1000". USER_RIGHT maps that to "ADMIN",
                        // and PATH_DATA_USER turns it into ...\Users\1000.
                        strUser = "1000"; // if data value is null then userid = 1000
                        break;
                    }
            }

            return strUser;
            }                 
        }

        #endregion

        #region define os


        /// <summary>
        /// The language caches come in pairs: the code and ID of each pair are filled together from
        /// one LANGUAGE_INFO.
        /// </summary>
        private static string strLANGUAGE_USER_CODE = string.Empty;
        private static string strLANGUAGE_USER_ID = string.Empty;
        private static string strLANGUAGE_SYSTEM_CODE = string.Empty;
        private static string strLANGUAGE_SYSTEM_ID = string.Empty;
        private static string strOS = string.Empty;


        /// <summary>
        /// Primary language identifiers sit in the low 10 bits of a Windows LCID, which the 0x03FF
        /// mask in getUserLanguage and getSystemLanguage extracts. The switch statements there use
        /// these same numbers as literals.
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
        /// These entries are full LCIDs, with the sub-language in the higher bits. They are for
        /// cases where the primary language alone does not decide the code, as for Portuguese and
        /// Chinese.
        /// </summary>
        private const short LANG_POR_BRA = 0x0416;
        private const short LANG_POR_STD = 0x0816;
        private const short LANG_CHI_SIM = 0x0804;
        private const short LANG_CHI_TRA = 0x0404;
        private const short LANG_CHI_HK = 0x0c04;
        private const short LANG_CHI_SING = 0x1004;
        private const short LANG_CHI_MAC = 0x1404;
        private const short LANG_ESN_COL = 0x240A;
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
        private const short LANG_SERBIAN = 0x1a;
        private const short LANG_SINDHI = 0x59;
        private const short LANG_SLOVAK = 0x1b;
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
        private const short LANG_VIETNAMESE = 0x2A;
        private const short LANG_YIDDISH = 0x3D;


        public static string LANGUAGE_USER_CODE //Current user language code
        {
            get
            {
                if (strLANGUAGE_USER_CODE == string.Empty)
                {
                    // Either getter fills both fields from one getUserLanguage call, so code and
                    // ID come from the same culture reading. The code names a folder in PATH_POOL,
                    // PATH_IMAGES and every pool file path, so the first of those reads fixes the
                    // language folder for the process.
                    LANGUAGE_INFO info = getUserLanguage();
                    strLANGUAGE_USER_CODE = info.CODE;
                    strLANGUAGE_USER_ID = info.ID;
                }
                return strLANGUAGE_USER_CODE;
            }
        }

        /// <summary>
        /// Returns the ID after getUserLanguage has clamped it, so only "0009" and the five allowed
        /// IDs can come back.
        /// </summary>
        public static string LANGUAGE_USER_ID //Current user language ID
        {
            get
            {
                if (strLANGUAGE_USER_ID == string.Empty)
                {
                    LANGUAGE_INFO info = getUserLanguage();
                    strLANGUAGE_USER_CODE = info.CODE;
                    strLANGUAGE_USER_ID = info.ID;
                }
                return strLANGUAGE_USER_ID;
            }
        }

        public static string LANGUAGE_SYSTEM_CODE //OS language code
        {
            get
            {
                if (strLANGUAGE_SYSTEM_CODE == string.Empty)
                {
                    // Same pairing for the OS install language through getSystemLanguage, whose ID
                    // is not clamped.
                    LANGUAGE_INFO info = getSystemLanguage();
                    strLANGUAGE_SYSTEM_CODE = info.CODE;
                    strLANGUAGE_SYSTEM_ID = info.ID;
                }
                return strLANGUAGE_SYSTEM_CODE;
            }
        }

        public static string LANGUAGE_SYSTEM_ID //OS language ID
        {
            get
            {
                if (strLANGUAGE_SYSTEM_ID == string.Empty)
                {
                    LANGUAGE_INFO info = getSystemLanguage();
                    strLANGUAGE_SYSTEM_CODE = info.CODE;
                    strLANGUAGE_SYSTEM_ID = info.ID;
                }
                return strLANGUAGE_SYSTEM_ID;
            }
        }       

        public static string OS
        {
            get
            {
                if(strOS == string.Empty)
                {
                    // Built once by getOSName; getOSName never returns "", so WMI is queried only
                    // on the first read.
                    strOS =  getOSName();
                }
                return strOS;
            }
        }

        /// <summary>
        /// A plain value type holding one culture reading. LCID and ID are four uppercase hex
        /// digits.
        /// </summary>
        private struct LANGUAGE_INFO
        {
            public string NAME;
            public string ID;
            public string CODE;
            public string DISPLAY;
            public string LCID;
        }
        
        /// <summary>
        /// Reads the UI culture of the calling thread and maps it to a three-letter code used in
        /// folder names. It then clamps the ID to a short allow-list, replacing anything else with
        /// "0009".
        /// </summary>
        private static LANGUAGE_INFO getUserLanguage()
        {
            LANGUAGE_INFO language = new LANGUAGE_INFO();
            // CurrentUICulture belongs to the calling thread. The answer cached is that of
            // whichever thread first reads LANGUAGE_USER_CODE or LANGUAGE_USER_ID.
            System.Globalization.CultureInfo oInfo = System.Globalization.CultureInfo.CurrentUICulture; 
            try
            {
                language.NAME = oInfo.EnglishName;
                // "X4" gives four uppercase hex digits, e.g. LCID 1042 (0x0412) becomes "0412".
                language.LCID = string.Format("{0:X4}", oInfo.LCID);
                // Masking keeps the primary language: 0x0412 & 0x03FF = 0x12, written "0012";
                // Spanish 0x0C0A gives "000A".
                language.ID = string.Format("{0:X4}", oInfo.LCID & 0x03FF);
                // Only Korean gets a display value of its own; every other language displays as
                // "ENG", even one with its own CODE.
                language.DISPLAY = (language.ID == "0012" ? "KOR" : "ENG");

                // This default stays in place for any primary language without a case below.
                language.CODE = "ENG";
                //Define language code system
                switch (oInfo.LCID & 0x03ff)
                {
                    case 0x01: //아랍 중동
                        language.CODE = "ARA";
                        break;
                    case 0x0d: //히브루어
                        language.CODE = "HEB";
                        break;
                    case 0x19: //러시아
                        language.CODE = "RUS";
                        break;                   
                    case 0x12: //한국
                        language.CODE = "KOR";
                        break;
                    case 0x09: //영어
                        language.CODE = "ENG";
                        break;
                    case 0x16: //포루투칼-우즈 베키스탄, 우루과이, 중앙아시아, 우리나라는 0x0816
                        //0416-Brazil
                        language.CODE = (oInfo.LCID == 0x0816 ? "PTG" : "BRZ");
                        // Portuguese keeps the full LCID as its ID. 0x0816 gives CODE "PTG" and ID
                        // "0816"; any other Portuguese LCID, such as 0x0416, gives "BRZ" with its
                        // own LCID as ID.
                        language.ID = language.LCID;
                        break;
                    case 0x0a: //스페인
                        language.CODE = "ESN";
                        break;
                    case 0x04: //중국어
                        // Chinese is split on the full LCID: 0x0804 gives "CHS", 0x0404 "CHT" and
                        // 0x0C04 "CHK". Singapore, Macau and any other Chinese LCID keep the "ENG"
                        // default.
                        switch (oInfo.LCID)
                        {
                            case 0x0804:  //Chinese (Simplified)_china
                                language.CODE = "CHS";
                                break;
                            case 0x0404:  //Chinese (Traditional)_Taiwan
                                language.CODE = "CHT";
                                break;
                            case 0x0c04:  //Chinese (Traditional)_HongKong S.A.R.
                                language.CODE = "CHK";
                                break;
                            case 0x1004:  //Singapore
                                break;
                            case 0x1404:  //Macau S.A.R.
                                break;
                        }

                        // As for Portuguese, ID becomes the full LCID, e.g. "0804"; the clamp at
                        // the end then replaces it with "0009".
                        language.ID = language.LCID;
                        break;
                    case 0x05: //체코
                        language.CODE = "CSY";
                        break;
                    case 0x08: //그리이스
                        language.CODE = "ELL";
                        break;
                    case 0x0e: //헝가리
                        language.CODE = "HUN";
                        break;
                    case 0x15: //폴데
                        language.CODE = "PLK";
                        break;
                    case 0x0c: //프랑스
                        language.CODE = "FRA";
                        break;
                    case 0x1f: //터키
                        language.CODE = "TRK";
                        break;
                    case 0x06: //덴마크
                        language.CODE = "DAN";
                        break;
                    case 0x0b: //핀란드
                        language.CODE = "FIN";
                        break;
                    case 0x07: //독일
                        language.CODE = "DEU";
                        break;
                    case 0x10: //이탈리아
                        language.CODE = "ITA";
                        break;
                    case 0x14: //노르웨이
                        language.CODE = "NOR";
                        break;
                    case 0x1d: //스웨덴
                        language.CODE = "SVE";
                        break;
                    // Example: Japanese 0x0411 masks to 0x11, has no case and gets CODE "ENG".
                    default:
                        language.CODE = "ENG";
                        break;
                }
            }
            catch (Exception ex)
            {
                // If reading the culture fails, a fixed English (United States) reading is used
                // instead. It still passes through the clamp below.
                language.NAME = "English";
                language.LCID = "0409";
                language.ID = "0009";
                language.DISPLAY = "ENG";
                language.CODE = "ENG";
            }

            //강제로 지원언어만 영어 영어로..
            if (language.ID != "0012" && language.ID != "0416" && language.ID != "000A" && language.ID != "000C" && language.ID != "0007")  // 0416은 포루투갈 - Brazil
            {
                // Only IDs "0012", "0416", "000A", "000C" and "0007" survive; all others,
                // including "0816" and every Chinese ID, become "0009" while CODE is left alone.
                // So fr-FR (0x040C) keeps ID "000C" and CODE "FRA", but zh-CN ends with ID "0009"
                // and CODE "CHS".
                language.ID = "0009";
            }
            //강제로 지원언어만 영어 영어로..
            return language;          
        }

        /// <summary>
        /// Applies the same mapping as getUserLanguage to the culture the OS was installed with,
        /// but without the final clamp. LANGUAGE_SYSTEM_ID can therefore be any four-digit value,
        /// such as "0011" or "0804".
        /// </summary>
        private static LANGUAGE_INFO getSystemLanguage()
        {
            LANGUAGE_INFO language = new LANGUAGE_INFO();
            // InstalledUICulture reflects the OS installation, not the thread or the user setting.
            System.Globalization.CultureInfo oInfo = System.Globalization.CultureInfo.InstalledUICulture; 
            try
            {
                language.NAME = oInfo.EnglishName;
                language.LCID = string.Format("{0:X4}", oInfo.LCID);
                language.ID = string.Format("{0:X4}", oInfo.LCID & 0x03FF);
                language.DISPLAY = (language.ID == "0012" ? "KOR" : "ENG");

                language.CODE = "ENG";
                //Define language code system
                switch (oInfo.LCID & 0x03ff)
                {
                    case 0x01: //아랍 중동
                        language.CODE = "ARA";
                        break;
                    case 0x0d: //히브루어
                        language.CODE = "HEB";
                        break;
                    case 0x19: //러시아
                        language.CODE = "RUS";
                        break;
                    case 0x12: //한국
                        language.CODE = "KOR";
                        break;
                    case 0x09: //영어
                        language.CODE = "ENG";
                        break;
                    case 0x16: //포루투칼-우즈 베키스탄, 우루과이, 중앙아시아, 우리나라는 0x0816
                        //0416-Brazil
                        language.CODE = (oInfo.LCID == 0x0816 ? "PTG" : "BRZ");
                        language.ID = language.LCID;
                        break;
                    case 0x0a: //스페인
                        language.CODE = "ESN";
                        break;
                    case 0x04: //중국어
                        switch (oInfo.LCID)
                        {
                            case 0x0804:  //Chinese (Simplified)_china
                                language.CODE = "CHS";
                                break;
                            case 0x0404:  //Chinese (Traditional)_Taiwan
                                language.CODE = "CHT";
                                break;
                            case 0x0c04:  //Chinese (Traditional)_HongKong S.A.R.
                                language.CODE = "CHK";
                                break;
                            case 0x1004:  //Singapore
                                break;
                            case 0x1404:  //Macau S.A.R.
                                break;
                        }

                        language.ID = language.LCID;
                        break;
                    case 0x05: //체코
                        language.CODE = "CSY";
                        break;
                    case 0x08: //그리이스
                        language.CODE = "ELL";
                        break;
                    case 0x0e: //헝가리
                        language.CODE = "HUN";
                        break;
                    case 0x15: //폴데
                        language.CODE = "PLK";
                        break;
                    case 0x0c: //프랑스
                        language.CODE = "FRA";
                        break;
                    case 0x1f: //터키
                        language.CODE = "TRK";
                        break;
                    case 0x06: //덴마크
                        language.CODE = "DAN";
                        break;
                    case 0x0b: //핀란드
                        language.CODE = "FIN";
                        break;
                    case 0x07: //독일
                        language.CODE = "DEU";
                        break;
                    case 0x10: //이탈리아
                        language.CODE = "ITA";
                        break;
                    case 0x14: //노르웨이
                        language.CODE = "NOR";
                        break;
                    case 0x1d: //스웨덴
                        language.CODE = "SVE";
                        break;
                    default:
                        language.CODE = "ENG";
                        break;
                }
            }
            catch (Exception ex)
            {
                language.NAME = "English";
                language.LCID = "0409";
                language.ID = "0009";
                language.DISPLAY = "ENG";
                language.CODE = "ENG";
            }
            return language;
        }

        /// <summary>
        /// Builds a compact OS tag from four parts joined with "-": the product family from
        /// getOSPlatform, the edition from the WMI SKU, the bitness and the service pack text. A
        /// platform name with no case keeps the starting value "XP".
        /// </summary>
        private static string getOSName()
        { 
            string os = "XP";
            string Version = "";
            string strGetProductname = "";
            string strBitMode = ""; //서버에 보낼 때 뒤에 "-32", "-64"를 붙임 (예 - 7-HOMP-32)

            os = "XP";
            // ServicePack is the text Environment reports for the installed service pack. The XP,
            // Vista, 7, 8 and 10 branches append it unchanged after "-SP" and write "-SP0" when it
            // is empty or "0".
            Version = Environment.OSVersion.ServicePack;
            PlatformID id = Environment.OSVersion.Platform;
            // Before Windows 8 the bitness is joined to the edition without a dash and is empty on
            // 32-bit: "XP-PRO64" or "XP-PRO".
            if (Environment.Is64BitOperatingSystem)
            {
                strBitMode = "64";
            }
            // getOSPlatform catches its own errors and returns "" in that case, which reaches the
            // default case and keeps "XP".
            strGetProductname = getOSPlatform();

            switch (strGetProductname)
            {
                case "Windows ME":
                    os = "ME";
                    break;
                case "Windows 98SE":
                    os = "98";
                    break;
                case "Windows 98":
                    os = "98";
                    break;
                case "Windows 2000":
                    // Windows ME, 98 and 2000 get a bare tag with no bitness or service pack part.
                    os = "2K";
                    break;
                case "Windows XP":
                case "Windows XP64":
                    // OSFullName comes from Microsoft.VisualBasic's Computer.Info. Only the Home
                    // edition names are checked, so every other XP edition is reported as "PRO".
                    string strGetOSName = new Computer().Info.OSFullName; //Get OS name ex) Windows XP Home Edition, Windows 7 Enterprise
                    // IndexOf(...) + 1 > 0 holds exactly when the text occurs, so this is a
                    // case-sensitive substring test.
                    if (strGetOSName.IndexOf("Windows XP Home Edition") + 1 > 0 || strGetOSName.IndexOf("Windows XP Home 64 Edition") + 1 > 0)
                    {
                        os = "XP-HOME" + strBitMode; //Home
                    }
                    else
                    {
                        os = "XP-PRO" + strBitMode; //Professional
                    }

                    //Add Service Pack Version
                    if (Version != "" && Version != "0")
                    {
                        // Example: 32-bit XP Professional with an empty service pack string gives
                        // "XP-PRO-SP0".
                        os = os + "-SP" + Version;
                    }
                    else
                    {
                        os = os + "-SP0"; //if OS Version is empty or zero set 0
                    }

                    break;
                case "Windows VS":
                    os = "VS";
                    // Vista uses the Windows 7 SKU table without entry 48 and without a caption
                    // fallback. An unlisted SKU adds no edition at all, giving e.g. "VS-SP0".
                    switch (getOSSKU())
                    {
                        // The numbers are WMI OperatingSystemSKU values from getOSSKU. Several
                        // share one edition tag: 6 and 16 both give "BUS", 2 and 5 both "HOMB".
                        case 6:
                        case 16:
                            os = os + "-BUS" + strBitMode; //Server is business
                            break;
                        case 4:
                            os = os + "-ENT" + strBitMode; //Server is Enterprise
                            break;
                        case 3:
                            os = os + "-HOMP" + strBitMode; //Server is Home Prem.
                            break;
                        case 1:
                            os = os + "-ULT" + strBitMode; //Server is Ultimate
                            break;
                        case 2:
                        case 5:
                            os = os + "-HOMB" + strBitMode; //Server is Home Basic
                            break;
                        case 11:
                            os = os + "-STA" + strBitMode; //Server is Starter
                            break;
                    }

                    //Add Service Pack Version
                    if (Version != "" && Version != "0")
                    {
                        os = os + "-SP" + Version;
                    }
                    else
                    {
                        os = os + "-SP0"; //if OS Version is empty or zero set 0
                    }

                    break;
                case "Windows 7":
                    os = "W7";
                    switch (getOSSKU())
                    {
                        case 6:
                        case 16:
                            os = os + "-BUS" + strBitMode; //Server is business
                            break;
                        case 4:
                            os = os + "-ENT" + strBitMode; //Server is Enterprise
                            break;
                        case 3:
                            os = os + "-HOMP" + strBitMode; //Server is Home Prem.
                            break;
                        case 1:
                            os = os + "-ULT" + strBitMode; //Server is Ultimate
                            break;
                        case 2:
                        case 5:
                            os = os + "-HOMB" + strBitMode; //Server is Home Basic
                            break;
                        case 11:
                            os = os + "-STA" + strBitMode; //Server is Starter
                            break;
                        case 48:
                            os = os + "-PRO" + strBitMode; //Professional
                            break;
                        default:
                            // For a Windows 7 SKU missing from the table, the edition is guessed
                            // from keywords in the WMI caption; if several objects come back, the
                            // last one's caption is used.
                            ManagementObjectSearcher searcher = new ManagementObjectSearcher("select * from win32_operatingsystem");
                            String result = "";
                            foreach (ManagementObject os1 in searcher.Get())
                            {
                                result = os1["caption"].ToString();
                            }

                            // The keywords are tried in this order and the first hit decides;
                            // "enter" matches "Enterprise". A caption with none of them adds no
                            // edition tag, giving "W7-SP0".
                            if (result.ToLowerInvariant().Contains("business"))
                            {
                                os = os + "-BUS" + strBitMode;
                            }
                            else if (result.ToLowerInvariant().Contains("enter"))
                            {
                                os = os + "-ENT" + strBitMode;
                            }
                            else if (result.ToLowerInvariant().Contains("home premium"))
                            {
                                os = os + "-HOMP" + strBitMode;
                            }
                            else if (result.ToLowerInvariant().Contains("ultimate"))
                            {
                                os = os + "-ULT" + strBitMode;
                            }
                            else if (result.ToLowerInvariant().Contains("home basic"))
                            {
                                os = os + "-HOMB" + strBitMode;
                            }
                            else if (result.ToLowerInvariant().Contains("starter"))
                            {
                                os = os + "-STA" + strBitMode;
                            }
                            break;
                    }

                    //Add Service Pack Version
                    if (Version != "" && Version != "0")
                    {
                        os = os + "-SP" + Version;
                    }
                    else
                    {
                        os = os + "-SP0"; //if OS Version is empty or zero set 0
                    }

                    break;
                case "Windows 8":
                case "Windows 8.1":
                    // Windows 8 and 8.1 share this branch and differ only in the prefix, "W8" or
                    // "W81".
                    if (strGetProductname == "Windows 8.1")
                    {
                        os = "W81";
                    }
                    else
                    {
                        os = "W8";
                    }

                    if (Environment.Is64BitOperatingSystem)
                    {
                        // From Windows 8 on, the bitness is a separate "-64" or "-32" part, so
                        // tags read "W81-PRO-64-SP0" rather than the Windows 7 form
                        // "W7-PRO64-SP0".
                        strBitMode = "-64";
                    }
                    else
                    {
                        strBitMode = "-32";
                    }

                    switch (getOSSKU())
                    {
                        case 6:
                        case 16:
                            os = os + "-BUS" + strBitMode; //Server is business
                            break;
                        case 4:
                            os = os + "-ENT" + strBitMode; //Server is Enterprise
                            break;
                        case 3:
                        // SKU 101 is labelled Core here and gets the same "HOMP" tag as SKU 3.
                        case 101: //Core SKU
                            os = os + "-HOMP" + strBitMode; //Server is Core
                            break;
                        case 1:
                            os = os + "-ULT" + strBitMode; //Server is Ultimate
                            break;
                        case 2:
                        case 5:
                            os = os + "-HOMB" + strBitMode; //Server is Home Basic
                            break;
                        case 11:
                            os = os + "-STA" + strBitMode; //Server is Starter
                            break;
                        case 48:
                            os = os + "-PRO" + strBitMode; //Pro
                            break;
                        case 74:
                            os = os + "-CPV" + strBitMode; //Phone
                            break;
                        default:
                            // Unlisted SKUs use the Windows 7 caption keywords plus "pro" and
                            // "pre", and fall back to "HOMP" when nothing matches.
                            ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("select * from win32_operatingsystem");
                            String result = "";
                            foreach (ManagementObject os1 in searcher.Get())
                            {
                                result = os1["caption"].ToString();
                            }

                            if (result.ToLowerInvariant().Contains("business"))
                            {
                                os = os + "-BUS" + strBitMode;
                            }
                            else if (result.ToLowerInvariant().Contains("enter"))
                            {
                                os = os + "-ENT" + strBitMode;
                            }
                            else if (result.ToLowerInvariant().Contains("home premium"))
                            {
                                os = os + "-HOMP" + strBitMode;
                            }
                            else if (result.ToLowerInvariant().Contains("ultimate"))
                            {
                                os = os + "-ULT" + strBitMode;
                            }
                            else if (result.ToLowerInvariant().Contains("home basic"))
                            {
                                os = os + "-HOMB" + strBitMode;
                            }
                            else if (result.ToLowerInvariant().Contains("pro"))
                            {
                                // "pro" is tested after "home premium", so a "Windows 8.1 Pro"
                                // caption gets "PRO" here. A caption with none of the keywords,
                                // such as one ending in "Home", gets the "HOMP" fallback.
                                os = os + "-PRO" + strBitMode;
                            }
                            else if (result.ToLowerInvariant().Contains("pre"))
                            {
                                os = os + "-PRE" + strBitMode;
                            }
                            else if (result.ToLowerInvariant().Contains("starter"))
                            {
                                os = os + "-STA" + strBitMode;
                            }
                            else
                            {
                                os = os + "-HOMP" + strBitMode;//set HomePrem.
                            }
                            break;
                    }

                    //Add Service Pack Version
                    if (Version != "" && Version != "0")
                    {
                        os = os + "-SP" + Version;
                    }
                    else
                    {
                        os = os + "-SP0"; //if OS Version is empty or zero set 0
                    }
                    break;
                case "Windows 10":
                    // Windows 10, meaning any version with major number 10, repeats the Windows 8
                    // logic with the prefix "W10".
                    os = "W10";

                    if (Environment.Is64BitOperatingSystem)
                    {
                        strBitMode = "-64";
                    }
                    else
                    {
                        strBitMode = "-32";
                    }

                    switch (getOSSKU())
                    {
                        case 6:
                        case 16:
                            os = os + "-BUS" + strBitMode; //Server is business
                            break;
                        case 4:
                            os = os + "-ENT" + strBitMode; //Server is Enterprise
                            break;
                        case 3:
                        case 101: //Core SKU
                            os = os + "-HOMP" + strBitMode; //Server is Core
                            break;
                        case 1:
                            os = os + "-ULT" + strBitMode; //Server is Ultimate
                            break;
                        case 2:
                        case 5:
                            os = os + "-HOMB" + strBitMode; //Server is Home Basic
                            break;
                        case 11:
                            os = os + "-STA" + strBitMode; //Server is Starter
                            break;
                        case 48:
                            os = os + "-PRO" + strBitMode; //Pro
                            break;
                        case 74:
                            os = os + "-CPV" + strBitMode; //Phone
                            break;
                        default:
                            ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("select * from win32_operatingsystem");
                            String result = "";
                            foreach (ManagementObject os1 in searcher.Get())
                            {
                                result = os1["caption"].ToString();
                            }

                            if (result.ToLowerInvariant().Contains("business"))
                            {
                                os = os + "-BUS" + strBitMode;
                            }
                            else if (result.ToLowerInvariant().Contains("enter"))
                            {
                                os = os + "-ENT" + strBitMode;
                            }
                            else if (result.ToLowerInvariant().Contains("home premium"))
                            {
                                os = os + "-HOMP" + strBitMode;
                            }
                            else if (result.ToLowerInvariant().Contains("ultimate"))
                            {
                                os = os + "-ULT" + strBitMode;
                            }
                            else if (result.ToLowerInvariant().Contains("home basic"))
                            {
                                os = os + "-HOMB" + strBitMode;
                            }
                            else if (result.ToLowerInvariant().Contains("pro"))
                            {
                                os = os + "-PRO" + strBitMode;
                            }
                            else if (result.ToLowerInvariant().Contains("pre"))
                            {
                                os = os + "-PRE" + strBitMode;
                            }
                            else if (result.ToLowerInvariant().Contains("starter"))
                            {
                                os = os + "-STA" + strBitMode;
                            }
                            else
                            {
                                os = os + "-HOMP" + strBitMode;//set HomePrem.
                            }
                            break;
                    }

                    //Add Service Pack Version
                    if (Version != "" && Version != "0")
                    {
                        os = os + "-SP" + Version;
                    }
                    else
                    {
                        os = os + "-SP0"; //if OS Version is empty or zero set 0
                    }
                    break;
                // Platform names with no case, such as "Windows 95" or the "" returned after an
                // error, leave the tag as "XP".
                default:

                    break;
            }
            return os;
        }

        /// <summary>
        /// Returns WMI's OperatingSystemSKU as an integer; if the query yields several objects, the
        /// last one wins.
        /// </summary>
        public static int getOSSKU()
        {
            ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("select * from win32_operatingsystem");
            int skutype = 0;
            string osname = "";

            foreach (ManagementObject os in searcher.Get())
            {
                osname = os["operatingsystemsku"].ToString();
            }

            // Nothing here catches exceptions. If the query yields no object, osname stays "" and
            // int.Parse throws FormatException, which reaches getOSName and the OS getter.
            skutype = int.Parse(osname);

            return skutype;
        }

        /// <summary>
        /// Maps the OS version numbers to the product family name used by getOSName, taking the
        /// version from WMI when possible and from Environment.OSVersion otherwise.
        /// </summary>
        public static string getOSPlatform()
        {
            //Get OS Name information
            string os = ""; //return Windows OS name(Windows XP)
            string strVersion = ""; 
            int intMajorVersion; //Major version of OS 
            int intMinorVersion;  //Minor version of OS           
            Version ver;

            OperatingSystem osv = Environment.OSVersion;

            //Win7 patch - Using wmic get windows version. 
            try
            {             
                // The WMI Version string takes precedence. Environment.OSVersion is the fallback
                // when WMI fails or reports an empty value.
                ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");
                foreach (ManagementObject queryObj in searcher.Get())
                {
                    strVersion = queryObj["Version"].ToString();
                    // Only the first returned object is read.
                    break;
                }

                if (strVersion.Trim() != "")
                {
                    // Version parses dotted text: "6.1.7601" gives Major 6 and Minor 1, which the
                    // switch below turns into "Windows 7".
                    ver = new Version(strVersion);
                }
                else
                {
                    ver = osv.Version;
                }
            }
            catch(Exception ex)
            {
                ver = osv.Version;            
            }

            try
            {
                intMajorVersion = ver.Major;
                intMinorVersion = ver.Minor;
                // The platform still comes from Environment.OSVersion; only the major and minor
                // numbers may come from WMI. Values 2, 1 and 0 are Win32NT, Win32Windows and
                // Win32S, and any other value leaves "".
                switch ((short)osv.Platform)
                {
                    case 0: //Win32s
                        os = "Windows " + intMajorVersion.ToString() + "." + intMinorVersion.ToString();  //return main OS version number + sub version number                    
                        break;
                    case 1: //Win32Windows
                        // On the 9x line, minor 10 is "Windows 98" and 90 is "Windows ME"; any
                        // other minor, such as 0, is treated as "Windows 95".
                        if (intMinorVersion == 10)
                        {
                            os = "Windows 98";
                        }
                        else if (intMinorVersion == 90)
                        {
                            os = "Windows ME";
                        }
                        else
                        {
                            os = "Windows 95";
                        }
                        break;
                    case 2: //WIN32NT
                        switch (intMajorVersion)
                        {
                            // NT 5.0 is "Windows 2000", 5.1 is "Windows XP", and 5.2 or higher is
                            // "Windows XP64", which getOSName handles like "Windows XP".
                            case 5:
                                if (intMinorVersion == 0)
                                {
                                    os = "Windows 2000";
                                }
                                else if (intMinorVersion == 1)
                                {
                                    os = "Windows XP";
                                }
                                else if (intMinorVersion >= 2)
                                {
                                    os = "Windows XP64";
                                }
                                break;
                            case 6:
                                // Minor 0 keeps "Windows VS"; 6.3 and anything above it becomes
                                // "Windows 8.1".
                                os = "Windows VS";
                                if (intMinorVersion == 0)
                                {
                                    os = "Windows VS";
                                }
                                else if (intMinorVersion == 1)
                                {
                                    os = "Windows 7";
                                }
                                else if (intMinorVersion == 2)
                                {
                                    os = "Windows 8";
                                }
                                else if (intMinorVersion >= 3)
                                {
                                    os = "Windows 8.1";
                                }
                                break;
                            case 10:
                                // Every 10.x version maps to "Windows 10" whatever its minor
                                // number or build; Windows 11 also reports major 10 and lands
                                // here.
                                os = "Windows 10";
                                if (intMinorVersion == 0)
                                {
                                    os = "Windows 10";
                                }
                                break;
                        }
                        // An NT major number without a case leaves os as "".
                        break;

                }
            }
            catch(Exception ex)
            {
                // Any error yields "", which getOSName treats like an unknown platform.
                os = "";
            }

            return os;
        }

        #endregion


        #region define server

        /// <summary>
        /// Backing fields for the server properties.
        /// </summary>
        private static string strServer_Name = string.Empty;
        private static string strSERVER_SITE = string.Empty;
        private static string strSERVER_URL = string.Empty;
        private static string strSERVER_CONNECT_CHECK = string.Empty;

        public static string SERVER_NAME  //Server URL: LIU
        {
            get
            {
                if (strServer_Name == string.Empty)
                {
                    // No server name is cached yet, so getProjectName runs: while matching
                    // Model.xml it assigns SERVER_NAME through the setter. Its return value is
                    // stored as the project name, so COMPUTER_PROJECTNAME can reuse it. Model.xml
                    // is read without a guard, so a missing or malformed file raises here.
                    strCOMPUTER_PROJECTNAME = getProjectName();
                    if (strServer_Name == string.Empty)  //존재하지 않을경우
                    {
                        // Branches of getProjectName that return without assigning SERVER_NAME end
                        // up here with "liu".
                        strServer_Name = "liu";  //존재하지 않는 Model 은 liu서버로...
                    }
                }
                return strServer_Name;
            }
            set
            {
                if (value != "")
                {
                    // Stored in lower case, so tests such as SERVER_SITE's comparison with "liu2"
                    // match whatever case Model.xml uses. An empty value, e.g. from a LIST without
                    // a SERVER attribute, becomes "liu".
                    strServer_Name = value.ToLower();
                }
                else
                {
                    
                    strServer_Name = "liu";  //존재하지 않을경우 liu.
                }
            }
        }

        public static string SERVER_SITE  //Server URL: LIU
        {
            get
            {
                if (strSERVER_URL == string.Empty)
                {
                    string strSite = string.Empty;
                    string strValue = string.Empty;
                    string strPath;

                    // "liu2" selects INFO\server.dat and every other server name
                    // INFO\server_new.dat. Reading SERVER_NAME here can trigger the full Model.xml
                    // matching.
                    if (SERVER_NAME == "liu2")
                    {
                        strPath = PATH_INSTALL + "\\INFO\\server.dat"; //KR 경우는 server.dat : 기존정책 유지
                    }
                    else
                    {
                        strPath = PATH_INSTALL + "\\INFO\\server_new.dat"; //Not KR 경우는 server_new.dat
                    }

                    if (System.IO.File.Exists(strPath))
                    {
                        try
                        {
                            // The file holds one encrypted string; surrounding whitespace and line
                            // breaks are trimmed before decrypting.
                            strValue = System.IO.File.ReadAllText(strPath).Trim();

                            LibCommonFnc.clsEncrypt csStr = new LibCommonFnc.clsEncrypt();
                            // Decrypted with ENCRYPT_KEY through LibCommonFnc.clsEncrypt. Any
                            // exception while reading or decrypting switches to a fixed address
                            // for the chosen server.
                            strSite = csStr.DecryptString(ENCRYPT_KEY, strValue);
                        }
                        catch (Exception e)
                        {
                            if (SERVER_NAME == "liu2")
                            {
                                strSite = "http://update-secondary.example"; //LIU 2
                            }
                            else
                            {
                                strSite = "http://update-primary.example"; //LIU                                 
                            }
                        }
                    }

                    // When the file does not exist, neither branch runs and the site is "".
                    // SERVER_URL and SERVER_CONNECT_CHECK then start with "/", with no host before
                    // it.
                    strSERVER_SITE = strSite;
                }
                return strSERVER_SITE;
            }
        }

        public static string SERVER_URL  //Server URL: LIU
        {
            get
            {
                if (strSERVER_URL == string.Empty)
                {
                    // Built from SERVER_SITE by appending a fixed update path. It is cached after
                    // the first read, so later changes to SERVER_NAME do not alter it.
                    strSERVER_URL = SERVER_SITE + "/QuaneTix/Update";
                }
                return strSERVER_URL;
            }
        }

        public static string SERVER_CONNECT_CHECK  //Server URL: LIU
        {
            get
            {
                if (strSERVER_CONNECT_CHECK == string.Empty)
                {               
                    // The connectivity check file path follows the same pattern.
                    strSERVER_CONNECT_CHECK = SERVER_SITE + "/QuaneTix/check.dat";
                }
                return strSERVER_CONNECT_CHECK;
            }
        }

        /// <summary>
        /// Backing field for SERVER_CONNECTING, whose accessors get and set it with no further
        /// logic; it starts false.
        /// </summary>
        private static bool bServerConnecting = false; // CPSDK(new LIU) Server Connection value 
        public static bool SERVER_CONNECTING // CPSDK(new LIU) Server Connection value 
        {
            get { return bServerConnecting; }
            set { bServerConnecting = value; }
        }
        #endregion

        #region define computer

        private static string strCOMPUTER_TYPE = string.Empty;
        private static string strCOMPUTER_MODEL = string.Empty;
        private static string strCOMPUTER_PROJECTNAME = string.Empty;
        private static string strCOMPUTER_SSID = string.Empty;
        private static string strCOMPUTER_MANUFACTURER = string.Empty;

        /// <summary>
        /// Set as a side effect of COMPUTER_TYPE through isAIO, so it carries an answer only after
        /// COMPUTER_TYPE has been read; until then it stays false.
        /// </summary>
        public static bool AIO_SYSTEM = false;

        /// <summary>
        /// Resolves to "D", "N" or "T" when it returns.
        /// </summary>
        public static string COMPUTER_TYPE  //Computer type.  D |N | T , default is D
        {
            get
            {
                if (strCOMPUTER_TYPE == string.Empty)
                {
                    //All Versions of code In Windows Management Instrumentation Model   
                    //정보없음(0)|Unknown (0)
                    //데스크탑(1)|Desktop (1)
                    //모바일(2)|Mobile (2)
                    //워크스테이션(3)|Workstation (3)
                    //엔터프라이즈(4)|Enterprise Server (4)
                    //SOHO(5)|SOHO Server (5)
                    //어플라이언스(6)|Appliance PC (6)
                    //성능서버(7)|Performance Server (7)
                    //최대구성(8)|Maximum (8)

                    //구분자.(1) Desktop (2) Mobile (3)Workstation (T)Tablet Model

                    try
                    {
                        // The first attempt uses WMI's PCSystemType. Any exception in this block
                        // is swallowed, including one from isAIO or IsAllModel reading Model.xml.
                        // If that happens before a type is assigned, the registry fallback below
                        // runs; if "D" was already assigned, "D" is kept.
                        ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_ComputerSystem");
                        foreach (ManagementObject queryObj in searcher.Get())
                        {
                            //Please see any type PCSystemInfoKind Attribute
                            //PCSystemInfoKind 0 = Personal Computer = Desktop
                            //PCSystemInfoKind 1 = Growable Desktop
                            //PCSystemInfoKind 2 = Toby Computer = Microtower
                            //PCSystemInfoKind 3 = Mobile = Laptop
                            //PCSystemInfoKind 4 = Workstation
                            //PCSystemInfoKind 5 = Small Office home Office Server = Tablet
                            //PCSystemInfoKind 6 = Appliance PC = Notebook ..?
                            //PCSystemInfoKind 7 = Performance Server
                            //PCSystemInfoKind 8 = Maximum >=
                            string strSysType = queryObj["PCSystemType"].ToString();
                            // PCSystemType "1" is Desktop in WMI; for such a machine, only
                            // Model.xml decides whether it is reported as an all-in-one "N".
                            if (strSysType == "1") //Desktop or AIO
                            {
                                AIO_SYSTEM = isAIO();
                                if (AIO_SYSTEM)
                                {
                                    strCOMPUTER_TYPE = "N";
                                }
                                else
                                {
                                    strCOMPUTER_TYPE = "D";
                                    // IsAllModel is true whenever Model.xml has any NT list whose
                                    // SSID contains "ALL", whatever this machine is. With such an
                                    // entry, every desktop is reported as "N".
                                    if (IsAllModel())
                                    {
                                        strCOMPUTER_TYPE = "N";
                                    }
                                }
                            }
                            else  //System.Windows.SystemParameters.IsTabletPC  프로젝터에 HDMI 케이블로 쏠때 IsTabletPC가 true로 나옴. 아래와 같이 수정.
                            {
                                // Every non-desktop PCSystemType, such as mobile, workstation or
                                // unknown 0, becomes "T" or "N" depending only on IsTabletPC.
                                if (System.Windows.SystemParameters.IsTabletPC)
                                {
                                    strCOMPUTER_TYPE = "T";  //Tablet
                                }
                                else
                                {
                                    strCOMPUTER_TYPE = "N";  //No Tablet
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                    // This fallback runs when WMI failed or gave nothing; here the ACPI battery
                    // scan decides between notebook and desktop.
                    if (string.IsNullOrWhiteSpace(strCOMPUTER_TYPE)) //if can't get type 
                    {
                        //as possible define type by LCD, Key board Legacy
                        if (isNotebook())
                        {
                            // A battery device with tablet support gives "T"; a battery alone
                            // gives "N".
                            if (System.Windows.SystemParameters.IsTabletPC)
                            {
                                strCOMPUTER_TYPE = "T";  //Tablet
                            }
                            else
                            {
                                strCOMPUTER_TYPE = "N";  //No Tablet
                            }
                        }
                        else
                        {
                            /***********************PC군 모델 중 AOI 모델은 노트북와 Desktop 이 동시에 제공되고 있음. 아래와 같이 수정 함***********/
                            AIO_SYSTEM = isAIO();
                            // Here isAIO's answer is only stored in AIO_SYSTEM. The type depends
                            // on isNotebookWithoutBattery, which is true when Model.xml lists this
                            // SSID or model in its NT section.
                            if (isNotebookWithoutBattery())
                            {
                                strCOMPUTER_TYPE = "N";  //Computer Model information XML(Model.xml)이 Outdate되었을 경우 Desktop으로 인식할 수 있음 해당 탭화면을 다할수 있도록 타입을 N으로 돌림
                            }
                            else
                            {
                                // Otherwise the type is "D", upgraded to "N" by the same
                                // IsAllModel rule as above. These calls sit outside any try, so a
                                // Model.xml read error escapes from the getter.
                                strCOMPUTER_TYPE = "D";
                                if (IsAllModel())
                                {
                                    strCOMPUTER_TYPE = "N";
                                }
                            }
                            /**********************************PC군 모델 중 AOI 모델은 노트북와 Desktop 이 동시에 제공되고 있음. 아래와 같이 수정 함***********/
                        }
                    }
                }
                return strCOMPUTER_TYPE;
            }
        }

        public static string COMPUTER_MODEL  //Computer Model
        {
            get
            {
                if (strCOMPUTER_MODEL == string.Empty)
                {
                    try
                    {
                        // If WMI returned several instances, the last model would win. Errors
                        // leave "", so the query is retried on the next read.
                        ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_ComputerSystem");
                        foreach (ManagementObject queryObj in searcher.Get())
                        {
                            strCOMPUTER_MODEL = queryObj["model"].ToString();
                        }
                    }
                    catch (Exception ex)
                    {

                    }

                }
                return strCOMPUTER_MODEL;
            }
        }

        public static string COMPUTER_PROJECTNAME  //Computer Project Name : 32-Length ProjectName
        {
            get
            {
                if (strCOMPUTER_PROJECTNAME == string.Empty)
                {
                    // Runs the full Model.xml match once; the SERVER_NAME getter may already have
                    // filled this cache.
                    strCOMPUTER_PROJECTNAME = getProjectName();
                }
                return strCOMPUTER_PROJECTNAME;
            }
        }

        public static string COMPUTER_SSID  //SubSystem Identifier
        {
            get
            {
                if (strCOMPUTER_SSID == string.Empty)
                {
                    try
                    {

                        string strRegInfo = string.Empty;
                        string[] arrKey;
                        string[] arrKey2;
                        string strKey;
                        string strValue;

                        RegistryKey reg;
                        RegistryKey regReadBase = null;
                        RegistryKey regRead = null;

                        // Looks for a PCI device whose hardware key has "1854" in the last four
                        // places of its SUBSYS field, and returns the 8-character SUBSYS value.
                        strRegInfo = @"SYSTEM\CurrentControlSet\Enum\PCI";
                        if (Environment.Is64BitOperatingSystem)
                        {
                            regReadBase = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, RegistryView.Registry64); 
                        }
                        else
                        {
                            regReadBase = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, RegistryView.Registry32); 
                        }                        

                        regRead = regReadBase.OpenSubKey(strRegInfo, false);
                        // A missing PCI key makes regRead null, so this call throws. The catch at
                        // the end then leaves the SSID empty for this read, and the search is
                        // repeated on the next read.
                        arrKey = regRead.GetSubKeyNames();
                                                                   
                        foreach (string tempKey in arrKey)
                        {
                            // Contains("1854") is a cheap pre-filter that matches anywhere in the
                            // key name; the exact position is checked further down.
                            if (tempKey.Contains("1854"))
                            {
                                reg = regRead.OpenSubKey(tempKey);
                                arrKey2 = reg.GetSubKeyNames(); 

                                foreach (string Key2 in arrKey2)
                                {
                                    if (reg.OpenSubKey(Key2).GetValue("DeviceDesc") != null)
                                    {
                                        // The instance key is reopened for each value read.
                                        // DeviceDesc is upper-cased, so "Processor" and
                                        // "PROCESSOR" match alike.
                                        strValue = reg.OpenSubKey(Key2).GetValue("DeviceDesc").ToString().ToUpperInvariant();

                                        if (strValue.Contains("CPU") || strValue.Contains("PROCESSOR"))
                                        {
                                            // Substring(29, 4) needs at least 33 characters. In
                                            // the standard name
                                            // "VEN_xxxx&DEV_xxxx&SUBSYS_ssssssss&REV_xx", index 25
                                            // starts the 8-character SUBSYS value and index 29 its
                                            // last four characters.
                                            if (tempKey.Length > 33)  //tempKey 길이가 40자리 하위는 수행하지 않도록 함...Windows XP Pro32 에러 발생해서...
                                            {
                                                if (tempKey.Substring(29, 4) == "1854")
                                                {
                                                    // Example:
                                                    // "VEN_AAAA&DEV_BBBB&SUBSYS_12341854&REV_01" gives
                                                    // "12341854".
                                                    strCOMPUTER_SSID = tempKey.Substring(25, 8);
                                                    // This break leaves only the loop over instance
                                                    // keys; the outer loop keeps scanning device keys.
                                                    // If several keys match, the last one in enumeration
                                                    // order sets the value.
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // This second pass runs only if the processor pass found nothing. It
                        // applies the same key test but accepts instances whose Class contains
                        // "SYSTEM".
                        if (strCOMPUTER_SSID == string.Empty)
                        {
                            foreach (string tempKey in arrKey)
                            {
                                if (tempKey.Contains("1854"))
                                {
                                    reg = regRead.OpenSubKey(tempKey);
                                    arrKey2 = reg.GetSubKeyNames();

                                    foreach (string Key2 in arrKey2)
                                    {
                                        if (reg.OpenSubKey(Key2).GetValue("Class") != null)
                                        {
                                            strValue = reg.OpenSubKey(Key2).GetValue("Class").ToString().ToUpperInvariant();
                                            if (strValue.Contains("SYSTEM"))  //for DT5000KDF0-24025
                                            {
                                                if (tempKey.Length > 33)  //tempKey 길이가 40자리 하위는 수행하지 않도록 함...Windows XP Pro32 에러 발생해서...
                                                {
                                                    if (tempKey.Substring(29, 4) == "1854")
                                                    {
                                                        strCOMPUTER_SSID = tempKey.Substring(25, 8);
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The last pass ignores the device class and takes the first key name with
                        // "1854" in the SUBSYS position; here the break ends the search.
                        if (strCOMPUTER_SSID == string.Empty) //for DT5000KDF0-24025
                        {
                            foreach (string tempKey in arrKey)
                            {
                                if (tempKey.Contains("1854"))
                                {
                                    if (tempKey.Length > 33)    //Windows XP Pro32 에러 발생해서.
                                    {
                                        //tempKey 길이가 40자리 하위는 수행하지 않도록 함...
                                        if (tempKey.Substring(29, 4) == "1854")
                                        {
                                            strCOMPUTER_SSID = tempKey.Substring(25, 8);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (System.Exception sEx)
                    { 
                    
                    }
                }
                return strCOMPUTER_SSID;
            }
        }

        public static string COMPUTER_MANUFACTURER  //Computer Manufacturer : Lenovo | System manufacturer
        {
            get
            {
                if (strCOMPUTER_MANUFACTURER == string.Empty)
                {
                    try
                    {
                        // As with the model: the last WMI instance wins, and errors leave "" to be
                        // retried on the next read.
                        ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_ComputerSystem");
                        foreach (ManagementObject queryObj in searcher.Get())
                        {
                            strCOMPUTER_MANUFACTURER = queryObj["Manufacturer"].ToString();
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
        /// Chooses this machine's project name from Model.xml and sets SERVER_NAME from the SERVER
        /// attribute of the matching entry. Notebooks and tablets ("N"/"T") are matched in the NT
        /// section by SSID and model patterns; desktops ("D") are matched in the DT section by a
        /// code cut from the model name. Without a match it returns "ETC_NOTE" or "ETC_DESK".
        /// </summary>
        private static string getProjectName()
        {
            string DecryptKey;
            string strMODEL;
            string strTYPE;
            string strSSID;
            string strPathModel;
            string strServerNameValue = "";
            string strProtectModel;
            XElement xmlDoc;
            FileStream fs;

            DecryptKey = ENCRYPT_KEY;
            // Reading COMPUTER_TYPE here can itself open Model.xml several times, through isAIO,
            // IsAllModel and isNotebookWithoutBattery, before this method opens it.
            strMODEL = COMPUTER_MODEL;           
            strTYPE = COMPUTER_TYPE;
         
            strSSID = COMPUTER_SSID;

            strPathModel = FILE_MODEL;

            // The file is parsed as plain XML with no handling for a missing or unreadable file,
            // so such errors reach the caller.
            fs = File.OpenRead(strPathModel); //decrypted file with code***


            xmlDoc = XElement.Load(fs);
            fs.Close();

            if (strTYPE.ToUpperInvariant() == "N" || strTYPE.ToUpperInvariant() == "T")
            {
                // An NT LIST whose SSID attribute contains "ALL" beats every SSID or model match:
                // the first such LIST's NAME is returned for every notebook or tablet.
                var list = from item in xmlDoc.Descendants("NT").Descendants("LIST")
                           where item.Attribute("SSID").Value.Contains("ALL")
                           select item;

                if (list.Count() >= 1)
                {
                    foreach (XElement node in list)
                    {
                        if (node.Attribute("SERVER") != null)  //each product category apply the  LIU server
                        {
                            strServerNameValue = node.Attribute("SERVER").Value;
                        }
                        // This is called even when the LIST has no SERVER attribute; the setter
                        // then turns the empty string into "liu".
                        SERVER_NAME = strServerNameValue;      //setting  global LIU server
                        strProtectModel = node.Attribute("NAME").Value;
                        return strProtectModel;
                    }
                }

                if (strSSID != string.Empty)  //not ALL model
                {
                    // Contains is a substring test on the whole attribute, so "AAAA1854,BBBB1854"
                    // matches either value. Only the first matching LIST is used, because every
                    // path in the loop below returns.
                    var list1 = from item in xmlDoc.Descendants("NT").Descendants("LIST")
                                where item.Attribute("SSID").Value.Contains(strSSID)
                                select item;

                    if (list1.Count() >= 1)
                    {
                        foreach (XElement node in list1)
                        {
                            if (node.Attribute("SERVER") != null)  //each product category apply the  LIU server
                            {
                                strServerNameValue = node.Attribute("SERVER").Value;
                            }
                            // SUBCHECK "1" means the LIST is refined by model patterns; any other
                            // value returns the LIST's NAME directly.
                            if (node.Attribute("SUBCHECK").Value == "1")
                            {
                                // The APPLYMODEL elements come from all matching LISTs, not only
                                // the current one, while SERVER still comes from the first LIST.
                                var itemApplyModel = from item2 in list1.Descendants("APPLYMODEL")
                                             select item2;

                                foreach (XElement node2 in itemApplyModel)
                                {
                                    // IsModelEmpty tests the comma-separated patterns in the
                                    // element text against the full model string.
                                    if (IsModelEmpty(node2.Value, strMODEL))
                                    {
                                        SERVER_NAME = strServerNameValue;  //setting  global LIU server
                                        if (node2.Attribute("MS_SPECI") != null)  //MS 스토어 모델인 경우
                                        {
                                            if (node2.Attribute("MS_SPECI").Value == "1") // '1'이면 MS스토어 모델
                                            {
                                                // With MS_SPECI "1" and IsMsModel true, the
                                                // MSSTORE_MODEL attribute is returned; otherwise the
                                                // ordinary SUBNAME is.
                                                if (IsMsModel())
                                                {
                                                    strProtectModel = node2.Attribute("MSSTORE_MODEL").Value;
                                                    return strProtectModel;
                                                }
                                            }
                                        }
                                        strProtectModel = node2.Attribute("SUBNAME").Value;
                                        return strProtectModel;
                                    }
                                }

                                // No pattern matched, so the LIST's own NAME is returned.
                                SERVER_NAME = strServerNameValue;      //setting  global LIU server
                                strProtectModel = node.Attribute("NAME").Value;
                                return strProtectModel;  //return
                                
                            }
                            else
                            {
                                SERVER_NAME = strServerNameValue;      //setting  global LIU server
                                strProtectModel = node.Attribute("NAME").Value;
                                return strProtectModel;
                            }
                        }
                    }
                    else //not found SSID
                    {
                        // The SSID is not listed anywhere, so every NT APPLYMODEL is searched by
                        // model pattern. SERVER comes from the parent LIST; if that LIST has none,
                        // SERVER_NAME is left as it was.
                        var itemApplyModel = from item in xmlDoc.Descendants("NT").Descendants("LIST").Descendants("APPLYMODEL")
                                             select item;

                        foreach (XElement node in itemApplyModel)
                        {
                            if (IsModelEmpty(node.Value, strMODEL))
                            {
                                if (node.Parent.Attribute("SERVER") != null)
                                {
                                    SERVER_NAME = node.Parent.Attribute("SERVER").Value;  //setting  global LIU server
                                }
                                strProtectModel = node.Attribute("SUBNAME").Value;
                                return strProtectModel;
                            }
                        }
                    }
                }
                else
                {
                    // Without an SSID, this model-pattern search is the only route; an empty model
                    // skips it and ends at "ETC_NOTE".
                    if (strMODEL != string.Empty)
                    {
                        var itemApplyModel = from item in xmlDoc.Descendants("NT").Descendants("LIST").Descendants("APPLYMODEL")
                                             select item;

                        foreach (var item in itemApplyModel)
                        {
                            XElement node = item;
                            if (IsModelEmpty(node.Value, strMODEL))
                            {
                                if (node.Parent.Attribute("SERVER") != null)
                                {
                                    SERVER_NAME = node.Parent.Attribute("SERVER").Value;  //setting  global LIU server
                                }
                                strProtectModel = node.Attribute("SUBNAME").Value;
                                return strProtectModel;
                            }
                        }                     
                    }                
                }

                strProtectModel = "ETC_NOTE";
                return strProtectModel;
            }
            else
            {
                // Types other than N, T or D, such as "", go straight to "ETC_DESK".
                if (strTYPE.ToUpperInvariant() == "D")
                {
                    // Model names beginning with "*" skip the code extraction and are matched only
                    // against the DT APPLYMODEL patterns below.
                    if (strMODEL.StartsWith("*") == false) // SAMPLE MODEL = * for not used protection model
                    {
                        int nPos = 0;
                        int nTemp = 0;

                        // nPos is the index where the code starts: 4 for names starting with "DV";
                        // otherwise the first non-digit after a leading digit run, or 1 when the
                        // second character is not a digit.
                        if (strMODEL.StartsWith("DV")) //PC
                        {
                            nPos = 4;
                        }
                        else
                        {
                            // This reads the second character, so a model shorter than two
                            // characters makes Substring throw, and nothing in this method catches
                            // it.
                            if (Int32.TryParse(strMODEL.Substring(1, 1), out nTemp))
                            {

                                // Example: "D500KB" has a digit at index 1, and the scan stops at
                                // 'K', index 4, so nPos = 4. If every character from index 1 on is
                                // a digit, the loop never breaks and nPos stays 0.
                                for (int index = 1; index < strMODEL.Length; index++)
                                {
                                    if (Int32.TryParse(strMODEL.Substring(index, 1), out nTemp) == false) 
                                    {
                                        nPos = index;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                nPos = 1;
                            }
                        }

                        // Two characters from nPos must exist before a two-character code can be
                        // tried.
                        if (nPos + 2 <= strMODEL.Length)
                        {

                            // Each DT TWOLENGTHMODEL element lists comma-separated two-character
                            // codes. An exact, case-sensitive match returns the code and applies
                            // that element's SERVER.
                            var list = from item in xmlDoc.Descendants("DT").Descendants("TWOLENGTHMODEL")
                                       select item;

                            // For "D500KB" this is "KB"; for "DM7A", where the second character is
                            // not a digit, it is "M7".
                            string strTemp2 = strMODEL.Substring(nPos,2);

                            foreach (XElement node in list)
                            {
                                string [] tempData = node.Value.Split(',');
                                foreach (var tempInfo in tempData)
                                {
                                    if (strTemp2 == tempInfo)
                                    {
                                        if (node.Attribute("SERVER") != null)
                                        {
                                            SERVER_NAME = node.Attribute("SERVER").Value;
                                        }

                                        strProtectModel = tempInfo;
                                        return strProtectModel;
                                    }
                                }
                            }
                        }

                        // No two-character code matched, so the single character at nPos is the
                        // project name, e.g. "K" for "D500KB".
                        strProtectModel = strMODEL.Substring(nPos, 1);
                        return strProtectModel;
                    }


                    // For "*" models only. Unlike the NT section, SERVER is read from the
                    // APPLYMODEL element itself.
                    var itemApplyModel = from item in xmlDoc.Descendants("DT").Descendants("APPLYMODEL")
                                         select item;

                    foreach (XElement node in itemApplyModel)
                    {                    
                        if (IsModelEmpty(node.Value, strMODEL))
                        {
                            if (node.Attribute("SERVER") != null)
                            {
                                SERVER_NAME = node.Attribute("SERVER").Value;  //setting  global LIU server
                            }
                            strProtectModel = node.Attribute("SUBNAME").Value;
                            return strProtectModel;
                        }
                    }
                }

                // Also reached by "*" models that no DT pattern matched.
                strProtectModel = "ETC_DESK";
                return strProtectModel;
            }
        }

        /// <summary>
        /// True only if the model name's second dash-separated part starts with "A" and the Windows
        /// Signature key has an integer ImageType of 1. Every other case, including errors, gives
        /// false.
        /// </summary>
        private static bool IsMsModel()   //MS스토어용 PC모델 인지 체크
        {
            bool result = false;

            // "ABC-A123" splits into "ABC" and "A123", so the registry is consulted; "ABC" alone
            // or "ABC-B1" returns false without touching it.
            string[] arrModelName = COMPUTER_MODEL.Split('-');
            string strKey;
            string strValue;

            try
            {
                if (arrModelName.Length > 1) //if modelname is Form 
                {
                    if (arrModelName[1].ToUpperInvariant().StartsWith("A"))
                    {
                        RegistryKey regReadBase = null;
                        RegistryKey regRead = null;

                        strKey = @"SOFTWARE\Microsoft\Windows\Signature";
                        if (Environment.Is64BitOperatingSystem)
                        {
                            regReadBase = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, RegistryView.Registry64);
                        }
                        else
                        {
                            regReadBase = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, RegistryView.Registry32);
                        }                       

                        regRead = regReadBase.OpenSubKey(strKey, false);

                        if (regRead != null)
                        {                        
                            object value = regRead.GetValue("ImageType", null);

                            if (value != null) //registry setting value로 MS스토어용 PC모델 인지 검사
                            {
                                // The unboxing cast needs a DWORD value. A string or other type
                                // throws InvalidCastException, and the catch leaves false.
                                if ((int)value == 1) //MS 스토어용일경우 
                                {
                                    result = true;
                                }
                                else
                                {
                                    result = false;
                                }
                            }
                            else
                            {
                                result = false;
                            }
                        }
                        else
                        {
                            result = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }

            return result;
        }

        /// <summary>
        /// 전체 모델 확인 XML 기반
        /// </summary>
        private static bool IsAllModel()
        {
            //Load Model   Model.xml 
            //모델 정보 분석
            FileStream fs = File.OpenRead(FILE_MODEL);

            XElement xmlDoc;
            xmlDoc = XElement.Load(fs);
            fs.Close();

            var list = from item in xmlDoc.Descendants("NT").Descendants("LIST")
                       where item.Attribute("SSID").Value.Contains("ALL")
                       select item;

            // True as soon as one NT LIST has "ALL" in its SSID attribute; nothing about this
            // machine takes part, and the file is opened and parsed again on every call.
            int count = list.Count();

            if (count >= 1)
            {
                foreach (XElement element in list)
                {
                    XElement SolutionNode = element;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// strmodel의 유효성 검사
        /// </summary>
        private static bool IsModelEmpty(string subname, string submodel)
        {
            // True when any comma-separated pattern matches the whole model string. Each pattern
            // is expanded against the model into a candidate: literals are copied, "@" copies one
            // model character, "~" copies the rest, and "%" copies model text up to the next
            // literal run. The candidate must then equal the model, ignoring case.
            string[] arrSubName = subname.Split(',');

            for (int iSub = 0; iSub < arrSubName.Length; iSub++)
            {
                try
                {
                    // An exception inside one pattern, such as "@" past the end of the model, is
                    // caught below, and only that pattern is skipped.
                    string tagSub = arrSubName[iSub];
                    string sSub1 = tagSub;
                    string sSub2 = "";
                    sSub2 = "";

                    // 문자를 추출해서 정규표현 대체...
                    for (int i = 0; i < tagSub.Length; i++)
                    {
                        // Example: "AB%-@Z" against "AB12-3Z". "AB" is copied, then "%" pulls in
                        // "12" up to the "-". Next "-" is copied, "@" adds "3" and "Z" is copied.
                        // The candidate "AB12-3Z" equals the model.
                        switch (tagSub.Substring(i, 1))
                        {
                            case "%":
                                {
                                    string strTarget = string.Empty;

                                    // The literal after "%" runs to the next special character or
                                    // the pattern end, so "%-@" gives "-". The index i is not
                                    // advanced, so those literal characters are copied later by
                                    // the default branch.
                                    for (int iTarget = i + 1; iTarget < tagSub.Length; iTarget++)
                                    {
                                        if (tagSub.Substring(iTarget, 1) != "@" && tagSub.Substring(iTarget, 1) != "~" && tagSub.Substring(iTarget, 1) != "%")
                                        {
                                            strTarget = strTarget + tagSub.Substring(iTarget, 1);
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }

                                    if (strTarget != string.Empty)
                                    {
                                        // The candidate so far is located in the model with a
                                        // case-sensitive IndexOf. If the pattern starts with "%",
                                        // the candidate is "" and IndexOf returns 0.
                                        int nTargetS = submodel.IndexOf(sSub2);

                                        if (nTargetS != -1)
                                        {
                                            int nTargetE = submodel.IndexOf(strTarget, nTargetS + sSub2.Length);

                                            if (nTargetE != -1)
                                            {
                                                // Copies the model text between the candidate and
                                                // the next occurrence of the literal, which may be
                                                // empty: "AB" followed by "-" in "AB-1" adds
                                                // nothing.
                                                strTarget = submodel.Substring(nTargetS + sSub2.Length, nTargetE - (nTargetS + sSub2.Length));
                                                sSub2 = sSub2 + strTarget;
                                            }
                                            else
                                            {
                                                // If the candidate or the literal cannot be found,
                                                // this break only ends the switch. Nothing is
                                                // appended, scanning continues, and the final
                                                // comparison then fails unless the rest of the
                                                // pattern makes up the gap.
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                    else //%로 끝나는 경우.. 
                                    {
                                        // This branch covers a "%" followed directly by "@", "~",
                                        // "%" or the pattern end. It takes the rest of the model
                                        // whenever the whole pattern ends with "%", and adds
                                        // nothing otherwise.
                                        if (tagSub.EndsWith("%"))
                                        {
                                            if (submodel.Length >= sSub2.Length)
                                            {
                                                strTarget = submodel.Substring(sSub2.Length);
                                                sSub2 = sSub2 + strTarget;
                                            }
                                        }
                                    }
                                    break;
                                }
                            case "@":
                                {
                                    if (submodel.Length >= sSub2.Length)
                                    {
                                        // Copies the model character at the candidate's current
                                        // length. Once the candidate is as long as the model,
                                        // Substring throws and the pattern is abandoned.
                                        sSub2 = sSub2 + submodel.Substring(sSub2.Length, 1);
                                    }

                                    break;
                                }
                            case "~":
                                {
                                    if (submodel.Length >= sSub2.Length)
                                    {
                                        // Copies everything from the candidate's length on; if the
                                        // candidate is already as long as the model, this adds "".
                                        sSub2 = sSub2 + submodel.Substring(sSub2.Length);
                                    }
                                    break;
                                }
                            default:
                                // Literal pattern characters are copied as written, so their case
                                // matters only through the case-insensitive comparison below.
                                sSub2 = sSub2 + tagSub.Substring(i, 1);
                                break;
                        }
                    }

                    // Whole strings are compared after ToUpperInvariant, so a partial match never
                    // counts.
                    if (submodel.ToUpperInvariant() == sSub2.ToUpperInvariant())
                    {
                        return true;
                    }
                }
                catch
                {
                }
               
            }
            return false;
        }

        /// <summary>
        /// Scans every ACPI device instance in the registry and returns true on the first one that
        /// looks like a battery. That means a Class of "BATTERY", a Service containing "CMBATT", or
        /// a DeviceDesc containing "BATTERY".
        /// </summary>
        private static bool isNotebook()
        {     
            try
            {
                string strRegInfo = string.Empty;
                string[] arrKey;
                string[] arrKey2;
                string strKey;
                string strValue;

                RegistryKey reg;
                RegistryKey regReadBase = null;
                RegistryKey regRead = null;

                strRegInfo = @"SYSTEM\CurrentControlSet\Enum\ACPI";
                if (Environment.Is64BitOperatingSystem)
                {
                    regReadBase = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, RegistryView.Registry64);
                }
                else
                {
                    regReadBase = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, RegistryView.Registry32);
                }
                
                regRead = regReadBase.OpenSubKey(strRegInfo, false);
                arrKey = regRead.GetSubKeyNames();
                // Two levels are walked: device keys, then their instance keys, which hold the
                // Class, Service and DeviceDesc values.
                foreach (string Key in arrKey)
                {
                    reg = regRead.OpenSubKey(Key);
                    arrKey2 = reg.GetSubKeyNames();

                    foreach (string Key2 in arrKey2)
                    {
                        try
                        {
                            // Each value sits in its own try. An instance without Class, where
                            // GetValue returns null and ToString throws, still gets its Service
                            // and DeviceDesc checked.
                            strValue = reg.OpenSubKey(Key2, false).GetValue("Class").ToString().ToUpper();
                            if (strValue == "BATTERY")
                            {
                                return true;
                            }
                        }
                        catch (System.Exception ce)
                        {

                        }

                        try
                        {
                            strValue = reg.OpenSubKey(Key2).GetValue("Service").ToString().ToUpper();
                            if (strValue.Contains("CmBatt".ToUpper()))
                            {
                                return true;
                            }
                        }
                        catch (System.Exception ce)
                        {

                        }

                        try
                        {
                            // A substring test, so any description that mentions a battery counts.
                            strValue = reg.OpenSubKey(Key2).GetValue("DeviceDesc").ToString().ToUpper();
                            if (strValue.Contains("BATTERY"))
                            {
                                return true;
                            }
                        }
                        catch (System.Exception ce)
                        {

                        }
                    }
                }
            }
            catch (System.Exception ce)
            {
            }
            // False when nothing matched, or when opening or listing the ACPI key failed.
            return false;
        }

        /// <summary>
        /// True when a Model.xml NT entry that fits this SSID or model carries SYSTYPE "AIO",
        /// trimmed and case-insensitive, on a matching APPLYMODEL or on the LIST itself. Unlike
        /// getProjectName, it ignores "ALL" lists and visits every matching LIST instead of
        /// stopping at the first.
        /// </summary>
        private static bool isAIO()
        {
            //COMPUTER_TYPE = "D" 인 경우 만 해당 

            string DecryptKey;
            string strMODEL;
            string strSSID;

            FileStream fs;


            DecryptKey = ENCRYPT_KEY;
            strMODEL = COMPUTER_MODEL;
            strSSID = COMPUTER_SSID;


            // Model.xml is opened without a guard. On COMPUTER_TYPE's WMI path the surrounding try
            // catches errors; on its fallback path they propagate.
            fs = File.OpenRead(FILE_MODEL); //decrypted file with code***


            XElement xmlDoc;
            xmlDoc = XElement.Load(fs);
            fs.Close();
            if (strSSID != string.Empty)  //not ALL model
            {
                var list1 = from item in xmlDoc.Descendants("NT").Descendants("LIST")
                            where item.Attribute("SSID").Value.Contains(strSSID)
                            select item;

                if (list1.Count() >= 1)
                {
                    foreach (XElement node in list1)
                    {
                        if (node.Attribute("SUBCHECK").Value == "1")
                        {
                            // As in getProjectName, APPLYMODEL elements come from every matching
                            // LIST. A pattern under one LIST can therefore mark the machine as AIO
                            // while another LIST is being visited.
                            var itemApplyModel = from item2 in list1.Descendants("APPLYMODEL")
                                         select item2;

                            foreach (XElement node2 in itemApplyModel)
                            {
                                if (IsModelEmpty(node2.Value, strMODEL))
                                {
                                    if (node2.Attribute("SYSTYPE") != null)
                                    {
                                        if (node2.Attribute("SYSTYPE").Value.ToUpper().Trim() == "AIO")
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }

                            // With SUBCHECK "1", the LIST's own SYSTYPE is checked after its
                            // patterns, so a LIST marked AIO gives true even when no pattern
                            // matched.
                            if (node.Attribute("SYSTYPE") != null)
                            {
                                if (node.Attribute("SYSTYPE").Value.ToUpper().Trim() == "AIO")
                                {
                                    return true;
                                }
                            }
                        }
                        else
                        {
                            // Without SUBCHECK "1", only the LIST attribute counts.
                            if (node.Attribute("SYSTYPE") != null)
                            {
                                if (node.Attribute("SYSTYPE").Value.ToUpper().Trim() == "AIO")
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The SSID is present but not listed, so any NT APPLYMODEL that matches the
                    // model and has SYSTYPE "AIO" decides.
                    var itemApplyModel = from item in xmlDoc.Descendants("NT").Descendants("LIST").Descendants("APPLYMODEL")
                                        select item;

                    foreach (XElement node in itemApplyModel)
                    {
                        if (IsModelEmpty(node.Value, strMODEL))
                        {
                            if (node.Attribute("SYSTYPE") != null)
                            {
                                if (node.Attribute("SYSTYPE").Value.ToUpper().Trim() == "AIO")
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
                // With no SSID, the same model scan runs; an empty model skips it and gives false.
                if (strMODEL != string.Empty)
                {
                    var itemApplyModel = from item in xmlDoc.Descendants("NT").Descendants("LIST").Descendants("APPLYMODEL")
                                        select item;

                    foreach (var item in itemApplyModel)
                    {
                        XElement node = item;
                        if (IsModelEmpty(node.Value, strMODEL))
                        {
                            if (node.Attribute("SYSTYPE") != null)
                            {
                                if (node.Attribute("SYSTYPE").Value.ToUpper().Trim() == "AIO")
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
        /// True when Model.xml's NT section lists this machine. If the SSID is known and appears,
        /// an exact SSID entry decides; otherwise any matching APPLYMODEL pattern does. No
        /// attribute of the entry is consulted.
        /// </summary>
        private static bool isNotebookWithoutBattery()
        {

            //COMPUTER_TYPE = "D" 인 경우 만 해당 

            string DecryptKey;
            string strMODEL;
            string strSSID;

            FileStream fs;


            DecryptKey = ENCRYPT_KEY;
            strMODEL = COMPUTER_MODEL;

            strSSID = COMPUTER_SSID;


            fs = File.OpenRead(FILE_MODEL); //decrypted file with code***


            XElement xmlDoc;
            xmlDoc = XElement.Load(fs);
            fs.Close();
            //Load Model   Model.xml

            //모델 정보 분석
            if (strSSID != string.Empty)  //not ALL model
            {
                // A pre-filter on a substring of the SSID attribute; the split below requires an
                // exact entry.
                var list = from item in xmlDoc.Descendants("NT").Descendants("LIST")
                           where item.Attribute("SSID").Value.Contains(strSSID)
                           select item;
                if (list.Count() >= 1)
                {
                    foreach (XElement node in list)
                    {
                        if (node.Attribute("SSID").Value != "")
                        {
                            string[] xnn = node.Attribute("SSID").Value.Split(',');

                            foreach (string verify in xnn)
                            {
                                // Example with SSID "12341854": "12341854,56781854" matches at its
                                // first entry. "X12341854" passes the pre-filter but has no equal
                                // entry. Because a LIST was found, the model scan below is not
                                // tried, and the result is false.
                                if (verify == strSSID)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Model patterns are used only when no LIST mentions the SSID at all.
                    var itemApplyModel = from item in xmlDoc.Descendants("NT").Descendants("LIST").Descendants("APPLYMODEL")
                                         select item;

                    foreach (XElement node in itemApplyModel)
                    {
                        if (IsModelEmpty(node.Value, strMODEL))
                        {
                            return true;
                        }
                    }
                }
            }
            else
            {
                if (strMODEL != string.Empty)
                {
                    var itemApplyModel = from item in xmlDoc.Descendants("NT").Descendants("LIST").Descendants("APPLYMODEL")
                                         select item;

                    foreach (var item in itemApplyModel)
                    {
                        XElement node = item;
                        if (IsModelEmpty(node.Value, strMODEL))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        #endregion


        #region for encrypt, decrypt Key

        /// <summary>
        /// Returns the same literal on every read; SERVER_SITE uses it to decrypt the server file.
        /// </summary>
        public static string ENCRYPT_KEY //Key for encrypt&Decrypt USE TO XML FILE
        {
            get
            {
                //////////////////////////////////강제적으로 키값 설정
                return "ENCRYPT_KEY_PLACEHOLDER";
            }
        }

        public static byte[] ENCRYPT_IV   //Key for encrypt&Decrypt OEM.xml
        {
            get
            {
                // A new 16-byte array is allocated on every read, so a caller that modifies the
                // returned array does not affect later callers.
                byte[] iv = new byte[16] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 }; 
                return iv;
            }
        }
        #endregion

        #region settings

        public static string SETTING_OPTION  //Setting for service option
        {
            get
            {
                // Not cached: every read reloads UserInfo.xml and evaluates //root/setting/option,
                // returning "" when the file, element or XML is missing or broken. The read also
                // creates the per-user folder through FILE_USERINFO.
                return readXML(FILE_USERINFO,"//root/setting/option");
            }
        }                

        #endregion

    }
}
