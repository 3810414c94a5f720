using LibGlobal;

namespace LibBeforeConCheck
{
    /// <summary>
    /// Installed versions of the add-ons whose own registry value may be empty, read where Windows keeps them
    /// (the add-on's Uninstall entry). "" when the add-on is absent.
    /// </summary>
    public static class clsModAddInstallCheck
    {
        public static string GetSRSVersion()
        {
            return clsInstalled.GetVersion("SRS");
        }

        public static string GetWIDIVersion()
        {
            return clsInstalled.GetVersion("WIDI");
        }

        public static string GetDTSSOUNDVersion()
        {
            return clsInstalled.GetVersion("DTS");
        }
    }
}
