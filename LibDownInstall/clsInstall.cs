/*
 * Runs a list of update items in order on a BackgroundWorker. For each item it may first run a
 * self-extracting archive, then launches the setup and polls until it exits: MSI files go through
 * ShellExecute, MSU through WUSA, INF through PNPUtil, and BAT or other executables are started
 * directly. It can also wait for an optional named process, and afterwards deletes the extracted
 * files. InstallStart stores the list, the silent flag and an optional install type in fields that
 * DoWork passes to Install, while InstallClose only sets a flag that is checked between items.
 * Progress is a percentage split evenly over the items and is sent through ReportProgress,
 * alongside completion, error, per-item start and count events. A Run registry value and an XML
 * run-info file keep state across restarts, and an item flagged for reboot can restart the machine
 * and exit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using System.Net.Sockets;
using System.IO;
using System.Management;
using System.ComponentModel;
using LibGlobal;
using System.Runtime.InteropServices;
using System.Xml;



/// <summary>
/// 다운로드 및 설치 작업을 수행
/// </summary>

namespace LibDownInstall
{
    public class clsInstall
    {
        /// <summary>
        /// 실행 옵션
        /// </summary>
        public enum ShowCommands
        {
            /// <summary>
            /// Values match the Win32 nShowCmd constants passed to ShellExecute, and aliases such
            /// as SW_NORMAL share a value. This class uses only SW_HIDE for silent MSI runs and
            /// SW_SHOWNORMAL otherwise.
            /// </summary>
            SW_HIDE = 0,
            SW_SHOWNORMAL = 1,
            SW_NORMAL = 1,
            SW_SHOWMINIMIZED = 2,
            SW_SHOWMAXIMIZED = 3,
            SW_MAXIMIZE = 3,
            SW_SHOWNOACTIVATE = 4,
            SW_SHOW = 5,
            SW_MINIMIZE = 6,
            SW_SHOWMINNOACTIVE = 7,
            SW_SHOWNA = 8,
            SW_RESTORE = 9,
            SW_SHOWDEFAULT = 10,
            SW_FORCEMINIMIZE = 11,
            SW_MAX = 11
        }

        #region Event Handler(s)
        /// <summary>
        /// Forwarded unchanged from the worker's ProgressChanged. ProgressPercentage is the overall
        /// percent, and UserState is the current item's Title; it is 0 on the first report and an
        /// empty string on the final one.
        /// </summary>
        public delegate void EventHandlerProgressChanged(object sender, ProgressChangedEventArgs e);
        public event EventHandlerProgressChanged ProgressChanged;

        /// <summary>
        /// cancellationPending and downLoadError carry the CancellationPending and isInstallError
        /// fields at completion, so a handler can tell a user stop or a failed item apart from a
        /// clean run.
        /// </summary>
        public delegate void EventHandlerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e, bool cancellationPending, bool downLoadError);
        public event EventHandlerRunWorkerCompleted RunWorkerCompleted;

        public delegate void EventHandlerInstallChanged(double totalfilesize, double filesize, int fileindex);
        public event EventHandlerInstallChanged InstallChanged;

        /// <summary>
        /// Raised directly on the worker thread for every item, RUN items included, with a
        /// one-based index and the total count, before that item is handled.
        /// </summary>
        public delegate void EventHandlerFileInstallCountChanged(object sender, clsStruct.UP_ITEM currentSetupItem, int currentIndex, int TotalCount);
        public event EventHandlerFileInstallCountChanged InstallCountChanged;

        /// <summary>
        /// Raised on the worker thread with the exception from any step inside an item's try block;
        /// the loop then moves on to the next item.
        /// </summary>
        public delegate void EventHandlerInstallError(Exception e);
        public event EventHandlerInstallError InstallError;
        
        /// <summary>
        /// Raised on the worker thread just before an item that is not a RUN item is processed.
        /// </summary>
        public delegate void EventHandlerInstallStart(clsStruct.UP_ITEM item);
        public event EventHandlerInstallStart InstallStarted;
#endregion

        private const int OFFSET = 0;
        #region Member variable(s)
        /// <summary>
        /// Created once in the constructor and reused for every install run.
        /// </summary>
        private BackgroundWorker BGWInstall;
        /// <summary>
        /// Holds the caller's list reference from InstallStart, and the worker enumerates it with
        /// foreach, so changing the list during a run makes the enumeration throw.
        /// </summary>
        private List<clsStruct.UP_ITEM> FileList = new List<clsStruct.UP_ITEM>();
        /// <summary>
        /// Set by InstallClose and cleared by InstallStart. Install reads it only at the top of
        /// each item, so a setup that is already running is still waited out.
        /// </summary>
        private bool CancellationPending = false;
        /// <summary>
        /// Set when any item throws and handed to RunWorkerCompleted handlers as downLoadError.
        /// </summary>
        private bool isInstallError = false;
        private bool isSilentInstall = false;
        /// <summary>
        /// Kept across calls: the two-argument InstallStart reuses whatever the last three-argument
        /// call set. ALL enables reboot handling, AUTO skips the Run-key entry, and BeforeConCheck
        /// writes run info.
        /// </summary>
        private clsEnum.InstallType InstallType = clsEnum.InstallType.ALL;
        #endregion


        /// <summary>
        /// 생성자
        /// </summary>
        public clsInstall()
        {
            // Wires the worker once. Cancellation support is enabled so CancelAsync does not
            // throw, although Install reads its own flag instead.
            BGWInstall = new BackgroundWorker();

            BGWInstall.WorkerSupportsCancellation = true;
            BGWInstall.WorkerReportsProgress = true;
            BGWInstall.DoWork += new DoWorkEventHandler(BGWInstall_DoWork);
            BGWInstall.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BGWInstall_RunWorkerCompleted);
            BGWInstall.ProgressChanged += new ProgressChangedEventHandler(BGWInstall_ProgressChanged);
            BGWInstall.Disposed += new EventHandler(BGWInstall_Disposed); 
        }

        /// <summary>
        /// 설치 시작
        /// </summary>
        /// <param name="InstallList"></param>
        /// <param name="isSilent"></param>
        public void InstallStart(List<clsStruct.UP_ITEM> InstallList, bool isSilent
)
        {
            try
            {
                // An empty list returns before the worker starts, so no RunWorkerCompleted event
                // follows.
                if (InstallList.Count == 0)
                {
                    return;
                }
                // These fields are read by DoWork on the worker thread, so they must be set before
                // RunWorkerAsync is called.
                this.isSilentInstall = isSilent;
                this.FileList = InstallList;
                this.CancellationPending = false;
                this.isInstallError = false;
                
                // If the worker is still busy, RunWorkerAsync throws InvalidOperationException and
                // the empty catch drops the request.
                BGWInstall.RunWorkerAsync();
            }
            catch { }
        }

        public void InstallStart(List<clsStruct.UP_ITEM> InstallList, bool isSilent,clsEnum.InstallType installType)
        {
            try
            {
                // Stored before delegating, so the shared overload and Install see the new type.
                this.InstallType = installType;
                InstallStart(InstallList, isSilent);
            }
            catch { }
        }

        /// <summary>
        /// Worker 가 작업을 시작하는 시점에서의 이벤트 핸들러
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BGWInstall_DoWork(object sender, DoWorkEventArgs e)
        {
            // The bool result is discarded; outcome reaches callers only through the events.
            Install(this.FileList, this.isSilentInstall);
        }
        /// <summary>
        /// 다운로드 중지
        /// </summary>
        public void InstallClose()
        {
            // The field is what Install checks. CancelAsync alone would not stop the loop, because
            // Install never reads the worker's own pending state.
            this.CancellationPending = true;
            BGWInstall.CancelAsync();
        }

        private void BGWInstall_Disposed(object sender, EventArgs e)
        {
            
        }

        private void BGWInstall_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                // Called without a null check, so with no subscriber the NullReferenceException
                // lands in the empty catch; handler exceptions are swallowed the same way.
                ProgressChanged(sender,e);
            }
            catch
            { }
        }

        private void BGWInstall_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Same pattern as the progress forwarder: no subscriber or a throwing handler is
                // silently ignored.
                RunWorkerCompleted(sender,e,this.CancellationPending,isInstallError);
            }
            catch
            { }
        }

        /// <summary>
        /// 일반 파일복사 및 자식 프로세스의 정상적인 종료를 대기하는 형태의 설치
        /// </summary>
        /// <param name="FileList">설치 리스트</param>
        /// <param name="isSilent">무인설치 여부</param>
        /// <returns>설치여부 결과</returns>
        public bool Install(List<clsStruct.UP_ITEM> FileList, bool isSilent)
        {
            // 파일 리스트가 엄으면 성공으로 리턴
            if (FileList.Count == 0)
            {
                // Also keeps the division below from ever seeing a zero count.
                return true;
            }

            int iCnt = 0; //진행 개수
            int step = 0; //진행 단계
            int stepSize = 0;
            double prog = 0;


            int fileCnt = FileList.Count;
            // Integer share of 100 per item. With 3 items stepSize is 33, so the last item ends at
            // 99, not 100; with more than 100 items it is 0 and the bar stays at 0.
            stepSize = 100 / fileCnt;
            this.BGWInstall.ReportProgress(0, 0);

            foreach (clsStruct.UP_ITEM item in FileList)
            {
                // Checked before iCnt is incremented, so a cancelled run leaves iCnt below the
                // list count.
                if (this.CancellationPending)
                    break;

                bool IsInfInstall = false;

                iCnt++;

                // Before the first of several items, a Run-key value is written that starts a
                // continuation helper at the next logon if a reboot interrupts the list. AUTO runs
                // skip this.
                if (iCnt == 1 && FileList.Count > 1 && InstallType != clsEnum.InstallType.AUTO)
                {
                    SetRebooting(true);
                }

                // Removed again when the last item is reached and before it installs, so a reboot
                // triggered by the last item does not relaunch the helper.
                if (FileList.Count == iCnt)
                {
                    SetRebooting(false);
                }

                // Raise InstallCount Changed Event
                if (InstallCountChanged != null)
                    InstallCountChanged(this, item, iCnt, FileList.Count);

                // 실행만하고 패스
                if (item.RunSetup == clsEnum.RunSetup.RUN)
                {
                    // RUN items only move the bar to the end of their slot; nothing is launched
                    // and no start event is raised.
                    step = stepSize * iCnt;
                    prog = step;

                    this.BGWInstall.ReportProgress(step,item.Title);
                    continue;
                }

                if (InstallStarted != null)
                {
                    InstallStarted(item);
                }

                // 자동 설치 항목은 실행 정보를 남김 (clsRunAutomaticItem이 다시 실행할지 판단)
                if (InstallType == clsEnum.InstallType.BeforeConCheck)
                {
                    // Marks the item as started and adds one to its count before anything runs.
                    // This call is outside the item's try, so a failure here leaves Install
                    // entirely.
                    SaveRunInfo(item.ID, "1", "0", 1);
                }

                string InstallSETUP;

                string InstallDIR;

                string InstallPARAMETER;

                string InstallSilentPARAMETER;

                string InstallSilentUpdatePARAMETER;

                string InstallFindProcess;

                string InstallZIPPath;

                string FileSRC;



                string CommandPARAM;



                InstallSETUP = item.InstallEXEName;

                InstallDIR = item.InstallDirectory;

                InstallPARAMETER = item.InstallParameter;

                InstallSilentPARAMETER = item.InstallSilentParameter;

                InstallSilentUpdatePARAMETER = item.InstallSilentUpdateParameter;



                InstallFindProcess = item.InstallFindProcess;

                InstallZIPPath = item.InstallZIPPath;

                FileSRC = item.FileSrc;



                // Each item's slot is split into 5% before extraction, 5% after, 80% for the setup
                // wait, and a remainder absorbed when prog snaps to stepSize * iCnt. With 4 items
                // stepSize is 25: item 2 starts at 25, reaches 26.25 here and 27.5 after
                // extraction.
                prog = prog + (stepSize * 0.05);

                this.BGWInstall.ReportProgress((int)prog, item.Title);

                try
                {
                    // Extraction runs only for these exact uppercase source values. The archive
                    // path is executed as a program in a hidden window and polled every 500 ms
                    // until it exits, with no timeout.
                    if (FileSRC == "NETWORK" || FileSRC == "HDD")
                    {
                        //압축파일을 푼다
                        if (File.Exists(InstallZIPPath))
                        {
                            Process procUnZIP = new Process();

                            procUnZIP.StartInfo.FileName = InstallZIPPath;

                            procUnZIP.StartInfo.WindowStyle =
                                ProcessWindowStyle.Hidden;



                            procUnZIP.Start();

                            while (true)
                            {
                                if (procUnZIP.HasExited)
                                {
                                    break;
                                }
                                Thread.Sleep(500);
                            }
                        }
                    }

                    prog = prog + (stepSize * 0.05);

                    this.BGWInstall.ReportProgress((int)prog, item.Title);


                    // setupstepSize is the 80% share, and progPos tracks how much of it the wait
                    // loops have added, so the later top-up never exceeds it. With stepSize 25 it
                    // is 20, and each 5% tick adds 1.
                    double setupstepSize = stepSize * 0.8;
                    double progPos = 0;
                    ProcessStartInfo processStartInfo = new ProcessStartInfo();
                    
                    // If the setup file is missing, nothing is launched and no process wait runs.
                    // The item still gets its full progress, cleanup and run-info end mark.
                    if (File.Exists(InstallSETUP))
                    {
                        FileInfo fi = new FileInfo(InstallSETUP);
                        if (fi.Extension.ToUpper() == ".MSI")
                        {
                            // When more than one msiexec process exists, every one is killed. The
                            // wait below ends only once at most one remains, so leftover instances
                            // would otherwise keep it open.
                            if(Process.GetProcessesByName("msiexec").Length > 1)
                            {
                                foreach (Process pc in Process.GetProcessesByName("msiexec"))
                                {
                                    pc.Kill();
                                }
                            }

                            ShowCommands cmd = ShowCommands.SW_HIDE;

                            string ChgInstallParam;
                            if(isSilent == true)
                            {
                                // An UPDATED item uses the silent-update parameters unless they
                                // are empty or "0"; otherwise it uses the plain silent ones.
                                // Visible mode uses the normal parameters and a normal window.
                                if(item.Setup == clsEnum.Setup.UPDATED && InstallSilentUpdatePARAMETER != "" && InstallSilentUpdatePARAMETER != "0")
                                {
                                    ChgInstallParam = InstallSilentUpdatePARAMETER;
                                } else {
                                    ChgInstallParam = InstallSilentPARAMETER;
                                }
                            } else {
                                ChgInstallParam = InstallPARAMETER;
                                cmd = ShowCommands.SW_SHOWNORMAL;
                            }

                            // Here %curdir% resolves to the MSI's own folder. ShellExecute gets an
                            // empty working directory and the show command chosen above.
                            CommandPARAM = ReplaceOption(ChgInstallParam,Path.GetDirectoryName(InstallSETUP) );
                            ShellExecute(
                                        IntPtr.Zero,
                                        "open",
                                        InstallSETUP,
                                        CommandPARAM,
                                        "",
                                        cmd
                                        );

                            //카운팅 발먼
                            if(item.FileSrc.ToUpper() == "HDD" || item.FileSrc.ToUpper() == "NETWORK")
                            {
                                // Records an install try through clsCounting after the launch,
                                // whether or not it succeeded. The source test here ignores case,
                                // unlike the extraction test.
                                clsCounting countClass = new clsCounting();
                                countClass.AddInstallCountingXML(clsCounting.CNT_TYPE.InstallTry, item);
                            }

                            // ShellExecute returns no process handle, so completion is detected by
                            // polling every 2 s until at most one msiexec process remains. Each
                            // poll adds 5% of the setup share until that share is used up.
                            while (true)
                            {
                                if (Process.GetProcessesByName("msiexec").Length <= 1)
                                {
                                    break;
                                }
                                if (setupstepSize > progPos)
                                {
                                    progPos = progPos + (setupstepSize * 0.05);

                                    prog = prog + (setupstepSize * 0.05);



                                    this.BGWInstall.ReportProgress((int)prog, item.Title);
                                }
                                Thread.Sleep(2000);
                            }

                        }
                        else
                        {
                            if (fi.Extension.ToUpper() == ".MSU") {
                                // Every running WUSA process is killed first. WUSA is then started
                                // from the system folder, with the quoted MSU path placed ahead of
                                // the chosen parameters.
                                Process[] Ps = Process.GetProcessesByName("WUSA");

                                //WUSA process Kill
                                foreach (Process pc in Ps)
                                {
                                    pc.Kill();
                                }

                                processStartInfo.FileName = Environment.GetFolderPath(Environment.SpecialFolder.System) + "\\" + "WUSA.exe";

                                processStartInfo.UseShellExecute = false;


                                if (isSilent == true)
                                {
                                    if (item.Setup == clsEnum.Setup.UPDATED && InstallSilentUpdatePARAMETER != "" && InstallSilentUpdatePARAMETER != "0")
                                    {
                                        CommandPARAM = "\"" + InstallSETUP + "\" " + InstallSilentUpdatePARAMETER;
                                    }
                                    else
                                    {
                                        CommandPARAM = "\"" + InstallSETUP + "\" " + InstallSilentPARAMETER;
                                    }
                                    processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                }
                                else
                                {
                                    CommandPARAM = "\"" + InstallSETUP + "\" " + InstallPARAMETER;
                                    processStartInfo.WindowStyle = ProcessWindowStyle.Normal;
                                }
                            }
                            else if (
                                fi.Extension.ToUpper() == ".INF"
                                )
                            {
                                // INF files always go through PNPUtil with -i -a in a hidden
                                // window, ignoring isSilent and the item's own parameters.
                                IsInfInstall = true;
                                processStartInfo.FileName = Environment.GetFolderPath(Environment.SpecialFolder.System) + "\\" + "PNPUtil.exe";

                                processStartInfo.UseShellExecute = false;

                                InstallSilentPARAMETER = "-i -a \"" + InstallSETUP + "\"";
                                CommandPARAM = InstallSilentPARAMETER;

                                processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                            }
                            else if (fi.Extension.ToUpper() == ".BAT")
                            {
                                // The batch file is started directly with UseShellExecute false;
                                // the parameters and window follow the same silent and update rule
                                // as the MSI branch.
                                processStartInfo.FileName = InstallSETUP;

                                processStartInfo.UseShellExecute = false;

                                if (isSilent == true)
                                {
                                    if (item.Setup == clsEnum.Setup.UPDATED && InstallSilentUpdatePARAMETER != "" && InstallSilentUpdatePARAMETER != "0")
                                    {
                                        CommandPARAM = InstallSilentUpdatePARAMETER;
                                    }
                                    else
                                    {
                                        CommandPARAM = InstallSilentPARAMETER;
                                    }
                                    processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                }
                                else
                                {
                                    CommandPARAM = InstallPARAMETER;
                                    processStartInfo.WindowStyle = ProcessWindowStyle.Normal;
                                }
                            }
                            else
                            {
                                // Any other extension is started directly as a program, with the
                                // same parameter and window rule.
                                processStartInfo.FileName = InstallSETUP;

                                processStartInfo.UseShellExecute = false;

                                if (isSilent == true)
                                {
                                    if (item.Setup == clsEnum.Setup.UPDATED && InstallSilentUpdatePARAMETER != "" && InstallSilentUpdatePARAMETER != "0")
                                    {
                                        CommandPARAM = InstallSilentUpdatePARAMETER;
                                    }
                                    else
                                    {
                                        CommandPARAM = InstallSilentPARAMETER;
                                    }
                                    processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                }
                                else
                                {
                                    CommandPARAM = InstallPARAMETER;
                                    processStartInfo.WindowStyle = ProcessWindowStyle.Normal;
                                }
                            }



                            bool redirectionDisabled = false;

                            IntPtr OldValue = IntPtr.Zero;
                            // On a 64-bit OS, only the INF case turns off WOW64 file redirection
                            // around the launch and wait, so the system-folder path reaches the
                            // native PNPUtil. The revert below runs only if the disable call
                            // reported success.
                            if (Environment.Is64BitOperatingSystem && IsInfInstall == true)
                            {
                                redirectionDisabled = Wow64DisableWow64FsRedirection(ref OldValue);
                            }


                            // The parent of the executable path is its folder: for
                            // D:\Pkg\setup.exe the working directory becomes D:\Pkg, while WUSA
                            // and PNPUtil get the system folder. The process-wide current
                            // directory changes too and stays changed after the item.
                            DirectoryInfo parent = new DirectoryInfo(processStartInfo.FileName);

                            processStartInfo.WorkingDirectory = parent.Parent.FullName;
                            Environment.CurrentDirectory = parent.Parent.FullName;


                            // %curdir% therefore means the launched program's folder, which for
                            // MSU and INF is the system folder rather than the package folder.
                            CommandPARAM = ReplaceOption(CommandPARAM, Environment.CurrentDirectory);

                            processStartInfo.Arguments = CommandPARAM;




                            Process proc = new Process();

                            proc.StartInfo = processStartInfo;
                            proc.Start();
                            
                            //카운팅 발먼
                            if (item.FileSrc.ToUpper() == "HDD" || item.FileSrc.ToUpper() == "NETWORK")
                            {
                                clsCounting countClass = new clsCounting();
                                countClass.AddInstallCountingXML(clsCounting.CNT_TYPE.InstallTry, item);
                            }


                            DateTime SetupStartTime = DateTime.Now;
                            // Waits for the launched process, polling every 2 s and adding 5% of
                            // the setup share per poll until progPos reaches it; there is no
                            // timeout.
                            while (true)
                            {
                                if (proc.HasExited)
                                {
                                    break;
                                }

                                if (setupstepSize > progPos)
                                {
                                    progPos = progPos + (setupstepSize * 0.05);

                                    prog = prog + (setupstepSize * 0.05);



                                    this.BGWInstall.ReportProgress((int)prog, item.Title);
                                }
                                Thread.Sleep(2000);
                            }

                            if (Environment.Is64BitOperatingSystem && IsInfInstall == true)
                            {
                                if (redirectionDisabled)
                                {
                                    Wow64RevertWow64FsRedirection(OldValue);
                                }
                            }
                        }

                        /*****************예외처리******************/

                        if (InstallFindProcess.Trim() != "" && InstallFindProcess.Trim() != "0")
                        {

                            // The split only picks the match mode. "setup.exe" gives an exact WMI
                            // Name match, ".exe" (empty first part) an ends-with match over all
                            // processes, and a name with no dot a prefix match on ProcessName.
                            string[] FindProcess = InstallFindProcess.Split('.');



                            if (FindProcess.Length >= 2)
                            {

                                //파일명
                                if (FindProcess[0] != "")
                                {
                                    while (true)
                                    {
                                        bool sts = false;
                                        try
                                        {
                                            // Backslashes and single quotes are escaped for the
                                            // WQL string literal, and the first returned row is
                                            // enough to keep waiting.
                                            string safeProcessName = InstallFindProcess.Replace("\\", "\\\\").Replace("'", "\\'");
                                            using (ManagementObjectSearcher moSearch = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Process WHERE Name = '" + safeProcessName + "'"))

                                            foreach (ManagementObject wmiProcess in moSearch.Get())
                                            {
                                                sts = true;
                                                break;
                                            }
                                        }
                                        catch (Exception) { }

                                        // A WMI failure leaves sts false, which ends the wait as
                                        // if the process were gone.
                                        if (sts == false)
                                        {
                                            break;
                                        }

                                        Thread.Sleep(2000);

                                        if (setupstepSize > progPos)
                                        {
                                            progPos = progPos + (setupstepSize * 0.05);

                                            prog = prog + (setupstepSize * 0.05);



                                            this.BGWInstall.ReportProgress((int)prog, item.Title);
                                        }

                                    }
                                }
                                else //경로
                                {
                                    while (true)
                                    {
                                        bool sts = false;
                                        try
                                        {

                                            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Process"))

                                            foreach (ManagementObject process in searcher.Get())
                                            {

                                                try
                                                {
                                                    // Names are compared by suffix, ignoring case; a row
                                                    // whose Name cannot be read is skipped.
                                                    if (process["Name"].ToString().ToLowerInvariant().EndsWith(InstallFindProcess.ToLowerInvariant()))
                                                    {
                                                        sts = true;
                                                        break;
                                                    }
                                                }
                                                catch (Exception) { }
                                            }
                                        }

                                        catch (Exception) { }



                                        if (sts == false)
                                        {
                                            break;
                                        }


                                        Thread.Sleep(2000);



                                        if (setupstepSize > progPos)
                                        {

                                            progPos = progPos + (setupstepSize * 0.05);

                                            prog = prog + (setupstepSize * 0.05);



                                            this.BGWInstall.ReportProgress((int)prog, item.Title);

                                        }
                                    }
                                }
                            }
                            else //경로로 함
                            {
                                while (true)
                                {
                                    bool sts = false;
                                    // ProcessName carries no .exe suffix, so the prefix match
                                    // suits names without a dot. This loop adds 10% of the setup
                                    // share per poll instead of 5%.
                                    Process[] processes = Process.GetProcesses();

                                    foreach (Process pc in processes)
                                    {
                                        try
                                        {
                                            if (pc.ProcessName.ToLowerInvariant().StartsWith(InstallFindProcess.ToLowerInvariant()))
                                            {
                                                sts = true;
                                                break;
                                                
                                            }
                                        }
                                        catch (Exception) { }
                                    }
                                    if (sts == false)
                                    {
                                        break;
                                    }

                                    Thread.Sleep(2000);

                                    if (setupstepSize > progPos)
                                    {
                                        progPos = progPos + (setupstepSize * 0.1);

                                        prog = prog + (setupstepSize * 0.1);



                                        this.BGWInstall.ReportProgress((int)prog, item.Title);
                                    }
                                }
                            }
                        }
                    }

                    // Tops up to the full 80% share whatever the loops added: with setupstepSize
                    // 20 and progPos 7, prog gains 13.
                    prog = prog + setupstepSize - progPos;

                    this.BGWInstall.ReportProgress((int)prog, item.Title);

                    // Reset so the next item's wait loops start their share from zero.
                    progPos = 0;





                    // For extracted sources, everything in the archive's folder except the archive
                    // itself is deleted: all subfolders recursively and all other files.
                    // Attributes are reset to Normal first so read-only files can be removed, and
                    // each failure is ignored.
                    if (FileSRC == "NETWORK" || FileSRC == "HDD")
                    {
                        try
                        {
                            string OutFolderPath = Path.GetDirectoryName(InstallZIPPath);



                            if (Directory.Exists(OutFolderPath))
                            {
                                string[] FolderArray = Directory.GetDirectories(OutFolderPath);

                                foreach (string dirPath in FolderArray)
                                {
                                    try
                                    {
                                        Directory.Delete(dirPath, true);
                                    }
                                    catch (Exception)
                                    { }
                                }





                                string[] fileArray = Directory.GetFiles(OutFolderPath);

                                string findFileName = Path.GetFileName(InstallZIPPath);

                                foreach (string fileName in fileArray)
                                {
                                    try
                                    {
                                        if (Path.GetFileName(fileName) != findFileName)
                                        {
                                            File.SetAttributes(fileName, FileAttributes.Normal);

                                            File.Delete(fileName);
                                        }
                                    }
                                    catch (Exception)
                                    { }
                                }
                            }
                        }
                        catch (Exception)
                        { }
                    }

                    // Marks the item as ended without changing its count; this is skipped when the
                    // item threw.
                    if (InstallType == clsEnum.InstallType.BeforeConCheck)
                    {
                        SaveRunInfo(item.ID, "1", "1", 0);
                    }

                    // Snaps to the end of this item's slot and drops any fraction; for item 2 of 4
                    // this is 50.
                    step = stepSize * iCnt;

                    prog = step;

                    this.BGWInstall.ReportProgress(step, item.Title);

                    Thread.Sleep(1000);

                    // Only ALL runs honour an item's reboot flag. A forced immediate restart is
                    // requested, messages are pumped for about 20 s, and the process exits, so
                    // later items are not run by this process.
                    if (InstallType == clsEnum.InstallType.ALL)
                    {
                        if (item.Reboot == clsEnum.UPReboot.ON)
                        {
                            Process.Start("Shutdown.exe", "-r -f -t 00");
                            for (int i = 0; i < 20; i++)
                            {
                                Application.DoEvents();
                                Thread.Sleep(1000);
                            }
                            Environment.Exit(0);
                        }
                    }

                }
                catch (Exception ex)
                {
                    // An exception from any step skips the rest of this item, including cleanup
                    // and the end mark, and the loop continues with the next item.
                    isInstallError = true;
                    if (InstallError != null)
                        InstallError(ex);
                }
                
            }

            // True only when the loop was not cancelled before the last item.
            if (FileList.Count == iCnt)
            {
                SetRebooting(false);
            }


            // Final report with an empty title. step is the slot end of the last item that
            // completed or was a RUN item, not necessarily 100.
            this.BGWInstall.ReportProgress(step, "");

            Thread.Sleep(1000);

            // Always true once the loop ends; failures are visible only through isInstallError and
            // InstallError.
            return true;

        }

        /// <summary>
        /// 설치후 실행정보를 남김
        /// </summary>
        /// <param name="strID"></param>
        /// <param name="strSetupStart"></param>
        /// <param name="strSetupEnd"></param>
        /// <param name="iCount"></param>
        public void SaveRunInfo(string strID, string strSetupStart, string strSetupEnd, int iCount)
        {
            // Per-item run state lives in this XML file as root/item elements with id, setupstart,
            // setupend and count attributes.
            string SetupXPath = clsGlobal.FILE_AUTOUPDATE;



            XmlDocument xmlDoc = new XmlDocument();
            XmlNode xmlNode;



            // A missing file is first created with an empty root element. This step is outside the
            // try, so a write failure reaches the caller.
            if (File.Exists(SetupXPath) == false)
            {
                XmlTextWriter writer = new XmlTextWriter(SetupXPath, null);
                writer.Formatting = Formatting.Indented;
                writer.WriteStartDocument(false);
                writer.WriteStartElement("root");
                writer.WriteEndElement();
                writer.Flush();
                writer.Close();
            }



            try
            {
                // Looks up the item element whose id attribute equals strID directly under root.
                xmlDoc.Load(SetupXPath);


                //기존의 정보를 가져옴
                xmlNode = xmlDoc.SelectSingleNode("root/item[@id='" + strID + "']");


                //만약에 기존의 정보가 없다면 추가함
                if (xmlNode != null)
                {
                    // For an existing entry, count accumulates, and setupstart and setupend are
                    // overwritten only while they are not yet "1", so once set they stay set. A
                    // first BeforeConCheck run writes 1/0 with count 1, and success changes end to
                    // 1 with count still 1; a second run gives count 2 with both staying 1. A
                    // missing attribute throws and the whole save is dropped.
                    string OldCount = xmlNode.Attributes.GetNamedItem("count").Value;
                    string oldSetupStart = xmlNode.Attributes.GetNamedItem("setupstart").Value;
                    string oldSetupEnd = xmlNode.Attributes.GetNamedItem("setupend").Value;

                    int int1 = 0;
                    // A count that is not numeric restarts from zero.
                    if (int.TryParse(OldCount, out int1) == false)
                    {
                        int1 = 0;
                    }
                    iCount = int1 + iCount;

                    if (oldSetupStart != "1")
                    {
                        xmlNode.Attributes.GetNamedItem("setupstart").Value = strSetupStart;
                    }
                    if (oldSetupEnd != "1")
                    {
                        xmlNode.Attributes.GetNamedItem("setupend").Value = strSetupEnd;
                    }
                    xmlNode.Attributes.GetNamedItem("count").Value = iCount.ToString();

                }
                else
                {
                    // A new entry takes the values exactly as passed.
                    XmlNode root = xmlDoc.DocumentElement;
                    XmlElement newItem = xmlDoc.CreateElement("item");
                    XmlAttribute att_id = xmlDoc.CreateAttribute("id");
                    att_id.Value = strID;

                    XmlAttribute att_nstart = xmlDoc.CreateAttribute("setupstart");
                    att_nstart.Value = strSetupStart;

                    XmlAttribute att_nend = xmlDoc.CreateAttribute("setupend");
                    att_nend.Value = strSetupEnd;

                    XmlAttribute att_count = xmlDoc.CreateAttribute("count");
                    att_count.Value = iCount.ToString();

                    newItem.SetAttributeNode(att_id);
                    newItem.SetAttributeNode(att_nstart);
                    newItem.SetAttributeNode(att_nend);
                    newItem.SetAttributeNode(att_count);

                    root.AppendChild(newItem);
                }
                // Any load, lookup or save error is swallowed, leaving the file as it was.
                xmlDoc.Save(SetupXPath);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Writes or removes a current-user Run value that launches UCContinue.exe from
        /// clsGlobal.PATH_INSTALL with the argument continue. Returns true whenever the Run key
        /// opened for writing, even if removal failed, and false otherwise.
        /// </summary>
        public bool SetRebooting(bool bSetting)
        {
            try
            {
                string startUpKeyLocation = "Software\\Microsoft\\Windows\\CurrentVersion\\Run";
                Microsoft.Win32.RegistryKey registryKey;

                // A 64-bit OS uses the default registry view, and any other OS uses the 32-bit
                // view.
                if (Environment.Is64BitOperatingSystem == true)
                {
                    registryKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.CurrentUser, Microsoft.Win32.RegistryView.Default);
                }
                else
                {
                    registryKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.CurrentUser, Microsoft.Win32.RegistryView.Registry32);
                }

                Microsoft.Win32.RegistryKey subReg = registryKey.OpenSubKey(startUpKeyLocation, true);
                if (subReg != null)
                {
                    if (bSetting == true)
                    {
                        subReg.SetValue("SELSALIO Update Center Continue", "\"" + clsGlobal.PATH_INSTALL + "\\UCContinue.exe\" continue", Microsoft.Win32.RegistryValueKind.String);
                    }
                    else
                    {
                        // DeleteValue throws when the value is absent; that is ignored, so
                        // removing twice is harmless.
                        try
                        {
                            subReg.DeleteValue("SELSALIO Update Center Continue");
                        }
                        catch { }
                    }
                    return true;
                }
            }
            catch { }
            return false;
        }


 

        /// <summary>
        /// 옵션변경
        /// </summary>
        /// <param name="strOpt">입력 파라메터</param>
        /// <param name="strCURDIR">현재 경로</param>
        /// <returns>출력 값</returns>
        public string ReplaceOption(string strOpt, string strCURDIR)
        {

            // Expands %windir% to the Windows temp folder, %curdir% to strCURDIR and %instpath% to
            // clsGlobal.PATH_INSTALL, matching the placeholders in any case.
            string retVal = "";

            string MyFolder = "";



            try
            {

                MyFolder = strCURDIR;



                // Every step lowercases the whole string, so inserted paths are lowercased too,
                // except the install path added last. "/S /D=%CURDIR%" with "C:\Pkg" becomes "/s
                // /d=c:\pkg".
                retVal = strOpt.ToLower().Replace("%windir%", Environment.GetFolderPath(System.Environment.SpecialFolder.Windows) + "\\temp");
                retVal = retVal.ToLower().Replace("%windir%", Environment.GetFolderPath(System.Environment.SpecialFolder.Windows) + "\\temp");
                retVal = retVal.ToLower().Replace("%curdir%", MyFolder);     // msi 파일인 경우 command.exe 거치지 않고 ShellExecute
                retVal = retVal.ToLower().Replace("%instpath%", clsGlobal.PATH_INSTALL);     // msi 파일인 경우 command.exe 거치지 않고 ShellExecute
            }
            catch
            {

                // On any exception, such as a null strOpt, the input is returned unchanged.
                retVal = strOpt;

            }

            return retVal;
        }




        /// <summary>
        /// Used only around the INF launch; redirection is per thread, so the saved value must be
        /// passed back to the revert call on the same thread.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool Wow64DisableWow64FsRedirection(ref IntPtr ptr);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool Wow64RevertWow64FsRedirection(IntPtr ptr);

        [DllImport("setupapi.dll", EntryPoint="SetupCopyOEMInf")]
        public static extern bool SetupCopyOEMInf(string SourceInfFileName, 
                                           string OEMSourceMediaLocation, 
                                           int OEMSourceMediaType, 
                                           int CopyStyle, 
                                           string DestinationInfFileName, 
                                           int DestinationInfFileNameSize, 
                                           int RequiredSize, 
                                           string DestinationInfFileNameComponent);

        [DllImport("newdev.dll", EntryPoint = "UpdateDriverForPlugAndPlayDevices")]
        public static extern bool UpdateDriverForPlugAndPlayDevices(

            IntPtr hwndParent, // window handle

            string HardwareId, // device instance id

            string FullInfPath, // path to INF

            uint InstallFlags, // installation flags

            bool bRebootRequired // reboot required flag

            );


        /// <summary>
        /// Used by the MSI branch to open the file through its shell association, with the
        /// ShowCommands value chosen there and an empty directory.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "ShellExecute")]
        private static extern IntPtr ShellExecute(
                        IntPtr hwnd,
                        string lpOperation,
                        string lpFile,
                        string lpParameters,
                        string lpDirectory,
                        ShowCommands nShowCmd);
    }
}
