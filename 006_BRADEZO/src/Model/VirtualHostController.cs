using System.Collections.Generic;
using System.Linq;

namespace MAMPCore.Model
{
    /// <summary>
    /// The hosts of the settings database as they stand when the controller is made.
    /// </summary>
    public class VirtualHostController
    {
        public VirtualHostController()
        {
            using (var model = new Model())
            {
                virtualHosts = model.VirtualHostsData.OrderBy(h => h.id).ToList();
            }
        }

        public List<VirtualHosts> virtualHosts { get; private set; }
    }
}
