using System.Collections.Generic;
using System.Linq;
using Infrastructure.Services;

namespace Infrastructure.Utility
{
    /// <summary>
    /// The model's side of FindFreePorts: which of the ports the settings give the servers are
    /// held by other programs, with a free port for each (the core's
    /// MAMPCore.Utility.NetworkHelper.CheckAndProvideNewPorts), and setting those on the model.
    /// </summary>
    public static class ModelNetworkHelper
    {
        /// <summary>
        /// The busy ports among those a start checks (Apache's and MySQL's, SMTP's, Memcached's and
        /// Nginx's when enabled), each with its kind and the free port offered.
        /// </summary>
        public static List<PortsUsed> CheckAndProvideNewPorts(IModel data)
        {
            var ports = new List<PortsUsed>
            {
                new PortsUsed { typeApp = GetNameBasedOnAppType.Apache, port = data.apacheport },
                new PortsUsed { typeApp = GetNameBasedOnAppType.ApacheSSL, port = data.sslport },
                new PortsUsed { typeApp = GetNameBasedOnAppType.MySQL, port = data.mysqlport },
            };
            if (data.IsSMTPEnabled)
                ports.Add(new PortsUsed { typeApp = GetNameBasedOnAppType.SMTP, port = data.smtpRelayPort });
            if (data.ActivateMemcached)
                ports.Add(new PortsUsed { typeApp = GetNameBasedOnAppType.Memcached, port = data.memcachePort });
            if (data.ActivateNginx)
            {
                ports.Add(new PortsUsed { typeApp = GetNameBasedOnAppType.Nginx, port = data.NginxPort });
                ports.Add(new PortsUsed { typeApp = GetNameBasedOnAppType.NginxSSL, port = data.NginxSSLport });
            }
            Dictionary<int, int> newPorts = MAMPCore.Utility.NetworkHelper.CheckAndProvideNewPorts(ports.Select(p => p.port).ToList());
            List<PortsUsed> used = ports.Where(p => newPorts.ContainsKey(p.port)).ToList();
            used.ForEach(p => p.portNew = newPorts[p.port]);
            return used;
        }

        /// <summary>
        /// Gives each server of the list its new port in the model (saved with the settings).
        /// </summary>
        public static void SetAllNewPorts(List<PortsUsed> usedports, IModel data)
        {
            foreach (PortsUsed used in usedports)
            {
                switch (used.typeApp)
                {
                    case GetNameBasedOnAppType.Apache: data.apacheport = used.portNew; break;
                    case GetNameBasedOnAppType.ApacheSSL: data.sslport = used.portNew; break;
                    case GetNameBasedOnAppType.MySQL: data.mysqlport = used.portNew; break;
                    case GetNameBasedOnAppType.Nginx: data.NginxPort = used.portNew; break;
                    case GetNameBasedOnAppType.NginxSSL: data.NginxSSLport = used.portNew; break;
                    case GetNameBasedOnAppType.SMTP: data.smtpRelayPort = used.portNew; break;
                    case GetNameBasedOnAppType.Memcached: data.memcachePort = used.portNew; break;
                }
            }
        }
    }
}
