/*
 * Shows the required and installed counts kept in clsLIUInfo, a line for the alarm schedule, and
 * buttons leading to the other pages. Each button first stores a list type in clsLIUInfo.ListType
 * and then switches the content panel, so the setup list page reads the type chosen here. Refresh
 * redraws only the counts; the schedule line is set only through StartPageRefresh.
 */
using System.Windows;
using System.Windows.Controls;
using LibGlobal;
using QuaneTix.Utils;

namespace QuaneTix.Page
{
    /// <summary>
    /// The start page: the counts of clsLIUInfo, the alarm schedule, and the way to the list and the settings.
    /// </summary>
    public class ucStartPage : UserControl, IPageViewBase
    {
        private readonly TextBlock counts = new TextBlock { Margin = new Thickness(20) };
        private readonly TextBlock schedule = new TextBlock { Margin = new Thickness(20, 0, 20, 0) };

        public ucStartPage()
        {
            StackPanel panel = new StackPanel();
            panel.Children.Add(counts);
            panel.Children.Add(schedule);
            panel.Children.Add(Link("Required updates", clsEnum.ItemListType.Required, clsType.PageType.SetupListPage));
            panel.Children.Add(Link("All updates", clsEnum.ItemListType.All, clsType.PageType.SetupListPage));
            // The two settings buttons keep the list type that was current when this page was
            // built, not the one current when they are clicked.
            panel.Children.Add(Link("Alarm schedule", clsLIUInfo.Instance.ListType, clsType.PageType.SetNoticeSettingPage));
            panel.Children.Add(Link("Hidden items", clsLIUInfo.Instance.ListType, clsType.PageType.ItemNoticeSettingPage));
            Content = panel;
            Refresh();
        }

        private static Button Link(string text, clsEnum.ItemListType list, clsType.PageType page)
        {
            Button button = new Button { Content = text, Margin = new Thickness(20, 5, 20, 0) };
            button.Click += (s, e) =>
            {
                clsLIUInfo.Instance.ListType = list;
                MainWindow.ContentPanelChanged(page);
            };
            return button;
        }

        public clsType.PageType Type()
        {
            return clsType.PageType.StartPage;
        }

        public void Refresh()
        {
            clsLIUInfo info = clsLIUInfo.Instance;
            // Both lines read clsLIUInfo at call time, so they show whatever counts were last
            // stored there.
            counts.Text = string.Format("Required: {0} (drivers {1}, software {2}, patches {3})\nInstalled: {4} (drivers {5}, software {6}, patches {7})",
                info.RequiredCount, info.RequiredDriverCount, info.RequiredSoftwareCount, info.RequiredPatchCount,
                info.InstalledCount, info.InstalledDriverCount, info.InstalledSoftwareCount, info.InstalledWindowsPatch);
        }

        /// <summary>
        /// The entries are joined with commas; an empty array leaves just "Alarm: ".
        /// </summary>
        public void StartPageRefresh(string[] scheduleString)
        {
            Refresh();
            schedule.Text = "Alarm: " + string.Join(", ", scheduleString);
        }

        /// <summary>
        /// Does nothing, since there is no page before the start page.
        /// </summary>
        public void BackPage()
        {
        }

        public void SetNavigatorText(bool state)
        {
            IsEnabled = state;
        }
    }
}
