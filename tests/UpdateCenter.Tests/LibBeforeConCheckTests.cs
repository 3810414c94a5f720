/*
 * Tests clsBeforeCheck and clsInstallCheck on condition strings. Each string pairs a list of check
 * types with a list of parameters, joined by an operator, and can add installed values. The checks
 * read a registry value written by the constructor, files in a temp folder, the machine
 * description Env writes and a Driver.xml that Env builds. clsDriverXml is a shared instance that
 * caches Driver.xml until Refresh is called, so tests that rewrite the file refresh it before
 * checking.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LibBeforeConCheck;
using LibGlobal;
using Microsoft.Win32;
using Xunit;

namespace UpdateCenter.Tests
{
    public class LibBeforeConCheckTests
    {
        public LibBeforeConCheckTests()
        {
            Env.Init();
            // The value lands in the registry folder Env's static constructor redirected, so each
            // run starts from the same installed version.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\UCTEST"))
                key.SetValue("VERSION", "2.0.0");
        }

        /// <summary>
        /// Key path plus value name; conditions append ",expected" after it.
        /// </summary>
        const string Version = @"HKEY_LOCAL_MACHINE\SOFTWARE\UCTEST\VERSION";

        [Fact]
        public void CheckBeforeOffersAnItemWhoseConditionsHold()
        {
            var check = new clsBeforeCheck();
            // The installed value is 2.0.0, so the condition holds for 2.0.0 and fails for 3.0.0.
            Assert.True(check.CheckBefore("REG", Version + ",2.0.0", "", ""));
            Assert.False(check.CheckBefore("REG", Version + ",3.0.0", "", ""));
            // With the NOT^!^ prefix, a key that does not exist makes the condition hold.
            Assert.True(check.CheckBefore("REG", @"NOT^!^HKEY_LOCAL_MACHINE\SOFTWARE\NOSUCHAPP", "", ""));
            // "&&" needs every part to hold, and the 3.0.0 part fails; "||" needs one, and the
            // 2.0.0 part holds.
            Assert.False(check.CheckBefore("REG&&REG", Version + ",2.0.0&&" + Version + ",3.0.0", "&&", "&&"));
            Assert.True(check.CheckBefore("REG||REG", Version + ",3.0.0||" + Version + ",2.0.0", "||", "||"));
            // Each part meets its own installed value; a single value serves every part.
            Assert.True(check.CheckBefore("VERFIELD||VERFIELD", "=,1.0||=,9.9", "||", "1.0||2.0"));
            // The single installed value 2.0 is checked against both parts, and both must hold
            // because of "&&".
            Assert.True(check.CheckBefore("VERFIELD&&VERFIELD", "=,2.0&&*,2", "&&", "2.0"));
        }

        [Fact]
        public void CheckBeforeReadsTheDriverVersionFromDriverXml()
        {
            Env.WriteDriverXml(Env.Device("WLAN", @"PCI\VEN_8086&DEV_2723&SUBSYS_00848086", "22.10.0.7"));
            var hwids = new List<string> { @"PCI\VEN_8086&DEV_2723" };
            var check = new clsBeforeCheck();
            // The hardware ID matches the device because it is the start of the device's detect
            // string. The version must equal the DRIVERVERSION in Driver.xml, and an ID matching
            // no device gives false.
            Assert.True(check.CheckBefore("REG", "DRIVERVERSION", "22.10.0.7", clsEnum.PoolType.Driver, hwids));
            Assert.False(check.CheckBefore("REG", "DRIVERVERSION", "23.0.0.1", clsEnum.PoolType.Driver, hwids));
            Assert.False(check.CheckBefore("REG", "DRIVERVERSION", "22.10.0.7", clsEnum.PoolType.Driver, new List<string> { @"PCI\VEN_10EC" }));
        }

        [Fact]
        public void CheckInstallComparesTheInstalledVersion()
        {
            var check = clsInstallCheck.Instance;
            // Against the installed 2.0.0: 2.0.0 gives PASS, 2.1.0 gives UPGRADE_PASS, 1.9.0 gives
            // DOWNGRADE, and a missing key gives NOTHING.
            Assert.Equal(clsEnum.Setup.PASS, check.CheckInstall("REG", Version + ",2.0.0", "", "", ""));
            Assert.Equal(clsEnum.Setup.UPGRADE_PASS, check.CheckInstall("REG", Version + ",2.1.0", "", "", ""));
            Assert.Equal(clsEnum.Setup.DOWNGRADE, check.CheckInstall("REG", Version + ",1.9.0", "", "", ""));
            Assert.Equal(clsEnum.Setup.NOTHING, check.CheckInstall("REG", @"HKEY_LOCAL_MACHINE\SOFTWARE\NOSUCHAPP\VERSION,1.0", "", "", ""));
        }

        [Fact]
        public void CheckInstallJoinsPartsByTheirOperatorAndOwnInstalledValue()
        {
            var check = clsInstallCheck.Instance;
            // With "&&", one part whose key is missing makes the whole result NOTHING, although
            // the other part matches.
            Assert.Equal(clsEnum.Setup.NOTHING, check.CheckInstall("REG&&REG", @"HKEY_LOCAL_MACHINE\SOFTWARE\NOSUCHAPP\VERSION,1.0&&" + Version + ",2.0.0", "&&", "", ""));
            Assert.Equal(clsEnum.Setup.PASS, check.CheckInstall("VERFIELD||VERFIELD", "=,1.0||=,9.9", "||", "1.0||2.0", ""));
            Assert.Equal(clsEnum.Setup.PASS, check.CheckInstall("VERFIELD&&VERFIELD", "=,2.0&&*,2", "&&", "2.0", ""));
        }

        [Fact]
        public void CheckInstallFindsAFileUnderAPathToken()
        {
            string appData = Env.NewFolder();
            // Redirects APPDATA so the %APPDATA% token resolves to this test's temp folder.
            Environment.SetEnvironmentVariable("APPDATA", appData);
            Directory.CreateDirectory(Path.Combine(appData, "TOOL"));
            File.WriteAllText(Path.Combine(appData, "TOOL", "APP.EXE"), "");
            Assert.Equal(clsEnum.Setup.PASS, clsInstallCheck.Instance.CheckInstall("FILE", "FIND", @"%APPDATA%,\TOOL\APP.EXE", "", ""));
            Assert.Equal(clsEnum.Setup.NOTHING, clsInstallCheck.Instance.CheckInstall("FILE", "FIND", @"%APPDATA%,\TOOL\GONE.EXE", "", ""));

            // DATE compares the file's own last access time, on a 24-hour clock.
            string file = Path.Combine(appData, "TOOL", "APP.EXE");
            // The write time is set apart from the access time, so a match can come only from the
            // access time.
            File.SetLastWriteTime(file, new DateTime(2023, 1, 1));
            File.SetLastAccessTime(file, new DateTime(2024, 1, 1, 15, 30, 0));
            // The trailing digits give the year, month, day, hour and minute of the access time
            // set above, with the hour 15 on a 24-hour clock.
            Assert.Equal(clsEnum.Setup.PASS, clsInstallCheck.Instance.CheckInstall("FILE", "DATE", @"%APPDATA%,\TOOL\APP.EXE,202401011530", "", ""));
            Assert.True(new clsBeforeCheck().CheckBefore("FILE", "DATE", @"%APPDATA%,\TOOL\APP.EXE,202401011530", ""));
        }

        [Fact]
        public void CheckHotfixInstallAsksWmi()
        {
            // Expected to find the hotfix ID that Env.Describe lists under
            // Win32_QuickFixEngineering, and not an unlisted one.
            Assert.True(clsInstallCheck.Instance.CheckHotfixInstall("KB5005565"));
            Assert.False(clsInstallCheck.Instance.CheckHotfixInstall("KB1234567"));
        }

        [Fact]
        public void DriverXmlSeesANewDeviceAfterRefresh()
        {
            Env.WriteDriverXml(Env.Device("WLAN", @"PCI\VEN_8086&DEV_2723&SUBSYS_00848086", "22.10.0.7"));
            Assert.False(clsDriverXml.Instance.IsDriverType("SOUND"));
            Env.WriteDriverXml(Env.Device("WLAN", @"PCI\VEN_8086&DEV_2723&SUBSYS_00848086", "22.10.0.7"),
                Env.Device("SOUND", @"HDAUDIO\FUNC_01&VEN_10EC&DEV_0256", "6.0.9000.1"), refresh: false);
            // The file now lists SOUND, but the instance still holds what it read before.
            Assert.False(clsDriverXml.Instance.IsDriverType("SOUND"));
            clsDriverXml.Instance.Refresh();
            Assert.True(clsDriverXml.Instance.IsDriverType("SOUND"));
            // A longer hardware ID maps to SOUND because the SOUND device's detect string is its
            // start.
            Assert.Equal("SOUND", clsDriverXml.Instance.GetItemType(@"HDAUDIO\FUNC_01&VEN_10EC&DEV_0256&SUBSYS_144DC1A0"));
            // The PCI entry matches no device, so the result is the detect string matched by the
            // HDAUDIO entry.
            Assert.Equal(@"HDAUDIO\FUNC_01&VEN_10EC&DEV_0256",
                clsDriverXml.Instance.CheckHWKEY(new List<string> { @"PCI\VEN_1234", @"HDAUDIO\FUNC_01&VEN_10EC&DEV_0256&SUBSYS_144DC1A0" }));
            Assert.Equal("6.0.9000.1", clsDriverXml.Instance.GetHWID("SOUND")[0].Version);
        }
    }
}
