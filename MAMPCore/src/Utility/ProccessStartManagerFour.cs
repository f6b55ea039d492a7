using System;
using System.Threading;
using System.Threading.Tasks;
using MAMPCore.Helpers;
using MAMPCore.Interfaces;
using MAMPCore.Model;

namespace MAMPCore.Utility
{
    /// <summary>
    /// Stops the servers that run as processes of the install (process mode): the web servers and
    /// mysqld, side by side, then hands on to the main app's stopped handler, which stops the
    /// services.
    /// </summary>
    public class ProccessStartManagerFour
    {
        public delegate void HandleProcessesStopped(ServiceHelper.HandleRequestWithBool request, ServiceHelper.HandleRequestWithBoolAndDelegateAsArgumentAndBool changeFoldersHandler,
            bool changeFolderFileRights, bool IsSMTPEnabled);

        private HandleProcessesStopped stoppedHandler;
        private ServiceHelper.HandleRequestWithBool request;
        private int mysqlport;
        private ServiceHelper.HandleRequestWithBoolAndDelegateAsArgumentAndBool changeFoldersHandler;
        private bool changeFolderFileRights;
        private SortableBindingList<Server> servers;
        private string mysqlDBdir;
        private string allUsersDBFolder;
        private string mysqlPassword;
        private int mysqlProcessPort;
        private bool IsSMTPEnabled;
        private IWebServer webprocserverApache;
        private IWebServer webprocserverNginx;

        /// <summary>
        /// mysqlDBdir and mysqlport are the MySQL data folder and port of the install's
        /// configuration; allUsersDBFolder, mysqlPassword and mysqlProcessPort those of MAMP PRO's
        /// MySQL. The stopped handler gets request, changeFoldersHandler, changeFolderFileRights and
        /// IsSMTPEnabled.
        /// </summary>
        public ProccessStartManagerFour(HandleProcessesStopped stoppedHandler, ServiceHelper.HandleRequestWithBool request, int mysqlport,
            ServiceHelper.HandleRequestWithBoolAndDelegateAsArgumentAndBool changeFoldersHandler, bool changeFolderFileRights, SortableBindingList<Server> servers,
            string mysqlDBdir, string allUsersDBFolder, string mysqlPassword, int mysqlProcessPort, bool IsSMTPEnabled,
            IWebServer webprocserverApache, IWebServer webprocserverNginx)
        {
            this.stoppedHandler = stoppedHandler;
            this.request = request;
            this.mysqlport = mysqlport;
            this.changeFoldersHandler = changeFoldersHandler;
            this.changeFolderFileRights = changeFolderFileRights;
            this.servers = servers;
            this.mysqlDBdir = mysqlDBdir;
            this.allUsersDBFolder = allUsersDBFolder;
            this.mysqlPassword = mysqlPassword;
            this.mysqlProcessPort = mysqlProcessPort;
            this.IsSMTPEnabled = IsSMTPEnabled;
            this.webprocserverApache = webprocserverApache;
            this.webprocserverNginx = webprocserverNginx;
        }

        /// <summary>
        /// On a thread: stops Apache, nginx (the process-mode web servers, else webServer when it
        /// is that server) and mysqld at once, each unless it runs as its service; when all are down, continuation runs, then the
        /// stopped handler.
        /// </summary>
        public void StopProcessesParallel(ServiceHelper.HandleRequest continuation, IWebServer webServer)
        {
            Thread thread = new Thread(() =>
            {
                Task apache = Task.Factory.StartNew(() => StopWebServer(webprocserverApache ?? Named(webServer, Constants.apache_app), Constants.apacheservicename, (int)ServerNames.Apache));
                Task nginx = Task.Factory.StartNew(() => StopWebServer(webprocserverNginx ?? Named(webServer, Constants.nginx_app), Constants.servicenamenginx, (int)ServerNames.Nginx));
                Task mysql = Task.Factory.StartNew(StopMySQL);
                try
                {
                    Task.WaitAll(apache, nginx, mysql);
                }
                catch (AggregateException e)
                {
                    SimpleLogger.Add2LogDirectly("Error in stopping processes: " + FileManager.GetAllMessagesFromExceptionAndInnerException(e));
                }
                if (continuation != null)
                    continuation();
                if (stoppedHandler != null)
                    stoppedHandler(request, changeFoldersHandler, changeFolderFileRights, IsSMTPEnabled);
            });
            thread.Start();
        }

        /// <summary>
        /// On a thread: stops mysqld alone, then the stopped handler runs.
        /// </summary>
        public void StopMySQLManualMode()
        {
            Thread thread = new Thread(() =>
            {
                StopMySQL();
                if (stoppedHandler != null)
                    stoppedHandler(request, changeFoldersHandler, changeFolderFileRights, IsSMTPEnabled);
            });
            thread.Start();
        }

        private static IWebServer Named(IWebServer webServer, string name)
        {
            return webServer != null && webServer.GetName() == name ? webServer : null;
        }

        /// <summary>
        /// A web server that runs as its service is left to the services' stop.
        /// </summary>
        private void StopWebServer(IWebServer webServer, string serviceName, int server)
        {
            if (webServer == null || ServiceHelper.IsServiceActive(serviceName) || !webServer.IsRunning())
                return;
            webServer.SetNextProgramEntity(null);
            webServer.StopProcesses(ServerAt(server));
        }

        /// <summary>
        /// The mysqld of MAMP PRO's data folder, or of the configuration's, is shut down with
        /// mysqladmin (root with the password, on its port); one still running after ten seconds
        /// is ended. MySQL run as its service is left to the services' stop.
        /// </summary>
        private void StopMySQL()
        {
            if (ServiceHelper.IsServiceActive(Constants.mysqlservicename))
                return;
            foreach (var mysql in new[] { Tuple.Create(allUsersDBFolder, mysqlProcessPort), Tuple.Create(mysqlDBdir, mysqlport) })
            {
                string datadir = mysql.Item1;
                if (string.IsNullOrEmpty(datadir) || !ProccessHelper.IsProcessActiveByName(Constants.PROC_MYSQL, false, true, datadir))
                    continue;
                SimpleLogger.Add2LogDirectly("Stopping mysql process with mysqladmin.");
                ProcessStartHelper.DoShellExecuteCommandWithResultNonThread(Settings.Settings.GetBaseMampPath(), @"bin\mysql\bin\mysqladmin.exe",
                    "--user=root --password=" + ConfiguratorFour.QuoteArgument(mysqlPassword) + " --port=" + mysql.Item2 + " shutdown");
                for (int i = 0; i < 20 && ProccessHelper.IsProcessActiveByName(Constants.PROC_MYSQL, false, true, datadir); i++)
                {
                    Thread.Sleep(500);
                }
                if (ProccessHelper.IsProcessActiveByName(Constants.PROC_MYSQL, false, true, datadir))
                {
                    SimpleLogger.Add2LogDirectly("MySQL did not stop in time, ending its process.");
                    ProccessHelper.KillProcessAndChildren((int)ProccessHelper.GetLatestProcessID(Constants.PROC_MYSQL, false, datadir));
                }
            }
            Server mysqlServer = ServerAt((int)ServerNames.MySQL);
            if (mysqlServer != null)
                mysqlServer.serverstate = ServerState.NotRunning;
        }

        private Server ServerAt(int server)
        {
            return servers != null && server < servers.Count ? servers[server] : null;
        }
    }
}
