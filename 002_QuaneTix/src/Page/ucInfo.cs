using System.Windows;
using System.Windows.Controls;

namespace QuaneTix.Page
{
    /// <summary>
    /// The about box: the program's version.
    /// </summary>
    public class ucInfo : Window
    {
        public ucInfo()
        {
            WindowStyle = WindowStyle.ToolWindow;
            SizeToContent = SizeToContent.WidthAndHeight;
            ShowInTaskbar = false;
            Content = new TextBlock { Margin = new Thickness(20), Text = "Update Center " + typeof(ucInfo).Assembly.GetName().Version };
        }
    }
}
