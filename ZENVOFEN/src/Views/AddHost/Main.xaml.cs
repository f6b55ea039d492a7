/*
 * First page of the add-host wizard: it lets the user pick a document root, then opens the next
 * page chosen from the model's flags. Every page it can open receives the same model, logger,
 * aggregator, MySQL watcher and callbacks, so choices travel through the wizard on the shared
 * model. The flags are checked in a fixed priority: WordPress, then database, then template copy,
 * and otherwise straight to InstallAll.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using ZENVOFEN.Utility;
using Prism.Events;
using Logger;
using Infrastructure.Services;
using MAMPCore;
using MAMPCore.Model;
using System.Windows.Forms;
using MAMPCore.Utility;
using static MAMPCore.Utility.NetworkHelper;

namespace ZENVOFEN.Views.AddHost
{
    /// <summary>
    /// Interaction logic for Main.xaml
    /// </summary>
    public partial class Main : Page
    {
        /// <summary>
        /// Shared wizard model, also the DataContext; the next pages read the document root and
        /// flags from it.
        /// </summary>
        IModel data;
        ILogger log;
        IEventAggregator eventAggregator;

        MySQLDatabaseQueueWatcher mysqlWatcher;

        HandleRequestSSLGenerate sslrequest;
        HandleRequestApplyChangesAndRestartServers saverestartRequest;

        HandleRequest closeWindow { get; set; }
        AppHelper.HandleParamStringAndSaveInstaller PostInstallActions { get; set; }

        public Main(IModel data, ILogger logIn, IEventAggregator eventAggr,
                    MySQLDatabaseQueueWatcher mysqlWatcher,
                    HandleRequestSSLGenerate sslrequest, 
                    HandleRequestApplyChangesAndRestartServers saverestartRequest, 
                    HandleRequest closeWindow, 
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
            this.DataContext = this.data;
        }

        private void Choose_Click(object sender, RoutedEventArgs e)
        {
            // Uses the Windows Forms folder dialog, opened at the model's current host folder; on
            // any result other than OK the text box keeps its value.
            FolderBrowserDialog FBD = new FolderBrowserDialog();
            FBD.SelectedPath = data.CurrentFolderOfVirtualHost;
            DialogResult result = FBD.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                txtDocumentRoot.Text = FBD.SelectedPath;
            }
        }

        private void Open_Click(object sender, RoutedEventArgs e)
        {
           
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
           
        }


        

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            NavigationService nav = NavigationService.GetNavigationService(this);

            // The text box value is written to the model before navigation, so whichever page
            // comes next sees it.
            data.AddHostDocumentRoot = txtDocumentRoot.Text;

            // Only one next page is opened. For example, with both WordPress and database
            // selected, the WordPress page opens, and that page goes on to InstallAll.
            if (data.AddHostInstallWordpress)
            {
                var main = new Views.AddHost.Wordpress(data, log, eventAggregator, mysqlWatcher, sslrequest, saverestartRequest, closeWindow, PostInstallActions);               
                nav.Navigate(main);
            }
            else
            {

                if (data.AddHostAddDatabase)
                {
                    var main = new Views.AddHost.Database(data, log, eventAggregator, mysqlWatcher, sslrequest, saverestartRequest, closeWindow, PostInstallActions);                    
                    nav.Navigate(main);
                }
                else
                {
                    if (data.AddHostCopyTemplates)
                    {
                        var main = new Views.AddHost.CopyTemplate(data, log, eventAggregator, mysqlWatcher, sslrequest, saverestartRequest, closeWindow, PostInstallActions);                        
                        nav.Navigate(main);
                    }
                    else
                    {
                        var installall = new Views.AddHost.InstallAll(data, log, eventAggregator, mysqlWatcher, sslrequest, saverestartRequest, closeWindow, PostInstallActions);                        
                        nav.Navigate(installall);
                    }
                }
            }

            
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // The null-conditional call makes Cancel do nothing when no close callback was given.
            closeWindow?.Invoke();
        }

    }


}
