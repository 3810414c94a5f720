/*
 * Maps a page type to a new instance of its page control; each call builds a fresh page, and any
 * type without its own case, StartPage and Null included, gives the start page.
 */
using System.Windows;
using QuaneTix.Utils;

namespace QuaneTix.Page
{
    public static class PageNavigator
    {
        public static UIElement GetContentPage(clsType.PageType type)
        {
            switch (type)
            {
                case clsType.PageType.SetNoticeSettingPage:
                    return new ucSetNoticeSettingPage();
                case clsType.PageType.ItemNoticeSettingPage:
                    return new ucItemNoticeSettingPage();
                case clsType.PageType.SetupListPage:
                    return new ucSetupListPage();
                default:
                    return new ucStartPage();
            }
        }
    }
}
