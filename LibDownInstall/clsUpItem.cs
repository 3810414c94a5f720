/*
 * Builds the clsStruct.UP_ITEM that clsDownload and clsInstall work from, out of one Up_list.xml
 * item. Fields are copied across, and the download URL and local paths are built from SERVER_URL,
 * PATH_DATA_DOWNLOAD and PATH_SETUP. The installer's folder and path are chosen by the item's file
 * source. An item that is not shown, or whose setupsrc is not "1", comes back as an empty UP_ITEM.
 */
using LibGlobal;

namespace LibDownInstall
{
    /// <summary>
    /// The download/install item for an item of Up_list.xml, as UCAlarm and QuaneTix's setup list hand them to
    /// clsDownload and clsInstall.
    /// </summary>
    public static class clsUpItem
    {
        /// <summary>
        /// An item with a usable source that is shown; an empty item otherwise.
        /// </summary>
        public static clsStruct.UP_ITEM GetUpdateList(clsEnum.UpListItem item)
        {
            int ProgressSpeed = 0;
            // Only these items are filled in; for any other item the caller gets a fresh UP_ITEM
            // whose strings are all "".
            if (item.setupsrc == "1" && item.hide == clsEnum.Hide.SHOW)
            {
                item.setupselect = clsEnum.SetupSelect.SELECT_CHECK;
                clsStruct.UP_ITEM _up_item = new clsStruct.UP_ITEM();
                _up_item.ID = item.id;
                _up_item.RealHwid = item.User_UpDate.up_realHwid;
                _up_item.Title = item.User_UpDate.up_reasontitle;
                _up_item.Setup = item.setup;
                _up_item.RunSetup = item.runsetup;
                _up_item.Desc = item.User_UpDate.up_reasondesc;
                _up_item.Type = clsConverter.UPTypeConverter(item.User_UpDate.up_type);
                _up_item.ClassID = item.User_UpDate.up_class;
                _up_item.SetupSrc = item.setupsrc;
                _up_item.FileSrc = clsConverter.FileSrcConverter(item.filesrc);
                _up_item.Priority = clsConverter.UPPriorityConverter(item.User_UpDate.up_priority);
                _up_item.Reboot = item.User_UpDate.up_reboot;
                _up_item.InstallVersion = item.User_UpDate.up_typever;
                _up_item.DownloadFileName = item.User_UpDate.up_filename;
                // Each download goes to its own folder named by the ID: ID "A1" with file "x.zip"
                // gives PATH_DATA_DOWNLOAD\A1\x.zip.
                _up_item.DownloadFileLocalPath = clsGlobal.PATH_DATA_DOWNLOAD + "\\" + _up_item.ID + "\\" + _up_item.DownloadFileName;
                // double.Parse reads the size with the current culture and throws on an empty or
                // non-numeric up_filesize, so no item is returned for it.
                _up_item.DownloadFileLength = double.Parse(item.User_UpDate.up_filesize);
                _up_item.DownloadServerURL = clsGlobal.SERVER_URL + "/" + item.User_UpDate.up_filepath + "/" + _up_item.DownloadFileName;

                // An exe name of "" or "0" means the installer is named by up_setupinf instead;
                // that bare name stays only when FileSrc is none of NETWORK, HDD, CD or HDD1.
                if (item.User_UpDate.up_exename == "" || item.User_UpDate.up_exename == "0")
                {
                    _up_item.InstallEXEName = item.User_UpDate.up_setupinf;

                    // NETWORK and HDD install from the download folder, so the zip path equals
                    // DownloadFileLocalPath and the installer sits beside it, e.g.
                    // PATH_DATA_DOWNLOAD\A1\setup.exe.
                    if (_up_item.FileSrc.ToUpper() == "NETWORK" || _up_item.FileSrc.ToUpper() == "HDD")
                    {
                        _up_item.InstallDirectory = clsGlobal.PATH_DATA_DOWNLOAD + "\\" + _up_item.ID;
                        _up_item.InstallZIPPath = clsGlobal.PATH_DATA_DOWNLOAD + "\\" + _up_item.ID + "\\" + _up_item.DownloadFileName;
                        _up_item.InstallEXEName = _up_item.InstallDirectory + "\\" + item.User_UpDate.up_setupinf;
                    }
                    else if (_up_item.FileSrc.ToUpper() == "CD" || _up_item.FileSrc.ToUpper() == "HDD1") //CD & HDD1 은 Setup 경로 설정
                    {
                        // CD and HDD1 install from PATH_SETUP, with no zip to extract.
                        _up_item.InstallDirectory = clsGlobal.PATH_SETUP;
                        _up_item.InstallZIPPath = "";
                        _up_item.InstallEXEName = _up_item.InstallDirectory + "\\" + item.User_UpDate.up_setupinf;
                    }
                }
                else
                {
                    // An explicit exe name is kept as given unless the file source below places it
                    // in a folder.
                    _up_item.InstallEXEName = item.User_UpDate.up_exename;

                    if (_up_item.FileSrc.ToUpper() == "NETWORK" || _up_item.FileSrc.ToUpper() == "HDD")
                    {
                        _up_item.InstallDirectory = clsGlobal.PATH_DATA_DOWNLOAD + "\\" + _up_item.ID;
                        _up_item.InstallZIPPath = clsGlobal.PATH_DATA_DOWNLOAD + "\\" + _up_item.ID + "\\" + _up_item.DownloadFileName;
                        _up_item.InstallEXEName = _up_item.InstallDirectory + "\\" + item.User_UpDate.up_exename;
                    }
                    else if (_up_item.FileSrc.ToUpper() == "CD" || _up_item.FileSrc.ToUpper() == "HDD1") //CD & HDD1 은 Setup 경로 설정
                    {
                        // For CD and HDD1 the installer path is built from up_filepath under
                        // PATH_SETUP.
                        _up_item.InstallDirectory = clsGlobal.PATH_SETUP;
                        _up_item.InstallZIPPath = "";
                        _up_item.InstallEXEName = _up_item.InstallDirectory + "\\" + item.User_UpDate.up_filepath;
                    }
                }

                _up_item.InstallParameter = item.User_UpDate.up_par;
                _up_item.InstallSilentParameter = item.User_UpDate.up_silent_par;
                _up_item.InstallSilentUpdateParameter = item.User_UpDate.up_silent_uppar;
                _up_item.InstallFindProcess = item.User_UpDate.up_excep;
                // A time_len that is not an integer gives a speed of 0 rather than failing the
                // item.
                _up_item.InstallProgressSpeed = (int.TryParse(item.User_UpDate.time_len, out ProgressSpeed)) ? ProgressSpeed : 0;

                return _up_item;
            }
            return new clsStruct.UP_ITEM();
        }
    }
}
