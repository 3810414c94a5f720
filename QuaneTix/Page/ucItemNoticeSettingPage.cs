/*
 * Lists every up-list item as a checkbox that is ticked when the item is hidden. Each click writes
 * the new hide state through clsHideList at once, with no separate save step. Refresh rebuilds the
 * boxes from clsUpListXml, and Back returns to the start page.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using LibGlobal;
using LibUpdateList;
using QuaneTix.Utils;

namespace QuaneTix.Page
{
    /// <summary>
    /// Shows or hides each item of the list: what clsHideList reads from Hidelist.xml.
    /// </summary>
    public class ucItemNoticeSettingPage : UserControl, IPageViewBase
    {
        private readonly StackPanel items = new StackPanel();

        public ucItemNoticeSettingPage()
        {
            Content = new ScrollViewer { Content = items, Height = 340 };
            Refresh();
        }

        public clsType.PageType Type()
        {
            return clsType.PageType.ItemNoticeSettingPage;
        }

        public void Refresh()
        {
            items.Children.Clear();
            foreach (clsEnum.UpListItem item in clsUpListXml.Instance.GetItems())
            {
                CheckBox hide = new CheckBox { Content = "Hide " + item.User_UpDate.up_reasontitle, IsChecked = item.hide == clsEnum.Hide.HIDE, Margin = new Thickness(20, 2, 20, 0) };
                clsEnum.UpListItem shown = item;
                // The hide entry is keyed by the item's type and the first of its comma-separated
                // up_typevds values; for "a,b" only "a" is passed.
                hide.Click += (s, e) => clsHideList.Instance.SetItemHide(shown.User_UpDate.up_type, shown.User_UpDate.up_typevds.Split(',').First(),
                    hide.IsChecked == true ? clsEnum.Hide.HIDE : clsEnum.Hide.SHOW);
                items.Children.Add(hide);
            }
        }

        public void BackPage()
        {
            MainWindow.ContentPanelChanged(clsType.PageType.StartPage);
        }

        public void SetNavigatorText(bool state)
        {
            IsEnabled = state;
        }
    }
}
