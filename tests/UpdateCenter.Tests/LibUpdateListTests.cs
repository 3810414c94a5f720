/*
 * Checks how clsMakeUpList builds the update list from detected drivers, the pool catalogs, the
 * hide list and a server list. It also checks how clsUpListXml, clsPoolXml and clsUpDateList read
 * and change that list. The constructor describes the same notebook and devices as
 * LibPNPDetectTests, writes a hide list, and deletes the automatic-update and Up_temp files.
 * ServerTree builds a folder for Env.Server to serve, and Listed finds an item of the written
 * FILE_UPLIST by its up_typemodel.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using LibGlobal;
using LibUpdateList;
using Microsoft.Win32;
using Xunit;

namespace UpdateCenter.Tests
{
    public class LibUpdateListTests
    {
        public LibUpdateListTests()
        {
            Env.Init();
            Env.Describe("15N5A-K.AB", "2", LibPNPDetectTests.Devices);
            LibPNPDetectTests.DriverKeys("22.10.0.7", "6.0.9000.1");
            // The hidden id is only a prefix of the sound device's full hardware id, yet SOUND is
            // expected to carry hide="1".
            File.WriteAllText(clsGlobal.FILE_HIDELIST, "<root><driver><item hide=\"1\">HDAUDIO\\FUNC_01&amp;VEN_10EC</item></driver></root>");
            // Deleting these files makes each test start with no automatic run on record and no
            // earlier server list.
            File.Delete(clsGlobal.FILE_AUTOUPDATE);
            File.Delete(clsGlobal.FILE_UPTEMP);
        }

        static string Server(string listid, string typemodel, string priority, string size)
        {
            // Each entry is software for OS "W10-*-64-*", a pattern the described "W10-PRO-64-SP0"
            // fits. Its install check looks for VERSION 2.0 in a registry key named after the
            // typemodel. up_filesize is the size the server's file is compared with.
            return "<user_update up_listid=\"" + listid + "\" up_type=\"S\" up_typemodel=\"" + typemodel + "\" up_typever=\"2.0\" up_priority=\"" + priority +
                "\" up_filepath=\"sw/" + listid + "\" up_filename=\"setup.exe\" up_filesize=\"" + size + "\" up_os=\"W10-*-64-*\" up_lang=\"\" up_comtype=\"\"" +
                " up_model=\"\" up_model_sysid=\"0\" up_model_name=\"\" up_devlang=\"0\" up_reasontitle=\"" + typemodel + "\" up_install_con=\"REG\"" +
                " up_install_str=\"HKEY_LOCAL_MACHINE\\SOFTWARE\\SELSALIO\\" + typemodel + "\\VERSION,2.0\" up_install_value=\"\"" +
                " up_before_con=\"\" up_before_str=\"\" up_before_value=\"\" />";
        }

        // The server's tree: check.dat, the list for NB15 in English as a cabinet, and the files it names.
        static string ServerTree()
        {
            string root = Env.NewFolder(), drv = Path.Combine(root, "QuaneTix", "drvdata");
            Directory.CreateDirectory(Path.Combine(drv, "XML", "0009"));
            File.WriteAllText(Path.Combine(root, "QuaneTix", "check.dat"), "ok");
            foreach (string id in new[] { "S1", "S2", "A1" })
            {
                Directory.CreateDirectory(Path.Combine(drv, "sw", id));
                // Every server file is 1234 bytes. S1 and A1 declare that size, while S2 declares
                // 999 and so does not match.
                File.WriteAllBytes(Path.Combine(drv, "sw", id, "setup.exe"), new byte[1234]);
            }
            string work = Env.NewFolder();
            // A1 has priority "8", which clsConverter maps to AutoSetup.
            File.WriteAllText(Path.Combine(work, "Up_temp.xml"), "<root>" + Server("S1", "UC_TOOL", "2", "1234") +
                Server("S2", "UC_BADSIZE", "2", "999") + Server("A1", "UC_AUTO", "8", "1234") + "</root>");
            // gcab packs Up_temp.xml into NB15.cab from inside the work folder, so the cabinet
            // holds the bare file name.
            Env.Run("sh", "-c \"cd '" + work + "' && gcab -c '" + Path.Combine(drv, "XML", "0009", "NB15.cab") + "' Up_temp.xml\"");
            return root;
        }

        static List<XElement> UpList()
        {
            return XElement.Load(clsGlobal.FILE_UPLIST).Elements("item").ToList();
        }

        static XElement Listed(string typemodel)
        {
            // SingleOrDefault gives null for an absent typemodel and throws if one is listed
            // twice. Each lookup therefore also checks that an item appears at most once.
            return UpList().SingleOrDefault(i => (string)i.Element("db").Element("user_update").Attribute("up_typemodel") == typemodel);
        }

        [Fact]
        public void MakeUpListListsWhatThisPcNeeds()
        {
            // The server answers for the whole using block, so both calls below can reach the
            // cabinet and its files.
            using (new Env.Server(ServerTree()))
            {
                new clsMakeUpList().makeUpList(false);
                Assert.Equal("1", (string)Listed("WLAN").Attribute("setup"));       // an older driver is installed
                Assert.Equal("2", (string)Listed("SOUND").Attribute("setup"));      // the same version is installed
                Assert.Equal("1", (string)Listed("SOUND").Attribute("hide"));       // Hidelist.xml hides it
                Assert.Null(Listed("CARDREADER"));                                   // no such device
                Assert.Equal("0", (string)Listed("UC_HELPER").Attribute("setup"));  // not installed
                Assert.Null(Listed("UC_LEGACY"));                                    // for another OS
                Assert.Equal("2", (string)Listed("KB5005565").Attribute("setup"));  // the hotfix WMI lists
                Assert.Equal("NETWORK", (string)Listed("UC_TOOL").Attribute("filesrc"));
                Assert.Equal("0", (string)Listed("UC_TOOL").Attribute("hide"));      // a server item is shown unless Hidelist.xml hides it
                Assert.Null(Listed("UC_BADSIZE"));                                   // the server's file has another size
                Assert.Null(Listed("UC_AUTO"));                                      // automatic, and not yet run

                new clsMakeUpList().makeUpList(true);                                // as UCAlarm's start makes it
                Assert.Equal("0", (string)Listed("UC_AUTO").Attribute("setup"));
            }
        }

        [Fact]
        public void OfflineTheServerItemsAreLeftOut()
        {
            // The server is started on the tree and stopped at once, so its check URL cannot be
            // reached while the list is made.
            var server = new Env.Server(ServerTree());
            server.Stop();
            new clsMakeUpList().makeUpList(false);
            Assert.NotNull(Listed("WLAN"));
            Assert.Null(Listed("UC_TOOL"));
            // GetFileSize reports -1 for the stopped server's check URL, while the local driver
            // WLAN is still listed.
            Assert.Equal(-1, clsFileCheck.GetFileSize(clsGlobal.SERVER_CONNECT_CHECK));
        }

        [Fact]
        public void AnAutomaticItemThatNeverEndedIsListedForTheUser()
        {
            // The record says A1 started without ending, twice. With it, plain makeUpList(false)
            // lists UC_AUTO, unlike in MakeUpListListsWhatThisPcNeeds.
            File.WriteAllText(clsGlobal.FILE_AUTOUPDATE, "<root><item id=\"A1\" setupstart=\"1\" setupend=\"0\" count=\"2\" /></root>");
            using (new Env.Server(ServerTree()))
                new clsMakeUpList().makeUpList(false);
            Assert.NotNull(Listed("UC_AUTO"));
        }

        [Fact]
        public void PoolLookupsFollowTheCatalogFiles()
        {
            const string Wlan = @"PCI\VEN_8086&DEV_2723&SUBSYS_00848086";
            // The driver catalog is a shared file. Its text is saved and written back in finally,
            // and Reset follows so the singleton keeps no changed catalog for later tests.
            string file = clsGlobal.FILE_POOL_DRIVER, saved = File.ReadAllText(file);
            clsPoolXml pool = clsPoolXml.Instance;
            try
            {
                pool.GetPoolXmlData(clsEnum.PoolType.Driver, "");
                Assert.Equal("22.20.0.6", pool.GetTypeVersion(clsEnum.PoolType.Driver, "NB15", "WLAN", Wlan));
                // The ids are comma-separated: the first fits no catalog driver and the second
                // fits one, so exactly one item comes back.
                Assert.Single(pool.GetPoolDataItemList(clsEnum.PoolType.Driver, "NB15", "WLAN", @"PCI\VEN_1234," + Wlan));

                // A catalog changed on disk is read after Refresh; a driver two of whose ids fit is listed once.
                File.WriteAllText(file, saved.Replace("22.20.0.6", "23.0.0.1").Replace(@"<DETECT>PCI\VEN_8086&amp;DEV_2723</DETECT>",
                    @"<DETECT>PCI\VEN_8086&amp;DEV_2723</DETECT><DETECT>PCI\VEN_8086</DETECT>"));
                pool.Refresh();
                Assert.Equal("23.0.0.1", pool.GetTypeVersion(clsEnum.PoolType.Driver, "NB15", "WLAN", Wlan));
                Assert.Single(pool.GetPoolDataItemList(clsEnum.PoolType.Driver, "NB15", "WLAN", Wlan));

                // Without the driver catalog, drivers are not found and software still is.
                File.Delete(file);
                // Reset follows the deletion so that the next lookup cannot reuse the catalog
                // loaded above.
                pool.Reset();
                Assert.Empty(clsPoolXml.Instance.GetPoolDataItemList(clsEnum.PoolType.Driver, "NB15", "WLAN", Wlan));
                Assert.True(clsPoolXml.Instance.CheckAddType(clsEnum.PoolType.Soft, "NB15", "UC_HELPER"));
            }
            finally
            {
                File.WriteAllText(file, saved);
                clsPoolXml.Instance.Reset();
            }
        }

        static clsEnum.UpListItem Item(string id, string typevds)
        {
            // Every item is a driver of typemodel "X", told apart only by its id and the hardware
            // id in up_typevds.
            var item = new clsEnum.UpListItem { id = id };
            item.User_UpDate.up_type = clsEnum.UPType.Driver;
            item.User_UpDate.up_typemodel = "X";
            item.User_UpDate.up_typevds = typevds;
            return item;
        }

        [Fact]
        public void UpListItemsAreStoredFoundAndRemovedAsThemselves()
        {
            File.Delete(clsGlobal.FILE_UPLIST);
            clsUpListXml.Instance.CreateXmlFile();
            clsEnum.UpListItem first = Item("1", @"PCI\VEN_1"), second = Item("2", @"PCI\VEN_2");
            second.User_UpDate.up_reasondesc = "before";
            second.User_UpDate.up_reasondesc_up = "after";
            clsUpListXml.Instance.AddItem(first);
            clsUpListXml.Instance.AddItem(second);
            // Both items share typemodel "X", so GetItem needs the hardware id to pick out the
            // second.
            Assert.Equal("2", clsUpListXml.Instance.GetItem("X", @"PCI\VEN_2").id);
            // up_reasondesc_up is stored and read back apart from up_reasondesc, which holds
            // "before".
            Assert.Equal("after", clsUpListXml.Instance.GetItems().Single(i => i.id == "2").User_UpDate.up_reasondesc_up);
            clsUpListXml.Instance.RemoveItem(second);
            Assert.Equal(new[] { "1" }, clsUpListXml.Instance.GetItems().Select(i => i.id));
        }

        [Fact]
        public void UpdateStateSeesANewDriverAndGetItemsReadsTheList()
        {
            new clsMakeUpList().makeUpList(false);
            Assert.Equal("1", (string)Listed("WLAN").Attribute("setup"));
            LibPNPDetectTests.DriverKeys("22.20.0.6", "6.0.9000.1");
            new clsUpDateList().UpdateState();
            Assert.Equal("2", (string)Listed("WLAN").Attribute("setup"));

            List<clsEnum.UpListItem> items = clsUpListXml.Instance.GetItems();
            clsEnum.UpListItem wlan = items.Single(i => i.User_UpDate.up_typemodel == "WLAN");
            // The stored "2" reads back as Setup.PASS and UC_HELPER's "0" as Setup.NOTHING, while
            // up_typever carries the catalog version.
            Assert.Equal(clsEnum.Setup.PASS, wlan.setup);
            Assert.Equal(clsEnum.UPType.Driver, wlan.User_UpDate.up_type);
            Assert.Equal("22.20.0.6", wlan.User_UpDate.up_typever);
            Assert.Equal(clsEnum.Setup.NOTHING, items.Single(i => i.User_UpDate.up_typemodel == "UC_HELPER").setup);
        }
    }
}
