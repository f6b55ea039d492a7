/*
 * Finishes the control panel's startup once the background data-loading worker completes, then
 * starts the servers and handles port-check results. The completion handler runs the remaining
 * setup in a fixed order on the thread it is raised on, fills the MySQL version lists, and starts
 * tasks whose continuations return to that thread through
 * TaskScheduler.FromCurrentSynchronizationContext. Collections bound to the window live in `data`
 * and are changed either on that thread or through Dispatcher.Invoke. The fields
 * webprocserverApache and webprocserverNginx are shared: InitWebServersAsProcesses fills them at
 * startup and PortChecksOK recreates or clears them before handing them to
 * ServicesStartManagerFour.
 */
namespace ZENVOFEN.Views
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.ServiceProcess;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Threading;
    using AutoMapper;
    using Infrastructure.Services;
    using Microsoft.Win32;
    using ZENVOFEN.Utility;
    using ZENVOFEN.Helper;
    using ZENVOFEN.Windows;
    using Prism.Commands;
    using MAMPCore.Utility;
    using MAMPCore.Model;
    using MAMPCore.Settings;
    using MAMPCore.Helpers;
    using Infrastructure.Model;
    using MAMPCore.Interfaces;
    using static MAMPCore.Utility.ProcessPortsUtility;

    public partial class ControlPanel
    {

        /// <summary>
        /// Runs after workerInitilizeUIData finishes and takes the window from loaded data to a
        /// working state. The calls that follow depend on each other's order, so keep it when
        /// adding steps.
        /// </summary>
        private void workerInitilizeUIData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            log.Add2Log("I", "Finishing initialization on UI thread.");

            // An empty host list makes the first-host lookup throw; the error is logged,
            // selectedVirtualHostData keeps its earlier value and startup carries on.
            try
            {
                string firstHostServerName = GetServerNameForFirstHost();
                log.Add2Log("I", "Finishing initialization on UI thread.");
                selectedVirtualHostData = GetDataForHostServerName(firstHostServerName);
            }
            catch (Exception exc)
            {
                log.Add2Log("E", "Error - no first host, are hosts empty?");
                log.Add2Log("E", "Exception:" + FileManager.GetAllMessagesFromExceptionAndInnerException(exc));
            }

            log.Add2Log("I", "Populating all service accounts for use by services.");
            // The service accounts must be filled here before ServiceRunId is used below as an
            // index into them; ElementAt throws if ServiceRunId is outside that list.
            PopulateAllServiceAccounts();
            InitUISettings();

            log.Add2Log("I", "Initilizied UI data model.");

            log.Add2Log("I", "Checking Current PHP Version.");
            // The actions returned by the PHP version check are not applied here; they become the
            // argument of workerReconfigureConfFiles below.
            ZENVOFEN.Model.PostPHPSetActions postActions = CheckCurrentPHPVersion();
            var username = data.ServiceAccounts.ElementAt(data.ServiceRunId);
            UpdateUserOnApacheAndMySQL(null, data.ServiceRunId);

            // Set only after accounts and UI settings are ready and before the configuration
            // worker starts.
            Infrastructure.Services.Model.finishedInitialization = true;
            log.Add2Log("I", "Initilizied UI settings.");
            CheckAndHideMenuPHPItems();
            rbHosts.IsChecked = true;

            // RunWorkerAsync returns at once, so the configuration files are rewritten while the
            // rest of this method runs.
            workerReconfigureConfFiles.RunWorkerAsync(postActions);

            CheckPHPVersionsPresenceFCGIMode();
            data_PhpVersionChanged();
            InitRecentHostsData();

            // SingleOrDefault gives null when no host has id 1, which leaves no host selected, and
            // throws if more than one host has id 1.
            MAMPCore.Model.VirtualHosts selector = data.HostsCollection.SingleOrDefault(x => x.id == 1);
            data.SelectedVirtualHost = selector;

            // The version check waits 2000 ms on ctCheckVersion first. The continuation has no
            // options, so it runs however the delay task ends, including on cancellation.
            if (data.AskToUpdate)
            {
                var t1 = MAMPCore.Helpers.TaskEx.Delay(2000, ctCheckVersion);

                var downloadTask = t1.ContinueWith(continuation =>
                {
                    base.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                                delegate
                                {
                                    // Argument 0 and the data context travel together in one
                                    // object because RunWorkerAsync takes a single argument.
                                    ZENVOFEN.Model.VersionArgumentComplex complex = new ZENVOFEN.Model.VersionArgumentComplex();
                                    complex.argument = 0;
                                    complex.dataContext = data;
                                    workerLatestVersion.RunWorkerAsync(complex);
                                }));//end lambda
                }, TaskScheduler.FromCurrentSynchronizationContext());//end continewith
            }

            CheckVisualCPPRuntimes();
            log.Add2Log("I", "Finished initilizing UI settings in main sequence.");
            log.Add2Log("I", "Adding mysql versions.");

            // Keeps the database version as it was at startup, before the user can pick another
            // one.
            data.MySQLOldDBVersion = data.MySQLDBVersion;

            // These three objects, ids 0 to 2, are shared by reference between the MAMP PRO source
            // entry, the main database version list and the destination entry.
            MySQLVersionForAppSource mysqlver1 = new MySQLVersionForAppSource { id = 0, name = "5.5.49" };
            MySQLVersionForAppSource mysqlver2 = new MySQLVersionForAppSource { id = 1, name = "5.6.21" };
            MySQLVersionForAppSource mysqlver3 = new MySQLVersionForAppSource { id = 2, name = "5.7.11" };

            MySQLAppSource mysqlmampprodb = new MySQLAppSource();
            mysqlmampprodb.appname = "MAMP PRO";
            mysqlmampprodb.versions.Add(mysqlver1);
            mysqlmampprodb.versions.Add(mysqlver2);
            mysqlmampprodb.versions.Add(mysqlver3);

            // A separate object with the same id and name as the first MAMP PRO version, not
            // shared with the MAMP PRO lists.
            MySQLVersionForAppSource mysqlver1_origin = new MySQLVersionForAppSource { id = 0, name = "5.5.49" };
            MySQLAppSource mysqlmampdb = new MySQLAppSource();
            mysqlmampdb.appname = "MAMP";
            mysqlmampdb.versions.Add(mysqlver1_origin);

            data.MySQLVersionsSource.Add(mysqlmampprodb);
            data.MySQLVersionsSource.Add(mysqlmampdb);
            data.MySQLMainDBVersionSource.Add(mysqlver1);
            data.MySQLMainDBVersionSource.Add(mysqlver2);
            data.MySQLMainDBVersionSource.Add(mysqlver3);

            // The destination list offers only the MAMP PRO entry, while the source list holds
            // both MAMP PRO and MAMP.
            MySQLAppSource mysqlmampprodbDest = new MySQLAppSource();
            mysqlmampprodbDest.appname = "MAMP PRO";
            mysqlmampprodbDest.versions.Add(mysqlver1);
            mysqlmampprodbDest.versions.Add(mysqlver2);
            mysqlmampprodbDest.versions.Add(mysqlver3);
            data.MySQLVersionsDestination.Add(mysqlmampprodbDest);


            // Building the web server process objects runs on a pool thread so it does not hold up
            // the window.
            Task webserverAsyncTask = Task.Factory.StartNew(() =>
            {
                InitWebServersAsProcesses();
            });

            Task webserverConfigureTaskMainThread = webserverAsyncTask.ContinueWith(continuation =>
            {
            }, TaskScheduler.FromCurrentSynchronizationContext());

            InitilizeMetaDataAndDefaultApplications();
            // The null check means nothing happens when no indicator callback was set. The
            // indicator is hidden as soon as the metadata tasks have been started, not when they
            // finish.
            this.hideLoadingIndicator?.Invoke();

            Task waitTask = Task.Factory.StartNew(() =>
                {
                    MAMPCore.Helpers.TaskEx.Delay(1000, default(CancellationToken));
                });

            // With no scheduler given, the cloud check runs on a pool thread rather than the UI
            // thread.
            Task waitAndCallTask = waitTask.ContinueWith(continuation =>
            {
                FirstStartCheckCloudChanges();
            });

            // Back on the UI context: the recent-hosts flag is set before
            // HandleChangesInCloudOptions, which runs only after the first cloud check has
            // returned.
            var continueTask = waitAndCallTask.ContinueWith(continuation =>
            {
                Infrastructure.Services.Model.finishedInitializationForRecentHosts = true;
                HandleChangesInCloudOptions();
            }, TaskScheduler.FromCurrentSynchronizationContext());

            // The watcher is created on a pool thread with the all-users database folder and
            // DoPostStartMySQLUpdates as its callback; it is stored in mysqlDataWatcher.
            var continuExtWatcherTask = continueTask.ContinueWith(continuation =>
            {
                string mysqlcommandData = Settings.GetAllUsersDBFolder();
                this.mysqlDataWatcher = new MySQLDatabaseQueueWatcher(data, mysqlcommandData, log, DoPostStartMySQLUpdates);
            });
        }

        /// <summary>
        /// Acts only when ServiceProcessType is 1. Apache gets no PHP version, while Nginx gets the
        /// selected PHP version text. Other modes leave both fields unchanged.
        /// </summary>
        private void InitWebServersAsProcesses()
        {
            if (data.ServiceProcessType == 1)
            {
                this.webprocserverApache = ParserMAMPConfFiles.ChooseWebServerCustom("apache", data.apacheport, null);
                this.webprocserverNginx = ParserMAMPConfFiles.ChooseWebServerCustom("nginx", data.NginxPort, data.PhpVersionSelectedText);
            }
        }

        /// <summary>
        /// Reloads recent hosts from file against the current host collection. The view, sort and
        /// filter are set up only once, because viewRecentHosts stays non-null afterwards; later
        /// calls only reload the data.
        /// </summary>
        private void InitRecentHostsData()
        {
            RecentHostsManager.LoadFromFileClearOld(data.RecentHostsCollection, data.HostsCollection);

            if (viewRecentHosts == null)
            {
                // The cast assumes lstRecentHosts is bound to a list source, whose default view is
                // a ListCollectionView.
                viewRecentHosts = (ListCollectionView)(CollectionViewSource.GetDefaultView(lstRecentHosts.ItemsSource));

                viewRecentHosts.SortDescriptions.Add(new SortDescription("Sort", ListSortDirection.Descending));

                // For each item the filter re-sorts the whole collection by Sort descending and
                // keeps the first 10. With 12 hosts of Sort 1 to 12, only those with Sort 3 to 12
                // show. OrderByDescending is stable, so ties keep collection order.
                viewRecentHosts.Filter = o =>
                {
                    var viewOrdered = data.RecentHostsCollection.OrderByDescending(s => s.Sort).ToList();
                    var viewLimited = viewOrdered.Take(10).ToList();
                    RecentVirtualHost x = o as RecentVirtualHost;
                    if (x != null)
                    {
                        if (viewLimited.Contains(x))
                        {
                            return true;
                        }
                    }

                    return false;
                };
            }
        }

        /// <summary>
        /// Each registry lookup has its own try, so a failed name lookup still lets the path be
        /// read. A failed field keeps its default value.
        /// </summary>
        private DefaultApplicationHandler GetFileAssociation(string extension)
        {
            DefaultApplicationHandler handler = new DefaultApplicationHandler();
            try
            {
                handler.Name = FileManager.AssocQueryString(FileManager.AssocStr.FriendlyAppName, extension);
            }
            catch (Exception)
            {
            }
            try
            {
                handler.Path = FileManager.AssocQueryString(FileManager.AssocStr.Executable, extension);
            }
            catch (Exception)
            {
            }
            return handler;
        }

        /// <summary>
        /// Starts a task and returns at once. Each of the six source files is read line by line,
        /// and each line is split on "|||" into a key and a value. For example, "a|||b|||c" adds
        /// key "a" with value "b", and text after a second delimiter is dropped.
        /// </summary>
        private void ReadParseTextStatic()
        {
            Task readparse = Task.Factory.StartNew(() =>
            {
                Debug.WriteLine("Started parsing text");
                string[] resultPhp = File.ReadAllLines(Settings.GetBaseMampPath() + MAMPCore.Constants.PHPSourceBasePath);
                string[] delimiter = { "|||" };

                foreach (string resPhp in resultPhp)
                {
                    string[] output = resPhp.Split(delimiter, StringSplitOptions.None);
                    // A line without the delimiter makes output[1] throw, which ends the task and
                    // stops reading all later files.
                    SourceMetaData.PHPSourceBase.Add(output[0], output[1]);
                }
                resultPhp = File.ReadAllLines(Settings.GetBaseMampPath() + MAMPCore.Constants.HTMLSourceBasePath);
                foreach (string resPhp in resultPhp)
                {
                    string[] output = resPhp.Split(delimiter, StringSplitOptions.None);
                    SourceMetaData.HTMLSourceBase.Add(output[0], output[1]);
                }
                resultPhp = File.ReadAllLines(Settings.GetBaseMampPath() + MAMPCore.Constants.JavascriptSourceBasePath);
                foreach (string resPhp in resultPhp)
                {
                    string[] output = resPhp.Split(delimiter, StringSplitOptions.None);
                    SourceMetaData.JavaScriptSourceBase.Add(output[0], output[1]);
                }
                resultPhp = File.ReadAllLines(Settings.GetBaseMampPath() + MAMPCore.Constants.PerlSourceBasePath);
                foreach (string resPhp in resultPhp)
                {
                    string[] output = resPhp.Split(delimiter, StringSplitOptions.None);
                    SourceMetaData.PerlSourceBase.Add(output[0], output[1]);
                }
                resultPhp = File.ReadAllLines(Settings.GetBaseMampPath() + MAMPCore.Constants.PythonSourceBasePath);
                foreach (string resPhp in resultPhp)
                {
                    string[] output = resPhp.Split(delimiter, StringSplitOptions.None);
                    SourceMetaData.PythonSourceBase.Add(output[0], output[1]);
                }
                resultPhp = File.ReadAllLines(Settings.GetBaseMampPath() + MAMPCore.Constants.RubySourceBasePath);
                foreach (string resPhp in resultPhp)
                {
                    string[] output = resPhp.Split(delimiter, StringSplitOptions.None);
                    SourceMetaData.RubySourceBase.Add(output[0], output[1]);
                }
                Debug.WriteLine("Finished parsing text");
            });
        }
        /// <summary>
        /// Loads source metadata and clone data, then registry handlers for four file types, and
        /// finally fills the Open With menus and the default applications on the UI context.
        /// </summary>
        private void InitilizeMetaDataAndDefaultApplications()
        {
            Task readParse = Task.Factory.StartNew(() =>
            {
                // ReadParseTextStatic returns once its own task has started, so file parsing may
                // still be running when the next continuation begins.
                ReadParseTextStatic();
                InitializeCloneDataFromDbContext();
            });


            Task defApps2 = readParse.ContinueWith(continuation =>
            {
                // IsBonjourInstalled is set to true here without any check.
                data.IsBonjourInstalled = true;
             
                log.Add2Log("I", "Checking Bonjour service is installed.");

                // Handlers are read from the registry for .txt, .png, .pdf and .avi, which stand
                // in for the text, image, PDF and movie categories; the results are stored in
                // AppData's lists.
                AppData.lstTextHandlers = FileManager.RegistryGetRegisteredApplicationExtended(".txt").ToList();
                AppData.lstImageHandlers = FileManager.RegistryGetRegisteredApplicationExtended(".png").ToList();
                AppData.lstPDFHandlers = FileManager.RegistryGetRegisteredApplicationExtended(".pdf").ToList();
                AppData.lstMovieHandlers = FileManager.RegistryGetRegisteredApplicationExtended(".avi").ToList();

            });
            // Runs on the UI context because the Open With collections and default-app fields are
            // bound to the window.
            var updateUI = defApps2.ContinueWith(continuation =>
            {
                foreach (DefaultApplicationHandler i in AppData.lstTextHandlers)
                {
                    data.OpenWithMenuItemsText.Add(i);
                }

                foreach (DefaultApplicationHandler i in AppData.lstImageHandlers)
                {
                    data.OpenWithMenuItemsImage.Add(i);
                }

                foreach (DefaultApplicationHandler i in AppData.lstPDFHandlers)
                {
                    data.OpenWithMenuItemsPDF.Add(i);
                }

                foreach (DefaultApplicationHandler i in AppData.lstMovieHandlers)
                {
                    data.OpenWithMenuItemsMovie.Add(i);
                }

                // A default counts as missing when either its name or its path is null; the first
                // registered handler then replaces both. If no handler exists, the stored values
                // stay as they are. If the pair is complete, only a missing icon is loaded. The
                // same rule applies to the image, PDF and movie blocks below.
                if (data.DefTextApp == null || data.DefTextAppPath == null)
                {
                    DefaultApplicationHandler firstTextApp = AppData.lstTextHandlers.FirstOrDefault();
                    if (firstTextApp != null)
                    {
                        data.DefTextApp = firstTextApp.Name;
                        data.DefTextAppPath = firstTextApp.Path;
                        data.DefTextAppDerivedName = firstTextApp.AppDerivedName;
                        // No icon is loaded when the path is null. The path is first turned from a
                        // shell open command into an executable path.
                        if (data.DefTextAppPath != null) data.DefTextAppIcon = BrowserHelper.GetFileIconSimple(FileManager.GetExecutablePathFromShellRegistryOpenPath(data.DefTextAppPath));
                    }
                }
                else
                {
                    if (data.DefTextAppIcon == null)
                    {
                        if (data.DefTextAppPath != null) data.DefTextAppIcon = BrowserHelper.GetFileIconSimple(FileManager.GetExecutablePathFromShellRegistryOpenPath(data.DefTextAppPath));
                    }
                }


                if (data.DefImageApp == null || data.DefImageAppPath == null)
                {
                    DefaultApplicationHandler firstImageApp = AppData.lstImageHandlers.FirstOrDefault();
                    if (firstImageApp != null)
                    {
                        data.DefImageApp = firstImageApp.Name;
                        data.DefImageAppPath = firstImageApp.Path;
                        data.DefImageAppDerivedName = firstImageApp.AppDerivedName;
                        if (data.DefImageAppPath != null) data.DefImageAppIcon = BrowserHelper.GetFileIconSimple(FileManager.GetExecutablePathFromShellRegistryOpenPath(data.DefImageAppPath));

                    }
                }
                else
                {
                    if (data.DefImageAppIcon == null)
                    {
                        if (data.DefImageAppPath != null) data.DefImageAppIcon = BrowserHelper.GetFileIconSimple(FileManager.GetExecutablePathFromShellRegistryOpenPath(data.DefImageAppPath));
                    }
                }

                if (data.DefPDFApp == null || data.DefPDFAppPath == null)
                {
                    DefaultApplicationHandler firstPDFApp = AppData.lstPDFHandlers.FirstOrDefault();
                    if (firstPDFApp != null)
                    {
                        data.DefPDFApp = firstPDFApp.Name;
                        data.DefPDFAppPath = firstPDFApp.Path;
                        data.DefPDFAppDerivedName = firstPDFApp.AppDerivedName;
                        if (data.DefPDFAppPath != null) data.DefPDFAppIcon = BrowserHelper.GetFileIconSimple(FileManager.GetExecutablePathFromShellRegistryOpenPath(data.DefPDFAppPath));

                    }
                }
                else
                {
                    if (data.DefPDFAppIcon == null)
                    {
                        if (data.DefPDFAppPath != null) data.DefPDFAppIcon = BrowserHelper.GetFileIconSimple(FileManager.GetExecutablePathFromShellRegistryOpenPath(data.DefPDFAppPath));
                    }
                }

                if (data.DefMovieApp == null || data.DefMovieAppPath == null)
                {
                    DefaultApplicationHandler firstMovieApp = AppData.lstMovieHandlers.FirstOrDefault();
                    if (firstMovieApp != null)
                    {
                        data.DefMovieApp = firstMovieApp.Name;
                        data.DefMovieAppPath = firstMovieApp.Path;
                        data.DefMovieAppDerivedName = firstMovieApp.AppDerivedName;
                        if (data.DefMovieAppPath != null) data.DefMovieAppIcon = BrowserHelper.GetFileIconSimple(FileManager.GetExecutablePathFromShellRegistryOpenPath(data.DefMovieAppPath));

                    }
                }
                else
                {
                    if (data.DefMovieAppIcon == null)
                    {
                        if (data.DefMovieAppPath != null) data.DefMovieAppIcon = BrowserHelper.GetFileIconSimple(FileManager.GetExecutablePathFromShellRegistryOpenPath(data.DefMovieAppPath));
                    }
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
        /// <summary>
        /// Rebuilds the PHP version submenu from scratch; Clear keeps repeated calls from adding
        /// duplicates.
        /// </summary>
        private void CheckAndHideMenuPHPItems()
        {
            string mampApachePath = Settings.GetBaseMampPath() + MAMPCore.Constants.ApacheExePath;
            // Whether the Apache executable is 64-bit decides if 5.4.x entries are offered.
            bool x64bit = SytemInformation.CheckIfExeIs64bit(mampApachePath);
            MenuItem defPHPitem = MenuPHPVersions;
            defPHPitem.Items.Clear();

            foreach (var item in data.PHPVersionList)
            {
                Debug.WriteLine(item.phpversion);
                string modName = "php" + item.phpversion;
                MenuItem defPHPitemInner = new MenuItem();
                defPHPitemInner.Header = "PHP " + item.phpversion + " php.ini";
                defPHPitemInner.Click += MenuItem_Template_Click;
                // Dots are replaced because a WPF element name must be a valid identifier. For
                // example, "7.4.1" gives the name "php7x4x1".
                defPHPitemInner.Name = modName.Replace(".", "x");

                // A 5.4.x item is still created and wired to the click handler, but it is left out
                // of the menu when Apache is 64-bit.
                if (x64bit && item.phpversion.StartsWith("5.4."))
                {
                    //skip 5.4 in 64-bit
                }
                else
                {
                    defPHPitem.Items.Add(defPHPitemInner);
                }
            }
        }
        /// <summary>
        /// Rewrites the first entry of PHPVersionListHosts as the default caption followed by the
        /// selected version. For example, "7.4.1" gives caption + "(7.4.1)". ElementAt(0) throws if
        /// the list is empty.
        /// </summary>
        private void data_PhpVersionChanged()
        {
            data.PHPVersionListHosts.ElementAt(0).phpversion = ZENVOFEN.Properties.Resources.ControlPanel_HostsDefaultCaption+ "(" + data.PhpVersionSelectedText + ")";
        }

        /// <summary>
        /// Prepares hosts, PHP settings, the PHP error level list, browsers, FTP types and SMTP SSL
        /// types. Bound collections are changed through Dispatcher.Invoke, which blocks until each
        /// delegate has run, so this method can be called off the UI thread.
        /// </summary>
        private void InitilizeDataOnStart()
        {
            InitData();
            log.Add2Log("I", "Init PHP settings.");
            phpsettings = new MAMPCore.Utility.PHPSettings();

            phpErrorsList = new List<string>();
            // Fourteen error constants are added in a fixed order, with E_ALL first.
            phpErrorsList.Add(MAMPCore.Constants.PhpError_E_ALL);
            phpErrorsList.Add(MAMPCore.Constants.PhpError_E_ERROR);
            phpErrorsList.Add(MAMPCore.Constants.PhpError_E_RECOVERABLE_ERROR);
            phpErrorsList.Add(MAMPCore.Constants.PhpError_E_WARNING);
            phpErrorsList.Add(MAMPCore.Constants.PhpError_E_PARSE);
            phpErrorsList.Add(MAMPCore.Constants.PhpError_E_NOTICE);
            phpErrorsList.Add(MAMPCore.Constants.PhpError_E_STRICT);
            phpErrorsList.Add(MAMPCore.Constants.PhpError_E_CORE_ERROR);
            phpErrorsList.Add(MAMPCore.Constants.PhpError_E_CORE_WARNING);
            phpErrorsList.Add(MAMPCore.Constants.PhpError_E_COMPILE_ERROR);
            phpErrorsList.Add(MAMPCore.Constants.PhpError_E_COMPILE_WARNING);
            phpErrorsList.Add(MAMPCore.Constants.PhpError_E_USER_ERROR);
            phpErrorsList.Add(MAMPCore.Constants.PhpError_E_USER_WARNING);
            phpErrorsList.Add(MAMPCore.Constants.PhpError_E_USER_NOTICE);
            log.Add2Log("I", "Adding browsers.");

            try
            {
                // If one browser fails, those already added stay and the FTP and SMTP security
                // types are not added.
                foreach (Browser obj in webbrowsers.browsers)
                {
                    // The local copy gives each dispatched delegate its own browser reference.
                    Browser single = obj;
                    base.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                     delegate
                 {
                     data.BrowsersAll.Add(single);
                     data.BrowsersAllList.Add(single);
                 }));//end lambda
                }

                // Four fixed FTP type strings and two localized SMTP security types are added in
                // one dispatcher call.
                base.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                     delegate
                 {
                     data.FTPTypesAll.Add("FTP");
                     data.FTPTypesAll.Add("FTP with Implicit SSL");
                     data.FTPTypesAll.Add("FTP with TLS/SSL");
                     data.FTPTypesAll.Add("SFTP");
                     data.SmtpSSLTypes.Add(Properties.Resources.ControlPanel_TabHostsSSL);
                     data.SmtpSSLTypes.Add(Properties.Resources.ControlPanel_SSLAuthenticationTypePlainText);
                 }));//end lambda
            }
            catch (Exception exc)
            {
                log.Add2Log("E", "There was an error in generating browser list");
                log.Add2Log("E", "Exception:" + FileManager.GetAllMessagesFromExceptionAndInnerException(exc));
            }

            log.Add2Log("I", "Finished InitilizeDataOnStart.");
        }

        private void InitData()
        {
            log.Add2Log("I", "Init smtp host data.");
            log.Add2Log("I", "init host collection data.");
            InitHostCollectionData();
            // The extra site name is reset to empty after the host collection is built.
            data.MAMP_EXTRA_SITE_NAME = "";
        }

        /// <summary>
        /// Called once the ports are free. It clears the not-restarted flag and starts the services
        /// through ServicesStartManagerFour, in process mode when ServiceProcessType is 1.
        /// </summary>
        protected void PortChecksOK()
        {
            SimpleLogger.Add2LogDirectly("Port checks OK.");
            log.Add2Log("I", "Port checks OK.");
            log.Add2Log("I", "data.ServiceProcessType: " + data.ServiceProcessType.ToString());
            base.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
            delegate
            {
                // Only hosts with id above 0 are reset; a host with id 0 keeps its flag.
                data.HostsCollection.Where(x => (x.id > 0 && x.ServersNotRestarted == true)).Each(x => x.ServersNotRestarted = false);
            }));//end lambda

            if (data.ServiceProcessType == 1)
            {


                // The exception handler is static on the manager class, so it is set before the
                // instance is created and started.
                ServicesStartManagerFour.exceptionHandler = ShowStartServicesExceptions;
                bool isDNSForServicesNeeded = Settings.IsDNSServiceNeeded();


                // Only activated servers get a new process object; an inactive server keeps
                // whatever InitWebServersAsProcesses stored earlier.
                if (data.ActivateApache)
                {
                    this.webprocserverApache = ParserMAMPConfFiles.ChooseWebServerCustom("apache", data.apacheport, null);
                }

                if (data.ActivateNginx)
                {
                    this.webprocserverNginx = ParserMAMPConfFiles.ChooseWebServerCustom("nginx", data.NginxPort, data.PhpVersionSelectedText);
                }

                string mysqlcommandData = Settings.GetAllUsersDBFolder();
                // Mode 1 passes both web server objects and the all-users database folder.
                // finishedrequest is handed over for the manager to call.
                ServicesStartManagerFour mgr = new ServicesStartManagerFour(
                WindowBase.appDataSettings,
                finishedrequest,
                isDNSForServicesNeeded, null, false, data.ActiveServers, data.IsSMTPEnabled, data.ActivateApache, data.ActivateNginx, data.ActivateMySQL, data.ActivateDynDNS, data.ActivateMemcached, 1, webprocserverApache,  mysqlcommandData, webprocserverNginx);
                mgr.StartServices();

            }
            else
            {
                // Any mode other than 1 clears both fields and hands the manager 0 and nulls in
                // their place; Memcached starts when it is switched on, as in process mode.
                this.webprocserverApache = null;
                this.webprocserverNginx = null;
                ServicesStartManagerFour.exceptionHandler = ShowStartServicesExceptions;
                bool isDNSForServicesNeeded = Settings.IsDNSServiceNeeded();
                ServicesStartManagerFour mgr = new ServicesStartManagerFour(
                    WindowBase.appDataSettings,
                    finishedrequest,
                    isDNSForServicesNeeded, null, false, data.ActiveServers, data.IsSMTPEnabled, data.ActivateApache, data.ActivateNginx, data.ActivateMySQL, data.ActivateDynDNS, data.ActivateMemcached, 0, null, null, null);
                mgr.StartServices();
            }
        }



        /// <summary>
        /// Only marks the cloud connection as not working; nothing else is rolled back.
        /// </summary>
        private void IfSaveAndRestartFailed()
        {
            data.IsCloudWorking = false;
        }

        /// <summary>
        /// Logs the failed port, finds which process holds it on a pool thread, and then shows a
        /// warning dialog on the UI thread.
        /// </summary>
        private void PortChecksFailed(string app, int port)
        {
            log.Add2Log("I", string.Format("Port check failed. app: {0} port: {1}", app, port));
            Task<string> processnamefromport = Task.Factory.StartNew<string>(() =>
            {
                return GetProcessNameByUsedPort(port);
            });

            // With no scheduler given, this continuation runs on a pool thread, so the dialog is
            // marshalled through Dispatcher.Invoke. If the lookup threw, reading Result rethrows
            // inside the continuation and no dialog appears.
            Task portCheckMessages = processnamefromport.ContinueWith(continuation =>
            {
                string processNameUsingPort = continuation.Result;
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                delegate
                {
                    if (string.IsNullOrEmpty(processNameUsingPort))
                    {
                        // A null or empty lookup result is shown as "UNKNOWN" in the message.
                        processNameUsingPort = "UNKNOWN";
                    }

                    string addString = string.Empty;
                    addString = string.Format(Properties.Resources.ControlPanel_MAMPPROcouldnotstartserviceVer2, app, port.ToString(), processNameUsingPort);
                    Windows.PortsUsedWarning warning = new Windows.PortsUsedWarning(data, addString);
                    // ShowDialog blocks until the user closes the warning, so finishedrequest runs
                    // only after that, and only if it is set.
                    warning.ShowDialog();

                    if (finishedrequest != null)
                    {
                        finishedrequest();
                    }
                }));
            });
        }


    }
}
