/*
 * Starts and stops nginx together with a php-cgi FastCGI process, then hands control to the next
 * service step. StartProcesses launches php-cgi bound to PhpHost and PhpCGIPort with PhpConf as
 * its ini, and then launches nginx with the main nginx.conf under the install folder.
 * StopProcesses sends nginx a stop signal and kills php-cgi processes by name. Each path ends in
 * OperationSuccess or OperationException, and both of these call the delegate stored by
 * SetNextProgramEntity, so a chain of services continues even after a failure.
 */
using MAMPCore.Interfaces;
using MAMPCore.Model;
using System;
using System.Collections;
using System.Collections.Generic;

namespace MAMPCore.Utility
{
    using Settings = MAMPCore.Settings.Settings;
    public class NginxWebServer : BaseWebServer, IWebServer
    {
        /// <summary>
        /// nginxport is kept here and returned by GetPort; port is the php-cgi FastCGI port and is
        /// stored in the base.
        /// </summary>
        public NginxWebServer(string host, int nginxport, int port, string phpversion, string confpath)
        {
            base.PhpHost = host;
            this.port = nginxport;
            base.PhpCGIPort = port;
            base.PhpVersion = phpversion;
            base.PhpConf = confpath;
        }

        private int port;

        public int GetPort()
        {
            return this.port;
        }

        public string GetName()
        {
            return Constants.nginx_app;
        }

        /// <summary>
        /// Both processes must be found by name; if either is missing, StartProcesses launches both
        /// again.
        /// </summary>
        public bool IsRunning()
        {
            //check if process
            if (ProccessHelper.IsProcessActiveByName(Constants.PROC_NGINX, false) &&
                ProccessHelper.IsProcessActiveByName(Constants.PROC_PHP_CGI, false))
                return true;

            return false;
        }

        public void StartProcesses()
        {
            if (IsRunning() == false)
            {
                try
                {
                    string allcgiArgs = "bin\\php\\" + PhpVersion + "\\php-cgi.exe";
                    string cgiArgs = string.Format(" -b {0}:{1}", PhpHost, PhpCGIPort) +
                    " -c \"" + PhpConf + "\"";

                    int procIDPHPCGI = ProcessStartHelper.DoShellExecuteCommandProcessIDBlockUI(Settings.GetBaseMampPath(), allcgiArgs,  cgiArgs);

                    // The configuration path is given with forward slashes, and the bin\nginx
                    // folder is passed as a further argument.
                    int processIDNginx = ProcessStartHelper.DoShellExecuteCommandProcessIDBlockUI(Settings.GetBaseMampPath(), "bin\\nginx\\nginx.exe",
                        " -c \"" + FileManager.ChangeBackSlashToSlash(Settings.GetBaseMampPath() + Constants.mainconfPath + "nginx/nginx.conf") + "\"",
                        Settings.GetBaseMampPath() + "bin\\nginx\\");

                    OperationSuccess();
                }
                catch (Exception exc)
                {
                    OperationException(exc);
                }
            }
        }

        private void errorquesthandler(Exception e){}

        private void resultquesthandler(string result){}

        //process Result i.e. procId
        private void resultWithProcId(int ProcID){}

        //function change to stopping processes
        public void StopProcesses() 
        {            
            try
            {
                // nginx -s stop with the same -c file signals the master process recorded in that
                // configuration's pid file.
                int nresult = ProcessStartHelper.DoShellExecuteCommandProcessIDBlockUI(Settings.GetBaseMampPath(), "bin\\nginx\\nginx.exe",
                    " -s stop -c " + "\"" + FileManager.ChangeBackSlashToSlash(
                        Settings.GetBaseMampPath() + Constants.mainconfPath + "nginx/nginx.conf") + "\"",
                        Settings.GetBaseMampPath() + "bin\\nginx\\");

                //nginx does not stop PHP CGI automatically!

                ICollection<int> listCGIProcesses = ProccessHelper.GetProccessIDsByName(Constants.PROC_PHP_CGI);
                // Every php-cgi process found by that name is killed along with its children, not
                // only the one this class started.
                foreach (int pid in listCGIProcesses)
                {
                    ProccessHelper.KillProcessAndChildren(pid);
                }
                OperationSuccess();
            }
            catch (Exception exc)
            {
                OperationException(exc);
            }
        }

        public void OperationSuccess()
        {
            StartNextOperation();
        }

        /// <summary>
        /// Only success and exception advance the chain; this method does not call
        /// StartNextOperation.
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
            // With no delegate set, the chain ends here.
            if (this.request != null) this.request();
        }
    }
}
