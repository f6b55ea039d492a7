// Stand-in for WMI's Win32_Process class: its rows read from Linux's /proc.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace System.Management
{
    /// <summary>
    /// One live process, its Win32_Process properties read from /proc/PID on demand:
    /// ParentProcessId from stat, CommandLine from cmdline, ExecutablePath from the exe link,
    /// Name from the exe's file name (comm when the link cannot be read, as for another user's
    /// process). A property WMI cannot read is null.
    /// </summary>
    internal sealed class Win32Process
    {
        public const string ClassName = "Win32_Process";

        /// <summary>The properties this class has, with their WMI names.</summary>
        public static readonly string[] PropertyNames =
        {
            "Caption", "CommandLine", "ExecutablePath", "Handle", "Name", "ParentProcessId", "ProcessId",
        };

        private readonly uint processId;
        private readonly string folder;

        private Win32Process(uint processId)
        {
            this.processId = processId;
            folder = "/proc/" + processId.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>Every process now running.</summary>
        public static IEnumerable<Win32Process> All()
        {
            foreach (string entry in Directory.GetDirectories("/proc"))
            {
                uint id;
                if (uint.TryParse(Path.GetFileName(entry), NumberStyles.None, CultureInfo.InvariantCulture, out id))
                    yield return new Win32Process(id);
            }
        }

        /// <summary>The process with this id, if it runs.</summary>
        public static IEnumerable<Win32Process> WithId(uint id)
        {
            var process = new Win32Process(id);
            if (Directory.Exists(process.folder))
                yield return process;
        }

        public static string CanonicalName(string property)
        {
            foreach (string name in PropertyNames)
            {
                if (string.Equals(name, property, StringComparison.OrdinalIgnoreCase))
                    return name;
            }
            return null;
        }

        /// <summary>
        /// The value of a property named by CanonicalName. Throws IOException (or a subclass) when
        /// the process has gone.
        /// </summary>
        public object Get(string property)
        {
            switch (property)
            {
                case "ProcessId":
                    return processId;
                case "Handle":
                    return processId.ToString(CultureInfo.InvariantCulture);
                case "ParentProcessId":
                    return ReadParentId();
                case "CommandLine":
                    return ReadCommandLine();
                case "ExecutablePath":
                    return ReadLink(folder + "/exe");
                case "Name":
                case "Caption":
                    return ReadName();
                default:
                    throw new ManagementException("Not found");
            }
        }

        /// <summary>
        /// True for a process that has ended but is not yet reaped (a zombie): Windows lists no
        /// such process, so it is no row.
        /// </summary>
        public bool HasExited()
        {
            string state = ReadStatFields()[0];
            return state == "Z" || state == "X";
        }

        private uint ReadParentId()
        {
            return uint.Parse(ReadStatFields()[1], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The fields of /proc/PID/stat after "pid (comm)": state, ppid, ... comm may hold spaces
        /// and parentheses, so the fields are counted from the last ')'.
        /// </summary>
        private string[] ReadStatFields()
        {
            string stat = File.ReadAllText(folder + "/stat");
            return stat.Substring(stat.LastIndexOf(')') + 1)
                .Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private string ReadCommandLine()
        {
            byte[] raw = File.ReadAllBytes(folder + "/cmdline");
            if (raw.Length == 0)
                return null;
            string[] args = Encoding.UTF8.GetString(raw).TrimEnd('\0').Split('\0');
            var line = new StringBuilder();
            foreach (string arg in args)
            {
                if (line.Length > 0)
                    line.Append(' ');
                // Quoted as a Windows command line would be, so arguments with spaces stay whole.
                if (arg.Length == 0 || arg.IndexOfAny(new[] { ' ', '\t', '"' }) >= 0)
                    line.Append('"').Append(arg.Replace("\"", "\\\"")).Append('"');
                else
                    line.Append(arg);
            }
            return line.ToString();
        }

        private string ReadName()
        {
            string executable = ReadLink(folder + "/exe");
            if (!string.IsNullOrEmpty(executable))
                return Path.GetFileName(executable);
            return File.ReadAllText(folder + "/comm").TrimEnd('\n');
        }

        [DllImport("libc", EntryPoint = "readlink", SetLastError = true)]
        private static extern IntPtr NativeReadLink(string path, byte[] buffer, IntPtr size);

        /// <summary>The link's target, or null when it cannot be read (no rights, kernel thread).</summary>
        private string ReadLink(string link)
        {
            byte[] buffer = new byte[4096];
            long length = NativeReadLink(link, buffer, new IntPtr(buffer.Length)).ToInt64();
            if (length < 0)
            {
                if (!Directory.Exists(folder))
                    throw new DirectoryNotFoundException(folder);
                return null;
            }
            return Encoding.UTF8.GetString(buffer, 0, (int)length);
        }
    }
}
