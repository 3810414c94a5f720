using Microsoft.Win32;
using LibBeforeConCheck;

namespace BrateZa
{
    /// <summary>
    /// Registry values by full path, "HIVE\key\...\valueName": the last segment is the value name.
    /// </summary>
    public static class csRegistry
    {
        public static string GET_Registry(string path, string value, ref bool found)
        {
            string result = clsUtils.GetRegString(path);
            found = result != "";
            return result;
        }

        /// <summary>
        /// Writes data as a string value, creating the key.
        /// </summary>
        public static void SET_RegKeyValue(string path, string data)
        {
            int last = path.LastIndexOf('\\');
            Registry.SetValue(path.Substring(0, last), path.Substring(last + 1), data, RegistryValueKind.String);
        }
    }
}
