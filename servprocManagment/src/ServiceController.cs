/*
 * Runs the start and stop sequences for the configured services, using the application settings
 * stored in the model. Starting reads the ports and feature flags into fields, then has
 * CheckAllPorts test them. When the ports check out, PortChecksOK calls StartServices, which
 * builds a ServicesStartManagerFour whose completion callback invokes the caller's success
 * handler. A port conflict instead throws an exception carrying a formatted message. Stopping
 * builds the same kind of manager with a stop-completion callback that invokes the same success
 * handler.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Windows;
using MAMPCore.Helpers;
using MAMPCore.Model;
using MAMPCore.Settings;
using MAMPCore.Utility;
using static MAMPCore.Utility.NetworkHelper;

namespace servprocManagment
{
    public class ServiceController
    {
        /// <summary>
        /// This is replaced by a new manager on each StartServices or StopServices call.
        /// </summary>
        private ServicesStartManagerFour serviceManager;

        private HandleRequest actionsOk;
        private HandleError actionsFailed;

        // NetworkHelper start
        protected HandleRequest portCheckOKHandler;
        protected HandleError portCheckFailedHandler;

        protected ServiceHelper.HandleRequest finishedrequest;
        // NetworkHelper end

        // port checking begin
        private int apacheport;
        private int mysqlport;
        private int sslport;
        private int smtpport;
        private bool IsSMTPEnabled;
        private bool ActivateNginx;
        private int NginxPort;
        private int NginxSSLport;
        // port checking end

        public ServiceController(HandleRequest actionsOk, HandleError actionsFailed)
        {
            // These wrap private methods so that the port checker and the service manager can call
            // back into this instance.
            this.portCheckOKHandler = new HandleRequest(this.PortChecksOK);
            this.portCheckFailedHandler = new HandleError(this.PortChecksFailed);
            this.finishedrequest = new ServiceHelper.HandleRequest(this.FinishedStart);

            this.actionsOk = actionsOk;
            this.actionsFailed = actionsFailed;
        }

        public void StartCheckingPortsAndStartServers()
        {
            // The handler is stored in a static field, so it is shared by all instances and the
            // most recent start call sets it.
            ServicesStartManagerFour.exceptionHandler = new ServiceHelper.HandleErrorRequest( this.FailedStartingService);

            Model data = new Model();
            var settings = from a in data.AppSettingsData select a;

            smtpport = 0;
            bool ActivateMemcached = false;
            int memcachePort = 11211;

            MAMPCore.Model.VirtualHostController controller;

            // If several settings rows exist, the last row's values win. With no rows, the ports
            // stay 0 and memcached stays off on port 11211.
            foreach (AppSettings item in settings)
            {
                this.apacheport = item.apacheport;
                this.mysqlport = item.mysqlport;
                this.IsSMTPEnabled = item.IsSMTPEnabled;
                this.sslport = item.sslport;

                // convert the strings
                int.TryParse(item.smtpport, out smtpport);

                // Caching
                ActivateMemcached = item.ActivateMemcached;
                memcachePort = item.memcachePort;

                // nginx
                ActivateNginx = item.ActivateNginx;
                NginxPort = item.NginxPort;
                NginxSSLport = item.NginxSSLport;
            }

            controller = new MAMPCore.Model.VirtualHostController();

             // The checker reports back only through portCheckOKHandler or portCheckFailedHandler,
             // which lead to StartServices or to the exception.
             CheckAllPorts checkPorts = new CheckAllPorts(controller, this.portCheckOKHandler, this.portCheckFailedHandler, this.apacheport, this.mysqlport, this.sslport, this.smtpport,
                 this.IsSMTPEnabled, ActivateMemcached, memcachePort, ActivateNginx, NginxPort, NginxSSLport);
            checkPorts.StartCheckingPorts();
        }

        /// <summary>
        /// catch exceptions
        /// </summary>
        /// <param name="e"></param>
        private void FailedStartingService(Exception e)
        {
            Debug.WriteLine("FailedStartingService: {0}", e.Message.ToString());
        }

        private void FinishedStart()
        {
            Debug.WriteLine("Started ok.");

            if (this.actionsOk != null)
                this.actionsOk();
        }

        private void PortChecksFailed(string app, int port)
        {
            System.Diagnostics.Debug.WriteLine("App {0} on port {1} already used.", app, port.ToString());

            string errorMsg = String.Format(servprocManagment.Properties.Resources.Main_AppPortUsed, app, port.ToString());
            // The message reuses the same resource that MainWindow shows, filled with the
            // application name and the port.
            throw new Exception(errorMsg);
        }

        private void PortChecksOK()
        {
            Debug.WriteLine("Ports checked ok.");
            this.StartServices();
        }

        public void StartServices()
        {
            Model data = new Model();
            var set = from a in data.AppSettingsData select (a);
            // First throws InvalidOperationException when the settings table has no rows.
            AppSettings item = set.First();

            SortableBindingList<Server> servers = new SortableBindingList<Server>();
            // Ten empty Server entries are supplied for the manager's server list.
            for (int i = 0; i < 10; i++)
            {
                servers.Add(new Server());
            }

            // check DNS enabled
            bool DNSEnabled = MAMPCore.Settings.Settings.IsDNSServiceNeeded();

            // finishedrequest makes FinishedStart run when the manager reports that it has
            // finished starting.
            serviceManager = new ServicesStartManagerFour(item, this.finishedrequest, DNSEnabled, null, false, servers, item.IsSMTPEnabled, item.ActivateApache, item.ActivateNginx, item.ActivateMySQL,
                item.ActivateDynDNS, item.ActivateMemcached, 0, null, null, null);
            serviceManager.StartServices();
        }

        public void StopServices()
        {
            Model data = new Model();
            var set = from a in data.AppSettingsData select (a);
            AppSettings item = set.First();

            SortableBindingList<Server> servers = new SortableBindingList<Server>();
            for (int i = 0; i < 10; i++)
            {
                servers.Add(new Server());
            }

            // check DNS enabled
            bool DNSEnabled = MAMPCore.Settings.Settings.IsDNSServiceNeeded();

            // FinishedStop is the completion callback here, so stopping reports success the same
            // way as starting.
            serviceManager = new ServicesStartManagerFour(item, this.FinishedStop, DNSEnabled, null, false, servers, item.IsSMTPEnabled, item.ActivateApache, item.ActivateNginx, item.ActivateMySQL,
                item.ActivateDynDNS, item.ActivateMemcached, 0, null, null, null);
            serviceManager.StopServices(null);
        }

        private void FinishedStop()
        {
            Debug.WriteLine("Stopped ok.");
            // Stop success reuses actionsOk. This only works because MainWindow builds a separate
            // controller whose actionsOk is StoppedOk.
            if (this.actionsOk != null)
                this.actionsOk();
        }
    }
}
