using System.Windows;
using System.Windows.Controls;
using LibBeforeConCheck;

namespace QuaneTix.Page
{
    /// <summary>
    /// The about box: the update center's version, as BrateZa records it after each update.
    /// </summary>
    public class ucInfo : Window
    {
        public ucInfo()
        {
            WindowStyle = WindowStyle.ToolWindow;
            SizeToContent = SizeToContent.WidthAndHeight;
            ShowInTaskbar = false;
            Content = new TextBlock { Margin = new Thickness(20), Text = "Update Center "
                + clsUtils.GetRegString(@"HKEY_USERS\.DEFAULT\Software\GALRALIO\SELSALIO Update Center\Parameters\Version") };
        }
    }
}
