/*
 * Downloads and installs module updates on a BackgroundWorker thread, reporting progress as a
 * percentage plus a small integer stage code in UserState. After an internet check and a default
 * download, it reads update.dat into file_update_check_list. If that list is empty, it only
 * records the new version. Otherwise it stops named processes and calls Update_File → path_Check →
 * download for each entry, staging files under PATH_DATA\Module\Update and backing up existing
 * targets under Module\Backup. It then copies the staged files over the targets, calling
 * RollBack_file if a copy throws. The Module folder is deleted afterwards, and the version is
 * written to the registry. The public Update_Pause and file_download_cancel flags are polled at
 * checkpoints throughout this sequence.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Threading;

using System.Windows;
using Microsoft.VisualBasic;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Linq;
using System.ComponentModel;



namespace BrateZa
{
    /// <summary>
    /// Holds one update run's state; an instance is meant to be started once through UpdateStart,
    /// with results read from isSuccessUpdate, BrateZa_file and csInfo.isDownComplete after
    /// RunWorkerCompleted fires.
    /// </summary>
    class clsUpdate
    {
        /// <summary>
        /// Bytes received across every download call in this instance; download divides it by
        /// dTotalSize to place the progress bar between 20 and 80.
        /// </summary>
        private double dTotalReceiveSize;
        /// <summary>
        /// Staging root, set to PATH_DATA\Module just before the download loop; the Update and
        /// Backup subfolders used by path_Check and the copy methods hang under it.
        /// </summary>
        private string User_Down_Path;
        /// <summary>
        /// Set when any listed file name ends in ".new" (any case); nothing in this class clears it
        /// once set.
        /// </summary>
        public bool BrateZa_file = false;
        /// <summary>
        /// Written by UpdateCancel and read at many checkpoints; a checkpoint that sees it returns
        /// without setting isSuccessUpdate, so a cancelled run ends as unsuccessful.
        /// </summary>
        public bool file_download_cancel = false;
        /// <summary>
        /// While true, every checkpoint blocks the worker in 500 ms sleeps until another thread
        /// clears it.
        /// </summary>
        public bool Update_Pause = false;
        /// <summary>
        /// Sum of the sizes listed in filedate.ini for the selected entries; it is the denominator
        /// of the download progress formula.
        /// </summary>
        private double dTotalSize = 0;
        /// <summary>
        /// Entries picked from update.dat, in file order; the copy phase walks them in this same
        /// order, and RollBack_file relies on that order together with each entry's file_copy_check
        /// flag.
        /// </summary>
        private List<csFilelist> file_update_check_list = new List<csFilelist>();
        private string updateVersion = null;
        /// <summary>
        /// Becomes true only at the end of either branch of ModuleUpdate; every early return, and
        /// every exception swallowed by the outer catch, leaves it false.
        /// </summary>
        public bool isSuccessUpdate = false;
        /// <summary>
        /// Set by path_Check's catch or by download after a failed or size-mismatched transfer; the
        /// download loop checks it after each file and stops before any copying starts.
        /// </summary>
        private bool isErrorUpdate = false;
        private bool CancellationPending = false;
        private bool DownLoadError = false;


        public delegate void EventHandlerFileDownLoadChanged(double totalfilesize, double filesize, int fileindex);
        public delegate void EventHandlerFileDownLoadError(Exception e);
        /// <summary>
        /// The worker's own ProgressChangedEventArgs are passed through unchanged, so handlers read
        /// the percentage and the stage code (an int boxed in UserState).
        /// </summary>
        public delegate void EventHandlerProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e);
        public delegate void EventHandlerRunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e);

        /// <summary>
        /// Created once per instance, so RunWorkerAsync can only run one ModuleUpdate at a time on
        /// it.
        /// </summary>
        private BackgroundWorker BGWUpdate;

        /// <summary>
        /// WorkerReportsProgress must be true, or every ReportProgress call in ModuleUpdate would
        /// throw InvalidOperationException. Cancellation does not use the worker's CancelAsync; it
        /// goes through file_download_cancel instead.
        /// </summary>
        public clsUpdate()
        {
            BGWUpdate = new BackgroundWorker();
            BGWUpdate.WorkerSupportsCancellation = true;
            BGWUpdate.WorkerReportsProgress = true;
            BGWUpdate.DoWork += new DoWorkEventHandler(BGWUpdate_DoWork);
            BGWUpdate.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BGWUpdate_RunWorkerCompleted);
            BGWUpdate.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(BGWUpdate_ProgressChanged);
            BGWUpdate.Disposed += new EventHandler(BGWUpdate_Disposed);
        }

        /// <summary>
        /// RunWorkerAsync throws InvalidOperationException if the worker is still busy, so a second
        /// call must wait for RunWorkerCompleted. The progress and completion events are posted to
        /// the synchronization context current at this call, such as the UI thread.
        /// </summary>
        public void UpdateStart()
        {
            BGWUpdate.RunWorkerAsync();
        }

        /// <summary>
        /// Only raises the flag and returns at once; the worker stops at its next checkpoint, which
        /// may follow a blocking network read of up to the request timeouts, and RunWorkerCompleted
        /// still fires after that.
        /// </summary>
        public void UpdateCancel()
        {
            file_download_cancel = true; 
        }

        /// <summary>
        /// ProgressChanged and RunWorkerCompleted are raised by the handlers below; both are
        /// invoked without a null check inside a catch-all, so having no subscriber is silently
        /// tolerated.
        /// </summary>
        public event EventHandlerProgressChanged ProgressChanged;
        public event EventHandlerRunWorkerCompleted RunWorkerCompleted;
        public event EventHandlerFileDownLoadChanged FileDownLoadChanged;
        public event EventHandlerFileDownLoadError FileDownLoadError;

        /// <summary>
        /// The empty catch swallows the NullReferenceException raised when nothing is subscribed,
        /// as well as anything a subscriber throws.
        /// </summary>
        void BGWUpdate_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                ProgressChanged(sender, e);
            }
            catch { }
        }

        /// <summary>
        /// Because ModuleUpdate swallows its own exceptions, e.Error is null here even after a
        /// failed run; subscribers have to inspect isSuccessUpdate and csInfo.isDownComplete
        /// instead.
        /// </summary>
        void BGWUpdate_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            try
            {
                RunWorkerCompleted(sender, e);
            }
            catch { }
        }

        /// <summary>
        /// Runs on a thread-pool thread; everything ModuleUpdate calls, including the blocking HTTP
        /// reads and Thread.Sleep calls, runs there and not on the caller's thread.
        /// </summary>
        void BGWUpdate_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            ModuleUpdate(); // 쓰레드 시작한다.

        }

        private void BGWUpdate_Disposed(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Stage codes reported are: 0 and 1 during setup; 2 after the date source is chosen; 3
        /// while listing, downloading and copying; 4 after downloading or in the no-update wait; 5
        /// during cleanup and version writing; 6 on completion; 7 after a failed copy. Every
        /// exception ends in the outer catch, which leaves isSuccessUpdate false.
        /// </summary>
        private void ModuleUpdate()
        {
            try
            {

                // NetworkListManager is the Windows network list COM object; IsConnectedToInternet
                // reflects the operating system's own connectivity detection, not a request to the
                // update server.
                NETWORKLIST.NetworkListManager networkListManager = new NETWORKLIST.NetworkListManager();


                //인터넷 환경이 아닐때
                if (networkListManager.IsConnectedToInternet == false)
                {
                    //클라이언트가 인식하는 외부망 연결이 없으므로 비정상 종료한다.
                    isSuccessUpdate = false;
                    // The run ends before any progress is reported, so subscribers see only
                    // RunWorkerCompleted with both flags false.
                    csInfo.isDownComplete = false;

                    return;
                }
                else
                {
                    // The first argument is the percentage and the second becomes UserState, here
                    // stage code 0.
                    BGWUpdate.ReportProgress(0, 0);


                    csFilelist csFilelist = new csFilelist();
                    // The list is emptied so a repeated run does not copy stale entries; the same
                    // csFilelist variable is filled and added for each accepted line below.
                    file_update_check_list.Clear();

                    // Chooses the rule that User_update_file_check applies to each name. It is
                    // true when filedate_old.ini exists and csSecurity.ini_Sec_Dec has run on it,
                    // and false when the per-user registry value is read instead.
                    bool isSecurity = false;
                    string str_file_date = null;


                    bool down = false;

                    BGWUpdate.ReportProgress(2, 1);


                    //file download
                    csUpdateCheck check2 = new csUpdateCheck();
                    // A false result aborts before update.dat is opened, leaving isSuccessUpdate
                    // false and csInfo.isDownComplete false.
                    down = check2.Default_File_Down();
                    BGWUpdate.ReportProgress(5, 0);

                    if (down == false)
                    {
                        csInfo.isDownComplete = false;
                        return;
                    }


                    // Whether this file exists decides which source the per-file check in the
                    // reading loop uses.
                    if (File.Exists(csGlobal.PATH_INSTALL + "\\Users\\filedate_old.ini"))
                    {
                        csSecurity.ini_Sec_Dec();
                        Log.WritingMessage("Default File Download", "-----filedate_old.ini Decrypt");
                        isSecurity = true;

                    }
                    else
                    {
                        bool is_bool = false;
                        //원도우 에서 날짜를 읽어 와서 업데이트 해야 할 건들만 따로 구분해낸다.
                        str_file_date = csRegistry.GET_Registry("HKEY_USERS\\.DEFAULT\\Software\\GALRALIO\\SELSALIO Update Center\\Parameters\\filedate", "value", ref is_bool);
                        isSecurity = false;
                    }

                    // Stage 2 at 7 percent marks the point where the update list starts to be
                    // read.
                    BGWUpdate.ReportProgress(7, 2);

                    // Each usable line of update.dat has the form server-file=destination. For
                    // example, "bin\a.dll=APP_DIR\lib" is later fetched from
                    // ServerSite/data/bin/a.dll and installed as PATH_INSTALL\lib\a.dll. Blank
                    // lines, lines starting with ';', lines without '=', and lines with more than
                    // one '=' are skipped.
                    string up_File_ini = csGlobal.PATH_INSTALL + "\\Users\\update.dat";
                    string ss, filename, filesize;
                    string[] updateini;

                    filename = string.Empty;
                    filesize = string.Empty;



                    // Opening throws FileNotFoundException if update.dat is absent; the outer
                    // catch then ends the run with isSuccessUpdate false.
                    System.IO.StreamReader file = new System.IO.StreamReader(up_File_ini);

                    // The file is read a second time just to count its lines for the listing
                    // progress; with i still 0 when the report is made, 7 + (0 / totalline) * 12
                    // gives 7.
                    double totalline = File.ReadAllLines(up_File_ini).Length;
                    double i = 0;
                    try
                    {
                        // Being a do-while, the body reads once even from an empty file. ReadLine
                        // then returns null, ss.Trim throws, and the inner catch closes the reader
                        // with an empty list.
                        do
                        {
                            // The pause check is placed before the cancel check, so a cancel
                            // requested while paused takes effect only after the pause is
                            // released.
                            if (Update_Pause)
                            {
                                while (Update_Pause)
                                {
                                    System.Threading.Thread.Sleep(500);
                                }
                            }

                            // The reader is closed before returning so update.dat is not left
                            // locked.
                            if (file_download_cancel)
                            {
                                Log.WritingMessage("파일 다운 로드 취소", "파일 취소");

                                file.Close();
                                return;
                            }


                            ss = file.ReadLine();


                            // The && short-circuit guarantees at least one non-space character
                            // before Substring(0, 1) runs, so a comment marker is recognised even
                            // after leading whitespace.
                            if (ss.Trim() != "" && ss.Trim().Substring(0, 1) != ";")
                            {
                                if (ss.Contains("="))
                                {
                                    updateini = ss.Split('=');
                                    // Requiring exactly two parts is what excludes lines with more
                                    // than one '='; User_update_file_check receives the untrimmed
                                    // left side together with the isSecurity mode chosen above.
                                    if (updateini.Length == 2 && (csFunctions.User_update_file_check(updateini[0], isSecurity)))
                                    {

                                        // The left side is the file path on the server and the
                                        // right side is the destination token plus subfolder that
                                        // Update_File and the copy phase split apart.
                                        csFilelist.file_name = updateini[0].Trim();
                                        csFilelist.file_sub_name = updateini[1].Trim();
                                        csFilelist.server_path = csInfo.ServerSite;
                                        csFilelist.server_down_temp_path = csGlobal.PATH_DATA + "\\Module\\Update";
                                        csFilelist.main_path = csGlobal.PATH_INSTALL;
                                        csFilelist.local_down_temp_path = csGlobal.PATH_DATA + "\\Module\\Update";
                                        // The string "false" marks the entry as not yet copied
                                        // over its target; changeName sets it to "true" after a
                                        // successful copy, and RollBack_file stops at the first
                                        // "false".
                                        csFilelist.file_copy_check = "false";

                                        file_update_check_list.Add(csFilelist);


                                        filesize = csINI.get_infoSizeini("sizeinfo", updateini[0], csGlobal.PATH_INSTALL + "\\Users\\filedate.ini");
                                        dTotalSize = dTotalSize + (filesize == "" ? 0 : Convert.ToDouble(filesize));
                                    }
                                }
                            }
                        } while (file.EndOfStream != true);
                        // Reaching this point means EndOfStream became true after the last line
                        // was read.
                        file.Close();

                        BGWUpdate.ReportProgress(7 + (int)((i / totalline) * 12), 3);
                        i++;
                    }
                    catch
                    {
                        // A failure while reading does not abort the run; the update continues
                        // with whatever entries were collected.
                        file.Close();
                    }

                    // From 20 percent onward, the download progress formula takes over.
                    BGWUpdate.ReportProgress(20, 3);

                    Log.WritingMessage("Update check", "total count-" + file_update_check_list.Count.ToString() + ", total size-" + dTotalSize.ToString());
                    Log.WritingMessage("Update check", "start");


                    Log.WritingMessage("업데이트 목록 체크 확인", "업데이트 항목 확인");

                    //100%을 만들기 위해서 이 프로그레스로 쉬는함

                    Thread.Sleep(500);


                    //update file이 있을 때 다운로드 시작
                    if (file_update_check_list.Count >= 1)
                    {
                        //프로그램 종료를 합니다.
                        //프로그램 다운로드가 시작하기 전에 프로그램을 종료 시켜 주어야 원할한 다운로드가 됩니다.
                        csProcess csProcess = new csProcess();

                        // Stops processes by these names before any target file is replaced, so
                        // the files they have loaded can be backed up and overwritten.
                        csProcess.KIl_APP_ALL("SELSALIO Update Center");
                        csProcess.KIl_APP_ALL("QuaneTix");
                        csProcess.KIl_APP_ALL("UCIntro");
                        csProcess.KIl_APP_ALL("UCContinue");
                        csProcess.KIl_APP_ALL("UCRename");
                        csProcess.KIl_APP_ALL("UCAlarm");

                        // The attributes are reset to Normal first, because File.Delete throws
                        // UnauthorizedAccessException on a read-only file.
                        if (File.Exists(csGlobal.PATH_DATA_USER + "\\up_temp.xml"))
                        {
                            File.SetAttributes(csGlobal.PATH_DATA_USER + "\\up_temp.xml", FileAttributes.Normal);
                            File.Delete(csGlobal.PATH_DATA_USER + "\\up_temp.xml");
                        }


                        Log.WritingMessage("Running program kill", "end");

                        //실제 다운될 경로
                        User_Down_Path = csGlobal.PATH_DATA + "\\Module";

                        // Creating the staging root here lets path_Check's Make_Directory calls
                        // build the Update and Backup subtrees under an existing folder.
                        if (!Directory.Exists(csGlobal.PATH_DATA + "\\Module"))
                        {
                            Directory.CreateDirectory(csGlobal.PATH_DATA + "\\Module");
                        }

                        try
                        {
                            // Each entry is downloaded into staging before anything is copied over
                            // its target, so a failed download leaves installed files untouched,
                            // apart from the msghook32.dll move done in path_Check.
                            foreach (csFilelist list in file_update_check_list)
                            {

                                if (Update_Pause)
                                {
                                    while (Update_Pause)
                                    {
                                        System.Threading.Thread.Sleep(500);
                                    }
                                }

                                if (file_download_cancel)
                                {
                                    Log.WritingMessage("파일 다운 로드 취소", "파일 취소");
                                    // The reader was already closed after listing; closing a
                                    // StreamReader again has no effect.
                                    file.Close();
                                    return;
                                }

                                // Substring(Length - 4) throws for names shorter than four
                                // characters; the catch after this loop then returns with
                                // isSuccessUpdate false.
                                if (list.file_name.Substring(list.file_name.Length - 4).ToLowerInvariant() == ".new")
                                {
                                    BrateZa_file = true;
                                }

                                // Update_File reports failures only through isErrorUpdate and
                                // csInfo.isDownComplete, so both are checked after it returns.
                                Update_File(list.file_name, list.file_sub_name, list.server_path, list.server_down_temp_path, list.main_path, list.local_down_temp_path);

                                System.Windows.Forms.Application.DoEvents();


                                // download sets csInfo.isDownComplete to false after exhausting
                                // its retries or on a size mismatch; the run then stops with no
                                // copy phase.
                                if (!csInfo.isDownComplete)
                                {
                                    isSuccessUpdate = false;
                                    return;
                                }


                                if (Update_Pause)
                                {
                                    while (Update_Pause)
                                    {
                                        System.Threading.Thread.Sleep(500);
                                    }
                                }

                                if (file_download_cancel)
                                {

                                    Log.WritingMessage("파일 다운 로드 취소", "파일 취소");
                                    file.Close();
                                    return;
                                }
                                //다운로드중 에러가 있을 때

                                if (isErrorUpdate)
                                {
                                    // The run stops before the copy phase, so staged files and
                                    // backups remain under PATH_DATA\Module until a later
                                    // successful run deletes the folder.
                                    return;
                                }
                            }
                        }
                        catch
                        {
                            // Any exception in the download loop, including a bad file name, ends
                            // the run with isSuccessUpdate false.
                            return;
                        }
                        // Stage 4 at 80 percent marks the end of downloading and the start of
                        // copying.
                        BGWUpdate.ReportProgress(80, 4);
                        Thread.Sleep(500);

                        System.Windows.Forms.Application.DoEvents();


                        /////////------파일 copy 시작 --------------//////////////
                        // 파일 다운로드가 연결 끊김이로 실패 하더라도 덮어쓰지 않음


                        bool file_copy_ok = false;

                        // The copy phase installs every staged file in list order; the first
                        // File.Copy failure jumps to the catch, which restores the entries already
                        // marked as copied.
                        try
                        {
                            Log.WritingMessage("파일 복사", "start");

                            // The same process names are stopped again immediately before
                            // overwriting, because downloads may have taken a long time.
                            csProcess csProcess2 = new csProcess();

                            csProcess2.KIl_APP_ALL("SELSALIO Update Center");
                            csProcess2.KIl_APP_ALL("QuaneTix");
                            csProcess2.KIl_APP_ALL("UCIntro");
                            csProcess2.KIl_APP_ALL("UCContinue");
                            csProcess2.KIl_APP_ALL("UCRename");
                            csProcess2.KIl_APP_ALL("UCAlarm");

                            // The entry count and index drive the copy progress from 80 to 95; for
                            // example, with 4 entries, the third copy reports 80 + (2/4) * 15 =
                            // 87.
                            double file_copy = file_update_check_list.Count;
                            double file_copy_i = 0;

                            for (int i2 = 0; i2 < file_update_check_list.Count; i2++)
                            {
                                string ss2;
                                string server_path;
                                string main_file_name;
                                string file_name;
                                string[] guid_cut;
                                string temp_guid = null;

                                ss2 = file_update_check_list[i2].server_down_temp_path + "\\" + file_update_check_list[i2].file_sub_name;
                                server_path = file_update_check_list[i2].file_name.Substring(file_update_check_list[i2].file_name.LastIndexOf('\\') + 1, file_update_check_list[i2].file_name.Length - file_update_check_list[i2].file_name.LastIndexOf('\\') - 1).ToUpperInvariant();
                                main_file_name = file_update_check_list[i2].file_sub_name.Substring(file_update_check_list[i2].file_sub_name.LastIndexOf('\\') + 1, file_update_check_list[i2].file_sub_name.Length - file_update_check_list[i2].file_sub_name.LastIndexOf('\\') - 1).ToUpperInvariant();

                                // Backslashes become '/' so file_copy_update can keep only the
                                // last segment; for example, "bin\a.dll" becomes "bin/a.dll", and
                                // the file name used is "a.dll".
                                if (file_update_check_list[i2].file_name.Contains("\\"))
                                {
                                    file_name = file_update_check_list[i2].file_name.Replace('\\', '/');
                                }
                                else
                                {
                                    file_name = file_update_check_list[i2].file_name;
                                }

                                // 파일 복사 하기



                                if (file_update_check_list[i2].file_sub_name.Contains("\\"))
                                {
                                    // The destination is split into a root token and a rejoined
                                    // subpath; for example, "APP_DIR\lib\x" becomes root "APP_DIR"
                                    // and subpath "lib\x". This matches the split Update_File
                                    // made, so the staging paths line up.
                                    guid_cut = file_update_check_list[i2].file_sub_name.Split('\\');

                                    if (guid_cut.Length == 1)
                                    {
                                        file_copy_update(guid_cut[0], guid_cut[1], file_name);
                                        // The entry is flagged only after file_copy_update returns
                                        // without throwing, so the flag records exactly the
                                        // targets that were overwritten.
                                        changeName(file_update_check_list, i2, "true");
                                    }
                                    else
                                    {
                                        // The loop rejoins every part after the root with
                                        // backslashes, skipping the separator before the first
                                        // part.
                                        temp_guid = "";

                                        for (int j = 1; j < guid_cut.Length; j++)
                                        {
                                            if (temp_guid == "")
                                            {
                                                temp_guid = guid_cut[j];
                                            }
                                            else
                                            {
                                                temp_guid = temp_guid + "\\" + guid_cut[j];
                                            }
                                        }

                                        file_copy_update(guid_cut[0], temp_guid, file_name);
                                        changeName(file_update_check_list, i2, "true");
                                    }
                                }
                                else
                                {
                                    // A destination without a backslash is a bare root token; "0"
                                    // tells the path builders that there is no subfolder.
                                    file_copy_update(file_update_check_list[i2].file_sub_name, "0", file_name);
                                    changeName(file_update_check_list, i2, "true");
                                }

                                BGWUpdate.ReportProgress(80 + (int)((file_copy_i / file_copy) * 15), 3);
                                file_copy_i++;
                            }

                            // This line is reached only when every copy succeeded, because any
                            // copy failure leaves through the catch below.
                            file_copy_ok = true;

                            Log.WritingMessage("파일 복사", "End");
                        }
                        catch (Exception e)
                        {
                            // RollBack_file restores the already-copied entries from Backup and
                            // deletes PATH_DATA\Module; stage 7 at 100 percent then reports the
                            // failed run, with isSuccessUpdate left false.
                            RollBack_file();
                            BGWUpdate.ReportProgress(100, 7);


                            Log.WritingMessage("덮어쓰기 Error", "file_copy Error");

                            return;
                        }



                        /*업데이트 하는 파일을 삭제 시킨다.*/

                        Log.WritingMessage("임시 폴더 삭제", "Delete");

                        // Stage 5 covers cleanup and version writing.
                        BGWUpdate.ReportProgress(95, 5);

                        try
                        {
                            //폴더가 존재 하는지 우선확인

                            if (Directory.Exists(csGlobal.PATH_DATA + "\\Module"))
                            {
                                // The recursive delete removes the staged downloads and the
                                // backups together; a failure such as a locked file is ignored and
                                // does not affect success.
                                Directory.Delete(csGlobal.PATH_DATA + "\\Module", true);
                            }

                        }
                        catch (Exception)
                        {

                        }

                        if (file_copy_ok)
                        {
                            BGWUpdate.ReportProgress(97, 5);

                            //버젼을 변경해준다.
                            Log.WritingMessage("Version setting(ini)", csInfo.UpdateVersion);
                            // The new version is written to the per-user parameters key first,
                            // then to the uninstall entry looked up next.
                            csRegistry.SET_RegKeyValue("HKEY_USERS\\.DEFAULT\\Software\\GALRALIO\\SELSALIO Update Center\\Parameters\\Version", csInfo.UpdateVersion);
                            Log.WritingMessage("Version setting(reg)", csInfo.UpdateVersion);

                            //uninstall에 버젼을 변경해준다.
                            bool is_bool = false;
                            // The module GUID stored in the registry names the uninstall subkey
                            // whose DisplayVersion is updated; is_bool is filled by GET_Registry
                            // and not checked here.
                            string moduleGUID = csRegistry.GET_Registry("HKEY_USERS\\.DEFAULT\\Software\\GALRALIO\\SELSALIO Update Center\\ModuleInfo\\GUID", "value", ref is_bool);
                            csRegistry.SET_RegKeyValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" + moduleGUID + "\\DisplayVersion", csInfo.UpdateVersion);

                            //업데이트를 완료 하면 Counting을 저장해 준다.
                            csCounting csCounting = new csCounting();
                            // The update count is recorded under csInfo.UpdateVersion only after
                            // the registry has been written.
                            csCounting.AddUpdateCountingXMLandSave(csInfo.UpdateVersion);

                            BGWUpdate.ReportProgress(100, 6);
                            Log.WritingMessage("업데이트 완료", "업데이트 완료");
                        }
                        else
                        {
                            BGWUpdate.ReportProgress(100, 7);
                            Log.WritingMessage("업데이트 실패", "업데이트 실패");
                        }

                        // Set at the end of the copy branch whatever file_copy_ok holds.
                        isSuccessUpdate = true;
                    }
                    else
                    {
                        // Steps the bar from 20 in increments of 10 with 100 ms sleeps. Because
                        // the loop condition i2 > 100 is false after the first pass (i2 = 30), the
                        // body runs once and reports 20 with stage 4.
                        int i2 = 20;
                        //update파일이 존재 하지 않을 때
                        do
                        {
                            if (i2 >= 80)
                            {
                                break;
                            }

                            System.Threading.Thread.Sleep(100);
                            BGWUpdate.ReportProgress(i2, 4);
                            i2 += 10;

                            if (Update_Pause)
                            {
                                while (Update_Pause)
                                {
                                    System.Threading.Thread.Sleep(500);
                                }

                            }

                            if (file_download_cancel)
                            {
                                Log.WritingMessage("파일 다운 로드 취소", "파일 취소");
                                // The reader was already closed after listing, so this call has no
                                // effect.
                                file.Close();
                                return;
                            }

                        } while (i2 > 100);


                        // With nothing to download, the run still writes the version to the
                        // registry and counting store exactly as a completed update does.
                        BGWUpdate.ReportProgress(90, 5);


                        Log.WritingMessage("업데이트 목록 체크 확인", "업데이트 항목 없음");


                        //버젼을 변경해준다.
                        Log.WritingMessage("Version setting(ini)", csInfo.UpdateVersion);
                        // Writes the same registry value as the copy branch, so later checks see
                        // the new version even though no files changed.
                        csRegistry.SET_RegKeyValue("HKEY_USERS\\.DEFAULT\\Software\\GALRALIO\\SELSALIO Update Center\\Parameters\\Version", csInfo.UpdateVersion);
                        Log.WritingMessage("Version setting(reg)", csInfo.UpdateVersion);

                        BGWUpdate.ReportProgress(95, 5);
                        //uninstall에 버젼을 변경해준다.
                        bool is_bool = false;
                        // The module GUID is read again to locate the uninstall subkey, as in the
                        // copy branch.
                        string moduleGUID = csRegistry.GET_Registry("HKEY_USERS\\.DEFAULT\\Software\\GALRALIO\\SELSALIO Update Center\\ModuleInfo\\GUID", "value", ref is_bool);
                        csRegistry.SET_RegKeyValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" + moduleGUID + "\\DisplayVersion", csInfo.UpdateVersion);

                        BGWUpdate.ReportProgress(100, 6);

                        //업데이트를 완료 하면 Counting을 저장해 준다.
                        csCounting csCounting = new csCounting();
                        // The counting entry is saved before isSuccessUpdate is set, so an
                        // exception here leaves the run marked unsuccessful.
                        csCounting.AddUpdateCountingXMLandSave(csInfo.UpdateVersion);
                        isSuccessUpdate = true;
                    }
                }
            }
            catch (Exception)
            {

            }
        }




        /// <summary>
        /// Restores overwritten targets from the Backup folder. It walks the list in copy order and
        /// stops at the first entry still marked "false", so only the entries already installed are
        /// restored. An entry whose target did not exist before has no backup; its copy fails
        /// silently inside file_copy_update_backup.
        /// </summary>
        public void RollBack_file()
        {
            try
            {
                for (int i = 0; i < file_update_check_list.Count; i++)
                {
                    // Copies happen in list order and the flag is set after each success, so the
                    // first "false" marks where installing stopped.
                    if (file_update_check_list[i].file_copy_check == "false")
                    {
                        break;
                    }

                    string ss2;
                    string server_path;
                    string main_file_name;
                    string file_name;
                    string[] guid_cut;
                    string temp_guid = null;

                    ss2 = file_update_check_list[i].server_down_temp_path + "\\" + file_update_check_list[i].file_sub_name;
                    server_path = file_update_check_list[i].file_name.Substring(file_update_check_list[i].file_name.LastIndexOf('\\') + 1, file_update_check_list[i].file_name.Length - file_update_check_list[i].file_name.LastIndexOf('\\') - 1).ToUpperInvariant();
                    main_file_name = file_update_check_list[i].file_sub_name.Substring(file_update_check_list[i].file_sub_name.LastIndexOf('\\') + 1, file_update_check_list[i].file_sub_name.Length - file_update_check_list[i].file_sub_name.LastIndexOf('\\') - 1).ToUpperInvariant();

                    if (file_update_check_list[i].file_name.Contains("\\"))
                    {
                        file_name = file_update_check_list[i].file_name.Replace('\\', '/');
                    }
                    else
                    {
                        file_name = file_update_check_list[i].file_name;
                    }

                    // 파일 복사 하기

                    if (file_update_check_list[i].file_sub_name.Contains("\\"))
                    {
                        // The split and rejoin match the copy phase, so the backup path resolves
                        // to the same folder path_Check backed the file up into.
                        guid_cut = file_update_check_list[i].file_sub_name.Split('\\');

                        if (guid_cut.Length == 1)
                        {
                            file_copy_update_backup(guid_cut[0], guid_cut[1], file_name);
                        }
                        else
                        {
                            temp_guid = "";

                            for (int j = 1; j < guid_cut.Length; j++)
                            {
                                if (temp_guid == "")
                                {
                                    temp_guid = guid_cut[j];
                                }
                                else
                                {
                                    temp_guid = temp_guid + "\\" + guid_cut[j];
                                }
                            }

                            file_copy_update_backup(guid_cut[0], temp_guid, file_name);
                        }
                    }
                    else
                    {
                        // A bare root token uses "0" as its subpath, as in the copy phase.
                        file_copy_update_backup(file_update_check_list[i].file_sub_name, "0", file_name);
                    }

                    Log.WritingMessage("임시 파일 복사", "End");
                }

                /*업데이트 하는 파일을 삭제 시킨다.*/

                Log.WritingMessage("임시 폴더 삭제", "Delete");




                // Removes the staging and backup folders once the restore attempt is over; a
                // delete failure is ignored.
                try
                {
                    //폴더가 존재 하는지 우선확인

                    if (Directory.Exists(csGlobal.PATH_DATA + "\\Module"))
                    {
                        Directory.Delete(csGlobal.PATH_DATA + "\\Module", true);
                    }

                }
                catch (Exception)
                {

                }



            }
            catch (Exception)
            {

            }

        }


        /// <summary>
        /// Mirrors file_copy_update but copies from Backup to the target; its catch swallows every
        /// error, so one missing backup does not stop the other entries from being restored.
        /// </summary>
        void file_copy_update_backup(string par1_Path, string par2_Path, string par3_File)
        {
            string server_path = string.Empty;

            // 변수 선언
            string[] temp_file_cut;
            string our_temp_file;

            // 파일 이름을 짤라서 파일명만 추출해낸다.


            string main_Path = null;
            string down_File_Path = null;

            try
            {
                //원도우 설치 폴더를 집어 넣어 준다.
                if ((par2_Path == "0") || (par2_Path == ""))
                {
                    // Root tokens WIN_DIR, SYS_DIR, SYS64_DIR and APP_DIR map to known folders,
                    // matched case-insensitively. Any other token becomes a folder at the root of
                    // the Windows drive: with WindowDir "C:\Windows", token "Tools" gives
                    // "C:\Tools".
                    switch (par1_Path.ToUpperInvariant())
                    {
                        case "WIN_DIR":
                            main_Path = csInfo.WindowDir;
                            break;
                        case "SYS_DIR":
                            main_Path = csInfo.SystemDir;
                            break;
                        case "SYS64_DIR":
                            main_Path = csInfo.System64Dir;
                            break;
                        case "APP_DIR":
                            main_Path = csGlobal.PATH_INSTALL;
                            break;
                        default:
                            main_Path = csInfo.WindowDir.Substring(0, 3) + par1_Path;
                            break;
                    }
                }
                else
                {
                    // When a subpath is given, it is appended under the same root mapping.
                    switch (par1_Path.ToUpperInvariant())
                    {
                        case "WIN_DIR":
                            main_Path = csInfo.WindowDir + "\\" + par2_Path;
                            break;
                        case "SYS_DIR":
                            main_Path = csInfo.SystemDir + "\\" + par2_Path;
                            break;
                        case "SYS64_DIR":
                            main_Path = csInfo.System64Dir + "\\" + par2_Path;
                            break;
                        case "APP_DIR":
                            main_Path = csGlobal.PATH_INSTALL + "\\" + par2_Path;
                            break;
                        default:
                            main_Path = csInfo.WindowDir.Substring(0, 3) + par1_Path + "\\" + par2_Path;
                            break;
                    }
                }

                // A pause or cancel is honoured before the backup is copied back, so a cancel
                // during rollback leaves later entries unrestored.
                if (Update_Pause)
                {
                    while (Update_Pause)
                    {
                        System.Threading.Thread.Sleep(500);
                    }
                }
                if (file_download_cancel)
                {
                    Log.WritingMessage("다운로드 취소", "stop");
                    return;
                }

                // The resolved folder becomes the copy destination, and main_Path is reused as the
                // backup source folder.
                down_File_Path = main_Path;


                // Uses the same layout that path_Check used when making the backup: Backup\root,
                // or Backup\root\subpath.
                if ((par2_Path == "0") || (par2_Path == "")) main_Path = User_Down_Path + "\\Backup\\" + par1_Path;
                else main_Path = User_Down_Path + "\\Backup\\" + par1_Path + "\\" + par2_Path;



                // Only the last '/' segment is kept, so "bin/a.dll" is restored as "a.dll".
                if (par3_File.Contains("/"))
                {
                    temp_file_cut = par3_File.Split('/');
                    our_temp_file = temp_file_cut[temp_file_cut.Length - 1];

                    server_path = main_Path + "\\" + our_temp_file;
                    down_File_Path = down_File_Path + "\\" + our_temp_file;
                }
                else
                {
                    server_path = main_Path + "\\" + par3_File;
                    down_File_Path = down_File_Path + "\\" + par3_File;
                }



                // Collapses doubled backslashes produced by joining, such as a subpath ending in a
                // backslash.
                server_path = server_path.Replace(@"\\", @"\");
                down_File_Path = down_File_Path.Replace(@"\\", @"\");

                // 경로의 변경을 알려주도 로그에 작성 한다.

                Log.WritingMessage("백업 파일 복사 하기", "-----path:" + main_Path);
                // Overwrite is true, so the backup replaces whatever file the failed update left
                // in place.
                File.Copy(server_path, down_File_Path, true);

                Log.WritingMessage("백업 파일 복사 완료", "-----path:" + main_Path);
            }
            catch
            {

            }

        }



        /// <summary>
        /// Reads the element, sets its flag and writes it back into the same slot. The write-back
        /// makes the change stick if the element type is a struct, and does no harm if it is a
        /// class.
        /// </summary>
        public void changeName(List<csFilelist> inList, int index, string value)
        {
            //value를 변경해야하므로 temp에 복사.
            csFilelist temp = inList[index];
            temp.file_copy_check = value;
            
            //index로 해당 value에 접근해 temp값 복사
            inList[index] = temp;
        }


        /// <summary>
        /// Copies one staged download over its installed target; the catch rethrows with the
        /// original stack, so the copy loop's catch sees the failure and runs RollBack_file.
        /// </summary>
        void file_copy_update(string par1_Path, string par2_Path, string par3_File)
        {
            string server_path = string.Empty;

            // 변수 선언
            string[] temp_file_cut;
            string our_temp_file;

            // 파일 이름을 짤라서 파일명만 추출해낸다.
            string main_Path = null;
            string down_File_Path = null;


            try
            {
                //원도우 설치 폴더를 집어 넣어 준다.
                if ((par2_Path == "0") || (par2_Path == ""))
                {
                    // The same root mapping as path_Check, so the destination here is the folder
                    // path_Check created and backed up from.
                    switch (par1_Path.ToUpperInvariant())
                    {
                        case "WIN_DIR":
                            main_Path = csInfo.WindowDir;
                            break;
                        case "SYS_DIR":
                            main_Path = csInfo.SystemDir;
                            break;
                        case "SYS64_DIR":
                            main_Path = csInfo.System64Dir;
                            break;
                        case "APP_DIR":
                            main_Path = csGlobal.PATH_INSTALL;
                            break;
                        default:
                            main_Path = csInfo.WindowDir.Substring(0, 3) + par1_Path;
                            break;
                    }
                }
                else
                {
                    switch (par1_Path.ToUpperInvariant())
                    {
                        case "WIN_DIR":
                            main_Path = csInfo.WindowDir + "\\" + par2_Path;
                            break;
                        case "SYS_DIR":
                            main_Path = csInfo.SystemDir + "\\" + par2_Path;
                            break;
                        case "SYS64_DIR":
                            main_Path = csInfo.System64Dir + "\\" + par2_Path;
                            break;
                        case "APP_DIR":
                            main_Path = csGlobal.PATH_INSTALL + "\\" + par2_Path;
                            break;
                        default:
                            main_Path = csInfo.WindowDir.Substring(0, 3) + par1_Path + "\\" + par2_Path;
                            break;
                    }
                }

                down_File_Path = main_Path;


                // The source is the staging folder path_Check downloaded into: Update\root, or
                // Update\root\subpath.
                if ((par2_Path == "0") || (par2_Path == "")) main_Path = User_Down_Path + "\\Update\\" + par1_Path;
                else main_Path = User_Down_Path + "\\Update\\" + par1_Path + "\\" + par2_Path;



                // Only the last '/' segment names the file on disk; the server-side folder part is
                // not reproduced locally.
                if (par3_File.Contains("/"))
                {
                    temp_file_cut = par3_File.Split('/');
                    our_temp_file = temp_file_cut[temp_file_cut.Length - 1];


                    server_path = main_Path + "\\" + our_temp_file;
                    down_File_Path = down_File_Path + "\\" + our_temp_file;
                }
                else
                {
                    server_path = main_Path + "\\" + par3_File;
                    down_File_Path = down_File_Path + "\\" + par3_File;
                }

                // Collapses doubled backslashes in both the source and destination paths.
                server_path = server_path.Replace(@"\\", @"\");
                down_File_Path = down_File_Path.Replace(@"\\", @"\");

                // 경로의 변경을 알려주도 로그에 작성 한다.

                Log.WritingMessage("파일 복사 하기", "-----path:" + main_Path);


                // Overwrite is true; path_Check already reset an existing target's attributes to
                // Normal, so a read-only target does not block this copy.
                File.Copy(server_path, down_File_Path, true);

                Log.WritingMessage("파일 복사 완료", "-----path:" + main_Path);
            }
            catch
            {
                throw;
            }

        }




        /// <summary>
        /// Normalises the server path to '/' separators and splits the destination into root token
        /// and subpath before calling path_Check. For example, ("bin\a.dll", "APP_DIR\lib") becomes
        /// path_Check("APP_DIR", "lib", "bin/a.dll").
        /// </summary>
        private void Update_File(string str_File, string str_Dir, string str_server, string str_ser_temp, string str_main, string str_main_temp)
        {
            if (str_File.Contains(@"\"))
            {
                str_File = str_File.Replace(@"\", "/");
            }

            //C:/Temp
            if (str_Dir.Contains(@"\"))
            {
                string[] str_temp_Dir = str_Dir.Split('\\');

                if (str_temp_Dir.Length == 1)
                {
                    path_Check(str_temp_Dir[0], str_temp_Dir[1], str_File);
                }
                else
                {
                    // Rejoins the parts after the root with backslashes, so "APP_DIR\lib\x"
                    // becomes subpath "lib\x".
                    string abc = "";
                    for (int i = 1; i < str_temp_Dir.Length; i++)
                    {
                        if (abc == "")
                        {
                            abc = str_temp_Dir[i];
                        }
                        else
                        {
                            abc = abc + @"\" + str_temp_Dir[i];
                        }
                    }
                    path_Check(str_temp_Dir[0], abc, str_File);
                }
            }
            else
            {
                path_Check(str_Dir, "0", str_File);
            }

        }




        /// <summary>
        /// Prepares and downloads one file. It creates the target and staging folders, backs up an
        /// existing target, clears an old staged copy, then calls download. Any exception,
        /// including from download itself, sets isErrorUpdate, which stops the outer download loop.
        /// </summary>
        private void path_Check(string par1_Path, string par2_Path, string par3_File)
        {

            // 서버에서 File을 다운로드 할 경로
            string server_path = string.Empty;

            try
            {

                // 변수 선언
                string[] temp_file_cut;
                string our_temp_file;


                string main_Path = null;
                string down_File_Path = null;

                //원도우 설치 폴더를 집어 넣어 준다.

                if ((par2_Path == "0") || (par2_Path == ""))
                {
                    // The root token is resolved to a folder, as in the copy methods; the default
                    // case places unknown tokens at the Windows drive root.
                    switch (par1_Path.ToUpperInvariant())
                    {
                        case "WIN_DIR":
                            main_Path = csInfo.WindowDir;
                            break;
                        case "SYS_DIR":
                            main_Path = csInfo.SystemDir;
                            break;
                        case "SYS64_DIR":
                            main_Path = csInfo.System64Dir;
                            break;
                        case "APP_DIR":
                            main_Path = csGlobal.PATH_INSTALL;
                            break;
                        default:
                            main_Path = csInfo.WindowDir.Substring(0, 3) + par1_Path;
                            break;
                    }
                }
                else
                {
                    switch (par1_Path.ToUpperInvariant())
                    {
                        case "WIN_DIR":
                            main_Path = csInfo.WindowDir + "\\" + par2_Path;
                            break;
                        case "SYS_DIR":
                            main_Path = csInfo.SystemDir + "\\" + par2_Path;
                            break;
                        case "SYS64_DIR":
                            main_Path = csInfo.System64Dir + "\\" + par2_Path;
                            break;
                        case "APP_DIR":
                            main_Path = csGlobal.PATH_INSTALL + "\\" + par2_Path;
                            break;
                        default:
                            main_Path = csInfo.WindowDir.Substring(0, 3) + par1_Path + "\\" + par2_Path;
                            break;
                    }
                }

                // 다운받는 경로 설명
                Log.WritingMessage("Download", "-----path:" + main_Path);

                // The resolved target folder is created now so the later copy into it cannot fail
                // for a missing directory.
                down_File_Path = main_Path;

                // 주차명 + File존재 경로
                Make_Directory(main_Path);



                // The staging folder mirrors the destination: Update\root\subpath, under
                // PATH_DATA\Module.
                if ((par2_Path == "0") || (par2_Path == "")) main_Path = User_Down_Path + "\\Update\\" + par1_Path;
                else  main_Path = User_Down_Path + "\\Update\\" + par1_Path + "\\" + par2_Path;

                Make_Directory(main_Path);


                if (Update_Pause)
                {
                    while (Update_Pause)
                    {
                        System.Threading.Thread.Sleep(500);
                    }
                }
                // A cancel at this checkpoint leaves isErrorUpdate unset; the caller's own cancel
                // check handles it.
                if (file_download_cancel)
                {
                    Log.WritingMessage("다운로드 취소", "stop");
                    return;
                }


                // Only the last '/' segment becomes the local file name, so "bin/a.dll" is saved
                // as "a.dll" in both the staging and target folders.
                if (par3_File.Contains(@"/"))
                {
                    temp_file_cut = par3_File.Split('/');
                    our_temp_file = temp_file_cut[temp_file_cut.Length - 1];

                    server_path = main_Path + "\\" + our_temp_file;
                    down_File_Path = down_File_Path + "\\" + our_temp_file;
                }
                else
                {
                    server_path = main_Path + "\\" + par3_File;
                    down_File_Path = down_File_Path + "\\" + par3_File;
                }

                // Collapses doubled backslashes produced by joining the paths.
                server_path = server_path.Replace(@"\\", @"\");
                down_File_Path = down_File_Path.Replace(@"\\", @"\");

                // File존재 할 경우는 백업을 한다.

                if (File.Exists(down_File_Path))
                {
                    // Clearing read-only and other attributes lets the backup copy run now and
                    // lets file_copy_update overwrite the target later.
                    FileAttributes attribute;
                    attribute = FileAttributes.Normal;

                    File.SetAttributes(down_File_Path, attribute);

                    // 백업할 경로 생성
                    Log.WritingMessage("백업 폴더에 파일 복사", "-----backup: start");

                    // The backup goes to Backup\root\subpath, the same layout
                    // file_copy_update_backup reads from during rollback.
                    if ((par2_Path == "0") || (par2_Path == "")) main_Path = User_Down_Path + "\\Backup\\" + par1_Path;
                    else main_Path = User_Down_Path + "\\Backup\\" + par1_Path + "\\" + par2_Path;
                    
                    Make_Directory(main_Path);

                    string backup_file_path;

                    if (par3_File.Contains(@"/"))
                    {
                        temp_file_cut = par3_File.Split('/');
                        our_temp_file = temp_file_cut[temp_file_cut.Length - 1];

                        backup_file_path = main_Path + "\\" + our_temp_file;
                    }
                    else
                    {
                        backup_file_path = main_Path + "\\" + par3_File;
                    }

                    // Overwrite is true, so a backup left by an earlier run is replaced with the
                    // file currently installed.
                    FileInfo usoft_file = new FileInfo(down_File_Path);
                    usoft_file.CopyTo(backup_file_path, true);
                    Log.WritingMessage(backup_file_path, "-----backup: end");
                }


                // 메쎄지 후크의 처리

                if (par3_File.ToLowerInvariant() == "msghook32.dll")
                {
                    // The name test uses the whole server path, so it matches only when the entry
                    // has no server folder. The existing file is moved to __MsgHook32.dll in the
                    // install folder; if that name already exists, MoveTo throws and the error is
                    // ignored.
                    Log.WritingMessage("Download", "-----Exist MsgHook");
                    try
                    {
                        if (File.Exists(down_File_Path))
                        {
                            FileAttributes attribute;
                            attribute = FileAttributes.Normal;
                            File.SetAttributes(down_File_Path, attribute);

                            FileInfo updateoldfile = new FileInfo(down_File_Path);
                            updateoldfile.MoveTo(csGlobal.PATH_INSTALL + "\\__MsgHook32.dll");
                        }
                    }
                    catch (Exception)
                    {

                    }

                } if (Update_Pause)
                {
                    while (Update_Pause)
                    {
                        System.Threading.Thread.Sleep(500);
                    }
                }
                if (file_download_cancel)
                {
                    Log.WritingMessage("다운로드 취소", "stop");
                    return;
                }
                // 해당 파일이 존재 하면 파일을 삭제 한다.

                if (File.Exists(server_path))
                {
                    // An old staged copy is deleted so download starts at byte 0 instead of
                    // resuming from leftovers of an earlier run.
                    FileAttributes attribute;
                    attribute = FileAttributes.Normal;
                    File.SetAttributes(server_path, attribute);

                    File.Delete(server_path);
                }

                string effTime;
                // The URL is the server site plus "/data/" plus the server path with '/'
                // separators, for example ServerSite + "/data/bin/a.dll".
                effTime = csInfo.ServerSite + "/data/" + par3_File;

                if (Update_Pause)
                {
                    while (Update_Pause)
                    {
                        System.Threading.Thread.Sleep(500);
                    }
                }

                if (file_download_cancel)
                {
                    Log.WritingMessage("파일 다운 로드 취소", "파일 취소");
                    return;
                }

                Log.WritingMessage("서버에 데이터 다운로드", "-----Download start");

                download(effTime, server_path);
                // The logged URL has known host prefixes replaced by short markers before the
                // staging path is appended.
                Log.WritingMessage(effTime.Replace("http://dl1.updates.example", "~LIU~").Replace("http://dl2.updates.example", "~LIU2~") + server_path, "-----Download end");
            }
            catch
            {
                // Only isErrorUpdate is set here; csInfo.isDownComplete keeps its value unless
                // download changed it.
                isErrorUpdate = true;
            }
        }

        /// <summary>
        /// Resumable HTTP download into sTarget. It sizes the file with HEAD, resumes from the
        /// current local length with a Range request, and retries after connectivity returns. It
        /// then checks the final length against the HEAD size and reports failure through
        /// csInfo.isDownComplete and isErrorUpdate, never by throwing.
        /// </summary>
        public void download(string sURL, string sTarget)
        {
            // Counts failed waits and retries since the last chunk written; it is reset after
            // every successful chunk, so only consecutive failures count toward the limit of 10.
            int cnt = 0;
            bool retry = true;

            HttpWebRequest req = null;
            HttpWebResponse res = null;
            Stream s = Stream.Null;
            int size = 0;
            double totalLength = 0;
            double Length;

            FileStream outFs = null;

            try
            {
                while (retry)
                {
                    // Each pass starts with retry false; only the network recovery path in the
                    // catch sets it back to true.
                    retry = false;
                    res = null;
                    s = Stream.Null;
                    totalLength = 0;
                    outFs = null;

                    try
                    {
                        byte[] b = new byte[7168];
                        int len = 0;


                        if (Update_Pause)
                        {
                            while (Update_Pause)
                            {
                                System.Threading.Thread.Sleep(500);
                            }
                        }

                        if (file_download_cancel)
                        {
                            Log.WritingMessage("다운로드 취소", "stop");
                            return;
                        }

                        // Returns -1 if the HEAD request fails. A size of -1 skips the transfer
                        // below, and the final length check then reports an error because -1 is
                        // neither 0 nor the file length.
                        totalLength = Get_URL_Size(sURL);

                        // An empty file is created so the FileStream opened later in FileMode.Open
                        // finds it.
                        if (!File.Exists(sTarget))
                        {
                            Stream fs = File.Create(sTarget);
                            fs.Close();

                            Length = 0;
                            size = 0;
                        }
                        else
                        {
                            FileInfo fi = new FileInfo(sTarget);
                            // A local file larger than the server's size cannot be a valid prefix,
                            // so it is recreated empty. Otherwise the transfer resumes from the
                            // local length: with a server size of 10000 and 4000 bytes on disk,
                            // the request asks for bytes 4000 onward.
                            if ((totalLength > 0) && (totalLength < fi.Length))
                            {
                                File.SetAttributes(sTarget, FileAttributes.Normal);
                                File.Delete(sTarget);

                                Stream fs = File.Create(sTarget);
                                fs.Close();

                                Length = 0;
                                size = 0;
                            }
                            else
                            {
                                Length = fi.Length;
                                size = (int)fi.Length;
                            }
                        }



                        if (Update_Pause)
                        {
                            while (Update_Pause)
                            {
                                System.Threading.Thread.Sleep(500);
                            }
                        }

                        if (file_download_cancel)
                        {
                            Log.WritingMessage("다운로드 취소", "stop");
                            return;
                        }


                        double dprocessReceived = 0;

                        // Skips the request when the file is already complete (size equals the
                        // server length) or when the HEAD request failed.
                        if (totalLength > size)
                        {
                            req = (HttpWebRequest)WebRequest.Create(sURL);

                            // ReadWriteTimeout limits each stream read to 5 seconds, and Timeout
                            // limits getting the response to 15 seconds; either expiry throws into
                            // the retry logic.
                            req.ReadWriteTimeout = 5000;
                            req.Timeout = 15000;
                            // Sends "Range: bytes=Length-", so the server returns only the missing
                            // tail; the int cast limits resume offsets to about 2 GB.
                            req.AddRange((int)Length);

                            res = (HttpWebResponse)req.GetResponse();

                            if (Update_Pause)
                            {
                                while (Update_Pause)
                                {
                                    System.Threading.Thread.Sleep(500);
                                }
                            }

                            if (file_download_cancel)
                            {
                                Log.WritingMessage("다운로드 취소", "stop");
                                return;
                            }
                            s = res.GetResponseStream();

                            // Opens the existing file and seeks to the resume point, so new bytes
                            // are appended after those already on disk.
                            outFs = new FileStream(sTarget, FileMode.Open);
                            outFs.Seek((int)Length, SeekOrigin.Begin);


                            double totalDownloadedByte1 = res.ContentLength;

                            if (Update_Pause)
                            {
                                while (Update_Pause)
                                {
                                    System.Threading.Thread.Sleep(500);
                                }
                            }

                            if (file_download_cancel)
                            {
                                Log.WritingMessage("다운로드 취소", "stop");
                                return;
                            }


                            // Reads 7168-byte chunks until the stream returns 0, flushing after
                            // each write so a later resume sees every byte received so far.
                            while (true)
                            {
                                len = 0;
                                byte[] b2 = new byte[7168];

                                len = s.Read(b2, 0, 7168);

                                if (len > 0)
                                {
                                    outFs.Write(b2, 0, len);
                                    dprocessReceived += len;
                                    dTotalReceiveSize += len;

                                    outFs.Flush();
                                }
                                else
                                {
                                    if (outFs != null)
                                    {
                                        outFs.Close();
                                        outFs.Dispose();
                                    }
                                    break;
                                }


                                // Maps overall bytes received onto 20 to 80 percent; for example,
                                // 500000 of a dTotalSize of 1000000 gives 0.5 * 60 + 20 = 50.
                                BGWUpdate.ReportProgress(Convert.ToInt32((dTotalReceiveSize / dTotalSize) * 60 + 20), 3);

                                if (Update_Pause)
                                {
                                    while (Update_Pause)
                                    {
                                        System.Threading.Thread.Sleep(500);
                                    }
                                }

                                if (file_download_cancel)
                                {
                                    Log.WritingMessage("다운로드 취소", "stop");
                                    return;
                                }

                                // A chunk written successfully clears the failure count, so a long
                                // but flaky transfer gets a fresh set of 10 attempts after each
                                // good read.
                                cnt = 0;
                            }
                        }
                    }
                    catch
                    {
                        // Polls once a second. As soon as the OS reports an internet connection,
                        // it closes the file and sets retry, so the outer loop resumes from the
                        // bytes on disk. After more than 10 consecutive failures it marks the
                        // download failed and stops.
                        while (true)
                        {
                            cnt++;
                            if (cnt > 10)
                            {
                                // Giving up clears csInfo.isDownComplete, which makes ModuleUpdate
                                // stop after this file.
                                csInfo.isDownComplete = false;
                                isErrorUpdate = true;


                        
                                if (outFs != null)
                                {
                                    outFs.Close();
                                    outFs.Dispose();
                                }
                                break;
                            }

                            System.Threading.Thread.Sleep(1000);
                            NETWORKLIST.NetworkListManager networkListManager = new NETWORKLIST.NetworkListManager();

                            // Both the general connection and the internet flag must be true
                            // before a retry; otherwise the loop keeps waiting and counting.
                            if (networkListManager.IsConnected == true)
                            {
                                if (networkListManager.IsConnectedToInternet == true)
                                {
                                    req = null;
                                    res = null;
                                    s = Stream.Null;

                                    if (outFs != null)
                                    {
                                        outFs.Close();
                                        outFs.Dispose();
                                    }
                                    // The outer loop repeats the HEAD request and the resume
                                    // logic, so the retry continues from the current file length.
                                    retry = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                // Final check: a file whose length differs from a known server size (non-zero HEAD
                // result), or a missing file, marks the download as failed. A HEAD result of 0
                // skips the comparison.
                try
                {
                    //다운로드 파일이 있을 때
                    if (File.Exists(sTarget))
                    {
                        FileInfo file_size = new FileInfo(sTarget);
                        if ((totalLength != 0) && (totalLength != file_size.Length))
                        {
                        
                            csInfo.isDownComplete = false;
                            isErrorUpdate = true;
                        }
                    }
                    else
                    {

                        csInfo.isDownComplete = false;
                        isErrorUpdate = true;
                    }
                }
                catch (Exception ex)
                {

                }
            }
            finally
            {
                // The streams are closed here as well, because a cancel checkpoint can return from
                // inside the read loop with the file and response still open.
                if (outFs != null)
                    outFs.Close();


                if (s != null)
                    s.Close();
                if (res != null)
                    res.Close();
            }

        }


        /// <summary>
        /// Sends a HEAD request and parses the Content-Length header. A failed request, a missing
        /// header (long.Parse of null throws) or a non-numeric value all return -1.
        /// </summary>
        public static double Get_URL_Size(string sURL)
        {
            long size = 0;

            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(sURL);

                req.Timeout = 15000;
                // HEAD returns only headers, so the size is known without transferring the body.
                req.Method = "HEAD";
                HttpWebResponse Http_Response = (HttpWebResponse)req.GetResponse();
                size = long.Parse(Http_Response.Headers.Get("Content-Length"));
                req.Abort();
                Http_Response.Close();
            }
            catch (Exception)
            {

                size = -1;
            }

            return size;
        }

        /// <summary>
        /// Builds the path one segment at a time, creating each missing folder; for example,
        /// "C:\A\B" checks "C:\A" and then "C:\A\B". Errors are logged and not rethrown, so a
        /// failure shows up later as a failed copy or download.
        /// </summary>
        private void Make_Directory(string sPath)
        {
            try
            {
                if (!Directory.Exists(sPath))
                {
                    string[] path = sPath.Split('\\');

                    // The first segment, such as the drive "C:", is taken as it is and never
                    // created.
                    string pathtemp = path[0];

                    // 예 C:\Temp\New %% Folder
                    for (int i = 1; i < path.Length; i++)
                    {
                        pathtemp = pathtemp + @"\" + path[i];

                        if (!Directory.Exists(pathtemp))
                        {
                            Directory.CreateDirectory(pathtemp);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.WritingMessage("Error", e.Message);
            }
        }


    }
}
