/*
 * Collects the backup options and the destination, then hands the work to BackupRestoreWindow in
 * backup mode. The two check boxes must not both be clear. The chosen folder gets a
 * resourcescontents subfolder appended, and an existing one needs confirmation before it is
 * reused. This window closes only when the backup window reports success. A save-file variant
 * passes a file name as the backup path.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MAMPCore;
using MAMPCore.Utility;
using MAMPCore.Settings;
using MahApps.Metro.Controls.Dialogs;
using MahApps.Metro.Controls;
using MAMPCore.Model;

namespace ZENVOFEN.Windows
{
    /// <summary>
    /// Interaction logic for BackupWindow.xaml
    /// </summary>
    public partial class BackupWindow : MetroWindow
    {
        private Infrastructure.Services.IModel data { get; set; }
        private ServiceHelper.HandleRequest request { get; set; }

        public BackupWindow(Infrastructure.Services.IModel context, ServiceHelper.HandleRequest request)
        {
            this.InitializeComponent();
            this.request = request;
            this.data = context;
            this.DataContext = this.data;
        }

        /// <summary>
        /// Closes without starting a backup.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Builds the destination from the folder the user picked, resolved through CreateFullPath
        /// against the base path, with resourcescontents appended. Cancelling the dialog does
        /// nothing.
        /// </summary>
        private void SelectBackupFolder()
        {
            //no file backup
            var folderselection = new System.Windows.Forms.FolderBrowserDialog();
            var res = folderselection.ShowDialog();
            if (res == System.Windows.Forms.DialogResult.OK)
            {
                var backupfolder = FileManager.CreateFullPath(folderselection.SelectedPath, string.Empty, Settings.GetBaseMampPath(),false);
                backupfolder = FileManager.ClearExcessBackSlashes(backupfolder + "\\" + Constants.resourcescontents + "\\");
                if (System.IO.Directory.Exists(backupfolder))
                {
                    // Answering No returns without a backup and leaves this window open.
                    if (MessageBox.Show(ZENVOFEN.Properties.Resources.BackupWindow_ConfirmOverwrite, ZENVOFEN.Properties.Resources.BackupWindow_ConfirmOverwriteCaption, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                    {
                        var window = new BackupRestoreWindow(this.data, this.request, backupfolder, this.backuphosts.IsChecked.Value, this.backupdb.IsChecked.Value);
                        // Shown modally, so this code resumes only after the backup window has
                        // closed and set operationSuccess.
                        var createUI = window.ShowDialog();
                        if (window.operationSuccess)
                        {
                            this.Close();
                        }
                    }
                }
                else
                {
                    // Same steps as the confirmed branch, taken when the destination does not
                    // exist yet.
                    var window = new BackupRestoreWindow(this.data, this.request, backupfolder, this.backuphosts.IsChecked.Value, this.backupdb.IsChecked.Value);
                    var createUI = window.ShowDialog();
                    if (window.operationSuccess)
                    {
                        this.Close();
                    }
                }
            }
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            // IsChecked is nullable; only an explicit false on both boxes blocks the backup.
            if (this.backuphosts.IsChecked == false && this.backupdb.IsChecked == false)
            {
                MessageBox.Show(ZENVOFEN.Properties.Resources.Backup_SelectOneMessage, ZENVOFEN.Properties.Resources.ControlPanel_SelectExtrasTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else
            {
                this.SelectBackupFolder(); //no file backup
            }
        }

        /// <summary>
        /// Prompts for a file name defaulting to backup.mampbackup and passes that name to
        /// BackupRestoreWindow as its backup directory.
        /// </summary>
        private void FileBackupMethod() //no file backup
        {
            string filename = "backup.mampbackup";

            // Configure save file dialog box
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.FileName = filename; // Default file name
            dlg.Filter = ZENVOFEN.Properties.Resources.Backup_FileFilter; // Filter files by extension
            dlg.FilterIndex = 0;
            dlg.RestoreDirectory = true;

            // Show save file dialog box
            Nullable<bool> result = dlg.ShowDialog();

            System.IO.Stream fileStream;
            // OpenFile creates the chosen file, and the stream is closed at once, so the file
            // exists on disk before the backup window opens.
            if ((fileStream = dlg.OpenFile()) != null)
            {
                fileStream.Close();
            }

            filename = dlg.FileName;

            var folder = dlg.InitialDirectory;
            var window = new BackupRestoreWindow(this.data, this.request, filename, this.backuphosts.IsChecked.Value, this.backupdb.IsChecked.Value);
            var createUI = window.ShowDialog();
            if (window.operationSuccess)
            {
                this.Close();
            }
        }
    }
}
