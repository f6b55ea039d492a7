/*
 * Defines the main control panel window, which is exported through MEF. On construction it builds
 * the UI from its XAML and then restores the window's saved state, position and size from the
 * current user's registry section. The rest of the class is state kept for its lifetime: editor
 * folding and completion objects, background workers, cancellation tokens, child windows, web
 * server handles and services imported by the container.
 */
namespace ZENVOFEN.Views
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.IO.Compression;
    using System.Net.NetworkInformation;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using CefSharp;
    using ICSharpCode.AvalonEdit.Document;
    using ICSharpCode.AvalonEdit.Editing;
    using Infrastructure;
    using Infrastructure.Services;
    using Infrastructure.Utility;
    using MahApps.Metro.Controls;
    using MAMPCore;
    using MAMPCore.Helpers;
    using MAMPCore.Interfaces;
    using MAMPCore.Model;
    using MAMPCore.Utility;
    using ZENVOFEN.Services;
    using ZENVOFEN.Windows;
    using Prism.Commands;
    using Prism.Events;    

    /// <summary>
    /// Interaction logic for ControlPanel.xaml
    /// </summary>
    [Export(typeof(ControlPanel))]

    public partial class ControlPanel : WindowBase
    {
        /// <summary>
        /// Folding and code-completion state for the AvalonEdit editor; the strategy is typed as
        /// object, so any strategy instance can be stored here.
        /// </summary>
        private ICSharpCode.AvalonEdit.Folding.FoldingManager foldingManager { get; set; }
        private object foldingStrategy { get; set; }
        private ICSharpCode.AvalonEdit.CodeCompletion.CompletionWindow completionWindow { get; set; }

        private string[] LogicalDrives;

        private IWebServer webserver;
        private string MAMPMySQLDataDir;
        private int MAMPMySQLPort;
        
        /// <summary>
        /// Separate tokens let the address-change, version and PHP-version checks each be cancelled
        /// without affecting the others.
        /// </summary>
        private System.Threading.CancellationToken ctAddressChange { get; set; }
        private System.Threading.CancellationToken ctCheckVersion { get; set; }
        private System.Threading.CancellationToken ctCheckPHPVersions { get; set; }
        private List<CloudOldNameNewName> changeCloudNamesList { get; set; }

        private PHPSettings phpsettings;
        private BrowserPreview webbrowsers;
        private HostsOverview overviewWnd;
        private AssetsWindow assetsWnd;
        private ScrapPadWindow scrapPadWnd;
        /// <summary>
        /// Each background job has its own worker, so one job running doesn't block another from
        /// starting.
        /// </summary>
        private BackgroundWorker workerInitilizeUIData;
        private BackgroundWorker workerImageLoader;
        private BackgroundWorker workerReconfigureConfFiles;
        private BackgroundWorker workerCheckTemplates;
        private BackgroundWorker workerCheckWorkingFolders;
        private bool RestartMAMPPRO;
        private BackgroundWorker workerLatestVersion { get; set; }

        /// <summary>
        /// The [Import] fields are set by the MEF container when it composes this exported part,
        /// which follows construction, so they are still null while the constructor runs.
        /// </summary>
        [Import]
        private Prism.Modularity.IModuleManager moduleManager;
        [Import]
        private Prism.Regions.IRegionManager regionManager;
        [Import]
        private IModel data;
        [Import]
        private IWindowManager windowmanager;

        public VirtualHostController hostController { get; set; }

        System.Windows.Data.ListCollectionView viewRecentHosts;

        [Import]
        IEventAggregator eventAggregator;

        public string SelectedImagePath { get; set; }
        private IModel clone;
        private IWebServer webprocserverApache;
        private IWebServer webprocserverNginx;
        private MonitorServerActivity monitorServers;

        /// <summary>
        /// The registry path is computed outside the try, so an exception from it reaches the
        /// caller. The five reads inside run in order, and a read or conversion failure jumps to
        /// the catch, so values assigned before the failure stay applied and later ones keep their
        /// XAML defaults.
        /// </summary>
        private void InitWindowPosition()
        {
            var baseKeyCU = (MAMPCore.ConfiguratorFour.GetRegistryPathForMAMPPRO());

            try
            {

                var NotMaximized = Convert.ToBoolean(
                    MAMPCore.Settings.Settings.GetRegistryKey(Constants.registryCurrentUser + @"\" + baseKeyCU, Constants.registryNotMaximized));

                // A true flag opens the window restored; otherwise it opens maximized. In both
                // cases the bounds below are still read and assigned.
                if (NotMaximized)
                {
                    this.WindowState = System.Windows.WindowState.Normal;
                }
                else
                    this.WindowState = System.Windows.WindowState.Maximized;

                // Each value is converted on its own; for example, if the height value can't be
                // parsed as a double, Top and Left are already set while Height and Width stay
                // unchanged.
                this.Top = Convert.ToDouble(
                     MAMPCore.Settings.Settings.GetRegistryKey(Constants.registryCurrentUser + @"\" + baseKeyCU, Constants.registryWindowTop));
                this.Left = Convert.ToDouble(
                     MAMPCore.Settings.Settings.GetRegistryKey(Constants.registryCurrentUser + @"\" + baseKeyCU, Constants.registryWindowLeft));
                this.Height = Convert.ToDouble(
                     MAMPCore.Settings.Settings.GetRegistryKey(Constants.registryCurrentUser + @"\" + baseKeyCU, Constants.registryWindowHeight));
                this.Width = Convert.ToDouble(
                     MAMPCore.Settings.Settings.GetRegistryKey(Constants.registryCurrentUser + @"\" + baseKeyCU, Constants.registryWindowWidth));
                log.Add2Log("I", "Initialized window position.");
            }
            catch (Exception)
            {
                Debug.WriteLine("Not available in configuration section.");
                log.Add2Log("E", "Not yet available properties for window position and size.");
            }           
        }

        public ControlPanel()
        {
            // Loading the XAML first means any size or state it assigns is applied before the
            // stored values, which then take precedence.
            InitializeComponent();
            InitWindowPosition();
        }

        private ZENVOFEN.Utility.CloudOperations cloudLiveTracking { get; set; }
      
        private bool useTestExtras { get; set; }

        private ZENVOFEN.Utility.MySQLDatabaseQueueWatcher mysqlDataWatcher { get; set; }
        private ZENVOFEN.Utility.MySQLDatabaseQueueWatcher watcherMySQLCallback { get; set; }
        private CancellationTokenSource cancelTokenSrcRemoteOperation { get; set; }
        /// <summary>
        /// The handler and host saved here go together with adding an extra to a virtual host.
        /// </summary>
        private MAMPCore.Utility.NetworkHelper.HandleSaveBeforeAddingExtra handlerSaveBeforeExtraAdding;
        private VirtualHosts hostBeforeExtraAdding;
        private MAMPCore.Utility.NetworkHelper.HandleRequest configurationDoneHandlerFunc;

        object dummyNode = null;            
    }
}
