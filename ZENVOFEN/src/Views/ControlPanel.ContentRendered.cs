/*
 * Runs the window's startup sequence once its content has first rendered. It fills the theme and
 * accent menus, sets the shared model `data` as the DataContext, and then initializes the model
 * repository, the embedded CEF browser and the main state, in that order. It then subscribes
 * window handlers to the Prism events the rest of the UI publishes. The remaining methods handle a
 * few of those events: deleting a database, cancelling a remote operation, copying remote-server
 * settings onto the selected host, and detecting a remote public folder. Remote work validates the
 * host on the UI thread, then runs on a thread-pool task that shares the
 * `cancelTokenSrcRemoteOperation` field with the cancel handler.
 */
#region NameSpaces
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.ComponentModel;

using System.Windows;
using System.Windows.Media;

using MahApps.Metro;

using MAMPCore.Model;
using MAMPCore.Utility;

using Infrastructure.Utility;
using Infrastructure.Aggregators;
using Infrastructure.Model;
using Infrastructure.Services;

using Prism.Events;

using CefSharp.BrowserEmbedded;
using static MAMPCore.Utility.NetworkHelper;
#endregion

namespace ZENVOFEN.Views
{
    public partial class ControlPanel : WindowBase
    {
        /// <summary>
        /// Steps run top to bottom, and later ones rely on earlier ones. The menu lists and
        /// delegates are placed on `data` before the repository sees it. The main init only runs
        /// once CEF has started.
        /// </summary>
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);

            InitilizeBackgroundWorker();

            #region Init vars

            // Turns each MahApps accent into a menu item, taking its brush from the accent's
            // resource dictionary under "AccentColorBrush". The `as Brush` cast gives a null brush
            // instead of throwing if that resource is not a Brush.
            data.AccentColors = ThemeManager.Accents
                                    .Select(a => new AccentColorMenuData() { Name = a.Name, ColorBrush = a.Resources["AccentColorBrush"] as Brush })
                                    .ToList();

            // Themes are turned into menu items the same way: the theme's black brush becomes the
            // item border and its white brush the fill.
            data.AppThemes = ThemeManager.AppThemes
                                    .Select(a => new AppThemeMenuData() { Name = a.Name, BorderColorBrush = a.Resources["BlackColorBrush"] as Brush, ColorBrush = a.Resources["WhiteColorBrush"] as Brush })
                                    .ToList();
            // Set after both lists are assigned, so the first binding pass already sees populated
            // menus.
            DataContext = data;
            // Gives the model callbacks into this window: one for resolving a virtual host's path
            // and one for re-checking the data context so the save UI can be updated.
            data.XioPathHandler = new Infrastructure.Services.Model.UIDelegateText(GetXIOPathForVirtualHost);
            data.HandleContextChanged = new HandleRequest(CheckDataContextChangesAndUpadteSaveUI);

            #endregion

            #region Init UI

            InitilizeAllIndicatorsList();

            // Null-conditional call, so the loading indicator is shown only when a handler has
            // been attached to this delegate.
            showLoadingIndicator?.Invoke();

            #endregion

            #region Events subscription

            Closing += MainWindow_Closing;

            log.Add2Log("I", "workerLatestVersion Init.");
            // The worker is created and wired here but not started. Its DoWork handler runs off
            // the UI thread once RunWorkerAsync is called, and RunWorkerCompleted reports back
            // afterwards.
            workerLatestVersion = new BackgroundWorker();
            workerLatestVersion.DoWork += workerLatestVersion_DoWork;
            workerLatestVersion.RunWorkerCompleted += workerLatestVersion_RunWorkerCompleted;

            log.Add2Log("I", "workerLatestVersion EndInit.");
            #endregion

            log.Add2Log("I", "ModelRepository Init.");
            // This check only logs; startup continues either way. The `as` cast below hands the
            // repository null if `data` is not of the model type.
            if (data == null) log.Add2Log("E", "Injected modeldata is a null!");
            ModelRepository.InitilizeData(data as Infrastructure.Services.Model);
            log.Add2Log("I", "ModelRepository EndInit.");
            
            log.Add2Log("I", "Cef Init.");
            // If CEF fails to start, the generic line and the full exception chain are logged and
            // the exception is rethrown. That aborts the rest of this method, so the main init,
            // server monitoring and every event subscription below are skipped.
            try
            {
                CefExample.Init(true, 8088, true, new BrowserProcessHandler());
            }
            catch (Exception ex)
            {
                log.Add2Log("E", "Exception in cef init!");
                log.Add2Log("E", FileManager.GetAllMessagesFromExceptionAndInnerException(ex));
                throw ex;
            }
            log.Add2Log("I", "Cef EndInit.");
            

            log.Add2Log("I", "Main Init.");
            DoMainInit();

            // The monitor is given the shared model and UpdateServerStatuses as its callback for
            // reporting server states.
            monitorServers = new MonitorServerActivity(data,2, UpdateServerStatuses);

            #region Events registration

            // Handlers are subscribed only when an aggregator was injected; without one, none of
            // the handlers below can be reached through events. With Prism's default Subscribe
            // options, each handler runs on the thread that publishes the event.
            if(eventAggregator!=null)
            {

                eventAggregator.GetEvent<OpenHostInEditorAgreggator>().Subscribe(ItemSelectedInDataGrid);
                eventAggregator.GetEvent<OpenHostInWebBrowserAgreggator>().Subscribe(ItemOpenBrowserInDataGrid);
                eventAggregator.GetEvent<ChooseDocumentRootAgreggator>().Subscribe(ChooseDocumentRootForHostInDataGrid);

                eventAggregator.GetEvent<ShowTextInViewerAgreggator>().Subscribe(ShowTextInTextViewer);
                eventAggregator.GetEvent<SelectVirtualHostAggregator>().Subscribe(SelectVirtualHostInHostsPage);

                eventAggregator.GetEvent<OverviewOpenHostInEditorAggregator>().Subscribe(OverviewOpenHostInEditor);
                eventAggregator.GetEvent<AddNewHostAggregator>().Subscribe(ShowAddNewHostWindow);

                eventAggregator.GetEvent<OpenLogAggregator>().Subscribe(OpenLogWindowBasedOnType);

                eventAggregator.GetEvent<SelectViewAggregator>().Subscribe(SelectPageBasedOnType);

                eventAggregator.GetEvent<OpenHostInBrowserAggregator>().Subscribe(OpenSelectedHostInBrowser);
                eventAggregator.GetEvent<AddExtraAggregator>().Subscribe(AddExtraToVirtualHost);
                eventAggregator.GetEvent<OpenUrlInBrowserAggregator>().Subscribe(OpenUrlInBrowser);
                eventAggregator.GetEvent<OpenEmailUrlOnSystemAggreagtor>().Subscribe(OpenEmailUrlOnSytem);
                eventAggregator.GetEvent<ShowDocumentRootShellAggregator>().Subscribe(ShowDocumnetRootInShell);

                eventAggregator.GetEvent<RemoveInstalledPackageAggregator>().Subscribe(RemoveInstalledPackage);
                eventAggregator.GetEvent<OpenExtraAdminInBrowserAggregator>().Subscribe(OpenExtraAdminInBrowser);
                eventAggregator.GetEvent<OpenExtraInBrowserAggregator>().Subscribe(OpenExtraInBrowser);

                eventAggregator.GetEvent<RemoveVirtualhostAgreggator>().Subscribe(RemoveSite);

                // One toggle handler per server kind; each event is routed to its own method.
                eventAggregator.GetEvent<ToggleApacheServerAggregator>().Subscribe(ToggleApacheServerState);
                eventAggregator.GetEvent<ToggleNginxServerAggregator>().Subscribe(ToggleNginxServerState);
                eventAggregator.GetEvent<ToggleMySQLServerAggregator>().Subscribe(ToggleMySQLServerState);
                eventAggregator.GetEvent<ToggleDynDNSServerAggregator>().Subscribe(ToggleDynDNSServerState);
                eventAggregator.GetEvent<ToggleMemcachedServerAggregator>().Subscribe(ToggleMemcachedServerState);
                eventAggregator.GetEvent<ToggleSMTPServerAggregator>().Subscribe(ToggleSMTPServerState);

                eventAggregator.GetEvent<AddAliasAggregator>().Subscribe(AddAliasHandler);
                eventAggregator.GetEvent<RemoveAliasAggregator>().Subscribe(RemoveAliasHandler);

                eventAggregator.GetEvent<ChooseEditorRootAggregator>().Subscribe(ChooseEditorRootForHostInDataGrid);
                eventAggregator.GetEvent<ShowEditorRootAggregator>().Subscribe(ShowEditorRootForHostInDataGrid);

                eventAggregator.GetEvent<OpenPhpInfoAggregator>().Subscribe(OpenPHPInfoPageForVirtualHost);

                eventAggregator.GetEvent<AddAssetAggregator>().Subscribe(AddAsset);
                eventAggregator.GetEvent<RemoveAssetAgreggator>().Subscribe(RemoveAsset);
                eventAggregator.GetEvent<OpenWithDefaultTextAppAggregator>().Subscribe(OpenWithDefaultTextApp);
                eventAggregator.GetEvent<OpenWithDefaultImageAppAggregator>().Subscribe(OpenWithDefaultImageApp);
                eventAggregator.GetEvent<OpenWithDefaultPDFAppAggregator>().Subscribe(OpenWithDefaultPDFApp);
                eventAggregator.GetEvent<OpenWithDefaultMovieAppAggregator>().Subscribe(OpenWithDefaultMovieApp);

                eventAggregator.GetEvent<SelectHostInUIEventAggregator>().Subscribe(SelectEventFromClickingHost);

                eventAggregator.GetEvent<RecentHostsCollectionChangedAggregator>().Subscribe(RefreshRecentHosts);
                eventAggregator.GetEvent<RecentVirtualHostSelectionChangedAggregator>().Subscribe(SelectVirtualHostBasedOnRecentHost);

                eventAggregator.GetEvent<OpenMampViewerStoresPagesAggregator>().Subscribe(OpenMampViewerStoresPage);

                eventAggregator.GetEvent<CheckNewHostServerActiveAggregator>().Subscribe(CheckNewHostHasServerActiveGroup);
                eventAggregator.GetEvent<GeneralWorkingStateAggregator>().Subscribe(GeneralWorkingStateChange);

                eventAggregator.GetEvent<DatabaseAddAggregator>().Subscribe(DatabaseAdd);
                eventAggregator.GetEvent<DatabaseRemoveAggregator>().Subscribe(DatabaseRemove);
                eventAggregator.GetEvent<DatabaseAddMapperAggregator>().Subscribe(DatabaseAddToMap);

                eventAggregator.GetEvent<ProcessModeInformationAggreagtor>().Subscribe(ChangeServersRunningMode);

                #region Cloud Events
                // Cloud save, load and delete of hosts, plus desktop load and save, are each
                // routed to their own handler.
                eventAggregator.GetEvent<CloudSaveAgreggator>().Subscribe(SaveHostOnCloud);
                eventAggregator.GetEvent<CloudLoadAgreggator>().Subscribe(LoadHostFromCloud);
                eventAggregator.GetEvent<CloudDeleteAgreggator>().Subscribe(DeleteHostFromCloud);

                eventAggregator.GetEvent<CloudLoadDesktopAgreggator>().Subscribe(LoadToDesktopFromCloud);
                eventAggregator.GetEvent<CloudSaveDesktopAgreggator>().Subscribe(SaveToDesktopLocally);

                eventAggregator.GetEvent<CloudEncryptionSetAggregator>().Subscribe(SetCloudEncryption);
                eventAggregator.GetEvent<AddNewDatabaseAggregator>().Subscribe(AddDatabaseToHost);

                eventAggregator.GetEvent<CloudActiveChangedAggregator>().Subscribe(ChangedCloudActive);
                eventAggregator.GetEvent<CloudCancelOperationAggregator>().Subscribe(CancelCloudOperation);
                eventAggregator.GetEvent<CloudWorkingVirtualHostAggregator>().Subscribe(ChangedCloudWorkingStatus);

                eventAggregator.GetEvent<ShowCloudChangeNameAggregator>().Subscribe(ShowCloudChangeWindow);
                eventAggregator.GetEvent<ChangeFileNameOnCloudAggregator>().Subscribe(ChangeFileOnCloud);
                eventAggregator.GetEvent<CloudNameChangeUpdatePropsAggregator>().Subscribe(ChangeNamePropertiesUpdate);

                eventAggregator.GetEvent<AddCloudMetadataForHostAggregator>().Subscribe(CheckCloudMetaDataForHost);

                eventAggregator.GetEvent<CloudNewHostMetadataUpdateAggregator>().Subscribe(CheckCloudMetaDataUpdateForNewHost);
                eventAggregator.GetEvent<EnableAllWarningsAggregator>().Subscribe(EnableAllWarnings);
                eventAggregator.GetEvent<CloudEncryptionCloudChangedAggregator>().Subscribe(ChangedEncryptionCloudActive);
                eventAggregator.GetEvent<SetLastTableSelectedStateAggregator>().Subscribe(SetLastTableStateChange);
                #endregion

                // OpenUrlInBrowser is also subscribed to OpenUrlInBrowserAggregator above, so both
                // events reach the same handler.
                eventAggregator.GetEvent<OpenUrlDefaultBrowserAggregator>().Subscribe(OpenUrlInBrowser);

                #region Remote events

                // Remote publish, import, credential check, public-folder detection,
                // server-settings copy and cancel all share the remote flyout and the remote
                // cancellation token.
                eventAggregator.GetEvent<PublishRemoteHostAggregator>().Subscribe(PublishToRemoteHost);
                eventAggregator.GetEvent<ImportRemoteHostAggregator>().Subscribe(ImportRemoteHost);
                eventAggregator.GetEvent<ValidateRemoteCredentialsAggregator>().Subscribe(ValidateRemoteCredentials);
                eventAggregator.GetEvent<DetectRemoteHostAggregator>().Subscribe(DetectRemoteHostPublicFolder);
                eventAggregator.GetEvent<RemoteCopyServerAggregator>().Subscribe(RemoteCopyServerHandler);
                eventAggregator.GetEvent<CancelRemoteOperationAggregator>().Subscribe(CancelRemoteOperation);

                #endregion

                eventAggregator.GetEvent<RemoveDatabaseAggregator>().Subscribe(RemoveDatabaseOnSelectedHost);
                
            }
            #endregion

        }

        /// <summary>
        /// Deletes a database only after two gates: there must be no unsaved changes, and the user
        /// must confirm with OK. A null payload is ignored without any message.
        /// </summary>
        private void RemoveDatabaseOnSelectedHost(Databases obj)
        {
            if (obj != null)
            {
                // While saving is enabled (unsaved edits are pending), deletion is refused and the
                // user is asked to save first.
                if(data.SavingIsEnabled == true)
                {
                    MessageBox.Show("Please save before deleting database.", "Save", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                if (MessageBox.Show("Do you really want to delete the database '" + obj.name + "'?\nThis can not be undone." , "Delete database", MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) == MessageBoxResult.OK)
                {

                    log.Add2Log("I", "Removing database " + obj.name);
                    // Reached only when the confirmation returned OK; Cancel or closing the box
                    // leaves the database untouched.
                    RemoveDatabaseFromLocalMySQL(obj);
                }
                
            }
        }

        /// <summary>
        /// Signals cancellation to the remote operation holding the shared token source. Whether
        /// work actually stops depends on that operation checking the token.
        /// </summary>
        private void CancelRemoteOperation()
        {
            // The field is null until a remote task has created a source, for example before any
            // detection has started.
            if(cancelTokenSrcRemoteOperation == null)
            {
                log.Add2Log("E", "Cancellation token is null?");
                return;
            }
            // The message is shown before Cancel so the user gets feedback even if the operation
            // takes a while to notice.
            HandleFlyOutMessageDetail("Cancellation requested...");
            cancelTokenSrcRemoteOperation.Cancel();
        }

        /// <summary>
        /// Overwrites the selected host's public URL, protocol, and remote server, login and MySQL
        /// settings with those from the payload. Nothing happens if the payload or the selection is
        /// null, and no other host fields are touched.
        /// </summary>
        private void RemoteCopyServerHandler(VirtualHosts obj)
        {
            if (obj != null)
            {
                if(data.SelectedVirtualHost != null)
                {
                    data.SelectedVirtualHost.publicUrl = obj.publicUrl;
                    data.SelectedVirtualHost.protocolType = obj.protocolType;

                    data.SelectedVirtualHost.remoteMySQLDBhost = obj.remoteMySQLDBhost;
                    data.SelectedVirtualHost.remoteMySQLDBname = obj.remoteMySQLDBname;
                    data.SelectedVirtualHost.remoteMySqlPassword = obj.remoteMySqlPassword;
                    data.SelectedVirtualHost.remoteMySqlUsername = obj.remoteMySqlUsername;
                    data.SelectedVirtualHost.remotePassword = obj.remotePassword;
                    data.SelectedVirtualHost.remotePath = obj.remotePath;
                    data.SelectedVirtualHost.remotePort = obj.remotePort;
                    data.SelectedVirtualHost.remoteServer = obj.remoteServer;
                    data.SelectedVirtualHost.remoteUsername = obj.remoteUsername;
                }

                
                
            }
        }

        /// <summary>
        /// Dispatcher.Invoke marshals the change onto the UI thread and blocks the caller until it
        /// is done, so background tasks can open or close the flyout directly.
        /// </summary>
        private void HandleFlyoutVisibility(bool visible)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate ()
                {
                    RemoteFlyout.IsOpen = visible;
                }
            ));
        }

        private bool DoPreRemoteOperationChecks(VirtualHosts host)
        {
            //There should be atlease one database added in order to proceed
            var databases = data.DatabasesCollection.Where(x => x.virtualhostguid == host.GUID).ToList();
            // Databases are looked up in both the database collection and the mapper collection by
            // host GUID; the warning appears only when both lookups are empty.
            var databasesMapper = data.DatabasesMapperCollection.Where(x => x.guid_virtualhost == host.GUID).ToList();

            if (databases.Count == 0 && databasesMapper.Count == 0)
            {
                if (MessageBox.Show("BRIDATIA PRO detected there are no databases mapped on this virtual host. There should be at least one database mapped for remote operation. Would you like to continue?", "Databases", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.No)
                    return false;
            }


            if(string.IsNullOrEmpty(host.publicUrl) == true)
            {
                MessageBox.Show("The Public Url you provided is not valid. Please provide valid Public Url that can be accessed.", "Public Url", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }
            if (host.publicUrl.StartsWith("http://") == false && host.publicUrl.StartsWith("https://") == false)
            {
                MessageBox.Show("The Public Url must start with http:// or https://. Please correct Public Url and try again.", "Public Url", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }
            // Accepts the TCP port range 1 to 65535, so 0 and 70000 both fail.
            if(host.remotePort < 1 || host.remotePort > 65535)
            {
                MessageBox.Show("The remote port you provided is not valid. Please provide valid remote port that can be used.", "Remote port", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }
            if (string.IsNullOrEmpty(host.remoteServer) == true)
            {
                MessageBox.Show("The remote server you provided is not valid. Please provide valid remote server that can be used.", "Credentials", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }
            if (string.IsNullOrEmpty(host.remoteUsername) || string.IsNullOrEmpty(host.remotePassword))
            {
                MessageBox.Show("The username or password you provided is not valid. Please provide valid username and password that can be used.", "Credentials", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }

            // All four remote MySQL fields must be non-empty; any empty one fails with the same
            // message.
            if (string.IsNullOrEmpty(host.remoteMySqlUsername) || 
                string.IsNullOrEmpty(host.remoteMySqlPassword) ||
                string.IsNullOrEmpty(host.remoteMySQLDBname) ||
                string.IsNullOrEmpty(host.remoteMySQLDBhost))
            {
                MessageBox.Show("There seems to be something wrong with the MySQL information you entered. Please make sure that the MySQL server name, the database name, the user name and the password are correct.", "MySQL remote", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }

            log.Add2Log("I", "Remote operation prechecks ok.");
            return true;
        }

        /// <summary>
        /// Opens the flyout with its caption before validating, then closes it again if the checks
        /// fail. A null host does nothing.
        /// </summary>
        private void DetectRemoteHostPublicFolder(VirtualHosts mainHost)
        {
            if(mainHost != null)
            {
                data.RemoteMessagesCaption = "Detect remote public folder...";
                data.RemoteMessagesDetails = "Doing detection...";
                HandleFlyoutVisibility(true);

                if(DoPreRemoteOperationChecks(mainHost) == false)
                {
                    HandleFlyoutVisibility(false);
                    log.Add2Log("E", "Aborted remote operation due to operation check.");
                    return;
                }

                // The task is started and not awaited, so this handler returns to the UI at once
                // while detection runs on the thread pool.
                var task = Task.Factory.StartNew(() =>
                {
                    // A fresh token source is stored in the shared field on each run so
                    // CancelRemoteOperation can reach it. Because it is assigned inside the task,
                    // a cancel issued before the task starts reaches the previous source, or hits
                    // the null check.
                    cancelTokenSrcRemoteOperation = new CancellationTokenSource();

                    // Results and progress reach the window only through the callbacks passed
                    // here: database mapping, post operations, flyout messages, document opening,
                    // progress start and change, and public URL updates.
                    var remoteOps = new Utility.RemoteOperations(data, log, mainHost,
                                ExecutedDatabaseMapping, HandleRemotePostOperations,
                                HandleFlyOutMessageDetail, cancelTokenSrcRemoteOperation, OpenDocumentOnSystem,
                                RemoteInitOperationProgress, RemoteOperationProgressChange, false, UpdatePublicUrl);

                    // Operation 3 detects the remote document root (0 publish, 1 import, 2 verify).
                    // The task is started without being awaited, so failures surface only through
                    // the callbacks passed to RemoteOperations.
                    int retryCount = 3;
                    // The retry count is handed to the download call, which decides how it is
                    // used.
                    remoteOps.DownloadCurrentVersionRemoteScripts(retryCount);
                });
            }
        }
        
    }
}
