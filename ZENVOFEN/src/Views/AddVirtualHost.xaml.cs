/*
 * Hosts the page flow for adding a virtual host inside a window. The constructor stores the model,
 * logger, event aggregator, MySQL queue watcher and three handler delegates, and makes the model
 * the window's DataContext. Once the content has rendered, the window builds a Main page from
 * those same values plus its own CloseWindow callback, then navigates its frame to it. That
 * callback lets the page close the hosting window.
 */
using System;
using MahApps.Metro.Controls;

using Prism.Events;
using ZENVOFEN.Utility;
using ZENVOFEN.Views.AddHost;
using Logger;
using MAMPCore.Utility;
using Infrastructure.Services;

namespace ZENVOFEN.Views
{

    public partial class AddVirtualHost  : WindowBase
        {
        IModel data { get; set; }
        ILogger log { get; set; }
        IEventAggregator eventAggregator { get; set; }
        MySQLDatabaseQueueWatcher mysqlWatcher { get; set; }
        NetworkHelper.HandleRequestSSLGenerate sslrequest;
        NetworkHelper.HandleRequestApplyChangesAndRestartServers saverestartRequest;
        AppHelper.HandleParamStringAndSaveInstaller PostInstallActions { get; set; }

        public AddVirtualHost(IModel data, ILogger logIn, IEventAggregator eventAggr, MySQLDatabaseQueueWatcher mysqlWatcher, NetworkHelper.HandleRequestSSLGenerate sslrequest, NetworkHelper.HandleRequestApplyChangesAndRestartServers saverestartRequest, AppHelper.HandleParamStringAndSaveInstaller PostInstallActions)
        {
            InitializeComponent();
            this.data = data;
            eventAggregator = eventAggr;
            this.log = logIn;
            this.mysqlWatcher = mysqlWatcher;
            this.sslrequest = sslrequest;
            this.saverestartRequest = saverestartRequest;
            this.PostInstallActions = PostInstallActions;
            this.DataContext = this.data;
        }


        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);

            var mainPage = new Main(this.data, this.log, this.eventAggregator, this.mysqlWatcher, this.sslrequest, this.saverestartRequest, this.CloseWindow, PostInstallActions);
            this.MyFrame.Navigate(mainPage);
        }



        private void CloseWindow()
        {
            // Dispatcher.Invoke runs the close on the window's UI thread and blocks the caller
            // until it finishes, so the callback may be called from a background thread; WPF
            // throws if Close is called directly from another thread.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                log.AddToLog("I", "Closing window for adding virtual host.");

                this.Close();

            }));
        }






    }
}
