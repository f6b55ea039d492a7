using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using MahApps.Metro.Controls;
using Infrastructure.Services;
using MAMPCore.Utility;
using MAMPCore.Model;
using MAMPCore.Settings;
using ZENVOFEN.Properties;
using System.IO;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;

namespace ZENVOFEN.Windows
{
    /// <summary>
    /// Interaction logic for RestoreWindow.xaml
    /// </summary>
    public partial class RestoreWindow : MetroWindow
    {
        IModel data { get; set; }

        ServiceHelper.HandleRequest request { get; set; }

        bool bRestoreHosts { get; set; }
        bool bRestoreDBs { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="context">IModel</param>
        /// 
        public RestoreWindow(IModel context, ServiceHelper.HandleRequest request)
        {
            InitializeComponent();

            this.request = request;

            data = context;
            this.DataContext = data;
        }
        private void btnSelect_Click_1(object sender, RoutedEventArgs e)
        {
            SelectBackupFolder();
        }

        /// <summary>
        /// Open file dialog browser to select restore folder, checks weater the selected folder is valid restore dir
        /// </summary>
        private void SelectBackupFolder()
        {
            FolderBrowserDialog BackupFolderDialog = new FolderBrowserDialog();
            if (!string.IsNullOrEmpty(tbRestoreLocation.Text))
            {
                BackupFolderDialog.SelectedPath = tbRestoreLocation.Text;
            }
            DialogResult result = BackupFolderDialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {

                // check restore location
                CheckPathForRestore(BackupFolderDialog.SelectedPath);

            }

        }

        /// <summary>
        /// Check weater the given path is valid backup restore folder 
        /// </summary>
        /// <param name="pathtext">path to restore folder</param>
        private bool CheckPathForRestore(string pathtext)
        {
            // fix path if it is relative
            string folder = FileManager.CreateFullPath(pathtext, string.Empty, Settings.GetBaseMampPath());

            // check if backup restore is valid
            bool validFolder = CheckIfFolderIsValidBackup(folder);
            if (!validFolder)
            {
                MessageBox.Show(Properties.Resources.RestoreWindow_Restorenobackuperror, Properties.Resources.RestoreWindow_RestorenobackuperrorCaption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else
            {
                tbRestoreLocation.Text = folder;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check if folder is valid for backup/restore: check if backup and mysqlstore folder is present.
        /// </summary>
        /// <param name="pathin">Path to restore folder</param>
        /// <returns>result</returns>
        private bool CheckIfFolderIsValidBackup(string pathin)
        {
            // fix path if it is relative
            string folder = FileManager.CreateFullPath(pathin, string.Empty, Settings.GetBaseMampPath());

            // Both candidate folders are built from the same root, resources contents path and a
            // sub path, with doubled backslashes cleared so an entered path ending in a slash
            // still matches.
            String pathMysql = FileManager.ClearExcessBackSlashes(folder + "\\" + MAMPCore.Constants.resourcescontents + MAMPCore.Constants.resourcesmysqlpath);
            String pathVh = FileManager.ClearExcessBackSlashes(folder + "\\" + MAMPCore.Constants.resourcescontents + MAMPCore.Constants.resourcesvhpath);

            // A folder counts as a backup when either the MySQL folder or the virtual hosts folder
            // exists; only when both are missing is it rejected.
            if (!Directory.Exists(pathMysql) &&
                !Directory.Exists(pathVh))
            {
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Open dialog to select restore path/file. Not used atm
        /// </summary>
        private void OpenFileDialogForRestore()
        {
            // choose file
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            // Set filter for file extension
            dlg.Filter = Properties.Resources.ControlPanel_BackupFilterMask;
            dlg.FilterIndex = 0;
            dlg.RestoreDirectory = true;
            dlg.Multiselect = false;

            // Display OpenFileDialog by calling ShowDialog method 
            bool? result = dlg.ShowDialog();

            if (result == true)
            {
                Stream stream;
                if ((stream = dlg.OpenFile()) != null)
                {
                    stream.Close();
                }
                stream.Close();

                tbRestoreLocation.Text = dlg.FileName;
            }
        }


        /// <summary>
        /// Button click calls restore command on backup/restore window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {

            // Whitespace-only text is rejected as well as empty text, before any folder check.
            if (String.IsNullOrEmpty(tbRestoreLocation.Text) || String.IsNullOrWhiteSpace(tbRestoreLocation.Text))
            {
                MessageBox.Show("Please provide location of backup file before restoring.", "Backup location", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            // check if folder is ok
            if (!CheckPathForRestore(tbRestoreLocation.Text))
            {
                return;
            }

            // full or partial?
            bRestoreHosts = restorehosts.IsChecked.Value;
            bRestoreDBs = restoredb.IsChecked.Value;

            string askMessage = Properties.Resources.RestoreWindow_ConfirmOverwrite;
            // The generic overwrite prompt is kept when both boxes are checked and also when
            // neither is.
            if (bRestoreHosts && !bRestoreDBs)
            {
                // restore hosts only
                askMessage = Properties.Resources.RestoreWindow_ConfirmOverwriteOnlyHosts;
            }
            else if (!bRestoreHosts && bRestoreDBs)
            {
                // restore databases only
                askMessage = Properties.Resources.RestoreWindow_ConfirmOverwriteOnlyDatabases;
            }

            if (MessageBox.Show(askMessage, Properties.Resources.RestoreWindow_ConfirmOverwriteCaption, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
            {
                BackupRestoreWindow window = new BackupRestoreWindow(data, request, tbRestoreLocation.Text, bRestoreHosts, bRestoreDBs, BackupRestoreWindow.BackupRestoreType.restore);
                window.ShowDialog();
                // The window stays open after a failed or cancelled restore so the user can pick
                // another folder.
                if (window.operationSuccess == true)
                    Close();
            }

        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
