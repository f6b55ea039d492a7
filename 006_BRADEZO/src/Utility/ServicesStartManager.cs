using System;
using System.Threading;

namespace MAMPCore.Utility
{
    /// <summary>
    /// Starts the stack's services one after the other, as 018's copy stops them: each step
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
