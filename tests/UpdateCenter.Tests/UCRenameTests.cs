/*
 * Tests that UCRename.exe, run under mono in a fresh folder, replaces BrateZa.exe with BrateZa.new
 * and launches QuaneTix or UCAlarm depending on its argument. Run sets up the folder, waits for
 * the tool, then reports which stub started and with what argument.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace UpdateCenter.Tests
{
    public class UCRenameTests
    {
        // Runs the real UCRename.exe in a fresh install folder in which QuaneTix.exe and UCAlarm.exe
        // are scripts that record their argument.
        static string Run(string dir, string argument)
        {
            File.Copy(Path.Combine(Env.Bin, "UCRename.exe"), Path.Combine(dir, "UCRename.exe"), true);
            foreach (string name in new[] { "QuaneTix", "UCAlarm" })
                Env.Script(Path.Combine(dir, name + ".exe"), "echo \"$1\" > \"$(dirname \"$0\")/" + name + ".started\"");
            var start = new ProcessStartInfo("mono", "UCRename.exe" + (argument == null ? "" : " \"" + argument + "\""))
            { WorkingDirectory = dir, UseShellExecute = false };
            // If the tool exceeds 60 seconds, Run still goes on to polling instead of failing
            // here.
            Process.Start(start).WaitForExit(60000);
            string started = "";
            foreach (string name in new[] { "QuaneTix", "UCAlarm" })
                for (int i = 0; i < 50 && started == "" && argument != null; i++)
                {
                    string file = Path.Combine(dir, name + ".started");
                    // Waiting for the trailing newline avoids reading a half-written marker. The
                    // result is the stub name plus the trimmed text, e.g. "UCAlarm TRAYREQUIRED".
                    if (File.Exists(file) && File.ReadAllText(file).EndsWith("\n")) started = name + " " + File.ReadAllText(file).Trim();
                    else System.Threading.Thread.Sleep(20);
                }
            return started;
        }

        [Theory]
        [InlineData("START", "QuaneTix START")]
        [InlineData(" trayrequired", "UCAlarm TRAYREQUIRED")]
        [InlineData("AUTOMATIC", "UCAlarm AUTOMATIC")]
        [InlineData("update", "")]
        [InlineData(null, "")]
        public void SwapsBrateZaNewAndStartsTheTarget(string argument, string started)
        {
            string dir = Env.NewFolder();
            File.WriteAllText(Path.Combine(dir, "BrateZa.exe"), "old");
            File.WriteAllText(Path.Combine(dir, "BrateZa.new"), "new");

            Assert.Equal(started, Run(dir, argument));
            // A started target implies the swap: BrateZa.exe holds "new" and BrateZa.new is gone.
            // Otherwise both files stay untouched.
            bool swapped = started != "";
            Assert.Equal(swapped ? "new" : "old", File.ReadAllText(Path.Combine(dir, "BrateZa.exe")));
            Assert.Equal(!swapped, File.Exists(Path.Combine(dir, "BrateZa.new")));
        }

        [Fact]
        public void WithoutBrateZaNewTheOldExeStays()
        {
            string dir = Env.NewFolder();
            File.WriteAllText(Path.Combine(dir, "BrateZa.exe"), "old");
            // START still launches QuaneTix when there is nothing to swap.
            Assert.Equal("QuaneTix START", Run(dir, "START"));
            Assert.Equal("old", File.ReadAllText(Path.Combine(dir, "BrateZa.exe")));
        }
    }
}
