using System.Linq;
using System.Xml.Linq;
using LibGlobal;
using LibUpdateList;

namespace QuaneTix.Utils
{
    /// <summary>
    /// The notices that wait in Up_list.xml, kept in clsGlobal.FILE_POOL_REQUIREDLIST (NoticeList.xml):
    /// &lt;root&gt;&lt;notice id="" title="" /&gt;...&lt;/root&gt;.
    /// </summary>
    public class clsNoticeList
    {
        public static clsNoticeList Instance = new clsNoticeList();

        public void SetList()
        {
            new XElement("root", clsUpListXml.Instance.GetItems()
                .Where(item => item.User_UpDate.up_type == clsEnum.UPType.Notice && item.hide == clsEnum.Hide.SHOW)
                .Select(item => new XElement("notice", new XAttribute("id", item.id), new XAttribute("title", item.User_UpDate.up_reasontitle ?? ""))))
                .Save(clsGlobal.FILE_POOL_REQUIREDLIST);
        }
    }
}
