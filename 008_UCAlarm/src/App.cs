using System;
using System.Windows;

namespace UCAlarm
{
    /// <summary>
    /// The start: UCAlarm.exe TRAYREQUIRED|AUTOMATIC (UCRename). clsInfo is filled from Up_list.xml and the
    /// argument; the window is made inside the application's startup.
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static void Main(string[] args)
        {
            clsInfo.Fill(args.Length > 0 ? args[0] : "");
            App app = new App();
            app.Startup += (sender, e) => new MainWindow();
            app.Run();
        }
    }
}
