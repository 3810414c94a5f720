namespace BrateZa
{
    public class csCommon
    {
        /// <summary>
        /// The culture name of the user's language, as LibGlobal's clsCommon gives it.
        /// </summary>
        public string g_Get_UserSelectedLanguage2()
        {
            return new LibGlobal.clsCommon().g_Get_UserSelectedLanguage();
        }
    }
}
