using LibBeforeConCheck;

namespace BrateZa
{
    /// <summary>
    /// Version and date strings compared as LibBeforeConCheck.clsUtils.VerString_Check does: 1 when the first
    /// is newer, 0 when equal, -1 when the second is newer.
    /// </summary>
    public static class csVerCompare
    {
        public static int CMP_String(string current, string updated)
        {
            return clsUtils.VerString_Check(current, updated);
        }

        public static int VerString_Check(string server, string client)
        {
            return clsUtils.VerString_Check(server, client);
        }
    }
}
