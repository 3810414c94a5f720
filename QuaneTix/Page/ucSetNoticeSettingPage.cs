/*
 * Edits a single alarm entry: a day name from clsEnum.UpdateDay and a free-text time. Save writes
 * the entry through clsSettingSchedule and goes back to the start page. Refresh loads only the
 * first stored entry, so saving replaces any further entries with this one.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using LibGlobal;
using QuaneTix.Utils;

namespace QuaneTix.Page
{
    /// <summary>
    /// Edits the alarm schedule that clsSettingSchedule reads: a day and a time.
    /// </summary>
    public class ucSetNoticeSettingPage : UserControl, IPageViewBase
    {
        private readonly ComboBox day = new ComboBox { ItemsSource = Enum.GetNames(typeof(clsEnum.UpdateDay)), Margin = new Thickness(20, 5, 20, 0) };
        private readonly TextBox time = new TextBox { Margin = new Thickness(20, 5, 20, 0) };

        public ucSetNoticeSettingPage()
        {
            Button save = new Button { Content = "Save", Margin = new Thickness(20, 5, 20, 0) };
            save.Click += (s, e) =>
            {
                // With no day selected, an empty schedule is saved. Otherwise SetSchedule keeps
                // the entry only if it splits into exactly two parts on spaces: "Monday " gives
                // "Monday" and "" and is kept with an empty time, while "Monday 10 00" gives three
                // parts and is dropped.
                new clsSettingSchedule().SetSchedule(day.SelectedItem == null ? new string[0] : new[] { day.SelectedItem + " " + time.Text.Trim() });
                BackPage();
            };
            StackPanel panel = new StackPanel();
            panel.Children.Add(day);
            panel.Children.Add(time);
            panel.Children.Add(save);
            Content = panel;
            Refresh();
        }

        public clsType.PageType Type()
        {
            return clsType.PageType.SetNoticeSettingPage;
        }

        public void Refresh()
        {
            // Without a stored entry the page shows Everyday with an empty time.
            string[] schedule = new clsSettingSchedule().GetSchedule().Select(s => s.Split(' ')).FirstOrDefault() ?? new[] { "Everyday", "" };
            day.SelectedItem = schedule[0];
            time.Text = schedule.Length > 1 ? schedule[1] : "";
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
