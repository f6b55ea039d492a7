/*
 * Reacts to remote operations and extra-package installs for the control panel, pushing results
 * into the shared data object that the window binds to. Remote progress callbacks use
 * Dispatcher.Invoke to apply counts, visibility and messages on the UI thread, and a failed remote
 * operation produces a warning whose caption reflects the operation type. After an installer
 * finishes, its JSON result is parsed. On success the new packages are stored, either through a
 * supplied handler or directly in the database, and the data watcher's monitoring is switched back
 * on. A nested class keeps the source and target MySQL version data and a logger given to its
 * constructor.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Windows;
using System.Windows.Controls;
using Logger;
using MAMPCore;
using MAMPCore.Model;
using MAMPCore.Utility;
using ZENVOFEN.Model;
using Newtonsoft.Json;
using ZENVOFEN.Utility;

namespace ZENVOFEN.Views
{
    /// <summary>
    /// Interaction logic for ControlPanel.xaml
    /// </summary>
    public partial class ControlPanel : WindowBase
    {
        /// <summary>
        /// The flyout is hidden whatever the outcome; logging and the dialog happen only when
        /// successRemote is false.
        /// </summary>
        private void HandleRemotePostOperations(bool successRemote, RemoteResult resultIn)
        {
            this.HandleFlyoutVisibility(false); // Hide the flyout prog. remote
            if (!successRemote)
            {
                WindowBase.log.Add2Log("E", "Error during remote operation.");
                // Caption mapping: typeRemote 1 gives Import, 2 gives Check&Validate, and any
                // other value, such as 0, keeps Publish.
                string caption = "Publish";

                if (resultIn.typeRemote == 1)
                {
                    caption = "Import";
                }
                else if (resultIn.typeRemote == 2)
                {
                    caption = "Check&Validate";
                }

                // A non-null detail goes on a second line; an empty detail string still adds the
                // newline.
                if (resultIn.MessageDetail != null)
                {
                    System.Windows.MessageBox.Show(resultIn.Message + "\n" + resultIn.MessageDetail,
                            caption, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                }
                else
                {
                    System.Windows.MessageBox.Show(resultIn.Message,
                            caption, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                }

            }
        }

        /// <summary>
        /// Dispatcher.Invoke runs the assignments on the UI thread and waits for them, so this may
        /// be called from a worker thread. The caller blocks until the progress fields are set.
        /// </summary>
        private void RemoteInitOperationProgress(int min, int max, int current, bool indeterminate, bool show)
        {

            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                   delegate ()
                   {


                       data.RemoteProgressMin = min;
                       data.RemoteProgressMax = max;
                       data.RemoteProgressCount = current;
                       data.RemoteIsProgressDeterminate = indeterminate;
                       data.RemoteProgressVisible = show;
                   }
                           ));
        }

        /// <summary>
        /// Only the count and visibility are always replaced; a null or empty message leaves the
        /// previous detail text shown.
        /// </summary>
        private void RemoteOperationProgressChange(int current, string message, bool show)
        {

            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                   delegate ()
                   {

                       data.RemoteProgressCount = current;
                       data.RemoteProgressVisible = show;
                       if (!String.IsNullOrEmpty(message))
                       {
                           data.RemoteMessagesDetails = message;
                       }
                   }
                           ));

        }

        private void Button_Click_4(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Holds the source and target MySQL version data and the logger passed to its constructor.
        /// </summary>
        public class MySQLTransferDatabase
        {
            MySQLVersionData fromMySQL;
            MySQLSingleVersion fromMySQLVersion;

            MySQLVersionData toMySQL;
            MySQLSingleVersion toMySQLVersion;

            Logger.ILogger logger;
            public MySQLTransferDatabase(MySQLVersionData fromMySQL,
                MySQLSingleVersion fromMySQLVersion,
                MySQLVersionData toMySQL,
                MySQLSingleVersion toMySQLVersion,
                Logger.ILogger logger)
            {
                this.fromMySQL = fromMySQL;
                this.fromMySQLVersion = fromMySQLVersion;
                this.toMySQL = toMySQL;
                this.toMySQLVersion = toMySQLVersion;
                this.logger = logger;

            }

            public void StartTranfer()
            {

            }

            private void TransferSingleVersion()
            {

            }
        }
        /// <summary>
        /// Runs all of its work synchronously on the UI thread through the dispatcher and then
        /// returns false, whatever the install outcome.
        /// </summary>
        private bool AfterInstallHandler(String result, AppHelper.HandleSavingInstallerData savingDataHandler)
        {

            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                   delegate ()
                   {


                       Debug.WriteLine(result);
                       Debug.WriteLine("Finished installing");


                       log.AddToLog("I", "result after installing extra:###" + result + "###");

                       // An empty result counts as a failed install. The error is shown and
                       // monitoring resumes, and the return leaves only the delegate; the method
                       // still returns false.
                       if (String.IsNullOrEmpty(result))
                       {
                           log.AddToLog("E", "Result is null or empty, error in installing extra.");
                           System.Windows.MessageBox.Show(Properties.Resources.ExtrasIntall_errorinstalling, Properties.Resources.ExtrasIntall_Installererror, MessageBoxButton.OK, MessageBoxImage.Error);
                           this.mysqlDataWatcher.EnableMonitoring();
                           return;
                       }
                       // A JSON literal null yields null here and is handled below. Text that is
                       // not valid JSON makes Json.NET throw instead.
                       InstallerResult installResult = JsonConvert.DeserializeObject<InstallerResult>(result);

                       if (installResult == null)
                       {

                           log.AddToLog("E", "After deserilize result code is null. Aborting save.");
                           System.Windows.MessageBox.Show(Properties.Resources.ExtrasIntall_errorinstalling, Properties.Resources.ExtrasIntall_Installererror, MessageBoxButton.OK, MessageBoxImage.Error);
                           this.mysqlDataWatcher.EnableMonitoring();
                           return;

                       }
                       log.AddToLog("I", "Result code is : " + installResult.code);

                       // Code 0 means success; any other code takes the else branch, which cleans
                       // up and throws.
                       if (installResult.code == 0)
                       {

                           log.AddToLog("I", "Saving package installed data.");
                           // When a handler is supplied, it receives the selected host id and the
                           // parsed result. In that case this method neither writes to the
                           // database nor deletes the installer folder.
                           if (savingDataHandler != null)
                               savingDataHandler((int)data.SelectedVirtualHost.id, installResult);
                           else
                           {

                               // Single throws unless exactly one host in the collection has the
                               // selected id.
                               var host = data.HostsCollection.Single(b => b.id == (int)data.SelectedVirtualHost.id);
                               using (var context = new Infrastructure.Services.Model())
                               {

                                   var virtualHostsSave = context.VirtualHostsData.SingleOrDefault(a => a.id == (int)data.SelectedVirtualHost.id);
                                   if (virtualHostsSave != null)
                                   {


                                       // An id of 0 marks packages that are only in memory; they
                                       // are attached to the stored host record and saved in one
                                       // SaveChanges call.
                                       foreach (PackageInstalled pack in host.installedPackages.Where(p => p.id == 0))
                                       {


                                           virtualHostsSave.installedPackages.Add(pack);
                                       }
                                       context.SaveChanges();
                                   }


                                   var saveHost = context.VirtualHostsData.SingleOrDefault(a => a.id == (int)data.SelectedVirtualHost.id);

                                   var packageGuids = host.installedPackages.Where(p => p.id == 0);

                                   // After saving, each unsaved package is matched to its stored
                                   // row by sitepath, sitename, packagename and dbname and
                                   // receives that row's id. This means a later save, which
                                   // filters on id 0, will not add it again. SingleOrDefault
                                   // throws if two stored rows match.
                                   foreach (PackageInstalled package in packageGuids)
                                   {

                                       if (package.id == 0)
                                       {


                                           var virtualHostsSavex = context.VirtualHostsData.SingleOrDefault(a => a.id == (int)data.SelectedVirtualHost.id);
                                           if (virtualHostsSavex != null)
                                           {
                                               var existingPackage = virtualHostsSavex.installedPackages.Where(pack => pack.sitepath == package.sitepath && pack.sitename == package.sitename && pack.packagename == package.packagename && pack.dbname == package.dbname).SingleOrDefault();
                                               if (existingPackage != null)
                                               {
                                                   package.id = existingPackage.id;
                                               }
                                           }
                                       }

                                   }
                               }

                               log.AddToLog("I", "Finished saving extras data and deleting destination directory.");
                               // Example path: documentroot C:\sites\a gives C:\sites\a\ followed
                               // by the installer folder name and a trailing backslash.
                               FileManager.DeleteDirectory(data.SelectedVirtualHost.documentroot + "\\" + Constants.mampinstaller_app + "\\");
                           }
                       }
                       else
                       {
                           log.AddToLog("E", "There was an error for saving installer data:" + installResult.description);

                           // Whether the deletion succeeds affects only the log entry; the
                           // exception below is thrown either way.
                           if (FileManager.DeleteDirectory(data.SelectedVirtualHost.documentroot + "\\" + Constants.mampinstaller_app + "\\"))
                           {
                               log.AddToLog("I", "Deleted instalation folder for mampinstaller: " + data.SelectedVirtualHost.documentroot + "\\" + Constants.mampinstaller_app + "\\");
                           }

                           // Thrown inside the delegate, so the EnableMonitoring call after this
                           // block is skipped on this path.
                           throw new Exception("Error during installation of extra. Please check logs for additional information.");
                       }

                       // Reached on the success path, including when a savingDataHandler was used.
                       this.mysqlDataWatcher.EnableMonitoring();


                   }
                           ));
            return false;
        }
    }
}
