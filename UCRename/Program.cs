/*
 * Acts as a short-lived helper that replaces BrateZa.exe with a downloaded BrateZa.new and then
 * starts a follow-on program. Main only calls ReName_Autoupdate, which does the work only when the
 * first argument is one of three mode words. It first waits for BrateZa to stop, using
 * Find_Process to poll and Kill_APP to end every instance if the wait runs out. It then swaps the
 * file and launches UCAlarm.exe or QuaneTix.exe with the mode. All paths come from
 * Application.StartupPath, so the helper must sit in the same folder as the files it manages.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.IO;

namespace UCRename
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            ReName_Autoupdate();
        }

        private static void ReName_Autoupdate()
        {
            string[] s_GetCommandLineArgs = Environment.GetCommandLineArgs();
            string s_AutoType = string.Empty;

            // Index 0 holds the program's own path, so the mode word is at index 1; with no
            // argument the helper just exits.
            if (s_GetCommandLineArgs.Length > 1)
            {
                // The match ignores case and surrounding spaces, so " start " is accepted as
                // START.
                if (s_GetCommandLineArgs[1] != ""
                    && (s_GetCommandLineArgs[1].ToUpperInvariant().Trim() == "START"
                    || s_GetCommandLineArgs[1].ToUpperInvariant().Trim() == "TRAYREQUIRED"
                    || s_GetCommandLineArgs[1].ToUpperInvariant().Trim() == "AUTOMATIC"))
                {
                    // This normalized form, not the raw argument, is what the launched program
                    // receives.
                    s_AutoType = s_GetCommandLineArgs[1].ToUpperInvariant().Trim();

                    // Any exception in the wait or the file swap is swallowed, so the launch step
                    // below still runs even if BrateZa.exe was not replaced.
                    try
                    {
                        int i = 0;
                        // Polls about every 200 ms while any BrateZa process exists. The kill
                        // runs when i reaches 16, after about 16 × 200 ms ≈ 3.2 s, and it ends
                        // every instance with that name.
                        while(Find_Process("BrateZa"))
                        {
                            if(i > 15)
                            {
                                Kill_APP("BrateZa");
                                break;
                            }
                            Application.DoEvents();
                            Thread.Sleep(200);
                            i++;
                        }

                       
                        // With no BrateZa.new present, the existing BrateZa.exe is kept
                        // unchanged.
                        if (File.Exists(Application.StartupPath + "\\BrateZa.new"))
                        {
                            if (File.Exists(Application.StartupPath + "\\BrateZa.exe"))
                            {
                                // Clearing attributes first lets a read-only BrateZa.exe be
                                // deleted.
                                File.SetAttributes(Application.StartupPath + "\\BrateZa.exe", FileAttributes.Normal);
                                // The old file is deleted before the move because File.Move throws
                                // when the destination already exists.
                                File.Delete(Application.StartupPath + "\\BrateZa.exe");
                                Application.DoEvents();
                            }

                            // This also clears a read-only flag on the new file before it takes
                            // the executable's name.
                            File.SetAttributes(Application.StartupPath + "\\BrateZa.new", FileAttributes.Normal);
                            File.Move(Application.StartupPath + "\\BrateZa.new", Application.StartupPath + "\\BrateZa.exe");
                            Application.DoEvents();
                        }
                    }
                    catch (Exception) { }


                    // TRAYREQUIRED and AUTOMATIC start UCAlarm.exe. START starts
                    // QuaneTix.exe. Each target receives the same normalized mode string.
                    if (s_GetCommandLineArgs[1].ToUpperInvariant().Trim() == "TRAYREQUIRED"
                        || s_GetCommandLineArgs[1].ToUpperInvariant().Trim() == "AUTOMATIC")
                    {
                        if (File.Exists(Application.StartupPath + "\\UCAlarm.exe"))
                        {
                            Process iProcess = new Process();

                            iProcess.StartInfo.FileName = Application.StartupPath + "\\UCAlarm.exe";
                            iProcess.StartInfo.Arguments = s_AutoType;
                            iProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                            iProcess.Start();

                            // The short pause gives the started program a moment before this
                            // helper exits.
                            Thread.Sleep(200);
                        }
                    }
                    else
                    {
                        if (File.Exists(Application.StartupPath + "\\QuaneTix.exe"))
                        {
                            Process iProcess = new Process();

                            iProcess.StartInfo.FileName = Application.StartupPath + "\\QuaneTix.exe";
                            iProcess.StartInfo.Arguments = s_AutoType;
                            iProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                            iProcess.Start();

                            Thread.Sleep(200);
                        }
                    }
                }
            }

            Application.Exit();
        }

        /// <summary>
        /// Returns true when at least one process with this name exists. The name has no .exe
        /// suffix. An error while listing processes counts as none found, which ends the caller's
        /// wait loop.
        /// </summary>
        private static bool Find_Process(string sProName)
        {
            try
            {
                Process[] myProcesses = Process.GetProcessesByName(sProName);
                // The loop returns on its first element, so it only tests whether the array is
                // non-empty.
                foreach (Process instance in myProcesses)
                {
                    return true;
                }

                return false;
            }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// Kills each matching process and waits for it to exit before moving to the next. If any
        /// kill throws, it returns false and leaves the remaining instances untouched.
        /// </summary>
        private static bool Kill_APP(string sProName)
        {
            try
            {
                Process[] myProcesses = Process.GetProcessesByName(sProName);
                foreach (Process instance in myProcesses)
                {
                    instance.Kill();
                    instance.WaitForExit();
                }

                return true;
            }
            catch (Exception) { return false; }
        }
    }
}
