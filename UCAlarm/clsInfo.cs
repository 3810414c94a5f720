using System.Collections.Generic;
using System.Linq;
using LibGlobal;
using LibUpdateList;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("UpdateCenter.Tests")]

namespace UCAlarm
{
    /// <summary>
    /// What waits in Up_list.xml when the alarm starts, counted as QuaneTix counts it (not yet installed, with a
    /// usable source), and how it was started.
    /// </summary>
    public static class clsInfo
    {
        public static int iCountAutomaticItem;
        public static int iCountCriticalItem;
        public static int iCountRecommendedItem;
        public static int iCountNoticeItem;

        /// <summary>
        /// Started by the weekly alarm (TRAYREQUIRED): show the alarm, install nothing by itself. AUTOMATIC
        /// installs the automatic items.
        /// </summary>
        public static bool StartOnWeekSchedule;

        public static List<clsEnum.UpListItem> NoticeList = new List<clsEnum.UpListItem>();
        public static List<clsEnum.UpListItem> InstallAutomaticItemList = new List<clsEnum.UpListItem>();
        public static clsEnum.UpListItem CurrentNotice;

        public static void Fill(string argument)
        {
            StartOnWeekSchedule = argument.Trim().ToUpperInvariant() == "TRAYREQUIRED";
            List<clsEnum.UpListItem> waiting = clsUpListXml.Instance.GetItems()
                .Where(item => (item.setup == clsEnum.Setup.New || item.setup == clsEnum.Setup.Ignore) && item.setupsrc == "1").ToList();

            // An automatic item whose automatic runs never ended waits for the user instead; one that Hidelist.xml
            // hides is left out, since clsUpItem.GetUpdateList gives nothing to install for it.
            InstallAutomaticItemList = waiting.Where(item => item.User_UpDate.up_priority == clsEnum.UPPriority.Automatic
                && item.User_UpDate.up_type != clsEnum.UPType.Notice && item.hide == clsEnum.Hide.SHOW
                && !clsRunAutomaticItem.IsHideAutoUpdateItem(item.id)).ToList();
            NoticeList = clsUpListXml.Instance.GetItems().Where(item => item.User_UpDate.up_type == clsEnum.UPType.Notice
                && item.hide == clsEnum.Hide.SHOW && clsRegistry.GetNotice(item.id) != "1").ToList();
            List<clsEnum.UpListItem> updates = waiting.Where(item => item.User_UpDate.up_type != clsEnum.UPType.Notice).ToList();

            iCountAutomaticItem = InstallAutomaticItemList.Count;
            iCountCriticalItem = updates.Count(item => item.User_UpDate.up_priority == clsEnum.UPPriority.Critical
                || (item.User_UpDate.up_priority == clsEnum.UPPriority.Automatic && clsRunAutomaticItem.IsHideAutoUpdateItem(item.id)));
            iCountRecommendedItem = updates.Count(item => item.User_UpDate.up_priority == clsEnum.UPPriority.Recommended);
            iCountNoticeItem = NoticeList.Count;
        }
    }
}
