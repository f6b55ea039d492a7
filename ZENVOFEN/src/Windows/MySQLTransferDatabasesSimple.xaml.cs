/*
 * Upgrades the all-users MySQL data folder in place on a background task that starts when the
 * window first renders. The constructor accepts only the path from 1 to 2 and throws otherwise.
 * The task first copies the folder to a timestamped backup. It then waits up to two minutes for a
 * .pid file showing the server is running, runs mysql_upgrade with the model's password and port,
 * waits for that process to end and writes a version marker file. Progress text reaches the bound
 * model through DispatchOnMainThread. A UI-thread continuation clears transferRunning, reports any
 * failure and closes the window.
 */
using MAMPCore;
using MAMPCore.Model;
using MAMPCore.Settings;
using MAMPCore.Utility;
using Logger;
using System;
using System.Collections.Generic;
using System.Windows;

namespace ZENVOFEN.Windows
{
    /// <summary>
    /// Interaction logic for MySQLTransferDatabasesSimple.xaml
    /// </summary>
    public partial class MySQLTransferDatabasesSimple : WindowBase
    {
        private int TransferFrom = 0;

        private int TransferTo = 0;

        private int DbSelection = 0;

        private ICollection<string> allfilesCP;

        private ICollection<string> allfoldersCP;

        private Infrastructure.Services.IModel data;

        private LoggerToFile log;

        private string sourceDbPath;

        /// <summary>
        /// Target ids the task loops over; the constructor puts only 2 in it, and DoTransfer throws
        /// for any other id.
        /// </summary>
        private List<int> targetDbPath;

        private string BRIDATIADbFolder;

        private event EventHandler<ProcessEventArgs> SendChunckOfData;

        /// <summary>
        /// True from the start of DoTransfer until the continuation runs; Transfer_Click uses it to
        /// refuse a second concurrent run.
        /// </summary>
        private bool transferRunning;

        public MySQLTransferDatabasesSimple(int TransferFrom, int TransferTo, int DbSelection,
            Infrastructure.Services.IModel data, LoggerToFile log, string BRIDATIADbFolder)
        {
            InitializeComponent();

            this.TransferFrom = TransferFrom;

            this.TransferTo = TransferTo;

            this.DbSelection = DbSelection;

            this.data = data;

            this.log = log;

            this.targetDbPath = new List<int>();

            this.BRIDATIADbFolder = BRIDATIADbFolder;

            this.DataContext = data;

            // Example: TransferFrom 1 and TransferTo 2 give targetDbPath [2]; any other pair logs
            // an error and throws, so the window is never created.
            if (TransferFrom == 1 && TransferTo == 2)
            {
                targetDbPath.Add(2);
                log.Add2Log("I", "Selected MySQL upgrade from 5.6 to 5.7.");
            }

            else
            {
                log.Add2Log("E", "Selected not allowed db upgrade paths.");
                throw new Exception("Selected not allowed db upgrade paths.");
            }

            // Chunks raised on this event go only to the log file, not to the window.
            this.SendChunckOfData += (source, args) =>
            {
                log.Add2Log("I", args.message);
        };

    }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);

            // The transfer starts by itself once the window is shown, with no user click needed.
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
        /// On the application main thread execute the text message as dispatching process
        /// because for example UI of console was deniied.
        /// </summary>
        public void DispatchOnMainThread(string text)
        {
            // Invoke is synchronous, so the background task waits until the UI thread has set the
            // bound property before continuing.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                data.TransferMessages = text;
            }));
        }

        public void DispatchOnMainThread(int dbversion)
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                data.MySQLDBVersion = dbversion;
            }));
        }

        public void DoTransfer()
        {
            transferRunning = true;
            var t = System.Threading.Tasks.Task.Factory.StartNew(() =>
            {

                foreach (var pathtrgid in targetDbPath)
                {
                    string inputDbPath = string.Empty;

                    string outputDbPath = string.Empty;

                    string appS = string.Empty;

                    string targetDbBackupPath = string.Empty;

                    DispatchOnMainThread("Initializing database conversion...");

                    // Input and output are the same folder, so the upgrade works in place and the
                    // backup below is the only copy of the prior data.
                    if (pathtrgid == 2)
                    {
                        outputDbPath = Settings.GetAllUsersDBFolder();
                    }
                    else
                        throw new Exception("Only allowed to 2 type db.");

                    inputDbPath = Settings.GetAllUsersDBFolder();

                    // The timestamp string is appended to the backup root, so runs whose time
                    // strings differ get separate folders.
                    targetDbBackupPath = Settings.GetAllUsersDBBackupFolder() + FileManager.GetCurrentDateTimeStringFileName();

                    log.Add2Log("I", "Creating backup folder: " + targetDbBackupPath);
                    if (FileManager.DoesDirectoryExists(targetDbBackupPath) == false)
                        FileManager.CheckAndCreateDirectory(targetDbBackupPath);

                    log.Add2Log("I", "Backing up databases folder: " + targetDbBackupPath);
                    // The copy finishes before mysql_upgrade starts; if it throws, the task faults
                    // and no upgrade runs.
                    FileManager.CopyAllFilesFromSourceToDestination(inputDbPath, targetDbBackupPath);
                    log.Add2Log("I", "Backed up databases.");

                    appS = Constants.APP_MYSQL;

                    string mysqlpidpath = null;

                    if (pathtrgid == 2)
                    {
                        mysqlpidpath = Settings.GetPathMySQLBinFolder(Constants.APP_MYSQL);
                    }

                    string filepattern = FileManager.ChangeSlashToBackSlash(outputDbPath);

                    List<string> fileNames = null;

                    // Polls until a .pid file appears, which only happens while the server is
                    // running; if none appears in time, the upgrade stops with an error.
                    if ((fileNames = FileManager.WaitForFileNamesWithFileMask(filepattern, "*.pid", TimeSpan.FromMinutes(2))).Count < 1)
                    {
                        log.Add2Log("E", "No MySQL pid file appeared in destination db folder.");
                        throw new Exception("No MySQL pid file appeared in destination db folder.");
                    }

                    string mysqlpidPath = string.Empty;

                    // Several pid files are logged as an error but do not stop the upgrade; the
                    // loop below leaves mysqlpidPath set to the last name.
                    if (fileNames.Count > 1)
                    {
                        log.Add2Log("E", "More than one MySQL pid file in destination db folder?");
                    }

                    foreach (var f in fileNames)
                    {
                        mysqlpidPath = f;

                        log.Add2Log("I", "MySQL PID file location is: " + mysqlpidPath);
                    }

                    // Password and port come from the bound model; the password passes through
                    // Conversions.basicconverttodec before being formatted into the upgrade
                    // arguments.
                    var mysqlpasswordvalue = Conversions.basicconverttodec(data.mysqlpassword);

                    DispatchOnMainThread("Upgrading to new database version started.");
                    log.Add2Log("I", "Starting upgrade process.");
                    var formattedMySQLCommand = " " + string.Format(Constants.mysqlCmdUpgradeMysqlCommand, mysqlpasswordvalue, data.mysqlport.ToString());
                    // Launches mysql_upgrade without output or result callbacks and returns its
                    // process id, which the loop below polls.
                    var pid = ProcessStartHelper.DoShellExecuteCommandErrorResultEventOutputBlockUIForSimpleNoWait(Settings.GetBaseMampPath(),
                        "bin\\" + appS + "\\bin\\mysql_upgrade.exe", formattedMySQLCommand,
                        null,
                        null,
                        null);

                    // wait until mysql_upgrade is ready
                    while (ProccessHelper.IsProcessActive(pid)) { }

                    log.Add2Log("I", "Finished upgrade, Checking if mysqlupgrade is still active.");

                    DispatchOnMainThread("Writing MySQL version metadata...");
                    log.Add2Log("I", "Writing MySQL version metadata...");
                    if (pathtrgid == 2)
                    {
                        // The marker file is written inside the upgraded folder and holds the
                        // version constant for target 2.
                        FileManager.SaveTextToFile(outputDbPath + Constants.MySQLDBVersionFileNameSimple, Constants.MySQLVersion57, null);
                    }
                    log.Add2Log("I", "Finished saving MySQL db version file.");
                }

                // Reported after every target id has been processed; an exception in any step
                // skips straight to the continuation.
                DispatchOnMainThread("Finished.");
                log.Add2Log("I", "Finished complete mySQL upgrade process.");

            });

            // Scheduled on the synchronization context of the caller, which is the UI thread for
            // both callers here, so the message box and Close run there. It fires on success and
            // failure alike; for example, no pid file within two minutes faults the task, shows
            // the error box, then closes the window.
            var t2 = t.ContinueWith((continuation) =>
                {
                    transferRunning = false;
                    if (continuation.Exception != null)
                    {
                        MessageBox.Show("There was an error in database upgrade. Please check log files.", "Upgrade stopped", MessageBoxButton.OK, MessageBoxImage.Error);
                    }

                    Close();
                },
                System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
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
