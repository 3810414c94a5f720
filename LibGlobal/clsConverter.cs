/*
 * Converts between clsEnum values and the short string codes that stand for them, with one pair of
 * static overloads per enum: the string overload parses a code, and the enum overload writes it
 * back. Each conversion is a single switch whose default branch absorbs anything unlisted, so
 * unknown, empty or null text never throws but lands on a fallback member. Round trips are not
 * always exact; for example, UPPatch "7" parses to SameVersionPatchUpdate, which writes "2".
 * Nothing is shared between methods, so they can be called in any order.
 */
namespace LibGlobal
{
    /// <summary>
    /// Holds no fields, so every method depends only on its argument.
    /// </summary>
    public class clsConverter
    {
        //UPPatch
        public static clsEnum.UPPatch UPPatchConverter(string type)
        {
            // String matching here and in every parser below is exact and case-sensitive; a null
            // string falls to default rather than throwing.
            switch (type)
            {
                case "0":
                    return clsEnum.UPPatch.HighVersionFullUpdate;
                case "1":
                    return clsEnum.UPPatch.SameVersionFullUpdate;
                // Catches "2" as well as every other code, null included.
                default:
                    return clsEnum.UPPatch.SameVersionPatchUpdate;
            }
        }
        public static string UPPatchConverter(clsEnum.UPPatch type)
        {
            switch (type)
            {
                case clsEnum.UPPatch.HighVersionFullUpdate:
                    return "0";
                case clsEnum.UPPatch.SameVersionFullUpdate:
                    return "1";
                // Any member other than the two full-update ones writes "2", which the parser
                // above maps back to SameVersionPatchUpdate.
                default:
                    return "2";
            }
        }

        //UPSetuptype
        public static clsEnum.UPSetuptype UPSetuptypeConverter(string type)
        {
            switch (type)
            {
                // Only "0" is INF; "1", "" and any other text read as EXE.
                case "0":
                    return clsEnum.UPSetuptype.INF;
                default:
                    return clsEnum.UPSetuptype.EXE;
            }
        }
        public static string UPSetuptypeConverter(clsEnum.UPSetuptype type)
        {
            switch (type)
            {
                case clsEnum.UPSetuptype.INF:
                    return "0";
                default:
                    return "1";
            }
        }

        //UPSilenttype
        public static clsEnum.UPSilent UPSilenttypeConverter(string type)
        {
            switch (type)
            {
                // The fallback is Silent, so a missing or unknown code yields silent rather than
                // not silent.
                case "0":
                    return clsEnum.UPSilent.NotSilent;
                default:
                    return clsEnum.UPSilent.Silent;
            }
        }
        public static string UPSilenttypeConverter(clsEnum.UPSilent type)
        {
            switch (type)
            {
                case clsEnum.UPSilent.NotSilent:
                    return "0";
                default:
                    return "1";
            }
        }

        //UPPriority
        public static clsEnum.UPPriority UPPriorityConverter(string type)
        {
            switch (type)
            {
                // Both "" and "0" give General, as does any unlisted code such as "1" or "3"
                // through the default.
                case "":
                    return clsEnum.UPPriority.General;
                case "0":
                    return clsEnum.UPPriority.General;
                case "2":             
                    return clsEnum.UPPriority.Recommended;
                case "4":
                    return clsEnum.UPPriority.Critical;
                case "8":
                    return clsEnum.UPPriority.Automatic;
                default:
                    return clsEnum.UPPriority.General;
            }
        }
        public static string UPPriorityConverter(clsEnum.UPPriority type)
        {
            // Only the four listed members have distinct codes; a value outside them, such as an
            // undefined integer cast to the enum, writes "0" and so reads back as General.
            switch (type)
            {
                case clsEnum.UPPriority.General:
                    return "0";
                case clsEnum.UPPriority.Recommended:
                    return "2";
                case clsEnum.UPPriority.Critical:
                    return "4";
                case clsEnum.UPPriority.Automatic:
                    return "8";
                default:
                    return "0";
            }
        }

        //UPReboot
        public static clsEnum.UPReboot UPRebootConverter(string type)
        {
            switch (type)
            {
                // Unlike the yes/no parsers below, the fallback here is the negative state: only
                // the exact string "1" gives Reboot, and "", null or "2" give NotReboot.
                case "0":
                    return clsEnum.UPReboot.NotReboot;
                case "1":
                    return clsEnum.UPReboot.Reboot;
                default:
                    return clsEnum.UPReboot.NotReboot;
            }
        }
        public static string UPRebootConverter(clsEnum.UPReboot type)
        {
            switch (type)
            {
                // Every value except NotReboot, Reboot included, writes "1".
                case clsEnum.UPReboot.NotReboot:
                    return "0";
                default:
                    return "1";
            }
        }

        //SetupSelect
        public static clsEnum.SetupSelect SetupSelectConverter(string type)
        {
            switch (type)
            {
                // Only "0" is negative; any other text, including "" or null, reads as Select, and
                // the same rule holds for Downloaded, RunSetup and Hide below.
                case "0":
                    return clsEnum.SetupSelect.NotSelect;
                default:
                    return clsEnum.SetupSelect.Select;
            }
        }
        public static string SetupSelectConverter(clsEnum.SetupSelect type)
        {
            switch (type)
            {
                case clsEnum.SetupSelect.NotSelect:
                    return "0";
                default:
                    return "1";
            }
        }

        //Downloaded
        public static clsEnum.Downloaded DownloadedConverter(string type)
        {
            switch (type)
            {
                // A missing code therefore reads as Downloaded, not NotDownloaded.
                case "0":
                    return clsEnum.Downloaded.NotDownloaded;
                default:
                    return clsEnum.Downloaded.Downloaded;
            }
        }
        public static string DownloadedConverter(clsEnum.Downloaded type)
        {
            switch (type)
            {
                case clsEnum.Downloaded.NotDownloaded:
                    return "0";
                default:
                    return "1";
            }
        }

        //RunSetup
        public static clsEnum.RunSetup RunSetupConverter(string type)
        {
            switch (type)
            {
                // "1" and any other text besides "0" read as Runed.
                case "0":
                    return clsEnum.RunSetup.NotRun;
                default:
                    return clsEnum.RunSetup.Runed;
            }
        }
        public static string RunSetupConverter(clsEnum.RunSetup type)
        {
            switch (type)
            {
                case clsEnum.RunSetup.NotRun:
                    return "0";
                default:
                    return "1";
            }
        }

        //Setup
        public static clsEnum.Setup SetupConverter(string type)
        {
            switch (type)
            {
                // Codes are "0", "1", "2" and "4"; HighVersion has no case of its own and is
                // reached only through default.
                case "0":
                    return clsEnum.Setup.NotInstalled;
                case "1":
                    return clsEnum.Setup.LowVersion;
                case "2":
                    return clsEnum.Setup.SameVersion;
                case "4":
                    return clsEnum.Setup.INSTALL_STARTED;
                // Any other code, such as "3", "" or null, reads as HighVersion.
                default:
                    return clsEnum.Setup.HighVersion;
            }
        }
        public static string SetupConverter(clsEnum.Setup type)
        {
            switch (type)
            {
                case clsEnum.Setup.NotInstalled:
                    return "0";
                case clsEnum.Setup.LowVersion:
                    return "1";
                case clsEnum.Setup.SameVersion:
                    return "2";
                case clsEnum.Setup.INSTALL_STARTED:
                    return "4";
                default:
                    // HighVersion and any unlisted value write "3", which the parser sends back to
                    // HighVersion, so this pair round-trips.
                    return "3";
            }
        }

        //Hide
        public static clsEnum.Hide HideConverter(string type)
        {
            switch (type)
            {
                // Only "0" is NotHide; empty or unknown codes read as Hide.
                case "0":
                    return clsEnum.Hide.NotHide;
                default:
                    return clsEnum.Hide.Hide;
            }
        }
        public static string HideConverter(clsEnum.Hide type)
        {
            switch (type)
            {
                case clsEnum.Hide.NotHide:
                    return "0";
                default:
                    return "1";
            }
        }

        //UPDevlang
        public static clsEnum.UPDevlang UPDevlangConverter(string type)
        {
            switch (type)
            {
                // Only "0" gives UserLanguage; any other code, empty included, gives
                // SystemLanguage.
                case "0":
                    return clsEnum.UPDevlang.UserLanguage;
                default:
                    return clsEnum.UPDevlang.SystemLanguage;
            }
        }
        public static string UPDevlangConverter(clsEnum.UPDevlang type)
        {
            switch (type)
            {
                case clsEnum.UPDevlang.UserLanguage:
                    return "0";
                default:
                    return "1";
            }
        }

        //FileSrc
        public static clsEnum.FileSrc FileSrcConverter(string type)
        {
            switch (type)
            {
                // Codes are whole uppercase words, so "network" or "cd" fall to NULL.
                case "NETWORK":
                    return clsEnum.FileSrc.Network;
                case "CD":
                    return clsEnum.FileSrc.CD_DVD;
                case "HDD":
                    return clsEnum.FileSrc.DownloadPath;
                // Because matching is on the whole string, "HDD1" does not hit the "HDD" case; the
                // two codes give different sources, HDDinSetup and DownloadPath.
                case "HDD1":
                    return clsEnum.FileSrc.HDDinSetup;
                default:
                    return clsEnum.FileSrc.NULL;
            }
        }
        public static string FileSrcConverter(clsEnum.FileSrc type)
        {
            switch (type)
            {
                case clsEnum.FileSrc.Network:
                    return "NETWORK";
                case clsEnum.FileSrc.CD_DVD:
                    return "CD";
                case clsEnum.FileSrc.DownloadPath:
                    return "HDD";
                case clsEnum.FileSrc.HDDinSetup:
                    return "HDD1";
                default:
                    // NULL and any unlisted value write an empty string, which the parser reads
                    // back as NULL.
                    return "";
            }
        }

        //UPType
        public static clsEnum.UPType UPTypeConverter(string type)
        {
            switch (type)
            {
                // Single uppercase letters; "N", "", null or any other text give Notice.
                case "D":
                    return clsEnum.UPType.Driver;
                case "S":
                    return clsEnum.UPType.Software;
                case "W":
                    return clsEnum.UPType.WindowsPath;
                default:
                    return clsEnum.UPType.Notice;
            }
        }
        public static string UPTypeConverter(clsEnum.UPType type)
        {
            switch (type)
            {
                case clsEnum.UPType.Driver:
                    return "D";
                case clsEnum.UPType.Software:
                    return "S";
                // This label is the bitwise OR of Software and WindowsPath, which must differ from
                // every other label for the switch to compile; it writes "S", so parsing the
                // result gives Software alone and the WindowsPath part is dropped.
                case clsEnum.UPType.Software|clsEnum.UPType.WindowsPath:
                    return "S";
                case clsEnum.UPType.WindowsPath:
                    return "W";
                default:
                    // Notice and any other value write "N", which the parser maps back to Notice.
                    return "N";
            }
        }

        //UPCcomType
        public static clsEnum.UPCcomType UPCcomTypeConverter(string type)
        {
            switch (type)
            {
                // Only "D" and "N" are explicit; "T", lowercase letters, "" and null all read as
                // Tablet.
                case "D":
                    return clsEnum.UPCcomType.Desktop;
                case "N":
                    return clsEnum.UPCcomType.Notebook;
                default:
                    return clsEnum.UPCcomType.Tablet;
            }
        }
        public static string UPCcomTypeConverter(clsEnum.UPCcomType type)
        {
            switch (type)
            {
                case clsEnum.UPCcomType.Desktop:
                    return "D";
                case clsEnum.UPCcomType.Notebook:
                    return "N";
                default:
                    // Tablet and any unlisted value write "T", which parses back to Tablet.
                    return "T";
            }
        }
    }    
}
