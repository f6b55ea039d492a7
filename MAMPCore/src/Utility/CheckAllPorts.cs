using System;
using System.Collections.Generic;
using MAMPCore.Model;

namespace MAMPCore.Utility
{
    /// <summary>
    /// Checks, before a start, that no other program holds a port the stack needs: Apache's
    /// ports and MySQL's always, SMTP's, Memcached's and Nginx's when they are enabled, and the
    /// own ports of the hosts. The first busy port goes to the error handler, which ends the
    /// check; when all are free the OK handler runs. Both run on the caller's thread.
    /// </summary>
    public class CheckAllPorts
    {
        private VirtualHostController controller;
        private NetworkHelper.HandleRequest portCheckOKHandler;
        private NetworkHelper.HandleError portCheckFailedHandler;
        private List<Tuple<string, int>> ports = new List<Tuple<string, int>>();
        private bool ActivateNginx;

        public CheckAllPorts(VirtualHostController controller, NetworkHelper.HandleRequest portCheckOKHandler, NetworkHelper.HandleError portCheckFailedHandler,
            int apacheport, int mysqlport, int sslport, int smtpport, bool IsSMTPEnabled, bool ActivateMemcached, int memcachePort, bool ActivateNginx, int NginxPort, int NginxSSLport)
        {
            this.controller = controller;
            this.portCheckOKHandler = portCheckOKHandler;
            this.portCheckFailedHandler = portCheckFailedHandler;
            this.ActivateNginx = ActivateNginx;

            ports.Add(Tuple.Create(Constants.apache_app, apacheport));
            ports.Add(Tuple.Create(Constants.apache_app, sslport));
            ports.Add(Tuple.Create(Constants.mysql_app, mysqlport));
            if (IsSMTPEnabled)
            {
                ports.Add(Tuple.Create(Constants.APP_SMTP, smtpport));
            }
            if (ActivateMemcached)
            {
                ports.Add(Tuple.Create(Constants.MemcachedExecutable, memcachePort));
            }
            if (ActivateNginx)
            {
                ports.Add(Tuple.Create(Constants.nginx_app, NginxPort));
                ports.Add(Tuple.Create(Constants.nginx_app, NginxSSLport));
            }
        }

        /// <summary>
        /// A host's own port (hostip) belongs to its web server; hosts of Nginx count only while
        /// Nginx is enabled.
        /// </summary>
        public void StartCheckingPorts()
        {
            List<Tuple<string, int>> all = new List<Tuple<string, int>>(ports);
            if (controller != null && controller.virtualHosts != null)
            {
                foreach (VirtualHosts host in controller.virtualHosts)
                {
                    int hostport;
                    if ((!host.nginxserver || ActivateNginx) && NetworkHelper.GetPortNumberFromText(host.hostip, out hostport))
                    {
                        all.Add(Tuple.Create(host.nginxserver ? Constants.nginx_app : Constants.apache_app, hostport));
                    }
                }
            }

            foreach (Tuple<string, int> port in all)
            {
                if (!NetworkHelper.IsPortAvailable(port.Item2))
                {
                    if (portCheckFailedHandler != null)
                        portCheckFailedHandler(port.Item1, port.Item2);
                    return;
                }
            }
            if (portCheckOKHandler != null)
                portCheckOKHandler();
        }
    }
}
