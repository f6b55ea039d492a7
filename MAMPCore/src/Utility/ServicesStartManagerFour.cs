using System;
using System.Diagnostics;
using System.ServiceProcess;
using System.Threading;
using MAMPCore.Helpers;
using MAMPCore.Interfaces;
using MAMPCore.Model;

namespace MAMPCore.Utility
{
    /// <summary>
    /// Starts and stops the stack's servers, each on a thread of its own, and keeps the servers
    /// list (Apache, Nginx, MySQL, DynDNS, SMTP, Memcached) up to date.
    /// Start order: Apache, Nginx, MySQL, DNS, SMTP, Memcached, each only when switched on (DNS
    /// when DynDNS is on and a host needs it); in process mode (ServiceProcessType 1) Apache and
    /// Nginx are the web servers given and MySQL is the install's mysqld, run as processes, the
    /// others stay services. The first server that fails ends the start and goes to
    /// exceptionHandler. Stop order: Apache, Nginx, MySQL, MAMPPRO, DNS, SMTP, Memcached, every
    /// service that runs; the first that fails ends the stop.
    /// </summary>
    public class ServicesStartManagerFour
    {
        /// <summary>
        /// Receives the failure that ends a start or a stop.
        /// </summary>
        public static ServiceHelper.HandleErrorRequest exceptionHandler;

        /// <summary>
        /// Runs when all is started, stopped or installed.
        /// </summary>
        public ServiceHelper.HandleRequest finishedrequest;

        private bool isDNSneeded;
        private SortableBindingList<Server> servers;
        private bool IsSMTPEnabled;
        private bool ActivateApache;
        private bool ActivateNginx;
        private bool ActivateMySQL;
        private bool ActivateDynDNS;
        private bool ActivateMemcached;
        private int ServiceProcessType;
        private ServiceHelper.HandleRequestWithBoolAndDelegateAsArgumentAndBool changeFoldersHandler;
        private bool changeFolderFileRights;
        private IWebServer webprocserverApache;
        private IWebServer webprocserverNginx;
        private string mysqlcommandData;

        /// <summary>
        /// For installing the services (CheckAndInstallServices).
        /// </summary>
        public ServicesStartManagerFour()
        {
        }

        /// <summary>
        /// For stopping: the other settings are those of appSettings.
        /// </summary>
        public ServicesStartManagerFour(AppSettings appSettings, ServiceHelper.HandleRequest finishedrequest, bool isDNSneeded,
            ServiceHelper.HandleRequestWithBoolAndDelegateAsArgumentAndBool changeFoldersHandler, bool changeFolderFileRights, SortableBindingList<Server> servers,
            bool IsSMTPEnabled, bool ActivateApache, bool ActivateNginx, bool ActivateMySQL, bool ActivateDynDNS)
            : this(appSettings, finishedrequest, isDNSneeded, changeFoldersHandler, changeFolderFileRights, servers, IsSMTPEnabled, ActivateApache, ActivateNginx,
                  ActivateMySQL, ActivateDynDNS, appSettings == null || appSettings.ActivateMemcached, appSettings == null ? ServiceHelper.StartProgramType.ServiceMode : appSettings.ServiceProcessType, null, null, null)
        {
        }

        /// <summary>
        /// finishedrequest runs when all is started or stopped. In process mode the web servers
        /// and mysqlcommandData, the MySQL data folder whose pid file shows mysqld running, are
        /// the main app's. changeFoldersHandler, when given, takes the stop's request on (with
        /// changeFolderFileRights) once the services are stopped.
        /// </summary>
        public ServicesStartManagerFour(AppSettings appSettings, ServiceHelper.HandleRequest finishedrequest, bool isDNSneeded,
            ServiceHelper.HandleRequestWithBoolAndDelegateAsArgumentAndBool changeFoldersHandler, bool changeFolderFileRights, SortableBindingList<Server> servers,
            bool IsSMTPEnabled, bool ActivateApache, bool ActivateNginx, bool ActivateMySQL, bool ActivateDynDNS, bool ActivateMemcached,
            int ServiceProcessType, IWebServer webprocserverApache, string mysqlcommandData, IWebServer webprocserverNginx)
        {
            this.finishedrequest = finishedrequest;
            this.isDNSneeded = isDNSneeded;
            this.changeFoldersHandler = changeFoldersHandler;
            this.changeFolderFileRights = changeFolderFileRights;
            this.servers = servers;
            this.IsSMTPEnabled = IsSMTPEnabled;
            this.ActivateApache = ActivateApache;
            this.ActivateNginx = ActivateNginx;
            this.ActivateMySQL = ActivateMySQL;
            this.ActivateDynDNS = ActivateDynDNS;
            this.ActivateMemcached = ActivateMemcached;
            this.ServiceProcessType = ServiceProcessType;
            this.webprocserverApache = webprocserverApache;
            this.webprocserverNginx = webprocserverNginx;
            this.mysqlcommandData = mysqlcommandData;
        }

        public void StartServices()
        {
            Thread thread = new Thread(() =>
            {
                try
                {
                    bool asServices = ServiceProcessType == ServiceHelper.StartProgramType.ServiceMode;
                    if (asServices)
                    {
                        StartService(Constants.apacheservicename, (int)ServerNames.Apache, ActivateApache);
                        StartService(Constants.servicenamenginx, (int)ServerNames.Nginx, ActivateNginx);
                        StartService(Constants.mysqlservicename, (int)ServerNames.MySQL, ActivateMySQL);
                    }
                    else
                    {
                        StartProcess(webprocserverApache, (int)ServerNames.Apache, ActivateApache);
                        StartProcess(webprocserverNginx, (int)ServerNames.Nginx, ActivateNginx);
                        if (ActivateMySQL)
                            StartMySQLProcess();
                    }
                    StartService(Constants.serviceNameMampDNS, (int)ServerNames.DynDNS, ActivateDynDNS && isDNSneeded);
                    StartService(Constants.servicenameemailrelay, (int)ServerNames.SMTP, IsSMTPEnabled);
                    StartService(Constants.serviceNameMemcached, (int)ServerNames.Memcached, ActivateMemcached);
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
        /// request, when given, learns whether all services stopped; with a changeFoldersHandler
        /// it goes through that handler.
        /// </summary>
        public void StopServices(ServiceHelper.HandleRequestWithBool request)
        {
            Thread thread = new Thread(() =>
            {
                bool stopped = StopService(Constants.apacheservicename, (int)ServerNames.Apache)
                    && StopService(Constants.servicenamenginx, (int)ServerNames.Nginx)
                    && StopService(Constants.mysqlservicename, (int)ServerNames.MySQL)
                    && StopService(Constants.servicenamemamppro, -1)
                    && StopService(Constants.serviceNameMampDNS, (int)ServerNames.DynDNS)
                    && StopService(Constants.servicenameemailrelay, (int)ServerNames.SMTP)
                    && StopService(Constants.serviceNameMemcached, (int)ServerNames.Memcached);
                if (stopped && finishedrequest != null)
                    finishedrequest();
                if (changeFoldersHandler != null)
                    changeFoldersHandler(changeFolderFileRights, request, stopped);
                else if (request != null)
                    request(stopped);
            });
            thread.Start();
        }

        /// <summary>
        /// Starts one service and sets the server's state; a failure goes to exceptionHandler.
        /// </summary>
        public static void StartServiceSingleMode(string serviceName, Server server)
        {
            Thread thread = new Thread(() =>
            {
                try
                {
                    if (!ServiceHelper.IsServiceActive(serviceName) && !ServiceHelper.ServiceRun(serviceName, null))
                        throw new Exception("ServiceStartFailed:<" + serviceName + ">");
                    if (server != null)
                        server.serverstate = ServerState.Running;
                }
                catch (Exception e)
                {
                    SimpleLogger.Add2LogDirectly(e.Message);
                    if (server != null)
                        server.serverstate = ServerState.NotRunning;
                    if (exceptionHandler != null)
                        exceptionHandler(e);
                }
            });
            thread.Start();
        }

        /// <summary>
        /// Stops one service and sets the server's state from it.
        /// </summary>
        public static void StopServiceSingleMode(string serviceName, Server server)
        {
            Thread thread = new Thread(() =>
            {
                ServiceHelper.ServiceStop(serviceName, null, exceptionHandler);
                if (server != null)
                    server.serverstate = ServiceHelper.IsServiceActive(serviceName) ? ServerState.Running : ServerState.NotRunning;
            });
            thread.Start();
        }

        /// <summary>
        /// Sets how the services start with Windows: Apache, Nginx, MySQL and Memcached by mode,
        /// DNS automatic when dnsStartType is 2 (start with system, as 0 is off and 1 with MAMP),
        /// the mail relay by mode while it is enabled. A failure is logged.
        /// </summary>
        public static void ChangeServicesStartupType(ServiceStartMode mode, int dnsStartType, bool IsSMTPEnabled)
        {
            ChangeServiceStartupType(Constants.apacheservicename, mode);
            ChangeServiceStartupType(Constants.servicenamenginx, mode);
            ChangeServiceStartupType(Constants.mysqlservicename, mode);
            ChangeServiceStartupType(Constants.serviceNameMemcached, mode);
            ChangeServiceStartupType(Constants.serviceNameMampDNS, dnsStartType == 2 ? ServiceStartMode.Automatic : ServiceStartMode.Manual);
            ChangeServiceStartupType(Constants.servicenameemailrelay, IsSMTPEnabled ? mode : ServiceStartMode.Manual);
        }

        private static void ChangeServiceStartupType(string serviceName, ServiceStartMode mode)
        {
            string start = mode == ServiceStartMode.Automatic ? "auto" : mode == ServiceStartMode.Disabled ? "disabled" : "demand";
            try
            {
                using (Process sc = Process.Start(new ProcessStartInfo("sc.exe", "config \"" + serviceName + "\" start= " + start)
                { CreateNoWindow = true, UseShellExecute = false, WindowStyle = ProcessWindowStyle.Hidden }))
                {
                    sc.WaitForExit();
                }
            }
            catch (Exception e)
            {
                SimpleLogger.Add2LogDirectly("Could not set the start of service " + serviceName + ": " + e.Message);
            }
        }

        /// <summary>
        /// Installs Apache's and MySQL's services where they are missing, from the install
        /// folder's programs on its configuration, on a thread; then finishedrequest runs. A
        /// failure goes to exceptionHandler.
        /// </summary>
        public void CheckAndInstallServices(string basePath)
        {
            Thread thread = new Thread(() => CheckAndInstallServicesBlockUI(basePath));
            thread.Start();
        }

        /// <summary>
        /// CheckAndInstallServices on the caller's thread.
        /// </summary>
        public void CheckAndInstallServicesBlockUI(string basePath)
        {
            SimpleLogger.Add2LogDirectly("Checking the services of " + basePath);
            try
            {
                string mampPath = Settings.Settings.GetBaseMampPath();
                if (!ServiceHelper.IsServiceInstalled(Constants.apacheservicename))
                {
                    ProcessStartHelper.DoShellExecuteCommandWithResultNonThread(mampPath, Constants.ApacheExePath, " -k install -n \"" + Constants.apacheservicename +
                        "\" -f \"" + FileManager.ChangeBackSlashToSlash(ConfManager.GetConfSavePathForApp(Constants.APP_APACHE)) + "\"");
                }
                if (!ServiceHelper.IsServiceInstalled(Constants.mysqlservicename))
                {
                    ProcessStartHelper.DoShellExecuteCommandWithResultNonThread(mampPath, @"bin\mysql\bin\mysqld.exe", " --install " + Constants.mysqlservicename +
                        " --defaults-file=\"" + FileManager.ChangeBackSlashToSlash(ConfManager.GetConfSavePathForApp(Constants.APP_MYSQL)) + "\"");
                }
                if (!ServiceHelper.IsServiceInstalled(Constants.apacheservicename) || !ServiceHelper.IsServiceInstalled(Constants.mysqlservicename))
                    throw new Exception("ServiceInstallFailed");
            }
            catch (Exception e)
            {
                SimpleLogger.Add2LogDirectly(e.Message);
                if (exceptionHandler != null)
                    exceptionHandler(e);
            }
            if (finishedrequest != null)
                finishedrequest();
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
            SetServerState(server, ServerState.Running);
        }

        private void StartProcess(IWebServer webServer, int server, bool needed)
        {
            if (!needed || webServer == null)
                return;
            webServer.SetNextProgramEntity(null);
            webServer.StartProcesses(servers != null && server < servers.Count ? servers[server] : null);
            if (!webServer.IsRunning())
                throw new Exception("ProcessStartFailed:<" + webServer.GetName() + ">");
        }

        /// <summary>
        /// mysqld of the install on its my.ini, unless the one of the data folder runs; it is
        /// running once its pid file names it.
        /// </summary>
        private void StartMySQLProcess()
        {
            if (!ProccessHelper.IsProcessActiveByName(Constants.PROC_MYSQL, false, true, mysqlcommandData))
            {
                SimpleLogger.Add2LogDirectly("Starting MySQL as a process.");
                ProcessStartHelper.DoShellExecuteCommandProcessIDBlockUI(Settings.Settings.GetBaseMampPath(), @"bin\mysql\bin\mysqld.exe",
                    " --defaults-file=\"" + FileManager.ChangeBackSlashToSlash(ConfManager.GetConfSavePathForApp(Constants.APP_MYSQL)) + "\"");
                for (int i = 0; i < 20 && !ProccessHelper.IsProcessActiveByName(Constants.PROC_MYSQL, false, true, mysqlcommandData); i++)
                {
                    Thread.Sleep(500);
                }
                if (!ProccessHelper.IsProcessActiveByName(Constants.PROC_MYSQL, false, true, mysqlcommandData))
                    throw new Exception("ProcessStartFailed:<" + Constants.mysql_app + ">");
            }
            SetServerState((int)ServerNames.MySQL, ServerState.Running);
        }

        private bool StopService(string serviceName, int server)
        {
            if (ServiceHelper.IsServiceActive(serviceName) && !ServiceHelper.ServiceStop(serviceName, null, exceptionHandler))
                return false;
            if (ServiceProcessType == ServiceHelper.StartProgramType.ServiceMode || server > (int)ServerNames.MySQL)
                SetServerState(server, ServerState.NotRunning);
            return true;
        }

        private void SetServerState(int server, int state)
        {
            if (servers != null && server >= 0 && server < servers.Count)
                servers[server].serverstate = state;
        }
    }
}
