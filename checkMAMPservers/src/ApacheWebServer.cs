/*
 * Apache's start and stop steps in a chain of server entities. StartProcesses launches the Apache
 * executable under the stack's base path when no process with the Apache name is active, and
 * StopProcesses kills every process with that name together with its children. Both hand on to the
 * entity set through SetNextProgramEntity, after success and after a logged exception alike, so
 * one failing step does not halt the chain.
 */
using System;
using System.Collections.Generic;

namespace checkMAMPservers
{
    /// <summary>
    /// Apache as the stack's web server: its httpd is found through the pid file it writes.
    /// </summary>
    public class ApacheWebServer : BaseWebServer, IWebServer
    {
        /// <summary>
        /// Stored only so GetPort can return it; the start command does not receive it.
        /// </summary>
        int port;
        /// <summary>
        /// The next entity's handler; while it is null, StartNextOperation does nothing and the
        /// chain ends here.
        /// </summary>
        ServiceHelper.HandleRequest request;

        public ApacheWebServer(int port)
        {
            this.port = port;
        }

        public int GetPort()
        {
            return port;
        }

        public string GetName()
        {
            return Constants.apache_app;
        }

        public bool IsRunning()
        {
            return ProccessHelper.IsProcessActiveByName(Constants.PROC_APACHE);
        }

        public void StartProcesses()
        {
            // When Apache is already running, StartProcesses returns without calling the next
            // entity.
            if (!IsRunning())
            {
                try
                {
                    ProcessStartHelper.DoShellExecuteCommandProcessIDBlockUI(Settings.GetBaseMampPath(), Constants.ApacheExePath, "", null);
                    OperationSuccess();
                }
                catch (Exception ex)
                {
                    OperationException(ex);
                }
            }
        }

        public void StopProcesses()
        {
            try
            {
                // An empty list still ends in OperationSuccess, so stopping an Apache that is not
                // running moves straight on.
                ICollection<int> apachePID = ProccessHelper.GetProccessIDsByName(Constants.PROC_APACHE);
                foreach (int pid in apachePID)
                {
                    ProccessHelper.KillProcessAndChildren(pid);
                }
                OperationSuccess();
            }
            catch (Exception ex)
            {
                OperationException(ex);
            }
        }

        public void OperationSuccess()
        {
            StartNextOperation();
        }

        public void OperationFailed()
        {
        }

        /// <summary>
        /// A start or stop that threw is logged, and the next entity still runs.
        /// </summary>
        public void OperationException(Exception exc)
        {
            SimpleLogger.Add2LogDirectly("Apache operation failed: " + exc.Message);
            StartNextOperation();
        }

        public void SetNextProgramEntity(ServiceHelper.HandleRequest request)
        {
            this.request = request;
        }

        public void StartNextOperation()
        {
            if (request != null) request();
        }
    }
}
