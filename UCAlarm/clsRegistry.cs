using Microsoft.Win32;
using LibGlobal;

namespace UCAlarm
{
    /// <summary>
    /// The notices marked read: a value per notice id under clsGlobal.REG_APPPATH.
    /// </summary>
    public static class clsRegistry
    {
        public static void SetNotice(string id, string value)
        {
            Registry.SetValue(clsGlobal.REG_APPPATH, id, value);
        }

        public static string GetNotice(string id)
        {
            return Registry.GetValue(clsGlobal.REG_APPPATH, id, "") as string ?? "";
        }
    }
}
