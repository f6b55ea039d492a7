using System;
using System.Threading;
using MAMPCore.Helpers;
using MAMPCore.Interfaces;
using MAMPCore.Model;

namespace MAMPCore.Utility
{
    /// <summary>
    /// Starts and stops the stack's Windows services, each on a thread of its own, and keeps the
    /// servers list (Apache, Nginx, MySQL, DynDNS, SMTP, Memcached) up to date.
    /// Start order: Apache, Nginx, MySQL, DNS, SMTP, Memcached, each only when switched on (DNS
    /// when DynDNS is on and a host needs it); the first service that fails ends the start and
    /// goes to exceptionHandler. Stop order: Apache, Nginx, MySQL, MAMPPRO, DNS, SMTP, Memcached,
    /// every one that runs; the first that fails ends the stop.
    /// </summary>
    public class ServicesStartManagerFour
    {
        /// <summary>
        /// Receives the failure that ends a start or a stop.
        /// </summary>
        public static ServiceHelper.HandleErrorRequest exceptionHandler;

        private ServiceHelper.HandleRequest finishedrequest;
        private bool isDNSneeded;
        private SortableBindingList<Server> servers;
        private bool IsSMTPEnabled;
        private bool ActivateApache;
        private bool ActivateNginx;
        private bool ActivateMySQL;
        private bool ActivateDynDNS;
        private bool ActivateMemcached;
        private int ServiceProcessType;

        /// <summary>
        /// finishedrequest runs when all is started or stopped. In process mode (ServiceProcessType
        /// 1) Apache, Nginx and MySQL run as processes, which the main app starts from the web
        /// servers and MySQL data folder it holds; their services are then not started here. The
        /// settings and the folder-rights handler are the main app's as well.
        /// </summary>
        public ServicesStartManagerFour(AppSettings appSettings, ServiceHelper.HandleRequest finishedrequest, bool isDNSneeded,
            ServiceHelper.HandleRequestWithBoolAndDelegateAsArgumentAndBool changeFoldersHandler, bool changeFolderFileRights, SortableBindingList<Server> servers,
            bool IsSMTPEnabled, bool ActivateApache, bool ActivateNginx, bool ActivateMySQL, bool ActivateDynDNS, bool ActivateMemcached,
            int ServiceProcessType, IWebServer webprocserverApache, string mysqlcommandData, IWebServer webprocserverNginx)
        {
            this.finishedrequest = finishedrequest;
            this.isDNSneeded = isDNSneeded;
            this.servers = servers;
            this.IsSMTPEnabled = IsSMTPEnabled;
            this.ActivateApache = ActivateApache;
            this.ActivateNginx = ActivateNginx;
            this.ActivateMySQL = ActivateMySQL;
            this.ActivateDynDNS = ActivateDynDNS;
            this.ActivateMemcached = ActivateMemcached;
            this.ServiceProcessType = ServiceProcessType;
        }

        public void StartServices()
        {
            Thread thread = new Thread(() =>
            {
                try
                {
                    bool asServices = ServiceProcessType == 0;
                    StartService(Constants.apacheservicename, 0, asServices && ActivateApache);
                    StartService(Constants.servicenamenginx, 1, asServices && ActivateNginx);
                    StartService(Constants.mysqlservicename, 2, asServices && ActivateMySQL);
                    StartService(Constants.serviceNameMampDNS, 3, ActivateDynDNS && isDNSneeded);
                    StartService(Constants.servicenameemailrelay, 4, IsSMTPEnabled);
                    StartService(Constants.serviceNameMemcached, 5, ActivateMemcached);
                }
                catch (Exception e)
                {
                    SimpleLogger.Add2LogDirectly(e.Message);
                    if (exceptionHandler != null)
                        exceptionHandler(e);
                    return;
                }
                if (finishedrequest != null)
                    finishedrequest();
            });
            thread.Start();
        }

        /// <summary>
        /// request, when given, learns whether all services stopped.
        /// </summary>
        public void StopServices(ServiceHelper.HandleRequestWithBool request)
        {
            Thread thread = new Thread(() =>
            {
                bool stopped = StopService(Constants.apacheservicename, 0)
                    && StopService(Constants.servicenamenginx, 1)
                    && StopService(Constants.mysqlservicename, 2)
                    && StopService(Constants.servicenamemamppro, -1)
                    && StopService(Constants.serviceNameMampDNS, 3)
                    && StopService(Constants.servicenameemailrelay, 4)
                    && StopService(Constants.serviceNameMemcached, 5);
                if (stopped && finishedrequest != null)
                    finishedrequest();
                if (request != null)
                    request(stopped);
            });
            thread.Start();
        }

        /// <summary>
        /// A service that is neither running nor stopped (pending, paused) cannot be started and
        /// fails like one that does not start.
        /// </summary>
        private void StartService(string serviceName, int server, bool needed)
        {
            if (!needed)
                return;
            if (!ServiceHelper.IsServiceActive(serviceName) && !ServiceHelper.ServiceRun(serviceName, null))
                throw new Exception("ServiceStartFailed:<" + serviceName + ">");
            SetServerState(server, 2);
        }

        private bool StopService(string serviceName, int server)
        {
            if (ServiceHelper.IsServiceActive(serviceName) && !ServiceHelper.ServiceStop(serviceName, null, exceptionHandler))
                return false;
            SetServerState(server, 0);
            return true;
        }

        private void SetServerState(int server, int state)
        {
            if (servers != null && server >= 0 && server < servers.Count)
                servers[server].serverstate = state;
        }
    }
}
