/*
 * Runs a backup or restore of the MySQL data folder and the virtual-host document roots on a
 * BackgroundWorker, inside a modal window whose labels show progress. Once the window is rendered
 * it starts the worker. The worker records whether Apache or MySQL was active and stops all
 * services. It then either writes per-component archives plus a JSON list of hosts, or reads them
 * back and merges the hosts into the shared model by id. Progress text reaches the UI through the
 * dispatcher. On completion a message box reports the result, operationSuccess is set for the
 * caller, the request callback runs only if services were running beforehand, and the window
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.IO.Compression;
using MAMPCore.Model;
using Newtonsoft.Json;
using MAMPCore;
using MAMPCore.Utility;
using MAMPCore.Settings;
using AutoMapper;
using System.ComponentModel;
using System.Windows.Threading;

namespace ZENVOFEN.Windows
{
    /// <summary>
    /// Interaction logic for BackupRestoreWindow.xaml
    /// </summary>
    public partial class BackupRestoreWindow : WindowBase
    {

        /// <summary>
        /// Selects the worker branch. Backup and restore each run their own step after the services
        /// stop, while export and import stop the services and do nothing further. Every value
        /// except backup gets the restore title.
        /// </summary>
        public enum BackupRestoreType
        {
            backup,
            restore,
            export,
            import
        }

        /// <summary>
        /// Created and wired in OnContentRendered, so the work starts only after the window is on
        /// screen.
        /// </summary>
        BackgroundWorker workerInitilizeUIData;
        BackupRestoreWindow.BackupRestoreType type { get; set; }
        private delegate void ProgressDelegate(String sMessage);
        public ServiceHelper.HandleRequest handleRequestAfterCreating;
        public ServiceHelper.HandleRequest handleError;

        String backupDirectory { get; set; }
        /// <summary>
        /// Captured before the services are stopped. RunWorkerCompleted invokes request only when
        /// this is true, so a run that began with Apache and MySQL both inactive skips the
        /// callback.
        /// </summary>
        Boolean servicesrunning { get; set; }

        private Infrastructure.Services.IModel data { get; set; }
        private ServiceHelper.HandleRequest request { get; set; }
        /// <summary>
        /// Read by the caller after ShowDialog returns; it becomes true only when the worker
        /// finished without an exception.
        /// </summary>
        public Boolean operationSuccess { get; set; }
        /// <summary>
        /// These two flags come from the caller's check boxes and gate each half of both the backup
        /// and the restore.
        /// </summary>
        private Boolean backupdb { get; set; }
        private Boolean backuphosts { get; set; }

        /// <summary>
        /// Stores the inputs only; nothing runs until the window is rendered. backupFileName is
        /// used as a directory path, and type defaults to backup.
        /// </summary>
        public BackupRestoreWindow(Infrastructure.Services.IModel context, ServiceHelper.HandleRequest request, string backupFileName, bool backuphosts, bool backupdb, BackupRestoreType type = BackupRestoreType.backup)
        {
            this.InitializeComponent();
            this.data = context;
            this.DataContext = this.data;
            this.request = request;
            operationSuccess = false;
            this.backupdb = backupdb;
            this.backuphosts = backuphosts;
            backupDirectory = backupFileName;
            this.type = type;   
        }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);

            // Both handlers are attached before RunWorkerAsync, so the completion handler cannot
            // be missed.
            workerInitilizeUIData = new BackgroundWorker();
            workerInitilizeUIData.DoWork +=
                new DoWorkEventHandler(workerInitilizeUIData_DoWork);
            workerInitilizeUIData.RunWorkerCompleted +=
                new RunWorkerCompletedEventHandler(workerInitilizeUIData_RunWorkerCompleted);

            if (type == BackupRestoreType.backup)
            {
                this.Title = ZENVOFEN.Properties.Resources.BackupRestore_Backup;
            }
            else
            {
                this.Title = ZENVOFEN.Properties.Resources.BackupRestore_Restore;
            }

            // The type is passed as the worker argument and cast back in DoWork.
            workerInitilizeUIData.RunWorkerAsync(type);
        }

        /// <summary>
        /// Runs on a worker thread, so every label change goes through the dispatcher. An exception
        /// thrown here, or in the steps it calls, is delivered to RunWorkerCompleted as e.Error.
        /// </summary>
        void workerInitilizeUIData_DoWork(object sender, DoWorkEventArgs e)
        {
            BackupRestoreType action = (BackupRestoreType)e.Argument;
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                        delegate()
                        {
                            this.ActionDescription.Content = ZENVOFEN.Properties.Resources.BackupRestore_Servicesstopping;
                        }
                        ));


            // Service state must be read before StopAllServicesBlockUI; afterwards it would be
            // seen as stopped.
            if (ServiceHelper.IsServiceActive(Constants.apacheservicename) ||  ServiceHelper.IsServiceActive(Constants.mysqlservicename))
            {
                servicesrunning = true;
            }
            else
            {
                servicesrunning = false;
            }
            ServicesStartManager.StopAllServicesBlockUI();

            if (action == BackupRestoreType.backup)
            {
                FinishedStoppingServices();
            }
            else if (action == BackupRestoreType.restore)
            {
                FinishedStoppingServicesForRestore();
            }
        }

        /// <summary>
        /// Writes the layout that the restore step reads. The database folder goes to
        /// backupDirectory plus resourcesmysqlpath plus the archive name. Each host's document root
        /// goes to a folder named after its servername under resourcesvhpath, and the whole host
        /// list is saved as indented JSON beside those folders. Existing archives are deleted
        /// before being rewritten. With an empty host collection no host folder or JSON file is
        /// created.
        /// </summary>
        void FinishedStoppingServices()
        {
            if (!System.IO.Directory.Exists(backupDirectory))
                System.IO.Directory.CreateDirectory(this.backupDirectory);
            //backup MYSQL
            if (this.backupdb)
            {
                PostDataOnUIThread(this.ActionDescription, ZENVOFEN.Properties.Resources.BackupRestore_Backingupdatabase);
                var mySQLBackupDirectory = this.backupDirectory + Constants.resourcesmysqlpath;
                if (!System.IO.Directory.Exists(mySQLBackupDirectory))
                    System.IO.Directory.CreateDirectory(mySQLBackupDirectory);
                var mysqlarchive = mySQLBackupDirectory + Constants.resourcesArchiveFileName;
                if (System.IO.File.Exists(mysqlarchive))
                    System.IO.File.Delete(mysqlarchive);
                ZipBasicManager.CompressDirectory(Settings.GetAllUsersDBFolder(), mysqlarchive, ShowZipFileNames);
            }
           
            //backup VH
            if (this.backuphosts)
            {
                if (this.data.HostsCollection.Count > 0)
                {
                    PostDataOnUIThread(this.ActionDescription, ZENVOFEN.Properties.Resources.BackupRestore_Backingupfiles);
                    var vhBackupDirectory = this.backupDirectory + Constants.resourcesvhpath;
                    if (!System.IO.Directory.Exists(vhBackupDirectory))
                        System.IO.Directory.CreateDirectory(vhBackupDirectory);
                    foreach (VirtualHosts item in this.data.HostsCollection)
                    {
                        var hostFolder = vhBackupDirectory + item.servername;
                        if (!System.IO.Directory.Exists(hostFolder))
                            System.IO.Directory.CreateDirectory(hostFolder);
                        var vharchive = FileManager.ClearExcessBackSlashes(hostFolder + "\\" + Constants.resourcesArchiveFileName);
                        if (System.IO.File.Exists(vharchive))
                            System.IO.File.Delete(vharchive);
                        ZipBasicManager.CompressDirectory(item.documentroot, vharchive, ShowZipFileNames);
                    }
                    // Serialized only after every host archive is written, so an exception in any
                    // archive leaves the settings file unwritten for this run.
                    var json = JsonConvert.SerializeObject(this.data.HostsCollection, Newtonsoft.Json.Formatting.Indented);
                    FileManager.SaveTextToFile(vhBackupDirectory + Constants.resourcesVHSettingsFile, json);
                }
            }
        }

        /// <summary>
        /// Packs every file under sInDir, recursively, into one GZip stream as a sequence of
        /// records, reporting each relative path to progress before it is added.
        /// </summary>
        private static void CompressDirectory(string sInDir, string sOutFile,ProgressDelegate progress)
        {
            string[] sFiles = Directory.GetFiles(sInDir, "*.*", SearchOption.AllDirectories);
            // This is the length of the prefix to strip from each full path. For sInDir "C:\data"
            // (7 characters, no trailing separator) it is 8, so "C:\data\a\b.txt" becomes
            // "a\b.txt". For "C:\data\" the separator is already counted, so it is also 8.
            int iDirLen = sInDir[sInDir.Length - 1] == Path.DirectorySeparatorChar ? sInDir.Length : sInDir.Length + 1;

            using (FileStream outFile = new FileStream(sOutFile, FileMode.Create, FileAccess.Write, FileShare.None))
            using (GZipStream str = new GZipStream(outFile, CompressionMode.Compress))
                foreach (string sFilePath in sFiles)
                {
                    string sRelativePath = sFilePath.Substring(iDirLen);
                    if (progress != null) progress(sRelativePath);
                    CompressFile(sInDir, sRelativePath, str);
                }
        }

        /// <summary>
        /// Appends one record: the path length in characters as a 4-byte int, each character as 2
        /// bytes, then the content length as a 4-byte int and the raw bytes, all in BitConverter's
        /// machine byte order. A reader must consume the fields in this order to find where the
        /// next record starts.
        /// </summary>
        private static void CompressFile(string sDir, string sRelativePath, GZipStream zipStream)
        {
            //Compress file name
            char[] chars = sRelativePath.ToCharArray();
            zipStream.Write(BitConverter.GetBytes(chars.Length), 0, sizeof(int));
            foreach (char c in chars)
                zipStream.Write(BitConverter.GetBytes(c), 0, sizeof(char));

            //Compress file content
            byte[] bytes = File.ReadAllBytes(Path.Combine(sDir, sRelativePath));
            // The whole file is read into memory, so its length must fit in an int.
            zipStream.Write(BitConverter.GetBytes(bytes.Length), 0, sizeof(int));
            zipStream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Progress callback handed to ZipBasicManager; it forwards each message to the
        /// FileDescription label via PostDataOnUIThread.
        /// </summary>
        private void ShowZipFileNames(String message)
        {
            PostDataOnUIThread(this.FileDescription, message);
        }

        void StartedAllServices()
        {
        }

        /// <summary>
        /// Reverses the backup using paths under the resourcescontents subfolder of
        /// backupDirectory. Each half runs only when its flag is set and its source file exists, so
        /// a missing database archive or host list is skipped without raising an error.
        /// </summary>
        void FinishedStoppingServicesForRestore()
        {
            //restore mysql
            var backuppath = FileManager.ClearExcessBackSlashes(this.backupDirectory + "\\" + Constants.resourcescontents + Constants.resourcesmysqlpath + Constants.resourcesArchiveFileName);
            //restore vhfolder && save vh
            var filespath = FileManager.ClearExcessBackSlashes(this.backupDirectory + "\\" + Constants.resourcescontents + Constants.resourcesvhpath);
            var vhsettingspath = FileManager.ClearExcessBackSlashes(filespath + Constants.resourcesVHSettingsFile);
            // Only what the restore window's boxes chose is restored.
            if (this.backupdb && File.Exists(backuppath))
            {
                PostDataOnUIThread(this.ActionDescription, ZENVOFEN.Properties.Resources.BackupRestore_Restoringdatabase);
                ZipBasicManager.DecompressToDirectory(backuppath, Settings.GetAllUsersDBFolder(), ShowZipFileNames);
            }

            if (this.backuphosts && File.Exists(vhsettingspath))
            {
                string vhsettingsRaw = FileManager.LoadTextFromFile(vhsettingspath);
                // Hosts come from the saved JSON, not from the current model, so a host present
                // only in the backup is recreated with its saved documentroot.
                ICollection<MAMPCore.Model.VirtualHosts> vhosts = JsonConvert.DeserializeObject<ICollection<VirtualHosts>>(vhsettingsRaw);
                foreach (var host in vhosts)
                {
                    var vharchive = FileManager.ClearExcessBackSlashes(filespath + "\\" + host.servername + "\\" + Constants.resourcesArchiveFileName);
                    PostDataOnUIThread(this.ActionDescription, ZENVOFEN.Properties.Resources.BackupRestore_Restoringfiles);
                    // Each host's archive is expanded into the documentroot stored in the backup
                    // before the model is updated.
                    ZipBasicManager.DecompressToDirectory(vharchive, host.documentroot, ShowZipFileNames);
                    // Matching is by id. SingleOrDefault throws if two current hosts share that
                    // id, which ends the worker with an error.
                    VirtualHosts apphostdata = this.data.HostsCollection.SingleOrDefault(apphost => apphost.id == host.id);
                    // The shared host collection is changed only on the UI thread, since it
                    // belongs to the window's DataContext.
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                        delegate()
                        {
                            if (apphostdata != null)
                            {
                                Mapper.Reset(); Mapper.Initialize(cfg => cfg.CreateMap<VirtualHosts, VirtualHosts>());
                                // A match is replaced in place at the same index, keeping the list
                                // order; an unmatched host is appended instead.
                                var index = this.data.HostsCollection.IndexOf(apphostdata);
                                this.data.HostsCollection[index] = host;
                            }
                            else
                            {
                                this.data.HostsCollection.Add(host);
                            }
                        }
                        ));
                }
            }

        }

        /// <summary>
        /// Runs on the UI thread after DoWork ends. Any worker exception shows the
        /// BackupRestore_Errorcreatingbackup warning and leaves operationSuccess false. In every
        /// case the window closes.
        /// </summary>
        void workerInitilizeUIData_RunWorkerCompleted(object sender,
            RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                MessageBox.Show(ZENVOFEN.Properties.Resources.BackupRestore_Errorcreatingbackup, ZENVOFEN.Properties.Resources.BackupRestore_Backup, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else
            {
                if (type == BackupRestoreType.backup)
                {
                    MessageBox.Show(ZENVOFEN.Properties.Resources.BackupRestore_Backupsuccess, ZENVOFEN.Properties.Resources.BackupRestore_Backupdone, MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    MessageBox.Show(ZENVOFEN.Properties.Resources.BackupRestore_Restoresuccess, ZENVOFEN.Properties.Resources.BackupRestore_Restoredone, MessageBoxButton.OK, MessageBoxImage.Information);
                }
                this.operationSuccess = true; 
                if (this.request != null && this.servicesrunning)
                        this.request();
            }
            this.Close();
        }
    }
}
