using System;
using System.Linq;
using Infrastructure.Services;

namespace Infrastructure.Helpers
{
    /// <summary>
    /// Helpers for the model's list of virtual hosts.
    /// </summary>
    public static class VirtualHostsHelper
    {
        /// <summary>
        /// The server name for a new host: "newhost" and the number of hosts plus one, counted
        /// on while a host already has that name ("newhost3" for two hosts).
        /// </summary>
        public static string GetForNewVirtualHostNameByHostsCount(IModel model)
        {
            int number = model.HostsCollection.Count + 1;
            string name = "newhost" + number;
            while (model.HostsCollection.Any(h => string.Equals(h.servername, name, StringComparison.OrdinalIgnoreCase)))
            {
                number++;
                name = "newhost" + number;
            }
            return name;
        }
    }
}
