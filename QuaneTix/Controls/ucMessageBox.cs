using System.Windows;
using System.Windows.Controls;

namespace QuaneTix.Controls
{
    /// <summary>
    /// The message area the main window places; hidden, as nothing shows a message in it yet.
    /// </summary>
    public class ucMessageBox : UserControl
    {
        public ucMessageBox()
        {
            Visibility = Visibility.Collapsed;
        }
    }
}
