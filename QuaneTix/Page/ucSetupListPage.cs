/*
 * Shows the items of the current list type as checkboxes, each carrying its item in Tag. Install
 * gathers the ticked items and opens the setup popup with them; with none ticked it does nothing.
 * Back returns to the start page.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using LibGlobal;
using QuaneTix.Utils;

namespace QuaneTix.Page
{
    /// <summary>
    /// The items of clsLIUInfo.ListType; the selected ones are downloaded and installed inside ucSetupMessageBox.
    /// </summary>
    public class ucSetupListPage : UserControl, IPageViewBase
    {
        private readonly StackPanel items = new StackPanel();

        public ucSetupListPage()
        {
            Button install = new Button { Content = "Install", Margin = new Thickness(20, 5, 20, 0) };
            install.Click += (s, e) =>
            {
                // The item comes back from Tag, so the cast holds only because Refresh puts an
                // UpListItem in every box.
                List<clsEnum.UpListItem> selected = items.Children.OfType<CheckBox>().Where(c => c.IsChecked == true)
                    .Select(c => (clsEnum.UpListItem)c.Tag).ToList();
                if (selected.Count > 0) MainWindow.MainWin.PopupPagePanel(new ucSetupMessageBox(selected));
            };
            StackPanel panel = new StackPanel();
            panel.Children.Add(new ScrollViewer { Content = items, Height = 300 });
            panel.Children.Add(install);
            Content = panel;
            Refresh();
        }

        public clsType.PageType Type()
        {
            return clsType.PageType.SetupListPage;
        }

        public void Refresh()
        {
            items.Children.Clear();
            foreach (clsEnum.UpListItem item in clsLIUInfo.Instance.ListItems())
            {
                // Every Refresh ticks all boxes again, so any unticking done before it is lost.
                items.Children.Add(new CheckBox { Content = item.User_UpDate.up_reasontitle + " " + item.User_UpDate.up_typever, Tag = item, IsChecked = true });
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
