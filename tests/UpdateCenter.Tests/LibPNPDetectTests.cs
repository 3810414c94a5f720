/*
 * Checks that PnpDetect writes the driver list file from the described devices, their driver
 * registry keys, model extras and HW_DB.XML. The constructor describes notebook "15N5A-K.AB" with
 * the two devices in Devices and writes their driver keys. Start then runs PnpStart with
 * clsGlobal's project name, type and user language and loads clsGlobal.FILE_DRIVER.
 * LibUpdateListTests reuses Devices and DriverKeys to build the same machine.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using LibGlobal;
using LibPNPDetect;
using Microsoft.Win32;
using Xunit;

namespace UpdateCenter.Tests
{
    public class LibPNPDetectTests
    {
        /// <summary>
        /// Each [Device] block gives comma-separated hardware ids, a class, a description, a
        /// location and a Driver value. DriverKeys creates registry keys with those same Driver
        /// names, which is how each device is linked to its version and provider.
        /// </summary>
        public const string Devices =
            "[Device]\nHardwareID=PCI\\VEN_8086&DEV_2723&SUBSYS_00848086&REV_1A,PCI\\VEN_8086&DEV_2723\nClass=Net\n" +
            "Description=Wireless Network Adapter\nDriver={4d36e972-e325-11ce-bfc1-08002be10318}\\0001\nLocation=PCI bus 2, device 0, function 0\n" +
            "[Device]\nHardwareID=HDAUDIO\\FUNC_01&VEN_10EC&DEV_0256&SUBSYS_144DC1A0&REV_1000\nClass=MEDIA\n" +
            "Description=High Definition Audio Device\nDriver={4d36e96c-e325-11ce-bfc1-08002be10318}\\0002\nLocation=Internal High Definition Audio Bus\n";

        internal static void DriverKeys(string wlanVersion, string soundVersion)
        {
            // Each row holds a Driver key name, a version and a provider. Every key gets the same
            // DriverDate, and the 64-bit view of HKLM is opened explicitly.
            foreach (var d in new[] { new[] { @"{4d36e972-e325-11ce-bfc1-08002be10318}\0001", wlanVersion, "Intel" },
                                      new[] { @"{4d36e96c-e325-11ce-bfc1-08002be10318}\0002", soundVersion, "Realtek" } })
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
                    .CreateSubKey(@"SYSTEM\CurrentControlSet\Control\Class\" + d[0]))
                {
                    key.SetValue("DriverVersion", d[1]);
                    key.SetValue("ProviderName", d[2]);
                    key.SetValue("DriverDate", "3-15-2024");
                }
        }

        public LibPNPDetectTests()
        {
            Env.Init();
            Env.Describe("15N5A-K.AB", "2", Devices);
            DriverKeys("22.10.0.7", "6.0.9000.1");
        }

        static XElement Start()
        {
            Assert.True(new PnpDetect().PnpStart(clsGlobal.COMPUTER_PROJECTNAME, clsGlobal.COMPUTER_TYPE, clsGlobal.LANGUAGE_USER_CODE));
            return XElement.Load(clsGlobal.FILE_DRIVER);
        }

        [Fact]
        public void PnpStartWritesTheDescribedDevicesIntoDriverXml()
        {
            XElement xml = Start();
            Assert.Equal("W10-PRO-64-SP0", (string)xml.Element("OS"));
            Assert.Equal("ENG", (string)xml.Element("LANG"));
            Assert.Equal("N", (string)xml.Element("HWTYPE"));
            Assert.Equal("NB15", (string)xml.Element("MODEL"));
            XElement wlan = xml.Element("WLAN");
            // The expected id is the first hardware id cut after its SUBSYS part, so the REV part
            // is dropped.
            Assert.Equal(@"PCI\VEN_8086&DEV_2723&SUBSYS_00848086", (string)wlan.Element("DETECTS").Element("DETECT"));
            Assert.Equal("22.10.0.7", (string)wlan.Element("DRIVERVERSION"));
            Assert.Equal("3-15-2024", (string)wlan.Element("DRIVERDATE"));
            Assert.Equal("Intel", (string)wlan.Element("PROVIDER"));
            // This name differs from the device's Description line, so it is not taken from the
            // described device.
            Assert.Equal("Wireless LAN Wi-Fi 6", (string)wlan.Element("NAME"));
            Assert.Equal("6.0.9000.1", (string)xml.Element("SOUND").Element("DRIVERVERSION"));
        }

        [Fact]
        public void AModelDeviceAndAFeatureThatHoldsAreAdded()
        {
            // MTV_Support under HKEY_USERS\.DEFAULT decides MTV: "0" leaves it out, and "1", set
            // before the second run, brings it in.
            using (RegistryKey key = Registry.Users.CreateSubKey(@".DEFAULT\Software\GALRALIO\SELSALIO HomeDrive"))
                key.SetValue("MTV_Support", "0");
            XElement xml = Start();
            // No described device has this USB id, so it is added for the model.
            Assert.Equal(@"USB\VID_8087&PID_0029", (string)xml.Element("BLUETOOTH").Element("DETECTS").Element("DETECT"));
            Assert.Null(xml.Element("MTV"));

            using (RegistryKey key = Registry.Users.CreateSubKey(@".DEFAULT\Software\GALRALIO\SELSALIO HomeDrive"))
                key.SetValue("MTV_Support", "1");
            Assert.NotNull(Start().Element("MTV"));
        }

        [Fact]
        public void WithoutHwDbTheOldDriverXmlStays()
        {
            // The first run leaves a valid driver file. HW_DB.XML is then moved away, and the
            // finally block puts it back so later tests still find it.
            Start();
            string hwdb = Path.Combine(Env.Bin, "INFO", "HW_DB.XML");
            File.Move(hwdb, hwdb + ".away");
            try
            {
                File.WriteAllText(clsGlobal.FILE_DRIVER, "<DRIVER_LIST><OLD/></DRIVER_LIST>");
                // PnpStart returns false, and the marker content written over FILE_DRIVER is left
                // untouched.
                Assert.False(new PnpDetect().PnpStart(clsGlobal.COMPUTER_PROJECTNAME, clsGlobal.COMPUTER_TYPE, clsGlobal.LANGUAGE_USER_CODE));
                Assert.NotNull(XElement.Load(clsGlobal.FILE_DRIVER).Element("OLD"));
            }
            finally
            {
                File.Move(hwdb + ".away", hwdb);
            }
        }
    }
}
