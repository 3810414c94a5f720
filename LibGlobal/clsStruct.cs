namespace LibGlobal
{
    public class clsStruct
    {
        /// <summary>
        /// One item to download and install. A class whose strings start as "", so that an item
        /// left unset (a skipped entry) can still be read.
        /// </summary>
        public class UP_ITEM
        {
            public string ID = "";
            public string RealHwid = "";
            public string Title = "";
            public string Desc = "";
            public string Type = "";                            // D, S, W, N
            public string ClassID = "";
            public string SetupSrc = "";
            public string FileSrc = "";                         // NETWORK, CD, HDD, HDD1
            public string Priority = "";                        // 0, 2, 4, 8
            public string InstallVersion = "";
            public string DownloadFileName = "";
            public string DownloadFileLocalPath = "";
            public string DownloadServerURL = "";
            public double DownloadFileLength;
            public string InstallEXEName = "";
            public string InstallDirectory = "";
            public string InstallZIPPath = "";
            public string InstallParameter = "";
            public string InstallSilentParameter = "";
            public string InstallSilentUpdateParameter = "";
            public string InstallFindProcess = "";
            public int InstallProgressSpeed;
            public clsEnum.Setup Setup;
            public clsEnum.RunSetup RunSetup;
            public clsEnum.UPReboot Reboot;
        }
    }
}
