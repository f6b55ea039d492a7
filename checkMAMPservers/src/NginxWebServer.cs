/*
 * Starts and stops a PHP-CGI FastCGI process together with nginx, both launched from folders under
 * the base path from Settings. Every start or stop ends in StartNextOperation, which calls the
 * HandleRequest stored by SetNextProgramEntity, so server objects can be chained and run one after
 * another. That hand-off happens whether the operation succeeded or threw; an exception is logged
 * first. SetNextProgramEntity has to be called before starting or stopping for the chain to
 * continue.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Diagnostics;

namespace checkMAMPservers
{
    public class NginxWebServer : BaseWebServer, IWebServer
    {
        /// <summary>
        /// Holds the nginx port (constructor argument nginxport); the constructor's own port
        /// argument goes to PhpCGIPort, not here.
        /// </summary>
        int port;
        ServiceHelper.HandleRequest request;
        /// <summary>
        /// For example, new NginxWebServer(h, 80, 9100, v, c) makes GetPort return 80 while PHP-CGI
        /// binds to h:9100.
        /// </summary>
        public NginxWebServer(string host, int nginxport, int port, string phpversion, string confpath)
        {
            PhpHost = host;
            this.port = nginxport;
            PhpCGIPort = port;
            PhpVersion = phpversion;
            PhpConf = confpath;
        }

        public int GetPort()
        {
            return port;
        }

        public string GetName()
        {
            return Constants.nginx_app;
        }

        public bool IsRunning()
        {
            // Both processes must be found by name; if only one is up, this returns false and
            // StartProcesses launches both again.
            if (ProccessHelper.IsProcessActiveByName(Constants.PROC_NGINX) && ProccessHelper.IsProcessActiveByName(Constants.PROC_PHP_CGI))
            {
                return true;
            }

            return false;
        }

        public void StartProcesses()
        {
            if (!IsRunning())
            {
                try
                {
                    // PhpVersion is used as the folder name under bin\php that holds php-cgi.exe.
                    string _tempPhpDir = "bin\\php\\" + PhpVersion + "\\php-cgi.exe";
                    string _tempArgs = String.Format(" -b {0}:{1}", PhpHost, PhpCGIPort) + " -c \"" + PhpConf + "\"";

                    //  Start PHP-CGI Child Process
                    int processID = ProcessStartHelper.DoShellExecuteCommandProcessIDBlockUI(
                      Settings.GetBaseMampPath(),
                      _tempPhpDir,
                      _tempArgs,
                      null);

                    // starting nginx
                    int processid2 = ProcessStartHelper.DoShellExecuteCommandProcessIDBlockUI(
                     Settings.GetBaseMampPath(),
                     "bin\\nginx\\nginx.exe",
                     " -c \"" + FileManager.ChangeBackSlashToSlash(Settings.GetBaseMampPath() + Constants.mainconfPath + "nginx/nginx.conf") + "\"",
                     Settings.GetBaseMampPath() + "bin\\nginx\\");

                    // Reached only when neither launch threw; a throwing launch skips this and
                    // goes to OperationException, which still continues the chain.
                    OperationSuccess();
                }
                catch (Exception ex)
                {
                    OperationException(ex);
                }
            }
        }

        void errorquesthandler(Exception e)
        {

        }

        void resultquesthandler(string result)
        {

        }

        void resultWithProcId(int ProcID)
        {

        }

        public void StopProcesses()
        {
            try
            {
                // nginx is stopped with its own -s stop signal, using the same nginx.conf path as
                // on start.
                int processidtask = ProcessStartHelper.DoShellExecuteCommandProcessIDBlockUI(
                    Settings.GetBaseMampPath(),
                    "bin\\nginx\\nginx.exe",
                    " -s stop -c \"" + FileManager.ChangeBackSlashToSlash(Settings.GetBaseMampPath() + Constants.mainconfPath + "nginx/nginx.conf\""),
                    Settings.GetBaseMampPath() + "bin\\nginx\\");

                // PHP-CGI is stopped by killing every process with that name and its children, not
                // only the one started here.
                ICollection<int> phpCgiPID = ProccessHelper.GetProccessIDsByName(Constants.PROC_PHP_CGI);
                foreach (int phpid in phpCgiPID)
                {
                    ProccessHelper.KillProcessAndChildren(phpid);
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

        /// <summary>
        /// Does not call StartNextOperation.
        /// </summary>
        public void OperationFailed()
        {
        }

        /// <summary>
        /// A start or stop that threw is logged, and the next entity still runs.
        /// </summary>
        public void OperationException(Exception exc)
        {
            SimpleLogger.Add2LogDirectly("Nginx or PHP CGI operation failed: " + exc.Message);
            StartNextOperation();
        }

        public void SetNextProgramEntity(ServiceHelper.HandleRequest request)
        {
            this.request = request;
        }

        public void StartNextOperation()
        {
            // A null request means this object is the last in the chain.
            if (request != null) request();
        }
    }
}
