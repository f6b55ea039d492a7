using System.Threading;
using servprocManagmentBRIDATIA.Properties;
using servprocManagmentMAMP;

namespace servprocManagmentBRIDATIA
{
    /// <summary>
    /// Inform you of services being setup and/or
    /// started and stopped. Also may inform you that
    /// a port was in use and a service could not start.
    /// Notifies you if a service has started and what
    /// port to connect to.
    /// </summary>
    public class ServicesStartManager
    {
        #region Member Variables
        private bool StartDynDNS;
        private ServiceHelper.HandleRequest request;
        public ServiceHelper.HandleRequest finishedrequest;
        public static ServiceHelper.HandleErrorRequest exceptionHandler;
        #endregion Member Variables

        #region Ctor
        private string bridatiaPath;

        public ServicesStartManager()
        {

        }

        public ServicesStartManager(ServiceHelper.HandleRequest finishedrequest, bool StartDynDNS)
        {
            this.finishedrequest = finishedrequest;
            this.StartDynDNS = StartDynDNS;
        }
        #endregion Ctor
        
        /// <summary>
        /// Stop all servers to initiate a new server path for reference of BRIDATIAPro
        /// or Startup of BRIDATIAPro.
        /// </summary>
        public void StopServices(ServiceHelper.HandleRequestWithBool request)
        {
            // The chain runs on a new thread, so the caller returns at once; each step runs inside
            // the callback of the previous stop.
            Thread thread = new Thread(() =>
            {
                // Order is web server, database, control service, DNS, mail relay; each step
                // stores the next one before stopping its own service.
                StopApache();
                if (request != null)
                {
                    // The chain is synchronous, so this runs after the last step has finished or
                    // the chain has halted.
                    request(true);
                }
            });
            thread.Start();
        }

        /// <summary>
        /// Stop Apache Server.
        /// </summary>
        private void StopApache()
        {
            // The next step is set before the check, so it runs whether this service was running
            // or not.
            this.request = new ServiceHelper.HandleRequest(this.StopMySQL);
            if (ServiceHelper.IsServiceActive(Constants.apacheservicename))
            {
                // If the stop throws (reported through ServiceHelper.exceptionStopHandler), or the
                // service stopped between the check and this call, ServiceStop does not invoke
                // request; later services are then left as they are and finishedrequest is not
                // reached.
                ServiceHelper.ServiceStop(Constants.apacheservicename, request);
            }
            else
            {
                request();
            }
        }

        /// <summary>
        /// Stop MySQL Service.
        /// </summary>
        private void StopMySQL()
        {
            this.request = new ServiceHelper.HandleRequest(this.StopMAMPPROService);
            if (ServiceHelper.IsServiceActive(Constants.mysqlservicename))
            {
                ServiceHelper.ServiceStop(Constants.mysqlservicename, request);
            }
            else
            {
                request();
            }
        }

        /// <summary>
        /// Stop MAMPPRO Server.
        /// </summary>
        private void StopMAMPPROService()
        {
            this.request = new ServiceHelper.HandleRequest(this.StopMAMPDNSService);

            if (ServiceHelper.IsServiceActive(Constants.servicenamemamppro))
            {
                ServiceHelper.ServiceStop(Constants.servicenamemamppro, request);
            }
            else
            {
                request();
            }
        }

        /// <summary>
        /// Stop MAMPDNS Service.
        /// </summary>
        private void StopMAMPDNSService()
        {
            this.request = new ServiceHelper.HandleRequest(this.StopSMTPServer);

            if (ServiceHelper.IsServiceActive(Constants.serviceNameMampDNS))
            {
                ServiceHelper.ServiceStop(Constants.serviceNameMampDNS, request);
            }
            else
            {
                request();
            }
        }

        /// <summary>
        /// Stop SMTP Server.
        /// </summary>
        private void StopSMTPServer()
        {
            if (ServiceHelper.IsServiceActive(Constants.servicenameemailrelay))
            {
                // The last step passes no callback; finishedrequest below runs whether or not this
                // stop succeeded.
                ServiceHelper.ServiceStop(Constants.servicenameemailrelay, null);
            }

            // finishedrequest is null when the parameterless constructor was used.
            if (finishedrequest != null)
                finishedrequest();
        }

        #region Simple method of Stopping
        /// <summary>
        /// Stop MAMPDNS Service without checking or
        /// stopping any other service.
        /// </summary>
        public static void StopMAMPDNSServiceSimple(ServiceHelper.HandleRequest request)
        {
            if (ServiceHelper.IsServiceActive(Constants.serviceNameMampDNS))
            {
                // The stop runs on its own thread and invokes request there, while the not-running
                // path invokes request on the caller's thread.
                Thread thread = new Thread(() => ServiceHelper.ServiceStop(Constants.serviceNameMampDNS, request));
                thread.Start();
            }
            else
            {
                // request must not be null here; ServiceStop checks for null, this path does not.
                request();
            }
        }

        /// <summary>
        /// Stop all BRIDATIA Servers. In order
        /// for Startservers to be recycled.
        /// </summary>
        public static void StopAllServicesBlockUI()
        {
            // Stops each service in the same order on the calling thread; each stop waits without
            // a timeout, so a UI caller stays blocked until all are done. A failure in one does
            // not prevent the next.
            if (ServiceHelper.IsServiceActive(Constants.apacheservicename))
            {
                ServiceHelper.ServiceStop(Constants.apacheservicename, null);
            }

            if (ServiceHelper.IsServiceActive(Constants.mysqlservicename))
            {
                ServiceHelper.ServiceStop(Constants.mysqlservicename, null);
            }

            if (ServiceHelper.IsServiceActive(Constants.servicenamemamppro))
            {
                ServiceHelper.ServiceStop(Constants.servicenamemamppro, null);
            }

            if (ServiceHelper.IsServiceActive(Constants.serviceNameMampDNS))
            {
                ServiceHelper.ServiceStop(Constants.serviceNameMampDNS, null);
            }

            if (ServiceHelper.IsServiceActive(Constants.servicenameemailrelay))
            {
                ServiceHelper.ServiceStop(Constants.servicenameemailrelay, null);
            }
        }
        #endregion Simple method of Stopping
    }
}
