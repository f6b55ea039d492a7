/*
 * Handles the control panel's menu items, header buttons and selection grids, and runs the
 * follow-up work after servers are started or stopped. The grid and radio-button handlers turn the
 * clicked row or button name into a page, then hand it to NavigationManager or
 * SelectPageBasedOnType. After a start or stop, FinishedStartStopServers checks whether MySQL is
 * up and reads its version from files in the shared database folder. Depending on that version, it
 * warns the user, offers a database transfer, or calls DoPostStartMySQLUpdates. That last path
 * runs a chain of tasks that matches the database list in the shared data object against the live
 * server, reloads each database's tables, and may save and restart. Changes to data's collections
 * made from background tasks go through the Dispatcher or through a continuation on the UI
 * context.
 */
using System;
using System.Linq;
using System.Data;
using System.Media;
using System.Windows;
using System.Xml.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Threading.Tasks;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Collections.Generic;

using Prism.Regions;
using Prism.Commands;
using Prism.Events;

using MAMPCore;
using MAMPCore.Utility;
using MAMPCore.Settings;
using MAMPCore.Model;

using ZENVOFEN.Model;
using ZENVOFEN.Utility;
using ZENVOFEN.Windows;
using ZENVOFEN.Properties;

using Infrastructure.Services;
using Infrastructure.Model;




namespace ZENVOFEN.Views
{
    public partial class ControlPanel : WindowBase
    {       
        #region "Menu Controls"
        
        /// <summary>
        /// Shows the system hosts file read-only in a modal TextViewer. The path comes from
        /// HostsFileManager, so this handler does not assume where the file lives.
        /// </summary>
        private void MenuItem_Click_Tools(object sender, RoutedEventArgs e)
        {
            HostsFileManager hs = new HostsFileManager();
            string pathToHostsFile = hs.GetPathToHostsFile();
            // If the file is missing, the user gets a warning box instead of an empty viewer.
            if (FileManager.FileExists(pathToHostsFile))
            {
                string hostsContent = FileManager.LoadTextFromFile(pathToHostsFile);
                TextViewer openHostsFile = new TextViewer("Hosts", hostsContent, true);
                openHostsFile.ShowDialog();
            }
            else
            {
                MessageBox.Show(Properties.Resources.ToolsHostsFile_HostsFileCouldNotLocate,
                    Properties.Resources.ToolsHostsFile_HostsFileCaption,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
            }
        }
        

        /// <summary>
        /// This handler and the ones below it that call OpenDocumentOnSystem each pass one fixed
        /// web address to the method inherited from WindowBase. They do no checks of their own.
        /// </summary>
        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            this.OpenDocumentOnSystem("https://documentation.vendor.example");
        }

        
        private void MenuItem_Click_8(object sender, RoutedEventArgs e)
        {
            this.OpenDocumentOnSystem("http://www.vendor.example");
        }

       
        private void MenuItem_Click_10(object sender, RoutedEventArgs e)
        {
            this.OpenDocumentOnSystem("http://www.vendor-tv.example");
        }

        
        private void MenuItem_Click_12(object sender, RoutedEventArgs e)
        {
            this.OpenDocumentOnSystem("http://support.vendor.example/home");
        }

        
        private void MenuItem_Click_13(object sender, RoutedEventArgs e)
        {
            this.OpenDocumentOnSystem("http://bugs.vendor.example/my_view_page.php");
        }

        
        private void MenuItem_Click_11(object sender, RoutedEventArgs e)
        {
            this.OpenDocumentOnSystem("http://twitter.com/vendor_en");
        }
        
        /// <summary>
        /// Asks for a serial in a modal dialog, stores it in the cache row with id 1, and
        /// recomputes whether the buy prompt is shown.
        /// </summary>
        private void MenuItem_Click_2(object sender, RoutedEventArgs e)
        {
            EnterSerial serial = new EnterSerial();
            // The dialog's return value is not used; only the dialog's serialok flag decides
            // whether to go on.
            bool? result = serial.ShowDialog();
            if (serial.serialok == false)
            {
                return;
            }
            using (Infrastructure.Services.Model _modeldb = new Infrastructure.Services.Model())
            {
                // The serial is kept in the text field of the cache record whose id is 1;
                // SingleOrDefault throws if more than one row has that id.
                phpcachesdatael brokenSite = _modeldb.phpDataCaches.SingleOrDefault(s => s.id == 1);
                brokenSite.text = serial.serialtext;
                // The row is saved before the "bought" state is recomputed, so the stored serial
                // and the ShowBuy flag stay in step.
                SaveContext(_modeldb, null);
                //Save state
                List<phpcachesdatael> all = _modeldb.phpDataCaches.ToList();
                // ShowBuy is the negation of AppUtility.IsBought over every cached row. If
                // IsBought returns true, the buy prompt is hidden.
                data.ShowBuy = ZENVOFEN.Utility.AppUtility.IsBought(all) == false;
            }
        }

        
        /// <summary>
        /// Starts the background check for the latest version, passing argument 1 and the shared
        /// data object in a VersionArgumentComplex.
        /// </summary>
        private void MenuItem_Click_9(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                // BackgroundWorker.RunWorkerAsync throws InvalidOperationException if the worker
                // is already running. The IsBusy check turns a repeated click into a log line
                // instead.
                if (!workerLatestVersion.IsBusy)
                {
                    WindowBase.log.Add2Log("I", "Starting latest MAMP version check.");
                    VersionArgumentComplex arg = new VersionArgumentComplex();
                    arg.argument = 1;
                    arg.dataContext = data;
                    workerLatestVersion.RunWorkerAsync(arg);
                }
                else
                {
                    WindowBase.log.Add2Log("I", "Get latest version thread already busy.");
                }
            });
        }

        
        /// <summary>
        /// Opens a modal TextViewer that builds a summary from the shared data object and
        /// appDataSettings.
        /// </summary>
        private void MenuItem_Summary(object sender, RoutedEventArgs e)
        {
            TextViewer showSummary = new TextViewer(true,
                Properties.Resources.ControlPanel_Summary, data, appDataSettings);
            bool? result = showSummary.ShowDialog();
        }
        
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The About window receives this window's DeepCompareMampProObjects method as a
            // delegate. Setting Owner keeps the dialog tied to the control panel.
            About window = new About(this.DeepCompareMampProObjects);
            window.Owner = this;
            bool? result = window.ShowDialog();
        }
        #endregion

        #region "Main Buttons"

        //Bugbase button
        private void btnBugBase_Click(object sender, RoutedEventArgs e)
        {
            
        }

        //Open mamp start page
        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            // Shares the start-page logic in OpenMAMPStartPage with the automatic open done after
            // the first successful start.
            this.OpenMAMPStartPage();
        }

        //Start apache
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // One button both starts and stops the servers. Which of the two happens is decided
            // inside StartOrStopServers.
            this.StartOrStopServers();
        }

        //If user changed selection in data grid list of servers in control panel
        //respond to change and select page properly.
        private void dgServers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A negative SelectedIndex means the grid was cleared or deselected, so there is
            // nothing to navigate to.
            if (((System.Windows.Controls.DataGrid)sender).SelectedIndex < 0) return;
            // Only a selection of exactly one added item is accepted. Any other count, including
            // zero while an index is still selected, throws.
            if (e.AddedItems.Count == 1)
            {
                // Each added item is cast to Server. A server name that matches none of the
                // constants leaves the current page unchanged.
                foreach (Server server in e.AddedItems)
                {
                    if (server.servername == Constants.serverNameApache)
                    {
                        Navigation.NavigationManager.NavigateToPage(Navigation.PageSelect.Apache);
                    }
                    else if (server.servername == Constants.serverNameNginx)
                    {
                        Navigation.NavigationManager.NavigateToPage(Navigation.PageSelect.Nginx);
                    }
                    else if (server.servername == Constants.serverNameMySQL)
                    {
                        Navigation.NavigationManager.NavigateToPage(Navigation.PageSelect.MySQL);
                    }
                    else if (server.servername == Constants.serverNameDynDNS)
                    {
                        Navigation.NavigationManager.NavigateToPage(Navigation.PageSelect.DynDNS);
                    }
                    else if (server.servername == Constants.serverNameSMTP)
                    {
                        Navigation.NavigationManager.NavigateToPage(Navigation.PageSelect.SMTP);
                    }
                }
            }
            else
            {
                throw new Exception("Number of pages in count is bigger then 1!");
            }
        }

        //If user changed selection in data grid list of settings in control panel
        //respond to change and select page properly.
        private void dgMain_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same guard as the servers grid: an empty selection is ignored.
            if (((System.Windows.Controls.DataGrid)sender).SelectedIndex < 0) return;
            if (e.AddedItems.Count == 1)
            {
                // Hosts goes through SelectPageBasedOnType, while Ports and Editor navigate
                // directly. Any other section name does nothing.
                foreach (SettingsSectionMAMPPRO setting in e.AddedItems)
                {
                    if (setting.SettingsName == Constants.sectionHosts)
                    {
                        SelectPageBasedOnType(SelectViewType.Hosts);
                    }
                    else if (setting.SettingsName == Constants.sectionPorts)
                    {
                        Navigation.NavigationManager.NavigateToPage(Navigation.PageSelect.Ports);
                    }
                    else if (setting.SettingsName == Constants.sectionEditor)
                    {
                        Navigation.NavigationManager.NavigateToPage(Navigation.PageSelect.EditorSettings);
                    }
                }
            }
            else
            {
                throw new Exception("Number of pages in count of main section is bigger then 1!");
            }
        }

        //If user changed selection in data grid list of languages in control panel
        //respond to change and select page properly.
        private void dgLanguages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same guard as the servers grid. A language name not in the four constants does
            // nothing.
            if (((System.Windows.Controls.DataGrid)sender).SelectedIndex < 0) return;
            if (e.AddedItems.Count == 1)
            {
                foreach (Languages language in e.AddedItems)
                {
                    if (language.LanguageName == Constants.languagePHP)
                    {
                        Navigation.NavigationManager.NavigateToPage(Navigation.PageSelect.PHPLang);
                    }
                    else if (language.LanguageName == Constants.languagePython)
                    {
                        Navigation.NavigationManager.NavigateToPage(Navigation.PageSelect.PythonLang);
                    }
                    else if (language.LanguageName == Constants.languagePerl)
                    {
                        Navigation.NavigationManager.NavigateToPage(Navigation.PageSelect.PerlLang);
                    }
                    else if (language.LanguageName == Constants.languageRuby)
                    {
                        Navigation.NavigationManager.NavigateToPage(Navigation.PageSelect.RubyLang);
                    }
                }
            }
            else
            {
                throw new Exception("Number of pages in count of language section is bigger then 1!");
            }
        }

        //Editor open in control panel button
        private void btnEditorOpen_Click(object sender, RoutedEventArgs e)
        {
            //Find virtual host selected by index
            VirtualHosts singleHost = ((Infrastructure.Services.Model)data).SelectedVirtualHost;
            // Passes the host currently selected in data. A null selection is handled by the
            // lookup below.
            OpenEditorWithVirtualHost(singleHost);
        }

        //Open editor for given virtual host
        private void OpenEditorWithVirtualHost(VirtualHosts singleHost)
        {
            //Find virtual host
            VirtualHosts host = singleHost == null ? null : data.HostsCollection.SingleOrDefault(x => x.GUID == singleHost.GUID);
            // Reached with no host selected, and when the selected host is no longer in
            // HostsCollection, since the lookup is by GUID.
            if (host == null)
            {
                MessageBox.Show("Please select virtual host", "Selection");
                return;
            }

            //Decide port number
            int port = host.sslenabled ? data.sslport : data.apacheport;
            if (host.nginxserver)
            {
                port = host.sslenabled ? data.NginxSSLport : data.NginxPort;
            }

            //Open editor
            if (windowmanager != null) windowmanager.CreateWindow(typeof(ViewEditor), host, port, this.eventAggregator);
        }

        //General button if need for future use
        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }
        
        //Header radio button click select page to open
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            // The handler relies on sender being a RadioButton; any other sender makes button null
            // and the next line throws.
            RadioButton button = sender as RadioButton;
            SelectPageToOpen(button.Name);
        }

        //Select page to open
        private void SelectPageToOpen(string page)
        {
            // The check runs before the name is mapped, so a null region manager throws even for a
            // name that would match nothing.
            if (regionManager == null)
            {
                throw new Exception("Region manager is null in Control Panel.");
            }

            // The XAML name of the clicked radio button picks the view type. Names not listed here
            // are silently ignored.
            if (page == "rbApache") SelectPageBasedOnType(SelectViewType.Apache);
            else if (page == "rbNginx") SelectPageBasedOnType(SelectViewType.Nginx);
            else if (page == "rbMySQL") SelectPageBasedOnType(SelectViewType.MySQL);
            else if (page == "rbDNS") SelectPageBasedOnType(SelectViewType.DynDNS);
            else if (page == "rbSMTP") SelectPageBasedOnType(SelectViewType.SMTP);
            else if (page == "rbHosts") SelectPageBasedOnType(SelectViewType.Hosts);
            else if (page == "rbPorts") SelectPageBasedOnType(SelectViewType.Ports);
            else if (page == "rbEditor") SelectPageBasedOnType(SelectViewType.EditorSettings);
            else if (page == "rbPHP") SelectPageBasedOnType(SelectViewType.PHPetc);
            else if (page == "rbPerl") SelectPageBasedOnType(SelectViewType.Perl);
            else if (page == "rbPython") SelectPageBasedOnType(SelectViewType.Python);
            else if (page == "rbRuby") SelectPageBasedOnType(SelectViewType.Ruby);
            else if (page == "rbMemcached") SelectPageBasedOnType(SelectViewType.Memcached);
            else if (page == "rbCloud") SelectPageBasedOnType(SelectViewType.Cloud);
        }
        #endregion

        #region "Start Servers Post-Events"

        


        //Check mysql version
        private MySQLVersion CheckMySQLVersion(string path)
        {
            // Logs both the path and the raw file text so the version decision can be traced
            // later.
            log.Add2Log("I", "Cheking version with: " + path);

            string versionText = FileManager.LoadTextFromFile(path);
            log.Add2Log("I", "Current MySQL version is: " + versionText);

            // The same text is parsed again for each branch. Any result other than 5.5, 5.6 or 5.7
            // becomes NotFound.
            if (MySQLUpgradeInfo.GetMySQLVersionFromUpgradeText(versionText) == MySQLVersion.MySQL55)
            {
                return MySQLVersion.MySQL55;
            }
            else if (MySQLUpgradeInfo.GetMySQLVersionFromUpgradeText(versionText) == MySQLVersion.MySQL56)
            {
                return MySQLVersion.MySQL56;
            }
            else if (MySQLUpgradeInfo.GetMySQLVersionFromUpgradeText(versionText) == MySQLVersion.MySQL57)
            {
                return MySQLVersion.MySQL57;
            }

            return MySQLVersion.NotFound;
        }

        //Try to recognise version of mysql dbms
        private MySQLVersion TryToGetMySQLVersionFromFiles()
        {
            //This is only check after update mysql 51 -> 55 or after mysql was started
            //Other states will be detected prior
            string chk = Settings.GetAllUsersDBFolder() + "mysql_upgrade_info";
            // mysql_upgrade_info is checked first. dbversion.txt is read only when
            // mysql_upgrade_info does not exist.
            if (FileManager.FileExists(chk))
            {
                if (CheckMySQLVersion(chk) == MySQLVersion.MySQL55)
                {
                    return MySQLVersion.MySQL55;
                }
                else if (CheckMySQLVersion(chk) == MySQLVersion.NotFound)
                {
                    // If a version file exists but cannot be parsed, the result is treated as 5.5.
                    // So this method returns NotFound only when neither file exists.
                    return MySQLVersion.MySQL55;
                }
                else if (CheckMySQLVersion(chk) == MySQLVersion.MySQL56)
                {
                    return MySQLVersion.MySQL56;
                }
                else if (CheckMySQLVersion(chk) == MySQLVersion.MySQL57)
                {
                    return MySQLVersion.MySQL57;
                }
            }

            // Fallback file, with the same mapping as above: unparsable text also counts as 5.5.
            chk = Settings.GetAllUsersDBFolder() + "dbversion.txt";
            if (FileManager.FileExists(chk))
            {
                if (CheckMySQLVersion(chk) == MySQLVersion.MySQL55)
                {
                    return MySQLVersion.MySQL55;
                }
                else if (CheckMySQLVersion(chk) == MySQLVersion.NotFound)
                {
                    return MySQLVersion.MySQL55;
                }
                else if (CheckMySQLVersion(chk) == MySQLVersion.MySQL56)
                {
                    return MySQLVersion.MySQL56;
                }
                else if (CheckMySQLVersion(chk) == MySQLVersion.MySQL57)
                {
                    return MySQLVersion.MySQL57;
                }
            }

            return MySQLVersion.NotFound;
        }

        //Get version of mysql dbms
        private string GetPROMySQLVersionAsText()
        {
            //Check first
            string chk = Settings.GetAllUsersDBFolder() + "mysql_upgrade_info";
            // Returns the raw text of the first version file found, in the same order as
            // TryToGetMySQLVersionFromFiles.
            if (FileManager.FileExists(chk))
            {
                string mysqlUpgrade_info = FileManager.LoadTextFromFile(chk);
                return mysqlUpgrade_info;
            }
            else
            {
                chk = Settings.GetAllUsersDBFolder() + "dbversion.txt";
                if (FileManager.FileExists(chk))
                {
                    string dbversion_info = FileManager.LoadTextFromFile(chk);
                    return dbversion_info;
                }
            }

            //Return empty
            return string.Empty;
        }

        //Check if MySQL related with MAMP Pro is running
        private bool IsMySQLMAMPPRORunnig()
        {
            // A running Windows service is enough. Otherwise the process check is limited by the
            // shared database folder passed as the last argument.
            if (ServiceHelper.IsServiceActive(Constants.mysqlservicename))
            {
                return true;
            }
            else if (ProccessHelper.IsProcessActiveByName(Constants.PROC_MYSQL, false, true, Settings.GetAllUsersDBFolder()))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs after servers have been started or stopped. The MySQL version check and its dialogs
        /// run synchronously on the UI thread; after that, the indicator is hidden and background
        /// work is queued.
        /// </summary>
        private void FinishedStartStopServers()
        {
            this.Dispatcher.Invoke(() =>
            {
                // Handles a failed save-and-restart before the version checks, so any messages
                // from it appear first.
                IfSaveAndRestartFailed();

                //Check if version upgrade need
                if (IsMySQLMAMPPRORunnig())
                {
                    // The decision is driven by file contents, not by asking the server. NotFound
                    // here means neither version file exists.
                    MySQLVersion v = TryToGetMySQLVersionFromFiles();
                    if (v == MySQLVersion.MySQL55)
                    {
                        MessageBox.Show("MAMP PRO has detected version MySQL 5.5."
                                + " Please install MAMP PRO 3.3.1 and upgrade to MySQL 5.6"
                                + " before continuing. Thank you."
                                , "MySQL version",
                                MessageBoxButton.OK,
                                MessageBoxImage.Warning);
                    }
                    else if ((v == MySQLVersion.MySQL56) || (v == MySQLVersion.NotFound))
                    {
                        // Both 5.6 and a missing version file lead to the upgrade offer. Declining
                        // leaves everything as it is, and the post-start updates are skipped.
                        if (MessageBox.Show("MySQL need to upgrade databases to version 5.7. It is highly recommended that you do upgrade process now. Would you continue with upgrade process now?", "MySQL upgrade", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                        {
                            // The transfer dialog is modal, so this method waits for it to close
                            // before going on.
                            MySQLTransferDatabasesSimple mySQLTransferDatabasesSimple =
                                new MySQLTransferDatabasesSimple(1, //Backup can be in folder 1 or none if there is none
                                    2, //Input can be only in db and it is latest version of db system
                                    0, //Output action can be in db folder only
                                    data,
                                    log,
                                    null);
                            mySQLTransferDatabasesSimple.ShowDialog();
                        }
                    }
                    else
                    {
                        //Apply almost all updates
                        DoPostStartMySQLUpdates();
                    }
                }
            });

            //Hide UI
            HideLoadingIndicatorUI();

            //Do last
            WindowBase.log.Add2Log("I", "Finished starting or stopping services - OK.");

            // The automatic start-page open is attempted only once per run, because AppFirstStart
            // is cleared right after the tasks are queued and does not wait for them.
            if (boolOpenStartPageOnMAMPStart && AppFirstStart)
            {
            
                Task t = Task.Factory.StartNew(() =>
                {
                    // Waits one second on a pool thread so the servers have time to come up before
                    // their processes are checked.
                    System.Threading.Thread.Sleep(1000);
                }); 
                // TaskScheduler.FromCurrentSynchronizationContext needs a synchronization context
                // on the calling thread, so this code must run on the UI thread. The check and the
                // start-page open run there.
                Task ui = t.ContinueWith(continuaton =>
                {
                    // The page opens only if both the MySQL and Apache processes are found. If
                    // either is missing, nothing happens and no retry is made.
                    if (IsProcessActiveByName(Constants.PROC_MYSQL) && IsProcessActiveByName(Constants.PROC_APACHE))
                    {
                        System.Threading.Thread.Sleep(500);
                        OpenMAMPStartPage();
                    }

                }, TaskScheduler.FromCurrentSynchronizationContext());
                AppFirstStart = false;
            }

            //Log modules
            Task one = Task.Factory.StartNew(() => {
                //Module logging
                ProcessModules pm = new ProcessModules();
                // Listing modules attaches to the server processes, so it runs on a pool thread to
                // keep the UI responsive.
                string moduleList = pm.AttachToProcessAndGetModules();
                WindowBase.log.Add2Log("I", "Modules used by apache and mysql servers.");
                WindowBase.log.Add2Log("I", moduleList);
            });
            Task two = one.ContinueWith(continuation => {
                // Reading Exception marks a fault as observed. Any failure is reduced to one error
                // log line.
                if (continuation.Exception != null)
                {
                    WindowBase.log.Add2Log("E", "there was an error in generating modules list.");
                }
            });
        }

        //Mysql upgrade info
        void DoPostStartMySQLUpdates(MySQLDatabaseQueueWatcher watcher = null)
        {
            //Store in member
            watcherMySQLCallback = watcher;

            //Update
            this.Dispatcher.Invoke(() => {UpdateMySQLDatabasesLists(); });
        }

        //Update list of databases in mysql
        private void UpdateMySQLDatabasesLists(bool forceupdate = false)
        {
            // toupdate and allDbs are shared by every step in the chain. The steps read them only
            // in sequence, because each one continues the previous task.
            bool toupdate = false;
            List<string> allDbs = null;
            
            // With no data object, no task is started, and the watcher's IsWorking flag is not
            // cleared.
            if (data != null)
            {
                //Execute query in new Task
                Task<List<string>> task = Task.Factory.StartNew(
                    () =>
                    {
                        WindowBase.log.AddToLog("I", "Checking databases list.");
                        // The stored password goes through Conversions.basicconverttodec before
                        // connecting as root to the local server on data.mysqlport.
                        string pass = Conversions.basicconverttodec(data.mysqlpassword);
                        MySQLDBConnection db = new MySQLDBConnection("127.0.0.1", "mysql", "root", pass, data.mysqlport);
                        allDbs = db.GetAllDatabasesOnServer();

                        return allDbs;
                    });

                //And continue working
                Task suspended = task.ContinueWith(
                    (cont) =>
                    {
                        // If the query task faulted, allDbs stays null and toupdate stays false,
                        // so later steps skip their work. The continuations still run, because
                        // ContinueWith is not limited to success.
                        if (cont.Exception == null)
                        {
                            allDbs = cont.Result;

                            //Check if we need to update all display lists
                            if (allDbs.Count > 0)
                            {
                                // Example: the server has a, b, c and the list has a, b, d. Here c
                                // is missing from the list, so toupdate becomes true.
                                foreach (string name in allDbs)
                                {
                                    if (data.DatabasesCollection.Where(x => x.name == name).ToList().Count == 0) toupdate = true;
                                }
                            }
                            // The reverse check runs only if nothing new was found. Example: the
                            // server has a and the list has a, b, so b sets toupdate.
                            if (toupdate == false)
                            {
                                foreach (Databases item in data.DatabasesCollection)
                                {
                                    if (allDbs.Where(x => x == item.name).ToList().Count == 0) toupdate = true;
                                }
                            }
                        }
                    }
                    );
                //And continue working x2
                Task suspended2 = suspended.ContinueWith(
                    (cont) =>
                    {
                        using (Infrastructure.Services.Model _modeldb = new Infrastructure.Services.Model())
                        {
                            //Update current database and display before updating from MAMPCORE.Utility.Mysql
                            if ((toupdate && (allDbs != null)) ||
                                (forceupdate && (allDbs != null)))
                            {
                                //Add new
                                foreach (string name in allDbs)
                                {
                                    // A new Databases object with a fresh GUID is built per name.
                                    // It is added to DatabasesCollection and to the DatabasesData
                                    // set only where that name is missing.
                                    Databases db = new Databases();
                                    db.name = name;
                                    db.GUID = Guid.NewGuid().ToString();
                                    db.extras = false;
                                    if (data.DatabasesCollection.Where(x => x.name == name).ToList().Count == 0)
                                    {
                                        data.DatabasesCollection.Add(db);
                                    }

                                    //Try to fix bug
                                    if (_modeldb.DatabasesData.Where(x => x.name == name).ToList().Count == 0)
                                    {
                                        _modeldb.DatabasesData.Add(db);
                                    }
                                }

                                // Items to remove are collected first, because removing from a
                                // collection while iterating over it with foreach throws.
                                List<Databases> removeDbList = new List<Databases>();
                                foreach (Databases item in data.DatabasesCollection)
                                {
                                    if (allDbs.Where(x => x == item.name).ToList().Count == 0)
                                    {
                                        removeDbList.Add(item);
                                    }
                                }
                                foreach (Databases single in removeDbList)
                                {
                                    data.DatabasesCollection.Remove(single);
                                }

                                //Try to fix bug
                                removeDbList = new List<Databases>();
                                foreach (Databases db in _modeldb.DatabasesData)
                                {
                                    if (allDbs.Where(x => x == db.name).ToList().Count == 0)
                                    {
                                        removeDbList.Add(db);
                                    }
                                }
                                foreach (Databases single in removeDbList)
                                {
                                    _modeldb.DatabasesData.Remove(single);
                                }
                            }
                        }

                    }, TaskScheduler.FromCurrentSynchronizationContext());
                //And finally show db tables in user interface
                Task finalization = suspended2.ContinueWith(
                    (cont) =>
                    {
                        //Update all database tables in all available databases...
                        if (allDbs != null)
                        {
                            foreach (Databases single in data.DatabasesCollection)
                            {
                                //clean up
                                this.Dispatcher.Invoke(() => {
                                    // The tables are cleared before reloading, so running this
                                    // method again does not duplicate entries.
                                    single.Tables.Clear();
                                });

                                //Loading database tables for each database
                                string pass = Conversions.basicconverttodec(data.mysqlpassword);
                                MySQLDBConnection db = new MySQLDBConnection("localhost", single.name, "root", pass, data.mysqlport);
                                DataTable dt = db.SelectToDataTableShowTables();

                                this.Dispatcher.Invoke(() => {
                                    // The first column of each SHOW TABLES row is the table name.
                                    // Each table is tagged with its database's GUID.
                                    foreach (DataRow dr in dt.Rows)
                                    {
                                        string innerName = dr[0].ToString();
                                        single.Tables.Add(new VirtualHostTables(innerName, single.GUID));
                                    }
                                });

                                db.CloseConnection();
                            }
                        }
                    }
                    );

                //And finally finish by sending information what and how much changed
                Task complete = finalization.ContinueWith(
                    (cont) =>
                    {
                        //Save context?
                        if (((toupdate == true) && (allDbs != null)) ||
                            ((forceupdate == true) && (allDbs != null)))
                        {
                            using (Infrastructure.Services.Model _modeldb = new Infrastructure.Services.Model())
                            {
                                if (data.SavingIsEnabled == false)
                                {
                                    SaveContext(_modeldb, data);
                                    ApplyChangesAndRestartServers(null, null, false, null);
                                }
                            }
                        }
                        #region "Queue watcher"
                        // Clearing IsWorking signals the watcher passed to DoPostStartMySQLUpdates
                        // that this refresh is finished.
                        if (watcherMySQLCallback != null)
                        {
                            watcherMySQLCallback.IsWorking = false;
                        }
                        #endregion

                    }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }
        #endregion

        #region "Command Methods"

        /// <summary>
        /// Builds the start-page address from the local host, a port and a path, then opens it with
        /// the system handler.
        /// </summary>
        protected void OpenMAMPStartPage()
        {
            //Decide if to open http or https site
            string port = ":" + data.apacheport.ToString();

            //Check if we need to open apache or nginx
            if (ApacheRunningStatus() == false)
            {
                if (data.ActivateNginx)
                {
                    port = ":" + data.NginxPort.ToString();
                }
            }

            //Decide start page url
            string startpage = data.StartPageForMAMP;
            // A path without a leading slash gets one, so "start" becomes "/start" before it is
            // appended after the port.
            if (!startpage.StartsWith("/")){
                startpage = "/" + startpage;
            }
            //Try to open document on system
            string url = "http://localhost" + port + startpage;
            // The assembled address is passed through Settings.StartPageUpdateUrl before it is
            // logged and opened, so the logged value is the one actually used.
            url = Settings.StartPageUpdateUrl(url);
            WindowBase.log.Add2Log("I", "Opening start page:" + url);
            base.OpenDocumentOnSystem(url);
        }

        #endregion

        #region "Loading"

        //Show UI loading indicator
        private void ShowLoadingIndicatorUI()
        {
            // Sets the shared working flag; HideLoadingIndicatorUI clears it after a start or stop
            // finishes.
            data.GeneralWorkingState = true;
        }

        //Hide UI loading indicator
        private void HideLoadingIndicatorUI()
        {
            data.GeneralWorkingState = false;
        }

        #endregion

        #region "Database"

        //MySQL transfer data
        private void MySQLTransferDatabaseCommand()
        {
            // Opens the full transfer dialog with backup mode 0 and a fixed database folder path.
            // The post-start upgrade offer instead uses the simple dialog with backup mode 1 and
            // no path.
            MySQLTransferDatabases td = new MySQLTransferDatabases(
                0, //Backup can be in folder data 
                2, //Input can be only in db and it is latest version of db system
                0, //Output action can be in db folder only
                data,
                WindowBase.log,
                "C:\\MAMP\\db\\mysql\\");
            td.ShowDialog();
        }

        #endregion

        private void Command2_Click(object sender, RoutedEventArgs e)
        {
            // Writes the selected host's database count to the debug output. It throws if no
            // virtual host is selected.
            System.Diagnostics.Debug.WriteLine(data.SelectedVirtualHost.VirtualHostDatabases.Count);
        }
    }
}
