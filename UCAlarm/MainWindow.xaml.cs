/*
 * Shows a popup docked at the bottom-right of the screen. It either runs an automatic
 * download-and-install flow or shows an alert for pending updates with an optional notice. The
 * constructor reads the item counts in clsInfo to choose a path. Window_Loaded turns the first
 * notice's description into styled, clickable text, and tb_PreviewMouseDown opens its target. In
 * the automatic path, the download completion switches to the install panel, InstallBTN hands
 * setupList to clsInstall, and the install completion shows the reboot panel or the alert, or
 * exits. Most dismiss paths end in SaveRunTime or ExecuteMain, which write a registry timestamp
 * and start the "AnimationEnd" storyboard; the animation-completed handlers then close the window.
 */
using LibGlobal;
using LibUpdateList;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using UCAlarm;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using LibDownInstall;
using LibBeforeConCheck;

namespace UCAlarm
{
    public partial class MainWindow
    {
        /// <summary>
        /// Work-area size, captured in the constructor and refreshed on display changes. It is used
        /// only to dock the window at the bottom-right corner.
        /// </summary>
        double iScreenHeight = 0;
        double iScreenWidth = 0;
        /// <summary>
        /// Language-specific strings merged into the window resources. The notice title is looked
        /// up here by key.
        /// </summary>
        private ResourceDictionary resourceDir;
        /// <summary>
        /// Click target parsed from the third "^!^" segment of a notice body. It is either an
        /// http/https address or a comma-separated launch spec.
        /// </summary>
        private string NoticeURL;

        /// <summary>
        /// Native psapi call that trims the process working set. Window_LayoutUpdated calls it on
        /// every layout pass.
        /// </summary>
        [DllImport("psapi", EntryPoint = "EmptyWorkingSet")]
        public static extern int EmptyWorkingSet(IntPtr handle);

        private double iStartPosition = 0;
        /// <summary>
        /// Once true, clicking the notice text only hides the window and records the notice;
        /// NoticeURL is not launched. It is set when a notice body carries no link target.
        /// </summary>
        private bool bNotLink = false;

        /// <summary>
        /// Fields of the notice being shown, copied in Window_Loaded and handed to the counting
        /// record when the notice is clicked.
        /// </summary>
        private clsStruct.UP_ITEM NOTICE_UP_ITEM;

        /// <summary>
        /// The thread culture is set from the user's stored language before the language dictionary
        /// is merged, so later key lookups such as resource_str_NoticeTitle resolve. Which UI
        /// appears is decided from the clsInfo counters that are already populated.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            iScreenHeight = SystemParameters.WorkArea.Height;
            iScreenWidth = SystemParameters.WorkArea.Width;

            resourceDir = new ResourceDictionary();
            var clsC = new clsCommon();
            var cultureInfo = new System.Globalization.CultureInfo(clsC.g_Get_UserSelectedLanguage());
            System.Threading.Thread.CurrentThread.CurrentCulture = cultureInfo;
            resourceDir.Source = clsSetting.SetLanguageDictionary();
            Resources.MergedDictionaries.Add(resourceDir);

            // Automatic items take precedence unless the run came from the weekly schedule. The
            // window starts hidden because AutomaticItemInstall decides which panel to show.
            if (clsInfo.iCountAutomaticItem > 0 && !clsInfo.StartOnWeekSchedule)
            {
                Visibility = Visibility.Hidden;
                AutomaticItemInstall();
            }
            else
            {
                // With only recommended updates pending (no critical items, no notices, not
                // scheduled), usage counts are uploaded and the process ends without any popup.
                if (clsInfo.iCountCriticalItem == 0 && clsInfo.iCountNoticeItem == 0 && clsInfo.iCountRecommendedItem > 0 && !clsInfo.StartOnWeekSchedule)
                {
                    //추천 업데이트만 있을 경우 팝업 호출안함...
                    clsUtility.CountingUpload();
                    // Environment.Exit ends the process here, so the alarm setup below runs only
                    // when there are critical items or notices.
                    Environment.Exit(Environment.ExitCode);
                }
                // The four panels act as pages of one window; each branch in this file makes
                // exactly one of them visible.
                AlarmUI.Visibility = Visibility.Visible;
                RebootingUI.Visibility = Visibility.Hidden;
                InstallUI.Visibility = Visibility.Hidden;
                DownloadUI.Visibility = Visibility.Hidden;
                Visibility = Visibility.Visible;
                Show();
            }
        }

        /// <summary>
        /// Hides the window from Alt+Tab through its native handle, then docks it. For example, a
        /// 1920x1040 work area and a 400x250 window give Left 1520 and Top 1040-250+10 = 800.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowInteropHelper wndHelper = new WindowInteropHelper(this);
            clsUtility clsUtil = new clsUtility();
            clsUtil.hiddenAltTab(wndHelper);

            Left = iScreenWidth - Width;
            Top = iScreenHeight - Height + 10;

            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
            SystemEvents.DisplaySettingsChanging += SystemEvents_DisplaySettingsChanging;
            // SystemEvents is static and holds its subscribers, so both handlers are removed when
            // the window closes to release it.
            Closed += (s, args) => { SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged; SystemEvents.DisplaySettingsChanging -= SystemEvents_DisplaySettingsChanging; };

            if (clsInfo.NoticeList != null)
            {
                if (clsInfo.NoticeList.Count != 0)
                {
                    // Only the first notice is shown; the break at the end of the body stops the
                    // loop after one item.
                    foreach (clsEnum.UpListItem upitem in clsInfo.NoticeList)
                    {
                        var item = upitem;
                        NOTICE_UP_ITEM = new clsStruct.UP_ITEM();

                        RebootingUI.Visibility = Visibility.Hidden;
                        DownloadUI.Visibility = Visibility.Hidden;
                        InstallUI.Visibility = Visibility.Hidden;
                        AlarmUI.Visibility = Visibility.Visible;

                        // In notice mode the rectangle and the Ok/No buttons are hidden, leaving
                        // only the close button.
                        rectPanel.Visibility = Visibility.Hidden;
                        btn_Ok.Visibility = Visibility.Hidden;
                        btn_No.Visibility = Visibility.Hidden;
                        btn_Close.Visibility = Visibility.Visible;

                        // Default header: the localized notice title in red at size 24. An
                        // optional "!!!" header below overrides it.
                        tb_Desc_1.Text = resourceDir["resource_str_NoticeTitle"] as string;

                        NOTICE_UP_ITEM.ClassID = item.User_UpDate.up_class;
                        NOTICE_UP_ITEM.Title = item.User_UpDate.up_reasontitle;
                        NOTICE_UP_ITEM.Type = clsConverter.UPTypeConverter(item.User_UpDate.up_type);
                        NOTICE_UP_ITEM.Priority = clsConverter.UPPriorityConverter(item.User_UpDate.up_priority);
                        NOTICE_UP_ITEM.InstallVersion = item.User_UpDate.up_typever;

                        var strDesc = item.User_UpDate.up_reasondesc;

                        tb_Desc_1.FontSize = 24;
                        tb_Desc_1.Foreground = Brushes.Red;

                        // The optional header sits before the first "!!!" as
                        // "size^!^color^!^text". For example, "20^!^BLUE^!^Maintenance!!!rest"
                        // gives size 20, blue, the text "Maintenance", and a body of "rest". A
                        // non-numeric or non-positive size keeps 24. Any color other than RED,
                        // BLUE or YELLOW becomes white. Missing segments throw inside the try, and
                        // any settings applied before the throw stay in place.
                        if (strDesc.Contains("!!!"))
                        {
                            double dVal = 13;
                            string[] strTemp = strDesc.Split(new string[] { "!!!" }, StringSplitOptions.None);
                            string[] strTitle = strTemp[0].Split(new string[] { "^!^" }, StringSplitOptions.None);

                            try
                            {
                                if (double.TryParse(strTitle[0], out dVal))
                                {
                                    if (dVal > 0)
                                    {   
                                        tb_Desc_1.FontSize = dVal;
                                    }
                                }
                                if (strTitle[1].ToUpper() == "RED")
                                {
                                    tb_Desc_1.Foreground = Brushes.Red;
                                }
                                else if (strTitle[1].ToUpper() == "BLUE")
                                {
                                    tb_Desc_1.Foreground = Brushes.Blue;
                                }
                                else if (strTitle[1].ToUpper() == "YELLOW")
                                {
                                    tb_Desc_1.Foreground = Brushes.Yellow;
                                }
                                else if (strTitle[1].ToUpper() == "WHITE")
                                {
                                    tb_Desc_1.Foreground = Brushes.White;
                                }
                                else
                                {
                                    tb_Desc_1.Foreground = Brushes.White;
                                }
                                tb_Desc_1.Text = strTitle[2];
                            }
                            catch (Exception) { }

                            // Split on "!!!" always yields at least two parts here because
                            // Contains matched. Only the part right after the first "!!!" is kept
                            // as the body.
                            strDesc = strTemp[1];
                        }
                        string strUrl;

                        // The body is "size^!^text" or "size^!^text^!^target". The size applies to
                        // tb_Desc_2. An invalid size resets dVal to 13, which becomes the fallback
                        // size for the link text below.
                        if (strDesc.Contains("^!^"))
                        {
                            double dVal = 13;
                            string[] strTemp = strDesc.Split(new string[] { "^!^" }, StringSplitOptions.None);

                            if (double.TryParse(strTemp[0], out dVal) && dVal > 0)
                            {
                                tb_Desc_2.FontSize = dVal;
                            }
                            else
                            {
                                dVal = 13;
                            }

                            // Three or more segments mean the body has a click target; two
                            // segments mean text only, which is handled in the else branch.
                            if (strTemp.Length > 2)
                            {
                                strUrl = strTemp[1];
                                NoticeURL = strTemp[2];

                                // Text of the form "before%%link%%after" makes only the middle
                                // piece clickable. For example, "Open %%here%% to read" shows
                                // "Open ", then a hand-cursor "here", then " to read".
                                if (strUrl.Contains("%%"))
                                {
                                    double dVal2 = 18;
                                    var cBrush = Brushes.White;
                                    string[] strTemp2 = strUrl.Split(new string[] { "%%" }, StringSplitOptions.None);

                                    // "@@@" stands for a line break in the plain parts; it is not
                                    // converted inside the link text.
                                    Run run1 = new Run(strTemp2[0].Replace("@@@", Environment.NewLine));
                                    
                                    TextBlock tb_Linked;

                                    // The link piece may carry its own style as
                                    // "size^$^color^$^text". An invalid size falls back to the
                                    // body size dVal, and unrecognised colors become white.
                                    if (strTemp2[1].Contains("^$^"))
                                    {
                                        string[] strTemp3 = strTemp2[1].Split(new string[] { "^$^" }, StringSplitOptions.None);
                                        if (!double.TryParse(strTemp3[0], out dVal2) || dVal2 <= 0)
                                        {
                                            dVal2 = dVal;
                                        }
                                        if (strTemp3[1].ToUpper() == "RED")
                                        {
                                            cBrush = Brushes.Red;
                                        }
                                        else if (strTemp3[1].ToUpper() == "BLUE")
                                        {
                                            cBrush = Brushes.Blue;
                                        }
                                        else if (strTemp3[1].ToUpper() == "YELLOW")
                                        {
                                            cBrush = Brushes.Yellow;
                                        }
                                        else if (strTemp3[1].ToUpper() == "WHITE")
                                        {
                                            cBrush = Brushes.White;
                                        }
                                        else
                                        {
                                            cBrush = Brushes.White;
                                        }
                                        Run run = new Run(strTemp3[2]);
                                        tb_Linked = new TextBlock(run) { Foreground = cBrush, FontSize = dVal2, Cursor = Cursors.Hand };
                                    }
                                    else {
                                        Run run = new Run(strTemp2[1]);
                                        tb_Linked = new TextBlock(run) { FontSize = dVal, Cursor = Cursors.Hand };
                                    }
                                    // Hover and click handlers go on the inline link only, so
                                    // clicking the surrounding text does nothing.
                                    tb_Linked.PreviewMouseDown += new MouseButtonEventHandler(tb_PreviewMouseDown);
                                    tb_Linked.MouseEnter += new MouseEventHandler(tb_MouseEnter);
                                    tb_Linked.MouseLeave += new MouseEventHandler(tb_MouseLeave);

                                    tb_Desc_2.Inlines.Clear();
                                    tb_Desc_2.Inlines.Add(run1);
                                    tb_Desc_2.Inlines.Add(tb_Linked);
                                    
                                    // The trailing text is added only when the split gives exactly
                                    // three pieces. Any pieces after a second "%%...%%" are not
                                    // shown.
                                    if (strTemp2.Length == 3) {
                                        Run strE = new Run(strTemp2[2].Replace("@@@", Environment.NewLine));
                                        tb_Desc_2.Inlines.Add(strE);
                                    }

                                }
                                else
                                {
                                    // Without "%%" the whole text block is the link.
                                    tb_Desc_2.Cursor = Cursors.Hand;
                                    tb_Desc_2.MouseEnter += new MouseEventHandler(tb_MouseEnter);
                                    tb_Desc_2.MouseLeave += new MouseEventHandler(tb_MouseLeave);
                                    tb_Desc_2.PreviewMouseDown += new MouseButtonEventHandler(tb_PreviewMouseDown); 
                          
                                    strUrl = strUrl.Replace("@@@", Environment.NewLine);
                                    tb_Desc_2.Text = strUrl;
                                }
                            }
                            else
                            {
                                // With no target segment the text is still clickable, but bNotLink
                                // makes the click only hide the window and record the notice.
                                strUrl = strTemp[1];
                                strUrl = strUrl.Replace("@@@", Environment.NewLine);
                                tb_Desc_2.Cursor = Cursors.Hand;
                                tb_Desc_2.MouseEnter += new MouseEventHandler(tb_MouseEnter);
                                tb_Desc_2.MouseLeave += new MouseEventHandler(tb_MouseLeave);
                                tb_Desc_2.PreviewMouseDown += new MouseButtonEventHandler(tb_PreviewMouseDown);
                                bNotLink = true; 
                                tb_Desc_2.Text = strUrl;
                            }
                        }
                        else
                        {
                            // A body without "^!^" is shown whole at the default size, and
                            // clicking it behaves like the case above.
                            strUrl = strDesc;
                            strUrl = strUrl.Replace("@@@", Environment.NewLine);
                            tb_Desc_2.Text = strUrl;
                            tb_Desc_2.PreviewMouseDown += new MouseButtonEventHandler(tb_PreviewMouseDown);
                            tb_Desc_2.Cursor = Cursors.Hand;
                            tb_Desc_2.MouseEnter += new MouseEventHandler(tb_MouseEnter);
                            tb_Desc_2.MouseLeave += new MouseEventHandler(tb_MouseLeave);
                            bNotLink = true;
                        }
                        // Remembered so a click can mark this notice's id in the registry.
                        clsInfo.CurrentNotice = item;
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Underlines the hovered text as link feedback. A sender that is not a TextBlock is
        /// ignored by the catch.
        /// </summary>
        private void tb_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                TextBlock tb = (TextBlock)sender;
                tb.TextDecorations = TextDecorations.Underline;
            }
            catch (Exception) { }
        }

        private void tb_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                TextBlock tb = (TextBlock)sender;
                tb.TextDecorations = null;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// A click hides the window and opens the target unless bNotLink is set. It then marks the
        /// notice id as "1" through clsRegistry.SetNotice, adds a notice counting record, and
        /// finally calls SaveRunTime. SaveRunTime starts the closing animation and runs even if any
        /// earlier step throws.
        /// </summary>
        private void tb_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Visibility = Visibility.Hidden;
                if (!bNotLink)
                {
                    if (NoticeURL != "")
                    {
                        // The scheme check ignores case. Any other text is treated as a
                        // comma-separated launch spec.
                        if (NoticeURL.ToUpper().StartsWith("HTTP://") || NoticeURL.ToUpper().StartsWith("HTTPS://"))
                        {
                            Process.Start(new ProcessStartInfo(NoticeURL));
                        }
                        else
                        {
                            var processStartInfo = new ProcessStartInfo();
                            // "%KEY,file,args" looks up a base folder with the first part
                            // upper-cased, "%" included, and appends the file name. Any other text
                            // is read as "file,args"; for example, "C:\Tools\app.exe,-x" runs
                            // app.exe with "-x". A spec with too few commas throws, and the outer
                            // catch swallows it. The launch happens only if the resolved file
                            // exists.
                            string[] strTemp = NoticeURL.Split(new  char[] { ',' });
                            if (NoticeURL.StartsWith("%"))
                            {
                                string path = "";

                                path = clsDriverXml.Instance.GetDefaultPath(strTemp[0].ToUpper(), "");

                                processStartInfo.FileName = path + strTemp[1];
                                processStartInfo.Arguments = strTemp[2];
                            }
                            else
                            {
                                processStartInfo.FileName = strTemp[0];
                                processStartInfo.Arguments = strTemp[1];
                            }
                            if (System.IO.File.Exists(processStartInfo.FileName))
                            {
                                Process.Start(processStartInfo);
                            }
                        }
                    }
                }
                // Notices without an id are not marked as seen.
                if (!(clsInfo.CurrentNotice.id == null) && !(clsInfo.CurrentNotice.id == ""))
                    clsRegistry.SetNotice(clsInfo.CurrentNotice.id, "1");

                try
                {
                    var counting = new clsCounting();
                    counting.AddNoticeCountingXML(NOTICE_UP_ITEM);
                }
                catch (Exception) { }
            }
            catch (Exception) { }
            SaveRunTime();
        }

        /// <summary>
        /// Records the run date and starts the closing animation.
        /// </summary>
        private void btn_Close_Click_1(object sender, RoutedEventArgs e)
        {
            SaveRunTime();
        }

        /// <summary>
        /// Closing while the install prompt is showing also records the popup time and reschedules
        /// the automatic job; closing from other panels records only the run date.
        /// </summary>
        private void btn_Close_Click_2(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Hidden;

            if (InstallUI.Visibility == Visibility.Visible)
            {
                SavePopupTime();
            }
            SaveRunTime();
        }

        /// <summary>
        /// Opens the main application (see ExecuteMain) and closes this popup.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            ExecuteMain();
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            SaveRunTime();
        }

        /// <summary>
        /// Hides the window and pumps pending messages so the hide is painted before the thread
        /// blocks. It uploads counts, waits 800 ms, and records the run date. It then forces an
        /// immediate restart with shutdown -r -f -t 00. The UI thread then waits up to 20 seconds,
        /// pumping messages each second, before exiting the process.
        /// </summary>
        private void RebootingBTN_Click(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Hidden;

            System.Windows.Forms.Application.DoEvents();
            clsUtility.CountingUpload();
            System.Threading.Thread.Sleep(800);

            SaveRunTime();

            var startInfo = new ProcessStartInfo();
            startInfo.FileName = "Shutdown.exe";
            startInfo.Arguments = "-r -f -t 00";
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            Process.Start(startInfo);

            for (int i = 0; i < 20; i++)
            {
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(1000);
            }

            Environment.Exit(0);
        }

        /// <summary>
        /// Snoozes the reboot prompt. Index 1 gives 60 minutes, index 2 gives 240, and index 0 or
        /// anything else gives 10. The delay is iWait*60*1000 ms, for example 60 → 3,600,000 ms.
        /// The await does not block the UI thread. Afterwards the choice resets to the first entry
        /// and the window reappears.
        /// </summary>
        private async void WaitingBTN_Click(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Hidden;

            System.Windows.Forms.Application.DoEvents();
            int iWait;

            switch (SelectWaitTime.SelectedIndex)
            {
                case 0:
                    iWait = 10;
                    break;
                case 1:
                    iWait = 60;
                    break;
                case 2:
                    iWait = 240;
                    break;
                default:
                    iWait = 10;
                    break;
            }
            await System.Threading.Tasks.Task.Delay(iWait * 60 * 1000);

            SelectWaitTime.SelectedIndex = 0;
            Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Records the popup time, which also reschedules the automatic job, and hides the window.
        /// It then installs everything in setupList. setupList was built in AutomaticItemInstall
        /// and may have been trimmed after a failed download. cInstall_RunWorkerCompleted decides
        /// what to show next.
        /// </summary>
        private void InstallBTN_Click(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Hidden;

            SavePopupTime();

            Visibility = Visibility.Hidden;
            Hide();
            clsInstall cInstall = new clsInstall();
            cInstall.RunWorkerCompleted += cInstall_RunWorkerCompleted;
            cInstall.InstallStart(setupList, true, clsEnum.InstallType.BeforeConCheck);

        }
        /// <summary>
        /// Declining the install records both timestamps and closes the popup.
        /// </summary>
        private void InstallCancelBTN_Click(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Hidden;
            SavePopupTime();
            SaveRunTime();
        }

        private void Rectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ExecuteMain();
        }

        /// <summary>
        /// Focus follows the mouse onto the cancel button and returns to the install button when
        /// the mouse leaves, so keyboard focus rests on install by default.
        /// </summary>
        private void InstallCancelBTN_MouseLeave(object sender, MouseEventArgs e)
        {
            InstallBTN.Focus();
        }

        private void InstallCancelBTN_MouseMove(object sender, MouseEventArgs e)
        {
            InstallCancelBTN.Focus();
        }

        /// <summary>
        /// Runs after every layout pass, so the working set is trimmed repeatedly while the window
        /// is active.
        /// </summary>
        private void Window_LayoutUpdated(object sender, EventArgs e)
        {
            EmptyWorkingSet(Process.GetCurrentProcess().Handle);
        }

        /// <summary>
        /// Writes "LastPopup" as "yyyy-MM-dd HH:mm:ss" under the .DEFAULT profile in HKEY_USERS,
        /// opened for writing. A missing key is skipped and errors are swallowed. The automatic
        /// schedule setting runs afterwards in every case, outside the try.
        /// </summary>
        private void SavePopupTime()
        {
            try
            {
                string regPathCurUser = @".DEFAULT\Software\GALRALIO\SELSALIO Update Center\Parameters";
                RegistryKey regPath = Microsoft.Win32.Registry.Users.OpenSubKey(regPathCurUser, true);

                if (regPath != null)
                {
                    regPath.SetValue("LastPopup", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                }
            }
            catch (Exception) { }

            clsSettingScheduleAutomatic p_clsSettingScheduleAutomatic = new clsSettingScheduleAutomatic();
            p_clsSettingScheduleAutomatic.SettingScheduleAutomatic();
        }

        /// <summary>
        /// Writes "LastRun" with the date only, under the same key and error rules as
        /// SavePopupTime. The window is not closed here: the storyboard runs, and the
        /// DoubleAnimation completion handlers below call Close.
        /// </summary>
        private void SaveRunTime()
        {
            try
            {
                string regPathCurUser = @".DEFAULT\Software\GALRALIO\SELSALIO Update Center\Parameters";
                RegistryKey regPath = Microsoft.Win32.Registry.Users.OpenSubKey(regPathCurUser, true);

                if (regPath != null)
                {
                    regPath.SetValue("LastRun", System.DateTime.Now.ToString("yyyy-MM-dd"));
                }
            }
            catch (Exception) { }
            
            var stb = (Storyboard)FindResource("AnimationEnd");
            BeginStoryboard(stb);
        }

        /// <summary>
        /// Starts the executable in the application's startup folder with the argument
        /// "TRAYREQUIRED". A failed start is not caught, so it propagates before the timestamp is
        /// written. On success it records LastRun and starts the closing animation, the same way
        /// SaveRunTime does.
        /// </summary>
        private void ExecuteMain()
        {
            Process processQuaneTix = new Process();
            processQuaneTix.StartInfo.FileName = System.Windows.Forms.Application.StartupPath + "\\QuaneTix.exe";
            processQuaneTix.StartInfo.Arguments = "TRAYREQUIRED";
            processQuaneTix.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
            processQuaneTix.Start();
            
            try
            {
                string regPathCurUser = @".DEFAULT\Software\GALRALIO\SELSALIO Update Center\Parameters";
                RegistryKey regPath = Microsoft.Win32.Registry.Users.OpenSubKey(regPathCurUser, true);

                if (regPath != null)
                {
                    regPath.SetValue("LastRun", System.DateTime.Now.ToString("yyyy-MM-dd"));
                }
            }
            catch (Exception) { }

            var stb = (Storyboard)FindResource("AnimationEnd");
            BeginStoryboard(stb);
        }

        private void DoubleAnimation_CompletedAutoEnd(object sender, EventArgs e)
        {
            Close();
        }
        private void DoubleAnimation_CompletedEnd(object sender, EventArgs e)
        {
            Close();
        }


        #region Auto Updating
        /// <summary>
        /// Set to true when a download starts.
        /// </summary>
        private bool bStart = false;

        private bool isStart
        {
            get
            {
                return bStart;
            }
            set
            {
                if (value)
                {
                    bStart = true;
                }
                else
                {
                    bStart = false;
                }
            }
        }

        /// <summary>
        /// dtDownStart marks the start of the whole download and drives the five-second grace
        /// period. _datetime_StartTime restarts with each new file and is the base for the
        /// remaining-time estimate kept in _long_Tmp.
        /// </summary>
        DateTime dtDownStart;
        DateTime _datetime_StartTime = DateTime.Now;
        DateTime _datetime_EndTime;
        long _long_Tmp = 0;

        /// <summary>
        /// Converts each automatic item with clsUpItem. Items whose source is HDD1, HDD2 or CD are
        /// never downloaded but stay in setupList for installation. NETWORK items are always
        /// downloaded. Other items are downloaded when the local zip path is set but the file is
        /// missing, or when the file exists with a size different from DownloadFileLength. Any item
        /// flagged INCLUDEREBOOT_EX sets bSystemReboot.
        /// </summary>
        private void AutomaticItemInstall()
        {

            if (clsInfo.InstallAutomaticItemList.Count > 0)
            {

                List<clsStruct.UP_ITEM> iList = new List<clsStruct.UP_ITEM>();

                // Cleared first so a repeated call does not queue the same items twice.
                setupList.Clear();
                foreach (clsEnum.UpListItem item in clsInfo.InstallAutomaticItemList)
                {
                    setupList.Add(GetUpdateList(item));
                }

                foreach (clsStruct.UP_ITEM item in setupList)
                {
                    if (item.FileSrc.ToUpper() == "HDD1" || item.FileSrc.ToUpper() == "HDD2" || item.FileSrc.ToUpper() == "CD") // CD & HDD1 인경우 Skip
                    { }
                    else
                    {
                        if (item.FileSrc.ToUpper() == "NETWORK")
                        {
                            iList.Add(item);
                        }
                        else if (!System.IO.File.Exists(item.InstallZIPPath) && item.InstallZIPPath != "")
                        {
                            iList.Add(item);
                        }
                        else if (System.IO.File.Exists(item.InstallZIPPath))
                        {
                            FileInfo setupfInfo = new FileInfo(item.InstallZIPPath);
                            if (setupfInfo.Length != item.DownloadFileLength)
                            {
                                iList.Add(item);
                            }
                        }
                    }

                    if (item.Reboot == clsEnum.UPReboot.INCLUDEREBOOT_EX)
                    {
                        bSystemReboot = true;
                    }
                }


                // Everything is already present locally, so the install prompt appears without
                // downloading.
                if (iList.Count == 0)
                {
                    AlarmUI.Visibility = Visibility.Hidden;
                    RebootingUI.Visibility = Visibility.Hidden;
                    InstallUI.Visibility = Visibility.Visible;
                    DownloadUI.Visibility = Visibility.Hidden;
                    Visibility = Visibility.Visible;
                    InstallBTN.Focus();
                    Show();

                }
                else
                {
                    AlarmUI.Visibility = Visibility.Hidden;
                    RebootingUI.Visibility = Visibility.Hidden;
                    InstallUI.Visibility = Visibility.Hidden;
                    DownloadUI.Visibility = Visibility.Visible;
                    Visibility = Visibility.Visible;
                    Show();

                    clsDownload cDown = new clsDownload();
                    cDown.RunWorkerCompleted += new clsDownload.EventHandlerRunWorkerCompleted(cDown_RunWorkerCompleted);
                    cDown.ProgressChanged += new clsDownload.EventHandlerProgressChanged(cDown_ProgressChanged);
                    cDown.FileDownLoadChanged += cDown_FileDownLoadChanged;
                    progressBar1.Value = 0;
                    isStart = true;

                    // The shared stop flag is cleared before the download starts, and the start
                    // time is taken for the progress handler.
                    clsGlobal.isStopDown = false;
                    dtDownStart = DateTime.Now;
                    cDown.DownloadStart(iList);
                }
            }
            else
            {
                // With no automatic items, the window is shown only if anything else is pending;
                // otherwise counts are uploaded and the process exits.
                if (clsInfo.iCountCriticalItem + clsInfo.iCountRecommendedItem + clsInfo.iCountNoticeItem > 0)
                {
                    Visibility = Visibility.Visible;
                }
                else
                {
                    clsUtility.CountingUpload();
                    Close();
                    Environment.Exit(Environment.ExitCode);
                }
            }
        }


        List<clsStruct.UP_ITEM> setupList = new List<clsStruct.UP_ITEM>();
        bool bSystemReboot = false;

        public clsStruct.UP_ITEM GetUpdateList(clsEnum.UpListItem item)
        {
            return clsUpItem.GetUpdateList(item);
        }

        /// <summary>
        /// After a failed download, each non-media item whose zip is missing or the wrong size is
        /// dropped from setupList. The loop walks a copy because removing from a list during
        /// foreach over it throws. NETWORK items with an empty path remain. bSystemReboot is reset
        /// and recomputed during the loop. If nothing remains the window closes; otherwise the
        /// install prompt appears.
        /// </summary>
        void cDown_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e, bool cancellationPending, bool downLoadError)
        {
            if (downLoadError)
            {
                List<clsStruct.UP_ITEM> tList = new List<clsStruct.UP_ITEM>(setupList);
                bSystemReboot = false;

                foreach (clsStruct.UP_ITEM item in tList)
                {
                    if (item.FileSrc.ToUpper() == "HDD1" || item.FileSrc.ToUpper() == "HDD2" || item.FileSrc.ToUpper() == "CD") // CD & HDD1 인경우 Skip
                    { }
                    else
                    {
                        if (!System.IO.File.Exists(item.InstallZIPPath) && item.InstallZIPPath != "")
                        {
                            setupList.Remove(item);
                        }
                        else if (System.IO.File.Exists(item.InstallZIPPath))
                        {
                            FileInfo setupfInfo = new FileInfo(item.InstallZIPPath);
                            if (setupfInfo.Length != item.DownloadFileLength)
                            {
                                setupList.Remove(item);
                            }
                        }
                    }

                    if (item.Reboot == clsEnum.UPReboot.INCLUDEREBOOT_EX)
                    {
                        bSystemReboot = true;
                    }
                }

                if (setupList.Count == 0)
                {
                    Close();
                    return;
                }
            }

            // Hide, then Show after the panel swap and a message pump, so the install prompt is
            // redrawn and brought back even if the progress handler hid the window.
            Hide();
            AlarmUI.Visibility = Visibility.Hidden;
            RebootingUI.Visibility = Visibility.Hidden;
            DownloadUI.Visibility = Visibility.Hidden;
            InstallUI.Visibility = Visibility.Visible;
            Visibility = Visibility.Visible;
            UpdateLayout();
            System.Windows.Forms.Application.DoEvents();

            InstallBTN.Focus();
            Show();
        }

        double TotalFileSize = 0;
        /// <summary>
        /// Receives the total byte count. A positive file size marks the start of a new file, which
        /// restarts the timer used for the remaining-time estimate.
        /// </summary>
        private void cDown_FileDownLoadChanged(double totalfilesize, double filesize, int fileindex)
        {
            TotalFileSize = totalfilesize;
            if (filesize > 0)
            {
                _datetime_StartTime = DateTime.Now;
                _long_Tmp = 0;
            }
        }

        /// <summary>
        /// UserState must be a boxed double holding bytes done, or the cast throws; the catch
        /// rethrows it. With t = elapsed seconds + 1 and f = UserState / TotalFileSize, the
        /// remaining time is t/f - t. For example, 20 s elapsed at 25% gives 84 - 21 = 63 s. The
        /// hour/minute/second strings follow, for example 3725 s → "01", "02", "05".
        /// </summary>
        private void cDown_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            try
            {
                progressBar1.Value = double.Parse(e.ProgressPercentage.ToString());
                tbPercent.Text = progressBar1.Value.ToString() + "%";

                downloadTextPanel.Visibility = Visibility.Visible;


                _datetime_EndTime = DateTime.Now;

                TimeSpan ts = _datetime_EndTime - _datetime_StartTime;

                _long_Tmp = ((long)ts.TotalSeconds) + 1;

                _long_Tmp = (long)((1d / ((double)e.UserState / TotalFileSize)) * _long_Tmp - _long_Tmp);
                string strHour = (_long_Tmp / (60 * 60)).ToString("00");
                string strMin = (_long_Tmp / 60 % 60).ToString("00");
                string strSec = (_long_Tmp % 3600 % 60).ToString("00");


                // After the first five seconds, the window hides if more than five seconds remain,
                // so the download continues in the background. The completion handler shows the
                // window again.
                if (this.Visibility == Visibility.Visible)
                {
                    if ((DateTime.Now - dtDownStart).TotalSeconds > 5)
                    {
                        if (_long_Tmp > 5)
                        {
                            Visibility = Visibility.Hidden;
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Divides by 1024 while the value exceeds 1024 and counts the steps to pick KB, MB, GB or
        /// TB. pi chooses 1, 2 or 3 decimals; any other value rounds to a whole number. For
        /// example, 1,572,864 with pi 1 gives "1.5MB". Values of 1024 or less stay in bytes as a
        /// whole number, such as "512Byte".
        /// </summary>
        private string getSize(double pDrvSize, int pi)
        {
            int unitIndex = 0;
            double RP = pDrvSize;
            string DrvSizeStr = "Byte";
            string result = "";

            while (RP > 1024)
            {
                RP = RP / 1024.0;
                unitIndex++;
            }
            if (unitIndex == 1) DrvSizeStr = "KB";
            else if (unitIndex == 2) DrvSizeStr = "MB";
            else if (unitIndex == 3) DrvSizeStr = "GB";
            else if (unitIndex == 4) DrvSizeStr = "TB";

            if (unitIndex != 0)
                if (pi == 1)
                    result = string.Format("{0:F1}{1}", RP, DrvSizeStr); //소수점이하 1자리
                else if (pi == 2)
                    result = string.Format("{0:F2}{1}", RP, DrvSizeStr);
                else if (pi == 3)
                    result = string.Format("{0:F3}{1}", RP, DrvSizeStr);
                else
                    result = string.Format("{0}{1}", Convert.ToInt32(RP), DrvSizeStr);
            else
                result = string.Format("{0}{1}", Convert.ToInt32(RP), DrvSizeStr);


            return result;
        }


        /// <summary>
        /// A failed install returns with the window left hidden. Otherwise the update list is
        /// rebuilt and counts are uploaded. A pending reboot shows the restart panel; otherwise the
        /// alert shows if the clsInfo counters still report items, and the process exits if they do
        /// not.
        /// </summary>
        void cInstall_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e, bool cancellationPending, bool downLoadError)
        {
            if (downLoadError)
            {
                return;
            }

            clsMakeUpList mkList = new clsMakeUpList();
            mkList.makeUpList(true);

            clsUtility.CountingUpload();

            if (bSystemReboot)
            {
                AlarmUI.Visibility = Visibility.Hidden;
                RebootingUI.Visibility = Visibility.Visible;
                InstallUI.Visibility = Visibility.Hidden;
                DownloadUI.Visibility = Visibility.Hidden;
                Visibility = Visibility.Visible;
                Show();
            }
            else
            {
                //업데이트가 하나라도 잇을 시 Alart Form Show
                if (clsInfo.iCountCriticalItem + clsInfo.iCountRecommendedItem + clsInfo.iCountNoticeItem > 0)
                {
                    AlarmUI.Visibility = Visibility.Visible;
                    RebootingUI.Visibility = Visibility.Hidden;
                    InstallUI.Visibility = Visibility.Hidden;
                    DownloadUI.Visibility = Visibility.Hidden;
                    Visibility = Visibility.Visible;
                    Show();
                }
                else
                {
                    Close();
                    Environment.Exit(Environment.ExitCode);
                }
            }
        }


        private void AutomaticItemCancel()
        {
            if (clsInfo.InstallAutomaticItemList.Count > 0)
            {
                foreach (clsStruct.UP_ITEM item in setupList)
                {
                }
            }
        }

        /// <summary>
        /// Ends the drive check on the shared clsUpdateCenterCD instance whenever the window is
        /// closing.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            clsUpdateCenterCD.Instance.EndCheckDrive();
        }
        #endregion

        /// <summary>
        /// Re-docks to the bottom-right of the new work area. For example, a 1366x728 work area and
        /// a 400x250 window give Left 966 and Top 478; unlike Window_Loaded, no 10-unit downward
        /// offset is added. The try swallows errors raised during the display change.
        /// </summary>
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            try
            {
                iScreenHeight = SystemParameters.WorkArea.Height;
                iScreenWidth = SystemParameters.WorkArea.Width;

                Left = iScreenWidth - Width;
                Top = iScreenHeight - Height;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Applies the same re-docking while the display change is still in progress.
        /// </summary>
        private void SystemEvents_DisplaySettingsChanging(object sender, EventArgs e)
        {
            try
            {
                iScreenHeight = SystemParameters.WorkArea.Height;
                iScreenWidth = SystemParameters.WorkArea.Width;

                Left = iScreenWidth - Width;
                Top = iScreenHeight - Height;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Uploads the usage counts once more when the window is unloaded.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            clsUtility.CountingUpload();
        }
    }
}
