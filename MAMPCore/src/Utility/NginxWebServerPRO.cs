using System;
using System.Collections.Generic;
using System.Diagnostics;
using MAMPCore.Interfaces;
using MAMPCore.Model;

namespace MAMPCore.Utility
{
    /// <summary>
    /// Nginx run as a process of the install (process mode) on conf\nginx\nginx.conf, with one
    /// PHP FastCGI process (php-cgi) for each PHP version its hosts use, each on its port of the
    /// port map (PHPSettings.GetNginxPortConfigurations), with the php.ini of that version.
    /// </summary>
    public class NginxWebServerPRO : BaseWebServer, IWebServer
    {
        /// <summary>
        /// Keyed by FastCGI port, then by PHP version with its hosts; one php-cgi runs per version
        /// under each port.
        /// </summary>
        private Dictionary<int, Dictionary<string, ICollection<VirtualHosts>>> phpPorts;

        public NginxWebServerPRO(string host, Dictionary<int, Dictionary<string, ICollection<VirtualHosts>>> phpPorts)
        {
            PhpHost = host;
            this.phpPorts = phpPorts;
        }

        public string GetName()
        {
            return Constants.nginx_app;
        }

        public bool IsRunning()
        {
            return ProccessHelper.IsProcessActiveByName(Constants.PROC_NGINX, false) &&
                ProccessHelper.IsProcessActiveByName(Constants.PROC_PHP_CGI, false);
        }

        public void StartProcesses()
        {
            // IsRunning is true only when both nginx and php-cgi run, so if either is missing,
            // every process is started.
            if (!IsRunning())
            {
                string basePath = Settings.Settings.GetBaseMampPath();
                foreach (var port in phpPorts)
                {
                    foreach (string version in port.Value.Keys)
                    {
                        string folder = ConfManager.PHPFolderName(version);
                        SimpleLogger.Add2LogDirectly("Starting php-cgi " + folder + " on port " + port.Key);
                        ProcessStartHelper.DoShellExecuteCommandProcessIDBlockUI(basePath, @"bin\php\" + folder + @"\php-cgi.exe",
                            string.Format(" -b {0}:{1} -c \"{2}\"", PhpHost, port.Key,
                                FileManager.ChangeBackSlashToSlash(ConfManager.GetConfSavePathForApp(Constants.APP_PHP, version))), null);
                    }
                }
                SimpleLogger.Add2LogDirectly("Starting nginx as a process.");
                ProcessStartHelper.DoShellExecuteCommandProcessIDBlockUI(basePath, @"bin\nginx\nginx.exe", " -c \"" + NginxConf() + "\"",
                    basePath + @"bin\nginx\");
            }
            // The next handler in the chain runs whether or not anything was started.
            if (request != null) request();
        }

        /// <summary>
        /// Nginx stops on its own signal; its FastCGI processes are ended by name, as nginx leaves
        /// them running.
        /// </summary>
        public void StopProcesses()
        {
            if (ProccessHelper.IsProcessActiveByName(Constants.PROC_NGINX, false))
            {
                string basePath = Settings.Settings.GetBaseMampPath();
                // The stop signal goes through a second nginx.exe given the same config; that
                // process is waited on for up to 10 seconds.
                int pid = ProcessStartHelper.DoShellExecuteCommandProcessIDBlockUI(basePath, @"bin\nginx\nginx.exe", " -s stop -c \"" + NginxConf() + "\"",
                    basePath + @"bin\nginx\");
                try
                {
                    // GetProcessById throws ArgumentException when that process has already ended.
                    Process.GetProcessById(pid).WaitForExit(10000);
                }
                catch (ArgumentException)
                {
                    // It has ended already.
                }
            }
            // Every process with the php-cgi name is ended, including ones not started here.
            foreach (int phpcgi in ProccessHelper.GetProccessIDsByName(Constants.PROC_PHP_CGI))
            {
                ProccessHelper.KillProcessAndChildren(phpcgi);
            }
            if (request != null) request();
        }

        public void SetNextProgramEntity(ServiceHelper.HandleRequest request)
        {
            this.request = request;
        }

        private static string NginxConf()
        {
            return FileManager.ChangeBackSlashToSlash(ConfManager.GetConfSavePathForApp(Constants.nginx_app));
        }
    }
}
