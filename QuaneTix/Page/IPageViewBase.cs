using QuaneTix.Utils;

namespace QuaneTix.Page
{
    /// <summary>
    /// A page of the main window's content panel.
    /// </summary>
    public interface IPageViewBase
    {
        clsType.PageType Type();
        void Refresh();
        void BackPage();
        void SetNavigatorText(bool state);
    }
}
