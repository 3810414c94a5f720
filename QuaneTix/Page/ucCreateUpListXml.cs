/*
 * Rebuilds the up list on a BackgroundWorker while a progress bar shows how far it has got, with
 * clsLIUInfo.IsUpListRefreshStart set for as long as the work runs. The constructor starts the
 * work itself, so showing the control is enough to begin. When the work ends, both refresh flags
 * are reset, Completed is raised and the popup is cleared, in that order.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using LibUpdateList;
using QuaneTix.Utils;

namespace QuaneTix.Page
{
    /// <summary>
    /// The popup that rebuilds Up_list.xml off the UI thread (clsMakeUpList.makeUpList), then raises Completed
    /// and closes itself.
    /// </summary>
    public class ucCreateUpListXml : UserControl
    {
        public enum UpListRefreshType
        {
            FULL
        }

        public event Action Completed;

        public ucCreateUpListXml(UpListRefreshType type)
        {
            ProgressBar progress = new ProgressBar { Height = 20, Width = 300 };
            Content = progress;
            clsMakeUpList make = new clsMakeUpList();
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (s, e) =>
            {
                clsLIUInfo.Instance.IsUpListRefreshStart = true;
                // Progress is raised from inside makeUpList on the worker, so each value is posted
                // to the dispatcher before it touches the bar.
                make.Progress += value => Dispatcher.BeginInvoke(new Action(() => progress.Value = value));
                make.makeUpList(false);
            };
            worker.RunWorkerCompleted += (s, e) =>
            {
                clsLIUInfo.Instance.IsUpListRefreshStart = false;
                clsLIUInfo.Instance.IsServerDataMerge = false;
                // Completed is raised only after both flags are reset, so a handler already sees
                // the refresh as ended.
                if (Completed != null) Completed();
                MainWindow.MainWin.PopupPageClear();
            };
            worker.RunWorkerAsync();
        }
    }
}
