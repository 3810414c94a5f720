namespace QuaneTix.Utils
{
    public class clsType
    {
        public enum PageType
        {
            Null,
            StartPage,
            SetupListPage,
            SetNoticeSettingPage,
            ItemNoticeSettingPage
        }

        /// <summary>
        /// How the program was started: START (Normal), TRAYREQUIRED, or taking over an install (TakeOver.xml).
        /// </summary>
        public enum StartType
        {
            Normal,
            TrayRequired,
            TakeOver
        }

        public enum SetupType
        {
            Full,
            Required
        }
    }
}
