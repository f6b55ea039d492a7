/*
 * Runs a MySQL data-folder upgrade on a background task, one step for each entry in targetDbPath:
 * step 1 fills the DB56 folder and step 2 fills the DB57 folder. Each step waits until the source
 * has no pid files and copies it to the destination. It then rewrites the config, starts mysqld on
 * the copy, runs mysql_upgrade, stops the server with mysqladmin and writes a version file.
 * Progress text reaches the bound model through Dispatcher.Invoke, and a UI-thread continuation
 * reports failure, clears transferRunning and closes the window. Steps run in list order because
 * step 2 can read the folder step 1 has just written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using ZENVOFEN.UserControls;
using Infrastructure.Services;
using MAMPCore;
using MAMPCore.Model;
using MAMPCore.Utility;
using System.ServiceProcess;
using System.Diagnostics;
using Logger;
using System.Net.NetworkInformation;
using MAMPCore.Settings;
using Newtonsoft.Json;
using System.Security.Cryptography;
using Prism.Commands;

namespace ZENVOFEN.Windows
{
    public partial class MySQLTransferDatabases : WindowBase
    {
        private ICollection<string> allfilesCP;
        private ICollection<string> allfoldersCP;
        private IModel data;
        private LoggerToFile log;
        private String sourceDbPath;
        /// <summary>
        /// Ordered list of steps to run, each 1 or 2; the constructor fills it from the requested
        /// pair and DoTransfer walks it front to back.
        /// </summary>
        private List<int> targetDbPath;
        /// <summary>
        /// Source folder for the first step when DbSelection is not 0; a step 2 that follows a step
        /// 1 reads that step's output instead.
        /// </summary>
        private String MAMPDbFolder;

        int TransferFrom = 0;
        int TransferTo = 0;
        int DbSelection = 0;
        /// <summary>
        /// Set on the UI thread when a run starts and cleared in the UI-thread continuation, so a
        /// second DoTransfer call during a run returns at once.
        /// </summary>
        private bool transferRunning = false;

        private event EventHandler<ProcessEventArgs> SendChunckOfData;

        /// <summary>
        /// Only the pairs (0,2), (0,1) and (1,2) are accepted; any other pair is logged and throws,
        /// so the window is never built for it. With DbSelection 0 the source folder follows from
        /// the step, otherwise the first step reads from MAMPDbFolder.
        /// </summary>
        public MySQLTransferDatabases(int TransferFrom, int TransferTo, int DbSelection, IModel data, LoggerToFile log, String MAMPDbFolder)
        {
            this.InitializeComponent();

            this.TransferFrom = TransferFrom;
            this.TransferTo = TransferTo;
            this.DbSelection = DbSelection;

            this.data = data;
            this.log = log;
            this.targetDbPath = new List<int>();
            this.MAMPDbFolder = MAMPDbFolder;


            this.DataContext = data;

            // Example: TransferFrom 0 and TransferTo 2 give [1, 2], so DoTransfer runs two steps
            // in sequence; (0,1) gives [1] and (1,2) gives [2].
            if (TransferFrom == 0 && TransferTo == 2) {
                this.targetDbPath.Add(1);
                this.targetDbPath.Add(2);
            }
            else if (TransferFrom == 0 && TransferTo == 1)
            {
                this.targetDbPath.Add(1);
            }
            else if (TransferFrom == 1 && TransferTo == 2)
            {
                this.targetDbPath.Add(2);
            }
            else {
                log.Add2Log("E", "Selected not allowed db upgrade paths.");
                throw new Exception("Selected not allowed db upgrade paths.");
            }

            // The handler only writes each message to the log at info level.
            SendChunckOfData += (object source, ProcessEventArgs args) => {

                log.Add2Log("I", args.message);

            };
        }

        /// <summary>
        /// The transfer starts by itself once the window is shown; the Transfer button does nothing
        /// while a run is still going.
        /// </summary>
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);

            DoTransfer();
        }

        private void Transfer_Click(object sender, RoutedEventArgs e)
        {
            DoTransfer();
        }

        /// <summary>
        /// Dispatcher.Invoke runs synchronously, so the background task blocks until the UI thread
        /// has set TransferMessages, which keeps status updates in step order.
        /// </summary>
        public void DispatchOnMainThread(String text) {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
              delegate
              {
                  data.TransferMessages = text;
              }));
        }

        /// <summary>
        /// Same marshalling as the text overload, but sets MySQLDBVersion on the model.
        /// </summary>
        public void DispatchOnMainThread(int dbversion)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
              delegate
              {
                  data.MySQLDBVersion = dbversion;
              }));
        }

        public void DoTransfer() {

            // Both callers run on the UI thread, so this check and the set below never interleave
            // with another call.
            if (transferRunning)
            {
                return;
            }
            transferRunning = true;

            //Do background thread transfer
            var TaskMainCopy = Task.Factory.StartNew(() =>
            {

                //Go through all targets
                foreach (int targetDb in targetDbPath)
                {
                    String sourceDBLocation = "";
                    String destinationDBLocation = "";
                    String SelectedMySQL = "";

                    DispatchOnMainThread("Initializing database conversion...");

                    //When all databases to the higher db format
                    if (targetDb == 1)
                    {
                        // The destination depends only on the step: 1 writes to the DB56 folder
                        // and 2 to the DB57 folder; the constructor adds no other values, so the
                        // throw below only guards the list.
                        destinationDBLocation = Settings.GetAllUsersDB56Folder();
                    }
                    //When on only database upgrade process
                    else if (targetDb == 2)
                    {
                        destinationDBLocation = Settings.GetAllUsersDB57Folder();
                    }
                    else
                    {
                        throw new Exception("Only allowed to 1 and 2 type db.");
                    }

                    // Worked example for DbSelection 0 with steps [1, 2]: step 1 copies the DB
                    // folder into DB56, then step 2 copies DB56 into DB57.
                    if (DbSelection == 0)
                    {

                        if (targetDb == 1)
                        {
                            sourceDBLocation = Settings.GetAllUsersDBFolder();

                        }
                        //When on only database upgrade process
                        else if (targetDb == 2)
                        {
                            sourceDBLocation = Settings.GetAllUsersDB56Folder();
                        }
                    }
                    else
                    {
                        // Worked example for a nonzero DbSelection: with steps [1, 2], step 1
                        // reads MAMPDbFolder and step 2 reads the DB56 folder that step 1 just
                        // filled; with [2] alone the only step reads MAMPDbFolder.
                        sourceDBLocation = (targetDb == 2 && targetDbPath.Contains(1)) ? Settings.GetAllUsersDB56Folder() : MAMPDbFolder;
                    }

                    log.Add2Log("I", "Checking for pid files in source folder: " + sourceDBLocation);

                    //Wait till no pid files remain in source folder
                    List<String> allfilesWithDPIDMask = null;

                    // Re-lists the source folder on every pass with no delay, logging each time,
                    // and moves on only once no *.pid file is left, so the copy always starts from
                    // a folder without a pid file.
                    while ((allfilesWithDPIDMask = FileManager.GetAllFileNamesFromDirectoryWithFileMask(sourceDBLocation, "*.pid")).Count > 0)
                    {

                        log.Add2Log("I", "PID file still exists in:" + sourceDBLocation);
                    }

                    DispatchOnMainThread("Copying database files...");

                    log.Add2Log("I", "Copying database files: " + sourceDBLocation + " to " + destinationDBLocation);

                    //Copy derived database folder to new MySQL database location
                    FileManager.CopyAllFilesFromSourceToDestination(sourceDBLocation, destinationDBLocation, false);

                    DispatchOnMainThread("Finished copying database files...");

                    log.Add2Log("I", "Finished copying database files: " + sourceDBLocation + " to " + destinationDBLocation);


                    //Delete pid file which are just parsed away from different user folder
                    List<String> allfilesWithPIDMask = FileManager.GetAllFileNamesFromDirectoryWithFileMask(destinationDBLocation, ".pid");

                    //Delete all pid files from destination db folder
                    foreach (String sd in allfilesWithPIDMask)
                    {
                        log.Add2Log("I", "Clearing pid file:" + sd);

                        FileManager.DeleteFile(sd);
                    }



                    log.Add2Log("I", "Copying finished ok for:" + targetDb.ToString());

                    // Stays null only for a step other than 1 or 2, which the throw above already
                    // rules out.
                    string mysqlbinfolder = null;

                    if (targetDb == 1)
                    {

                        mysqlbinfolder = Settings.GetPathMySQLBinFolder(Constants.APP_MYSQL56);

                    }
                    else if (targetDb == 2)
                    {
                        mysqlbinfolder = Settings.GetPathMySQLBinFolder(Constants.APP_MYSQL57);
                    }

                    //Make the new ports and update latest configuration to target
                    ConfiguratorFour configurator = new ConfiguratorFour(Settings.GetAllUsersMAMPFolder(), true, 0, false, true, MAMPCore.Utility.FileManager.ChangeBackSlashToSlash(mysqlbinfolder), MAMPCore.Utility.FileManager.ChangeBackSlashToSlash(destinationDBLocation));

                    string appmysql = "";

                    //When all databases to the higher db format
                    if (targetDb == 1)
                    {
                        // Besides rewriting the config, this branch sets SelectedMySQL and
                        // appmysql, which name the binaries folder and the defaults file used by
                        // every later command in this step.
                        configurator.UpdateMySQLConfigFileForSingleMySQLVersion(Constants.APP_MYSQL, Constants.APP_MYSQL56);
                        SelectedMySQL = Constants.APP_MYSQL56;

                        appmysql = MAMPCore.Utility.ConfManager.GetConfSavePathForApp(Constants.APP_MYSQL56);
                    }
                    //When on only database upgrade process
                    else if (targetDb == 2)
                    {
                        configurator.UpdateMySQLConfigFileForSingleMySQLVersion(Constants.APP_MYSQL, Constants.APP_MYSQL57);
                        SelectedMySQL = Constants.APP_MYSQL57;

                        appmysql = MAMPCore.Utility.ConfManager.GetConfSavePathForApp(Constants.APP_MYSQL57);
                    }


                    //Start MySQL when it is not running
                    if (!MAMPCore.Utility.ProccessHelper.IsProcessActiveByName(Constants.PROC_MYSQL, false, true, Settings.GetAllUsersDBFolder()))
                    {
                        //Start mysql process
                        MAMPCore.Utility.ProcessStartHelper.DoShellExecuteCommandProcessIDBlockUI(
                            Settings.GetBaseMampPath(),
                            MAMPCore.Utility.FileManager.ClearExcessBackSlashes("\\bin\\" + SelectedMySQL + "\\bin\\mysqld.exe"),
                            " --defaults-file=\"" + appmysql + "\"",
                            Settings.GetBaseMampPath() + "\\bin\\" + SelectedMySQL + "\\bin\\");
                    }
                    //When still active problems!
                    else
                    {
                        log.Add2Log("E", "MySQL process is still active during reconfiguration.");
                    }

                    // Converted back to backslashes for the pid wait below.
                    String MySQLDataFolderNew = MAMPCore.Utility.FileManager.ChangeSlashToBackSlash(destinationDBLocation);

                    List<String> pidFiles = null;

                    //Wait till mysql pid file appears; if none appears in time, the upgrade stops with an error
                    if ((pidFiles = MAMPCore.Utility.FileManager.WaitForFileNamesWithFileMask(MySQLDataFolderNew, "*.pid", TimeSpan.FromMinutes(2))).Count < 1)
                    {
                        log.Add2Log("E", "No MySQL pid file appeared in destination db folder.");
                        throw new Exception("No MySQL pid file appeared in destination db folder.");
                    }

                    //Find MySQL pid file in target db location
                    String foundpid = String.Empty;

                    // Several pid files are only logged; the loop below keeps the last one listed
                    // as foundpid, and that file's removal is later taken as the sign that the
                    // server has stopped.
                    if (pidFiles.Count > 1)
                    {
                        log.Add2Log("E", "More than one MySQL pid file in destination db folder?");
                    }

                    foreach (String st in pidFiles)
                    {
                        foundpid = st;
                        log.Add2Log("I", "MySQL PID file location is: " + foundpid);
                    }

                    //mysql unlocker string
                    string cpw = Conversions.basicconverttodec(data.mysqlpassword);
                    
                    //Do not change command line option database!
                    DispatchOnMainThread("Upgrading to new version started.");

                    log.Add2Log("I", "Starting upgrade process.");

                    //Start the upgrade process which unlocks the database folder
                    string upgradeCmd = " " + string.Format(Constants.mysqlCmdUpgradeMysqlCommand, cpw, data.mysqlport.ToString());

                    int upgradePid = MAMPCore.Utility.ProcessStartHelper.DoShellExecuteCommandErrorResultEventOutputBlockUI(
                                    Settings.GetBaseMampPath(),
                                    "bin\\" + SelectedMySQL + "\\bin\\mysql_upgrade.exe",
                                    upgradeCmd,
                                    null, null, null);

                    log.Add2Log("I", "Finished upgrade, Checking if mysqlupgrade is still active.");

                    // Spins with no delay, printing to the console on each pass, until the
                    // mysql_upgrade process id is no longer active.
                    while (MAMPCore.Utility.ProccessHelper.IsProcessActive(upgradePid))
                    {
                        Console.WriteLine("Process still active.");
                    }

                    DispatchOnMainThread("Stopping current version...");

                    log.Add2Log("I", "Now stopping mysql with mysqladmin.");

                    //Do not change command line option database!
                    string cmd = string.Format(" --user=root --password={0} --port={1} shutdown", cpw, data.mysqlport.ToString());

                    int pid1 = MAMPCore.Utility.ProcessStartHelper.DoShellExecuteCommandErrorResultEventOutputBlockUI(
                                    Settings.GetBaseMampPath(),
                                    "bin\\" + SelectedMySQL + "\\bin\\mysqladmin.exe",
                                    cmd,
                                    null, null, null);

                    log.Add2Log("I", "Checking if mysql is closed down.");

                    // Two waits in order: first for mysqladmin itself to exit, then for foundpid
                    // to vanish; the second matters because a following step 2 reads this
                    // destination as its source, and its own pid check would otherwise keep
                    // waiting.
                    while (MAMPCore.Utility.ProccessHelper.IsProcessActive(pid1))
                    {
                    }

                    //while found mysql pid file wait!
                    while (MAMPCore.Utility.FileManager.FileExists(foundpid))
                    {
                    }

                    log.Add2Log("I", "Msql has stopped.");

                    log.Add2Log("I", "Write mysql version text file.");

                    //NOW write desired MySQL text file version!
                    if (targetDb == 1)
                    {
                        //Save new database version
                        MAMPCore.Utility.FileManager.SaveTextToFile(destinationDBLocation + Constants.MySQLDBVersionFileName, Constants.MySQLVersion56);
                    }
                    else if (targetDb == 2)
                    {
                        //Save new database version
                        MAMPCore.Utility.FileManager.SaveTextToFile(destinationDBLocation + Constants.MySQLDBVersionFileName, Constants.MySQLVersion57);
                    }

                    log.Add2Log("I", "Finished saving MySQL file.");
                }

                // Reached only when every step has finished without throwing.
                DispatchOnMainThread("Finished.");
                log.Add2Log("I", "Finished complete mySQL upgrade process.");




            });

            // FromCurrentSynchronizationContext is captured on the UI thread that called
            // DoTransfer, so this runs there after success and failure alike; it shows the box
            // only on failure, then clears the flag and closes the window either way.
            var TaskMainCopyException = TaskMainCopy.ContinueWith(continuation =>
            {
                if (continuation.Exception != null)
                {
                    MessageBox.Show("There was an error in database upgrade. Please check log files.", "Upgrade stopped",
                        MessageBoxButton.OK, MessageBoxImage.Stop);
                }

                transferRunning = false;
                this.Close();

            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private bool CopyDbFiles(string SourceDbPath, string TargetDbPath)
        {
            return false;
        }

        private void LoginAndConvert()
        {

        }
    }
}
