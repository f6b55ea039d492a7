/*
 * Base for the tray icon: holds log paths and the Apache port read from the settings database, and
 * supplies the actions the tray performs: opening logs, web pages and the control panel, and
 * starting or stopping servers. Starting and stopping both launch servprocManagment.exe from the
 * base folder through the shell, with "stop" as the argument for stopping. A failed launch is
 * logged and shown in a warning box.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using MAMPCore.Model;
using System.Linq;
using MAMPCore.Utility;
using MAMPROSysTray.Properties;
using MAMPCore.Settings;
using MAMPCore;

namespace MAMPROSysTray
{
    public abstract class SysTrayBase
    {
        // Server error log
        protected string mysqlerrorloglocation;
        /// <summary>
        /// Log paths copied from the settings rows by the constructor; each stays null when the
        /// table has no rows.
        /// </summary>
        protected string dnsservicelogfile;
        protected string logfilesdir;
        protected string logfilesPHP;
        protected string SMTPlogfile;
        protected string nginxlogfile;
        protected string memcachelogfile;

        // Warningdelegaterequests
        protected NetworkHelper.HandleRequest portCheckOKHandler;
        protected NetworkHelper.HandleError portCheckFailedHandler;
        protected ServiceHelper.HandleRequest finishedrequest;
        /// <summary>
        /// Stays 80 when the settings table is empty; otherwise it is taken from the settings rows.
        /// </summary>
        protected int apacheport = 80;

        /// <summary>
        /// Each AppSettings row overwrites every field in turn, so with several configurations the
        /// values come from the last row enumerated.
        /// </summary>
        public SysTrayBase()
        {
            // Changes the process-wide working directory, so relative paths used anywhere in the
            // process resolve against the base folder after construction.
            Environment.CurrentDirectory = FileManager.LocalPath(Settings.GetBaseMAMPPROFolder());
            // The handler is a static slot, so the most recently constructed instance receives
            // service start failures.
            ServicesStartManager.exceptionHandler = new ServiceHelper.HandleErrorRequest(FailedStartingService);
            SimpleLogger.Add2LogDirectly("Initializing data from user settings database.");
            Model _entities = new Model();
            var queryGetApps = _entities.AppSettingsData.Select(a => a);
            foreach (AppSettings set in queryGetApps)
            {

                this.mysqlerrorloglocation = set.mysqlerrorloglocation;
                this.dnsservicelogfile = set.dnsservicelogfile;
                this.logfilesdir = set.logfilesdir;
                this.logfilesPHP = set.logfilesPHP;
                this.apacheport = set.apacheport;
                this.SMTPlogfile = set.smtplogfile;
                this.nginxlogfile = set.NginxLogFile;
                this.memcachelogfile = set.logmemcache;
            }
            SimpleLogger.Add2LogDirectly("Finished initializing data from user settings database.");
        }

        /// <summary>
        /// Resolves the name against the base path and opens the file through the shell. It returns
        /// false, after writing the message to debug output, when the open throws. Path resolution
        /// sits outside the try, so its exceptions reach the caller.
        /// </summary>
        protected bool Open_Log(string logfilename)
        {
            string logfile = FileManager.CheckAndCreateRootedPath(logfilename, Settings.GetBaseMampPath());
            try
            {
                FileManager.ShellOpenTextFile(logfile);
                return (true);
            }
            catch (Exception exc)
            {
                Debug.WriteLine(exc.Message.ToString());
            }
            return (false);
        }

        /// <summary>
        /// On a failed launch, logs the full exception chain and shows a warning naming the page.
        /// </summary>
        protected void OpenDocumentOnSystem(string page, string param)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(page, param);
                var t = FileManager.ShellStart(startInfo);
            }
            catch (System.Exception exc)
            {
                Debug.WriteLine(exc.Message.ToString());
                SimpleLogger.Add2LogDirectly("Error could not open page.");
                SimpleLogger.Add2LogDirectly("Error:" + FileManager.GetAllMessagesFromExceptionAndInnerException(exc));
                MessageBox.Show(Resources.WindowBase_Couldnotopen + page, Resources.WindowBase_CouldnotopenTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Starts servers only when Apache, MySQL and Nginx are all inactive; if any one is
        /// running, for example only Nginx, the call stops servers instead.
        /// </summary>
        protected void StartOrStopServers()
        {
            if (!ServiceHelper.IsServiceActive(Constants.apacheservicename)
                && !ServiceHelper.IsServiceActive(Constants.mysqlservicename)
                && !ServiceHelper.IsServiceActive(Constants.servicenamenginx))
            {
                this.StartApps();
                return;
            }

            this.TerminateActiveServers(null);
        }

      /// <summary>
      /// The no-argument form of the launch that TerminateActiveServers makes with "stop".
      /// </summary>
      private void StartApps()
      {
          OpenDocumentOnSystem(Settings.GetBaseMAMPPROFolder() + "servprocManagment.exe", "");
      }

        private void StartingProcessOK(string result)
        {
        }

        private void StartingProcessError(Exception e)
        {
        }

        // Checks active or start services 

        protected void PortChecksOK()
        {
            // Only the pro version starts services here, passing finishedrequest and whether the
            // DNS service is needed.
            if (Settings.IsProVersion())
            {
                bool isDNS = Settings.IsDNSServiceNeeded();
                ServicesStartManager ssm = new ServicesStartManager(finishedrequest, isDNS);
                ssm.StartServices();
            }
        }


        protected void PortChecksFailed(string app, int port)
        {
            return;
        }

        protected void FinishedStart()
        {
             return;
        }

        protected void TerminateActiveServers(ServiceHelper.HandleRequest request)
        {
            this.OpenDocumentOnSystem(Settings.GetBaseMAMPPROFolder() + "servprocManagment.exe", "stop");
        }

        protected void StopServiceFailed(Exception exc)
        {
            SimpleLogger.Add2LogDirectly("Error: Could not stop services. Please check your configuration and if you have proper rights to stop services.");
            SimpleLogger.Add2LogDirectly("Error:" + FileManager.GetAllMessagesFromExceptionAndInnerException(exc));
        }

        /// <summary>
        /// Shows the modal warning before logging, so the log line is written only after the user
        /// dismisses the box.
        /// </summary>
        private void FailedStartingService(Exception e)
        {
            MessageBox.Show(Resources.ControlPanel_Couldnotstartservices, Resources.ControlPanel_TabPHPErrors, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            SimpleLogger.Add2LogDirectly("Error:" + FileManager.GetAllMessagesFromExceptionAndInnerException(e));
        }

        // Opens MAMP(pro) control panel
        protected void OpenMAMPApp()
         {
                try
                {
                    // Prefers MAMPPRO.exe and switches to ZENVOFEN.exe when it is absent; the
                    // second path is not checked, so a start failure there is only logged.
                    string cppath = Settings.GetBaseMAMPPROFolder() + "\\MAMPPRO.exe";

                    if (!FileManager.FileExists(cppath))
                    {
                        SimpleLogger.Add2LogDirectly("MAMPPRO executable does not exist, tring ZENVOFEN executable.");
                        cppath = Settings.GetBaseMAMPPROFolder() + "\\ZENVOFEN.exe";
                    }
                    SimpleLogger.Add2LogDirectly("MAMPPRO executable trying start: " + cppath);
                    Process.Start(FileManager.LocalPath(cppath), null);
                }
                catch (Exception e)
                {
                    SimpleLogger.Add2LogDirectly("Error:" + FileManager.GetAllMessagesFromExceptionAndInnerException(e));
                }
         }

        // Opens default start page from MAMPPRO.
        protected void OpenMAMPStartPage()
        {
            string port = apacheport.ToString();

            int value = Convert.ToInt32(Regex.Replace(port, "[^0-9]", string.Empty));

            string portstr = ":" + value.ToString();

            this.OpenDocumentOnSystem("http://localhost" + portstr + "/MAMP/", "");
        }
    }

}
