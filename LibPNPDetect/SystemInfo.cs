using System;
using System.Collections.Generic;
using System.Linq;
using LibGlobal;
using Microsoft.Win32;

namespace LibPNPDetect
{
    /// <summary>
    /// Facts of this PC that device detection writes or compares, taken from what LibGlobal already knows.
    /// </summary>
    internal static class SystemInfo
    {
        /// <summary>
        /// The model PnpStart was given.
        /// </summary>
        public static string GetModel { get; set; } = "";

        public static string GetHardWareType
        {
            get { return clsGlobal.COMPUTER_TYPE; }
        }

        public static string GetSystemUILanguage
        {
            get { return clsGlobal.LANGUAGE_SYSTEM_CODE; }
        }

        /// <summary>
        /// The BIOS version string, where Windows keeps it from SMBIOS; "" when unknown.
        /// </summary>
        public static string GetSMBIOSVER
        {
            get { return Registry.GetValue(@"HKEY_LOCAL_MACHINE\HARDWARE\DESCRIPTION\System\BIOS", "BIOSVersion", "") as string ?? ""; }
        }

        public static Version GetOSVersion
        {
            get { return clsGlobal.getOSVersion(); }
        }
    }

    /// <summary>
    /// The LTE modem's virtual COM port driver, as installed.
    /// </summary>
    internal static class csVCP
    {
        /// <summary>
        /// Its installed version, "0" when absent.
        /// </summary>
        public static string GetRegVCPVersion()
        {
            string version = clsInstalled.GetVersion("VCP");
            return version == "" ? "0" : version;
        }

        public static bool IsVCPDriverInstall()
        {
            return GetRegVCPVersion() != "0";
        }
    }

    /// <summary>
    /// The installed Norton AntiVirus product's name, "" when none.
    /// </summary>
    internal static class csNAV
    {
        public static string GetNAVName()
        {
            return clsInstalled.GetDisplayName("Norton");
        }
    }

    /// <summary>
    /// Intel Wireless Display is installed.
    /// </summary>
    internal static class csWIDI
    {
        public static bool GetWIDICheck()
        {
            return clsInstalled.GetVersion("WIDI") != "";
        }
    }

    /// <summary>
    /// ExpressCache is installed.
    /// </summary>
    internal static class csEXCACHE
    {
        public static bool GetEXCACHECheck()
        {
            return clsInstalled.GetDisplayName("ExpressCache") != "";
        }
    }

    /// <summary>
    /// A disk of this PC is a solid-state drive (MSFT_PhysicalDisk MediaType 4).
    /// </summary>
    internal static class csSSD
    {
        public static bool GetSSD()
        {
            try
            {
                var searcher = new System.Management.ManagementObjectSearcher(@"root\Microsoft\Windows\Storage", "SELECT * FROM MSFT_PhysicalDisk");
                foreach (System.Management.ManagementObject disk in searcher.Get())
                {
                    if (Convert.ToString(disk["MediaType"]) == "4") return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
    }

    /// <summary>
    /// The processor is one of the listed ones (its name, where Windows keeps it, contains an entry).
    /// </summary>
    internal static class csMacAfee
    {
        public static bool CPU_HM_Check(List<string> list)
        {
            string cpu = (Registry.GetValue(@"HKEY_LOCAL_MACHINE\HARDWARE\DESCRIPTION\System\CentralProcessor\0", "ProcessorNameString", "") as string ?? "").ToUpperInvariant();
            return cpu != "" && list.Any(entry => entry.Trim() != "" && cpu.Contains(entry.Trim().ToUpperInvariant()));
        }
    }

    /// <summary>
    /// A Bluetooth driver package is installed.
    /// </summary>
    internal static class csAPTX
    {
        public static bool IsBLUETOOTHDriverInstall()
        {
            return clsInstalled.GetVersion("Bluetooth") != "";
        }
    }

    /// <summary>
    /// The PC supports MTV: MTV_Support is "1" under the HomeDrive key.
    /// </summary>
    internal static class csMTV
    {
        public static bool IsMTVSupport()
        {
            return Registry.GetValue(@"HKEY_USERS\.DEFAULT\Software\GALRALIO\SELSALIO HomeDrive", "MTV_Support", "") as string == "1";
        }
    }
}
