// Stand-in for WMI (System.Management), which Mono leaves unimplemented. It goes beside the programs in the run
// folder only; the build compiles against the reference assemblies. Only the types and members the code calls.
// Win32_ComputerSystem, Win32_OperatingSystem and Win32_QuickFixEngineering come from the machine description
// (the INI file named by UPDATECENTER_MACHINE: each section named after a WMI class is one instance, its keys the
// properties); Win32_Process comes from this machine's real processes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]

namespace System.Management
{
    public class ManagementBaseObject
    {
        internal readonly Dictionary<string, object> Properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public object this[string propertyName]
        {
            get
            {
                object value;
                if (!Properties.TryGetValue(propertyName, out value)) throw new ManagementException("Not found");
                return value;
            }
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
    }

    public class ManagementException : SystemException
    {
        public ManagementException(string message) : base(message) { }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        readonly List<ManagementObject> items;

        internal ManagementObjectCollection(List<ManagementObject> items) { this.items = items; }

        public int Count { get { return items.Count; } }

        public ManagementObjectEnumerator GetEnumerator() { return new ManagementObjectEnumerator(items); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public void Dispose() { }

        public class ManagementObjectEnumerator : IEnumerator, IDisposable
        {
            readonly List<ManagementObject> items;
            int index = -1;

            internal ManagementObjectEnumerator(List<ManagementObject> items) { this.items = items; }

            public ManagementBaseObject Current { get { return items[index]; } }

            object IEnumerator.Current { get { return Current; } }

            public bool MoveNext() { return ++index < items.Count; }

            public void Reset() { index = -1; }

            public void Dispose() { }
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        readonly string query;

        public ManagementObjectSearcher(string queryString) { query = queryString; }

        /// <summary>
        /// The scope argument is ignored here, while System.Management connects to the WMI
        /// namespace it names.
        /// </summary>
        public ManagementObjectSearcher(string scope, string queryString) { query = queryString; }

        // SELECT ... FROM <class> [WHERE <property> = '<value>']
        public ManagementObjectCollection Get()
        {
            Match m = Regex.Match(query, @"from\s+(\w+)(?:\s+where\s+(\w+)\s*=\s*'((?:[^'\\]|\\.)*)')?", RegexOptions.IgnoreCase);
            if (!m.Success) throw new ManagementException("Invalid query");
            List<ManagementObject> all = m.Groups[1].Value.Equals("Win32_Process", StringComparison.OrdinalIgnoreCase)
                ? Processes() : Described(m.Groups[1].Value);
            if (m.Groups[2].Success)
            {
                string value = Regex.Replace(m.Groups[3].Value, @"\\(.)", "$1");
                all = all.Where(o => o.Properties.ContainsKey(m.Groups[2].Value)
                    && string.Equals(Convert.ToString(o.Properties[m.Groups[2].Value]), value, StringComparison.OrdinalIgnoreCase)).ToList();
            }
            return new ManagementObjectCollection(all);
        }

        public void Dispose() { }

        static List<ManagementObject> Processes()
        {
            var list = new List<ManagementObject>();
            foreach (Process p in Process.GetProcesses())
            {
                var o = new ManagementObject();
                string name = p.ProcessName;
                o.Properties["Name"] = name.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) ? name : name + ".exe";
                // Each process carries only Name and ProcessId, so any other Win32_Process
                // property throws ManagementException here, where WMI would return it.
                o.Properties["ProcessId"] = (uint)p.Id;
                list.Add(o);
            }
            return list;
        }

        static List<ManagementObject> Described(string wmiClass)
        {
            var list = new List<ManagementObject>();
            string file = Environment.GetEnvironmentVariable("UPDATECENTER_MACHINE");
            if (string.IsNullOrEmpty(file) || !File.Exists(file)) return list;
            ManagementObject current = null;
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.StartsWith("["))
                {
                    current = null;
                    if (line.Trim('[', ']').Equals(wmiClass, StringComparison.OrdinalIgnoreCase))
                        list.Add(current = new ManagementObject());
                }
                else if (current != null && line.Contains("=") && !line.StartsWith(";"))
                {
                    int eq = line.IndexOf('=');
                    // Every described property is a string here, whereas WMI gives typed values
                    // such as numbers.
                    current.Properties[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
            }
            return list;
        }
    }
}
