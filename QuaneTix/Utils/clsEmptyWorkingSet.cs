/*
 * Calls psapi's EmptyWorkingSet to trim a process's working set. It returns nonzero on success and
 * 0 when the call fails or throws, for example when psapi cannot be loaded.
 */
using System;
using System.Runtime.InteropServices;

namespace QuaneTix.Utils
{
    public class clsEmptyWorkingSet
    {
        [DllImport("psapi", EntryPoint = "EmptyWorkingSet")]
        private static extern int EmptyWorkingSet(IntPtr handle);

        public static int DoEmptyWorkingSet(IntPtr handle)
        {
            try
            {
                return EmptyWorkingSet(handle);
            }
            catch
            {
                return 0;
            }
        }
    }
}
