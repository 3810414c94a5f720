/*
 * Holds two helpers. One adds the tool-window extended style to a WPF window's handle so that
 * Alt-Tab skips the window. The other starts the counting program, hidden, from the install
 * folder, and returns without waiting for it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using LibGlobal;

namespace UCAlarm
{
    public class clsUtility
    {
        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_TOOLWINDOW = 0x00000080;

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Keeps the window out of Alt-Tab: a tool window.
        /// </summary>
        public void hiddenAltTab(WindowInteropHelper wndHelper)
        {
            // The current extended style is read and OR-ed with the flag, so other extended styles
            // stay set. The handle is zero until the window has been created, so this only takes
            // effect after that.
            SetWindowLong(wndHelper.Handle, GWL_EXSTYLE, GetWindowLong(wndHelper.Handle, GWL_EXSTYLE) | WS_EX_TOOLWINDOW);
        }

        /// <summary>
        /// Starts UCCounting.exe start when it is there, as QuaneTix does.
        /// </summary>
        public static void CountingUpload()
        {
            if (File.Exists(clsGlobal.PATH_INSTALL + @"\UCCounting.exe"))
            {
                Process process = new Process();
                process.StartInfo.FileName = clsGlobal.PATH_INSTALL + @"\UCCounting.exe";
                process.StartInfo.Arguments = "start";
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.Start();
            }
        }
    }
}
