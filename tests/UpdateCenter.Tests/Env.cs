using System;
using System.Diagnostics;
using System.IO;

namespace UpdateCenter.Tests
{
    // The tests' own install folder (the test output folder, as clsGlobal.PATH_INSTALL sees it) and helpers.
    static class Env
    {
        public static readonly string Bin = Path.GetDirectoryName(typeof(Env).Assembly.Location);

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
    }
}
