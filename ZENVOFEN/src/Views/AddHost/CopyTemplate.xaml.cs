/*
 * A step in the add-host wizard that asks for a template folder, saves it on the shared model and
 * then opens the InstallAll page. The page gets the model, logger, event aggregator, MySQL watcher
 * and three callbacks from the page before it. It passes every one of them unchanged to
 * InstallAll, so the next step works on the same state. Back moves through the navigation history,
 * and Cancel calls the close-window callback.
 */
using Infrastructure.Services;
using Logger;
using MAMPCore.Utility;
using ZENVOFEN.Utility;
using Prism.Events;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace ZENVOFEN.Views.AddHost
{
    public partial class CopyTemplate : Page
    {
        /// <summary>
        /// The model shared by the wizard pages: it is this page's DataContext, and Continue writes
        /// the chosen folder into it.
        /// </summary>
        private IModel data;
        private ILogger log;
        private IEventAggregator eventAggregator;
        private MySQLDatabaseQueueWatcher mysqlWatcher;
        private MAMPCore.Utility.NetworkHelper.HandleRequestSSLGenerate sslrequest;
        private MAMPCore.Utility.NetworkHelper.HandleRequestApplyChangesAndRestartServers saverestartRequest;
        private MAMPCore.Utility.NetworkHelper.HandleRequest closeWindow;
        private ZENVOFEN.Utility.AppHelper.HandleParamStringAndSaveInstaller PostInstallActions { get; set; }

        public CopyTemplate(IModel data,
            ILogger logIn, 
            IEventAggregator eventAggr,
            MySQLDatabaseQueueWatcher mysqlWatcher,
            MAMPCore.Utility.NetworkHelper.HandleRequestSSLGenerate sslrequest,
            MAMPCore.Utility.NetworkHelper.HandleRequestApplyChangesAndRestartServers saverestartRequest,
            MAMPCore.Utility.NetworkHelper.HandleRequest closeWindow,
            ZENVOFEN.Utility.AppHelper.HandleParamStringAndSaveInstaller PostInstallActions)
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

            // XAML bindings resolve against the shared model, so values entered on earlier pages
            // are visible here.
            this.DataContext = this.data;
        }

        private void Back_Click(object sender, RoutedEventArgs e)
        {
            NavigationService nav = NavigationService.GetNavigationService(this);

            // GoBack throws when there is no back entry, so with no history the Back button does
            // nothing.
            if (nav.CanGoBack)
            {
                nav.GoBack();
            }
        }

        private void Continue_Click(object sender, RoutedEventArgs e)
        {
            // Empty text stops here with a warning and the model is left unchanged;
            // whitespace-only text passes, since IsNullOrEmpty does not trim.
            if (string.IsNullOrEmpty(txtTemplateFolder.Text))
            {
                MessageBox.Show("Please first select folder.", "Template folder", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Set before navigating so that InstallAll reads the folder from the model rather than
            // from this page.
            data.AddHostTemplateFolder = txtTemplateFolder.Text;
            

            NavigationService nav = NavigationService.GetNavigationService(this);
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

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // With no callback supplied, the null-conditional call makes Cancel do nothing.
            closeWindow?.Invoke();
        }

        private void Choose_Template_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
            System.Windows.Forms.DialogResult result = fbd.ShowDialog();

            // Cancelling or closing the dialog leaves the text box as it was.
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                txtTemplateFolder.Text = fbd.SelectedPath;
            }
        }
    }
}
