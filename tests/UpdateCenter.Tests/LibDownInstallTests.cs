using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using LibDownInstall;
using LibGlobal;
using Microsoft.Win32;
using Xunit;

namespace UpdateCenter.Tests
{
    public class LibDownInstallTests
    {
        public LibDownInstallTests() { Env.Init(); }

        /// <summary>
        /// The Users folder under Bin exists from Env's static constructor.
        /// </summary>
        static string Counting { get { return Path.Combine(Env.Bin, "Users", "Counting.xml"); } }

        static XElement Counted(string classId)
        {
            // Takes the last item with the class ID, because entries from earlier runs or tests
            // may also be in the file.
            return XElement.Load(Counting).Descendants("item").Last(i => (string)i.Attribute("classid") == classId);
        }

        static clsStruct.UP_ITEM Item(string id, string classId)
        {
            // The default source is NETWORK; tests that run local installers change FileSrc to
            // HDD1.
            return new clsStruct.UP_ITEM { ID = id, Title = id, ClassID = classId, InstallVersion = "1.0", Type = "D", Priority = "8", FileSrc = "NETWORK" };
        }

        static byte[] Serve(string root, string path, int size)
        {
            var data = new byte[size];
            // Seeding Random with the size makes the content the same on every run, and the
            // returned bytes let the caller compare the downloaded file.
            new Random(size).NextBytes(data);
            string file = Path.Combine(root, "QuaneTix", "drvdata", path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, data);
            return data;
        }

        static bool Download(List<clsStruct.UP_ITEM> items, out int progress)
        {
            var done = new ManualResetEvent(false);
            bool error = true;
            int count = 0;
            var download = new clsDownload();
            download.ProgressChanged += (s, e) => Interlocked.Increment(ref count);
            // A run counts as failed if it threw, was cancelled or flagged a download error.
            download.RunWorkerCompleted += (s, e, cancel, downLoadError) => { error = e.Error != null || cancel || downLoadError; done.Set(); };
            download.DownloadStart(items);
            Assert.True(done.WaitOne(60000));
            // Without a dispatcher the worker's posts reach the thread pool in any order: the last progress may follow the end.
            SpinWait.SpinUntil(() => Volatile.Read(ref count) > 0, 5000);
            // The returned count can still be too low, but waiting until it is above zero is
            // enough for the assertion.
            progress = count;
            return !error;
        }

        [Fact]
        public void DownloadsTwoItemsAndCountsThem()
        {
            string root = Env.NewFolder(), local = Env.NewFolder();
            // Two files of 150000 and 7000 bytes, served from different folders.
            byte[] a = Serve(root, @"D1/a.bin", 150000), b = Serve(root, @"D2/b.bin", 7000);
            using (new Env.Server(root))
            {
                var items = new List<clsStruct.UP_ITEM> { Item("A1", "CLS-A"), Item("B1", "CLS-B") };
                // SERVER_URL is read after the server starts, because Env.Server rewrites
                // server_new.dat and clears clsGlobal's cached strings.
                items[0].DownloadServerURL = clsGlobal.SERVER_URL + "/D1/a.bin";
                items[0].DownloadFileLocalPath = Path.Combine(local, "a.bin");
                items[0].DownloadFileLength = a.Length;
                items[1].DownloadServerURL = clsGlobal.SERVER_URL + "/D2/b.bin";
                items[1].DownloadFileLocalPath = Path.Combine(local, "b.bin");
                items[1].DownloadFileLength = b.Length;

                int progress;
                Assert.True(Download(items, out progress));
                Assert.True(progress > 0);
                Assert.Equal(a, File.ReadAllBytes(items[0].DownloadFileLocalPath));
                Assert.Equal(b, File.ReadAllBytes(items[1].DownloadFileLocalPath));
                // Each class has a download count of 1 after one successful download.
                Assert.Equal("1", (string)Counted("CLS-A").Attribute("download"));
                Assert.Equal("1", (string)Counted("CLS-B").Attribute("download"));
            }
        }

        [Fact]
        public void APartialFileIsResumed()
        {
            string root = Env.NewFolder(), local = Env.NewFolder();
            byte[] a = Serve(root, @"D1/a.bin", 120000);
            // The local file holds the first 50000 of 120000 bytes, so only the remaining 70000
            // should be fetched.
            File.WriteAllBytes(Path.Combine(local, "a.bin"), a.Take(50000).ToArray());
            using (var server = new Env.Server(root))
            {
                var item = Item("A2", "CLS-R");
                item.DownloadServerURL = clsGlobal.SERVER_URL + "/D1/a.bin";
                item.DownloadFileLocalPath = Path.Combine(local, "a.bin");
                item.DownloadFileLength = a.Length;
                int progress;
                Assert.True(Download(new List<clsStruct.UP_ITEM> { item }, out progress));
                Assert.Equal(a, File.ReadAllBytes(item.DownloadFileLocalPath));
                Assert.Contains(" 206 ", File.ReadAllText("/tmp/uc-server-" + server.Port + "/access.log"));
            }
        }

        [Fact]
        public void AFileTheServerLacksFailsTheDownload()
        {
            string root = Env.NewFolder();
            using (new Env.Server(root))
            {
                var item = Item("G1", "CLS-G");
                item.DownloadServerURL = clsGlobal.SERVER_URL + "/D9/gone.bin";
                item.DownloadFileLocalPath = Path.Combine(Env.NewFolder(), "gone.bin");
                // The length is never served; the request for the missing path fails the whole
                // download.
                item.DownloadFileLength = 1000;
                int progress;
                Assert.False(Download(new List<clsStruct.UP_ITEM> { item }, out progress));
            }
        }

        // A server that answers HEAD with the length, and GET with its headers, then with the body once told to.
        static int HeldServer(int length, ManualResetEvent asked, ManualResetEvent send)
        {
            // Port 0 lets the system pick a free port, which the method returns.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            new Thread(() =>
            {
                // Takes exactly two connections, the HEAD request first and then the GET, and
                // stops listening afterwards.
                for (int i = 0; i < 2; i++)
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        NetworkStream stream = client.GetStream();
                        // Only the request line is read, to tell HEAD from GET; the rest of the
                        // request is ignored.
                        bool head = new StreamReader(stream).ReadLine().StartsWith("HEAD");
                        byte[] header = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + length + "\r\nConnection: close\r\n\r\n");
                        stream.Write(header, 0, header.Length);
                        if (head) continue;
                        asked.Set();
                        send.WaitOne();
                        // The body is all zero bytes of the promised length and is sent only after
                        // send is set.
                        stream.Write(new byte[length], 0, length);
                    }
                listener.Stop();
            }) { IsBackground = true }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AClosedDownloadEndsAsCancelled(bool paused)
        {
            ManualResetEvent asked = new ManualResetEvent(false), send = new ManualResetEvent(false), done = new ManualResetEvent(false);
            var item = Item("P1", "CLS-P");
            item.DownloadServerURL = "http://127.0.0.1:" + HeldServer(300000, asked, send) + "/p.bin";
            item.DownloadFileLocalPath = Path.Combine(Env.NewFolder(), "p.bin");
            item.DownloadFileLength = 300000;
            bool cancelled = false;
            var download = new clsDownload();
            download.RunWorkerCompleted += (s, e, cancel, error) => { cancelled = cancel; done.Set(); };
            try
            {
                download.DownloadStart(new List<clsStruct.UP_ITEM> { item });
                Assert.True(asked.WaitOne(30000));
                Thread.Sleep(500);                  // the download waits for the body
                // In the paused case, the stop flag is set before the body flows and DownloadClose
                // comes afterwards; otherwise DownloadClose comes first. Both orders must end as
                // cancelled.
                clsGlobal.isStopDown = paused;
                if (!paused) download.DownloadClose();
                send.Set();
                if (paused)
                {
                    Thread.Sleep(1000);             // the download stops on the pause
                    download.DownloadClose();
                }
                Assert.True(done.WaitOne(30000));
                Assert.True(cancelled);
            }
            finally
            {
                // Clears the static stop flag so that later downloads in other tests are not
                // paused.
                clsGlobal.isStopDown = false;
            }
        }

        static bool[] Install(List<clsStruct.UP_ITEM> items, clsEnum.InstallType type, List<string> started, bool closeOnStart = false)
        {
            var done = new ManualResetEvent(false);
            var result = new bool[2];
            var install = new clsInstall();
            // Records each item as it starts; with closeOnStart, InstallClose is called from
            // inside the first start.
            install.InstallStarted += item => { started.Add(item.ID); if (closeOnStart) install.InstallClose(); };
            install.RunWorkerCompleted += (s, e, cancel, error) => { result[0] = cancel; result[1] = error; done.Set(); };
            // The result holds the cancel flag first and the error flag second.
            install.InstallStart(items, true, type);
            Assert.True(done.WaitOne(120000));
            return result;
        }

        [Fact]
        public void InstallsAnUnpackedItemAnMsiAndSkipsARunItem()
        {
            string dir = Env.NewFolder(), calls = Path.Combine(dir, "calls.log");
            Environment.SetEnvironmentVariable("UPDATECENTER_CALLS", calls);
            string pkg = Path.Combine(dir, "pkg");
            Directory.CreateDirectory(pkg);
            // The self-extracting archive unpacks an installer that records its arguments and lingers a moment.
            Env.Script(Path.Combine(pkg, "package.exe"), "d=$(dirname \"$0\"); mkdir -p \"$d/unpacked\"; echo x > \"$d/readme.txt\"; " +
                "printf '#!/bin/sh\\necho \"$@\" > " + dir + "/installed.txt\\n' > \"$d/unpacked/setup.exe\"; chmod +x \"$d/unpacked/setup.exe\"");
            var unpacked = Item("U1", "CLS-U");
            unpacked.InstallZIPPath = Path.Combine(pkg, "package.exe");
            unpacked.InstallEXEName = Path.Combine(pkg, "unpacked", "setup.exe");
            // The test expects %curdir% to become the folder of the unpacked setup.exe and
            // %instpath% to become the install folder.
            unpacked.InstallSilentParameter = "/S /D=%curdir% /I=%instpath%";
            File.WriteAllText(Path.Combine(dir, "tool.msi"), "msi");
            var msi = Item("M1", "CLS-M");
            msi.InstallEXEName = Path.Combine(dir, "tool.msi");
            msi.InstallSilentParameter = "/qn";
            var run = Item("R1", "CLS-RUN");
            run.RunSetup = clsEnum.RunSetup.RUN;
            // An item marked RUN must not start, even though its installer file exists.
            run.InstallEXEName = msi.InstallEXEName;

            var started = new List<string>();
            Install(new List<clsStruct.UP_ITEM> { unpacked, msi, run }, clsEnum.InstallType.AUTO, started);

            Assert.Equal(new[] { "U1", "M1" }, started);
            // The text before %instpath% arrives in lower case, together with the unpacked
            // folder's path, while the install folder keeps its case.
            Assert.Equal(("/s /d=" + Path.Combine(pkg, "unpacked")).ToLowerInvariant() + " /i=" + Env.Bin, File.ReadAllText(Path.Combine(dir, "installed.txt")).Trim());
            // The unpacked folder and extra files are removed after the install, but the archive
            // itself stays.
            Assert.False(Directory.Exists(Path.Combine(pkg, "unpacked")));
            Assert.False(File.Exists(Path.Combine(pkg, "readme.txt")));
            Assert.True(File.Exists(unpacked.InstallZIPPath));
            Assert.Equal("1", (string)Counted("CLS-U").Attribute("installtry"));
            // The .msi item is expected to go through msiexec /i with its silent parameter,
            // recorded in the log named by UPDATECENTER_CALLS.
            Assert.Contains("msiexec.exe /i " + msi.InstallEXEName + " /qn", File.ReadAllText(calls));
        }

        [Fact]
        public void AnAutomaticInstallKeepsItsRunInfo()
        {
            string dir = Env.NewFolder();
            Env.Script(Path.Combine(dir, "setup.exe"), "exit 0");
            var item = Item("AUTO-7", "CLS-AUTO");
            item.FileSrc = "HDD1";
            item.InstallEXEName = Path.Combine(dir, "setup.exe");
            // Deleting the file first means the entry read below comes from this run.
            File.Delete(clsGlobal.FILE_AUTOUPDATE);
            Install(new List<clsStruct.UP_ITEM> { item }, clsEnum.InstallType.BeforeConCheck, new List<string>());
            XElement run = XElement.Load(clsGlobal.FILE_AUTOUPDATE).Element("item");
            Assert.Equal("AUTO-7", (string)run.Attribute("id"));
            Assert.Equal("1", (string)run.Attribute("setupstart"));
            Assert.Equal("1", (string)run.Attribute("setupend"));
            Assert.Equal("1", (string)run.Attribute("count"));
        }

        [Fact]
        public void AFailedOrClosedInstallIsReported()
        {
            string dir = Env.NewFolder();
            File.WriteAllText(Path.Combine(dir, "broken.exe"), "no program");
            Env.Script(Path.Combine(dir, "setup.exe"), "exit 0");
            var broken = Item("X1", "CLS-X");
            broken.FileSrc = "HDD1";
            broken.InstallEXEName = Path.Combine(dir, "broken.exe");
            // A file that cannot run ends with an error and no cancel.
            Assert.Equal(new[] { false, true }, Install(new List<clsStruct.UP_ITEM> { broken }, clsEnum.InstallType.ALL, new List<string>()));

            clsStruct.UP_ITEM first = Item("C1", "CLS-C1"), second = Item("C2", "CLS-C2");
            first.FileSrc = second.FileSrc = "HDD1";
            first.InstallEXEName = second.InstallEXEName = Path.Combine(dir, "setup.exe");
            var started = new List<string>();
            // Closing during the first start ends with cancel and no error, and the second item
            // never starts.
            Assert.Equal(new[] { true, false }, Install(new List<clsStruct.UP_ITEM> { first, second }, clsEnum.InstallType.AUTO, started, closeOnStart: true));
            Assert.Equal(new[] { "C1" }, started);
        }

        [Fact]
        public void SetRebootingWritesAndRemovesTheRunValue()
        {
            const string run = @"Software\Microsoft\Windows\CurrentVersion\Run";
            // Creates the Run key, so that it already exists before SetRebooting writes to it.
            Registry.CurrentUser.CreateSubKey(run).Dispose();
            Assert.True(new clsInstall().SetRebooting(true));
            Assert.Contains("UCContinue.exe", (string)Registry.CurrentUser.OpenSubKey(run).GetValue("SELSALIO Update Center Continue"));
            Assert.True(new clsInstall().SetRebooting(false));
            Assert.Null(Registry.CurrentUser.OpenSubKey(run).GetValue("SELSALIO Update Center Continue"));
        }

        [Fact]
        public void ARebootItemAsksShutdownForAReboot()
        {
            // clsInstall ends its process after asking for the reboot, so it runs in a process of its own.
            string dir = Env.NewFolder(), calls = Path.Combine(dir, "calls.log");
            Env.Script(Path.Combine(dir, "setup.exe"), "exit 0");
            // The program starts an install of one item that asks for a reboot, then sleeps up to
            // 120 seconds so the process stays alive until the install ends it.
            File.WriteAllText(Path.Combine(dir, "Reboot.cs"),
                "class Reboot { static void Main() { var item = new LibGlobal.clsStruct.UP_ITEM { ID = \"RB\", FileSrc = \"HDD1\", InstallEXEName = \"" + dir + "/setup.exe\", " +
                "Reboot = LibGlobal.clsEnum.UPReboot.ON }; var install = new LibDownInstall.clsInstall(); install.InstallStart(new System.Collections.Generic.List<LibGlobal.clsStruct.UP_ITEM> { item }, true); " +
                "System.Threading.Thread.Sleep(120000); } }");
            string exe = Path.Combine(Env.Bin, "Reboot.exe");
            // Compiles that program with mcs against the two libraries in Bin and puts it in Bin
            // beside them.
            Env.Run("mcs", "-out:\"" + exe + "\" -r:\"" + Env.Bin + "/LibDownInstall.dll\" -r:\"" + Env.Bin + "/LibGlobal.dll\" \"" + dir + "/Reboot.cs\"");
            Environment.SetEnvironmentVariable("UPDATECENTER_CALLS", calls);
            // The child process inherits UPDATECENTER_CALLS, so its calls land in this test's log.
            Env.Run("mono", "\"" + exe + "\"");
            // Expects a shutdown with restart, force and a zero delay.
            Assert.Contains("Shutdown.exe -r -f -t 00", File.ReadAllText(calls));
        }
    }
}
