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
    }
}
