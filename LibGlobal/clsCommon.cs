namespace LibGlobal
{
    public class clsCommon
    {
        /// <summary>
        /// The culture name of the user's language (clsGlobal.LANGUAGE_USER_CODE), among the cultures whose
        /// string resources the programs carry; English otherwise.
        /// </summary>
        public string g_Get_UserSelectedLanguage()
        {
            switch (clsGlobal.LANGUAGE_USER_CODE)
            {
                case "KOR":
                    return "ko-KR";
                case "BRZ":
                    return "pt-BR";
                case "ESN":
                    return "es-ES";
                case "FRA":
                    return "fr-FR";
                case "DEU":
                    return "de-DE";
                default:
                    return "en-US";
            }
        }
    }
}
