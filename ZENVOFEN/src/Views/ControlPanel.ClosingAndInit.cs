namespace ZENVOFEN.Views
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.ServiceProcess;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Timers;
    using System.Windows;
    using System.Windows.Media.Effects;
    using System.Windows.Threading;    
    using MahApps.Metro.Controls;
    using MahApps.Metro.Controls.Dialogs;
    using MAMPCore;    
    using MAMPCore.Model;
    using MAMPCore.Utility;
    using static MAMPCore.Utility.NetworkHelper;
    using MAMPCore.Settings;
    using ZENVOFEN.Properties;
    using ZENVOFEN.Services;
    using ZENVOFEN.Windows;    
    using Exception = System.Exception;
    using Infrastructure.Services;
    using ZENVOFEN.Utility;
    using CloudOperations = ZENVOFEN.Utility.CloudOperations;
    using Prism.Events;
    using AutoMapper;
    using MAMPCore.Interfaces;
    using System.Security.AccessControl;
    using System.Security.Principal;
    public partial class ControlPanel : WindowBase
    {
        #region EventClosing
        /// <summary>
        /// Handles the Closing event of the MainWindow control.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The <see cref="CancelEventArgs"/> instance containing the event data.
        /// </param>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            bool anyDirtyDocument = false;
            Window firstDirtyDocument = null;            

            // Check if programmer edit dirty files
            if (data.SavingIsEnabled)
            {
                // Only the clickedNo flag is read after the modal dialog returns. Any other way of
                // dismissing it lets the close go on to the next check.
                var dialog = new MessageBoxIconOkCancel(true, Properties.Resources.ControlPanel_haveenteredchanges, string.Empty, Properties.Resources.ControlPanel_SavechangesTitle);
                var result = dialog.ShowDialog();
                if (dialog.clickedNo)
                {
                    // Cancelling and returning here keeps the window open, and none of the later
                    // steps run: no relaunch, no browser shutdown, no server stop.
                    e.Cancel = true;
                    return;
                }
            }
            // Check for Cloud operations
            if (data.HostsCollection.Where(x => x.IsCloudWorking).ToList().Count > 0)
            {
                // A single host with IsCloudWorking set is enough to raise this prompt. No cancels
                // the close; Yes continues shutting down while that work is still flagged.
                if (System.Windows.MessageBox.Show("MAMP PRO is currently working with Cloud data. Are you sure that you want to exit MAMP PRO?",
                                                   "Cloud operations", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }
            // Editor documents are checked before the restart launch and the Cef shutdown.
            anyDirtyDocument = windowmanager.CheckIfAnyFileIsDirty();
            // The branch below depends only on this window reference. A null result means no
            // editor window reports unsaved content.
            firstDirtyDocument = windowmanager.GetFirstWindowUnsaved();
            if (firstDirtyDocument != null)
            {
                // Now we have found the first document that is not saved, show this to the user and stop shutting the application down.
                // If options is set to always save, no prompt..
                if (data.EditorSaveAuto)
                {
                    // With auto-save on, every document is saved without a prompt and shutdown
                    // continues.
                    windowmanager.SaveAllDocuments();
                }
                else
                {
                    // ZENVOFEN don't exit...
                    e.Cancel = true;
                    (firstDirtyDocument.DataContext as ZENVOFEN.ViewModels.Workspace).MessageOnActivate = "File is not saved. Please save file before exiting MAMP PRO.";
                    // A hidden editor window is made visible before Activate, so the user actually
                    // sees the message placed on its Workspace data context.
                    if(!firstDirtyDocument.IsVisible) firstDirtyDocument.Visibility = Visibility.Visible;
                    firstDirtyDocument.Activate();
                    return;
                }
            }
            // Restart MAMP PRO
            if (RestartMAMPPRO)
            {
                log.Add2Log(LogLevels.info, "Restarting MAMP PRO.");
                // The main assembly's location is the executable being relaunched. The new process
                // is started before this instance finishes closing, with an empty argument string
                // and the tag "restart".
                var exepath = Application.ResourceAssembly.Location;
                log.Add2Log(LogLevels.info, "exepath: " + exepath);
                ProcessStartHelper.DoStartProcessShowWindowFromBackground(exepath, string.Empty, "restart");
            }
            // Shut down Cef
            CefSharp.Cef.Shutdown();
            // This point is reached only after every earlier check has let the close proceed, so
            // unloading the editor windows happens last among the editor steps.
            windowmanager.UnloadAllWindows();
            // Close subwindows
            if (overviewWnd != null)
            {
                // Each subwindow field is null-checked, hidden if visible, then closed. The assets
                // and scratch-pad windows below follow the same pattern.
                if (overviewWnd.IsVisible)
                {
                    overviewWnd.Hide();
                }
                overviewWnd.Close();
            }
            if (assetsWnd != null)
            {
                if (assetsWnd.IsVisible)
                {
                    assetsWnd.Hide();
                }
                assetsWnd.Close();
            }
            if (scrapPadWnd != null)
            {
                if (scrapPadWnd.IsVisible)
                {
                    scrapPadWnd.Hide();
                }
                scrapPadWnd.Close();
            }
            // The flag is cleared once the relaunch has been issued, so it does not carry over to
            // a later close.
            RestartMAMPPRO = false;
            log.Add2Log(LogLevels.finalized, "Closing MAMP PRO application.");
            // Registry failures are logged inside SaveMainWindowPosition and never stop the close.
            SaveMainWindowPosition();
            if (data.StopWhenMAMPStop)
            {
                // The servers are stopped with a null follow-up request and folder-rights changes
                // switched off. The stored MySQL password passes through basicconverttodec before
                // it is handed on.
                this.ShowLoadingIndicatorUI();
                TerminateActiveServers(null, MAMPMySQLPort, MAMPMySQLDataDir, webserver, ChangeAccessRightsForFilesAndFoldersForServiceUser, false, MAMPCore.Utility.Conversions.basicconverttodec(data.mysqlpassword), data.mysqlport, data.IsSMTPEnabled);
            }
            else
            {
              // When servers are left running, no stop is attempted and the exit path finishes
              // here.
              FinishedStartStopServersForExit();
            }
        }

        /// <summary>
        ///  Save the main window position on close
        /// </summary>
        private void SaveMainWindowPosition()
        {
            string MAMPProRegPath = MAMPCore.ConfiguratorFour.GetRegistryPathForMAMPPRO();
            try
            {
                // The key is named for the not-maximized state, so a maximized window writes
                // "False". Top, Left, Height and Width are left as last written, which keeps the
                // previous normal-size geometry.
                if (WindowState == WindowState.Maximized)
                {
                    MAMPCore.Settings.Settings.SetRegistryKey(MAMPProRegPath, Constants.registryNotMaximized, false.ToString());
                }
                else
                {
                    // Example: a normal window at Top 100, Left 50, Height 700, Width 1000 writes
                    // "True", "100", "50", "700" and "1000" under the same registry path.
                    MAMPCore.Settings.Settings.SetRegistryKey(MAMPProRegPath, Constants.registryNotMaximized, true.ToString());
                    MAMPCore.Settings.Settings.SetRegistryKey(MAMPProRegPath, Constants.registryWindowTop, Top.ToString());
                    MAMPCore.Settings.Settings.SetRegistryKey(MAMPProRegPath, Constants.registryWindowLeft, Left.ToString());
                    MAMPCore.Settings.Settings.SetRegistryKey(MAMPProRegPath, Constants.registryWindowHeight, Height.ToString());
                    MAMPCore.Settings.Settings.SetRegistryKey(MAMPProRegPath, Constants.registryWindowWidth, Width.ToString());
                }
            }
            catch (Exception exp)
            {
                // Any exception from the registry writes is logged with its inner messages and
                // swallowed, so closing continues.
                log.Add2Log(LogLevels.error, "Error in saving window position in registry save method.");
                log.Add2Log(LogLevels.error, MAMPCore.Utility.FileManager.GetAllMessagesFromExceptionAndInnerException(exp));
            }
        }
        #endregion

        /// <summary>
        /// The bool argument is ignored; this overload only gives the parameterless finish a
        /// signature that fits a bool callback.
        /// </summary>
        private void FinishedStartStopServersForExit(bool res)
        {            
            FinishedStartStopServersForExit();
        }

        private void FinishedStartStopServersForExit()
        {
        }

        #region Init Methods
        /// <summary>
        /// Do the main init.
        /// </summary>
        private void DoMainInit()
        {
            // The registry keys are written before the folder, service and hosts-file checks run.
            InitilizeRegistry();
            CheckAllDirectoriesAndFolders();
        }

        /// <summary>
        /// Standard init for the registry, nothing special.
        /// </summary>
        private void InitilizeRegistry()
        {
            
            // Builds a key path of the form software branch\company\app\ from constants, always
            // ending in a backslash.
            string MAMPProRegPath = Constants.registrySoftwareBranch + @"\" + Constants.companyName + @"\" + Constants.appName + @"\";
            // Marks the installation with the value "1" and records the base installation path
            // next to it.
            MAMPCore.Settings.Settings.SetRegistryKey(MAMPProRegPath, Constants.registryIsPro, "1");
            MAMPCore.Settings.Settings.SetRegistryKey(MAMPProRegPath, Constants.registryMAMPPathKey, Settings.GetBaseMampPath());
        }

        /// <summary>
        /// Check if the MAMP PRO folders and services are present.
        /// Also check the write access to and from for hosts file.
        /// </summary>
        private void CheckAllDirectoriesAndFolders()
        {
            var pro = new ProVersionFileStructureManager();
            bool AllFoldersPresent = pro.AreAllMAMPPROFoldersPresent();
            bool ProServicesPresent = pro.AreAllMAMPPROServicesInstalledExt();            
            // A hosts file that cannot be written produces a blocking error box, but
            // initialization still continues to the access-rights check.
            if (!this.CheckIfHostsFileIsWriteable())
            {
                ShowErrorHostsFileBlocked();
            }            
            CheckFileAccessRights();
        }

        private void CheckFileAccessRights()
        {
            log.Add2Log(LogLevels.info, "Public MAMPPRO folder: " + Settings.GetAllUsersMAMPFolder());
            log.Add2Log(LogLevels.info, "Get current user MAMPPRO folder: " + Settings.GetCurrentUserMAMPFolder());
            // The folder check runs on a background worker. BackgroundWorker throws
            // InvalidOperationException if RunWorkerAsync is called while that worker is still
            // busy.
            workerCheckWorkingFolders.RunWorkerAsync();
        }

     /// <summary>
        /// Shows the error hosts file blocked.
        /// </summary>
        private void ShowErrorHostsFileBlocked()
        {
            // The message box is modal, so CheckAllDirectoriesAndFolders waits here until the user
            // presses OK.
            log.Add2Log(LogLevels.error, "Hosts file write is blocked! Probably Antivirus blocks writing to hosts file or problem with permissions.");
            System.Windows.MessageBox.Show(Properties.Resources.ControlPanel_HostsFileBlocked, Properties.Resources.ControlPanel_HostsFileBlockedCaption, MessageBoxButton.OK, MessageBoxImage.Error);
        }
        /// <summary>
        /// Method to check the write access to the Hosts File.
        /// No write access and a running app would cause the apache start problem.
        /// </summary>
        /// <returns>
        /// Blocked write.
        /// </returns>
        public bool CheckIfHostsFileIsWriteable()
        {
            // Environment.SystemDirectory has no trailing separator, so
            // Constants.hostsfilelocation must supply the leading one for the path to be valid.
            string hostsFile = Environment.SystemDirectory + Constants.hostsfilelocation;
            
            try
            {
                // A missing hosts file is only logged and the method still returns true, so
                // absence is not treated as a blocked write.
                if (FileManager.FileExists(hostsFile))
                {
                    // OpenWrite opens the file for writing without truncating it, and nothing is
                    // written. The empty using block only proves write access and releases the
                    // handle at once.
                    using (var stream = File.OpenWrite(hostsFile))
                    {
                    }
                }
                else
                {
                    log.Add2Log(LogLevels.error, "Hosts file does not exist!");
                }
            }
            catch (Exception ex)
            {
                log.Add2Log(LogLevels.error, "Could not open file for write '" + hostsFile + "'. Blocked write.");
                log.Add2Log(LogLevels.error, FileManager.GetAllMessagesFromExceptionAndInnerException(ex));
                // Any exception, such as access denied or a sharing violation, counts as blocked
                // and yields false.
                return false;
            }

            return true;
        }
     
        #endregion

        #region UI Events
        /// <summary>
        /// The web start_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void WebStart_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Handles the Click event of the StartAll control.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.
        /// </param>
        private void StartAll_Click(object sender, RoutedEventArgs e)
        {
            // One button serves for both start and stop; StartOrStopServers decides which from the
            // current server state.
            StartOrStopServers();
        }

        /// <summary>
        /// Handles the Click event of the SaveAll_Click control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void SaveAll_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is saved directly here; the user's choice in the restart dialog decides how
            // ApplyChangesAndRestartServers is called.
            this.ShowRestartDialog();
        }

        private void RevertAll_Click(object sender, RoutedEventArgs e)
        {
            // The near-empty task lets the confirmation prompt run after the click handler has
            // returned. The prompt is scheduled on the UI context captured here, which works
            // because a click handler runs on the UI thread.
            Task task = Task.Factory.StartNew(() =>
            {
                Thread.Sleep(1);
            });
            Task continuation = task.ContinueWith((continuation2) =>
            {
                // OK reloads the model from the database, clears the changed-state flag and
                // rebuilds the clone data. Cancel leaves the current edits untouched.
                if (System.Windows.MessageBox.Show(Properties.Resources.ControlPanel_discardchanges, Properties.Resources.ControlPanel_Discardsavechanges, MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                {
                    ModelRepository.InitilizeData(data as Infrastructure.Services.Model);
                    data.DataContextChangedState = false;
                    InitializeCloneDataFromDbContext();
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
            // This continuation runs on the default scheduler, which means the thread pool, and
            // only adds a brief pause before the final step.
            Task postpone = continuation.ContinueWith((continuation2) =>
            {
                Thread.Sleep(1);
            });
            // This step runs on the UI context whether the user chose OK or Cancel.
            // SingleOrDefault throws if more than one host has id 1, and that exception stays
            // inside the task.
            Task complete = postpone.ContinueWith((continuation2) =>
            {
                //Return to Localhost if exists
                VirtualHosts localhost = data.HostsCollection.SingleOrDefault(x => x.id == 1);
                if (localhost != null)
                {
                    data.SelectedVirtualHost = localhost;
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Shows the restart dialog.
        /// </summary>
        private async void ShowRestartDialog()
        {
            // Three buttons map to Affirmative, Negative and FirstAuxiliary, and the colour scheme
            // follows this window's dialog options.
            var mySettings = new MetroDialogSettings()
            {
                AffirmativeButtonText = "Yes",
                NegativeButtonText = "No",
                FirstAuxiliaryButtonText = "Cancel",
                ColorScheme = MetroDialogOptions.ColorScheme
            };

            MessageDialogResult result = await DialogManager.ShowMessageAsync(this, Properties.Resources.ControlPanel_restartserverstitle, Properties.Resources.ControlPanel_restartservers, MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary, mySettings);

            // Yes and No both apply changes, differing only in the third argument, true or false.
            // Cancel, the auxiliary result, does nothing.
            if (result == MessageDialogResult.Affirmative)
                this.ApplyChangesAndRestartServers(null, null, true);
            else if (result == MessageDialogResult.Negative)
                this.ApplyChangesAndRestartServers(null, null, false);
        }

        #endregion

        #region Server control Logic


        /// <summary>
        /// The start or stop servers.
        /// </summary>
        private void StartOrStopServers()
        {
            // Servers are started only when the Apache service, the webserver object and the MySQL
            // service all report not running. Example: Apache service stopped but MySQL service
            // running leads to the stop path.
            if (!ServiceHelper.IsServiceActive(Constants.apacheservicename) && !this.IsRunningWebserver()
                                                                          && !ServiceHelper.IsServiceActive(Constants.mysqlservicename))
            {
                StartApps();
            }
            else
            {
                // If Apache webhost is done, kill Apache, and MySQL also...
                if (webserver == null)
                {
                    // A null webserver is only logged. TerminateActiveServers is still called and
                    // logs the null again, with a stack trace.
                    log.Add2Log(LogLevels.error, "Error - Web Server is null in ControlPanel.");
                }
                // A null request means no configure or restart step is handed on after stopping.
                TerminateActiveServers(null, MAMPMySQLPort, MAMPMySQLDataDir, webserver, ChangeAccessRightsForFilesAndFoldersForServiceUser, false, MAMPCore.Utility.Conversions.basicconverttodec(data.mysqlpassword), data.mysqlport, data.IsSMTPEnabled);
            }
        }



        /// <summary>
        /// Check if Apache webserver is running.
        /// </summary>
        /// <returns>
        /// The is running webserver.
        /// </returns>
        private bool IsRunningWebserver()
        {
            // A missing webserver object counts as not running instead of throwing.
            if (webserver == null)
                return false;
            return webserver.IsRunning();
        }

        /// <summary>
        /// The is webserver name.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        private bool IsWebserverName(string name)
        {
            if (webserver == null)
                return false;
            // The comparison is an exact, case-sensitive string equality.
            return webserver.GetName() == name;
        }

        /// <summary>
        /// Start the Apps...
        /// </summary>
        protected void StartApps()
        {
            try
            {
                if (changeStartStopButtonState != null)
                {
                    log.Add2Log(LogLevels.info, "Change Start Stop Button State.");
                    // The button-state delegate is invoked with 0 before startup begins. A null
                    // delegate is skipped, as is the loading indicator below.
                    changeStartStopButtonState(0);
                }
                if (showLoadingIndicator != null)
                    showLoadingIndicator();
                // The real start work happens in StartAppsContinue, passed here as a callback.
                // Only exceptions thrown synchronously by this method are caught here; the
                // callback has its own handler.
                ClearLogsOnStartup(StartAppsContinue);
            }
            catch (Exception exp)
            {
                log.Add2Log(LogLevels.error, "Error in start servers.");
                log.Add2Log(LogLevels.error, MAMPCore.Utility.FileManager.GetAllMessagesFromExceptionAndInnerException(exp));
            }
        }

        private void StartAppsContinue()
        {
            try
            {
                log.Add2Log(LogLevels.info, "Start Apps, first checking ports.");
                int apacheport, mysqlport, sslport, smtpPort;
                bool smtpIseEnabled;
                // Each row read resets the static AutoMapper configuration and maps a detached
                // copy into appDataSettings, so the last row wins. With no rows, appDataSettings
                // keeps whatever it held before.
                using (var context = new Infrastructure.Services.Model())
                {
                    var AppSettingsData = from a in context.AppSettingsData
                                          select a;
                    foreach (AppSettings appSet in AppSettingsData)
                    {
                        Mapper.Reset(); Mapper.Initialize(cfg => cfg.CreateMap<AppSettings, AppSettings>());
                        appDataSettings = Mapper.Map<AppSettings, AppSettings>(appSet);
                    }
                }
                // This check only chooses what gets logged; the assignments below run in both
                // cases.
                if (appDataSettings != null)
                {
                    log.Add2Log(LogLevels.info, "apacheport:" + appDataSettings.apacheport.ToString());
                    log.Add2Log(LogLevels.info, "mysqlport:" + appDataSettings.mysqlport.ToString());
                    log.Add2Log(LogLevels.info, "sslport:" + appDataSettings.sslport.ToString());
                    log.Add2Log(LogLevels.info, "smtpRelayPort:" + appDataSettings.smtpRelayPort.ToString());
                }
                else
                {
                    log.Add2Log(LogLevels.error, "App settings are not valid??");
                }
                apacheport = appDataSettings.apacheport;
                mysqlport = appDataSettings.mysqlport;
                sslport = appDataSettings.sslport;
                smtpPort = appDataSettings.smtpRelayPort;
                smtpIseEnabled = appDataSettings.IsSMTPEnabled;
                log.Add2Log(LogLevels.info, "Starting checking ports from base.");
                // A null success handler is only logged and is still passed to the port checker.
                if (portCheckOKHandler == null)
                {
                    log.Add2Log(LogLevels.error, "Port Checking Handler is null?.");
                }
                // The checker receives the host controller, the success and failure callbacks, the
                // core ports, the SMTP flag, and the memcached and Nginx activation flags with
                // their ports.
                var portHandler = new MAMPCore.Utility.CheckAllPorts(hostController, portCheckOKHandler, portCheckFailedHandler, 
                    apacheport, 
                    mysqlport, 
                    sslport, 
                    smtpPort, smtpIseEnabled,
                    appDataSettings.ActivateMemcached,
                    appDataSettings.memcachePort,
                    appDataSettings.ActivateNginx,
                    appDataSettings.NginxPort,
                    appDataSettings.NginxSSLport);
                // From here the flow continues through portCheckOKHandler or
                // portCheckFailedHandler, not through this method.
                portHandler.StartCheckingPorts();
            }
            catch (Exception exp)
            {
                log.Add2Log(LogLevels.error, "Exception during servers start.");
                log.Add2Log(LogLevels.error, MAMPCore.Utility.FileManager.GetAllMessagesFromExceptionAndInnerException(exp));
            }
        }

        /// <summary>
        /// Terminate all running servers, scorced earth pattern.
        /// </summary>
        /// <param name="request">
        /// The request.
        /// </param>
        /// <param name="mysqlport">
        /// The mysqlport.
        /// </param>
        /// <param name="mysqlDBdir">
        /// The mysql db dir.
        /// </param>
        protected void TerminateActiveServers(ServiceHelper.HandleRequestWithBool request, int mysqlport, string mysqlDBdir, IWebServer webServer, ServiceHelper.HandleRequestWithBoolAndDelegateAsArgumentAndBool requestChangeFoldersFilesAccessRights,bool changeFolderFileRights, string MampPROMySQLPassword = "root", int MampPROMySQLProcessPort = 8889, bool IsSMTPEnabled = true)
        {
            if (showLoadingIndicator != null)
                showLoadingIndicator();
            // stoppedMAMPProcesses is given as the completion callback. The request, the
            // access-rights handler and its flag are carried along with the active-server list,
            // the all-users DB folder and both web process objects.
            MAMPCore.Utility.ProccessStartManagerFour psmanager = new MAMPCore.Utility.ProccessStartManagerFour(stoppedMAMPProcesses, request, mysqlport, requestChangeFoldersFilesAccessRights,changeFolderFileRights, data.ActiveServers, mysqlDBdir, Settings.GetAllUsersDBFolder(), MampPROMySQLPassword, MampPROMySQLProcessPort, IsSMTPEnabled, webprocserverApache, webprocserverNginx);
           
            // A null webserver is logged together with the current stack trace to show the caller,
            // but the stop still goes ahead.
            if (webServer == null)
            {
                log.Add2Log(LogLevels.error, "Error - Web Server is null in WindowBase on TerminateActiveServers.");
                var st = new StackTrace();
                log.Add2Log(LogLevels.error, "Error StackTrace:" + st.ToString());
            }
            // The stop is started with a null first argument and the given webserver.
            psmanager.StopProcessesParallel(null, webServer);
        }

        /// <summary>
        /// Handler when all MAMPPRO processes been stopped.
        /// </summary>
        /// <param name="request"></param>
        private void stoppedMAMPProcesses(ServiceHelper.HandleRequestWithBool request, MAMPCore.Utility.ServiceHelper.HandleRequestWithBoolAndDelegateAsArgumentAndBool changeFoldersHandler,bool changeFolderFileRights, bool IsSMTPEnabled)
        {
            // Only in service-oriented mode does stopping continue into the services. Otherwise
            // this callback does nothing more, and the request is not forwarded from here.
            if (this.ServiceOriented())
            {
                if (changeStartStopButtonState != null)
                    changeStartStopButtonState(1);
                if (showLoadingIndicator != null)
                    showLoadingIndicator();
                // DNS need is queried afresh on every stop.
                bool isDNSneeded = Settings.IsDNSServiceNeeded();

                // The manager uses appDataSettings as loaded by StartAppsContinue, finishedrequest
                // as its completion callback, and the per-server activation flags from data.
                MAMPCore.Utility.ServicesStartManagerFour serviceManager = new MAMPCore.Utility.ServicesStartManagerFour(appDataSettings, finishedrequest, isDNSneeded, changeFoldersHandler,changeFolderFileRights, data.ActiveServers, IsSMTPEnabled,data.ActivateApache,data.ActivateNginx,data.ActivateMySQL,data.ActivateDynDNS );              
                // The follow-up request, such as ConfigureConfAndRestart, is handed to
                // StopServices.
                serviceManager.StopServices(request);
            }
        }

        #endregion

        #region Helper Methods
        /// <summary>
        /// The start configurator.
        /// </summary>
        /// <param name="startapps">
        /// The startapps.
        /// </param>
        protected void StartConfigurator(bool startapps)
        {
            if (this.showLoadingIndicator != null)
                this.showLoadingIndicator();
            // First create the configuration.conf file.            
            string newMAMPPath = this.GetBaseMampPath();
            // Example: a base path of C:\MAMP becomes C:\MAMP\ before it is logged.
            if (!newMAMPPath.EndsWith(@"\"))
            {
                newMAMPPath += @"\";
            }

            log.Add2Log(LogLevels.info, "path is: " + newMAMPPath);
            Task task = Task.Factory.StartNew(() =>
            {
                // Configuration is generated off the UI thread from the all-users folder.
                MAMPCore.ConfiguratorFour configurator = new MAMPCore.ConfiguratorFour(Settings.GetAllUsersMAMPFolder(),true);
                configurator.LoadAppPredefineds();
                Debug.WriteLine("Finished reconfiguration.");
            });
            // This continuation runs whether or not the task faulted. A fault is logged, and the
            // flow still reaches the UI step.
            task.ContinueWith((obj) =>
            {
                if (obj.Exception != null)
                {
                    log.Add2Log(LogLevels.error, "There was an error in configuration create.");
                    log.Add2Log(LogLevels.error, MAMPCore.Utility.FileManager.GetAllMessagesFromExceptionAndInnerException(obj.Exception));
                }
                // Dispatcher.Invoke blocks the pool thread until the UI work below has finished.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    // startapps true goes back into the full start sequence. Otherwise the
                    // indicator is hidden and only the registered handlers run.
                    if (startapps)
                    {
                        StartApps();
                    }
                    else
                    {
                        if (hideLoadingIndicator != null)
                            hideLoadingIndicator();
                        //only when import
                        if (handlerSaveBeforeExtraAdding != null && hostBeforeExtraAdding != null)
                            handlerSaveBeforeExtraAdding(hostBeforeExtraAdding);

                        if (configurationDoneHandlerFunc != null)
                        {
                            Debug.WriteLine("Executing handler after auto-generating host.");
                            log.Add2Log(LogLevels.info, "Executing handler after auto-generating host.");
                            configurationDoneHandlerFunc();
                        }
                    }
                }));
            });
        }

        /// <summary>
        /// Open the document on system.
        /// </summary>
        /// <param name="page">
        /// The page.
        /// </param>
        /// <returns>
        /// The open document on system.
        /// </returns>
        protected bool OpenDocumentOnSystem(string page)
        {
            try
            {
                // On .NET Framework, Process.Start with a single string uses the shell, so a URL
                // or a document opens in its associated program.
                Process.Start(page);
                return true;
            }
            catch (Exception)
            {
                // Any failure shows a warning naming the page, and the method returns false.
                System.Windows.MessageBox.Show(Properties.Resources.WindowBase_Couldnotopen + " " + page, Properties.Resources.WindowBase_CouldnotopenTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }

            return false;
        }

        /// <summary>
        /// Apply the changes from the Document Root settings.
        /// </summary>
        /// <param name="removeservers">
        /// The removeservers.
        /// </param>
        /// <param name="mysqlport">
        /// The mysqlport.
        /// </param>
        /// <param name="MAMPMySQLDataDir">
        /// The MAMPMySQLDataDir.
        /// </param>
        /// <param name="webserver">
        /// The web server.
        /// </param>
        /// <param name="CheckPHPVersionsPresenceFCGIMode">
        /// The CheckPHPVersionsPresenceFCGIMode.
        /// </param>
        /// <param name="restart">
        /// The restart.
        /// </param>
        /// <returns>
        /// The apply changes.
        /// </returns>
        protected bool ApplyChanges(bool removeservers, int mysqlport, string MAMPMySQLDataDir, IWebServer webserver,ServiceHelper.HandleRequestWithBoolAndDelegateAsArgumentAndBool requestChangeFoldersFilesAccessRights, MAMPCore.Utility.ServiceHelper.HandleRequest CheckPHPVersionsPresenceFCGIMode,bool restart = true, bool changeFolderFileRights = false, string MampProMysqlpassword = "root", int MampProMysqlport = 8889, bool IsSMTPEnabled = true)
        {
            try
            {
                // The PHP version check, when supplied, runs before anything is stopped or
                // reconfigured.
                if (CheckPHPVersionsPresenceFCGIMode != null) CheckPHPVersionsPresenceFCGIMode();
               // ConfigureConfAndRestart fits the bool request delegate and becomes the step run
               // after the servers stop.
               ServiceHelper.HandleRequestWithBool request = this.ConfigureConfAndRestart;
                //pre save restart
                DoPreSaveRestartConfiguration();
                //cloud
                UpdateNamesOnCloud();
                //from config 
                if (restart)
                {
                    log.Add2Log(LogLevels.info, "Stopping services");
                    // The stop receives the configure request, so configuration and restart follow
                    // from the stop callbacks.
                    TerminateActiveServers(request, mysqlport, MAMPMySQLDataDir, webserver, requestChangeFoldersFilesAccessRights,changeFolderFileRights, MampProMysqlpassword, MampProMysqlport, IsSMTPEnabled);
                }
                else
                {
                    // Without a restart, the access-rights handler is called directly with false
                    // for both flags. ChangeAccessRightsForFilesAndFoldersForServiceUser would
                    // then call ConfigureConfAndRestart(false), which regenerates configuration
                    // without starting the apps.
                    requestChangeFoldersFilesAccessRights(false, this.ConfigureConfAndRestart,false);
                }
                // True only means no exception was thrown while these steps were being launched.
                return true;
            }
            catch (Exception e)
            {
                // Exceptions go only to debug output, and the caller gets false.
                System.Diagnostics.Debug.WriteLine(e.Message.ToString());
            }

            return false;
        }

        private void UpdateNamesOnCloud()
        {
            // Cloud work is started only when there are pending renames.
            if (changeCloudNamesList.Count > 0)
            {
                // data.IsCloudWorking is set before the background task starts and is not cleared
                // within this method.
                data.IsCloudWorking = true;
                Task task = Task.Factory.StartNew(() =>
                {                    
                    CloudOperations co = new CloudOperations(log, data, null, CloudLayerChangeState, CloudLayerSetMessage, PostProgressInit, PostProgressChange, PostMessageHandler, SaveMetaData, MessageCloudChanges, eventAggregator);
                    co.handlerAfterCloudNameChange = CloudOperationSaveHostAfter;
                    
                    foreach (var clObj in changeCloudNamesList)
                    {
                        // An entry is skipped when either name is empty or the two names are
                        // equal.
                        if (!string.IsNullOrEmpty(clObj.newName) && !string.IsNullOrEmpty(clObj.oldName) && clObj.oldName!=clObj.newName)
                        {
                            Task t = co.ChangeFileOnCloud(clObj.newName, clObj.oldName, clObj.GUID);
                            // Waiting on each rename keeps them sequential inside the background
                            // task.
                            t.Wait();
                        }
                    }
                });
            }   
        }

        private void DoPreSaveRestartConfiguration()
        {
            // The list is replaced on every call, so entries from an earlier apply are dropped.
            changeCloudNamesList = new List<CloudOldNameNewName>();
            // A host qualifies only with a changed local server name, a cloud file id and, below,
            // CloudNameChange set.
            List<VirtualHosts> renameHosts = data.HostsCollection.Where(x => x.LocalServerNameChanged && !string.IsNullOrEmpty(x.cloudFileId)).ToList();
            foreach (VirtualHosts host in renameHosts)
            {
                if (host.CloudNameChange)
                {
                    CloudOldNameNewName cloudRen = new CloudOldNameNewName();
                    string newName = host.servername;
                    cloudRen.cloudFileId = host.cloudFileId;
                    // Example: a host whose CloudNameForChangedHost is "a.local" and whose
                    // servername is "b.local" yields an entry with oldName "a.local" and newName
                    // "b.local".
                    cloudRen.oldName = host.CloudNameForChangedHost;
                    cloudRen.newName = newName;
                    cloudRen.GUID = host.GUID;
                    changeCloudNamesList.Add(cloudRen);
                }
            }
        }

        /// <summary>
        /// Configure the conf files and restart the apps.
        /// </summary>
        /// <param name="startapps">
        /// The startapps.
        /// </param>
        protected void ConfigureConfAndRestart(bool startapps = true)
        {
            // The default true makes this, when used as a stop follow-up, regenerate configuration
            // and then start the apps.
            log.Add2Log(LogLevels.info, "Start  ConfigureConfAndRestarting Servers");
            if (this.showLoadingIndicator != null)
                this.showLoadingIndicator();
            // StartConfigurator shows the loading indicator again, so it stays up through
            // reconfiguration.
            this.StartConfigurator(startapps);
        }

        /// <summary>
        /// The service run.
        /// </summary>
        /// <param name="serviceName">
        /// The service name.
        /// </param>
        /// <returns>
        /// The service run.
        /// </returns>
        protected bool ServiceRun(string serviceName)
        {
            try
            {
                ServiceController sc = new ServiceController();
                sc.ServiceName = serviceName;

                // Status is compared as its enum name string against the constant.
                string serviceStatus = sc.Status.ToString();

                // Only a stopped service is started. Running, pending or paused states return
                // false, and true comes back as soon as Start is requested, without waiting.
                if (serviceStatus == Constants.serviceStatusStopped)
                {
                    sc.Start();
                    return true;
                }
            }
            catch (Exception e)
            {
                // A service that does not exist makes Status throw; that error goes to debug
                // output, and the method returns false.
                Debug.WriteLine(e.Message.ToString());
            }

            return false;
        }

        protected bool ServiceRun(string serviceName, MAMPCore.Utility.ServiceHelper.HandleRequest request)
        {
            try
            {
                ServiceController sc = new ServiceController();
                sc.ServiceName = serviceName;

                string serviceStatus = sc.Status.ToString();

                if (serviceStatus == Constants.serviceStatusStopped)
                {
                    sc.Start();
                    // WaitForStatus has no timeout here, so the calling thread blocks until the
                    // service is running, and only then is request invoked.
                    sc.WaitForStatus(ServiceControllerStatus.Running);
                    request();
                    // If the service was not stopped, request is never invoked.
                    return true;
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message.ToString());
            }

            return false;
        }


        /// <summary>
        /// The service stop.
        /// </summary>
        /// <param name="serviceName">
        /// The service name.
        /// </param>
        /// <returns>
        /// The service stop.
        /// </returns>
        protected bool ServiceStop(string serviceName)
        {
            // There is no try/catch here, unlike the other service helpers, so exceptions from
            // Status or Stop reach the caller.
            ServiceController sc = new ServiceController();
            sc.ServiceName = serviceName;

            string serviceStatus = sc.Status.ToString();

            // Only a running service is told to stop. True means the request was sent, not that
            // the service has stopped yet.
            if (serviceStatus == Constants.serviceStatusRunning)
            {
                sc.Stop();
                return true;
            }

            return false;
        }

        /// <summary>
        /// The is service active.
        /// </summary>
        /// <param name="serviceName">
        /// The service name.
        /// </param>
        /// <returns>
        /// The is service active.
        /// </returns>
        protected bool IsServiceActive(string serviceName)
        {
            try
            {
                ServiceController sc = new ServiceController();
                sc.ServiceName = serviceName;

                string serviceStatus = sc.Status.ToString();

                // Only the running state returns true. Stopped, pending states and errors all
                // return false.
                if (serviceStatus == Constants.serviceStatusRunning)
                {
                    return true;
                }

                if (serviceStatus == Constants.serviceStatusStopped)
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message.ToString());
            }

            return false;
        }
        #endregion

        #region Cloud

        private void CheckServerNameChangeForCloud()
        {
            List<VirtualHosts> hostsChangedName = data.HostsCollection.Where(x => x.LocalServerNameChanged).ToList();
            if (hostsChangedName.Count > 0)
            {
                foreach (VirtualHosts host in hostsChangedName)
                {
                }
            }
        }


        #endregion

        /// <summary>
        /// Change Access Rights For FilesAndFolders For ServiceUser Present in ServiceMode execution
        /// </summary>
        /// <param name="changeServiceAccess"></param>
        private void ChangeAccessRightsForFilesAndFoldersForServiceUser(bool changeServiceAccess, ServiceHelper.HandleRequestWithBool configureHandler,bool startservers)
        {            
            if (changeServiceAccess)
            {
                ICollection<string> docRoots = new List<string>();
                foreach (VirtualHosts host in data.HostsCollection)
                {
                    string found = docRoots.FirstOrDefault(x => host.documentroot.StartsWith(x));
                    if (string.IsNullOrEmpty(found))
                    {
                        docRoots.Add(host.documentroot);
                    }
                }
                // ElementAt throws if ServiceRunId is outside the ServiceAccounts range.
                string mysqlServiceAccount = data.ServiceAccounts.ElementAt(data.ServiceRunId);
                // With access changes, the configure handler runs synchronously on the UI thread.
                // Otherwise it runs directly on the calling thread.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    if (configureHandler != null)
                    {
                        configureHandler(startservers);
                    }
                }));
              }
            else
            {
                if (configureHandler != null) configureHandler(startservers);
            }
        }        
    }

}
