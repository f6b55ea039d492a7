/*
 * Runs a dialog that fills in a new virtual host on the shared model. It can also create a MySQL
 * database for the host and copy a template folder into its document root. On OK, inputs are
 * checked on the UI thread, and the database and file work then runs on a background task. A
 * continuation on the UI thread either reports each error or runs InsertVirtualHostCommand and
 * closes the window. The MySQL queue watcher is paused before the database is created, and
 * AddNewDatabase resumes it on each of its exit paths. AddNewDatabase hands model updates and
 * event publishing back to the UI thread through the dispatcher.
 */
namespace ZENVOFEN.Windows
{
    #region Using Directives

    using MAMPCore;
    using MAMPCore.Model;
    using MAMPCore.Utility;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Principal;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms;
    using Infrastructure.Services;
    using Logger;
    using Newtonsoft.Json;
    using Prism.Events;
    using MAMPCore.Utility.MySQLModel;
    using Infrastructure.Aggregators;

    #endregion

    /// <summary>
    /// Interaction logic for AddNewVirtualHostWindow.xaml
    /// </summary>
    public partial class AddNewVirtualHostWindow : WindowBase
    {
        #region  == CONSTRUCTOR ==

        private Infrastructure.Services.IModel  data;
        private Logger.ILogger     log;
        private IEventAggregator   eventAggregator;
        private Utility.MySQLDatabaseQueueWatcher mysqlWatcher;

        public AddNewVirtualHostWindow(Infrastructure.Services.IModel data, Logger.ILogger logIn, IEventAggregator eventAggr, Utility.MySQLDatabaseQueueWatcher mysqlWatcher)
        {
            InitializeComponent();
            this.data = data;
            eventAggregator = eventAggr;
            log = logIn;
            this.mysqlWatcher = mysqlWatcher;
            // The window binds to the shared model itself rather than to a local copy.
            this.DataContext = this.data;
        }

        #endregion
        #region == EVENT HANDLERS ==
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);

            log.AddToLog("I", "Opening window to show add new host options.");
        }

        

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DoAllCopyingAndCreating();
        }

        private void DoAllCopyingAndCreating()
        {
            // IsChecked is a nullable bool; reading .Value assumes the check box is never left in
            // the indeterminate state. Control values are read here because the background task
            // below cannot touch controls.
            bool createdatabase = chkCreateDatabase.IsChecked.Value;
            var databaseName = txtDatabaseName.Text;
            if (createdatabase)
            {
                if (string.IsNullOrEmpty(databaseName))
                {
                    System.Windows.MessageBox.Show("Please enter name for database.", "Database", MessageBoxButton.OK, MessageBoxImage.Stop);
                    return;
                }
            }
            // The empty-name check above runs first so the user gets its specific message; the
            // character check and the duplicate check follow only when a name is present.
            if (createdatabase)
            {
                if (DBHelper.IsMySQLDatabaseNameValid(databaseName) == false)
                {
                    log.AddToLog("E", "Cannot create a MySQL database. A database name should contain only allowed characters: " + databaseName);
                    System.Windows.MessageBox.Show("Cannot create a MySQL database. A database name should contain only allowed characters.", "Database name", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                // This compares against the model's list using the name as typed; AddNewDatabase
                // later checks again against the server's list using the lowercased name.
                if (this.data.DatabasesCollection.Where(x => x.name == databaseName).ToList().Count > 0)
                {
                    log.AddToLog("E", "Cannot create a MySQL database. A database with the name already exists: " + databaseName);
                    System.Windows.MessageBox.Show("Cannot create a MySQL database. A database with the name already exists.", "Database name", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
            }
            bool copyTemp = chkCopyTemplate.IsChecked.Value;
            var templatePath = txtTemplateFolder.Text;
            if (copyTemp)
            {
                // Only emptiness is checked here; whether the template folder exists is checked
                // inside the task, where a failure surfaces through the continuation.
                if (string.IsNullOrEmpty(templatePath))
                {
                    System.Windows.MessageBox.Show("Please enter path for tempate folder.", "Copy template", MessageBoxButton.OK, MessageBoxImage.Stop);
                    return;
                }

            }

            // A fresh GUID is assigned on every OK click before the task starts, so the mapping
            // record built in AddNewDatabase can carry it. The remote port is always set to 21.
            this.data.NewVirtualHost.GUID = Guid.NewGuid().ToString();
            this.data.NewVirtualHost.ServersNotRestarted = true;
            this.data.NewVirtualHost.remotePort = 21;
            // Any exception thrown inside this task is collected into the task's Exception and
            // handled by the continuation, not at the throw site.
            Task _previous = Task.Factory.StartNew(() =>
            {
                #region Create database
                if (createdatabase)
                {
                    // Monitoring is paused just before creation and is resumed by AddNewDatabase,
                    // whether it succeeds or throws.
                    this.mysqlWatcher.DisableMonitoring();
                    AddNewDatabase(databaseName);

                }
                #endregion
                #region Copy template files if any
                // Template copying runs after database creation, so a template failure leaves an
                // already created database in place while the host is not inserted.
                if (copyTemp)
                {
                    // The document root is required only when copying, and a missing directory is
                    // created before the template folder is checked.
                    if (string.IsNullOrEmpty(data.NewVirtualHost.documentroot))
                    {
                        this.log.AddToLog("E", "Document root can not be null.");
                        throw new Exception("Document root can not be null.");
                    }
                    if (FileManager.DoesDirectoryExists(data.NewVirtualHost.documentroot) == false)
                    {
                        this.log.AddToLog("I", "Creating directory:" + data.NewVirtualHost.documentroot);
                        FileManager.CheckAndCreateDirectory(data.NewVirtualHost.documentroot, false, null);
                    }
                    if (FileManager.DoesDirectoryExists(templatePath) == false)
                    {
                        this.log.AddToLog("E", "Template folder does not exist.");
                        throw new Exception("Template folder does not exist.");
                    }
                    this.log.AddToLog("I", "Starting copying from source to destination folder.");
                    FileManager.CopyAllFilesFromSourceToDestination(templatePath, data.NewVirtualHost.documentroot, true);
                    this.log.AddToLog("I", "Finished copying from source to destination folder.");
                }
                #endregion Copy template files
            });
            // TaskScheduler.FromCurrentSynchronizationContext is captured on the UI thread that
            // handled the click, so message boxes and Close are safe here. On failure, one message
            // box appears per inner exception and the window stays open for another attempt. On
            // success, the host is inserted through the model's command and the window closes.
            _previous.ContinueWith((continuaton) =>
            {
                if (continuaton.Exception != null)
                {
                    if (continuaton.Exception.InnerExceptions != null)
                    {
                        foreach (Exception ex in continuaton.Exception.InnerExceptions)
                        {
                            this.log.AddToLog("E", "There was an exception in virtual host creation:" + FileManager.GetAllMessagesFromExceptionAndInnerException(ex));
                            System.Windows.MessageBox.Show(ex.Message.ToString(), "Add new virtual host error", MessageBoxButton.OK, MessageBoxImage.Stop);
                        }
                    }
                }
                else
                {
                    this.data.InsertVirtualHostCommand.Execute(this.data.NewVirtualHost);
                    this.Close();
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void AddNewDatabase(string  databaseName)
        {
            // The name is lowercased before the server check and the CREATE statement, so "MyShop"
            // becomes "myshop".
            databaseName = databaseName.ToLower();
            log.AddToLog("I", "Creating database as parameter provided:" + databaseName);

            var password = Conversions.basicconverttodec(this.data.mysqlpassword);
            var mysqlConnection = new MySQLDBConnection("127.0.0.1", "mysql", "root", password, this.data.mysqlport);
            try
            {
                // If the connection test fails, the server-side duplicate check is skipped and
                // creation is still attempted below.
                if (mysqlConnection.TestConnection())
                {
                    List<MySQLDatabase> databaseList = mysqlConnection.SelectToDataTableShowDatabasesAsList();
                    if (databaseList.Where(x => x.Database == databaseName).ToList().Count > 0)
                    {
                        log.AddToLog("E", "Database already exists.");
                        throw new Exception("Database already exists.");
                    }
                }
                mysqlConnection.CloseConnection();
            }
            catch (Exception ex)
            {
                log.AddToLog("E", "There was an error in executing database name query. Please check log for more information.");
                log.AddToLog("E", FileManager.GetAllMessagesFromExceptionAndInnerException(ex));
                // Monitoring is resumed before the exception leaves, because the caller never
                // resumes it.
                mysqlWatcher.EnableMonitoring();
                throw ex;
            }
            try
            {
                log.AddToLog("I", "Creating database:" + databaseName);
                // IF NOT EXISTS lets the statement succeed without error if the database appeared
                // after the duplicate check.
                mysqlConnection.ExecuteSQLOnPHPInline("CREATE DATABASE IF NOT EXISTS " + databaseName);


                // Invoke blocks the worker until the UI-thread updates finish, so the continuation
                // only runs after the database has been added to the host and both events have
                // been published.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {


                    // This record has no host GUID. The mapping record published next carries the
                    // new host's GUID and the same database GUID, which ties the two records
                    // together.
                    var bNew = new Databases();
                    bNew.name = databaseName;
                    bNew.virtualhostguid = null;
                    bNew.virtualhostid = this.data.NewVirtualHost.id;
                    bNew.GUID = Guid.NewGuid().ToString();
                    bNew.extras = false;
                    bNew.IsNewHost = true;

                    this.data.NewVirtualHost.VirtualHostDatabases.Add(bNew);

                    this.eventAggregator.GetEvent<DatabaseAddAggregator>().Publish(bNew);
                    var mappInsert = new Databases();
                    mappInsert.name = databaseName;
                    mappInsert.virtualhostguid = this.data.NewVirtualHost.GUID;
                    mappInsert.virtualhostid = this.data.NewVirtualHost.id;
                    mappInsert.GUID = bNew.GUID;
                    mappInsert.extras = false;
                    mappInsert.IsNewHost = true;
                    this.eventAggregator.GetEvent<DatabaseAddMapperAggregator>().Publish(mappInsert);
                    log.AddToLog("I", "Database created.");
                    // This is where monitoring resumes on the success path, inside the dispatcher
                    // call.
                    this.mysqlWatcher.EnableMonitoring();
                }));

            }
            catch (Exception ex)
            {
                log.AddToLog("E", "There was an error in creating database. Please check log for more information.");
                log.AddToLog("E", FileManager.GetAllMessagesFromExceptionAndInnerException(ex));
                mysqlWatcher.EnableMonitoring();
                // The original exception is replaced by a generic message; its details go only to
                // the log, and the continuation shows this generic text.
                throw new Exception("There was an error in creating database. Please check log for more information.");

            }

        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void ApacheLogOpen_Click(object sender, RoutedEventArgs e)
        {

        }

        private void Open_Click(object sender, RoutedEventArgs e)
        {

        }

        private void Choose_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new System.Windows.Forms.FolderBrowserDialog();
            // The folder picker opens at the model's current virtual host folder, and a confirmed
            // choice is written into the document-root text box.
            dialog.SelectedPath = data.CurrentFolderOfVirtualHost;
            DialogResult result = dialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                txtDocumentRoot.Text = dialog.SelectedPath;
            }
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void Choose_Template_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the document-root picker, this one opens at the dialog's default location.
            var dialog = new System.Windows.Forms.FolderBrowserDialog();
            DialogResult result = dialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                txtTemplateFolder.Text = dialog.SelectedPath;
            }
        }
        #endregion

    }
}
