/*
 * Checks QuaneTix's start type, the schedule from the setting file, the notice list, the setup
 * lists and the user interface language. The constructor calls Env.Init and Env.Forget and creates
 * the user data folder. Item builds shown, server-sourced list items that UCAlarmTests also uses.
 * Each test that changes TakeOver.xml, the setting file, the list file or the culture sets it up
 * itself, and the culture is put back in finally.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using LibGlobal;
using LibUpdateList;
using QuaneTix.Utils;
using Xunit;

namespace UpdateCenter.Tests
{
    public class QuaneTixTests
    {
        public QuaneTixTests()
        {
            Env.Init();
            Env.Forget();
            Directory.CreateDirectory(clsGlobal.PATH_DATA_USER);
        }

        public static clsEnum.UpListItem Item(string id, clsEnum.UPType type, clsEnum.UPPriority priority, clsEnum.Setup setup)
        {
            // Title and typemodel both equal the id, so an item can be found by either.
            // up_filesize "10" and seq "1" are the same for every item.
            var item = new clsEnum.UpListItem { id = id, setup = setup, setupsrc = "1", filesrc = clsEnum.FileSrc.SERVER, seq = "1", hide = clsEnum.Hide.SHOW };
            item.User_UpDate.up_type = type;
            item.User_UpDate.up_priority = priority;
            item.User_UpDate.up_reasontitle = id;
            item.User_UpDate.up_typemodel = id;
            item.User_UpDate.up_filesize = "10";
            return item;
        }

        [Fact]
        public void TheStartTakesItsTypeFromTheArgumentAndTakeOverXml()
        {
            File.Delete(clsGlobal.File_TAKEOVER);
            // Without a takeover file, "START" gives Normal. " trayrequired", with a leading space
            // and in lower case, still gives TrayRequired.
            clsLIUInfo.Instance.SetStartType("START");
            Assert.Equal(clsType.StartType.Normal, clsLIUInfo.Instance.StartType);
            clsLIUInfo.Instance.SetStartType(" trayrequired");
            Assert.Equal(clsType.StartType.TrayRequired, clsLIUInfo.Instance.StartType);

            File.WriteAllText(clsGlobal.File_TAKEOVER, "<root><setuptype>Full</setuptype></root>");
            clsLIUInfo.Instance.SetStartType("START");
            // Once the takeover file exists, the same "START" gives TakeOver instead of Normal.
            Assert.Equal(clsType.StartType.TakeOver, clsLIUInfo.Instance.StartType);
            Assert.Equal(clsType.SetupType.Full, clsTakeOverXml.Instance.SetupType);
            File.WriteAllText(clsGlobal.File_TAKEOVER, "<root><setuptype>Required</setuptype></root>");
            // The file is rewritten without another SetStartType call, and SetupType already gives
            // the new value.
            Assert.Equal(clsType.SetupType.Required, clsTakeOverXml.Instance.SetupType);
            // Deleting the file again keeps it from changing the start type in other tests.
            File.Delete(clsGlobal.File_TAKEOVER);
        }

        [Fact]
        public void TheScheduleComesFromSettingXml()
        {
            File.Delete(clsGlobal.FILE_POOL_SETTING);
            // With no setting file the schedule is an empty list rather than an error.
            Assert.Empty(new clsSettingSchedule().GetSchedule());
            File.WriteAllText(clsGlobal.FILE_POOL_SETTING, "<root><schedule day=\"Monday\" time=\"10:00\" /><schedule day=\"Friday\" time=\"18:30\" /></root>");
            // Each schedule element becomes "day time", in the order the file lists them.
            Assert.Equal(new[] { "Monday 10:00", "Friday 18:30" }, new clsSettingSchedule().GetSchedule());
        }

        [Fact]
        public void TheNoticeListHoldsTheNoticesOfTheList()
        {
            File.Delete(clsGlobal.FILE_UPLIST);
            clsUpListXml.Instance.CreateXmlFile();
            clsUpListXml.Instance.AddItem(Item("N1", clsEnum.UPType.Notice, clsEnum.UPPriority.General, clsEnum.Setup.NOTHING));
            clsUpListXml.Instance.AddItem(Item("D1", clsEnum.UPType.Driver, clsEnum.UPPriority.Critical, clsEnum.Setup.NOTHING));
            clsNoticeList.Instance.SetList();
            // Only the Notice item becomes a notice element of the required list file; the
            // critical driver does not.
            Assert.Equal(new[] { "N1" }, XElement.Load(clsGlobal.FILE_POOL_REQUIREDLIST).Elements("notice").Select(n => (string)n.Attribute("id")));
        }

        [Fact]
        public void TheSetupListShowsTheListOfItsType()
        {
            File.Delete(clsGlobal.FILE_UPLIST);
            clsUpListXml.Instance.CreateXmlFile();
            clsUpListXml.Instance.AddItem(Item("REQ", clsEnum.UPType.Driver, clsEnum.UPPriority.Critical, clsEnum.Setup.NOTHING));
            clsUpListXml.Instance.AddItem(Item("OPT", clsEnum.UPType.Software, clsEnum.UPPriority.General, clsEnum.Setup.UPGRADE_PASS));
            clsUpListXml.Instance.AddItem(Item("DONE", clsEnum.UPType.Software, clsEnum.UPPriority.Critical, clsEnum.Setup.INSTALL_STARTED));
            clsLIUInfo.Instance.ListType = clsEnum.ItemListType.Required;
            // Required takes only the critical driver that is not installed. All adds the general
            // software still at UPGRADE_PASS. Tray takes only the item whose install started, and
            // items keep the order they were added in.
            Assert.Equal(new[] { "REQ" }, clsLIUInfo.Instance.ListItems().Select(i => i.id));
            clsLIUInfo.Instance.ListType = clsEnum.ItemListType.All;
            Assert.Equal(new[] { "REQ", "OPT" }, clsLIUInfo.Instance.ListItems().Select(i => i.id));
            clsLIUInfo.Instance.ListType = clsEnum.ItemListType.Tray;
            Assert.Equal(new[] { "DONE" }, clsLIUInfo.Instance.ListItems().Select(i => i.id));
        }

        [Fact]
        public void TheCultureFollowsTheUserLanguage()
        {
            CultureInfo saved = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("ko-KR");
                // Env.Forget is called after each culture change, and again after the restore,
                // before the language is read.
                Env.Forget();
                Assert.Equal("ko-KR", new clsCommon().g_Get_UserSelectedLanguage());
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("it-IT");
                Env.Forget();
                // Korean is kept as it is, while Italian falls back to en-US.
                Assert.Equal("en-US", new clsCommon().g_Get_UserSelectedLanguage());
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = saved;
                Env.Forget();
            }
        }
    }
}
