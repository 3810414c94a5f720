using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using LibGlobal;

namespace UpdateCenter.Tests
{
    // The tests' own install folder (the test output folder: clsGlobal.PATH_INSTALL), registry, machine
    // description and helpers.
    static class Env
    {
        public static readonly string Bin = Path.GetDirectoryName(typeof(Env).Assembly.Location);
        public static readonly string Machine = Path.Combine(Bin, "machine.ini");

        static Env()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(NewFolder(), "registry"));
            Environment.SetEnvironmentVariable("UPDATECENTER_MACHINE", Machine);
            Describe("15N5A-K.AB", "2");
            // An installed program has its Users folder (clsGlobal.PATH_DATA_USER makes it on the first read), whatever test runs first.
            Directory.CreateDirectory(Path.Combine(Bin, "Users"));
        }

        public static void Init() { }

        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "uc-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // A shell script standing in for a program that the code starts.
        public static void Script(string path, string body)
        {
            File.WriteAllText(path, "#!/bin/sh\n" + body + "\n");
            Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
        }

        public static string Device(string type, string detect, string version)
        {
            return "<" + type + "><VER>" + version + "</VER><DRIVERVERSION>" + version + "</DRIVERVERSION><DRIVERDATE>2024-01-01</DRIVERDATE>" +
                "<STATUS>0</STATUS><NAME>" + type + " device</NAME><PROVIDER>SELSALIO</PROVIDER><DETECTS><DETECT>" + System.Security.SecurityElement.Escape(detect) + "</DETECT></DETECTS></" + type + ">";
        }

        // Driver.xml, as PnpDetect.PnpStart writes it, holding the devices given.
        public static void WriteDriverXml(params string[] devices) { WriteDriverXml(devices, true); }

        public static void WriteDriverXml(string first, string second, bool refresh) { WriteDriverXml(new[] { first, second }, refresh); }

        static void WriteDriverXml(string[] devices, bool refresh)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(clsGlobal.FILE_DRIVER));
            File.WriteAllText(clsGlobal.FILE_DRIVER, "<DRIVER_LIST><OS>W10-PRO-64-SP0</OS><LANG>ENG</LANG><HWTYPE>N</HWTYPE><MODEL>15N5A-K.AB</MODEL>" +
                string.Concat(devices) + "</DRIVER_LIST>");
            if (refresh) LibBeforeConCheck.clsDriverXml.Instance.Refresh();
        }

        public static readonly string Repo = Path.GetFullPath(Path.Combine(Bin, "..", "..", ".."));

        public static string Run(string file, string arguments)
        {
            var start = new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process p = Process.Start(start))
            {
                string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        // The update-server stand-in serving folder on a free port; INFO\server_new.dat points at it.
        public sealed class Server : IDisposable
        {
            public readonly int Port;

            public Server(string folder)
            {
                var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
                listener.Start();
                Port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                Run("sh", Path.Combine(Repo, "stubs", "server", "serve.sh") + " start \"" + folder + "\" " + Port);
                Directory.CreateDirectory(Path.Combine(Bin, "INFO"));
                File.WriteAllText(Path.Combine(Bin, "INFO", "server_new.dat"),
                    new LibCommonFnc.clsEncrypt().EncryptString(clsGlobal.ENCRYPT_KEY, "http://127.0.0.1:" + Port));
                Forget();
            }

            public void Stop() { Run("sh", Path.Combine(Repo, "stubs", "server", "serve.sh") + " stop " + Port); }

            public void Dispose() { Stop(); }
        }

        // Forgets what clsGlobal cached, but the install folder.
        public static void Forget()
        {
            foreach (FieldInfo f in typeof(clsGlobal).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                if (f.FieldType == typeof(string) && f.Name.StartsWith("str")) f.SetValue(null, string.Empty);
            // The test host runs from the SDK's folder: the install folder is the test output folder.
            typeof(clsGlobal).GetField("strPATH_INSTALL", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, Bin);
        }

        // Describes the PC (stubs/machine.ini's format) and forgets what clsGlobal cached of the last one.
        public static void Describe(string model, string pcSystemType, string extra = "")
        {
            File.WriteAllText(Machine, "[Win32_ComputerSystem]\nModel=" + model + "\nManufacturer=SELSALIO\nPCSystemType=" + pcSystemType +
                "\n[Win32_OperatingSystem]\nCaption=Microsoft Windows 10 Pro\nVersion=10.0.19045\nOperatingSystemSKU=48\n" +
                "[Win32_QuickFixEngineering]\nHotfixID=KB5005565\n" + extra);
            Forget();
        }
    }
}
