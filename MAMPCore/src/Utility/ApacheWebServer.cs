using System;
using MAMPCore.Interfaces;

namespace MAMPCore.Utility
{
    /// <summary>
    /// Apache run as a process of the install (process mode) on the configuration of
    /// conf\apache\httpd.conf; its httpd is found through the pid file that configuration names.
    /// </summary>
    public class ApacheWebServer : BaseWebServer, IWebServer
    {
        private int port;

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
            if (!IsRunning())
            {
                SimpleLogger.Add2LogDirectly("Starting Apache as a process.");
                ProcessStartHelper.DoShellExecuteCommandProcessIDBlockUI(Settings.Settings.GetBaseMampPath(), Constants.ApacheExePath,
                    " -f \"" + FileManager.ChangeBackSlashToSlash(Settings.Settings.GetBaseMampPath() + Constants.apacheconfpath) + "\"", null);
            }
            StartNextOperation();
        }

        /// <summary>
        /// Ends the httpd of the pid file with its children.
        /// </summary>
        public void StopProcesses()
        {
            long pid = ProccessHelper.GetLatestProcessID(Constants.PROC_APACHE);
            if (IsRunning() && pid > 0)
            {
                SimpleLogger.Add2LogDirectly("Stopping Apache process " + pid);
                ProccessHelper.KillProcessAndChildren((int)pid);
            }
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
