using System;
using System.Windows;
using LibUpdateList;

namespace UCAlarm
{
    /// <summary>
    /// The start: UCAlarm.exe TRAYREQUIRED|AUTOMATIC (UCRename). Up_list.xml is made anew with the automatic
    /// items, as the install completion makes it, and clsInfo is filled from it and the argument; the window is
    /// made inside the application's startup.
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static void Main(string[] args)
        {
            new clsMakeUpList().makeUpList(true);
            clsInfo.Fill(args.Length > 0 ? args[0] : "");
            App app = new App();
            app.Startup += (sender, e) => new MainWindow();
            app.Run();
        }
    }
}
