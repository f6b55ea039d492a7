using System;
using System.Threading;

namespace MAMPCore.Utility
{
    /// <summary>
    /// Starts the stack's services one after the other, as servprocManagmentBRIDATIA's copy stops them: each step
    /// starts its service and hands on to the next once it runs.
    /// </summary>
    public class ServicesStartManager
    {
        #region Member Variables
        private bool StartDynDNS;
        private ServiceHelper.HandleRequest request;
        public ServiceHelper.HandleRequest finishedrequest;
        /// <summary>
        /// Receives the failure that halts a start chain; static, so the last assignment wins.
        /// </summary>
        public static ServiceHelper.HandleErrorRequest exceptionHandler;
        #endregion Member Variables

        #region Ctor
        public ServicesStartManager(ServiceHelper.HandleRequest finishedrequest, bool StartDynDNS)
        {
            this.finishedrequest = finishedrequest;
            this.StartDynDNS = StartDynDNS;
        }
        #endregion Ctor

        /// <summary>
        /// Starts Apache, MySQL, the MAMPPRO service and, when StartDynDNS is set, the DNS service,
        /// on a new thread, so the caller returns at once. A service that already runs is passed
        /// over; one that fails to start halts the chain and goes to exceptionHandler, and
        /// finishedrequest runs only when the whole chain has run.
        /// </summary>
        public void StartServices()
        {
            Thread thread = new Thread(() =>
            {
                try
                {
                    StartApache();
                }
                catch (Exception e)
                {
                    if (exceptionHandler != null)
                        exceptionHandler(e);
                }
            });
            thread.Start();
        }

        /// <summary>
        /// Start Apache Server.
        /// </summary>
        private void StartApache()
        {
            this.request = new ServiceHelper.HandleRequest(this.StartMySQL);
            StartService(Constants.apacheservicename);
        }

        /// <summary>
        /// Start MySQL Service.
        /// </summary>
        private void StartMySQL()
        {
            this.request = new ServiceHelper.HandleRequest(this.StartMAMPPROService);
            StartService(Constants.mysqlservicename);
        }

        /// <summary>
        /// Start MAMPPRO Service.
        /// </summary>
        private void StartMAMPPROService()
        {
            this.request = new ServiceHelper.HandleRequest(this.StartMAMPDNSService);
            StartService(Constants.servicenamemamppro);
        }

        /// <summary>
        /// Start MAMPDNS Service, only when asked for.
        /// </summary>
        private void StartMAMPDNSService()
        {
            this.request = new ServiceHelper.HandleRequest(this.FinishStart);
            if (StartDynDNS)
            {
                StartService(Constants.serviceNameMampDNS);
            }
            else
            {
                request();
            }
        }

        /// <summary>
        /// Stops every service of the stack that runs (Apache, Nginx, MySQL, the MAMPPRO service,
        /// DNS, the mail relay, Memcached), one after the other on the calling thread, and returns
        /// when they have stopped. A service that fails to stop goes to
        /// ServiceHelper.exceptionStopHandler and the others are still stopped.
        /// </summary>
        public static void StopAllServicesBlockUI()
        {
            string[] services =
            {
                Constants.apacheservicename, Constants.servicenamenginx, Constants.mysqlservicename,
                Constants.servicenamemamppro, Constants.serviceNameMampDNS, Constants.servicenameemailrelay,
                Constants.serviceNameMemcached
            };
            foreach (string service in services)
            {
                if (ServiceHelper.IsServiceActive(service))
                {
                    ServiceHelper.ServiceStop(service, null);
                }
            }
        }

        private void FinishStart()
        {
            if (finishedrequest != null)
                finishedrequest();
        }

        /// <summary>
        /// Starts the service and runs the next step once it runs; a running one goes straight
        /// to the next step. ServiceRun throws when the service is missing or does not start.
        /// </summary>
        private void StartService(string serviceName)
        {
            if (ServiceHelper.IsServiceActive(serviceName))
            {
                request();
            }
            else
            {
                ServiceHelper.ServiceRun(serviceName, request);
            }
        }
    }
}
