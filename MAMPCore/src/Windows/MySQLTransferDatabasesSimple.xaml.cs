/*
 * Runs a one-way MySQL 5.6 to 5.7 data upgrade in a window that starts the work as soon as it is
 * first rendered. The constructor accepts only the 5.6 to 5.7 pair and records 5.7 as the single
 * target; any other pair throws. DoTransfer works on a background task: it copies the folder at
 * the pid path into a new backup folder named from the current date and time, then waits for a
 * .pid file showing the server is up. It then runs mysql_upgrade.exe as root on the configured
 * port, waits for it to exit and writes a 5.7 version file. Status text reaches the UI through
 * DispatchOnMainThread, and a continuation on the UI context clears the running flag, logs any
 * exception chain and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using MAMPCore;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Logger;
using MAMPCore.Utility;
using MAMPCore.LogicObjects;
using MAMPCore.Model;


namespace MAMPCore.Windows
{
    /// <summary>
    /// Interaction logic for MySQLTransferDatabasesSimple.xaml
    /// </summary>
    public partial class MySQLTransferDatabasesSimple : WindowBase
    {
        ICollection<String> allfilesCP;
        ICollection<String> allfoldersCP;
        int TransferFrom;
        int TransferTo;
        int DbSelection;
        private MAMPSettings data;
        private LoggerToFile log;

        string sourceDbPath;
        /// <summary>
        /// Target versions as MySQLVersion values; the constructor adds only m57, so the loop in
        /// DoTransfer runs once.
        /// </summary>
        List<int> targetDbPath;
        string MAMPDbFolder;

        /// <summary>
        /// Each message raised here is written to the log as info by the handler the constructor
        /// attaches.
        /// </summary>
        event EventHandler<ProcessEventArgs> SendChunckOfData;

        /// <summary>
        /// Set when DoTransfer starts and cleared by its continuation; Transfer_Click checks it to
        /// refuse a second run while one is active.
        /// </summary>
        private bool transferRunning;

      
        /// <summary>
        /// The path is validated before the window is used: only TransferFrom m56 with TransferTo
        /// m57 passes, so for example 5.6 to 5.6 logs an error and throws from the constructor.
        /// </summary>
        public MySQLTransferDatabasesSimple(int TransferFrom, int TransferTo, int DbSelection,
            MAMPSettings data, LoggerToFile log, string MAMPDbFolder)
        {
            InitializeComponent();
            this.TransferFrom = TransferFrom;
            this.TransferTo = TransferTo;
            this.DbSelection = DbSelection;
            this.data = data;
            this.log = log;
            targetDbPath = new List<int>();
            this.MAMPDbFolder = MAMPDbFolder;
            // Binding to the settings lets the UI show TransferMessages and MySQLDBVersion as the
            // worker updates them.
            DataContext = data;

            if (TransferFrom == (int)MySQLVersion.m56 && TransferTo == (int)MySQLVersion.m57)
            {
                targetDbPath.Add((int)MySQLVersion.m57);
                log.Add2Log("I", "Selected MySQL upgrade from 5.6 to 5.7.");
            }
            else
            {
                log.Add2Log("E", "Selected not allowed db upgrade paths.");
                throw new Exception("Selected not allowed db upgrade paths.");
            }

            SendChunckOfData += delegate(object source, ProcessEventArgs args) { log.Add2Log("I", args.message); };
        }
        /// <summary>
        /// Starting here means the upgrade begins without a click, once the window is visible to
        /// show progress.
        /// </summary>
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);

            DoTransfer();
        }

        /// <summary>
        /// This calls DoTransfer again on a new task, unless a transfer is still running.
        /// </summary>
        private void Transfer_Click(object sender, RoutedEventArgs e)
        {
            if (transferRunning)
                return;
            DoTransfer();
        }



        /// <summary>
        /// Called from the worker task; Dispatcher.Invoke blocks until the UI thread has set
        /// TransferMessages, so the status text keeps in step with the work.
        /// </summary>
        public void DispatchOnMainThread(string text)
        {

            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                data.TransferMessages = text;
            }));
        }

        /// <summary>
        /// Same blocking hand-off as the text overload, for the displayed database version.
        /// </summary>
        public void DispatchOnMainThread(int dbversion)
        {

            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                data.MySQLDBVersion = dbversion;
            }));
        }

        /// <summary>
        /// Setting the flag before the task starts closes the gap in which a click could start a
        /// second run.
        /// </summary>
        public void DoTransfer()
        {

            transferRunning = true;
            var mysqlTask = Task.Factory.StartNew(() =>
            {
                string basemappath =  Settings.GetBaseMampPath();
                // This one path is used as the folder watched for the .pid file, as the backup
                // source and as the folder that receives the version file.
                string pidfileepath = basemappath + Constants.mysqlprocesspidpath;
                foreach(var i in targetDbPath)
                {
                    string MySQLBinFolder = string.Empty;
                    string sourcedbfolder = string.Empty;
                    string targetdbfolder = string.Empty;
                    string targetdbbackup = string.Empty;
                    //converting databases
                    DispatchOnMainThread("Initializing database conversion...");
                    var sourcedbfolderpath = Settings.GetBaseMampPath() + Constants.mysqlfolder;

                    // Only m57 is handled; any other value throws inside the task, and the
                    // continuation reports it.
                    if(i == (int)MySQLVersion.m57)
                    {
                        targetdbfolder = pidfileepath;
                    }
                    else
                    {
                        throw new Exception("Only allowed to 2 type db.");
                    }

                    MySQLBinFolder = pidfileepath;
                    // Appending the date-time string gives each run its own backup folder under
                    // the backup constant path.
                    targetdbbackup = Settings.GetBaseMampPath() + Constants.mysqlDbBackup + FileManager.GetCurrentDateTimeStringFileName();
                    log.Add2Log("I", "Creating backup folder: " + targetdbbackup);
                    if (!FileManager.DoesDirectoryExists(targetdbbackup))
                        FileManager.CheckAndCreateDirectory(targetdbbackup, false);
                    log.Add2Log("I", "Backing up databases folder: " + targetdbbackup);
                    FileManager.CopyAllFilesFromSourceToDestination(MySQLBinFolder, targetdbbackup);
                    log.Add2Log("I", "Backed up databases.");

                    string mysqldatabasename = Constants.APP_MYSQL;

                    string sourcedbexefolderpath = null;

                    if (i == (int)MySQLVersion.m57)
                    {
                        sourcedbexefolderpath = sourcedbfolderpath;
                    }
                                    

                    // Slashes become backslashes before the wildcard search in this folder.
                    var f = FileManager.ChangeSlashToBackSlash(targetdbfolder);

                    ICollection<string> files = null;
                    // Polls until at least one .pid file appears, meaning the server is running;
                    // if none appears in time, the upgrade stops with an error.
                    if ((files = FileManager.WaitForFileNamesWithFileMask(f, "*.pid", TimeSpan.FromMinutes(2))).Count < 1)
                    {
                        log.Add2Log("E", "No MySQL pid file appeared in destination db folder.");
                        throw new Exception("No MySQL pid file appeared in destination db folder.");
                    }



                    string pidfilepath = String.Empty;
                    // More than one pid file is only logged, not fatal; the loop below keeps the
                    // last one enumerated.
                    if (files.Count > 1)
                    {
                        log.Add2Log("E", "More than one MySQL pid file in destination db folder?");
                    }

                    foreach (string s in files)
                    {
                        pidfilepath = s;
                        log.Add2Log("I", "MySQL PID file location is: " + pidfilepath);
                    }

                var user = "root";
                DispatchOnMainThread("Upgrading to new database version started.");
                log.Add2Log("I", "Starting upgrade process.");
                // The arguments start with a space and fill the command template with root as {0}
                // and the settings port as {1}, for example 3306.
                string arg2 = " " + string.Format(Constants.mysqlCmdUpgradeMysqlCommand, user, data.mysqlport.ToString());

                    // Starts bin\<APP_MYSQL>\bin\mysql_upgrade.exe under the base path without
                    // waiting; the returned process id is polled on the next line until the
                    // process ends.
                    int mysqlprocess = ProcessStartHelper.DoShellExecuteCommandErrorResultEventOutputBlockUIForSimpleNoWait
                                                                                (Settings.GetBaseMampPath(), "bin\\" + mysqldatabasename + "\\bin\\mysql_upgrade.exe",
                                                                                arg2, null, null, null);

                    while (ProccessHelper.IsProcessActive(mysqlprocess)) ;
                    log.Add2Log("I", "Finished upgrade, Checking if mysqlupgrade is still active.");
                    DispatchOnMainThread("Writing MySQL version metadata...");
                    log.Add2Log("I", "Writing MySQL version metadata...");
                    if (i == (int)MySQLVersion.m57)
                    {
                        // The version file is written only after mysql_upgrade has exited, so it
                        // marks a finished upgrade.
                        FileManager.SaveTextToFile(targetdbfolder + Constants.MySQLDBVersionFileNameSimple, Constants.MySQLVersion57);
                    }

                    log.Add2Log("I", "Finished saving MySQL db version file.");
                }
                DispatchOnMainThread("Finished.");
                log.Add2Log("I", "Finished complete mySQL upgrade process.");
            });

            // Runs on the context that called DoTransfer, the UI thread when called from
            // OnContentRendered or the click handler, so MessageBox and Close are allowed here.
            var task2 = mysqlTask.ContinueWith((continuation) =>
            {
                transferRunning = false;
                if (continuation.Exception != null)
                {
                    MessageBox.Show("There was an error in database upgrade. Please check log files.", "Upgrade stopped",
                        MessageBoxButton.OK, MessageBoxImage.Hand);

                    log.Add2Log("E", "There was an error in database upgrade. Please check log files.");

                    StringBuilder tb = new StringBuilder();
                    // The whole exception chain is gathered into one multi-line log entry, because
                    // the message box itself gives no detail.
                    ICollection<string> add = FileManager.GetAllMessagesFromExceptionAndInnerException(continuation.Exception);
                    foreach (string s in add)
                    {
                        tb.AppendLine(s);
                    }
                    log.Add2Log("E", tb.ToString());
                }
                // The window closes after both success and failure.
                this.Close();
            }
            , TaskScheduler.FromCurrentSynchronizationContext()
            );
        }
    }
}
