/*
 * Maps the current thread culture to one of six localized string resource files under the install
 * folder's Resources directory, falling back to the en-US file for any other culture.
 */
using System;

namespace BrateZa
{
    public class csSetting
    {
        public static Uri SetLanguageDictionary()
        {
            // This reads CurrentCulture, not CurrentUICulture, so callers set the thread culture
            // first; "ko-KR" selects StringResources.ko-KR.xaml, while "ko" alone gets the en-US
            // file.
            switch (System.Threading.Thread.CurrentThread.CurrentCulture.ToString())
            {
                case "en-US":
                    return new Uri(csGlobal.PATH_INSTALL + "\\Resources\\StringResources.en-US.xaml", UriKind.Absolute);
                case "pt-BR":
                    return new Uri(csGlobal.PATH_INSTALL + "\\Resources\\StringResources.pt-BR.xaml", UriKind.Absolute);
                case "es-ES":
                    return new Uri(csGlobal.PATH_INSTALL + "\\Resources\\StringResources.es-ES.xaml", UriKind.Absolute);
                case "de-DE":
                    return new Uri(csGlobal.PATH_INSTALL + "\\Resources\\StringResources.de-DE.xaml", UriKind.Absolute);
                case "fr-FR":
                    return new Uri(csGlobal.PATH_INSTALL + "\\Resources\\StringResources.fr-FR.xaml", UriKind.Absolute);
                case "ko-KR":
                    return new Uri(csGlobal.PATH_INSTALL + "\\Resources\\StringResources.ko-KR.xaml", UriKind.Absolute);
                default:
                    return new Uri(csGlobal.PATH_INSTALL + "\\Resources\\StringResources.en-US.xaml", UriKind.Absolute);
            }
        }
        /// <summary>
        /// instance
        /// </summary>
        public static csSetting Instance = new csSetting();
    }
}
