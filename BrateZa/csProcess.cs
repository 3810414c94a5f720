/*
 * Launches, finds and kills processes by name, window title or id through
 * System.Diagnostics.Process. Most lookups and kills are limited to processes in the caller's
 * Windows session, compared through SessionId; Find_ProcessByName, Get_PrevInstance and
 * KIl_APP_ALL look across every session. Methods with a try block turn exceptions into a false
 * result rather than throwing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace BrateZa
{
    class csProcess
    {
        public bool Run_ShellWait(string sPath, string sSilent, bool bWait, ProcessWindowStyle oPWStyle)
        {
            bool bResult = false;

            try
            {
                Process ps = new Process();

                // A missing file returns false without starting anything; a null sSilent throws at
                // Trim and also ends as false.
                if (File.Exists(sPath))
                {
                    ps.StartInfo.FileName = sPath;

                    if (sSilent.Trim() != "")
                    {
                        // A leading space is put before the arguments; blank or whitespace-only
                        // input sets no arguments at all.
                        ps.StartInfo.Arguments = " " + sSilent;
                    }

                    ps.StartInfo.WindowStyle = oPWStyle;

                    ps.Start();

                    Thread.Sleep(200);

                    if (bWait)
                    {
                        // Polls HasExited every 500 ms and pumps pending window messages with
                        // Application.DoEvents, so a calling UI thread keeps responding. There is
                        // no timeout: this loops until the child exits.
                        while (true)
                        {
                            if (ps.HasExited)
                            {
                                break;
                            }

                            Thread.Sleep(500);
                            Application.DoEvents();
                        }
                    }

                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                bResult = false;
            }

            return (bResult);
        }

        public bool Get_PrevInstance
        {
            get
            {
                bool bFindInstance = false;

                Process currentProcess = Process.GetCurrentProcess();
                string pName = currentProcess.ProcessName;

                // The current process is counted too, so more than one match means another
                // instance with the same name is running, in any session.
                if (Process.GetProcessesByName(pName).Length > 1)
                {
                    bFindInstance = true;
                }

                return (bFindInstance);
            }
        }

        public bool Find_ProcessByName(string sPName)
        {
            bool bFindInstance = false;
            {
                // Matches processes in every session, unlike Find_Process.
                if (Process.GetProcessesByName(sPName).Length > 0)
                {
                    bFindInstance = true;
                }
            }

            return (bFindInstance);
        }

        public bool KIl_APP(string sProName)
        {
            #region Kill App
            try
            {
                Process[] oProcAry = Process.GetProcessesByName(sProName);
                foreach (Process oProc in oProcAry)
                {
                    // Only processes in the caller's session are killed. Returns true even when
                    // none matched. If one Kill throws, the loop stops there, earlier kills stand,
                    // and false is returned.
                    if (oProc.SessionId == System.Diagnostics.Process.GetCurrentProcess().SessionId)
                    {
                        oProc.Kill();
                    }
                }
                return (true);
            }
            catch (Exception ex)
            {
                return (false);
            }
            #endregion
        }

        public bool KIl_APP_ALL(string sProName)
        {
            #region Kill App
            try
            {
                Process[] oProcAry = Process.GetProcessesByName(sProName);
                foreach (Process oProc in oProcAry)
                {
                    // No session filter: every process with that name is killed, as far as access
                    // rights allow.
                    oProc.Kill();
                }
                return (true);
            }
            catch (Exception ex)
            {
                return (false);
            }
            #endregion
        }

        public bool KIl_FindWindow(string sWindowName)
        {
            #region Kill App
            try
            {
                Process[] oProcAry = Process.GetProcesses();
                foreach (Process oProc in oProcAry)
                {
                    // Exact, case-sensitive match on the main window title; processes without a
                    // window have an empty title and match only an empty sWindowName.
                    if (oProc.MainWindowTitle == sWindowName)
                    {
                        if (oProc.SessionId == System.Diagnostics.Process.GetCurrentProcess().SessionId)
                        {
                            oProc.Kill();
                        }
                    }
                }
                return (true);
            }
            catch (Exception ex)
            {
                return (false);
            }
            #endregion
        }

        public bool Find_Process(string sProName)
        {
            #region Find Process
            try
            {
                Process[] oProcAry = Process.GetProcessesByName(sProName);
                foreach (Process oProc in oProcAry)
                {
                    if (oProc.SessionId == System.Diagnostics.Process.GetCurrentProcess().SessionId)
                    {
                        return (true);
                    }
                }
                return (false);
            }
            catch (Exception ex)
            {
                return (false);
            }
            #endregion
        }

        public bool Find_ProcessByID(int iProID)
        {
            #region Find Process
            try
            {
                // GetProcessById throws when no process has that id, and the catch turns that into
                // false.
                Process oProc = Process.GetProcessById(iProID);

                if (oProc.SessionId == System.Diagnostics.Process.GetCurrentProcess().SessionId)
                {
                    return (true);
                }
                return (false);
            }
            catch (Exception ex)
            {
                return (false);
            }
            #endregion
        }

        public bool Find_ProcessByTitle(string sTitle)
        {
            #region Find Process
            try
            {
                Process[] oProcAry = Process.GetProcesses();
                foreach (Process oProc in oProcAry)
                {
                    if (oProc.MainWindowTitle == sTitle)
                    {
                        if (oProc.SessionId == System.Diagnostics.Process.GetCurrentProcess().SessionId)
                        {
                            return (true);
                        }
                    }
                }
                return (false);
            }
            catch (Exception ex)
            {
                return (false);
            }
            #endregion
        }
    }
}
