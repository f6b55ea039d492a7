/*
 * Drives the starting and stopping of the local web and MySQL servers, and in its static part
 * kills them outright. Start runs on a BackgroundWorker: the IWebServer gets StartMySQL as its
 * next step, mysqld is launched unless a process matching its pid file runs, and finishedrequest
 * ends the chain. Stop runs on its own thread: active Windows services are stopped first, then the
 * web server, with StopMySQL chained after it. StopMySQL shuts MySQL down through mysqladmin,
 * polls for up to ten seconds, then calls finishedrequest and continuehandler. The callbacks are
 * the shared state, so webServer must be set before either chain starts.
 */
using System;
using System.IO;
using System.Threading;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using MAMPCore.Interfaces;

namespace MAMPCore.Utility
{
    /// <summary>
    ///  Processed core processes
    /// </summary>    
    public class ProccessStartManager
    {
        // HandleRequest of full stack - after starting all processes
        ServiceHelper.HandleRequest request;
        // handle request with wait time - after stopping all processes
        public ServiceHelper.HandleRequest finishedrequest;
        // handle request with exception for example on stop or start 
        public static ServiceHelper.HandleErrorRequest exceptionHandler;

        /// <summary>
        /// One worker per instance. RunWorkerAsync throws while the worker is still busy, so
        /// StartProcesses calls must not overlap on one instance.
        /// </summary>
        BackgroundWorker workerServicesStart;

        /// <summary>
        /// this variable is used for PHP mysqladmin kill proccess method
        /// </summary>
        int mysqlport;
        // Path to mamp folder containing data for MySQL database. Used for starting/stopping MySQL
        private string mySQLDataDir;

        /// Port of MySQL for PHP 7
        int proMySQLPort;
        // Used for starting/stopping MySQL
        private string proMySQLPass;
        // Used for starting/stopping MySQL
        private string proMySQLDbDir;

        /// <summary>
        /// Set by StartProcesses or StopProcesses and read by StartApache and StopApache. Both
        /// chains hand it their next step through SetNextProgramEntity.
        /// </summary>
        private IWebServer webServer;

        ServiceHelper.HandleErrorRequest _simpleExceptionHandler;
        /// <summary>
        /// The constructor's exceptionHandler argument lands here, and apachenotstarted and
        /// mysqlnotstarted report through it. The worker's completion handler uses the static
        /// exceptionHandler field instead.
        /// </summary>
        public ServiceHelper.HandleErrorRequest simpleExceptionHandler
        {
            get { return _simpleExceptionHandler; }
            set { _simpleExceptionHandler = value; }
        }

        /// <summary>
        /// Start-side constructor. mysqlport is not set here and stays 0, which StopMySQL would
        /// pass into the StopMysqlCommand setting.
        /// </summary>
        public ProccessStartManager(ServiceHelper.HandleRequest finishedrequest, ServiceHelper.HandleErrorRequest exceptionHandler, 
            string mySQLDataDir= null, int proMySQLPort= 8889, string proMySQLPass = null, string proMySQLDbDir = null)
        {
            this.finishedrequest = finishedrequest;
            this.simpleExceptionHandler = exceptionHandler;            
            this.mySQLDataDir = mySQLDataDir;
            this.proMySQLPort = proMySQLPort;
            this.proMySQLPass = proMySQLPass;
            this.proMySQLDbDir = proMySQLDbDir;

            // DoWork runs StartApache off the calling thread, and RunWorkerCompleted reports any
            // exception it stored.
            workerServicesStart = new BackgroundWorker();
            workerServicesStart.DoWork +=
                new DoWorkEventHandler(workerServicesStart_DoWork);
            workerServicesStart.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
            workerServicesStart_RunWorkerCompleted);
        }

        /// <summary>
        /// This constructor is used for stopping services and limited resources handling
        /// </summary>
        /// <param name="finishedrequest"></param>
        /// <param name="mysqlport"></param>
        public ProccessStartManager(ServiceHelper.HandleRequest finishedrequest, int mysqlport,
            string mySQLDataDir= null, int proMySQLPort= 8889, string proMySQLPass = null, string proMySQLDbDir = null)
        {
            // Stop-side constructor. No error handler is kept, so simpleExceptionHandler stays
            // null and failure callbacks that use it only log.
            this.finishedrequest = finishedrequest;            
            this.mySQLDataDir = mySQLDataDir;
            this.proMySQLPort = proMySQLPort;
            this.proMySQLPass = proMySQLPass;
            this.proMySQLDbDir = proMySQLDbDir;

            workerServicesStart = new BackgroundWorker();
            workerServicesStart.DoWork +=
                new DoWorkEventHandler(workerServicesStart_DoWork);
            workerServicesStart.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
            workerServicesStart_RunWorkerCompleted);

            // This port fills {0} of the StopMysqlCommand format in StopMySQL.
            this.mysqlport = mysqlport;
        }

        /// <summary>
        /// Exceptions thrown on this thread by StartApache, including those from a null webServer,
        /// become the result instead of escaping.
        /// </summary>
        void workerServicesStart_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                SimpleLogger.Add2LogDirectly("Starting Apache.");               
                StartApache();                
                e.Result = "OK";
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
                e.Result = ex;
            }
        }

        /// <summary>
        /// A result that is an Exception goes to the static exceptionHandler if one is set. An "OK"
        /// result ends here without calling anything.
        /// </summary>
        void workerServicesStart_RunWorkerCompleted(object sender,
                                    RunWorkerCompletedEventArgs e)
        {
            if (e.Result is Exception)
            {
                // dispaly  error message
                if (exceptionHandler != null)
                {
                    exceptionHandler((Exception)e.Result);
                }                
            }
        }  

        /// <summary>
        /// webServer must be assigned before the worker starts, because StartApache reads it on the
        /// worker thread.
        /// </summary>
        public void StartProcesses(IWebServer webServer)
        {
            this.webServer = webServer;
            SimpleLogger.Add2LogDirectly("Starting processes in ProcessStartManager.");
            workerServicesStart.RunWorkerAsync();         
        }

        /// <summary>
        /// Services are tried only when at least one of the five is active, and are then stopped in
        /// a fixed order. The first ServiceStop returning false ends this method, so the direct
        /// stop below runs only when no service was active or all five stopped.
        /// </summary>
        private void StopServices()
        {
            if (ServiceHelper.IsServiceActive(Constants.apacheservicename)
                    || ServiceHelper.IsServiceActive(Constants.mysqlservicename)
                    || ServiceHelper.IsServiceActive(Constants.serviceNameMampDNS)
                    || ServiceHelper.IsServiceActive(Constants.servicenamemamppro)
                    || ServiceHelper.IsServiceActive(Constants.servicenameemailrelay))
            {
                if (ServiceHelper.ServiceStop(Constants.apacheservicename, null,
                        ServicesCouldNotBeStoppedExceptionHandler) == false)
                {
                    //handle that service stop failed with command line
                    return;
                }
                if (ServiceHelper.ServiceStop(Constants.mysqlservicename, null,
                        ServicesCouldNotBeStoppedExceptionHandler) == false)
                {
                    //handle that service stop failed with command line
                    return;
                }
                if (ServiceHelper.ServiceStop(Constants.serviceNameMampDNS, null,
                        ServicesCouldNotBeStoppedExceptionHandler) == false)
                {
                    //handle that service stop failed with command line
                    return;
                }

                if (ServiceHelper.ServiceStop(Constants.servicenamemamppro, null,
                        ServicesCouldNotBeStoppedExceptionHandler) == false)
                {
                    //handle that service stop failed with command line
                    return;
                }

                if (ServiceHelper.ServiceStop(Constants.servicenameemailrelay, null,
                        ServicesCouldNotBeStoppedExceptionHandler) == false)
                {
                    //handle that service stop failed with command line
                    return;
                }
            }
            StopAllMAMProcesses();
        }

        private void ServicesCouldNotBeStopped()
        {
            //handle that service stop failed with command line
            StartExternalStopServices();
        }

        private void ServicesCouldNotBeStoppedExceptionHandler(Exception exc)
        {
            //handle that service stop failed with command line
            StartExternalStopServices();
        }

        /// <summary>
        /// Runs servprocManagmentMAMP.exe from the base path with no arguments. Either outcome goes
        /// on to the normal stop: StopAllMAMProcesses on success, and the parameterless
        /// mysqlnotstarted on error.
        /// </summary>
        private void StartExternalStopServices()
        {
            string baseSourceDir = Settings.Settings.GetBaseMampPath();
            string parameter0 = "";

            string commandOnFinish = "servprocManagmentMAMP.exe";
            ProcessStartHelper.DoShellExecuteCommandWithErrorHandlerBlockUIShowWindow(baseSourceDir, commandOnFinish, parameter0,
                        StopAllMAMProcesses,
                        mysqlnotstarted);
        }

        private void StopAllMAMProcesses()
        {
            StopApache();
        }

        /// <summary>
        /// Parameterless overload, used as the error callback of the external stop helper; it
        /// continues the normal stop anyway. The Exception overload further down belongs to the
        /// start chain.
        /// </summary>
        private void mysqlnotstarted()
        {
            StopAllMAMProcesses();
        }

        /// <summary>
        /// Set by StopProcesses and called at the end of every MySQL stop path, whether it
        /// succeeded or not.
        /// </summary>
        ServiceHelper.HandleRequest continuehandler;

        public void StopProcesses(ServiceHelper.HandleRequest request, IWebServer server)
        {
            webServer = server;
            this.continuehandler = request;

            // The stop chain blocks on service stops and one-second polling, so it runs on a new
            // thread. StopProcesses returns at once, and completion is signalled only through the
            // callbacks.
            Thread thread = new Thread(() => StopServices());
            thread.Start();                     
        }

        #region MAIN: START Services - Apache -> MySQL

        private void StartApache()
        {
            // The web server calls StartMySQL as its next step once it has started.
            request = new ServiceHelper.HandleRequest(StartMySQL);
            // Start standard Apache

            if(webServer == null)
            {
                // Only logged: with a null webServer the next line throws, and DoWork turns that
                // into the worker result.
                SimpleLogger.Add2LogDirectly("Error - WebServer is null in Apache start!.");
            }

            // A web server that already runs is not restarted, and StartMySQL then runs straight
            // away on this thread.
            webServer.SetNextProgramEntity(request);

            // Check if apache is running
            if (webServer.IsRunning() == false)
                webServer.StartProcesses();
            else // check mysql if apache is started
                StartMySQL();
        }

        private void apachenotstarted(Exception e)
        {
            Debug.WriteLine("Apache not started.");

            if (simpleExceptionHandler != null)
                simpleExceptionHandler(e);
        }

        private void apachestarted(int ProcID)
        {
            WaitForApacheChild(Constants.PROC_APACHE, ProcID);
        }

        /// <summary>
        /// Polls up to 10 times, one second apart (about ten seconds), until
        /// IsChildProcessActiveInMemory sees both the given Apache PID and a process whose parent
        /// is Apache. A final check throws if that never happens.
        /// </summary>
        private void WaitForApacheChild(string p, int ProcID)
        {
            int iter = 0;
            while (iter < 10)
            {
                if (ProccessHelper.IsChildProcessActiveInMemory(Constants.PROC_APACHE, ProcID)) // process with certain id is operational
                    break;

                Thread.Sleep(1000);
                iter++;
            }

            if (ProccessHelper.IsChildProcessActiveInMemory(Constants.PROC_APACHE, ProcID) == false)
            {
                //create timeout exception message
                throw new Exception("Could not wait for starting of Apache child. Apache parent process id is: " + ProcID);                
            }

            int childid = ProccessHelper.GetChildProcessFromActiveMemory(Constants.PROC_APACHE, ProcID);

            StartMySQL();
        }

        private void apachestartedresult(string strRes)
        {
            Debug.WriteLine(strRes);
            StartMySQL();
        }

        /// <summary>
        /// mysqld is launched only when IsProcessActiveByName finds no process matching the pid
        /// file in mySQLDataDir, or in the default folder when that is null. Otherwise the chain
        /// ends at once with finishedrequest.
        /// </summary>
        private void StartMySQL()
        {
            SimpleLogger.Add2LogDirectly("Starting MySQL in Process Start Manager.");

            // Check MySQL PID
            if (ProccessHelper.IsProcessActiveByName(Constants.PROC_MYSQL, false, true, mySQLDataDir) == false)
            {
                // Started from the base path with --defaults-file pointing at mysql\my.ini under
                // the main config folder. The path is quoted so spaces in the base path survive.
                // mysqlstarted or the Exception overload of mysqlnotstarted receives the outcome.
                ProcessStartHelper.DoShellExecuteCommandProcessIDErrorResultHandler(Settings.Settings.GetBaseMampPath(),
                    "\\bin\\mysql\\bin\\mysqld.exe", " --defaults-file=\"" + Settings.Settings.GetBaseMampPath() + Constants.mainconfPath + "mysql\\my.ini" + "\"",
                    new ServiceHelper.HandleRequestWithProcessID(mysqlstarted), new ServiceHelper.HandleErrorRequest(mysqlnotstarted));
            }
            else
            {
                if (finishedrequest != null)
                {
                    SimpleLogger.Add2LogDirectly("Finished request in MySQL is ok.");
                    finishedrequest();
                }
                else
                {
                    SimpleLogger.Add2LogDirectly("Error - Finished request in MySQL is null!!");
                }
            }

            SimpleLogger.Add2LogDirectly("Finished starting processes in StartMySQL.");
        }

        /// <summary>
        /// Start-side failure: logged, then passed to simpleExceptionHandler when set.
        /// finishedrequest is not called on this path.
        /// </summary>
        private void mysqlnotstarted(Exception e)
        {
            SimpleLogger.Add2LogDirectly("Error - mysql not started in StartMySQL.");

            if (simpleExceptionHandler != null)
                simpleExceptionHandler(e);
        }

        /// <summary>
        /// Success ends the start chain; the launched PID is not kept.
        /// </summary>
        private void mysqlstarted(int ProcID)
        {
            SimpleLogger.Add2LogDirectly("Mysql has started.");
            if (finishedrequest != null)
                finishedrequest();
        }
        #endregion

        #region MAIN: STOP Services - Apache -> MySQL

        /// <summary>
        /// The web server is asked to stop with StopMySQL as its next step, so MySQL is handled
        /// only after the web server invokes it.
        /// </summary>
        private void StopApache()
        {
            request = new ServiceHelper.HandleRequest(StopMySQL);

            webServer.SetNextProgramEntity(request);
            webServer.StopProcesses();
        }

        /// <summary>
        /// Three cases, decided by which pid file matches a running MySQL. The app's own data
        /// folder is stopped with the StopMysqlCommand setting and mysqlport. The all-users DB
        /// folder is stopped as root with proMySQLPass and proMySQLPort. No match goes straight to
        /// MySQLStoppped's polling.
        /// </summary>
        private void StopMySQL()
        {
            SimpleLogger.Add2LogDirectly("Stoppping mysql process with mysqladmin.");

            request = new ServiceHelper.HandleRequest(MySQLStoppped);

            if (ProccessHelper.IsProcessActiveByName(Constants.PROC_MYSQL, false, true, mySQLDataDir))
            {
                // The setting is a format string, and {0} becomes mysqlport.
                string command = " " + string.Format(Settings.Settings.ReadAppSetting("StopMysqlCommand"), mysqlport);
                ProcessStartHelper
                    .DoShellExecuteCommandWithErrorHandler(Settings.Settings.GetBaseMampPath(),
                        "\\bin\\mysql\\bin\\mysqladmin.exe", command, request, mysqlnotstopped);
            }
            else if (ProccessHelper.IsProcessActiveByName(Constants.PROC_MYSQL, false, true, Settings.Settings.GetAllUsersDBFolder()))
            {
                // The password is quoted for the Windows command line. A null password becomes an
                // empty quoted string "" rather than a missing value.
                string command = " " + string.Format("--user=root --password={0} --port={1} shutdown", QuoteArgument(proMySQLPass), proMySQLPort);
                ProcessStartHelper
                    .DoShellExecuteCommandWithErrorHandler(Settings.Settings.GetBaseMampPath(),
                        "\\bin\\mysql\\bin\\mysqladmin.exe", command, request, mysqlnotstopped);
            }
            else
            {
                request();
            }
        }

        /// <summary>
        /// Escapes value as one Windows command-line argument. Each run of backslashes before a
        /// quote is doubled and the quote escaped, and trailing backslashes are doubled because the
        /// closing quote follows. Examples: a"b gives "a\"b", a\"b gives "a\\\"b", ab\ gives
        /// "ab\\", and null gives "".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            value = value ?? string.Empty;
            value = Regex.Replace(value, @"(\\*)""", "$1$1\\\"");
            value = Regex.Replace(value, @"(\\+)$", "$1$1");
            return "\"" + value + "\"";
        }

        /// <summary>
        /// Even when shutdown fails, finishedrequest and continuehandler are both called so waiting
        /// callers move on; only the log records the failure.
        /// </summary>
        private void mysqlnotstopped()
        {
            SimpleLogger.Add2LogDirectly("MySQL did not stop.");
            SimpleLogger.Add2LogDirectly("Please check your configuration and try again..");
            SimpleLogger.Add2LogDirectly("Please also check if you use proper root passowrd if you have changed default.");

            // notify backwards that stopping has finished
            if (finishedrequest != null)
                finishedrequest();
            if (continuehandler != null)
                continuehandler();
        }

        /// <summary>
        /// Polls up to 10 times, one second apart, until no running MySQL matches the pid file.
        /// After about ten seconds it only logs and still signals completion. Only mySQLDataDir is
        /// checked, also after the all-users folder branch.
        /// </summary>
        private void MySQLStoppped()
        {
            SimpleLogger.Add2LogDirectly("MySQL stopped. Checking if mysql is still active by name.");
            //For the MySQL server the pid-file is a by-product of the startup process: 
            //the MySQL server process writes ("dumps") the process ID of the server into this file. 
            //The pid-file is deleted when the server stops. Whether or not the server should create 
            //a pid-file at all depends on your operating system; 
            // it is portable on these platforms: Linux, OS X, Solaris, Windows.

            int iter = 0;
            while (iter < 10)
            {
                // Check MySQL PID
                if (ProccessHelper.IsProcessActiveByName(Constants.PROC_MYSQL, false, true, mySQLDataDir) == false)
                    break;

                Thread.Sleep(1000);
                iter++;
            }

            if (ProccessHelper.IsProcessActiveByName(Constants.PROC_MYSQL, false, true, mySQLDataDir))
            {
                SimpleLogger.Add2LogDirectly("MySQL did not stopped in requested time. Please try again later..");
            }

            // notify backwards that stopping has finished
            if (finishedrequest != null)
                finishedrequest();
            if (continuehandler != null)
                continuehandler();
        }
        #endregion

        #region STATIC ONLY METHODS BLOCKED and some where later called on UI main thread - as last resource
        /// <summary>
        /// Stops all exe MAMP files
        /// </summary>
        public static void StopAllMAMPExesBlockUI()
        {
            // kill mamp
            ICollection<int> pidMamp = ProccessHelper.GetProccessIDsByName(Constants.appName);
            // Every running instance of the four app executables is killed with its whole process
            // tree, on the calling thread.
            foreach (var pid in pidMamp)
            {
                ProccessHelper.KillProcessAndChildren(pid);
                SimpleLogger.Add2LogDirectly("killing mamp: " + pid.ToString());
            }
            // kill mamppro
            ICollection<int> pidMampPro = ProccessHelper.GetProccessIDsByName(Constants.appNamePRO);
            foreach (var pid in pidMampPro)
            {
                ProccessHelper.KillProcessAndChildren(pid);
                SimpleLogger.Add2LogDirectly("killing mampPRO: " + pid.ToString());
            }
            // kill systray
            ICollection<int> pidTray = ProccessHelper.GetProccessIDsByName(Constants.appSysTray);
            foreach (var pid in pidTray)
            {
                ProccessHelper.KillProcessAndChildren(pid);
                SimpleLogger.Add2LogDirectly("killing systray: " + pid.ToString());
            }

            // kill servprocManagmentMAMP
            ICollection<int> pidservpro = ProccessHelper.GetProccessIDsByName(Constants.appServprocManagment);
            foreach (var pid in pidservpro)
            {
                ProccessHelper.KillProcessAndChildren(pid);
                SimpleLogger.Add2LogDirectly("killing appServprocManagment: " + pid.ToString());
            }
        }

        /// <summary>
        /// Stops all exe MAMP files
        /// </summary>
        /// <param name="mysqlport"></param>
        public static void StopAllMAMPFreeProcessesBlockUI(int mysqlport)
        {
            // now stop all the mamp tools and appz themselves
            StopAllMAMPExesBlockUI();

            // kill systray
            ICollection<int> pidTray = ProccessHelper.GetProccessIDsByName(Constants.appSysTray);
            // A second pass over the tray name. It catches only instances that appeared or
            // survived since the pass inside StopAllMAMPExesBlockUI.
            foreach (var pid in pidTray)
            {
                ProccessHelper.KillProcessAndChildren(pid);
            }

            // eventually after that we can just stop all processes
            if (ProccessHelper.IsProcessActiveByName(Constants.PROC_APACHE))
            {
                // The Apache PID comes from its pid file; the by-name sweep below catches any
                // Apache process this misses.
                long pidApache = ProccessHelper.GetLatestProcessID(Constants.PROC_APACHE);
                ProccessHelper.KillProcessAndChildren((int)pidApache);
            }
            // A shutdown through mysqladmin is tried with fixed root credentials on the given port
            // before the forced kills below.
            string command = "--user=root --password=root --port=" + mysqlport.ToString() + " shutdown";
            ProcessStartHelper.DoShellExecuteCommandWithResultNonThread(Settings.Settings.GetBaseMampPath(),
                    "\\bin\\mysql\\bin\\mysqladmin.exe", command);

            // Kill if needed all possible free running process instances
            ICollection<int> pidApaches = ProccessHelper.GetProccessIDsByName(Constants.PROC_APACHE);
            // Any Apache or MySQL process still running by name is then killed with its tree.
            foreach (var pid in pidApaches)
            {
                ProccessHelper.KillProcessAndChildren(pid);
            }

            ICollection<int> pidMySQLs = ProccessHelper.GetProccessIDsByName(Constants.PROC_MYSQL);
            foreach (var pid in pidMySQLs)
            {
                ProccessHelper.KillProcessAndChildren(pid);
            }
        }

        /// <summary>
        /// Stops MySQL and Apache - freely - directly by name and pid
        /// </summary>
        public static void StopAllMAMPFreeProcessesBlockUISimple()
        {
            // eventually after that we can just stop all processes
            if (ProccessHelper.IsProcessActiveByName(Constants.PROC_APACHE))
            {
                // Only the PIDs from the pid files are killed: Apache's, and the first parsable
                // *.pid in the default MySQL folder. Other instances with the same names keep
                // running.
                long pidApache = ProccessHelper.GetLatestProcessID(Constants.PROC_APACHE);
                ProccessHelper.KillProcessAndChildren((int)pidApache);
            }
            if (ProccessHelper.IsProcessActiveByName(Constants.PROC_MYSQL))
            {
                long pidMySQL = ProccessHelper.GetLatestProcessID(Constants.PROC_MYSQL);
                ProccessHelper.KillProcessAndChildren((int)pidMySQL);
            }
        }

        #endregion
    }
}
