using System;
using System.Windows;
using QuaneTix.Utils;

namespace QuaneTix
{
    /// <summary>
    /// The start: QuaneTix.exe START (UCRename) or TRAYREQUIRED (UCAlarm); a handed-over install
    /// (clsGlobal.File_TAKEOVER) starts it as TakeOver.
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static void Main(string[] args)
        {
            clsLIUInfo.Instance.SetStartType(args.Length > 0 ? args[0] : "");
            new App().Run(new MainWindow());
        }
    }
}
