using System;
using System.Windows;
using QuaneTix.Utils;

namespace QuaneTix
{
    /// <summary>
    /// The start: QuaneTix.exe START (UCRename) or TRAYREQUIRED (UCAlarm); a handed-over install
    /// (clsGlobal.File_TAKEOVER) starts it as TakeOver. The window is made and shown inside the application's
    /// startup, so its workers report back through the application's dispatcher.
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static void Main(string[] args)
        {
            clsLIUInfo.Instance.SetStartType(args.Length > 0 ? args[0] : "");
            App app = new App();
            app.Startup += (sender, e) => new MainWindow().Show();
            app.Run();
        }
    }
}
