using System.Windows;
using System.Windows.Controls;

namespace QuaneTix.Controls
{
    /// <summary>
    /// The message area the main window places; hidden until a page shows a message in it.
    /// </summary>
    public class ucMessageBox : UserControl
    {
        public ucMessageBox()
        {
            Visibility = Visibility.Collapsed;
        }

        public void Show(string message)
        {
            Content = new TextBlock { Text = message };
            Visibility = Visibility.Visible;
        }
    }
}
