using System;
using System.Diagnostics;
using System.ServiceProcess;
using System.Windows;

namespace servprocManagmentBRIDATIA.Utility
{
    /// <summary>
    /// Wraps a ServicesStartManager for the window. Callbacks run on the background thread that
    /// performs the stops, so receivers must marshal to their own thread.
    /// </summary>
    public class ServiceController
    {
        #region Member variables
        private ServicesStartManager serviceManager;
        protected NetworkHelper.HandleRequest portCheckOKHandler;
        protected NetworkHelper.HandleError portCheckFailedHandler;
        protected ServiceHelper.HandleRequest finishedrequest;

        private NetworkHelper.HandleRequest actionsOk;
        private NetworkHelper.HandleError actionsFailed;

        private int apacheport;
        private int mysqlport;
        private int sslport;
        private int smtpport;

        #endregion Member variables

        #region Ctor
        /// <summary>
        /// actionsOk may be null; both finish methods check it before calling.
        /// </summary>
        public ServiceController(NetworkHelper.HandleRequest actionsOk, NetworkHelper.HandleError actionsFailed)
        {
            this.actionsOk = actionsOk;
            this.actionsFailed = actionsFailed;
        }
        #endregion Ctor

        /// <summary>
        /// Was no successful, one of the services could
        /// not be started or hits an error; the window is told.
        /// </summary>
        /// <param name="e">The error that occurred.</param>
        private void FailedStartingService(Exception e)
        {
            Debug.WriteLine("FailedStartingService: {0}", e.Message.ToString());
            if (actionsFailed != null)
                this.actionsFailed(e.Message, 0);
        }

        /// <summary>
        /// When start is done, communicate with mainwindow
        /// </summary>
        private void FinishedStart()
        {
            Debug.WriteLine("Started ok.");
            if(actionsOk !=null)
                this.actionsOk();
        }

        #region Stop methods
        /// <summary>
        /// Sets up a ServicesManager to handle StopServices
        /// and to notify when finished.
        /// </summary>
        public void StopServices()
        {
            var startdyndns = true;
            // The manager reports back through FinishedStop once the last service in the chain has
            // been handled; a stop that fails ends the chain and goes to FailedStartingService.
            ServiceHelper.exceptionStopHandler = new ServiceHelper.HandleErrorRequest(this.FailedStartingService);
            serviceManager = new ServicesStartManager(this.FinishedStop, startdyndns);
            // Null means no extra callback; this returns at once because the stopping runs on its
            // own thread.
            serviceManager.StopServices(null);
        }

        /// <summary>
        /// Inlcudes notification of host that services were
        /// stopped.
        /// </summary>
        private void FinishedStop()
        {
            Debug.WriteLine("Stopped ok.");
            if(actionsOk!=null)
                this.actionsOk();
        }
        #endregion Stop methods
    }
}
