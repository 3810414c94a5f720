using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace LibGlobal
{
    /// <summary>
    /// Watches the drives for an update-center disc: a root holding SETUP\POOL\&lt;lang&gt;\*Pool.xml. Add and Remove
    /// are raised on the thread that started the watch (the UI thread).
    /// </summary>
    public class clsUpdateCenterCD
    {
        public static clsUpdateCenterCD Instance = new clsUpdateCenterCD();

        public event Action<string> Add;
        public event Action<string> Remove;

        private Timer timer;
        private SynchronizationContext context;
        private string cdPath = "";

        private clsUpdateCenterCD()
        {
            cdPath = FindDisc();
        }

        public bool IsUpdateCD
        {
            get { return cdPath != ""; }
        }

        /// <summary>
        /// The root of the disc, ending in "\"; "" when there is none.
        /// </summary>
        public string CDPath
        {
            get { return cdPath; }
        }

        /// <summary>
        /// True when the root holds an update-center pool.
        /// </summary>
        public bool IsUpdateCenterDisc(string root)
        {
            try
            {
                string pool = Path.Combine(root, "SETUP", "POOL");
                return Directory.Exists(pool) && Directory.GetDirectories(pool)
                    .Any(lang => Directory.GetFiles(lang).Any(f => f.EndsWith("POOL.XML", StringComparison.OrdinalIgnoreCase)));
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// True when the disc's driver pool (CD@VER) is at least as new as the installed one.
        /// </summary>
        public bool VersionCheck(string path)
        {
            try
            {
                string lang = clsGlobal.LANGUAGE_SYSTEM_CODE == "KOR" ? "KOR" : "ENG";
                return CompareVersion(PoolVersion(path + "SETUP\\POOL\\" + lang + "\\DRIVERPOOL.XML"), PoolVersion(clsGlobal.FILE_POOL_DRIVER)) >= 0;
            }
            catch
            {
                return false;
            }
        }

        private static string PoolVersion(string file)
        {
            if (!File.Exists(file)) return "";
            XElement cd = XElement.Load(file).Element("CD");
            return cd == null || cd.Attribute("VER") == null ? "" : cd.Attribute("VER").Value;
        }

        private static int CompareVersion(string a, string b)
        {
            Version va, vb;
            if (Version.TryParse(a, out va) && Version.TryParse(b, out vb)) return va.CompareTo(vb);
            return a == "" ? -1 : string.CompareOrdinal(a, b);
        }

        private string FindDisc()
        {
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                try
                {
                    if (drive.DriveType == DriveType.CDRom && drive.IsReady && IsUpdateCenterDisc(drive.RootDirectory.FullName))
                    {
                        string root = drive.RootDirectory.FullName;
                        return root.EndsWith("\\") ? root : root + "\\";
                    }
                }
                catch
                {
                }
            }
            return "";
        }

        /// <summary>
        /// Polls the drives every two seconds.
        /// </summary>
        public void StartCdromCheck()
        {
            context = SynchronizationContext.Current ?? new SynchronizationContext();
            timer = new Timer(state => CheckDrive(), null, 2000, 2000);
        }

        private void CheckDrive()
        {
            string found = FindDisc();
            if (found == cdPath) return;
            string removed = cdPath;
            cdPath = found;
            if (removed != "" && Remove != null) context.Post(state => Remove(removed), null);
            if (found != "" && Add != null) context.Post(state => Add(found), null);
        }

        public void EndCheckDrive()
        {
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
        }
    }
}
