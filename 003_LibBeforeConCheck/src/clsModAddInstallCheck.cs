using System;
using Microsoft.Win32;

namespace LibBeforeConCheck
{
    /// <summary>
    /// Installed versions of the add-ons whose own registry value may be empty, read where Windows keeps them:
    /// the DisplayVersion of the add-on's entry under the Uninstall keys. "" when the add-on is absent.
    /// </summary>
    public static class clsModAddInstallCheck
    {
        public static string GetSRSVersion()
        {
            return GetInstalledVersion("SRS");
        }

        public static string GetWIDIVersion()
        {
            return GetInstalledVersion("WIDI");
        }

        public static string GetDTSSOUNDVersion()
        {
            return GetInstalledVersion("DTS");
        }

        private static string GetInstalledVersion(string name)
        {
            foreach (RegistryView view in new[] { RegistryView.Registry64, RegistryView.Registry32 })
            {
                try
                {
                    using (RegistryKey uninstall = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view).OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall"))
                    {
                        if (uninstall == null) continue;
                        foreach (string sub in uninstall.GetSubKeyNames())
                        {
                            using (RegistryKey key = uninstall.OpenSubKey(sub))
                            {
                                string displayName = Convert.ToString(key.GetValue("DisplayName"));
                                string version = Convert.ToString(key.GetValue("DisplayVersion"));
                                if (displayName.ToUpperInvariant().Contains(name) && version != "") return version;
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            return "";
        }
    }
}
