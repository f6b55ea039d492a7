/*
 * Shows a small dialog that checks a typed MySQL database name and passes it to a supplied
 * delegate that creates the database. A name fails if it does not pass DBHelper's character check
 * or if it exactly matches a name already in the shared model's DatabasesCollection; either
 * failure is logged, shown as a warning, and leaves the dialog open. Otherwise the MySQL queue
 * watcher is paused, the delegate runs, and any exception it throws is logged. The window then
 * closes and monitoring is resumed.
 */
namespace ZENVOFEN.Windows
{
    #region Using Directives

    using System;
    using System.Windows;
    using System.Windows.Controls;
    using MAMPCore.Utility;
    using ZENVOFEN.Model;
    using Prism.Events;
    using System.Linq;

    #endregion

    /// <summary>
    /// Interaction logic for AddNewDatabaseToVirtualHost.xaml
    /// </summary>
    public partial class AddNewDatabaseToVirtualHost : WindowBase
    {
        #region Fields

        private ModelAddNewDatabase dataLocal;

        #endregion

        #region ==  C O N S T R U C T O R  ==

        private Infrastructure.Services.IModel data;
        private IEventAggregator eventAggregator;
        private Utility.MySQLDatabaseQueueWatcher mysqlWatcher;
        private NetworkHelper.HandleParamString addDatabaseHandler;

        public AddNewDatabaseToVirtualHost(Infrastructure.Services.IModel data, IEventAggregator eventAggregator, Utility.MySQLDatabaseQueueWatcher mysqlWatcher, NetworkHelper.HandleParamString addDatabaseHandler)
        {
            InitializeComponent();
            this.data = data;
            // The dialog binds to its own ModelAddNewDatabase rather than to the shared model, so
            // typed values reach the shared model only through the creation delegate.
            this.dataLocal= new ModelAddNewDatabase();
            this.DataContext = this.dataLocal;
            this.eventAggregator = eventAggregator;
            this.mysqlWatcher= mysqlWatcher;
            this.addDatabaseHandler= addDatabaseHandler;
        }

        #endregion
        #region ==  M E T H O D S  ==

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            // After the window is drawn, the text box's current text is pushed into its bound
            // source once, so the local model starts out matching what the control shows.
            txtDatabaseName.GetBindingExpression(TextBox.TextProperty).UpdateSource();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            bool ret=false;
            var errorRes= string.Empty;
            var dbname = txtDatabaseName.Text;
            if (DBHelper.IsMySQLDatabaseNameValid(dbname)==false)
            {
                log.Add2Log("E", "Cannot create a MySQL database. A database name should contain only allowed characters: " + dbname);
                MessageBox.Show("Cannot create a MySQL database. A database name should contain only allowed characters.", "Database name", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // The comparison is exact and case-sensitive, so "Shop" passes this check even when
            // "shop" is already listed.
            if (this.data.DatabasesCollection.Where(x=> x.name== dbname).ToList().Count > 0)
            { 
                log.Add2Log("E", "Cannot create a MySQL database. A database with the name already exists: " + dbname);
                MessageBox.Show("Cannot create a MySQL database. A database with the name already exists.", "Database name", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            try
            {
                // Monitoring is paused before the delegate runs and is resumed below whether or
                // not the delegate throws, because the catch does not rethrow.
                mysqlWatcher.DisableMonitoring();
                ret = this.addDatabaseHandler(txtDatabaseName.Text);
            }
            catch (Exception ex)
            {
                errorRes = FileManager.GetAllMessagesFromExceptionAndInnerException(ex);
                log.Add2Log("E", "Error in creating database.");
                log.Add2Log("E", errorRes);
            }
            // This point is reached after both success and failure; only the two validation
            // returns above keep the dialog open, and they never touch the watcher.
            this.Close();
            mysqlWatcher.EnableMonitoring();
        }
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion
    }
}
