/*
 * Checks how UCAlarm's clsInfo counts the items of the update list, and how an automatic item is
 * downloaded and installed through clsDownload and clsInstall. The constructor starts each test
 * with a fresh list file and no automatic-update record, and QuaneTixTests.Item supplies the
 * items. The install test serves a folder with Env.Server and points the download folder at a
 * temporary one. It then waits on each worker's RunWorkerCompleted event before checking files.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using LibDownInstall;
using LibGlobal;
using LibUpdateList;
using UCAlarm;
using Xunit;

namespace UpdateCenter.Tests
{
    public class UCAlarmTests
    {
        public UCAlarmTests()
        {
            Env.Init();
            Env.Forget();
            Directory.CreateDirectory(clsGlobal.PATH_DATA_USER);
            File.Delete(clsGlobal.FILE_AUTOUPDATE);
            File.Delete(clsGlobal.FILE_UPLIST);
            clsUpListXml.Instance.CreateXmlFile();
        }

        [Fact]
        public void ClsInfoCountsWhatWaitsInTheList()
        {
            var hidden = QuaneTixTests.Item("HIDDEN", clsEnum.UPType.Driver, clsEnum.UPPriority.Automatic, clsEnum.Setup.NOTHING);
            hidden.hide = clsEnum.Hide.HIDE;    // Hidelist.xml hides it: not installed automatically
            foreach (var item in new[] { hidden,
                QuaneTixTests.Item("AUTO", clsEnum.UPType.Driver, clsEnum.UPPriority.Automatic, clsEnum.Setup.NOTHING),
                QuaneTixTests.Item("CRIT", clsEnum.UPType.Software, clsEnum.UPPriority.Critical, clsEnum.Setup.UPGRADE_PASS),
                QuaneTixTests.Item("REC", clsEnum.UPType.Software, clsEnum.UPPriority.Recommended, clsEnum.Setup.NOTHING),
                QuaneTixTests.Item("DONE", clsEnum.UPType.Software, clsEnum.UPPriority.Critical, clsEnum.Setup.PASS),
                QuaneTixTests.Item("NEWS", clsEnum.UPType.Notice, clsEnum.UPPriority.General, clsEnum.Setup.NOTHING),
                QuaneTixTests.Item("READ", clsEnum.UPType.Notice, clsEnum.UPPriority.General, clsEnum.Setup.NOTHING) })
                clsUpListXml.Instance.AddItem(item);
            // READ is marked as read in the registry, so only NEWS stays in the notice list.
            clsRegistry.SetNotice("READ", "1");

            // With "AUTOMATIC", AUTO is the only automatic item because HIDDEN is hidden. CRIT
            // counts as critical since UPGRADE_PASS still waits, while DONE at PASS does not. REC
            // is the single recommended item.
            clsInfo.Fill("AUTOMATIC");
            Assert.False(clsInfo.StartOnWeekSchedule);
            Assert.Equal(new[] { "AUTO" }, clsInfo.InstallAutomaticItemList.Select(i => i.id));
            Assert.Equal(1, clsInfo.iCountAutomaticItem);
            Assert.Equal(1, clsInfo.iCountCriticalItem);
            Assert.Equal(1, clsInfo.iCountRecommendedItem);
            Assert.Equal(new[] { "NEWS" }, clsInfo.NoticeList.Select(i => i.id));

            // An automatic item that ran twice without ending waits for the user: it counts as critical.
            File.WriteAllText(clsGlobal.FILE_AUTOUPDATE, "<root><item id=\"AUTO\" setupstart=\"1\" setupend=\"0\" count=\"2\" /></root>");
            // With "TRAYREQUIRED", the week schedule flag is set. The record moves AUTO out of the
            // automatic list and into the critical count, so CRIT plus AUTO gives 2.
            clsInfo.Fill("TRAYREQUIRED");
            Assert.True(clsInfo.StartOnWeekSchedule);
            Assert.Empty(clsInfo.InstallAutomaticItemList);
            Assert.Equal(2, clsInfo.iCountCriticalItem);
        }

        [Fact]
        public void TheAutomaticInstallRunsAsTheWindowDrivesIt()
        {
            string root = Env.NewFolder(), downloads = Env.NewFolder();
            // package.exe is a shell script that writes setup.exe next to itself. That setup.exe
            // writes its own arguments to installed.txt in the download folder, and that file is
            // what later shows the install ran.
            string package = "#!/bin/sh\nd=$(dirname \"$0\"); printf '#!/bin/sh\\necho \"$@\" > " + downloads + "/installed.txt\\n' > \"$d/setup.exe\"; chmod +x \"$d/setup.exe\"\n";
            Directory.CreateDirectory(Path.Combine(root, "QuaneTix", "drvdata", "drv", "auto"));
            File.WriteAllText(Path.Combine(root, "QuaneTix", "drvdata", "drv", "auto", "package.exe"), package);
            var auto = QuaneTixTests.Item("AUTO", clsEnum.UPType.Driver, clsEnum.UPPriority.Automatic, clsEnum.Setup.NOTHING);
            auto.filesrc = clsEnum.FileSrc.SERVER;
            auto.User_UpDate.up_filepath = "drv/auto";
            auto.User_UpDate.up_filename = "package.exe";
            auto.User_UpDate.up_setupinf = "setup.exe";
            auto.User_UpDate.up_silent_par = "/quiet";
            // The declared size is the script's length, so the downloaded file matches it; the
            // script is ASCII, so characters and bytes agree.
            auto.User_UpDate.up_filesize = package.Length.ToString();
            clsUpListXml.Instance.AddItem(auto);
            clsInfo.Fill("AUTOMATIC");

            using (new Env.Server(root))
            {
                // strPATH_DATA_DOWNLOAD is a private static field. It is set by reflection so that
                // downloads land in the test's folder.
                typeof(clsGlobal).GetField("strPATH_DATA_DOWNLOAD", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, downloads);
                // Each automatic item clsInfo found is turned into the UP_ITEM form that both
                // download and install take.
                List<clsStruct.UP_ITEM> items = clsInfo.InstallAutomaticItemList.Select(clsUpItem.GetUpdateList).ToList();
                // The folder named after the item's id is made in advance, and the downloaded file
                // is expected there.
                Directory.CreateDirectory(Path.Combine(downloads, "AUTO"));

                var done = new ManualResetEvent(false);
                var download = new clsDownload();
                // The worker runs in the background, so the test blocks on the event for up to 60
                // seconds, 120 for the install, and fails if completion never comes.
                download.RunWorkerCompleted += (s, e, cancel, error) => done.Set();
                download.DownloadStart(items);
                Assert.True(done.WaitOne(60000));
                Assert.Equal(package, File.ReadAllText(Path.Combine(downloads, "AUTO", "package.exe")));
                Env.Run("chmod", "+x " + Path.Combine(downloads, "AUTO", "package.exe"));   // Linux keeps no exec bit on a download

                done.Reset();
                var install = new clsInstall();
                install.RunWorkerCompleted += (s, e, cancel, error) => done.Set();
                // Running package.exe creates setup.exe, and the "/quiet" expected in
                // installed.txt shows setup.exe ran with up_silent_par as its arguments.
                install.InstallStart(items, true, clsEnum.InstallType.BeforeConCheck);
                Assert.True(done.WaitOne(120000));
                Assert.Equal("/quiet", File.ReadAllText(Path.Combine(downloads, "installed.txt")).Trim());
                // The automatic-update record now marks the item as ended with setupend "1".
                Assert.Equal("1", (string)XElement.Load(clsGlobal.FILE_AUTOUPDATE).Element("item").Attribute("setupend"));

                // After the install, makeUpList(true) still writes the list file.
                new clsMakeUpList().makeUpList(true);
                Assert.True(File.Exists(clsGlobal.FILE_UPLIST));
            }
        }
    }
}
