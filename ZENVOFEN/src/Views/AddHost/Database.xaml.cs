/*
 * A step in the add-host wizard that takes the name of a new MySQL database, checks it and stores
 * it on the shared model. Continue first runs CheckDatabase, which reads the text box directly. It
 * rejects names that DBHelper finds invalid and names already in DatabasesCollection, and it shows
 * a warning for each case. Only a name that passes is copied to the model. The next page is
 * CopyTemplate when the model's AddHostCopyTemplates flag is set, and InstallAll otherwise. Both
 * receive the same dependencies unchanged.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Logger;
using Infrastructure.Services;
using Prism.Events;
using MAMPCore.Utility;
using ZENVOFEN.Utility;
using System.Linq;

namespace ZENVOFEN.Views.AddHost
{
    public partial class Database : Page
    {
        private IModel data;
        private ILogger log;
        private IEventAggregator eventAggregator;
        private MySQLDatabaseQueueWatcher mysqlWatcher;
        private MAMPCore.Utility.NetworkHelper.HandleRequestSSLGenerate sslrequest;
        private MAMPCore.Utility.NetworkHelper.HandleRequestApplyChangesAndRestartServers saverestartRequest;
        private MAMPCore.Utility.NetworkHelper.HandleRequest closeWindow;
        private AppHelper.HandleParamStringAndSaveInstaller PostInstallActions { get; set; }

        public Database(IModel data,
            ILogger logIn,
            IEventAggregator eventAggr,
            MySQLDatabaseQueueWatcher mysqlWatcher,
            MAMPCore.Utility.NetworkHelper.HandleRequestSSLGenerate sslrequest,
            MAMPCore.Utility.NetworkHelper.HandleRequestApplyChangesAndRestartServers saverestartRequest,
            MAMPCore.Utility.NetworkHelper.HandleRequest closeWindow,
           AppHelper.HandleParamStringAndSaveInstaller PostInstallActions)
        {
            InitializeComponent();
            this.data = data;
            this.eventAggregator = eventAggr;
            this.log = logIn;
            this.mysqlWatcher = mysqlWatcher;
            this.sslrequest = sslrequest;
            this.saverestartRequest = saverestartRequest;
            this.closeWindow = closeWindow;
            this.PostInstallActions = PostInstallActions;

            // Each new instance clears any database name left on the shared model by an earlier
            // pass before the bindings attach.
            this.data.AddHostDatabaseName = null;
            this.DataContext = this.data;
        }

        private void Back_Click(object sender, RoutedEventArgs e)
        {
            NavigationService nav = NavigationService.GetNavigationService(this);

            if (nav.CanGoBack)
            {
                nav.GoBack();
            }
        }

        private void Continue_Click(object sender, RoutedEventArgs e)
        {
            // CheckDatabase has already shown the user why the name was refused; returning here
            // keeps the model and the page as they are.
            if (!CheckDatabase())
            {
                log.AddToLog("E", "Database name is not valid: " + data.AddHostDatabaseName);
                return;
            }

            // The name reaches the model only after both checks in CheckDatabase pass.
            data.AddHostDatabaseName = txtDatabaseName.Text;

            NavigationService nav = NavigationService.GetNavigationService(this);

            // With AddHostCopyTemplates set, the wizard goes to CopyTemplate, which later forwards
            // to InstallAll. Without it, CopyTemplate is skipped.
            if (data.AddHostCopyTemplates)
            {
                CopyTemplate page = new CopyTemplate(this.data,
                    this.log,
                    this.eventAggregator,
                    this.mysqlWatcher,
                    this.sslrequest,
                    this.saverestartRequest,
                    this.closeWindow,
                    this.PostInstallActions);
                nav.Navigate(page);
            }
            else
            {
                InstallAll page = new InstallAll(this.data,
                    this.log,
                    this.eventAggregator,
                    this.mysqlWatcher,
                    this.sslrequest,
                    this.saverestartRequest,
                    this.closeWindow,
                    this.PostInstallActions);
                nav.Navigate(page);
            }
        }

        /// <summary>
        /// Returns true only when the typed name passes both checks in turn. For example, a name
        /// already present in DatabasesCollection passes the first check, fails the second and
        /// returns false after a warning.
        /// </summary>
        private bool CheckDatabase()
        {
            var currentDatabase = string.Empty;
            var dbname = txtDatabaseName.Text;

            // The rule for allowed characters is kept in DBHelper; this page only reports a
            // failure.
            if (!DBHelper.IsMySQLDatabaseNameValid(dbname))
            {
                log.AddToLog("E", "Cannot create a MySQL database. A database name should contain only allowed characters: " + dbname);
                MessageBox.Show("Cannot create a MySQL database. A database name should contain only allowed characters.", "Database name", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            
            // The match uses == on the typed text, which is case-sensitive for strings, so a name
            // that differs from an existing one only in letter case is not caught here.
            var fromListDb = this.data.DatabasesCollection.Where(x => x.name == dbname).ToList();

            if (fromListDb.Count > 0)
            {
                log.AddToLog("E", "Cannot create a MySQL database. A database with the name already exists: " + dbname);
                MessageBox.Show("Cannot create a MySQL database. A database with the name already exists.", "Database name", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }

            return true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes the wizard through the supplied callback without saving the database name.
            closeWindow?.Invoke();
        }
    }
}
