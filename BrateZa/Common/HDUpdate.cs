/*
 * Checks whether a newer HomeDrive or MTV package applies to this machine and, if so, downloads
 * and runs an updater. The constructor calls GetVersion, which fills the four support and version
 * properties from the registry, so UpdateStart can compare them with the server's HDVer.ini.
 * UpdateStart reads the model list and server URL from INFO\HomeDrive.ini through ReadValue,
 * downloads HDVer.ini into Users, and decides whether to fetch and run the update executable. It
 * blocks while that executable runs, then raises UpdateEndEvent with true whatever the outcome.
 */
using System;
using System.Runtime.InteropServices;    // INI 함수 불러오기-1

using System.Text;                        // INI 함수 불러오기-2

using System.Diagnostics;

using System.Management;

using Microsoft.Win32;



namespace BrateZa.Common
{
    internal class HDUpdate
    {
    #region - AP 업     
        /// <summary>
        /// Callback type for the end-of-update notification; the single call site in UpdateStart
        /// passes true.
        /// </summary>
        private delegate void EventHandlerUpdateEnd(bool end);
        private EventHandlerUpdateEnd UpdateEndEvent;

        /// <summary>
        /// Installed state set by GetVersion through the properties; each stays an empty string
        /// when the registry key or value is absent.
        /// </summary>
        private string _MTV_Support = string.Empty;
        private string _MTV_Version = string.Empty; 
        private string _HomeDrive_Support = string.Empty;
        private string _HomeDrive_Version = string.Empty;

        /// <summary>
        /// UpdateStart
        /// </summary>
        public void UpdateStart()
        {       
            // Every check below is nested, so a failed site check, a missing HomeDrive.ini or a
            // blank model entry skips straight to raising UpdateEndEvent.
            if (csNetwork.CHKSiteConnect())
            {
                if (System.IO.File.Exists(csGlobal.PATH_INSTALL + "\\INFO\\HomeDrive.ini")) {
					
					if (!string.IsNullOrWhiteSpace(ReadValue("HOMEDRIVE", "model", csGlobal.PATH_INSTALL + "\\INFO\\HomeDrive.ini"))) {
						
						// The model key holds a comma-separated list; each entry is trimmed and
						// matched case-insensitively as a prefix of COMPUTER_MODEL, so an entry
						// "ab1" matches a model "AB123-X".
						string[] arrModels = ReadValue("HOMEDRIVE", "model", csGlobal.PATH_INSTALL + "\\INFO\\HomeDrive.ini").Split(',');
						
						foreach(string tmpModel in arrModels)
                        {

                            if (csGlobal.COMPUTER_MODEL.ToUpperInvariant().StartsWith(tmpModel.ToUpperInvariant().Trim()))
                            {
                                // The previous HDVer.ini is removed before the new download; its
                                // attributes are reset to Normal first because File.Delete throws
                                // on a read-only file.
                                if (System.IO.File.Exists(csGlobal.PATH_INSTALL + "\\Users\\HDVer.ini")) {
                                    System.IO.File.SetAttributes(csGlobal.PATH_INSTALL + "\\Users\\HDVer.ini", System.IO.FileAttributes.Normal);
                                    System.IO.File.Delete(csGlobal.PATH_INSTALL + "\\Users\\HDVer.ini");
                                }


                                    if (!string.IsNullOrWhiteSpace(ReadValue("HOMEDRIVE", "url", csGlobal.PATH_INSTALL + "\\INFO\\HomeDrive.ini")))
                                    {
                                        Boolean retL = false;
                                        // The server URL is a base that gets "/HDVer.ini"
                                        // appended; a false return skips the version comparison
                                        // and the update entirely.
                                        retL = csNetwork.download(ReadValue("HOMEDRIVE", "url", csGlobal.PATH_INSTALL + "\\INFO\\HomeDrive.ini") + "/HDVer.ini", csGlobal.PATH_INSTALL + "\\Users\\HDVer.ini");

                                        if (retL)
                                        {
                                            // UpFlag becomes true when either component's support
                                            // flag is exactly "1" and VerString_Check returns a
                                            // positive value for the server version against the
                                            // installed one; any other flag skips that component.
                                            Boolean UpFlag = false;

                                            if (!string.IsNullOrWhiteSpace(MTV_Support))
                                            {
                                                if (MTV_Support == "1")
                                                {
                                                    if (csVerCompare.VerString_Check(ReadValue("INFO", "MTV", csGlobal.PATH_INSTALL + "\\Users\\HDVer.ini"), MTV_Version) > 0)
                                                    {
                                                        UpFlag = true;
                                                    }
                                                }
                                            }

                                            if (!string.IsNullOrWhiteSpace(HomeDrive_Support))
                                            {
                                                if (HomeDrive_Support == "1")
                                                {
                                                    if (csVerCompare.VerString_Check(ReadValue("INFO", "HomeDrive", csGlobal.PATH_INSTALL + "\\Users\\HDVer.ini"), HomeDrive_Version) > 0)
                                                    {
                                                        UpFlag = true;
                                                    }
                                                }
                                            }                                        

                                            if (UpFlag)
                                            {
                                                // The package is saved under
                                                // PATH_DATA_DOWNLOAD\HDUpdate as HDUpdate.exe rather
                                                // than under its server name Update.exe.
                                                retL = csNetwork.download(ReadValue("HOMEDRIVE", "url", csGlobal.PATH_INSTALL + "\\INFO\\HomeDrive.ini") + "/Update.exe", csGlobal.PATH_DATA_DOWNLOAD + "\\HDUpdate\\HDUpdate.exe");

                                                if (retL)
                                                {
                                                    try
                                                    {
                                                        if (System.IO.File.Exists(csGlobal.PATH_DATA_DOWNLOAD + "\\HDUpdate\\HDUpdate.exe"))
                                                        {
                                                            Process proc = new Process();

                                                            proc.StartInfo.FileName = csGlobal.PATH_DATA_DOWNLOAD + "\\HDUpdate\\HDUpdate.exe";
                                                            proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                                            proc.Start();

                                                            // Polls every 500 ms until the first process exits,
                                                            // so UpdateStart blocks its calling thread for that
                                                            // program's whole run.
                                                            while (true)
                                                            {
                                                                if (proc.HasExited)
                                                                {
                                                                    break;
                                                                }
                                                                else
                                                                {
                                                                    System.Threading.Thread.Sleep(500);
                                                                }
                                                            }

                                                            // A second hidden process is then started from
                                                            // Update.exe in the same folder; this method does
                                                            // not download that file, and any failure to start
                                                            // it is swallowed by the empty catch.
                                                            proc = new Process();
                                                            proc.StartInfo.FileName = csGlobal.PATH_DATA_DOWNLOAD + "\\HDUpdate\\Update.exe";
                                                            proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                                            proc.Start();
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                            }
                                        }
                                    }
                                // Only the first matching model entry is processed; the loop ends
                                // here whether or not an update ran.
                                break;
							}
                        }
                    }
                }
            }
            // Raised on every path out of the method, including when the site or file checks fail.
            if (UpdateEndEvent != null)
                UpdateEndEvent(true);
        }

        /// <summary>
        /// Client MTV/HomeDrive 버전 확인
        /// </summary>
        public void GetVersion()
        {
            // Any registry failure, including a non-string value that breaks a cast, is swallowed;
            // properties assigned before the failure keep their new values.
            try
            {
                Boolean retB = false;
                string strPath = string.Empty;
                RegistryKey rKey = null;
                RegistryKey keyLocalMachine = null;

                //------- 등록된 레지스트리에서 가져오기
                strPath = ".DEFAULT\\Software\\GALRALIO\\SELSALIO HomeDrive";
                // The view follows OS bitness, so a 32-bit process on 64-bit Windows reads the
                // 64-bit view instead of its default 32-bit one.
                if (Environment.Is64BitOperatingSystem)
                {
                    keyLocalMachine = RegistryKey.OpenBaseKey(RegistryHive.Users, RegistryView.Registry64);
                }
                else
                {
                    keyLocalMachine = RegistryKey.OpenBaseKey(RegistryHive.Users, RegistryView.Registry32);
                }

                // Opened read-only under the .DEFAULT user hive; a missing key returns null and
                // leaves all four properties empty.
                rKey = keyLocalMachine.OpenSubKey(strPath, false);
                if (rKey != null)
                {
                    MTV_Support = (string)rKey.GetValue("MTV_Support", string.Empty);
                    MTV_Version = (string)rKey.GetValue("MTV_Version", string.Empty);
                    HomeDrive_Support = (string)rKey.GetValue("HomeDrive_Support", string.Empty);
                    HomeDrive_Version = (string)rKey.GetValue("HomeDrive_Version", string.Empty);
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// The two support properties are compared with "1" in UpdateStart; the two version
        /// properties are the installed side passed to VerString_Check.
        /// </summary>
        public string MTV_Support
        {
            get { return _MTV_Support; }
            set { _MTV_Support = value; }
        }

        public string MTV_Version
        {
            get { return _MTV_Version; }
            set { _MTV_Version = value; }
        }

        public string HomeDrive_Support
        {
            get { return _HomeDrive_Support; }
            set { _HomeDrive_Support = value; }
        }

        public string HomeDrive_Version
        {
            get { return _HomeDrive_Version; }
            set { _HomeDrive_Version = value; }
        }
        #endregion

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

       //얻어온 값을 지정하는 함수
        public string ReadValue(string Section, string Key, string path)
        {
            // The 255-character buffer caps values, so longer ones come back truncated; a missing
            // file, section or key yields the empty default, which UpdateStart treats as blank.
            StringBuilder temp = new StringBuilder(255);
            int i = GetPrivateProfileString(Section, Key, string.Empty, temp, 255, path);
            return temp.ToString();

        }

        /// <summary>
        /// Reading the installed versions here means the properties are filled before any caller
        /// runs UpdateStart.
        /// </summary>
        public HDUpdate()
        {
            GetVersion();
        }
    }
}
