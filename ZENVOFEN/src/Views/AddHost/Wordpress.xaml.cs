/*
 * Wizard page shown when WordPress installation is selected. On load it fills in default admin
 * credentials; on Continue it validates the database name, stores it on the shared model and opens
 * InstallAll with the same dependencies it was given. Cancel closes through the close callback,
 * and Back returns through the navigation journal.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using ZENVOFEN.Utility;
using Prism.Events;
using Logger;
using Infrastructure.Services;
using MAMPCore;
using MAMPCore.Model;
using MAMPCore.Utility;
using static MAMPCore.Utility.NetworkHelper;

namespace ZENVOFEN.Views.AddHost
{
    /// <summary>
    /// Interaction logic for Wordpress.xaml
    /// </summary>
    public partial class Wordpress : Page
    {
        /// <summary>
        /// Shared model, passed on unchanged to InstallAll; the admin values and database name set
        /// here travel with it.
        /// </summary>
        IModel data;
        ILogger log;
        IEventAggregator eventAggregator;

        MySQLDatabaseQueueWatcher mysqlWatcher;

        HandleRequestSSLGenerate sslrequest;
        HandleRequestApplyChangesAndRestartServers saverestartRequest;

        HandleRequest closeWindow { get; set; }
        AppHelper.HandleParamStringAndSaveInstaller PostInstallActions { get; set; }

        public Wordpress(IModel data, ILogger logIn, IEventAggregator eventAggr, 
                        MySQLDatabaseQueueWatcher mysqlWatcher, 
                        HandleRequestSSLGenerate sslrequest,
                        HandleRequestApplyChangesAndRestartServers saverestartRequest,
                        HandleRequest closeWindow, AppHelper.HandleParamStringAndSaveInstaller PostInstallActions)
        {
            InitializeComponent();
            this.data = data;
            this.eventAggregator = eventAggr;

            this.sslrequest = sslrequest;
            this.saverestartRequest = saverestartRequest;

            this.log = logIn;
            this.mysqlWatcher = mysqlWatcher;

            this.closeWindow = closeWindow;
            this.PostInstallActions = PostInstallActions;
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
            NavigationService nav = NavigationService.GetNavigationService(this);

            // A failed check shows a warning box and leaves the user on this page, with nothing
            // written to the model.
            if (! CheckDatabase()) return;

            // set wordpress db
            data.AddHostDatabaseName = txtDatabase.Text;

            var installall = new Views.AddHost.InstallAll(data, log, eventAggregator, mysqlWatcher, sslrequest, saverestartRequest, closeWindow, PostInstallActions);            
            nav.Navigate(installall);
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            closeWindow?.Invoke();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded fires again when the page is re-entered, so these defaults overwrite any
            // admin name or password already on the model each time.
            data.AddHostWordpressAdmin = "admin";
            data.AddHostWordpressPassword = "adminx";
        }

        
        /// <summary>
        /// Returns true only when the name passes DBHelper's character rule and no entry in
        /// DatabasesCollection has exactly that name. The comparison is case-sensitive, so mydb and
        /// MyDb count as different names here.
        /// </summary>
        bool CheckDatabase()
        {
            string dbname = data.AddHostDatabaseName;

            if (!DBHelper.IsMySQLDatabaseNameValid(dbname))
            {
                log.AddToLog("E", "Cannot create a MySQL database. A database name should contain only allowed characters: " + dbname);

                System.Windows.MessageBox.Show("Cannot create a MySQL database. A database name should contain only allowed characters.", 
                    "Database name", 
                    MessageBoxButton.OK, 
                    MessageBoxImage.Warning);

                return false;
            }


            // check if database exists if provided in GUI
            if (data.DatabasesCollection.Where(x => x.name == dbname).ToList().Count > 0)
            {
                log.AddToLog("E", "Cannot create a MySQL database. A database with the name already exists: " + dbname);

                System.Windows.MessageBox.Show("Cannot create a MySQL database. A database with the name already exists.",
                       "Database name",
                       MessageBoxButton.OK,
                       MessageBoxImage.Warning);
                return false;
            }
            return true;
        }

    }


}
