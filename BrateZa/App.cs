using System;
using System.Windows;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("UpdateCenter.Tests")]

namespace BrateZa
{
    /// <summary>
    /// The start: BrateZa.exe START|TRAYREQUIRED|AUTOMATIC updates the update center's files, then hands the
    /// argument on to UCRename.
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static void Main(string[] args)
        {
            csInfo.CMD = args.Length > 0 ? args[0] : "";
            csInfo.ServerSite = csGlobal.SERVER_URL;
            csInfo.WindowDir = csGlobal.SYS_PATH_WINDOWS;
            csInfo.SystemDir = csGlobal.SYS_PATH_SYSTEM;
            csInfo.System64Dir = Environment.Is64BitProcess ? csGlobal.SYS_PATH_SYSTEM : csGlobal.SYS_PATH_WINDOWS + "\\Sysnative";
            csInfo.LogPath = csGlobal.PATH_INSTALL + "\\Log\\BrateZa\\BrateZa_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".xml";
            new Log().Create_LogFile(csGlobal.OS, csGlobal.LANGUAGE_USER_CODE, csGlobal.COMPUTER_MODEL);

            // The application ends only through Shutdown, after AppExit: closing a dialog does not end the update.
            App app = new App { ShutdownMode = ShutdownMode.OnExplicitShutdown };
            app.Startup += (sender, e) =>
            {
                if (!csNetwork.CHKSiteConnect())
                {
                    new InternetError().ShowDialog();
                    new csUpdateCheck().AppExit(false, true);
                    app.Shutdown();
                    return;
                }

                clsUpdate update = new clsUpdate();
                update.RunWorkerCompleted += (s, done) =>
                {
                    new csUpdateCheck().AppExit(update.isSuccessUpdate, true);
                    app.Shutdown();
                };
                update.UpdateStart();

                // While the update runs, the user may cancel it.
                if (new UpdateCancel().ShowDialog() == true)
                {
                    update.UpdateCancel();
                }
            };
            app.Run();
        }
    }
}
