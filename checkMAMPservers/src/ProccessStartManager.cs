/*
 * Drives the bundle's Apache and MySQL servers in a fixed order and offers blocking helpers that
 * detect or kill the bundle's programs by process name. An instance keeps the web server, the
 * finishing callback and the current continuation in fields. Each step stores the next step in
 * request and hands it to the web server, or calls it directly. A start must be preceded by a
 * StartProcesses call that supplies the web server, because StartApache reads it from the field on
 * the worker thread. The static stop methods run on the caller's thread and rely on
 * ProccessHelper's PID-file and WMI lookups.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceProcess;
using System.Threading;

namespace checkMAMPservers
{
    /// <summary>
    /// Runs the start chain Apache, then MySQL, then finishedrequest on a BackgroundWorker, and the
    /// stop chain Apache, then MySQL, on a plain thread. Each step hands over to the next through
    /// the web server's next-entity callback.
    /// </summary>
    public class ProccessStartManager
    {
        /// <summary>
        /// Holds the current continuation. StartApache, StopApache and StopMySQL each overwrite it,
        /// so the start and stop chains share this one slot.
        /// </summary>
        ServiceHelper.HandleRequest request = null;
        public ServiceHelper.HandleRequest finishedrequest = null;
        /// <summary>
        /// Being static, an assignment here changes the fallback handler for every instance; the
        /// handler passed to a constructor goes into simpleExceptionHandler instead.
        /// </summary>
        public static ServiceHelper.HandleErrorRequest exceptionHandler = null;
        public ServiceHelper.HandleErrorRequest simpleExceptionHandler {get; set;} = null;
        private BackgroundWorker workerServicesStart;
        /// <summary>
        /// Left at 0 by the first constructor, in which case StopMySQL formats 0 into its shutdown
        /// command.
        /// </summary>
        private int mysqlport;
        /// <summary>
        /// Null keeps GetLatestProcessID on the default MySQL PID directory; otherwise this
        /// directory is searched for the machine-named .pid file.
        /// </summary>
        private string mySQLDataDir = null;
        IWebServer webServer;

        public ProccessStartManager(ServiceHelper.HandleRequest finishedrequest, ServiceHelper.HandleErrorRequest exceptionHandler, 
            string mySQLDataDir = null)
        {
            this.finishedrequest = finishedrequest;
            this.simpleExceptionHandler = exceptionHandler;
            this.mySQLDataDir = mySQLDataDir;
            // One worker is created per instance. RunWorkerAsync throws InvalidOperationException
            // if it is called while the worker is still busy.
            this.workerServicesStart = new BackgroundWorker();
            this.workerServicesStart.DoWork += WorkerServicesStart_DoWork;
            this.workerServicesStart.RunWorkerCompleted += WorkerServicesStart_RunWorkerCompleted;
        }

        /// <summary>
        /// This overload leaves simpleExceptionHandler unset and is the only one that stores the
        /// MySQL port used by StopMySQL.
        /// </summary>
        public ProccessStartManager(ServiceHelper.HandleRequest finishedrequest, int mysqlport, string mySQLDataDir = null)
        {
            this.finishedrequest = finishedrequest;
            this.mySQLDataDir = mySQLDataDir;
            this.workerServicesStart = new BackgroundWorker();
            this.workerServicesStart.DoWork += WorkerServicesStart_DoWork;
            this.workerServicesStart.RunWorkerCompleted += WorkerServicesStart_RunWorkerCompleted;
            this.mysqlport = mysqlport;
        }

        /// <summary>
        /// Runs on the worker thread. When the web server is already running, StartApache calls
        /// StartMySQL directly, so the MySQL launch also happens here. "OK" only means StartApache
        /// returned without throwing.
        /// </summary>
        private void WorkerServicesStart_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                StartApache();
                e.Result = "OK";
            }
            catch (Exception ex)
            {
                string msg = ex.Message.ToString();

                // The exception is passed as the result rather than rethrown, so the completed
                // handler must inspect e.Result.
                e.Result = ex;
            }
        }

        /// <summary>
        /// A successful result is ignored here; success is reported only through finishedrequest at
        /// the end of the MySQL step.
        /// </summary>
        private void WorkerServicesStart_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if(e.Result is Exception)
            {
                // Uses the static handler shared by all instances, not the one given to the
                // constructor.
                if (exceptionHandler != null)
                {
                    exceptionHandler((Exception)e.Result);
                }
            }
        }

        /// <summary>
        /// Returns at once; the start chain continues on the worker.
        /// </summary>
        public void StartProcesses(IWebServer webServer)
        {
            this.webServer = webServer;
            workerServicesStart.RunWorkerAsync();
        }

        /// <summary>
        /// The lambda captures the request parameter, not the field of the same name that
        /// StopApache overwrites. It runs once StopApache returns, and whether MySQL has stopped by
        /// then depends on when the web server calls its next-entity callback.
        /// </summary>
        public void StopProcesses(ServiceHelper.HandleRequest request, IWebServer server)
        {
            this.webServer = server;

            // A new Thread is a foreground thread by default, so it keeps the process alive until
            // the stop sequence finishes.
            Thread t = new Thread(() =>
            {
                StopApache();
                if (request != null)
                {
                    request();
                }
            });
            t.Start();
        }

        /// <summary>
        /// The web server must receive the MySQL continuation before it starts, because it triggers
        /// that continuation itself. If it is already running, MySQL starts at once.
        /// </summary>
        private void StartApache()
        {
            request = new ServiceHelper.HandleRequest(StartMySQL);
            // Registered before StartProcesses is called, so the web server already has StartMySQL
            // when it finishes starting.
            webServer.SetNextProgramEntity(this.request);
            if (!webServer.IsRunning())
            {
                webServer.StartProcesses();
            }
            else
            {
                StartMySQL();
            }
        }

        /// <summary>
        /// Unlike mysqlnotstarted, this reports only to the instance handler and has no static
        /// fallback.
        /// </summary>
        private void apachenotstarted(Exception e)
        {
            Debug.WriteLine("Apache not started.");

            if (this.simpleExceptionHandler != null)
                this.simpleExceptionHandler(e);
        }

        /// <summary>
        /// Starts MySQL indirectly, by way of WaitForApacheChild, once the child check passes.
        /// </summary>
        private void apachestarted(int ProcID)
        {
            WaitForApacheChild(Constants.PROC_APACHE, ProcID);
        }


        /// <summary>
        /// Polls up to 10 times, 1 s apart, so it gives up after about 10 s and throws if the child
        /// never appears.
        /// </summary>
        private void WaitForApacheChild(string p, int ProcID)
        {
            // Example: if the child is first seen on the third check, the loop exits after two
            // sleeps, about 2 s. The check after the loop is a separate query, so a child that
            // vanishes in between still causes the throw.
            int count = 0;
            while (count < 10)
            {
                if (ProccessHelper.IsChildProcessActiveInMemory(Constants.PROC_APACHE, ProcID))
                {
                    break;
                }

                Thread.Sleep(1000);
                count++;
            }

            if (!ProccessHelper.IsChildProcessActiveInMemory(Constants.PROC_APACHE, ProcID))
            {
                throw new Exception("Could not wait for starting of Apache child. Apache parent process id is: " + ProcID.ToString());
            }

            int ProcChildID = ProccessHelper.GetChildProcessFromActiveMemory(Constants.PROC_APACHE, ProcID);

            StartMySQL();
        }

        private void apachestartedresult(string strRes)
        {
            Debug.WriteLine(strRes); StartMySQL();
        }

        /// <summary>
        /// A live mysqld matching the PID file skips the launch and goes straight to
        /// finishedrequest. mySQLDataDir affects only this check; the launched server reads its
        /// settings from my.ini under the base path.
        /// </summary>
        private void StartMySQL()
        {
            if (!ProccessHelper.IsProcessActiveByName(Constants.PROC_MYSQL, false, true, this.mySQLDataDir))
            {
                // mysqlstarted is passed as the success callback and mysqlnotstarted as the error
                // callback.
                ProcessStartHelper.DoShellExecuteCommandProcessIDErrorResultHandler(Settings.GetBaseMampPath(), "\\bin\\mysql\\bin\\mysqld.exe", " --defaults-file=\"" + Settings.GetBaseMampPath() + Constants.mainconfPath + "mysql\\my.ini\"", mysqlstarted, mysqlnotstarted);
            }
            else
            {
                if (this.finishedrequest != null) this.finishedrequest();
            }
        }

        /// <summary>
        /// The instance handler takes precedence, and the static handler is used only when no
        /// instance handler is set.
        /// </summary>
        private void mysqlnotstarted(System.Exception e)
        {
            Debug.WriteLine("MySQL not started.");

            if (this.simpleExceptionHandler != null)
                this.simpleExceptionHandler(e);
            else if (exceptionHandler != null)
                exceptionHandler(e);
        }

        /// <summary>
        /// The new process id is ignored; only finishedrequest is signalled.
        /// </summary>
        private void mysqlstarted(int ProcID)
        {
            if (this.finishedrequest != null) this.finishedrequest();
        }

        private void StopApache()
        {
            // StopMySQL is set as the continuation before the stop call, so the web server itself
            // triggers the MySQL shutdown.
            request = new ServiceHelper.HandleRequest(StopMySQL);
            this.webServer.SetNextProgramEntity(this.request);
            this.webServer.StopProcesses();
        }

        private void StopMySQL()
        {
            SimpleLogger.Add2LogDirectly("Stoppping mysql process with mysqladmin.");

            // MySQLStoppped runs on both branches, so the exit poll and finishedrequest happen
            // even when MySQL was never running.
            request = new ServiceHelper.HandleRequest(MySQLStoppped);
            // Example: with mysqlport 3306 and a setting of "--port={0} shutdown", cmd becomes "
            // --port=3306 shutdown".
            if (ProccessHelper.IsProcessActiveByName(Constants.PROC_MYSQL, false, true, this.mySQLDataDir))
            {
                // The StopMysqlCommand setting is a format string whose {0} becomes the MySQL
                // port; a leading space separates it from the executable path.
                string cmd = " " + String.Format(Settings.ReadAppSetting("StopMysqlCommand"), this.mysqlport);

                // On failure only mysqlnotstopped runs. It only logs, so finishedrequest is not
                // called on that path.
                ProcessStartHelper.DoShellExecuteCommandWithErrorHandler(Settings.GetBaseMampPath(), "\\bin\\mysql\\bin\\mysqladmin.exe", cmd , request, mysqlnotstopped);
            }
            else
            {
                request();
            }
        }

        private void mysqlnotstopped()
        {
            SimpleLogger.Add2LogDirectly("MySQL did not stop.");
            SimpleLogger.Add2LogDirectly("Please check your configuration and try again..");

            SimpleLogger.Add2LogDirectly("Please also check if you use proper root passowrd if you have changed default.");
        }

        private void MySQLStoppped()
        {
            SimpleLogger.Add2LogDirectly("MySQL stopped. Checking if mysql is still active by name.");

            // Waits at most about 10 s for MySQL to exit. finishedrequest runs whether or not it
            // stopped.
            int count = 0;
            // Example: if mysqld exits 3 s after shutdown, the fourth pass finds it gone and
            // breaks after three sleeps.
            while (count < 10)
            {
                if (ProccessHelper.IsProcessActiveByName(Constants.PROC_MYSQL, false, true, this.mySQLDataDir) == false)
                {
                    break;
                }

                Thread.Sleep(1000);
                count++;
            }

            // This is a fresh query rather than the loop's last result, so the message reflects
            // the state after the final sleep.
            if (ProccessHelper.IsProcessActiveByName(Constants.PROC_MYSQL, false, true, this.mySQLDataDir) == true)
            {
                SimpleLogger.Add2LogDirectly("MySQL did not stopped in requested time. Please try again later..");
            }

            // Called whatever the outcome, so callers cannot tell from it whether MySQL actually
            // stopped.
            if (this.finishedrequest != null) this.finishedrequest();
        }


        /// <summary>
        /// Kills every instance of the bundle's companion programs with their child trees, blocking
        /// the caller.
        /// </summary>
        public static void StopAllMAMPExesBlockUI()
        {
            // Kills each name group in turn, with each process's child tree. A process that exits
            // between listing and killing is absorbed by KillProcessAndChildren. Unlike the check
            // below, the PRO4 name is not in this kill list.
            ICollection<int> prcessids = ProccessHelper.GetProccessIDsByName(Constants.appName);
            foreach (int pid  in prcessids)
            {
                ProccessHelper.KillProcessAndChildren(pid);
                SimpleLogger.Add2LogDirectly("killing mamp: " + pid.ToString());
            }

            prcessids = ProccessHelper.GetProccessIDsByName(Constants.appNamePRO);
            foreach (int pid in prcessids)
            {
                ProccessHelper.KillProcessAndChildren(pid);
                SimpleLogger.Add2LogDirectly("killing mampPRO: " + pid.ToString());
            }

            prcessids = ProccessHelper.GetProccessIDsByName(Constants.appSysTray);
            foreach (int pid in prcessids)
            {
                ProccessHelper.KillProcessAndChildren(pid);
                SimpleLogger.Add2LogDirectly("killing systray: " + pid.ToString());
            }

            prcessids = ProccessHelper.GetProccessIDsByName(Constants.appServprocManagment);
            foreach (int pid in prcessids)
            {
                ProccessHelper.KillProcessAndChildren(pid);
                SimpleLogger.Add2LogDirectly("killing appServprocManagment: " + pid.ToString());
            }
        }

        /// <summary>
        /// Does not stop at the first hit, so every running instance of each listed name is logged
        /// before the result is returned.
        /// </summary>
        public static bool CheckAnyMAMPandPROappIsRunnig()
        {
            bool appisRunning = false;
            ICollection<int> prcessids = ProccessHelper.GetProccessIDsByName(Constants.appName);
            foreach (int pid in prcessids)
            {
                appisRunning = true;
                SimpleLogger.Add2LogDirectly("MAMP is active: " + pid.ToString());
            }

            prcessids = ProccessHelper.GetProccessIDsByName(Constants.appNamePRO);
            foreach (int pid in prcessids)
            {
                appisRunning = true;
                SimpleLogger.Add2LogDirectly("MAMP PRO is active: " + pid.ToString());
            }

            prcessids = ProccessHelper.GetProccessIDsByName(Constants.appNamePRO4);
            foreach (int pid in prcessids)
            {
                appisRunning = true;
                SimpleLogger.Add2LogDirectly("MAMP PRO4 is active: " + pid.ToString());
            }

            prcessids = ProccessHelper.GetProccessIDsByName(Constants.appSysTray);
            foreach (int pid in prcessids)
            {
                appisRunning = true;
                SimpleLogger.Add2LogDirectly("MAMPPRO systray app is active: " + pid.ToString());
            }

            prcessids = ProccessHelper.GetProccessIDsByName(Constants.appServprocManagment);
            foreach (int pid in prcessids)
            {
                appisRunning = true;
                SimpleLogger.Add2LogDirectly("appServprocManagment is active: " + pid.ToString());
            }

            prcessids = ProccessHelper.GetProccessIDsByName(Constants.MAMPDNSServiceExecutable);
            foreach (int pid in prcessids)
            {
                appisRunning = true;
                SimpleLogger.Add2LogDirectly("MAMPDNSServiceExecutable is active: " + pid.ToString());
            }

            prcessids = ProccessHelper.GetProccessIDsByName(Constants.PROC_MAMPPROService);
            foreach (int pid in prcessids)
            {
                appisRunning = true;
                SimpleLogger.Add2LogDirectly("MAMPPROServiceExecutable is active: " + pid.ToString());
            }

            prcessids = ProccessHelper.GetProccessIDsByName(Constants.MAMPMemcachedExecutable);
            foreach (int pid in prcessids)
            {
                appisRunning = true;
                SimpleLogger.Add2LogDirectly("MAMPMemcachedExecutable is active: " + pid.ToString());
            }

            prcessids = ProccessHelper.GetProccessIDsByName(Constants.MemcachedExecutable);
            foreach (int pid in prcessids)
            {
                appisRunning = true;
                SimpleLogger.Add2LogDirectly("MemcachedExecutable is active: " + pid.ToString());
            }

            prcessids = ProccessHelper.GetProccessIDsByName(Constants.MAMPNGINXExecutable);
            foreach (int pid in prcessids)
            {
                appisRunning = true;
                SimpleLogger.Add2LogDirectly("MAMPNGINXExecutable is active: " + pid.ToString());
            }

            return appisRunning;
        }

        /// <summary>
        /// Order: companion programs first, then the tray again, Apache by its PID file, a
        /// mysqladmin shutdown, and finally a by-name sweep of Apache and MySQL.
        /// </summary>
        public static void StopAllMAMPFreeProcessesBlockUI(int mysqlport)
        {
            StopAllMAMPExesBlockUI();

            // The tray program is checked again after the first pass and killed a second time if
            // it is still running.
            ICollection<int> prcessids = ProccessHelper.GetProccessIDsByName(Constants.appSysTray);
            foreach (int pid in prcessids)
            {
                ProccessHelper.KillProcessAndChildren(pid);
            }

            // With its default arguments, IsProcessActiveByName needs a readable Apache PID file
            // whose id matches a running process.
            if (ProccessHelper.IsProcessActiveByName(Constants.PROC_APACHE) == true)
            {
                long pid = ProccessHelper.GetLatestProcessID(Constants.PROC_APACHE);
                ProccessHelper.KillProcessAndChildren((int)pid);
            }

            // Asks mysqladmin for a clean shutdown first; any Apache or MySQL processes still left
            // afterwards are killed by name.
            string cmd = String.Format("--user=root --password=root --port={0} shutdown", mysqlport.ToString());
            // User and password are literal in this command, unlike StopMySQL, which builds its
            // command from a setting. Whatever the shutdown leaves running is killed in the sweep
            // below.
            ProcessStartHelper.DoShellExecuteCommandWithResultNonThread(Settings.GetBaseMampPath(), "\\bin\\mysql\\bin\\mysqladmin.exe", cmd);

            prcessids = ProccessHelper.GetProccessIDsByName(Constants.PROC_APACHE);
            foreach (int pid in prcessids)
            {
                ProccessHelper.KillProcessAndChildren(pid);
            }

            prcessids = ProccessHelper.GetProccessIDsByName(Constants.PROC_MYSQL);
            foreach (int pid in prcessids)
            {
                ProccessHelper.KillProcessAndChildren(pid);
            }
        }

        /// <summary>
        /// Kills only by PID file, with no mysqladmin shutdown and no by-name sweep, so a server
        /// without a readable PID file is left alone.
        /// </summary>
        public static void StopAllMAMPFreeProcessesBlockUISimple()
        {
            if (ProccessHelper.IsProcessActiveByName(Constants.PROC_APACHE) == true)
            {
                long pid = ProccessHelper.GetLatestProcessID(Constants.PROC_APACHE);
                // If the PID file cannot be read, -1 is passed on here, so only the WMI child
                // query and the failed kill follow, and no process is stopped.
                ProccessHelper.KillProcessAndChildren((int)pid);
            }

            if (ProccessHelper.IsProcessActiveByName(Constants.PROC_MYSQL) == true)
            {
                // No data directory is passed, so the PID comes from the default MySQL directory
                // and its machine-named .pid file.
                long pid = ProccessHelper.GetLatestProcessID(Constants.PROC_MYSQL);
                ProccessHelper.KillProcessAndChildren((int)pid);
            }
        }
    }

    /// <summary>
    /// Carries a single message string set at construction. Its setter stays public, so the message
    /// can be replaced afterwards.
    /// </summary>
    public class ProcessEventArgs : System.EventArgs
    {
        private String _message;
        public String message
        {
            get { return _message; }
            set { _message = value; }
        }

        public ProcessEventArgs(string msg)
        {
            this.message = msg;
        }
    }
}
