using System.Collections.Generic;
using LibGlobal;
using LibUpdateList;

namespace QuaneTix.Utils
{
    /// <summary>
    /// The state the main window and its pages share: how it started, the list refresh flags and the counts of
    /// Up_list.xml.
    /// </summary>
    public class clsLIUInfo
    {
        public static clsLIUInfo Instance = new clsLIUInfo();

        public clsType.StartType StartType { get; set; }
        public clsEnum.ItemListType ListType { get; set; }

        public bool IsUpListMerge { get; set; }
        public bool IsUpListRefresh { get; set; }
        public bool IsUpListRefreshStart { get; set; }
        public bool IsServerDataMerge { get; set; }
        public bool IsSetupFolderChecked { get; set; }

        public int RequiredCount { get; set; }
        public int RequiredDriverCount { get; set; }
        public int RequiredSoftwareCount { get; set; }
        public int RequiredPatchCount { get; set; }
        public int DriverCount { get; set; }
        public int SoftwareCount { get; set; }
        public int WindowsPatch { get; set; }
        public int InstalledCount { get; set; }
        public int InstalledDriverCount { get; set; }
        public int InstalledSoftwareCount { get; set; }
        public int InstalledWindowsPatch { get; set; }

        /// <summary>
        /// The start's argument: TRAYREQUIRED, or START; a handed-over install (TakeOver.xml) makes it TakeOver.
        /// </summary>
        public void SetStartType(string argument)
        {
            if (argument.Trim().ToUpperInvariant() == "TRAYREQUIRED") StartType = clsType.StartType.TrayRequired;
            else if (clsTakeOverXml.Instance.Exists) StartType = clsType.StartType.TakeOver;
            else StartType = clsType.StartType.Normal;
        }

        /// <summary>
        /// The items the setup list page shows: Up_list.xml's items of ListType.
        /// </summary>
        public List<clsEnum.UpListItem> ListItems()
        {
            return clsUpListXml.Instance.GetItems(ListType);
        }
    }
}
