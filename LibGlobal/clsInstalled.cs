using System;
using Microsoft.Win32;

namespace LibGlobal
{
    /// <summary>
    /// The products installed on this PC, as Windows lists them: the entries under the Uninstall keys of both
    /// registry views, with their DisplayName and DisplayVersion.
    /// </summary>
    public static class clsInstalled
    {
        /// <summary>
        /// The DisplayName of the first installed product whose name contains part (any case), or "".
        /// </summary>
        public static string GetDisplayName(string part)
        {
            return Find(part, "DisplayName");
        }

        /// <summary>
        /// The DisplayVersion of the first installed product whose name contains part (any case), or "".
        /// </summary>
        public static string GetVersion(string part)
        {
            return Find(part, "DisplayVersion");
        }

        private static string Find(string part, string valueName)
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
                                string name = Convert.ToString(key.GetValue("DisplayName"));
                                string value = Convert.ToString(key.GetValue(valueName));
                                if (name.ToUpperInvariant().Contains(part.ToUpperInvariant()) && value != "") return value;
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
