using System.ComponentModel.DataAnnotations;

namespace MAMPCore.Model
{
    /// <summary>
    /// A web app installed into a host from the extras repository (table PackageInstalled).
    /// </summary>
    public class PackageInstalled
    {
        [Key]
        public long id { get; set; }

        /// <summary>
        /// The id of the host (VirtualHosts.id).
        /// </summary>
        public long virtualhostid { get; set; }

        public string packagename { get; set; }

        public string version { get; set; }

        public string description { get; set; }

        public string sitename { get; set; }

        public string sitepath { get; set; }

        public string sitepathadmin { get; set; }

        public string startpage { get; set; }

        public string dbname { get; set; }

        public string tablePrefix_A { get; set; }

        /// <summary>
        /// The files and folders the uninstall removes, as one string.
        /// </summary>
        public string unistallPaths { get; set; }

        public bool active { get; set; }

        public bool enabled { get; set; }

        public string logourl { get; set; }

        public string logoImage { get; set; }

        public string manifestUrlString { get; set; }

        public string adminUrlString { get; set; }

        public string openInBrowserUrlString { get; set; }

        public string apiVersion_A { get; set; }

        public bool multi_A { get; set; }

        public int requiredPort { get; set; }

        public bool SSLRequired { get; set; }
    }
}
