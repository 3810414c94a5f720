/*
 * Wraps the Win32 private-profile calls in kernel32 for writing and reading INI-file values, plus
 * a helper that returns a read value as a string.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace BrateZa
{
    public class csINI
    {
        [DllImport("kernel32")]
        public static extern bool WritePrivateProfileString(
                                                                string lpAppName,
                                                                string lpKeyName,
                                                                string lpString,
                                                                string lpFileName
                                                           );

        [DllImport("kernel32")]
        public static extern int GetPrivateProfileString(
                                                                string lpAppName,
                                                                string lpKeyName,
                                                                string lpDefault,
                                                                System.Text.StringBuilder lpReturnedString,
                                                                int nSize,
                                                                string lpFileName
                                                        );
        /// <summary>
        /// Passes sKey as the section name and sValue as the key name; a missing entry yields the
        /// empty default. The buffer holds 128 characters, so longer values come back cut, and the
        /// returned character count trims the string to exactly what was copied.
        /// </summary>
        public static string get_infoSizeini(string sKey, string sValue, string sFilePath)
        {
            int length;

            System.Text.StringBuilder sb = new System.Text.StringBuilder(128);
            length = GetPrivateProfileString(sKey, sValue, "", sb, 128, sFilePath);

            string result = sb.ToString().Substring(0, length);

            return result;
        }
    }
}
