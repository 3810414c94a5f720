/*
 * Hosts the application's main window: it tracks whether the update server is reachable, swaps
 * content pages and popups, and rebuilds or refreshes the update list when the network, the setup
 * folder or an update-center disc changes. Network events and a file watcher feed the IsOnline
 * setter and UpListRefresh, which choose between a full rebuild through UPListRefresh (a
 * ucCreateUpListXml popup) and a lighter state refresh through UpdateUpListState. Inserting a disc
 * backs up the pool XML files and replaces them with the disc's copies; removing it restores them
 * from the backup folder. The constructor copies panels and the window itself into static fields
 * so static members such as ContentPanelChanged can reach them, so those members must run after
 * construction. Many members check whether they are on the UI thread and otherwise post the same
 * work through the dispatcher.
 */
using QuaneTix.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System.Threading;
using QuaneTix.Page;
using QuaneTix.Utils;
using System.Diagnostics;
using LibGlobal;
using LibUpdateList;
using System.Windows.Threading;
using System.Windows.Media.Animation;

namespace QuaneTix
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window
    {
        #region NetCheck
        /// <summary>
        /// Static copies of the XAML panels contentPanel, popupPagePanel and panelServerConnected,
        /// set in the constructor so static members can reach them; they stay null until a
        /// MainWindow has been constructed.
        /// </summary>
        private static Grid contentGrid;
        private static Grid popupGrid;
        private static StackPanel panelServerConnect;

        /// <summary>
        /// Shared backing flag for both IsServerConnected and the instance IsOnline property; only
        /// the IsOnline setter writes it.
        /// </summary>
        private static bool isOnline = false;
        /// <summary>
        /// Read-only static view of the last connection state computed by the IsOnline setter, for
        /// callers that hold no MainWindow reference.
        /// </summary>
        public static bool IsServerConnected
        {
            get
            {
                return isOnline;
            }
        }

        /// <summary>
        /// Set in Window_Loaded_1. Until then the IsOnline setter updates the indicator but
        /// triggers no list refresh, and ContentPanelChanged skips its setup-folder recheck.
        /// </summary>
        public static bool IsMainWindowLoaded { get; set; }

        /// <summary>
        /// The getter returns the cached state. The setter does not store value directly: the state
        /// becomes online only when value is true and clsFileCheck.GetFileSize does not return -1
        /// for SERVER_CONNECT_CHECK, so an available network whose check fails still counts as
        /// offline.
        /// </summary>
        public bool IsOnline
        {
            get
            {
                return isOnline;
            }
            set
            {
                // Records whether this call flipped the state; only a flip, not a repeat of the
                // same state, can lead to a list refresh below.
                bool IsChanged = false;

                // Processes pending messages on the calling thread's queue before the server check
                // runs.
                System.Windows.Forms.Application.DoEvents();

                clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "isOnline Changed : " + isOnline.ToString());
                // Because && short-circuits, a false value goes straight to offline without
                // calling GetFileSize.
                if (value && clsFileCheck.GetFileSize(clsGlobal.SERVER_CONNECT_CHECK) != -1)
                {
                    // 상태 변경 인지
                    if (!isOnline)
                    {
                        IsChanged = true;
                    }

                    clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "SERVER_CONNECT_CHECK Changed : TRUE");
                    isOnline = true;
                    
                }
                else
                {
                    // 상태 변경 인지
                    if (isOnline)
                    {
                        IsChanged = true;
                    }

                    clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "SERVER_CONNECT_CHECK Changed : FALSE");
                    isOnline = false;
                }

                // 온라인 오프라인에 따라 창 표시 
                if (Thread.CurrentThread == panelServerConnected.Dispatcher.Thread)
                {
                    // On the thread that owns the indicator panel, the ON and OFF icons are
                    // toggled at once so that one of them is visible and the other hidden.
                    if (isOnline)
                    {
                        this.serverConnected_ON.Visibility = System.Windows.Visibility.Visible;
                        this.serverConnected_OFF.Visibility = System.Windows.Visibility.Hidden;
                    }
                    else
                    {
                        this.serverConnected_ON.Visibility = System.Windows.Visibility.Hidden;
                        this.serverConnected_OFF.Visibility = System.Windows.Visibility.Visible;
                    }
                }
                else
                {
                    // From any other thread, such as a network event thread, the same toggle is
                    // queued with BeginInvoke; the lambda reads isOnline when it runs, so it shows
                    // whichever state is current by then.
                    panelServerConnected.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (isOnline)
                        {
                            this.serverConnected_ON.Visibility = System.Windows.Visibility.Visible;
                            this.serverConnected_OFF.Visibility = System.Windows.Visibility.Hidden;
                        }
                        else
                        {
                            this.serverConnected_ON.Visibility = System.Windows.Visibility.Hidden;
                            this.serverConnected_OFF.Visibility = System.Windows.Visibility.Visible;
                        }
                    }));
                }

                // 메인창 열린후 서버 상태가 바뀐경우
                if (!IsMainWindowLoaded) return;
                // Refresh work follows only after the window has loaded and the state actually
                // flipped; for example, two network events that both report online in a row
                // refresh at most once.
                if (!IsChanged) return;

                // The refresh decision touches popup and content panels, so it runs inline on the
                // UI thread or is posted there as an identical copy in the else branch.
                if (Thread.CurrentThread == panelServerConnected.Dispatcher.Thread)
                {
                    // 리스트 새로 고침한게 아니고 양쪽 준비가 되어 있는 경우 UPList를 Refresh 한다
                    if (isOnline && clsLIUInfo.Instance.IsUpListMerge && !clsLIUInfo.Instance.IsUpListRefresh)
                    {
                        // Reached when going online with a merged list that is not being
                        // refreshed. If server data has not been merged yet and the server check
                        // still passes, a full rebuild starts in the background; otherwise, and in
                        // every other case, only the light UpListRefresh runs.
                        if (!clsLIUInfo.Instance.IsServerDataMerge && clsFileCheck.GetFileSize(clsGlobal.SERVER_CONNECT_CHECK) != -1)
                        {
                            clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "SERVER STATE CHANGED : UP_LIST REFRESH");
                            // Set before the worker starts so that a second flip arriving during
                            // the rebuild takes the UpListRefresh branch instead of launching
                            // another full rebuild.
                            clsLIUInfo.Instance.IsServerDataMerge = true;
                            // UPListRefresh is called from the worker thread, so it sees a non-UI
                            // thread and posts the popup creation back through the dispatcher; the
                            // worker itself only logs when it completes.
                            BackgroundWorker worker = new BackgroundWorker();
                            worker.WorkerReportsProgress = true;
                            worker.DoWork += (s, e) =>
                            {
                                clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "SERVER STATE CHANGED : UPListRefresh UpListRefreshType.SERVER");
                                UPListRefresh(ucCreateUpListXml.UpListRefreshType.FULL);
                            };
                            worker.RunWorkerCompleted += (s, e) =>
                            {
                                clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "SERVER STATE CHANGED : UPListRefresh COMPLETED");
                            };
                            worker.RunWorkerAsync();
                        }
                        else
                        {
                            UpListRefresh();
                        }
                    }
                    else
                    {
                        UpListRefresh();
                    }
                }
                else
                {
                    // Same decision as the UI-thread branch, deferred through the dispatcher; the
                    // flags are read when the queued action runs, not when the setter ran.
                    panelServerConnected.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (isOnline && clsLIUInfo.Instance.IsUpListMerge && !clsLIUInfo.Instance.IsUpListRefresh)
                        {
                            if (!clsLIUInfo.Instance.IsServerDataMerge && clsFileCheck.GetFileSize(clsGlobal.SERVER_CONNECT_CHECK) != -1)
                            {
                                clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "SERVER STATE CHANGED : UP_LIST REFRESH");
                                clsLIUInfo.Instance.IsServerDataMerge = true;
                                BackgroundWorker worker = new BackgroundWorker();
                                worker.WorkerReportsProgress = true;
                                worker.DoWork += (s, e) =>
                                {
                                    clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "SERVER STATE CHANGED : UPListRefresh UpListRefreshType.SERVER");
                                    UPListRefresh(ucCreateUpListXml.UpListRefreshType.FULL);
                                };
                                worker.RunWorkerCompleted += (s, e) =>
                                {
                                    clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "SERVER STATE CHANGED : UPListRefresh COMPLETED");
                                };
                                worker.RunWorkerAsync();
                            }
                            else
                            {
                                UpListRefresh();
                            }
                        }
                        else
                        {
                            UpListRefresh();
                        }
                    }));
                }
            }
        }

        /// <summary>
        /// Sends an HTTP HEAD request with a 15-second timeout and returns the Content-Length
        /// header as the size. Any failure, such as a timeout, an error status, or a missing or
        /// non-numeric header, is logged as a warning and returns 0, so 0 stands for both an empty
        /// resource and an unreachable one.
        /// </summary>
        public static long GetFileSize(string url)
        {
            long result = 0;
            try
            {
                // Known host prefixes are replaced with short tags before logging, so only the
                // rest of the URL appears in the log.
                clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "GetFileSize Url : " + url.Replace("http://server-a.example", "~LIU~").Replace("http://server-b.example", "~LIU2~"));

                HttpWebRequest wr = (HttpWebRequest)HttpWebRequest.Create(url);

                // 타임아웃 15초 유지
                wr.Timeout = 15000;
                wr.Method = "HEAD";
                HttpWebResponse ws = (HttpWebResponse)wr.GetResponse();

                result = long.Parse(ws.Headers.Get("Content-Length"));
                clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "GetFileSize : " + result);

                wr.Abort();
                ws.Close();
            }
            catch (Exception e)
            {
                clsFileLogger.Instance.Log(clsEnum.LogLevel.WARN, "GetFileSize : " + e.ToString());
                result = 0;
            }

            return result;
        }
        #endregion

        #region MAIN
        /// <summary>
        /// Set near the end of the constructor; static members such as ContentPanelChanged,
        /// UpdateUpListState and GetItemCount callers go through it to reach instance controls.
        /// </summary>
        public static MainWindow MainWin;
        /// <summary>
        /// When false, OnClosing cancels every normal close request.
        /// </summary>
        public static bool IsCloseEnabled = true;
        /// <summary>
        /// Language dictionary merged into the window's resources in the constructor; the list
        /// view's context menu reads its strings from it.
        /// </summary>
        public static ResourceDictionary resourceDir;

        /// <summary>
        /// Order matters: a backup left by an earlier run is rolled back before any disc is
        /// checked, so disc pool files are copied only over restored originals and after a fresh
        /// backup. The static panel fields and MainWin are set before the start-type branch,
        /// because ContentPanelChanged and UPListRefresh use them.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            clsFileLogger.Instance.LogFileDelete();
            // Restores pool files from PATH_POOLBACKUP if that folder exists and then deletes it,
            // so startup begins from the local pool files.
            PoolFileRollBack();
            // When a disc is present at start and passes VersionCheck, the current pool files are
            // backed up and replaced with the disc's copies; CopyCDRomPoolFile also points
            // PATH_SETUP at the disc.
            if (clsUpdateCenterCD.Instance.IsUpdateCD)
            {
                if (clsUpdateCenterCD.Instance.VersionCheck(clsUpdateCenterCD.Instance.CDPath))
                {
                    PoolFileBackup();
                    CopyCDRomPoolFile(clsUpdateCenterCD.Instance.CDPath);
                }
            }
            // Starts drive polling; the Add and Remove handlers below forward to
            // AddedUpdateCenterCD and RemovedUpdateCenterCD, and OnClosed stops the polling.
            clsUpdateCenterCD.Instance.StartCdromCheck();
            clsUpdateCenterCD.Instance.Add += (path) =>
            {
                clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "CD ADD ");
                AddedUpdateCenterCD(path);
            };
            clsUpdateCenterCD.Instance.Remove += (path) =>
            {
                clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "CD REMOVE ");
                RemovedUpdateCenterCD();
            };

            // Watches the PATH_SETUP in effect now, which may already be the disc path set above.
            SetupFolderWatcher();

            // Marks the list as not merged; the TrayRequired and TakeOver paths below set it back
            // to true, while the Normal path leaves it false until the rebuild's Completed handler
            // sets it.
            clsLIUInfo.Instance.IsUpListMerge = false;

            contentGrid = contentPanel;
            popupGrid = popupPagePanel;
            panelServerConnect = panelServerConnected;

            // 네트워크 연결 상태를 통해 아이콘의 변화를 주는 이벤트 핸들러 
            IsOnline = NetworkInterface.GetIsNetworkAvailable();
            // Both network events re-run the IsOnline setter; they arrive off the UI thread, which
            // is why the setter dispatches its UI work.
            NetworkChange.NetworkAvailabilityChanged += new NetworkAvailabilityChangedEventHandler(NetworkChange_NetworkAvailabilityChanged);
            NetworkChange.NetworkAddressChanged += new NetworkAddressChangedEventHandler(NetworkChange_NetworkAddressChanged);

            MainWin = this;
            clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "StartType  : " + clsLIUInfo.Instance.StartType.ToString());
            // TrayRequired and TakeOver start from an already merged list and open the setup list
            // page directly with the Required or All filter; Normal rebuilds the whole list first.
            // Other start types open no page here.
            if (clsLIUInfo.Instance.StartType == clsType.StartType.TrayRequired)
            {
                clsNoticeList.Instance.SetList();
                clsLIUInfo.Instance.IsServerDataMerge = true;
                clsLIUInfo.Instance.IsUpListMerge = true;
                // Remembers whether the setup marker file exists now, so later checks can detect
                // it appearing or disappearing.
                clsLIUInfo.Instance.IsSetupFolderChecked = IsSetupPath;
                clsLIUInfo.Instance.ListType = clsEnum.ItemListType.Required;
                ContentPanelChanged(clsType.PageType.SetupListPage);
            }
            else if (clsLIUInfo.Instance.StartType == clsType.StartType.Normal)
            {
                clsLIUInfo.Instance.IsUpListMerge = false;
                // Shows the ucCreateUpListXml popup; its Completed handler counts items, marks the
                // list merged and refreshes the content page.
                UPListRefresh(ucCreateUpListXml.UpListRefreshType.FULL);
            }
            else if (clsLIUInfo.Instance.StartType == clsType.StartType.TakeOver)
            {
                clsLIUInfo.Instance.IsServerDataMerge = true;
                clsLIUInfo.Instance.IsUpListMerge = true;

                clsNoticeList.Instance.SetList();

                // Within TakeOver, a SetupType other than Full or Required leaves the content
                // panel unchanged.
                if (clsTakeOverXml.Instance.SetupType == clsType.SetupType.Full)
                {
                    clsLIUInfo.Instance.IsServerDataMerge = true;
                    clsLIUInfo.Instance.IsUpListMerge = true;
                    clsLIUInfo.Instance.ListType = clsEnum.ItemListType.All;
                    ContentPanelChanged(clsType.PageType.SetupListPage);
                }
                else if (clsTakeOverXml.Instance.SetupType == clsType.SetupType.Required)
                {
                    clsLIUInfo.Instance.IsServerDataMerge = true;
                    clsLIUInfo.Instance.IsUpListMerge = true;
                    clsLIUInfo.Instance.ListType = clsEnum.ItemListType.Required;
                    ContentPanelChanged(clsType.PageType.SetupListPage);
                }
            }
            // multi language
            resourceDir = new ResourceDictionary();
            clsCommon cm = new clsCommon();
            // The culture comes from the language clsCommon reports as the user's choice and is
            // applied to the current thread only.
            var cultureInfo = new System.Globalization.CultureInfo(cm.g_Get_UserSelectedLanguage());
            Thread.CurrentThread.CurrentCulture = cultureInfo;
            resourceDir.Source = clsSetting.SetLanguageDictionary();
            // The language dictionary is merged after any start page has been chosen; resource
            // lookups through the window resolve once it is added.
            this.Resources.MergedDictionaries.Add(resourceDir);

            // Backspace anywhere in the window asks the current content page to go back one page.
            this.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Back)
                {
                    BackspaceButtonClick();
                }
            };
        }

        /// <summary>
        /// Runs once the window has a handle, so the message hook can be attached; it also marks
        /// the window as loaded, which enables the refresh logic in the IsOnline setter and
        /// ContentPanelChanged.
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            IsMainWindowLoaded = true;
            // Volumes that come and go reach WndProc.
            System.Windows.Interop.HwndSource.FromHwnd(new System.Windows.Interop.WindowInteropHelper(this).Handle).AddHook(WndProc);

            // Shuts this instance down if another process with the same name runs in the same
            // session; instances in other sessions are allowed. A process whose properties cannot
            // be read throws and is skipped.
            Process[] tProcess = Process.GetProcessesByName("QuaneTix");
            foreach (Process proc in tProcess)
            {
                try
                {
                    // 실행된 프로세스의 SessionID 와, 현재 프로세스의 SessionID 가 같은지 체크
                    if (Process.GetCurrentProcess().Id != proc.Id &&
                        Process.GetCurrentProcess().SessionId == proc.SessionId)
                    {
                        clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "GetProcessesByName QuaneTix Exit");
                        System.Windows.Application.Current.Shutdown();
                        return;
                    }
                }
                catch(Exception)
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// Cancels closing while IsCloseEnabled is false; base.OnClosing still runs, so Closing
        /// handlers see the cancelled state.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!IsCloseEnabled)
            {
                e.Cancel = true;
            }

            base.OnClosing(e);
        }

        /// <summary>
        /// Handles a newly inserted update-center disc that passes VersionCheck. If a list rebuild
        /// is running, it waits up to 2000 polls of 10 ms, about 20 seconds plus message pumping,
        /// and gives up if the rebuild is still running. Otherwise it backs up the pool files,
        /// copies the disc's files over them, resets the pool cache and starts a full rebuild
        /// unless a setup message box is open.
        /// </summary>
        public void AddedUpdateCenterCD(string path)
        {
            if (clsUpdateCenterCD.Instance.VersionCheck(path))
            {
                if (clsLIUInfo.Instance.IsUpListRefreshStart)
                {
                    clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "AddedUpdateCenterCD IsUpListRefreshStart : TRUE");
                    int i = 2000;
                    while (clsLIUInfo.Instance.IsUpListRefreshStart)
                    {
                        Thread.Sleep(10);
                        // DoEvents lets pending window messages, including dispatcher work, run
                        // while this thread waits.
                        System.Windows.Forms.Application.DoEvents();
                        i--;
                        if (i == 0)
                        {
                            break;
                        }
                    }
                }

                // The wait timed out, so nothing is swapped and the pool files stay as they were.
                if (clsLIUInfo.Instance.IsUpListRefreshStart) return;
                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "AddedUpdateCenterCD PoolFileBackup : TRUE");
                PoolFileBackup();
                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "AddedUpdateCenterCD CopyCDRomPoolFile : TRUE");
                CopyCDRomPoolFile(path);
                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "AddedUpdateCenterCD Reset : TRUE");

                // Drops cached pool data so that the next read uses the files just copied.
                clsPoolXml.Instance.Reset();

                // An open setup message box takes priority: the files are swapped but the list is
                // not rebuilt now.
                foreach (UserControl control in popupGrid.Children)
                {
                    if (control is QuaneTix.Page.ucSetupMessageBox)
                    {
                        return;
                    }
                }
                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "AddedUpdateCenterCD UPListRefresh : FULL");
                UPListRefresh(ucCreateUpListXml.UpListRefreshType.FULL);
            }
        }

        /// <summary>
        /// Handles disc removal. PATH_SETUP reverts to the default at once; then, only if a backup
        /// folder exists, the same bounded wait as in AddedUpdateCenterCD runs before the backup is
        /// restored and the list is rebuilt.
        /// </summary>
        public void RemovedUpdateCenterCD()
        {
            clsGlobal.PATH_SETUP = clsGlobal.PATH_DEFAULT_SETUP;

            // Without a backup folder no disc files were copied in, so there is nothing to
            // restore.
            if (!Directory.Exists(clsGlobal.PATH_POOLBACKUP))
            {
                return;
            }

            clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "RemovedUpdateCenterCD ");

            if (clsLIUInfo.Instance.IsUpListRefreshStart)
            {
                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "RemovedUpdateCenterCD IsUpListRefreshStart : TRUE");
                int i = 2000;
                while (clsLIUInfo.Instance.IsUpListRefreshStart)
                {
                    Thread.Sleep(10);
                    System.Windows.Forms.Application.DoEvents();
                    i--;
                    if (i == 0)
                    {
                        break;
                    }
                }
            }

            if (clsLIUInfo.Instance.IsUpListRefreshStart) return;
            clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "RemovedUpdateCenterCD PoolFileRollBack : TRUE");
            PoolFileRollBack();
            clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "RemovedUpdateCenterCD Reset : TRUE");
            clsPoolXml.Instance.Reset();

            foreach (UserControl control in popupGrid.Children)
            {
                if (control is QuaneTix.Page.ucSetupMessageBox)
                {
                    return;
                }
            }

            clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "RemovedUpdateCenterCD UPListRefresh : FULL");
            UPListRefresh(ucCreateUpListXml.UpListRefreshType.FULL);
        }

        /// <summary>
        /// Replaces PATH_POOLBACKUP with an empty folder, then copies each of the driver, software
        /// and update pool files that exist into it. Each call discards the previous backup, so the
        /// backup holds whatever pool files are live at the time of the call.
        /// </summary>
        public void PoolFileBackup()
        {
            clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "PoolFileBackup");
            if (!Directory.Exists(clsGlobal.PATH_POOLBACKUP))
            {
                Directory.CreateDirectory(clsGlobal.PATH_POOLBACKUP);
            }
            else
            {
                DirectoryInfo dir = new DirectoryInfo(clsGlobal.PATH_POOLBACKUP);
                FileInfo[] files = dir.GetFiles("*.*", SearchOption.AllDirectories);
                foreach (FileInfo file in files)
                {
                    // Attributes are reset to Normal first because Directory.Delete fails on
                    // read-only files.
                    file.Attributes = FileAttributes.Normal;
                }
                Directory.Delete(clsGlobal.PATH_POOLBACKUP, true);
                Directory.CreateDirectory(clsGlobal.PATH_POOLBACKUP);
            }

            if (File.Exists(clsGlobal.FILE_POOL_DRIVER))
            {
                FileInfo fileInfo = new FileInfo(clsGlobal.FILE_POOL_DRIVER);
                fileInfo.Attributes = FileAttributes.Normal;
                File.Copy(clsGlobal.FILE_POOL_DRIVER, clsGlobal.FILE_POOLBACKUP_DRIVER, true);
            }

            if (File.Exists(clsGlobal.FILE_POOL_SOFTWARE))
            {
                FileInfo fileInfo = new FileInfo(clsGlobal.FILE_POOL_SOFTWARE);
                fileInfo.Attributes = FileAttributes.Normal;
                File.Copy(clsGlobal.FILE_POOL_SOFTWARE, clsGlobal.FILE_POOLBACKUP_SOFTWARE, true);
            }

            if (File.Exists(clsGlobal.FILE_POOL_UPDATE))
            {
                FileInfo fileInfo = new FileInfo(clsGlobal.FILE_POOL_UPDATE);
                fileInfo.Attributes = FileAttributes.Normal;
                File.Copy(clsGlobal.FILE_POOL_UPDATE, clsGlobal.FILE_POOLBACKUP_UPDATE, true);
            }
            clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "PoolFileBackup Completed");
        }

        /// <summary>
        /// Reverses PoolFileBackup: copies each backed-up pool file over its live counterpart, then
        /// deletes the backup folder, so a second call returns early at the folder check.
        /// </summary>
        public void PoolFileRollBack()
        {
            clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "PoolFileRollBack");
            if (!Directory.Exists(clsGlobal.PATH_POOLBACKUP))
            {
                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "PoolFileRollBack !Directory.Exists(clsGlobal.PATH_POOLBACKUP) return");
                return;
            }

            if (File.Exists(clsGlobal.FILE_POOLBACKUP_DRIVER))
            {
                FileInfo fileInfo = new FileInfo(clsGlobal.FILE_POOL_DRIVER);
                fileInfo.Attributes = FileAttributes.Normal;
                File.Copy(clsGlobal.FILE_POOLBACKUP_DRIVER, clsGlobal.FILE_POOL_DRIVER, true);
            }


            if (File.Exists(clsGlobal.FILE_POOLBACKUP_SOFTWARE))
            {
                FileInfo fileInfo = new FileInfo(clsGlobal.FILE_POOL_SOFTWARE);
                fileInfo.Attributes = FileAttributes.Normal;
                File.Copy(clsGlobal.FILE_POOLBACKUP_SOFTWARE, clsGlobal.FILE_POOL_SOFTWARE, true);
            }

            if (File.Exists(clsGlobal.FILE_POOLBACKUP_UPDATE))
            {
                FileInfo fileInfo = new FileInfo(clsGlobal.FILE_POOL_UPDATE);
                fileInfo.Attributes = FileAttributes.Normal;
                File.Copy(clsGlobal.FILE_POOLBACKUP_UPDATE, clsGlobal.FILE_POOL_UPDATE, true);
            }

            // Deleting the folder lets RemovedUpdateCenterCD and the next startup tell that no
            // disc copy is active.
            if (Directory.Exists(clsGlobal.PATH_POOLBACKUP))
            {
                DirectoryInfo dir = new DirectoryInfo(clsGlobal.PATH_POOLBACKUP);
                FileInfo[] files = dir.GetFiles("*.*", SearchOption.AllDirectories);
                foreach (FileInfo file in files)
                {
                    file.Attributes = FileAttributes.Normal;
                }
                Directory.Delete(clsGlobal.PATH_POOLBACKUP, true);
            }
            clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "PoolFileRollBack Completed");
        }

        /// <summary>
        /// Points PATH_SETUP at the disc, then copies the disc's pool XML files for the system
        /// language over the live pool files; KOR selects the KOR folder and any other code the ENG
        /// folder. A file absent on the disc leaves the live file untouched. For example, an input
        /// of D: with a non-KOR code reads D:\SETUP\POOL\ENG\DRIVERPOOL.XML.
        /// </summary>
        public void CopyCDRomPoolFile(string cdRomPath)
        {
            clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "CopyCDRomPoolFile : " + cdRomPath);
            clsGlobal.PATH_SETUP = cdRomPath;

            string path;

            if (clsGlobal.LANGUAGE_SYSTEM_CODE.ToUpper() == "KOR")
            {
                path = string.Format("{0}\\SETUP\\POOL\\KOR\\", cdRomPath);
            }
            else
            {
                path = string.Format("{0}\\SETUP\\POOL\\ENG\\", cdRomPath);
            }

            if (File.Exists(string.Format("{0}DRIVERPOOL.XML", path)))
            {
                FileInfo fileInfo = new FileInfo(clsGlobal.FILE_POOL_DRIVER);
                fileInfo.Attributes = FileAttributes.Normal;
                File.Copy(string.Format("{0}DRIVERPOOL.XML", path), clsGlobal.FILE_POOL_DRIVER, true);
            }

            if (File.Exists(string.Format("{0}SOFTWAREPOOL.XML", path)))
            {
                FileInfo fileInfo = new FileInfo(clsGlobal.FILE_POOL_SOFTWARE);
                fileInfo.Attributes = FileAttributes.Normal;
                File.Copy(string.Format("{0}SOFTWAREPOOL.XML", path), clsGlobal.FILE_POOL_SOFTWARE, true);
            }

            if (File.Exists(string.Format("{0}UPDATEPOOL.XML", path)))
            {
                FileInfo fileInfo = new FileInfo(clsGlobal.FILE_POOL_UPDATE);
                fileInfo.Attributes = FileAttributes.Normal;
                File.Copy(string.Format("{0}UPDATEPOOL.XML", path), clsGlobal.FILE_POOL_UPDATE, true);
            }
            clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "CopyCDRomPoolFile Completed");
        }

        /// <summary>
        /// Creates a watcher for the current PATH_SETUP only; if that folder is absent no watcher
        /// is made, and later changes to PATH_SETUP do not move it. Only file and folder name
        /// changes are tracked, so edits to file contents raise nothing, and the empty filter
        /// matches all files.
        /// </summary>
        private void SetupFolderWatcher()
        {
            clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "SetupFolderWatcher");

            if (!Directory.Exists(clsGlobal.PATH_SETUP)) return;
            string path = clsGlobal.PATH_SETUP;
            clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "SetupFolderWatcher PATH : " + clsGlobal.PATH_SETUP);

            FileSystemWatcher watcher = new FileSystemWatcher();
            watcher.Path = path;
            watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName;
            watcher.Filter = "";
            watcher.Created += new FileSystemEventHandler(SetupFileChangedEventProcess);
            watcher.Deleted += new FileSystemEventHandler(SetupFileChangedEventProcess);
            watcher.Renamed += new RenamedEventHandler(SetupFileChangedEventProcess);
            watcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Raised on a watcher thread; UpListRefresh handles that by posting to the dispatcher.
        /// </summary>
        private void SetupFileChangedEventProcess(object sender, FileSystemEventArgs e)
        {
            UpListRefresh();
        }

        /// <summary>
        /// Light refresh. It does nothing while a setup message box or a list rebuild popup is
        /// shown. If the setup marker file appeared or vanished since the last check, it runs a
        /// full rebuild instead; otherwise it reruns UpdateUpListState, with the loading animation
        /// only on the setup list page and not at all on the two notice setting pages. Exceptions
        /// are swallowed.
        /// </summary>
        private void UpListRefresh()
        {
            try
            {
                // Dispatcher.Invoke copies the popup children on the UI thread, so this check also
                // works from watcher and network threads.
                foreach (UserControl control in popupGrid.Dispatcher.Invoke(() => popupGrid.Children.Cast<UserControl>().ToList()))
                {
                    if (control is QuaneTix.Page.ucSetupMessageBox)
                    {
                        return;
                    }
                    if (control is ucCreateUpListXml)
                    {
                        return;
                    }
                }

                if (Thread.CurrentThread == panelServerConnected.Dispatcher.Thread)
                {

                    // For example, once the marker file is copied into the setup folder,
                    // IsSetupPath is true while the stored flag is false, so the list is rebuilt
                    // and the flag updated.
                    if (IsSetupPath != clsLIUInfo.Instance.IsSetupFolderChecked)
                    {
                        clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "UpListRefresh == IsSetupPath != clsLIUInfo.Instance.IsSetupFolderChecked");
                        UPListRefresh(ucCreateUpListXml.UpListRefreshType.FULL);
                        clsLIUInfo.Instance.IsSetupFolderChecked = IsSetupPath;
                        return;
                    }
                    // The first child of the content panel is the current page; its type picks the
                    // refresh mode.
                    switch ((MainWin.contentPanel.Children[0] as IPageViewBase).Type())
                    {
                        case clsType.PageType.SetNoticeSettingPage:
                        case clsType.PageType.ItemNoticeSettingPage:
                            break;
                        case clsType.PageType.SetupListPage:
                            UpdateUpListState(true, clsType.PageType.Null);
                            break;
                        default:
                            UpdateUpListState(false, clsType.PageType.Null);
                            break;
                    }
                }
                else
                {
                    // The same logic queued to the UI thread; it runs after this method has
                    // returned.
                    panelServerConnected.Dispatcher.BeginInvoke(new Action(() =>
                    {

                        if (IsSetupPath != clsLIUInfo.Instance.IsSetupFolderChecked)
                        {
                            clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "UpListRefresh == IsSetupPath != clsLIUInfo.Instance.IsSetupFolderChecked");
                            UPListRefresh(ucCreateUpListXml.UpListRefreshType.FULL);
                            clsLIUInfo.Instance.IsSetupFolderChecked = IsSetupPath;
                            return;
                        }
                        else
                        {
                            switch ((MainWin.contentPanel.Children[0] as IPageViewBase).Type())
                            {
                                case clsType.PageType.SetNoticeSettingPage:
                                case clsType.PageType.ItemNoticeSettingPage:
                                    break;
                                case clsType.PageType.SetupListPage:
                                    UpdateUpListState(true, clsType.PageType.Null);
                                    break;
                                default:
                                    UpdateUpListState(false, clsType.PageType.Null);
                                    break;
                            }
                        }
                    }));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Full rebuild. It does nothing while a rebuild popup or a setup message box is already
        /// showing; otherwise it hides the loading animation and shows a new ucCreateUpListXml of
        /// the given type as the popup. On completion, counts are recomputed, the list is marked
        /// merged, content pages refresh, and two seconds later the process working set is trimmed.
        /// </summary>
        public void UPListRefresh(ucCreateUpListXml.UpListRefreshType type)
        {
            clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "UPListRefresh TYPE : " + type);

            if (Thread.CurrentThread == panelServerConnected.Dispatcher.Thread)
            {
                foreach (UserControl control in popupGrid.Children)
                {
                    if (control is ucCreateUpListXml)
                    {
                        return;
                    }
                    if (control is QuaneTix.Page.ucSetupMessageBox)
                    {
                        return;
                    }
                }

                // The popup replaces the loading animation so that the two do not overlap.
                if (MainWin.loadingAnimation.Visibility == Visibility.Visible)
                {
                    MainWin.loadingAnimation.Visibility = Visibility.Hidden;
                }

                ucCreateUpListXml ucCreateUpListXml = new ucCreateUpListXml(type);
                // Subscribed before the popup is shown, because PopupPagePanel blocks in its fade
                // loop while pumping messages.
                ucCreateUpListXml.Completed += () =>
                {

                    GetItemCount();
                    clsLIUInfo.Instance.IsUpListMerge = true;
                    foreach (object ob in contentPanel.Children)
                    {
                        if (ob is IPageViewBase)
                        {
                            (ob as IPageViewBase).Refresh();
                        }
                    }

                    // One-shot timer: it stops itself on its first tick, two seconds later, and
                    // then trims the working set.
                    DispatcherTimer timer = new DispatcherTimer();
                    timer.Interval = new TimeSpan(0, 0, 0, 2, 0);
                    timer.Tick += new EventHandler(delegate (object s, EventArgs ev)
                    {
                        timer.Stop();
                        clsEmptyWorkingSet.DoEmptyWorkingSet(Process.GetCurrentProcess().Handle);
                    });
                    timer.Start();
                };
                // Disables the current content page and replaces any existing popup.
                PopupPagePanel(ucCreateUpListXml);

                // Stored as soon as the popup is shown, not on completion, so a watcher event
                // during the rebuild sees no marker change and takes the light path, which returns
                // early while the popup is shown.
                clsLIUInfo.Instance.IsSetupFolderChecked = IsSetupPath;
            }
            else
            {
                // Background callers, such as the IsOnline worker, reach this branch; the popup is
                // created later on the UI thread.
                panelServerConnected.Dispatcher.BeginInvoke(new Action(() =>
                {
                foreach (UserControl control in popupGrid.Children)
                    {
                        if (control is ucCreateUpListXml)
                        {
                            return;
                        }
                        if (control is QuaneTix.Page.ucSetupMessageBox)
                        {
                            return;
                        }
                    }

                    if (MainWin.loadingAnimation.Visibility == Visibility.Visible)
                    {
                        MainWin.loadingAnimation.Visibility = Visibility.Hidden;
                    }

                    ucCreateUpListXml ucCreateUpListXml = new ucCreateUpListXml(type);
                    ucCreateUpListXml.Completed += () =>
                    {

                        GetItemCount();
                        clsLIUInfo.Instance.IsUpListMerge = true;
                        foreach (object item in contentPanel.Children)
                        {
                            if (item is IPageViewBase)
                            {
                                (item as IPageViewBase).Refresh();
                            }
                        }

                        DispatcherTimer timer = new DispatcherTimer();
                        timer.Interval = new TimeSpan(0, 0, 0, 2, 0);
                        timer.Tick += new EventHandler(delegate (object s, EventArgs ev)
                        {
                            timer.Stop();
                            clsEmptyWorkingSet.DoEmptyWorkingSet(Process.GetCurrentProcess().Handle);
                        });
                        timer.Start();
                    };
                    PopupPagePanel(ucCreateUpListXml);

                    clsLIUInfo.Instance.IsSetupFolderChecked = IsSetupPath;
                }));
            }
        }

        /// <summary>
        /// True when the file LGMASTER.002 exists under PATH_SETUP. The name is appended directly,
        /// so PATH_SETUP is expected to end with a separator, and any doubled backslash in the
        /// result is collapsed to one before the check. Each read checks the disk and writes a log
        /// line.
        /// </summary>
        private bool IsSetupPath
        {
            get
            {
                string IsSetupPath = clsGlobal.PATH_SETUP + "LGMASTER.002";
                if (File.Exists(IsSetupPath.Replace(@"\\", @"\")))
                {
                    clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "IsSetupPath == TRUE");
                    return true;
                }
                else
                {
                    clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "IsSetupPath == FALSE");
                    return false;
                }
            }
        }

        /// <summary>
        /// Errors, including a content page that does not implement IPageViewBase, are logged at
        /// ERROR level instead of escaping the key handler.
        /// </summary>
        private void BackspaceButtonClick()
        {
            try
            {
                (contentPanel.Children[0] as IPageViewBase).BackPage();
            }
            catch (Exception ex)
            {
                clsFileLogger.Instance.Log(clsEnum.LogLevel.ERROR, "BackspaceButtonClick : " + ex.ToString());
            }
        }

        /// <summary>
        /// Stops the drive polling started in the constructor.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            clsUpdateCenterCD.Instance.EndCheckDrive();
            base.OnClosed(e);
        }
        #endregion

        /// <summary>
        /// Both network handlers run off the UI thread and route through the IsOnline setter, which
        /// posts its UI work.
        /// </summary>
        private void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "NetworkChange_NetworkAvailabilityChanged STATE : " + e.IsAvailable.ToString());
            IsOnline = e.IsAvailable;
        }

        /// <summary>
        /// An address change carries no availability, so availability is read again, which also
        /// re-runs the server check.
        /// </summary>
        private void NetworkChange_NetworkAddressChanged(object sender, EventArgs e)
        {
            clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "NetworkChange_NetworkAddressChanged ");
            IsOnline = NetworkInterface.GetIsNetworkAvailable();
        }

        #region Window Movement & Resizing
        /// <summary>
        /// Pressing the left button on this panel starts a window drag; DragMove requires the left
        /// button to be down, which this event ensures.
        /// </summary>
        private void movePanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Begin dragging the window
            this.DragMove();
            e.Handled = true;
        }
        #endregion

        #region Setting Page Related
        /// <summary>
        /// Switches the content page. After load, if the setup marker file changed since the last
        /// check, the requested page is dropped and a full rebuild runs instead, unless a setup
        /// message box is open. Notice setting pages are swapped in directly; any other page goes
        /// through UpdateUpListState with the loading animation. Each call also schedules a
        /// working-set trim four seconds later.
        /// </summary>
        public static void ContentPanelChanged(clsType.PageType type)
        {
            clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "ContentPanelChanged Changed Page : " + type.ToString());

            // Before Window_Loaded_1 this branch is skipped, so the start pages chosen in the
            // constructor open without a marker check.
            if ((MainWin.IsSetupPath != clsLIUInfo.Instance.IsSetupFolderChecked && IsMainWindowLoaded))
            {
                bool isMessageBoxShown = false;
                foreach (UserControl control in popupGrid.Children)
                {
                    if (control is QuaneTix.Page.ucSetupMessageBox)
                    {
                        isMessageBoxShown = true;
                        break;
                    }
                }
                if (!isMessageBoxShown)
                {
                    clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "ContentPanelChanged UPListRefresh");
                    MainWin.UPListRefresh(ucCreateUpListXml.UpListRefreshType.FULL);
                    clsLIUInfo.Instance.IsSetupFolderChecked = MainWin.IsSetupPath;
                }
            }
            else
            {
                switch (type)
                {
                    case clsType.PageType.SetNoticeSettingPage:
                    case clsType.PageType.ItemNoticeSettingPage:
                        {
                            // Notice pages need no state refresh or loading animation, so the
                            // content is replaced at once.
                            contentGrid.Children.Clear();
                            contentGrid.Children.Add(PageNavigator.GetContentPage(type));
                            if (type == clsType.PageType.SetupListPage ||
                                type == clsType.PageType.ItemNoticeSettingPage)
                            {
                                // The connection indicator sits lower, at top margin 119 instead
                                // of 89, for the setup list and item notice pages.
                                panelServerConnect.Margin = new Thickness(500, 119, 15, 0);
                            }
                            else
                            {
                                panelServerConnect.Margin = new Thickness(500, 89, 15, 0);
                            }
                            break;
                        }
                    case clsType.PageType.SetupListPage:
                        {
                            UpdateUpListState(true, type);
                            break;
                        }
                    default:
                        {
                            UpdateUpListState(true, type);
                            break;
                        }
                }
            }
            // The same self-stopping one-shot trim as in UPListRefresh, but after four seconds.
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 0, 4, 0);
            timer.Tick += new EventHandler(delegate (object s, EventArgs ev)
            {
                timer.Stop();
                clsEmptyWorkingSet.DoEmptyWorkingSet(Process.GetCurrentProcess().Handle);
            });
            timer.Start();
        }

        /// <summary>
        /// Refreshes update states and counts. With isShowLoadingPanel, the state scan runs on a
        /// BackgroundWorker behind the loading animation, padded to about 1950 ms, and on
        /// completion shows the requested page, or none for PageType.Null. Without it, the scan
        /// runs inline on the calling thread and the existing pages refresh in place. All
        /// exceptions are swallowed.
        /// </summary>
        public static void UpdateUpListState(bool isShowLoadingPanel, clsType.PageType type)
        {
            try
            {
                if (isShowLoadingPanel)
                {
                    // loadingAnimation 바 동작
                    string[] scheduleString = new string[0]; ;

                    // Navigator text is switched off during loading and back on when the worker
                    // completes.
                    CurrentSubPageSetNavigatorText(false);

                    MainWin.loadingAnimation.Visibility = Visibility.Visible;

                    DateTime dtStart = DateTime.Now;
                    // The start page's schedule is read up front on the calling thread; an empty
                    // result makes the new page use Refresh instead of StartPageRefresh.
                    if (type == clsType.PageType.StartPage)
                    {
                        clsSettingSchedule schedule = new clsSettingSchedule();
                        scheduleString = schedule.GetSchedule();
                    }

                    BackgroundWorker worker = new BackgroundWorker();

                    worker.DoWork += (s, e) =>
                    {
                        clsUpDateList list = new clsUpDateList();
                        list.UpdateState();
                        // Counts are computed on the worker thread from the states UpdateState
                        // just produced.
                        GetItemCount();
                        // Keeps the animation visible for about 1950 ms in total, polling every 30
                        // ms; for example, a scan that takes 500 ms then waits roughly 1450 ms
                        // more. A clock set back before dtStart ends the wait at once.
                        while (true)
                        {
                            Thread.Sleep(30);

                            if (dtStart.AddMilliseconds(1950) < DateTime.Now)
                            {
                                break;
                            }
                            if (dtStart > DateTime.Now)
                            {
                                break;
                            }
                        }
                    };

                    // Raised through the synchronization context captured by RunWorkerAsync, which
                    // on the UI thread lets this handler touch controls.
                    worker.RunWorkerCompleted += (s, e) =>
                    {
                        MainWin.loadingAnimation.Visibility = Visibility.Hidden;

                        if (type != clsType.PageType.Null)
                        {
                            // A new ucStartPage is built each time instead of coming from
                            // PageNavigator.
                            if (type == clsType.PageType.StartPage)
                            {
                                ucStartPage startpage = new ucStartPage();
                                contentGrid.Children.Clear();
                                contentGrid.Children.Add(startpage);

                                if (scheduleString.Count() != 0)
                                {
                                    startpage.StartPageRefresh(scheduleString);
                                }
                                else
                                {
                                    startpage.Refresh();
                                }
                            }
                            else
                            {
                                contentGrid.Children.Clear();
                                contentGrid.Children.Add(PageNavigator.GetContentPage(type));
                            }

                            if (type == clsType.PageType.SetupListPage ||
                                type == clsType.PageType.ItemNoticeSettingPage)
                            {
                                panelServerConnect.Margin = new Thickness(500, 119, 15, 0);
                            }
                            else
                            {
                                panelServerConnect.Margin = new Thickness(500, 89, 15, 0);
                            }
                        }

                        CurrentSubPageSetNavigatorText(true);
                    };

                    worker.RunWorkerAsync();
                }
                else
                {
                    // This path touches controls directly, so it must run on the UI thread, as it
                    // does when called from UpListRefresh.
                    clsUpDateList list = new clsUpDateList();
                    list.UpdateState();

                    GetItemCount();

                    foreach (object ob in MainWin.contentPanel.Children)
                    {
                        if (ob is IPageViewBase)
                        {
                            (ob as IPageViewBase).Refresh();
                            // Called once for each content child that implements IPageViewBase,
                            // after that child's Refresh.
                            CurrentSubPageSetNavigatorText(true);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Applies the flag to the first IPageViewBase child only.
        /// </summary>
        private static void CurrentSubPageSetNavigatorText(bool state)
        {
            foreach (object ob in MainWin.contentPanel.Children)
            {
                if (ob is IPageViewBase)
                {
                    (ob as IPageViewBase).SetNavigatorText(state);
                    break;
                }
            }
        }
        #endregion

        #region Control for Application's state
        /// <summary>
        /// Disables the current content page, shows control as the only popup and fades it in from
        /// 0 to 1 in steps of 0.1 every 50 ms, about half a second. The loop blocks the caller and
        /// pumps messages with DoEvents, so other handlers, including the popup's own events, can
        /// run before this returns.
        /// </summary>
        public void PopupPagePanel(System.Windows.Controls.UserControl control)
        {
            IsMainWindowsEnabled = false;
            clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "PopupPagePanel Changed Page : " + control.ToString());
            popupGrid.Children.Clear();
            control.Opacity = 0;
            popupGrid.Children.Add(control);
            while (true)
            {
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(50);
                control.Opacity = control.Opacity + 0.1;

                if (control.Opacity >= 1)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Re-enables the content page and removes every popup; it pairs with PopupPagePanel.
        /// </summary>
        public void PopupPageClear()
        {
            IsMainWindowsEnabled = true;
            clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "PopupPageClear");

            popupGrid.Children.Clear();
        }

        /// <summary>
        /// Write-only. Enables or disables the first content child and removes the help and info
        /// buttons from the tab order while it is disabled; that child must be a UserControl.
        /// </summary>
        public bool IsMainWindowsEnabled
        {
            set
            {
                (contentGrid.Children[0] as UserControl).IsEnabled = value;
                bt_Help.IsTabStop = value;
                bt_Info.IsTabStop = value;
            }
        }

        /// <summary>
        /// Type of the page at the front of the content grid; that child must implement
        /// IPageViewBase.
        /// </summary>
        public static clsType.PageType CurrentPageType
        {
            get
            {
                return (contentGrid.Children[0] as IPageViewBase).Type();
            }
        }
        #endregion

        /// <summary>
        /// Home goes through ContentPanelChanged, so it can turn into a full rebuild if the setup
        /// marker changed.
        /// </summary>
        private void btnHome_Click_1(object sender, RoutedEventArgs e)
        {
            clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "MAIN HOME BUTTON CLICK");
            ContentPanelChanged(clsType.PageType.StartPage);
        }

        private void btnHelp_Click_1(object sender, RoutedEventArgs e)
        {
            clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "MAIN HELP BUTTON CLICK");
        }

        /// <summary>
        /// Removes the per-user Run registry value, starts the counting uploader and ends the
        /// process with Environment.Exit, which raises no Closing event, so IsCloseEnabled does not
        /// apply here. Registry errors, such as an absent value, are ignored.
        /// </summary>
        private void bt_Close_Click_1(object sender, RoutedEventArgs e)
        {
            clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "MAIN CLOSE BUTTON CLICK");
            try {
                string runKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
                Microsoft.Win32.RegistryKey key;
                if (Environment.Is64BitOperatingSystem)
                {
                    key = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.CurrentUser,
                     Microsoft.Win32.RegistryView.Default);
                    }
                else
                {
                    key = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.CurrentUser,
                     Microsoft.Win32.RegistryView.Registry32);
                }

                // Opened writable so the value can be deleted; an absent Run key leaves runSubKey
                // null and is skipped.
                Microsoft.Win32.RegistryKey runSubKey = key.OpenSubKey(runKey, true);
             
                if (runSubKey != null)
                {
                    runSubKey.DeleteValue("SELSALIO Update Center Continue");
                }
            }
            catch (Exception)
            {

            }
            CountingUpload();
            Environment.Exit(0);
        }

        private void bt_Minimized_Click_1(object sender, RoutedEventArgs e)
        {
            clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "MAIN Minimized BUTTON CLICK");
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Recomputes the summary counts in clsLIUInfo from the current up-list. Pending items need
        /// setup New or Ignore and setupsrc "1". Required counts combine A or B priority items with
        /// M priority items that clsRunAutomaticItem hides; per-type counts take any priority
        /// except M; installed counts take Pass or Done items. Errors are swallowed, leaving any
        /// counts already set.
        /// </summary>
        public static void GetItemCount()
        {
            try
            {
                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "GetItemCount");
                List<clsEnum.UpListItem> list = clsUpListXml.Instance.GetItems();
                // For example, a New driver with priority A and setupsrc "1" is counted here,
                // while the same item with priority C is not.
                var process = from item in list
                              where (item.setup == clsEnum.Setup.New || item.setup == clsEnum.Setup.Ignore) &&
                                    (item.User_UpDate.up_priority == clsEnum.UPPriority.A || item.User_UpDate.up_priority == clsEnum.UPPriority.B) &&
                                    item.User_UpDate.up_priority != clsEnum.UPPriority.M
                                    && item.setupsrc == "1"
                              select item;

                var processHideAutomaticItem = from item in list where (item.setup == clsEnum.Setup.New || item.setup == clsEnum.Setup.Ignore) && (item.User_UpDate.up_priority == clsEnum.UPPriority.M &&
                    item.setupsrc == "1" &&
                    clsRunAutomaticItem.IsHideAutoUpdateItem(item.id))
                                             select item;

                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "GetItemCount clsLIUInfo.Instance.RequiredCount : " + process.Count());
                // The queries are deferred, so each Count() re-runs its filter; the logged value
                // is only the A or B part, before hidden M items are added.
                clsLIUInfo.Instance.RequiredCount = process.Count() + processHideAutomaticItem.Count();

                process = from item in list
                          where (item.setup == clsEnum.Setup.New || item.setup == clsEnum.Setup.Ignore) &&
                          (item.User_UpDate.up_priority == clsEnum.UPPriority.A || item.User_UpDate.up_priority == clsEnum.UPPriority.B) &&
                                    item.User_UpDate.up_priority != clsEnum.UPPriority.M
                                    && item.setupsrc == "1"  && item.User_UpDate.up_type == clsEnum.UPType.DRIVER
                          select item;
                processHideAutomaticItem = from item in list
                                         where (item.setup == clsEnum.Setup.New || item.setup == clsEnum.Setup.Ignore) && (item.User_UpDate.up_priority == clsEnum.UPPriority.M &&
                                                                                 item.setupsrc == "1" &&
                                                                                 clsRunAutomaticItem.IsHideAutoUpdateItem(item.id) && item.User_UpDate.up_type == clsEnum.UPType.DRIVER)
                                         select item;

                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "GetItemCount clsLIUInfo.Instance.RequiredDriverCount : " + process.Count());
                // Same rule limited to drivers; a hidden M priority driver adds to this count
                // through the second query.
                clsLIUInfo.Instance.RequiredDriverCount = process.Count() + processHideAutomaticItem.Count();

                process = from item in list
                          where (item.setup == clsEnum.Setup.New || item.setup == clsEnum.Setup.Ignore) &&
                          (item.User_UpDate.up_priority == clsEnum.UPPriority.A || item.User_UpDate.up_priority == clsEnum.UPPriority.B) &&
                                   item.User_UpDate.up_priority != clsEnum.UPPriority.M
                                   && item.setupsrc == "1" && item.User_UpDate.up_type == clsEnum.UPType.SOFTWARE
                          select item;
                processHideAutomaticItem = from item in list
                                         where (item.setup == clsEnum.Setup.New || item.setup == clsEnum.Setup.Ignore) && (item.User_UpDate.up_priority == clsEnum.UPPriority.M &&
                                                                                 item.setupsrc == "1" &&
                                         clsRunAutomaticItem.IsHideAutoUpdateItem(item.id)
                                          && item.User_UpDate.up_type == clsEnum.UPType.SOFTWARE)
                                         select item;

                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "GetItemCount clsLIUInfo.Instance.RequiredSoftwareCount : " + process.Count());
                clsLIUInfo.Instance.RequiredSoftwareCount = process.Count() + processHideAutomaticItem.Count();

                process = from item in list
                          where (item.setup == clsEnum.Setup.New || item.setup == clsEnum.Setup.Ignore) &&
                          (item.User_UpDate.up_priority == clsEnum.UPPriority.A || item.User_UpDate.up_priority == clsEnum.UPPriority.B) &&
                                    item.User_UpDate.up_priority != clsEnum.UPPriority.M
                                    && item.setupsrc == "1" && item.User_UpDate.up_type == clsEnum.UPType.PATCH &&
                                   !(item.User_UpDate.up_priority == clsEnum.UPPriority.M)
                          select item;

                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "GetItemCount clsLIUInfo.Instance.RequiredPatchCount : " + (process.Count()));
                // The patch count has no hidden-M term, so M priority patches are not counted as
                // required.
                clsLIUInfo.Instance.RequiredPatchCount = process.Count();

                process = from item in list
                          where ((item.setup == clsEnum.Setup.New || item.setup == clsEnum.Setup.Ignore) && item.User_UpDate.up_type == clsEnum.UPType.DRIVER &&
                          item.User_UpDate.up_priority != clsEnum.UPPriority.M) && item.setupsrc == "1"
                          select item;
                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "GetItemCount clsLIUInfo.Instance.DriverCount : " + (process.Count()));
                // Unlike the required counts, these include every priority except M; for example,
                // a New priority C driver counts here but not in RequiredDriverCount.
                clsLIUInfo.Instance.DriverCount = process.Count();

                process = from item in list
                          where ((item.setup == clsEnum.Setup.New || item.setup == clsEnum.Setup.Ignore) && item.User_UpDate.up_type == clsEnum.UPType.SOFTWARE &&
                          item.User_UpDate.up_priority != clsEnum.UPPriority.M) && item.setupsrc == "1"
                          select item;
                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "GetItemCount clsLIUInfo.Instance.SoftwareCount : " + (process.Count()));
                clsLIUInfo.Instance.SoftwareCount = process.Count();

                process = from item in list
                          where ((item.setup == clsEnum.Setup.New || item.setup == clsEnum.Setup.Ignore) && item.User_UpDate.up_type == clsEnum.UPType.PATCH &&
                          item.User_UpDate.up_priority != clsEnum.UPPriority.M) && item.setupsrc == "1"
                          select item;
                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "GetItemCount clsLIUInfo.Instance.WindowsPatch : " + (process.Count()));
                clsLIUInfo.Instance.WindowsPatch = process.Count();

                process = from item in list where item.setup == clsEnum.Setup.Pass || item.setup == clsEnum.Setup.Done
                          select item;
                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "GetItemCount clsLIUInfo.Instance.InstalledCount : " + (process.Count()));
                // The installed counts ignore setupsrc and priority.
                clsLIUInfo.Instance.InstalledCount = process.Count();

                process = from item in list
                          where (item.setup == clsEnum.Setup.Pass || item.setup == clsEnum.Setup.Done) &&
                          item.User_UpDate.up_type == clsEnum.UPType.DRIVER
                          select item;
                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "GetItemCount clsLIUInfo.Instance.InstalledDriverCount : " + (process.Count()));
                clsLIUInfo.Instance.InstalledDriverCount = process.Count();

                process = from item in list
                          where (item.setup == clsEnum.Setup.Pass || item.setup == clsEnum.Setup.Done) &&
                          item.User_UpDate.up_type == clsEnum.UPType.SOFTWARE
                          select item;
                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "GetItemCount clsLIUInfo.Instance.InstalledSoftwareCount : " + (process.Count()));
                clsLIUInfo.Instance.InstalledSoftwareCount = process.Count();

                process = from item in list
                          where (item.setup == clsEnum.Setup.Pass || item.setup == clsEnum.Setup.Done) &&
                          item.User_UpDate.up_type == clsEnum.UPType.PATCH
                          select item;
                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "GetItemCount clsLIUInfo.Instance.InstalledWindowsPatch : " + (process.Count()));
                clsLIUInfo.Instance.InstalledWindowsPatch = process.Count();
            }
            catch
            {
            }
        }

        private void MainWindow_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void btn_center_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            // Clicking this control re-checks the network and the server, which updates the
            // indicator.
            IsOnline = NetworkInterface.GetIsNetworkAvailable();
        }

        /// <summary>
        /// Opens the info window as an owned window at a fixed offset from the main window's corner
        /// and closes it when the main window is activated again, for example when the user clicks
        /// back on it.
        /// </summary>
        private void bt_Info_Click_1(object sender, RoutedEventArgs e)
        {
            ucInfo info = new ucInfo();

            info.Owner = this;
            info.Left = this.Left + 448;
            info.Top = this.Top + 95;
            info.Show();

            EventHandler closeInfo = (s, ev) =>
            {
                try {
                    info.Close();
                } catch {
                }
            };
            Activated += closeInfo;
            // The Activated handler is removed when the info window closes, so later activations
            // do not call Close on a closed window.
            info.Closed += (s, ev) => Activated -= closeInfo;
        }

        /// <summary>
        /// Double-clicking the list view starts the counting uploader and closes normally, so
        /// OnClosing and IsCloseEnabled apply.
        /// </summary>
        private void ListView_MouseDoubleClick_1(object sender, MouseButtonEventArgs e)
        {
            clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "MAIN CLOSE BUTTON CLICK");
            CountingUpload();
            Close();
        }

        private void ListView_MouseRightButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            // A new menu is built on each right-button press and assigned to the list view; the
            // Move item only marks its click as handled.
            ContextMenu cm = new ContextMenu();

            MenuItem cmMenuItem = new MenuItem();

            

            cmMenuItem.Header = resourceDir["resource_str_ContextMove"] as string;
            cmMenuItem.Click += (mSender, mEventArg) =>
            {
                mEventArg.Handled = true;
            };
            cm.Items.Add(cmMenuItem);

            cmMenuItem = new MenuItem();
            cmMenuItem.Header = resourceDir["resource_str_ContextMin"] as string;
            cmMenuItem.Click += (mSender, mEventArg) =>
            {
                this.WindowState = WindowState.Minimized;
            };
            cm.Items.Add(cmMenuItem);

            cmMenuItem = new MenuItem();
            cmMenuItem.Header = resourceDir["resource_str_ContextClose"] as string;
            cmMenuItem.Click += (mSender, mEventArg) =>
            {
                CountingUpload();
                this.Close();
            };
            cm.Items.Add(cmMenuItem);

            (sender as ListView).ContextMenu = cm;
        }

        private void bt_Help_Click_1(object sender, RoutedEventArgs e)
        {
            // Opens the help file at FILE_HELP through Windows Forms help, with a new unattached
            // control as parent.
            System.Windows.Forms.Help.ShowHelp(new System.Windows.Forms.Control(),clsGlobal.FILE_HELP);
        }

        /// <summary>
        /// Window hook added in Window_Loaded_1. It reacts to the WM_DEVICECHANGE arrival and
        /// remove-complete notices for volumes and reports them to clsUsbDrive. It never sets
        /// handled and returns zero, so normal processing of every message continues.
        /// </summary>
        private IntPtr WndProc(IntPtr hWnd, int nMsg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            uint WM_DEVICECHANGE = 0x219;
            uint DBT_DEVICEARRIVAL = 32768;
            uint DBT_DEVICEREMOVECOMPLETE = 0x8004;
            uint DBT_DEVTYP_VOLUME = 2;
            if (nMsg == WM_DEVICECHANGE && wParam.ToInt32() == DBT_DEVICEARRIVAL)
            {
                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "WndProc nMsg : " + nMsg);
                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "wParam wParam : " + wParam);
                // For these two notices lParam points to a broadcast header whose device-type
                // field sits at offset 4.
                int devType = Marshal.ReadInt32(lParam, 4);
                if (devType == DBT_DEVTYP_VOLUME)
                {
                    string DriveName = clsUsbDrive.Instance.DriveAdded();
                    if(clsUsbDrive.Instance.IsUpdateCenterDrive(DriveName))
                    {
                    }
                }
            }

            if (nMsg == WM_DEVICECHANGE && wParam.ToInt32() == DBT_DEVICEREMOVECOMPLETE)
            {
                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "WndProc : " + nMsg);
                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "wParam wParam : " + wParam);
                int devType = Marshal.ReadInt32(lParam, 4);
                if (devType == DBT_DEVTYP_VOLUME)
                {
                    // Only removals of volume-type devices reach clsUsbDrive.
                    clsUsbDrive.Instance.DriveRemoved();
                }
            }
            return IntPtr.Zero;
        }

        private void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            // Trims the process working set each time the pointer leaves the window.
            clsEmptyWorkingSet.DoEmptyWorkingSet(Process.GetCurrentProcess().Handle);
        }

        /// <summary>
        /// Starts UCCounting.exe from the install folder with the argument start and a hidden
        /// window, without waiting for it; if that file is absent nothing happens.
        /// </summary>
        private void CountingUpload()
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
