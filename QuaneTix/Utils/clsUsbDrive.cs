using System.Collections.Generic;
using System.IO;
using System.Linq;
using LibGlobal;

namespace QuaneTix.Utils
{
    /// <summary>
    /// The volumes that come and go (WM_DEVICECHANGE): each call compares the drives with the last ones seen.
    /// </summary>
    public class clsUsbDrive
    {
        public static clsUsbDrive Instance = new clsUsbDrive();

        private List<string> drives = Drives();

        private static List<string> Drives()
        {
            return DriveInfo.GetDrives().Select(d => d.Name).ToList();
        }

        /// <summary>
        /// The root of the volume that arrived, or "".
        /// </summary>
        public string DriveAdded()
        {
            List<string> now = Drives();
            string added = now.Except(drives).FirstOrDefault() ?? "";
            drives = now;
            return added;
        }

        /// <summary>
        /// The root of the volume that left, or "".
        /// </summary>
        public string DriveRemoved()
        {
            List<string> now = Drives();
            string removed = drives.Except(now).FirstOrDefault() ?? "";
            drives = now;
            return removed;
        }

        public bool IsUpdateCenterDrive(string root)
        {
            return root != "" && clsUpdateCenterCD.Instance.IsUpdateCenterDisc(root);
        }
    }
}
