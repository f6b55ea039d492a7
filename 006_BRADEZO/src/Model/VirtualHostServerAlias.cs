using System.ComponentModel.DataAnnotations;

namespace MAMPCore.Model
{
    /// <summary>
    /// Another name under which a host answers (table VirtualHostServerAlias).
    /// </summary>
    public class VirtualHostServerAlias
    {
        [Key]
        public long id { get; set; }

        /// <summary>
        /// The id of the host (VirtualHosts.id).
        /// </summary>
        public long hostid { get; set; }

        public string serveralias { get; set; }

        /// <summary>
        /// Whether the alias goes into the hosts file.
        /// </summary>
        public bool localnameresolution { get; set; }

        /// <summary>
        /// The id of the dynamic DNS provider (DNSProviders.id), 0 for none.
        /// </summary>
        public int dnsprovider { get; set; }

        public string GUID { get; set; }
    }
}
