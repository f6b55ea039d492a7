/*
 * Sets up the control panel's background workers, reads the Apache and MySQL ports and the MySQL
 * data folder from the MAMP configuration files, builds an xip.io address for the selected virtual
 * host, and detects unsaved edits. Change detection works on two object graphs held by the window:
 * the live model in data and a snapshot in clone. CheckDataContextChangesAndUpadteSaveUI compares
 * the two off the UI thread and then toggles data.SavingIsEnabled back on the UI thread.
 * DeepCompareMampProObjects returns a text report of their differences, leaving out a long list of
 * members. ParseMAMPConfiguration writes its results into shared fields (webserver, MAMPMySQLPort,
 * MAMPMySQLDataDir) rather than returning them, and logs each step.
 */
using CefSharp;
using CefSharp.Wpf;
using Logger;
using MahApps.Metro.Controls;
using MAMPCore.Utility;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Net.Http; 
using System.Diagnostics;
using Infrastructure.Services;
using System.ServiceProcess;
using Microsoft.Win32;
using MAMPCore;
using MAMPCore.Interfaces;
using System.Text.RegularExpressions;
using System.Net.NetworkInformation;
using Newtonsoft.Json;
using CefSharp.Core;
using MAMPCore.Model;
using System.Xml.Serialization;
using MAMPCore.Settings;
using ModuleCloud.Views;
using KellermanSoftware.CompareNetObjects;
using System.Diagnostics.Eventing.Reader;
using System.Windows.Media.Effects;
using System.Windows.Threading;

namespace ZENVOFEN.Views
{
    public partial class ControlPanel : WindowBase
    {
        /// <summary>
        /// Initilize back ground workers for populating main control panel window
        /// </summary>
        private void InitilizeBackgroundWorker()
        {

            // Each worker is created fresh and wired to its DoWork and RunWorkerCompleted
            // handlers. This must run before any of the four fields is started, because they are
            // null until assigned here. Calling it again replaces the instances, so a worker that
            // is still running keeps reporting through the old object.
            workerInitilizeUIData = new BackgroundWorker();
            workerInitilizeUIData.DoWork += workerInitilizeUIData_DoWork;
            workerInitilizeUIData.RunWorkerCompleted += workerInitilizeUIData_RunWorkerCompleted;

            workerReconfigureConfFiles = new BackgroundWorker();
            workerReconfigureConfFiles.DoWork += workerReconfigureConfFiles_DoWork;
            workerReconfigureConfFiles.RunWorkerCompleted += workerReconfigureConfFiles_RunWorkerCompleted;

            workerCheckTemplates = new BackgroundWorker();
            workerCheckTemplates.DoWork += workerCheckTemplates_DoWork;
            workerCheckTemplates.RunWorkerCompleted += workerCheckTemplates_RunWorkerCompleted;

            workerCheckWorkingFolders = new BackgroundWorker();
            workerCheckWorkingFolders.DoWork += workerCheckWorkingFolders_DoWork;
            workerCheckWorkingFolders.RunWorkerCompleted += workerCheckWorkingFolders_RunWorkerCompleted;
        }

        
        /// <summary>
        /// Both configuration paths are the base MAMP folder joined with a fixed relative path from
        /// Constants. Results land in fields, not a return value: webserver is assigned only when
        /// the Apache port parses, so on failure it keeps whatever it held before. MAMPMySQLPort is
        /// the out target of int.TryParse, so a failed parse sets it to 0. MAMPMySQLDataDir is
        /// copied without checks.
        /// </summary>
        private void ParseMAMPConfiguration()
        {
            log.Add2Log("I", "Creating parse object in ParseMAMPConfiguration.");
            ParserMAMPConfFiles parser = new ParserMAMPConfFiles(Settings.GetBaseMampPath() + Constants.apacheconfpath, Settings.GetBaseMampPath() + Constants.mysqlconfpath);
            if (parser == null)
            {
                log.Add2Log("E", "Parse object is null? Check configuration files.");
                return;
            }
            else
            {
                log.Add2Log("I", "Parse object initialized ok.");
            }

            //Get webserver type from local settings

            string serverTypeString = FileManager.GetValueFromMAMPAppConfFile("WebServer");

            // An empty server type is only logged. Execution continues, and the empty string is
            // still passed to ChooseWebServer below.
            if (string.IsNullOrEmpty(serverTypeString))
            {
                log.Add2Log("E", "Server name parser is null? Check configuration files.");
            }
            else
            {
                log.Add2Log("I", "WebServer name from configuration:" + serverTypeString);
            }

            // Local out target for the Apache port; its value is used only when TryParse succeeds.
            int webserverPort = 0;

            // The parser returns the port as text, and a non-numeric or missing value skips web
            // server selection entirely. Example: "8080" parses to 8080, and ChooseWebServer then
            // receives the server type, the parser and 8080.
            if (int.TryParse(parser.getApachePortFromConf(), out webserverPort))
            {
                log.Add2Log("I", "Apache port from MAMP configuration is:" + webserverPort.ToString());
                // A null result is logged below but is still stored in webserver, so later readers
                // of the field must allow for null.
                webserver = MAMPCore.Utility.ParserMAMPConfFiles.ChooseWebServer(serverTypeString, parser, webserverPort);

                if (webserver == null)
                {
                    log.Add2Log("E", "Error in initilizing WebServer from  MAMP configuration files!");
                }
                else
                {
                    log.Add2Log("I", "Initilized WebServer from  MAMP configuration files.");
                }
            }
            else
            {
                log.Add2Log("E", "Could not initilize WebServer from  MAMP configuration files.");
            }



            // TryParse writes straight into the MAMPMySQLPort field, so on failure the field is
            // overwritten with 0 instead of keeping its old value.
            if (int.TryParse(parser.GetMySQLPortFromConf(), out MAMPMySQLPort))
            {
                log.Add2Log("I", "Mysql port from MAMP configuration files: " + MAMPMySQLPort.ToString());
            }
            else
            {
                log.Add2Log("E", "Could not initilize MySQL from  MAMP configuration files.");
            }

            // The data directory string is stored and logged verbatim, whether or not the parser
            // found one.
            MAMPMySQLDataDir = parser.GetMySQLDataDirFromConf();
            log.Add2Log("I", "Mysql DB folder from MAMP configuration files: " + MAMPMySQLDataDir);
        }


        /// <summary>
        /// Construct XIP.IO url with CurrentContextPath.Ipaddresses + Vhost extension
        /// </summary>
        /// <returns>URL association for VirtualHost in XIP.IO container</returns>
        public string GetXIOPathForVirtualHost()
        {
            string response = string.Empty;
            // A null or empty server name skips straight to the network-address fallback below.
            if (!string.IsNullOrEmpty(data.SelectedVirtualHost.servername))
            {
                response = data.SelectedVirtualHost.servername.Trim();

                // A wildcard server name ("*") holds no address to extract, so it also falls back.
                if (response != "*")
                {
                    response = Regex.Replace(response, "[^0-9.]+", string.Empty);
                    if (!string.IsNullOrEmpty(response))
                    {
                        response = String.Format("http://{0}.{1}.{2}", data.SelectedVirtualHost.servername, response, "xip.io");
                        return response;
                    }
                }
            }

            response = string.Empty;
            List<string> adresses = NetworkHelper.GetInterNetworkIPAddress();
            foreach (var adress in adresses)
            {
                response = adress;
                break;
            }
            response = String.Format("http://{0}.{1}.{2}", data.SelectedVirtualHost.servername, response, "xip.io");

            return response;
        }



        /// <summary>
        /// Decides whether Save should be enabled by comparing data with clone. The comparison runs
        /// as a thread-pool task, and the continuation is scheduled on the caller's synchronization
        /// context. The method must therefore be called from the UI thread, because
        /// FromCurrentSynchronizationContext throws when there is no context. It returns before the
        /// check finishes, so callers see the outcome only through SavingIsEnabled.
        /// </summary>
        private void CheckDataContextChangesAndUpadteSaveUI()
        {
            Debug.WriteLine("CheckDataContextChangesAndUpadteSaveUI");

            // Starts as "nothing unsaved". Any single mismatch below sets it to false, and nothing
            // sets it back to true. The task lambda captures it, and the continuation reads it
            // again.
            bool saveddata = true;

            var task = Task.Factory.StartNew(() =>
            {
                // The whole-model check uses whatever Equals the model type defines. The
                // membership loops that follow detect collection changes on their own, whatever
                // this check decides.
                if (!data.Equals(clone))
                {
                    Debug.Write("Need save as compare is different.");
                    log.Add2Log("I", "Save enabled - changes in main model.");
                    saveddata = false;
                }

                // Modules are checked in one direction only. A module in clone that data no longer
                // contains counts as a change, but a module present only in data does not.
                foreach (ApacheModule t in clone.ApacheModulesList)
                {
                    if (!data.ApacheModulesList.Contains(t))
                    {
                        log.Add2Log("I", "Save enabled - changes in Apache modules list.");
                        saveddata = false;
                    }
                }


                // Hosts, assets and databases are each scanned in both directions, so both
                // removals and additions count. Contains relies on the element type's equality, so
                // an edited element counts only if that equality tells it apart.
                foreach (MAMPCore.Model.VirtualHosts vh in clone.HostsCollection)
                {
                    if (!data.HostsCollection.Contains(vh))
                    {
                        log.Add2Log("I", "Save enabled - changes in clone Hosts collection.");
                        saveddata = false;
                    }
                }

                foreach (MAMPCore.Model.VirtualHosts vh in data.HostsCollection)
                {
                    if (!clone.HostsCollection.Contains(vh))
                    {
                        log.Add2Log("I", "Save enabled - changes in data Hosts collection.");
                        saveddata = false;
                    }
                }

                foreach (MAMPCore.Model.Assets a in clone.AssetsCollection)
                {
                    if (!data.AssetsCollection.Contains(a))
                    {
                        log.Add2Log("I", "Save enabled - changes in clone assets collection.");
                        saveddata = false;
                    }
                }

                foreach (MAMPCore.Model.Assets a in data.AssetsCollection)
                {
                    if (!clone.AssetsCollection.Contains(a))
                    {
                        log.Add2Log("I", "Save enabled - changes in data assets collection.");
                        saveddata = false;
                    }
                }

                foreach (MAMPCore.Model.Databases d in data.DatabasesCollection)
                {
                    if (!clone.DatabasesCollection.Contains(d))
                    {
                        log.Add2Log("I", "Save enabled - changes in clone databases collection.");
                        saveddata = false;
                    }
                }

                foreach (MAMPCore.Model.Databases d in clone.DatabasesCollection)
                {
                    if (!data.DatabasesCollection.Contains(d))
                    {
                        log.Add2Log("I", "Save enabled - changes in data databases collection.");
                        saveddata = false;
                    }
                }

                // Tables are matched on databaseGUID, hostGUID, name and IsChecked rather than by
                // Equals, so other table members are ignored. Example: a table whose IsChecked is
                // true in data but false in clone finds no match, and saving is enabled.
                foreach (Tables tableCandidate in data.TablesCollection)
                {
                    if (clone.TablesCollection.Where(x =>
                    x.databaseGUID == tableCandidate.databaseGUID &&
                    x.hostGUID == tableCandidate.hostGUID &&
                    x.name == tableCandidate.name &&
                    x.IsChecked == tableCandidate.IsChecked
                    ).ToList().Count < 1)
                    {
                        log.Add2Log("I", "Save enabled - changes in clone tables collection.");
                        saveddata = false;
                    }
                }

                // Reverse pass: a table in clone with no matching entry in data, for example one
                // that was removed, also counts as a change.
                foreach (Tables tableCandidate in clone.TablesCollection)
                {
                    if (data.TablesCollection.Where(x =>
                    x.databaseGUID == tableCandidate.databaseGUID &&
                    x.hostGUID == tableCandidate.hostGUID &&
                    x.name == tableCandidate.name &&
                    x.IsChecked == tableCandidate.IsChecked
                    ).ToList().Count < 1)
                    {
                        log.Add2Log("I", "Save enabled - changes in data tables collection.");
                        saveddata = false;
                    }
                }


                // The same flag is returned as the task result, but the continuation reads the
                // captured variable instead.
                return saveddata;
            });

            var t2 = task.ContinueWith(continuation =>
            {
                // ContinueWith with default options runs after success and after a fault. Reading
                // Exception here also marks a fault as observed.
                if (continuation.Exception == null)
                {
                    bool result = continuation.Result;

                    // true means no difference was found, so Save is disabled; false enables it.
                    if (saveddata == true)
                    {
                        data.SavingIsEnabled = false;
                        Debug.WriteLine("Disable SAVE button.");
                    }
                    else
                    {
                        data.SavingIsEnabled = true;
                        Debug.WriteLine("Enable SAVE button.");
                    }
                    
                }
                else
                {
                    // On failure SavingIsEnabled is left unchanged. Only the aggregate message and
                    // the first inner exception's message are logged.
                    log.Add2Log("E", "Exception in data context save changes.");
                    if (continuation.Exception.Message != null) log.Add2Log("E", continuation.Exception.Message.ToString());
                    if (continuation.Exception.InnerException != null)
                    {
                        if (continuation.Exception.InnerException.Message != null) log.Add2Log("E", continuation.Exception.InnerException.Message.ToString());
                         
                    }
                    
                }

            }, TaskScheduler.FromCurrentSynchronizationContext());
        }



        /// <summary>
        /// Produces a readable report of how data differs from clone, using CompareNetObjects, or
        /// the literal string "Ok" when they match; callers have to test for that exact string. The
        /// ignore list covers selection state, UI-only collections, runtime status, progress
        /// indicators and extras-install fields, so differences in any of them never appear in the
        /// report.
        /// </summary>
        private string DeepCompareMampProObjects()
        {
            KellermanSoftware.CompareNetObjects.CompareLogic compSimple = new CompareLogic();

            // An unqualified name is ignored on every type in the graph that has a member of that
            // name, not only on the root model.
            compSimple.Config.MembersToIgnore.Add("DatabasesCollection");
            compSimple.Config.MembersToIgnore.Add("DatabasesMapperCollection");
            compSimple.Config.MembersToIgnore.Add("IsThisCompareData");
            compSimple.Config.MembersToIgnore.Add("XioPathHandler");
            compSimple.Config.MembersToIgnore.Add("VisibilityInfoMessageForMampExtras");
            compSimple.Config.MembersToIgnore.Add("installerData");
            compSimple.Config.MembersToIgnore.Add("phpVersionsList");
            compSimple.Config.MembersToIgnore.Add("dnsModel");
            compSimple.Config.MembersToIgnore.Add("DNSProvidersList");
            compSimple.Config.MembersToIgnore.Add("OverViewHostsCollection");
            compSimple.Config.MembersToIgnore.Add("DummyHostsCollection");
            compSimple.Config.MembersToIgnore.Add("RecentHostsCollection");
            compSimple.Config.MembersToIgnore.Add("BrowsersAll");
            compSimple.Config.MembersToIgnore.Add("BrowsersAllList");
            compSimple.Config.MembersToIgnore.Add("SelectedBrowserForHost");
            compSimple.Config.MembersToIgnore.Add("BrowserSelectedIndex");
            compSimple.Config.MembersToIgnore.Add("InstalledPackagesList");
            compSimple.Config.MembersToIgnore.Add("ApacheModulesList");
            compSimple.Config.MembersToIgnore.Add("PhpCacheVersions");
            compSimple.Config.MembersToIgnore.Add("PhpVersions");
            compSimple.Config.MembersToIgnore.Add("PHPRepository");
            compSimple.Config.MembersToIgnore.Add("PHPRepositoryLoaded");
            compSimple.Config.MembersToIgnore.Add("AltIsPressed");
            compSimple.Config.MembersToIgnore.Add("SmtpSSLTypes");
            compSimple.Config.MembersToIgnore.Add("PHPVersionList");
            compSimple.Config.MembersToIgnore.Add("PHPVersionListHosts");
            compSimple.Config.MembersToIgnore.Add("hostToBeInstalled");
            compSimple.Config.MembersToIgnore.Add("actionInstaller");
            compSimple.Config.MembersToIgnore.Add("singleSelectionPackage");
            compSimple.Config.MembersToIgnore.Add("requestCallbackToRemoveHost");
            compSimple.Config.MembersToIgnore.Add("DataContextChangedState");
            // SavingIsEnabled is excluded, so the state of the Save button itself never shows up
            // as a difference.
            compSimple.Config.MembersToIgnore.Add("SavingIsEnabled");
            compSimple.Config.MembersToIgnore.Add("Name");
            compSimple.Config.MembersToIgnore.Add("HandleContextChanged");
            compSimple.Config.MembersToIgnore.Add("MAMP_EXTRA_SITE_NAME");
            compSimple.Config.MembersToIgnore.Add("MAMP_EXTRA_ADMIN_EMAIL");
            compSimple.Config.MembersToIgnore.Add("MAMP_EXTRA_DB_HOST");
            compSimple.Config.MembersToIgnore.Add("MAMP_EXTRA_DB_USERNAME");
            compSimple.Config.MembersToIgnore.Add("MAMP_EXTRA_DB_PASSWORD");
            compSimple.Config.MembersToIgnore.Add("MAMP_EXTRA_DB_CHARSET");
            compSimple.Config.MembersToIgnore.Add("MAMP_EXTRA_SITE_START_PAGE");
            compSimple.Config.MembersToIgnore.Add("MAMP_EXTRA_SITE_PATH");
            compSimple.Config.MembersToIgnore.Add("MAMP_EXTRA_SITE_ADMIN_PAGE");
            compSimple.Config.MembersToIgnore.Add("MAMP_EXTRA_DB_NAME");
            compSimple.Config.MembersToIgnore.Add("MAMP_EXTRA_ACCOUNT_USERNAME");
            compSimple.Config.MembersToIgnore.Add("MAMP_EXTRA_ACCOUNT_PASSWORD");
            compSimple.Config.MembersToIgnore.Add("MAMP_EXTRA_SITE_ADDRESS");
            compSimple.Config.MembersToIgnore.Add("MAMP_EXTRA_DB_PREFIX");
            compSimple.Config.MembersToIgnore.Add("MAMP_EXTRA_DB_PORT");
            compSimple.Config.MembersToIgnore.Add("ServiceRunId");
            compSimple.Config.MembersToIgnore.Add("IsSysPathEnabled");
            compSimple.Config.MembersToIgnore.Add("ServiceProcessType");
            compSimple.Config.MembersToIgnore.Add("IsWebServerOnline");
            compSimple.Config.MembersToIgnore.Add("IsMySQLServerOnline");
            compSimple.Config.MembersToIgnore.Add("ServiceAccounts");
            compSimple.Config.MembersToIgnore.Add("MAMPPROSettingsSection");
            compSimple.Config.MembersToIgnore.Add("ActiveServers");
            compSimple.Config.MembersToIgnore.Add("PublicIPAddresses");
            compSimple.Config.MembersToIgnore.Add("MAMPPROLangauges");
            compSimple.Config.MembersToIgnore.Add("GeneralWorkingState");
            compSimple.Config.MembersToIgnore.Add("MySQLDBVersion");
            compSimple.Config.MembersToIgnore.Add("MySQLDBVersionString");
            compSimple.Config.MembersToIgnore.Add("TransferMessages");
            compSimple.Config.MembersToIgnore.Add("MySQLOldDBVersion");
            compSimple.Config.MembersToIgnore.Add("PathToMySQLDatabase");
            compSimple.Config.MembersToIgnore.Add("MySQLVersionsSource");
            compSimple.Config.MembersToIgnore.Add("MySQLVersionsDestination");
            compSimple.Config.MembersToIgnore.Add("MySQLMainDBVersionSource");
            compSimple.Config.MembersToIgnore.Add("SelectedTabIndex");
            compSimple.Config.MembersToIgnore.Add("EditorPanelSelectedIndex");
            compSimple.Config.MembersToIgnore.Add("TopMenuItems");
            compSimple.Config.MembersToIgnore.Add("phpVersionsFromRepository");
            // Only the current selection is excluded. The hosts themselves are still compared,
            // because HostsCollection is not on this list.
            compSimple.Config.MembersToIgnore.Add("SelectedVirtualHost");
            compSimple.Config.MembersToIgnore.Add("MemcacheMemoryTypesList");
            compSimple.Config.MembersToIgnore.Add("MemcacheLogTypesList");
            compSimple.Config.MembersToIgnore.Add("dgHostsDataGrid");
            compSimple.Config.MembersToIgnore.Add("EditorItems");
            compSimple.Config.MembersToIgnore.Add("BrowserWidth");
            compSimple.Config.MembersToIgnore.Add("BrowserHeight");
            compSimple.Config.MembersToIgnore.Add("BrowserScreenShotImagesStartedRendering");
            compSimple.Config.MembersToIgnore.Add("HostProperty");
            compSimple.Config.MembersToIgnore.Add("HostWebBroserProperty");
            compSimple.Config.MembersToIgnore.Add("ChooseHostDocumentRootProperty");
            compSimple.Config.MembersToIgnore.Add("TelnetResponseText");
            compSimple.Config.MembersToIgnore.Add("NewVirtualHost");
            compSimple.Config.MembersToIgnore.Add("DefTextAppIcon");
            compSimple.Config.MembersToIgnore.Add("DefImageAppIcon");
            compSimple.Config.MembersToIgnore.Add("DefPDFAppIcon");
            compSimple.Config.MembersToIgnore.Add("DefMovieAppIcon");
            compSimple.Config.MembersToIgnore.Add("IsBonjourInstalled");
            compSimple.Config.MembersToIgnore.Add("LstHandlers");
            compSimple.Config.MembersToIgnore.Add("AccentColors");
            compSimple.Config.MembersToIgnore.Add("AppThemes");
            compSimple.Config.MembersToIgnore.Add("NotifyErrors");
            compSimple.Config.MembersToIgnore.Add("DuplicateErrors");
            compSimple.Config.MembersToIgnore.Add("ShowBuy");
            compSimple.Config.MembersToIgnore.Add("ExtraDoesHaveEmail");
            // DatabasesCollection, ApacheModulesList and AssetsCollection are all on this list, so
            // changes to them never appear in this report. They are compared only by the
            // membership loops in CheckDataContextChangesAndUpadteSaveUI.
            compSimple.Config.MembersToIgnore.Add("AssetsCollection");
            compSimple.Config.MembersToIgnore.Add("AssetMetaData");
            compSimple.Config.MembersToIgnore.Add("OpenWithMenuItemsText");
            compSimple.Config.MembersToIgnore.Add("OpenWithMenuItemsImage");
            compSimple.Config.MembersToIgnore.Add("OpenWithMenuItemsPDF");
            compSimple.Config.MembersToIgnore.Add("OpenWithMenuItemsMovie");
            compSimple.Config.MembersToIgnore.Add("SelectedRecentHost");
            compSimple.Config.MembersToIgnore.Add("CurrentFolderOfVirtualHost");
            compSimple.Config.MembersToIgnore.Add("LastCheckBoxState");
            compSimple.Config.MembersToIgnore.Add("IsCloudWorking");
            compSimple.Config.MembersToIgnore.Add("CloudCancelOperation");
            compSimple.Config.MembersToIgnore.Add("IsCloudProgress");
            compSimple.Config.MembersToIgnore.Add("CloudWorkingMessage");
            compSimple.Config.MembersToIgnore.Add("CloudProgress");
            compSimple.Config.MembersToIgnore.Add("CloudProgressMax");
            compSimple.Config.MembersToIgnore.Add("SelectedTabHostsPage");
            compSimple.Config.MembersToIgnore.Add("AddNewHostCommand");
            // Names prefixed with "VirtualHosts." are ignored only on the VirtualHosts class, so
            // same-named members on other types are still compared.
            compSimple.Config.MembersToIgnore.Add("VirtualHosts.extrasinstalled");
            compSimple.Config.MembersToIgnore.Add("VirtualHosts.listInventory");
            compSimple.Config.MembersToIgnore.Add("VirtualHosts.newItemIndex");
            compSimple.Config.MembersToIgnore.Add("VirtualHosts.IsDuplicated");
            compSimple.Config.MembersToIgnore.Add("VirtualHosts.OverviewUrl");
            compSimple.Config.MembersToIgnore.Add("VirtualHosts.OverviewImageFromWebPage");
            compSimple.Config.MembersToIgnore.Add("VirtualHosts.NotifyErrors");
            compSimple.Config.MembersToIgnore.Add("VirtualHosts.IsDuplicate");
            compSimple.Config.MembersToIgnore.Add("VirtualHosts.ServersNotRestarted");
            compSimple.Config.MembersToIgnore.Add("VirtualHosts.IsCloudWorking");
            compSimple.Config.MembersToIgnore.Add("VirtualHosts.IsCloudProgress");
            compSimple.Config.MembersToIgnore.Add("VirtualHosts.CloudWorkingMessage");
            compSimple.Config.MembersToIgnore.Add("VirtualHosts.CloudProgress");
            compSimple.Config.MembersToIgnore.Add("VirtualHosts.CloudProgressMax");
            compSimple.Config.MembersToIgnore.Add("VirtualHosts.CloudHostNotified");
            compSimple.Config.MembersToIgnore.Add("VirtualHosts.CloudNameChange");
            compSimple.Config.MembersToIgnore.Add("VirtualHosts.CloudNameForChangedHost");
            compSimple.Config.MembersToIgnore.Add("VirtualHosts.LocalServerNameChanged");


            // data is passed as the expected object and clone as the actual one, which fixes which
            // side each value appears on in DifferencesString.
            KellermanSoftware.CompareNetObjects.ComparisonResult compResult = compSimple.Compare(data, clone);
            if (!compResult.AreEqual)
            {
                // The report text comes straight from the comparison result, with the member path
                // of each difference it lists.
                return compResult.DifferencesString;
            }

            return "Ok";
        }

    }
}
