using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace MAMPCore.Model
{
    /// <summary>
    /// The hosts of the settings database, with their server aliases, as they stand when the
    /// controller is made.
    /// </summary>
    public class VirtualHostController
    {
        public VirtualHostController()
        {
            using (var model = new Model())
            {
                virtualHosts = model.VirtualHostsData.Include(h => h.VirtualHostServerAliases).OrderBy(h => h.id).ToList();
            }
        }

        public List<VirtualHosts> virtualHosts { get; private set; }

        /// <summary>
        /// The document root of localhost (the host with id 1) among the hosts; null when it is
        /// not among them.
        /// </summary>
        public static string GetLocalHostDocumentRoot(IEnumerable<VirtualHosts> hosts)
        {
            VirtualHosts localHost = hosts == null ? null : hosts.FirstOrDefault(h => h.id == 1);
            return localHost == null ? null : localHost.documentroot;
        }
    }
}
