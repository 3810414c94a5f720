/*
 * Checks LibGlobal's machine facts, file encryption, project and server lookup, server address
 * decryption, code converters and file logging against a prepared install folder. The constructor
 * calls Env.Init before each test. Most tests call Env.Describe with a model and a PC system type,
 * then read what clsGlobal reports. One test rewrites server_new.dat in the shared install folder
 * and restores it in its finally block, so the other tests see the first state again.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using LibGlobal;
using Xunit;

namespace UpdateCenter.Tests
{
    public class LibGlobalTests
    {
        public LibGlobalTests() { Env.Init(); }

        [Fact]
        public void MachineFactsComeFromTheDescribedPC()
        {
            Env.Describe("15N5A-K.AB", "2");
            // Only the model and system type are passed in. The manufacturer, the type "N" and the
            // OS string are still expected to come from the described machine.
            Assert.Equal(Env.Bin, clsGlobal.PATH_INSTALL);
            Assert.Equal("15N5A-K.AB", clsGlobal.COMPUTER_MODEL);
            Assert.Equal("SELSALIO", clsGlobal.COMPUTER_MANUFACTURER);
            Assert.Equal("N", clsGlobal.COMPUTER_TYPE);
            Assert.Equal("W10-PRO-64-SP0", clsGlobal.OS);
        }

        [Fact]
        public void EncryptFileRoundTripsOverLongerFilesAndAWrongKeyFails()
        {
            var enc = new LibCommonFnc.clsEncrypt();
            string dir = Env.NewFolder(), plain = Path.Combine(dir, "a.xml"), cipher = Path.Combine(dir, "a.enc"), back = Path.Combine(dir, "b.xml");
            File.WriteAllText(plain, "<LIST/>");
            // Both target files start with 4096 characters, far more than the result holds. The
            // assertion on the decrypted text then also shows that no old characters survive past
            // the new content.
            File.WriteAllText(cipher, new string('x', 4096));
            File.WriteAllText(back, new string('y', 4096));
            enc.EncryptFile("key", plain, cipher);
            enc.DecryptFile("key", cipher, back);
            // The round trip is expected to give back the text followed by 30 newline sequences,
            // not the bare text.
            Assert.Equal("<LIST/>" + string.Concat(Enumerable.Repeat(Environment.NewLine, 30)), File.ReadAllText(back));

            // A wrong key throws, leaves no partial output and keeps the source.
            Assert.ThrowsAny<Exception>(() => enc.DecryptFile("other", cipher, cipher));
            // Source and destination are the same file in this call, so the cipher text must
            // outlive the failed decrypt.
            Assert.True(File.Exists(cipher));
            Assert.False(File.Exists(Path.Combine(dir, "Temp.xml")));
        }

        /// <summary>
        /// Each row gives a model and a system type ("2" for a notebook, "1" for a desktop, as the
        /// row comments say). Every row expects server "liu".
        /// </summary>
        [Theory]
        [InlineData("15N5A-K.AB", "2", "NB15", "liu")]    // a notebook Model.xml lists
        [InlineData("77Q1Z", "2", "ETC_NOTE", "liu")]      // a notebook it does not
        [InlineData("Z90AB123", "1", "AB", "liu")]         // a desktop of a two-letter series
        public void ProjectNameAndServerFollowModelXml(string model, string pcSystemType, string project, string server)
        {
            Env.Describe(model, pcSystemType);
            Assert.Equal(project, clsGlobal.COMPUTER_PROJECTNAME);
            Assert.Equal(server, clsGlobal.SERVER_NAME);
        }

        [Fact]
        public void ServerSiteIsDecryptedFromServerNewDat()
        {
            string file = Path.Combine(Env.Bin, "INFO", "server_new.dat");
            // The file's first content, or null when it is absent, is kept so the finally block
            // can put the folder back as it was.
            string saved = File.Exists(file) ? File.ReadAllText(file) : null;
            try
            {
                // The address is encrypted with clsGlobal.ENCRYPT_KEY. Env.Describe runs again
                // after each write so that clsGlobal reads the new file.
                File.WriteAllText(file, new LibCommonFnc.clsEncrypt().EncryptString(clsGlobal.ENCRYPT_KEY, "http://127.0.0.1:8123"));
                Env.Describe("15N5A-K.AB", "2");
                Assert.Equal("http://127.0.0.1:8123/QuaneTix/drvdata", clsGlobal.SERVER_URL);
                Assert.Equal("http://127.0.0.1:8123/QuaneTix/check.dat", clsGlobal.SERVER_CONNECT_CHECK);

                // A file that does not decrypt gives the built-in address of the server, which no test calls.
                File.WriteAllText(file, "not a cipher text");
                Env.Describe("15N5A-K.AB", "2");
                Assert.StartsWith("http://", clsGlobal.SERVER_SITE);
                Assert.NotEqual("http://127.0.0.1:8123", clsGlobal.SERVER_SITE);
            }
            finally
            {
                // Describing again after the restore leaves clsGlobal on the first server,
                // whatever order xUnit runs the tests in.
                if (saved != null) File.WriteAllText(file, saved); else File.Delete(file);
                Env.Describe("15N5A-K.AB", "2");
            }
        }

        [Fact]
        public void ConvertersRoundTripTheCodesOfUpList()
        {
            foreach (string code in new[] { "0", "1", "2", "3", "4" })
                Assert.Equal(code, clsConverter.SetupConverter(clsConverter.SetupConverter(code)));
            Assert.Equal("4", clsConverter.SetupConverter(clsEnum.Setup.INSTALL_STARTED));
            Assert.Equal("2", clsConverter.SetupConverter(clsEnum.Setup.INSTALLED));
            foreach (string code in new[] { "NETWORK", "CD", "HDD", "HDD1" })
                Assert.Equal(code, clsConverter.FileSrcConverter(clsConverter.FileSrcConverter(code)));
            Assert.Equal("HDD1", clsConverter.FileSrcConverter(clsEnum.FileSrc.NETSOURCE));
            foreach (string code in new[] { "D", "S", "W", "N" })
                Assert.Equal(code, clsConverter.UPTypeConverter(clsConverter.UPTypeConverter(code)));
            Assert.Equal("W", clsConverter.UPTypeConverter(clsEnum.UPType.Firmware));
            // The priority codes are 0, 2, 4 and 8, not a run of consecutive numbers, and
            // AutoSetup is "8".
            foreach (string code in new[] { "0", "2", "4", "8" })
                Assert.Equal(code, clsConverter.UPPriorityConverter(clsConverter.UPPriorityConverter(code)));
            Assert.Equal("8", clsConverter.UPPriorityConverter(clsEnum.UPPriority.AutoSetup));
        }

        [Fact]
        public void LoggerWritesErrorAndDropsTrace()
        {
            // Fresh GUIDs make both messages unique, so text left in the Log folder by earlier
            // runs cannot match.
            string error = "error " + Guid.NewGuid(), trace = "trace " + Guid.NewGuid();
            clsFileLogger.Instance.Log(clsEnum.LogLevel.ERROR, error);
            clsFileLogger.Instance.Log(clsEnum.LogLevel.TRACE, trace);
            string text = "";
            // The error line can appear after Log returns. The Log folder is therefore reread
            // every 50 ms for up to 100 tries, about five seconds, and polling stops once the
            // error text shows up.
            for (int i = 0; i < 100 && !text.Contains(error); i++)
            {
                Thread.Sleep(50);
                text = string.Concat(Directory.GetFiles(Path.Combine(Env.Bin, "Log")).Select(f => File.ReadAllText(f)));
            }
            Assert.Contains(error, text);
            Assert.DoesNotContain(trace, text);
        }
    }
}
