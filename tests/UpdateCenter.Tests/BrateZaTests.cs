using System.IO;
using System.Reflection;
using System.Threading;
using BrateZa;
using Microsoft.Win32;
using Xunit;

namespace UpdateCenter.Tests
{
    public class BrateZaTests
    {
        /// <summary>
        /// Each folder is a new, empty temp folder, so no test sees another test's files.
        /// </summary>
        readonly string install = Env.NewFolder(), data = Env.NewFolder(), server = Env.NewFolder();

        public BrateZaTests()
        {
            // Init has an empty body; calling it makes Env's static constructor run first, so the
            // registry folder and machine description exist before anything reads them.
            Env.Init();
            // BrateZa's own install and data folders, as its start would find them.
            typeof(csGlobal).GetField("strPATH_INSTALL", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, install);
            typeof(csGlobal).GetField("strPATH_DATA", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, data);
            Directory.CreateDirectory(Path.Combine(install, "Users"));
            Directory.CreateDirectory(Path.Combine(install, "lib"));
            // Every seeded file has different text from its server copy, so an assertion can tell
            // whether it was replaced.
            File.WriteAllText(Path.Combine(install, "Helper.dll"), "old helper");
            File.WriteAllText(Path.Combine(install, "lib", "Plugin.dll"), "old plugin");
            File.WriteAllText(Path.Combine(install, "Same.dll"), "same");
            // The running program's own file must stay as it is; the update delivers BrateZa.new
            // beside it.
            File.WriteAllText(Path.Combine(install, "BrateZa.exe"), "running updater");
            File.WriteAllText(Path.Combine(install, "Users", "filedate_old.ini"),
                "[dateinfo]\nHelper.dll=20240101\nlib\\Plugin.dll=20240101\nSame.dll=20240101\nBrateZa.new=20240101\n");
            // The script writes its first argument into ucrename.txt beside itself, so the test
            // can read what AppExit passed on.
            Env.Script(Path.Combine(install, "UCRename.exe"), "echo \"$1\" > \"$(dirname \"$0\")/ucrename.txt\"");

            string update = Path.Combine(server, "QuaneTix", "Update");
            Directory.CreateDirectory(Path.Combine(update, "data", "lib"));
            File.WriteAllText(Path.Combine(update, "check.dat"), "ok");
            // Lines starting with ';' are comments; each other line maps a file under data to its
            // target folder, so lib\Plugin.dll goes to APP_DIR\lib.
            File.WriteAllText(Path.Combine(update, "update.dat"), "; module files\nHelper.dll=APP_DIR\nlib\\Plugin.dll=APP_DIR\\lib\nSame.dll=APP_DIR\nBrateZa.new=APP_DIR\n");
            File.WriteAllText(Path.Combine(update, "data", "Helper.dll"), "new helper");
            File.WriteAllText(Path.Combine(update, "data", "lib", "Plugin.dll"), "new plugin");
            File.WriteAllText(Path.Combine(update, "data", "Same.dll"), "server copy");
            File.WriteAllText(Path.Combine(update, "data", "BrateZa.new"), "new updater");
            // Same.dll carries the same date as the old list, and the other three carry a later
            // one. Each listed size is the length of its server copy: "new plugin" has 10
            // characters, and "server copy" and "new updater" have 11 each.
            File.WriteAllText(Path.Combine(update, "filedate.ini"),
                "[dateinfo]\nHelper.dll=20261201\nlib\\Plugin.dll=20261201\nSame.dll=20240101\nBrateZa.new=20261201\n" +
                "[sizeinfo]\nlib\\Plugin.dll=10\nSame.dll=11\nBrateZa.new=11\n[version]\nVersion=2.1.0\n");   // Helper.dll's size is missing
        }

        static clsUpdate Update(int port)
        {
            csInfo.ServerSite = "http://127.0.0.1:" + port + "/QuaneTix/Update";
            csInfo.isDownComplete = true;   // as a new process starts
            var done = new ManualResetEvent(false);
            var update = new clsUpdate();
            update.RunWorkerCompleted += (s, e) => done.Set();
            update.UpdateStart();
            Assert.True(done.WaitOne(120000));
            return update;
        }

        static string Version()
        {
            // Reads the Version value the update records; the result is null when it was never
            // written.
            return (string)Registry.GetValue(@"HKEY_USERS\.DEFAULT\Software\GALRALIO\SELSALIO Update Center\Parameters", "Version", null);
        }

        [Fact]
        public void UpdatesTheChangedFilesAndEndsThroughUCRename()
        {
            // The test expects this command line to reach UCRename after AppExit.
            csInfo.CMD = "TRAYREQUIRED";
            using (var s = new Env.Server(server))
            {
                Assert.True(Update(s.Port).isSuccessUpdate);
                // Helper.dll is replaced even though filedate.ini lists no size for it.
                Assert.Equal("new helper", File.ReadAllText(Path.Combine(install, "Helper.dll")));
                Assert.Equal("new plugin", File.ReadAllText(Path.Combine(install, "lib", "Plugin.dll")));
                // The date is unchanged, so the local copy stays, although the server's copy has
                // different content.
                Assert.Equal("same", File.ReadAllText(Path.Combine(install, "Same.dll")));
                Assert.Equal("new updater", File.ReadAllText(Path.Combine(install, "BrateZa.new")));
                Assert.Equal("running updater", File.ReadAllText(Path.Combine(install, "BrateZa.exe")));
                Assert.Equal("2.1.0", Version());
                // After a successful run, no Module folder is left under the data folder.
                Assert.False(Directory.Exists(Path.Combine(data, "Module")));

                new csUpdateCheck().AppExit(true, true);
                // Polls for the script's output every 50 ms, at most 100 times, which is about 5
                // seconds.
                for (int i = 0; i < 100 && !File.Exists(Path.Combine(install, "ucrename.txt")); i++) Thread.Sleep(50);
                Assert.Equal("TRAYREQUIRED", File.ReadAllText(Path.Combine(install, "ucrename.txt")).Trim());

                // The next run finds nothing to update.
                File.WriteAllText(Path.Combine(install, "Helper.dll"), "changed here");
                // The recorded dates now match the server's, so Helper.dll is not copied again
                // even though its local content differs.
                Assert.True(Update(s.Port).isSuccessUpdate);
                Assert.Equal("changed here", File.ReadAllText(Path.Combine(install, "Helper.dll")));
            }
        }

        [Fact]
        public void AFailedDownloadOrCopyLeavesEveryFileAndTheVersion()
        {
            // Seeds a known Version so the test can show that a failed run leaves it unchanged.
            Registry.SetValue(@"HKEY_USERS\.DEFAULT\Software\GALRALIO\SELSALIO Update Center\Parameters", "Version", "2.0.0");
            using (var s = new Env.Server(server))
            {
                // A listed file that the server does not have.
                string helper = Path.Combine(server, "QuaneTix", "Update", "data", "Helper.dll");
                // Renaming the file keeps it listed but makes the server unable to serve it, so
                // the download fails before anything is copied.
                File.Move(helper, helper + ".gone");
                Assert.False(Update(s.Port).isSuccessUpdate);
                Assert.Equal("old helper", File.ReadAllText(Path.Combine(install, "Helper.dll")));
                File.Move(helper + ".gone", helper);

                // The last file cannot be copied (a folder stands where it goes): the two files already replaced are rolled back.
                Directory.CreateDirectory(Path.Combine(install, "BrateZa.new", "BrateZa.new"));
                // Helper.dll and lib\Plugin.dll were already copied when BrateZa.new fails; the
                // test expects both back at their old content and the Version still at 2.0.0.
                Assert.False(Update(s.Port).isSuccessUpdate);
                Assert.Equal("old helper", File.ReadAllText(Path.Combine(install, "Helper.dll")));
                Assert.Equal("old plugin", File.ReadAllText(Path.Combine(install, "lib", "Plugin.dll")));
                Assert.Equal("2.0.0", Version());
                Assert.False(Directory.Exists(Path.Combine(data, "Module")));
            }
        }

        [Fact]
        public void OfflineNothingIsReplaced()
        {
            // Stopping the server at once leaves a port number on which nothing listens, so the
            // update cannot reach the server.
            var s = new Env.Server(server);
            s.Stop();
            Assert.False(Update(s.Port).isSuccessUpdate);
            Assert.Equal("old helper", File.ReadAllText(Path.Combine(install, "Helper.dll")));
            // Because the update failed, BrateZa.new was never created.
            Assert.False(File.Exists(Path.Combine(install, "BrateZa.new")));
        }
    }
}
