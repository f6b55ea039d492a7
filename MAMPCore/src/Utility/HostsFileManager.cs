using System;
using System.Text.RegularExpressions;

namespace MAMPCore.Utility
{
    /// <summary>
    /// The system's hosts file: where it lies, and which names may stand in it.
    /// </summary>
    public class HostsFileManager
    {
        /// <summary>
        /// One label of a name: letters, digits and hyphens, 1 to 63 of them, neither starting nor
        /// ending with a hyphen.
        /// </summary>
        private static readonly Regex Label = new Regex("^[A-Za-z0-9]([A-Za-z0-9-]{0,61}[A-Za-z0-9])?$");

        /// <summary>
        /// ...\System32\Drivers\etc\hosts (Constants.hostsfilelocation under the system folder).
        /// </summary>
        public string GetPathToHostsFile()
        {
            return FileManager.LocalPath(Environment.SystemDirectory.TrimEnd('\\', '/') + Constants.hostsfilelocation);
        }

        /// <summary>
        /// True for a host or domain name ("localhost", "my-site.test"): dot-separated labels,
        /// at most 253 characters, no empty label (so no leading, trailing or double dot).
        /// </summary>
        public static bool IsValidDomainName(string name)
        {
            if (string.IsNullOrEmpty(name) || name.Length > 253)
            {
                return false;
            }
            foreach (string label in name.Split('.'))
            {
                if (!Label.IsMatch(label))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
