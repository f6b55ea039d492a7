/*
 * Handles part of the control panel window: server start/stop toggles, template version checks,
 * startup file checks, helper windows, database create/remove with mapping updates, cloud change
 * tracking and a test flyout. Server toggles write a stopping state into the shared
 * `data.ActiveServers` entry before asking the start manager to stop. Template checking runs on a
 * background worker whose completion handler may back up and clear the user's templates, and then
 * always calls `StartingServers`. Database creation and removal talk to the local MySQL server
 * first, then update the in-memory collections on the UI dispatcher and publish aggregator events
 * so other views can follow.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data;
using System.IO;
using System.Linq;
using System.Management;
using System.Printing;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using MAMPCore;
using MAMPCore.Model;
using MAMPCore.Settings;
using MAMPCore.Utility;
using MAMPCore.Utility.MySQLModel;
using ZENVOFEN.Utility;
using CloudOperations = ZENVOFEN.Utility.CloudOperations;
using ZENVOFEN.Windows;
using Prism.Events;
using Clipboard = System.Windows.Clipboard;
using DialogResult = System.Windows.Forms.DialogResult;
using MessageBox = System.Windows.MessageBox;
using Point = System.Windows.Point;
using UserControl = System.Windows.Controls.UserControl;
using static MAMPCore.Utility.NetworkHelper;
using Infrastructure.Aggregators;
using System.Net.Http;

#endregion

namespace ZENVOFEN.Views
{
    // Interaction logic for MainWindow.xaml
    public partial class ControlPanel
    {
        #region - Casting Props -

        /// <summary>
        /// Only `true` starts the Dynamic DNS service; `false` and `null` both take the stop
        /// branch. Unlike the MySQL and Nginx toggles, starting has no guard on the current state,
        /// so a start is requested even if the server already runs.
        /// </summary>
        private void ToggleDynDNSServerState(bool? param)
        {
            if (param == true)
            {
                ServicesStartManagerFour.StartServiceSingleMode(MAMPCore.Constants.serviceNameMampDNS, data.ActiveServers[(int)ServerNames.DynDNS]);
            }
            else
            {
                // The entry is marked as stopping before the stop call, so anything reading
                // `serverstate` sees the transition at once. An entry already `NotRunning` keeps
                // its state so it is not left showing a stop that never happens.
                if (data.ActiveServers[(int)ServerNames.DynDNS].serverstate != ServerState.NotRunning)
                {
                    data.ActiveServers[(int)ServerNames.DynDNS].serverstate = ServerState.ServiceStopping;
                }
                ServicesStartManagerFour.StopServiceSingleMode(MAMPCore.Constants.serviceNameMampDNS, data.ActiveServers[(int)ServerNames.DynDNS]);
            }
        }
        
        // mysql
        private void ToggleMySQLServerState(bool? param)
        {
            if (param == true)
            {
                // State values 10 and 11 are compared as raw numbers. For either value the start
                // request is dropped without any call.
                if (data.ActiveServers[(int)ServerNames.MySQL].serverstate == 10 || data.ActiveServers[(int)ServerNames.MySQL].serverstate == 11)
                {
                    return;
                }
                if (data.ActiveServers[(int)ServerNames.MySQL].serverstate != ServerState.Running)
                {
                    ManualStartOfServiceOrProcess(MAMPCore.Constants.mysqlservicename, data.ActiveServers[(int)ServerNames.MySQL], true);
                }
            }
            else
            {
                if (data.ActiveServers[(int)ServerNames.MySQL].serverstate != ServerState.NotRunning)
                {
                    data.ActiveServers[(int)ServerNames.MySQL].serverstate = ServerState.ServiceStopping;
                }
                // `ManualStartOfServiceOrProcess` is used for both directions; its last argument
                // selects start (`true`) or stop (`false`).
                ManualStartOfServiceOrProcess(MAMPCore.Constants.mysqlservicename, data.ActiveServers[(int)ServerNames.MySQL], false);
            }
        }

        /// <summary>
        /// Mirrors `ToggleMySQLServerState` for the Nginx entry. A `null` parameter counts as a
        /// stop request, because only `param == true` starts.
        /// </summary>
        private void ToggleNginxServerState(bool? param)
        {
            if (param == true)
            {
                if (data.ActiveServers[(int)ServerNames.Nginx].serverstate == 10 || data.ActiveServers[(int)ServerNames.Nginx].serverstate == 11)
                {
                    return;
                }
                if (data.ActiveServers[(int)ServerNames.Nginx].serverstate != ServerState.Running)
                {
                    ManualStartOfServiceOrProcess(MAMPCore.Constants.servicenamenginx, data.ActiveServers[(int)ServerNames.Nginx], true);
                }
            }
            else
            {
                if (data.ActiveServers[(int)ServerNames.Nginx].serverstate != ServerState.NotRunning)
                {
                    data.ActiveServers[(int)ServerNames.Nginx].serverstate = ServerState.ServiceStopping;
                }
                ManualStartOfServiceOrProcess(MAMPCore.Constants.servicenamenginx, data.ActiveServers[(int)ServerNames.Nginx], false);
            }
        }
        #endregion
        #region - Check File Versions -

        /// <summary>
        /// Sets `e.Result` to `true` if any bundled template carries a higher version number than
        /// the user's copy. Apache, Apache SSL, MySQL, Nginx and every user PHP ini are compared in
        /// turn, and any single newer template is enough. For example, user httpd.conf at version 3
        /// and bundled at version 4 gives `true`. A user file that is missing, empty or (except for
        /// Nginx) has no version number, which reads as -1, is skipped and never triggers the
        /// result.
        /// </summary>
        private void workerCheckTemplates_DoWork(object sender, DoWorkEventArgs e)
        {
            string content = string.Empty;
            bool valuereturn = false;
            log.Add2Log("I", "Started checking Template file versions.");
            content = FileManager.LoadTextFromFile(Settings.GetTemplateApacheConfPath());
            if (!string.IsNullOrEmpty(content))
            {
                int versionNumber = FileManager.GetTemplateVersionNumberFromString(content);
                if (versionNumber > -1)
                {
                    content = ResourceManager.GetResourceText("MAMPCore.Resources.Templates.httpd.conf");
                    if (!string.IsNullOrEmpty(content))
                    {
                        int newNumber = FileManager.GetTemplateVersionNumberFromString(content);
                        // The flag is only ever set to `true`, never reset, so a later template
                        // that is up to date cannot undo an earlier hit.
                        if (newNumber > versionNumber)
                            valuereturn = true;
                    }
                    else
                    {
                        log.Add2Log("E", "Version number from Apache template is null!");
                    }
                }
            }
            content = FileManager.LoadTextFromFile(Settings.GetTemplateApacheSSLConfPath());
            if (!string.IsNullOrEmpty(content))
            {
                int versionNumber = FileManager.GetTemplateVersionNumberFromString(content);
                if (versionNumber > -1)
                {
                    content = ResourceManager.GetResourceText("MAMPCore.Resources.Templates.httpd-ssl.conf");
                    if (!string.IsNullOrEmpty(content))
                    {
                        int newNumber = FileManager.GetTemplateVersionNumberFromString(content);
                        if (newNumber > versionNumber)
                            valuereturn = true;
                    }
                    else
                    {
                        log.Add2Log("E", "Version number from Apache SSL template is null!");
                    }
                }
            }
            else
            {
                // NOP
            }
            content = FileManager.LoadTextFromFile(Settings.GetTemplateMySQLConfPath());
            if (!string.IsNullOrEmpty(content))
            {
                int versionNumber = FileManager.GetTemplateVersionNumberFromString(content);
                if (versionNumber > -1)
                {
                    content = ResourceManager.GetResourceText("MAMPCore.Resources.Templates.my.ini");
                    if (!string.IsNullOrEmpty(content))
                    {
                        int newNumber = FileManager.GetTemplateVersionNumberFromString(content);
                        if (newNumber > versionNumber)
                            valuereturn = true;
                    }
                    else
                    {
                        log.Add2Log("E", "Version number from MySQL template is null!");
                    }
                }
            }
            content = FileManager.LoadTextFromFile(Settings.GetTemplateNginxConfPath());
            if (!string.IsNullOrEmpty(content))
            {
                int versionNumber = FileManager.GetTemplateVersionNumberFromString(content);
                // An Nginx template without a version number is treated as version 1, so any
                // bundled nginx.conf numbered 2 or more counts as newer. The `> -1` test below is
                // then always true for this block.
                if (versionNumber == -1)
                {
                    versionNumber = 1;
                }
                if (versionNumber > -1)
                {
                    content = ResourceManager.GetResourceText("MAMPCore.Resources.Templates.nginx.conf");
                    if (!string.IsNullOrEmpty(content))
                    {
                        int newNumber = FileManager.GetTemplateVersionNumberFromString(content);
                        if (newNumber > versionNumber)
                            valuereturn = true;
                    }
                    else
                    {
                        log.Add2Log("E", "Version number from Nginx template is null!");
                    }
                }
            }
            string currentTemplatesFolderForUser = Settings.GetCurrentUserTemplatesFolder();
            // Matches user files such as `php7.4.ini`. The name minus `.ini` (`php7.4`) builds
            // both the user path and the embedded resource name ending in `php7.4.ini`.
            var phpFilesOnMachine = FileManager.GetAllFileNamesFromDirectoryWithFileMask(currentTemplatesFolderForUser, "*php*.ini");
            foreach (var item in phpFilesOnMachine)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    // `Replace` removes every `.ini` in the name, not only the extension.
                    string phpVersion = item.Replace(".ini", string.Empty);
                    content = FileManager.LoadTextFromFile(Settings.GetTemplatePHPConfPath(phpVersion));
                    if (!string.IsNullOrEmpty(content))
                    {
                        int versionNumber = FileManager.GetTemplateVersionNumberFromString(content);
                        if (versionNumber > -1)
                        {
                            // A PHP version with no embedded resource gives empty content and only
                            // logs an error, so it cannot set the result.
                            content = ResourceManager.GetResourceText("MAMPCore.Resources.Templates." + phpVersion + ".ini");
                            if (!string.IsNullOrEmpty(content))
                            {
                                int newNumber = FileManager.GetTemplateVersionNumberFromString(content);
                                if (newNumber > versionNumber)
                                    valuereturn = true;
                            }
                            else
                            {
                                log.Add2Log("E", "Version number from PHP Conf template is null! version " + phpVersion);
                            }
                        }
                    }
                }
            }
            e.Result = valuereturn;
        }

        /// <summary>
        /// Runs after the worker finishes. On success with newer templates it warns the user, asks
        /// for a folder, copies the whole user templates folder there (third argument `true`), then
        /// deletes each file from the user folder. Server startup happens at the end on every path,
        /// error or not, so template checking always comes before `StartingServers`.
        /// </summary>
        private void workerCheckTemplates_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                log.AddToLog("E", "There was an exception in Template version checking.");
                // This repeats the outer null check, which is already known to be true here.
                if (e.Error != null) log.AddToLog("E", FileManager.GetAllMessagesFromExceptionAndInnerException(e.Error));
            }
            else if ((bool)e.Result)
            {
                MessageBox.Show(Properties.Resources.ControlPanel_OldTemplatesbackup, Properties.Resources.ControlPanel_OldTemplatesbackupCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
                FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
                DialogResult folderBrowserDialogResult = folderBrowserDialog.ShowDialog();
                if (folderBrowserDialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    string dialogpath = folderBrowserDialog.SelectedPath;
                    // Files are deleted only after the copy into a folder that exists. If the
                    // dialog is cancelled, nothing is copied or deleted and the finished message
                    // is skipped.
                    if (Directory.Exists(dialogpath))
                    {
                        log.Add2Log("I", "Copy all files from user template directory to backup folder.");
                        FileManager.CopyAllFilesFromSourceToDestination(Settings.GetCurrentUserTemplatesFolder(), dialogpath, true);
                        log.Add2Log("I", "Deleting files from user template directory.");
                        var userFilesTemplates = FileManager.GetAllFileNamesFromDirectoryWithFileMask(Settings.GetCurrentUserTemplatesFolder(), "*.*");
                        foreach (var item in userFilesTemplates)
                        {
                            // `item` holds only the file name, so the folder path is prepended and
                            // doubled backslashes are collapsed before deleting. A failed delete
                            // is logged and the loop carries on with the next file.
                            string file2delete = FileManager.ClearExcessBackSlashes(Settings.GetCurrentUserTemplatesFolder() + item);
                            if (!FileManager.DeleteFile(file2delete))
                            {
                                log.Add2Log("E", "Could not delete old template file:" + file2delete);
                            }
                        }
                    }
                    MessageBox.Show(Properties.Resources.ControlPanel_OldTemplatesbackupFinished, Properties.Resources.ControlPanel_OldTemplatesbackup, MessageBoxButton.OK, MessageBoxImage.Information);

                }
            }
            log.Add2Log("I", "Finished checking Template file versions.");
            // A failure while starting servers is logged rather than rethrown, so the completion
            // handler never throws from here.
            try
            {
                StartingServers();
            }
            catch (Exception ex)
            {
                log.Add2Log("E", "There was an error in starting servers. Please check your configuration.");
                log.Add2Log("E", FileManager.GetAllMessagesFromExceptionAndInnerException(ex));
            }
        }
        #endregion

        #region - Startup Checks -

        /// <summary>
        /// Collects a (label, path) pair for each missing item: Apache error log, localhost
        /// document root, PHP error log, MySQL error log, Dynamic DNS log and SMTP log. Returns
        /// `true` only if none is missing. Every item is checked before anything is reported, so
        /// all problems appear together in the log.
        /// </summary>
        private bool CheckLogsAndServerDocumentRoot()
        {
            List<Tuple<string, string>> listErrors = new List<Tuple<string, string>>();
            if (!FileManager.FileExists(data.logfilesdir))
            {
                Tuple<string, string> t = new Tuple<string, string>("Missing apache error log", data.logfilesdir);
                listErrors.Add(t);
            }
            // Writes to debug output only. The check below uses the localhost host's document root
            // from the hosts collection, not `data.DocumentRoot`.
            System.Diagnostics.Debug.WriteLine(data.DocumentRoot);
            if (!FileManager.DoesDirectoryExists(VirtualHostController.GetLocalHostDocumentRoot(data.HostsCollection)))
            {
                Tuple<string, string> t = new Tuple<string, string>("Missing server document root", VirtualHostController.GetLocalHostDocumentRoot(data.HostsCollection));
                listErrors.Add(t);
            }
            if (!FileManager.FileExists(data.logfilesPHP))
            {
                Tuple<string, string> t = new Tuple<string, string>("Missing php error log", data.logfilesPHP);
                listErrors.Add(t);
            }
            if (!FileManager.FileExists(data.mysqlerrorloglocation))
            {
                Tuple<string, string> t = new Tuple<string, string>("Missing MySQL error log", data.mysqlerrorloglocation);
                listErrors.Add(t);
            }
            if (!FileManager.FileExists(data.dnsservicelogfile))
            {
                Tuple<string, string> t = new Tuple<string, string>("Missing Dynamic DNS log", data.dnsservicelogfile);
                listErrors.Add(t);
            }
            if (!FileManager.FileExists(data.smtplogfile))
            {
                Tuple<string, string> t = new Tuple<string, string>("Missing SMTP log", data.smtplogfile);
                listErrors.Add(t);
            }
            // With exactly one missing item, only its label is logged, without the path. With two
            // or more, each label is logged along with its path when the path is non-null.
            if (listErrors.Count == 1)
            {
                string singleMessageError = string.Empty;
                singleMessageError = string.Format("MAMP PRO has detected missing log file: {0}", listErrors.ElementAt(0).Item1.ToString());
                log.Add2Log("E", singleMessageError);
                return false;
            }
            else if (listErrors.Count > 1)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("MAMP PRO has detected multiple missing log files. Please correct paths for active virtual hosts and restart MAMP PRO servers.");
                foreach (var item in listErrors)
                {
                    if (item.Item2 != null)
                        sb.AppendLine(string.Format("Log file: {0} Folder: {1}", item.Item1, item.Item2));
                    else
                        sb.AppendLine(string.Format("Log file: {0}", item.Item1));
                }
                log.Add2Log("E", sb.ToString());
                return false;
            }
            log.Add2Log("I", "Files for log files are OK.");
            return true;
        }

        #endregion

        #region - Window Events -

        /// <summary>
        /// Creates the assets window lazily once and then reuses the same instance. Each call makes
        /// it visible, activates it and shows it.
        /// </summary>
        private void AssetsWindow_Open(object sender, RoutedEventArgs e)
        {
            if (assetsWnd == null)
            {
                assetsWnd = new AssetsWindow(this.data, log, eventAggregator);
                assetsWnd.Closing += assetsWnd_Closing;
            }
            if (assetsWnd.IsVisible == false) 
                assetsWnd.Visibility = Visibility.Visible;
            if (assetsWnd.IsActive == false) 
                assetsWnd.Activate();
            assetsWnd.Show();
        }

        /// <summary>
        /// Turns a close of a visible assets window into a hide and cancels the close, so the
        /// cached instance in `assetsWnd` stays usable. A window that is already hidden is allowed
        /// to close.
        /// </summary>
        private void assetsWnd_Closing(object sender, CancelEventArgs e)
        {
            AssetsWindow w = sender as AssetsWindow;
            if (w != null)
            {
                if (w.Visibility == Visibility.Visible)
                {
                    w.Visibility = Visibility.Hidden;
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Same lazy reuse as the assets window, using `scrapPadWnd`.
        /// </summary>
        private void ScrapPad_Open(object sender, RoutedEventArgs e)
        {
            if (scrapPadWnd == null)
            {
                scrapPadWnd = new ScrapPadWindow();
                scrapPadWnd.Closing += scrapPadWnd_Closing;
            }
            if (scrapPadWnd.IsVisible == false) 
                scrapPadWnd.Visibility = Visibility.Visible;
            if (scrapPadWnd.IsActive == false) 
                scrapPadWnd.Activate();
            scrapPadWnd.Show();
        }

        /// <summary>
        /// Hides a visible scrap pad window instead of closing it, as `assetsWnd_Closing` does.
        /// </summary>
        private void scrapPadWnd_Closing(object sender, CancelEventArgs e)
        {
            ScrapPadWindow w = sender as ScrapPadWindow;
            if (w != null)
            {
                if (w.Visibility == Visibility.Visible)
                {
                    w.Visibility = Visibility.Hidden;
                    e.Cancel = true;
                }
            }
        }
        #endregion

        #region - Database Aggregators -

        /// <summary>
        /// Invoked synchronously on the window's dispatcher, so the shared databases collection
        /// changes on the UI thread even when the caller is a background thread. An object not in
        /// the collection is ignored.
        /// </summary>
        private void DatabaseRemove(Databases obj)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (data.DatabasesCollection.Contains(obj))
                    data.DatabasesCollection.Remove(obj);
            }));
        }

        /// <summary>
        /// Adds the database only if no entry with the same GUID exists, so a repeated publish of
        /// one database adds it once.
        /// </summary>
        private void DatabaseAdd(Databases single)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (data.DatabasesCollection.Where(x => x.GUID == single.GUID).ToList().Count == 0)
                {
                    data.DatabasesCollection.Add(single);
                }
            }));
        }
        #endregion

        #region - Revert templates -
        /// <summary>
        /// The backup folder name is fixed at click time as `Templates-` followed by the 12-hour
        /// clock hour, minute and second, then day, month and year. It is built before the
        /// confirmation, so the name reflects the click, not the moment the backup runs.
        /// </summary>
        private void MenuItem_RevertTemplate_Click(object sender, RoutedEventArgs e)
        {
            string newfolder = "Templates-" + string.Format("{0:hh mm ss-dd MM yyyy}", DateTime.Now);
            string destfolder = FileManager.GetPathToDesktop() + "\\" + newfolder;

            if (MessageBox.Show("Do you really want to reset to default templates? The current ones will be moved to the desktop.", "Revert templates", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.Cancel)
            {
                return;
            }
            // Copy then delete runs on a background task so the UI stays responsive. The delete
            // comes after the copy, so if copying throws, the user folder is left as it was.
            Task backuptask = Task.Factory.StartNew(() =>
            {
                string sourcefolder = Settings.GetCurrentUserTemplatesFolder();
                FileManager.CheckAndCreateDirectory(destfolder, false, null);
                FileManager.CopyAllFilesFromSourceToDestination(sourcefolder, destfolder, true);
                log.Add2Log("I", "Backuped all files from template folder to desktop.");
                FileManager.DeleteAllFilesAndFoldersInDirectory(sourcefolder);
                log.Add2Log("I", "Deleted existing files from template folder.");
            });
            // The continuation runs whether the backup task failed or not. It checks
            // `cont.Exception` to choose between the error message with a logged exception chain
            // and the success message naming the desktop folder.
            Task continuationtask = backuptask.ContinueWith((cont) =>
            {
                if (cont.Exception != null)
                {
                    MessageBox.Show("Could not backup all files properly. Please check logs and try again.", "Revert templates", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    log.Add2Log("E", FileManager.GetAllMessagesFromExceptionAndInnerException(cont.Exception));
                }
                else
                {
                    MessageBox.Show("Backup was success. Templates saved to desktop folder: " + newfolder, "Revert templates", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            });
        }
        #endregion

        #region - Check Cloud changes -
        /// <summary>
        /// Used at first start: when the cloud is active it builds a one-off `CloudOperations` that
        /// runs a single change check, with virtual host renames routed through
        /// `UpdateVirtualHostForChangeName`. The continuation does nothing, and the check's outcome
        /// is not awaited here.
        /// </summary>
        private void FirstStartCheckCloudChanges()
        {
            if (data.ActivateCloud)
            {
                CloudOperations co = new CloudOperations(log, data, null, null, null, null, null, ShowNewCloudFileMessage, null, MessageCloudChanges, eventAggregator, null, null);
                co.hanlderUpdateVirtualHostProperty = UpdateVirtualHostForChangeName;
                Task t = co.CheckChangesOnce();
                Task tc = t.ContinueWith((cont) =>
                {
                    //Nothing is needed.
                });
            }
        }

        /// <summary>
        /// Keeps at most one live cloud tracker in `cloudLiveTracking`. It is created only when the
        /// cloud is active, initialization has finished and no tracker exists yet. Turning the
        /// cloud off just drops the reference.
        /// </summary>
        private void HandleChangesInCloudOptions()
        {
            if (data.ActivateCloud)
            {
                if (Infrastructure.Services.Model.finishedInitialization)
                {
                    if (cloudLiveTracking == null)
                    {
                        cloudLiveTracking = new CloudOperations(log, data, null, null, null, null, null, ShowNewCloudFileMessage, null, MessageCloudChanges, eventAggregator, ChangeActivateCloudOnUI, null);
                        cloudLiveTracking.hanlderUpdateVirtualHostProperty = UpdateVirtualHostForChangeName;
                        cloudLiveTracking.CheckChangesOnFolder();
                    }
                }
            }
            else
            {
                if (cloudLiveTracking != null)
                {
                    cloudLiveTracking = null;
                }
            }
        }

        /// <summary>
        /// Called from cloud operations, possibly off the UI thread. The host property is set
        /// through the dispatcher so bound UI sees the change on its own thread.
        /// </summary>
        private void UpdateVirtualHostForChangeName(VirtualHosts host, string newName)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                host.CloudNameForChangedHost = newName;
            }));
        }

        /// <summary>
        /// Shows nothing when the cloud was deactivated after the notification was raised.
        /// </summary>
        private void ShowNewCloudFileMessage()
        {
            if (!data.ActivateCloud)
            {
                return;
            }
            if (MessageBox.Show("Virtual host on the Cloud has got updated.", "Cloud file", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {

            }
        }

        /// <summary>
        /// Picks the host whose `id` is 1. `SingleOrDefault` gives `null` when there is none and
        /// throws if several share that id.
        /// </summary>
        private void MoveFileCloud_Click(object sender, RoutedEventArgs e)
        {
            ChangeFileOnCloud(data.HostsCollection.SingleOrDefault(x => x.id == 1));
        }
        #endregion

        #region - Database Management -

        /// <summary>
        /// Lower-cases the name (e.g. `MyShop` becomes `myshop`) and connects as root to the local
        /// server on the configured port, with the password decoded by
        /// `Conversions.basicconverttodec`. It refuses an existing name with a warning and `false`,
        /// creates the database, then records the mapping on the selected virtual host. Returns
        /// `true` after the mapping step; connection or query exceptions are logged and rethrown.
        /// </summary>
        private bool InsertNewDatabaseIntoLocalMySQL(string databaseName)
        {
            databaseName = databaseName.ToLower();
            log.AddToLog("I", "Creating database as parameter provided: " + databaseName);
            string dec = Conversions.basicconverttodec(data.mysqlpassword);
            MySQLDBConnection conn = new MySQLDBConnection("127.0.0.1", "mysql", "root", dec, data.mysqlport);
            List<MySQLDatabase> listDatabases;
            try
            {
                // If this first connection test fails, the duplicate check is skipped and the
                // second test below decides whether creation is tried.
                if (conn.TestConnection())
                {
                    listDatabases = conn.SelectToDataTableShowDatabasesAsList();
                    // The comparison is exact and case-sensitive, so it relies on the lower-casing
                    // done above.
                    if (listDatabases.Where(x => x.Database == databaseName).ToList().Count > 0)
                    {
                        log.AddToLog("E", "Database already exists.");
                        MessageBox.Show("Cannot create a MySQL database. A database with the name already exists.", "Database name", MessageBoxButton.OK, MessageBoxImage.Warning);
                        return false;
                    }
                }
                log.AddToLog("I", "Creating database:" + databaseName);
                if (conn.TestConnection())
                {
                    // Backticks inside the name are doubled so the whole name stays one quoted
                    // identifier: `a`b` becomes `` `a``b` ``.
                    conn.ExecuteSQLOnPHPInline("CREATE DATABASE IF NOT EXISTS `" + databaseName.Replace("`", "``") + "`");
                }
                else
                {
                    conn.CloseConnection();
                    log.AddToLog("E", "Could not connect to MySQL server. Database was not created.");
                    return false;
                }
                conn.CloseConnection();
            }
            catch (Exception ex)
            {
                conn.CloseConnection();
                log.AddToLog("E", "There was an error in executing database name query. Please check log for more information.");
                log.AddToLog("E", FileManager.GetAllMessagesFromExceptionAndInnerException(ex));
                throw ex;
            }
            ExecutedDatabaseMapping(databaseName);
            return true;

        }

        /// <summary>
        /// Builds two `Databases` records that share one new GUID. The first has no host GUID; it
        /// is added to the selected virtual host and published as a database add. The second
        /// carries the host's GUID and is published for the mapper. Everything runs synchronously
        /// on the dispatcher and needs `data.SelectedVirtualHost` to be set. Any failure is logged
        /// and rethrown as a generic exception, which propagates out of `Dispatcher.Invoke` to the
        /// caller.
        /// </summary>
        private bool ExecutedDatabaseMapping(string databaseName)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                try
                {
                    log.AddToLog("I", "Adding database mapping information.");
                    Databases database = new Databases();
                    database.name = databaseName;
                    database.virtualhostguid = null;
                    database.virtualhostid = data.SelectedVirtualHost.id;
                    database.GUID = Guid.NewGuid().ToString();
                    database.extras = false;
                    data.SelectedVirtualHost.VirtualHostDatabases.Add(database);
                    eventAggregator.GetEvent<DatabaseAddAggregator>().Publish(database);
                    Databases dbm = new Databases();
                    dbm.name = databaseName;
                    dbm.virtualhostguid = data.SelectedVirtualHost.GUID;
                    dbm.virtualhostid = data.SelectedVirtualHost.id;
                    dbm.GUID = database.GUID;
                    dbm.extras = false;
                    eventAggregator.GetEvent<DatabaseAddMapperAggregator>().Publish(dbm);
                    log.AddToLog("I", "Database mapping created.");
                }
                catch (Exception ex)
                {
                    log.AddToLog("E", "There was an error in creating database. Please check log for more information.");
                    log.AddToLog("E", FileManager.GetAllMessagesFromExceptionAndInnerException(ex));
                    throw new Exception("There was an error in creating database. Please check log for more information.");
                }
            }));
            return true;
        }

        /// <summary>
        /// Drops the database with its backtick-quoted name; a null name becomes an empty
        /// identifier. If the connection test fails, nothing is dropped, yet the mappings are still
        /// removed and `true` is returned. Exceptions are logged, the connection is closed, and the
        /// exception is rethrown before any mapping is touched.
        /// </summary>
        private bool RemoveDatabaseFromLocalMySQL(Databases database)
        {
            log.AddToLog("I", "Removing database as parameter provided: " + database.name);
            string dec = Conversions.basicconverttodec(data.mysqlpassword);
            MySQLDBConnection conn = new MySQLDBConnection("127.0.0.1", "mysql", "root", dec, data.mysqlport);
            try
            {
                if (conn.TestConnection())
                {
                    conn.ExecuteSQLOnPHPInline("DROP DATABASE `" + (database.name ?? string.Empty).Replace("`", "``") + "`");
                }
                conn.CloseConnection();
            }
            catch (Exception ex)
            {
                conn.CloseConnection();
                log.AddToLog("E", "There was an error in executing database name query. Please check log for more information.");
                log.AddToLog("E", FileManager.GetAllMessagesFromExceptionAndInnerException(ex));
                throw ex;
            }
            ExecutedRemovingDatabaseMappings(database);
            return true;

        }

        /// <summary>
        /// On the UI dispatcher, removes every trace of the database by GUID: from the selected
        /// host, the mapper collection, the global databases collection and each other host's list.
        /// It then applies the changes and restarts servers. A `null` database is only logged, and
        /// the method still returns `true`.
        /// </summary>
        private bool ExecutedRemovingDatabaseMappings(Databases database)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                try
                {
                    log.AddToLog("I", "Removing database mapping information.");
                    if (database != null)
                    {
                        data.SelectedVirtualHost.VirtualHostDatabases.Remove(database);
                        // Remove from the mappings list
                        List<DatabasesMapper> listMapper = data.DatabasesMapperCollection.Where(x => x.guid_database == database.GUID).ToList();
                        // Matches are copied with `ToList` first, so removing items does not
                        // change the collection being enumerated.
                        foreach (var item in listMapper)
                        {
                            data.DatabasesMapperCollection.Remove(item);
                        }
                        data.DatabasesCollection.Remove(database);
                        log.AddToLog("I", "Removed database mappings.");
                        // Remove from other virtual hosts
                        foreach (var virtualhosttemp in data.HostsCollection)
                        {
                            // Another host can hold a separate object with the same GUID, so it is
                            // matched by GUID rather than by reference.
                            List<Databases> listToBeRemovedFromHost = virtualhosttemp.VirtualHostDatabases.Where(x => x.GUID == database.GUID).ToList();
                            if (listToBeRemovedFromHost.Count > 0)
                            {
                                foreach (var item in listToBeRemovedFromHost)
                                {
                                    virtualhosttemp.VirtualHostDatabases.Remove(item);
                                }
                            }
                        }
                        // Runs only after all in-memory removals, so the applied configuration no
                        // longer contains the database.
                        ApplyChangesAndRestartServers(null, null, false, null);
                    }
                    else
                    {
                        log.AddToLog("I", "Could not detect database instance.");
                    }
                }
                catch (Exception ex)
                {
                    log.AddToLog("E", "There was an error in removing database. Please check log for more information.");
                    log.AddToLog("E", FileManager.GetAllMessagesFromExceptionAndInnerException(ex));
                    throw new Exception("There was an error in removing database. Please check log for more information.");
                }
            }));
            return true;
        }
        #endregion

        #region - Test Flyout -

        /// <summary>
        /// Toggles the remote flyout each time the button is clicked.
        /// </summary>
        private void TestFlyout_Click(object sender, RoutedEventArgs e)
        {
            RemoteFlyout.IsOpen = !RemoteFlyout.IsOpen;
        }

        /// <summary>
        /// Can be called from any thread; the message is set on the UI dispatcher. Always returns
        /// `true`.
        /// </summary>
        private bool HandleFlyOutMessageDetail(string message)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                data.RemoteMessagesDetails = message;
            }));
            return true;
        }
        #endregion
    }
}
