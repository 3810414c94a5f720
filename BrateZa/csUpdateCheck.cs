using System.Diagnostics;
using System.IO;

namespace BrateZa
{
    public class csUpdateCheck
    {
        /// <summary>
        /// Puts the update server's list of module files (Users\update.dat) and their dates, sizes and version
        /// (Users\filedate.ini) in place, and takes the version it names as the one to install.
        /// </summary>
        public bool Default_File_Down()
        {
            string users = csGlobal.PATH_INSTALL + "\\Users";
            Directory.CreateDirectory(users);
            if (!csNetwork.download(csInfo.ServerSite + "/update.dat", users + "\\update.dat")
                || !csNetwork.download(csInfo.ServerSite + "/filedate.ini", users + "\\filedate.ini"))
            {
                Log.WritingMessage("Default File Download", "-----fail");
                return false;
            }
            csInfo.UpdateVersion = csINI.get_infoSizeini("version", "Version", users + "\\filedate.ini");
            return true;
        }

        /// <summary>
        /// Ends the run: after a successful update the new file dates become the old ones (kept encrypted), so
        /// that the next run downloads only what changed; with run, UCRename then swaps BrateZa.new in and
        /// starts the program BrateZa was started for (its argument).
        /// </summary>
        public void AppExit(bool success, bool run)
        {
            string users = csGlobal.PATH_INSTALL + "\\Users";
            if (success && File.Exists(users + "\\filedate.ini"))
            {
                File.Copy(users + "\\filedate.ini", users + "\\filedate_old.ini", true);
                csSecurity.ini_Sec_Enc();
            }
            if (run && File.Exists(csGlobal.PATH_INSTALL + "\\UCRename.exe"))
            {
                Process.Start(csGlobal.PATH_INSTALL + "\\UCRename.exe", csInfo.CMD);
            }
        }
    }
}
