/*
 * Turns the selected items into install entries, downloads those whose source is NETWORK, and then
 * installs the whole list, showing counts in a text block. Each progress event is posted to the
 * dispatcher before it sets the text. When the install completes, the popup is cleared and the
 * up-list state is updated with the setup list page as the target.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using LibDownInstall;
using LibGlobal;
using QuaneTix.Utils;

namespace QuaneTix.Page
{
    /// <summary>
    /// The popup in which the selected items are downloaded (clsDownload) and installed (clsInstall), as UCAlarm
    /// drives them; then the list is refreshed. With nothing to download the install starts at once.
    /// </summary>
    public class ucSetupMessageBox : UserControl
    {
        private readonly TextBlock state = new TextBlock();

        public ucSetupMessageBox(List<clsEnum.UpListItem> selected)
        {
            Content = state;
            // Items for which clsUpItem.GetUpdateList gives an empty ID are dropped before both
            // download and install.
            List<clsStruct.UP_ITEM> list = selected.Select(clsUpItem.GetUpdateList).Where(i => i.ID != "").ToList();
            clsDownload download = new clsDownload();
            download.DownloadCountChanged += (s, index, count) => Dispatcher.BeginInvoke(new System.Action(() => state.Text = "Download " + index + " / " + count));
            System.Action installStart = () =>
            {
                clsInstall install = new clsInstall();
                install.InstallCountChanged += (s2, item, index, count) => Dispatcher.BeginInvoke(new System.Action(() => state.Text = "Install " + item.Title + " " + index + " / " + count));
                install.RunWorkerCompleted += (s2, e2, cancel2, error2) => Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    MainWindow.MainWin.PopupPageClear();
                    MainWindow.UpdateUpListState(true, clsType.PageType.SetupListPage);
                }));
                install.InstallStart(list, true, clsEnum.InstallType.ALL);
            };
            // The install starts when the download worker completes, whatever its cancel and error
            // arguments say.
            download.RunWorkerCompleted += (s, e, cancel, error) => installStart();
            List<clsStruct.UP_ITEM> downloads = list.Where(i => i.FileSrc == "NETWORK").ToList();
            if (downloads.Count == 0)
                installStart();
            else
                download.DownloadStart(downloads);
        }
    }
}
