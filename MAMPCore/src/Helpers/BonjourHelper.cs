using System.Net;
using System.Text.RegularExpressions;

namespace MAMPCore.Helpers
{
    /// <summary>
    /// The machine's name on the local network (Bonjour/zeroconf).
    /// </summary>
    public static class BonjourHelper
    {
        /// <summary>
        /// The machine's host name without its domain, as a DNS label (what is no letter, digit
        /// or '-' becomes '-'), the name under which it answers as name.local.
        /// </summary>
        public static string GetDnsName()
        {
            string name = Dns.GetHostName().Split('.')[0];
            return Regex.Replace(name, "[^A-Za-z0-9-]", "-");
        }
    }
}
