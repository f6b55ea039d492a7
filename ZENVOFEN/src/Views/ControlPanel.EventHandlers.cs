/*
 * Event handlers for the control panel window: remote publish, import and credential checks; cloud
 * login, sync, rename and delete; mapping databases to virtual hosts; warning resets; recent
 * hosts; and opening files with user-configured programs. All of them read and write the shared
 * view model in this.data. Slow work runs on thread-pool tasks started with Task.Factory.StartNew.
 * Results come back through callback methods in this class, which use Dispatcher.Invoke to change
 * host objects on the UI thread. A cloud rename sets IsCloudWorking before it starts, and its
 * completion callback clears the flag on every path.
 */
namespace ZENVOFEN.Views
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Data;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Security.Principal;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Shapes;
    using System.Windows.Threading;

    using Infrastructure.Services;
    using Infrastructure.Utility;

    using MAMPCore;
    using MAMPCore.Model;
    using MAMPCore.Settings;
    using MAMPCore.Utility;

    using ZENVOFEN.Utility;
    using CloudOperations = ZENVOFEN.Utility.CloudOperations;
    using ZENVOFEN.ViewModels;
    using ZENVOFEN.Windows;

    public partial class ControlPanel
    {
        /// <summary>
        /// Callback passed to RemoteOperations, so it may run on a worker thread. Dispatcher.Invoke
        /// is synchronous: it marshals the write to the UI thread and blocks the caller until it is
        /// done. A null host is ignored.
        /// </summary>
        private void UpdatePublicUrl(VirtualHosts obj, string newpath)
        {
            if (obj != null)
            {
                this.Dispatcher.Invoke(
                    DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        obj.remotePath = newpath;
                    }));
            }
        }

        /// <summary>
        /// Same flow as ImportRemoteHost and PublishToRemoteHost; the three differ only in the
        /// flyout texts and in the integer passed to DownloadCurrentVersionRemoteScripts. The Shift
        /// key is read when the handler runs, so holding Shift while triggering the command turns
        /// on preserveTempFolders.
        /// </summary>
        private void ValidateRemoteCredentials(VirtualHosts mainHost)
        {
            var preserveTempFolders = false;
            // The modifier test runs before the null check, so the log line is written even when
            // no host is given.
            if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
            {
                log.AddToLog("I", "Preserving temp folders for remote operation.");
                preserveTempFolders = true;
            }

            if (mainHost != null)
            {
                this.data.RemoteMessagesCaption = "Verify credentials...";
                this.data.RemoteMessagesDetails = "Doing verify...";
                // The flyout is shown before the pre-checks, so a failed check must hide it again,
                // as the branch below does.
                this.HandleFlyoutVisibility(true);

                if (!this.DoPreRemoteOperationChecks(mainHost))
                {
                    this.HandleFlyoutVisibility(false);
                    log.Add2Log("E", "Aborted remote operation due to operation check.");
                }
                else
                {
                    // The task is started and not awaited. Progress, messages and completion come
                    // back only through the callbacks handed to RemoteOperations.
                    var t = Task.Factory.StartNew(
                        () =>
                        {
                            // The new token source is created inside the background task and
                            // stored on a shared field. That field therefore holds the source of
                            // the most recently started remote operation, and it is set only once
                            // the task actually runs.
                            this.cancelTokenSrcRemoteOperation = new CancellationTokenSource();
                            var remote = new RemoteOperations(
                                             this.data,
                                             log,
                                             mainHost,
                                             this.ExecutedDatabaseMapping,
                                             this.HandleRemotePostOperations,
                                             this.HandleFlyOutMessageDetail,
                                             this.cancelTokenSrcRemoteOperation,
                                             this.OpenDocumentOnSystem,
                                             this.RemoteInitOperationProgress,
                                             this.RemoteOperationProgressChange,
                                             preserveTempFolders,
                                             this.UpdatePublicUrl);
                            // The argument 2 is the only difference from the import (1) and
                            // publish (0) handlers.
                            remote.DownloadCurrentVersionRemoteScripts(2);
                        });
                }
            }
        }

        private void ImportRemoteHost(VirtualHosts mainHost)
        {
            var preserveTempFolders = false;
            if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
            {
                log.AddToLog("I", "Preserving temp folders for remote operation.");
                preserveTempFolders = true;
            }

            if (mainHost != null)
            {
                this.data.RemoteMessagesCaption = "Import from remote host...";
                this.data.RemoteMessagesDetails = "Doing import...";
                this.HandleFlyoutVisibility(true);

                // Same check-then-start sequence as the verify handler; the flyout is closed and
                // an error is logged when the checks fail.
                if (!this.DoPreRemoteOperationChecks(mainHost))
                {
                    this.HandleFlyoutVisibility(false);
                    log.Add2Log("E", "Aborted remote operation due to operation check.");
                }
                else
                {
                    var t = Task.Factory.StartNew(
                        () =>
                        {
                            this.cancelTokenSrcRemoteOperation = new CancellationTokenSource();
                            var remote = new RemoteOperations(
                                             this.data,
                                             log,
                                             mainHost,
                                             this.ExecutedDatabaseMapping,
                                             this.HandleRemotePostOperations,
                                             this.HandleFlyOutMessageDetail,
                                             this.cancelTokenSrcRemoteOperation,
                                             this.OpenDocumentOnSystem,
                                             this.RemoteInitOperationProgress,
                                             this.RemoteOperationProgressChange,
                                             preserveTempFolders,
                                             this.UpdatePublicUrl);
                            // Same setup as the verify handler, with argument 1.
                            remote.DownloadCurrentVersionRemoteScripts(1);
                        });
                }
            }
        }

        private void PublishToRemoteHost(VirtualHosts mainHost)
        {
            var preserveTempFolders = false;
            if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
            {
                log.AddToLog("I", "Preserving temp folders for remote operation.");
                preserveTempFolders = true;
            }

            if (mainHost != null)
            {
                this.data.RemoteMessagesCaption = "Publish to remote host...";
                this.data.RemoteMessagesDetails = "Doing publish...";
                this.HandleFlyoutVisibility(true);

                // Same check-then-start sequence as the other two remote handlers.
                if (!this.DoPreRemoteOperationChecks(mainHost))
                {
                    this.HandleFlyoutVisibility(false);
                    log.Add2Log("E", "Aborted remote operation due to operation check.");
                }
                else
                {
                    var t = Task.Factory.StartNew(
                        () =>
                        {
                            this.cancelTokenSrcRemoteOperation = new CancellationTokenSource();
                            var remote = new RemoteOperations(
                                             this.data,
                                             log,
                                             mainHost,
                                             this.ExecutedDatabaseMapping,
                                             this.HandleRemotePostOperations,
                                             this.HandleFlyOutMessageDetail,
                                             this.cancelTokenSrcRemoteOperation,
                                             this.OpenDocumentOnSystem,
                                             this.RemoteInitOperationProgress,
                                             this.RemoteOperationProgressChange,
                                             preserveTempFolders,
                                             this.UpdatePublicUrl);
                            // Same setup as the other two remote handlers, with argument 0.
                            remote.DownloadCurrentVersionRemoteScripts(0);
                        });
                }
            }
        }

        private void SetLastTableStateChange(bool obj)
        {
            this.data.SetTableIsCheckedLastState = obj;
        }

        private void ChangedEncryptionCloudActive()
        {
            // Only an enabled encryption flag with a null or empty key opens the key dialog.
            // Turning encryption off, or enabling it when a key is already stored, does nothing
            // here.
            if (this.data.IsCloudEncrypted)
            {
                if (this.data.IsCloudEncrypted)
                {
                    if (string.IsNullOrEmpty(this.data.CloudEncryptionKey)) // we need to specify the encryption key beforehand
                    {
                        this.SetCloudEncryption();
                    }
                }
            }
        }

        /// <summary>
        /// The answer must be Yes before anything changes.
        /// </summary>
        private void EnableAllWarnings()
        {
            // Only a Yes answer resets the flags. No, or closing the box, leaves every warning
            // setting unchanged.
            if (MessageBox.Show(
                    "Are you sure you want to reset all \"Don't ask again\" warnings?",
                    "Reset warnings",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question) == MessageBoxResult.Yes)
            {

                // Clearing this flag makes the new-cloud warning appear again.
                this.data.DisableCloudNewWarning = false;
                // The other "Don't ask again" boxes: the template edit's and the group start's.
                this.data.WarningTemplateEdit = true;
                this.data.DisableWarningGroupStart = false;
                // The confirmation is shown only after all three flags have been written.
                MessageBox.Show(
                    "Warning message boxes were reset to visible state.",
                    "Reset warnings",
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Completion callback, which can arrive off the UI thread. It copies the cloud file id
        /// reported in the change data onto that change's host object, on the UI thread.
        /// </summary>
        private void CheckCloudMetaDataUpdateForNewHost(CloudChangeData obj)
        {
            if (obj != null)
            {
                this.Dispatcher.Invoke(
                    DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        obj.host.cloudFileId = obj.cloudFileId;
                    }));

            }
        }

        private void CheckCloudMetaDataForHost(VirtualHosts host)
        {
            if (host != null)
            {
                // ActivateCloud is read inside the task, so the value that counts is the one when
                // the task runs, not when the handler was called. The returned task is not
                // awaited.
                var t = Task.Factory.StartNew(
                    () =>
                    {
                        if (this.data.ActivateCloud)
                        {
                            var cloud = new CloudOperations(
                                            log,
                                            this.data,
                                            host,
                                            this.CloudLayerChangeState,
                                            this.CloudLayerSetMessage,
                                            this.PostProgressInit,
                                            this.PostProgressChange,
                                            this.PostMessageHandler,
                                            this.SaveMetaData,
                                            this.MessageCloudChanges,
                                            this.eventAggregator);
                            var task = cloud.CloudCheckForSpecificHostMetaData(host, true);
                        }
                    });
            }
        }

        /// <summary>
        /// Records a pending cloud rename on the host: it stores the new name and raises
        /// CloudNameChange. ChangeFileOnCloud later uses that name, and CloudOperationSaveHostAfter
        /// clears both fields on success.
        /// </summary>
        private void ChangeNamePropertiesUpdate(CloudChangeData obj)
        {
            if (obj != null)
            {
                this.Dispatcher.Invoke(
                    DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        obj.host.CloudNameForChangedHost = obj.newName;
                        obj.host.CloudNameChange = true;
                    }));

            }
        }

        private void ChangeFileOnCloud(VirtualHosts host)
        {
            var cloud = new CloudOperations(
                            log,
                            this.data,
                            host,
                            this.CloudLayerChangeState,
                            this.CloudLayerSetMessage,
                            this.PostProgressInit,
                            this.PostProgressChange,
                            this.PostMessageHandler,
                            this.SaveMetaData,
                            this.MessageCloudChanges,
                            this.eventAggregator);

            // IsCloudWorking is raised before the rename starts. The completion handler is
            // assigned before the call, so it is in place when ChangeFileOnCloud finishes and can
            // reset the flag.
            this.data.IsCloudWorking = true;
            cloud.handlerAfterCloudNameChange = this.CloudOperationSaveHostAfter;
            var task =  cloud.ChangeFileOnCloud(host.servername, host.CloudNameForChangedHost, host.GUID);
        }

        /// <summary>
        /// Completion handler for a cloud rename. It runs its body on the UI thread. On success it
        /// finds the host by GUID and clears the three rename-related fields, so the host no longer
        /// counts as pending. On failure, or when the GUID is null, it only logs. IsCloudWorking is
        /// cleared in every case.
        /// </summary>
        private void CloudOperationSaveHostAfter(string GUID, bool operationok)
        {
            this.Dispatcher.Invoke(
                DispatcherPriority.Normal,
                new Action(() =>
                {
                    if (GUID != null)
                    {
                        if (operationok)
                        {
                            // SingleOrDefault expects at most one host per GUID; two hosts with
                            // the same GUID would make it throw.
                            var host = this.data.HostsCollection.SingleOrDefault(x => x.GUID == GUID);
                            host.CloudNameChange = false;
                            host.CloudNameForChangedHost = null;
                            host.LocalServerNameChanged = false;
                        }
                        else
                        {
                            log.Add2Log("E", "Error in change of file name on Cloud with GUID " + GUID);
                        }
                    }
                    else
                    {
                        log.Add2Log("E", "Error in change of file name on Cloud, GUID is null?");
                    }
                    this.data.IsCloudWorking = false;
                }));
        }

        private void ShowCloudChangeWindow(VirtualHosts obj)
        {
            MessageBoxCloudChangeNameWindow msg = new MessageBoxCloudChangeNameWindow(obj, this.eventAggregator);
            msg.ShowDialog();
        }

        /// <summary>
        /// The global flag is true while any host is busy with the cloud. For example, with three
        /// hosts of which one has IsCloudWorking set, Count is 1 and the flag becomes true. It
        /// becomes false only when none are busy.
        /// </summary>
        private void ChangedCloudWorkingStatus()
        {
            if (this.data.HostsCollection.Where(x => x.IsCloudWorking).ToList().Count > 0)
                this.data.IsCloudWorking = true; else
                this.data.IsCloudWorking = false;
        }

        /// <summary>
        /// Links a database to a host in DatabasesMapperCollection and lists it under the selected
        /// host. SelectedVirtualHost must not be null, since its GUID is read first. A database
        /// that already belongs to the selected host returns at once, without marking the data
        /// context as changed.
        /// </summary>
        private void DatabaseAddToMap(Databases obj)
        {
            if (this.data.DatabasesCollection.Where(y => y.virtualhostguid == this.data.SelectedVirtualHost.GUID && y.GUID == obj.GUID).ToList().Count > 0)
            {
                return;
            }

            // A null virtualhostguid means the database has no host yet, so it is mapped to the
            // selected host. Otherwise the database's own host GUID is used in the mapper pair.
            if (obj.virtualhostguid == null)
            {
                // The mapper is kept at one entry per database and host pair by adding only when
                // none exists. SingleOrDefault would throw if duplicates were already present.
                var entry = this.data.DatabasesMapperCollection.SingleOrDefault(x => x.guid_database == obj.GUID && x.guid_virtualhost == this.data.SelectedVirtualHost.GUID);
                if (entry == null)
                {

                    Debug.WriteLine("Object for dbmapper is null!");
                    var item = new DatabasesMapper();
                    item.guid_database = obj.GUID;
                    item.guid_virtualhost = this.data.SelectedVirtualHost.GUID;
                    this.data.DatabasesMapperCollection.Add(item);
                }

                // Databases flagged IsNewHost get a mapper entry but are not added to
                // VirtualHostDatabases here. Others are added only if their GUID is not already
                // listed.
                if (!obj.IsNewHost)
                {

                    if (this.data.SelectedVirtualHost.VirtualHostDatabases.Where(z => z.GUID == obj.GUID).ToList().Count == 0)
                    {
                        this.data.SelectedVirtualHost.VirtualHostDatabases.Add(obj);
                    }
                }
            }
            else
            {
                var entry = this.data.DatabasesMapperCollection.SingleOrDefault(x => x.guid_database == obj.GUID && x.guid_virtualhost == obj.virtualhostguid);
                if (entry == null)
                {
                    Debug.WriteLine("Object for dbmapper is null!");
                    var item = new DatabasesMapper();
                    item.guid_database = obj.GUID;
                    item.guid_virtualhost = obj.virtualhostguid;
                    this.data.DatabasesMapperCollection.Add(item);
                }


                // Even in this branch the database is listed under the selected host, not under
                // the host named by virtualhostguid.
                if (!obj.IsNewHost)
                {
                    if (this.data.SelectedVirtualHost.VirtualHostDatabases.Where(z => z.GUID == obj.GUID).ToList().Count == 0)
                    {
                        this.data.SelectedVirtualHost.VirtualHostDatabases.Add(obj);
                    }
                }
            }

            // Set after either branch, even when the mapper entry and the list entry already
            // existed.
            this.data.DataContextChangedState = true;

        }

        private void CancelCloudOperation()
        {
            // The global cancel flag is set even when no host is selected. Only the selected
            // host's token source, if it has one, is actually cancelled.
            this.data.CloudCancelOperation = true;
            if (this.data.SelectedVirtualHost != null)
            {
                var token = this.data.SelectedVirtualHost.CancelTokenSource;
                if (token != null) token.Cancel();
            }
        }

        /// <summary>
        /// Passed to CloudOperations so the cloud layer can switch ActivateCloud from any thread.
        /// The write happens on the UI thread, and only when the value really differs.
        /// </summary>
        private void ChangeActivateCloudOnUI(bool status)
        {
            this.Dispatcher.Invoke(
                DispatcherPriority.Normal,
                new Action(() =>
                {
                    if (this.data.ActivateCloud != status) this.data.ActivateCloud = status;
                }));

        }

        /// <summary>
        /// Runs when the cloud switch changes. Turning it on starts a login; turning it off deletes
        /// the stored token file and clears the cached access token.
        /// </summary>
        private void ChangedCloudActive()
        {
            if (this.data.ActivateCloud)
            {
                var cloud = new CloudOperations(
                                log,
                                this.data,
                                this.data.SelectedVirtualHost,
                                this.CloudLayerChangeState,
                                this.CloudLayerSetMessage,
                                this.PostProgressInit,
                                this.PostProgressChange,
                                this.PostMessageHandler,
                                this.SaveMetaData,
                                this.MessageCloudChanges,
                                this.eventAggregator,
                                ChangeActivateCloudOnUI);
                // logging to Cloud

                var cloudLogin = cloud.LogToDropBox();
                // The continuation runs on the synchronization context current at this call, which
                // is the UI context when the handler is raised from the UI. A faulted login is
                // only logged and leaves ActivateCloud on. A null result means no token was
                // obtained, so the switch is turned back off.
                var task5 = cloudLogin.ContinueWith(
                    cont =>
                    {
                        if (cont.Exception != null)
                        {
                            log.Add2Log("E", "Could not get access token.");
                            log.Add2Log("E", FileManager.GetAllMessagesFromExceptionAndInnerException(cont.Exception));
                        }
                        else
                        {

                            if (cont.Result == null)
                            {
                                this.data.ActivateCloud = false;
                            }
                            else
                            {
                                log.Add2Log("I", "Login Cloud ok.");
                            }
                        }
                    },
                    TaskScheduler.FromCurrentSynchronizationContext());
            }
            else
            {

                // remove access tokens
                log.Add2Log("I", "Clearing cloud login.");
                // The token file path is the base path followed by a constant file name, joined by
                // plain concatenation.
                var dbtoken = Settings.GetBaseMampPath() + MAMPCore.Constants.servicestokendropbox;
                FileManager.DeleteFile(dbtoken);
                CloudOperations.ClearAccessToken();
            }
        }

        private void AddDatabaseToHost(VirtualHosts obj)
        {
            // The dialog receives InsertNewDatabaseIntoLocalMySQL as a callback. ShowDialog blocks
            // until the dialog closes.
            AddNewDatabaseToVirtualHost msg = new AddNewDatabaseToVirtualHost(this.data, this.eventAggregator, this.mysqlDataWatcher, this.InsertNewDatabaseIntoLocalMySQL);
            msg.ShowDialog();
        }

        private void SetCloudEncryption()
        {
            CloudSetEncryption msg = new CloudSetEncryption(this.data, log, this.eventAggregator);
            // Owner ties the modal dialog to this window, so it stays in front of the control
            // panel.
            msg.Owner = this;
            msg.ShowDialog();
        }

        /// <summary>
        /// Differs from SaveHostOnCloud only by passing true to UploadToCloud; the load pair below
        /// differs from LoadHostFromCloud in the same way for DownloadFromCloud.
        /// </summary>
        private void SaveToDesktopLocally(VirtualHosts obj)
        {
            this.UploadToCloud(obj, true);
        }

        private void LoadToDesktopFromCloud(VirtualHosts obj)
        {
            this.DownloadFromCloud(obj, true);
        }

        private void DeleteHostFromCloud(VirtualHosts obj)
        {
            // The delete runs only after an explicit Yes, because the warning text says the
            // removal affects every computer using the data.
            if (MessageBox.Show(
                    "Delete this hosts data from your Dropbox?\nThe data will be lost to all computers using it. Files can only be recovered via the Dropbox versioning functions.",
                    "Delete Cloud host?",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
            {
                this.DeleteHostFileFromCloud(obj);
            }
        }

        private void LoadHostFromCloud(VirtualHosts obj)
        {
            this.DownloadFromCloud(obj, false);
        }

        private void SaveHostOnCloud(VirtualHosts obj)
        {
            this.UploadToCloud(obj, false);
        }

        private void ChangeServersRunningMode(ServersStartTypeChange mode)
        {
            // Only the change from 0 to 1 is handled. When start at system startup is enabled and
            // the user picks OK, ServiceProcessType is set back to 0. Cancel keeps the new mode.
            if (mode.from == 0 && mode.to == 1) // from service to process
            {
                    if (this.data.SystemStartApacheMySQL) // startup marked
                    {
                        if (MessageBox.Show(
                                "Process mode disables starting services at system startup. Would you like to change back to starting services in services mode?",
                                "Startup",
                                MessageBoxButton.OKCancel,
                                MessageBoxImage.Exclamation) == MessageBoxResult.OK)
                        {
                            this.data.ServiceProcessType = 0;
                        }
                    }
            }
        }

        private void GeneralWorkingStateChange(bool obj)
        {
            // The working-state change is forwarded to the server monitor and not handled here.
            this.monitorServers.PushAction(obj);
        }

        /// <summary>
        /// Warns when a host is added for a server type whose group-start flag is off. The whole
        /// check is skipped once the user has chosen not to be asked again.
        /// </summary>
        private void CheckNewHostHasServerActiveGroup(VirtualHosts obj)
        {
            if (this.data.DisableWarningGroupStart) return;

            if (obj.nginxserver)                                    // NEW HOST IS NGINX
            {
                // The warning appears only when the collection already holds at least one host of
                // the same server type and ActivateNginx is false.
                var nginxsHosts = this.data.HostsCollection.Where(x => x.nginxserver).ToList();
                if (nginxsHosts.Count > 0)
                {
                    if (!this.data.ActivateNginx)
                    {
                         MessageBoxWithCheckBox msg = new MessageBoxWithCheckBox(this.data,
                            "Nginx is not marked for Group Start",
                            "It will therefore not automatically restart, and the '" + this.data.SelectedVirtualHost.servername
                                + "' will not be reachable. Alternatively, you can manually restart Nginx. \n\nMark Nginx for GroupStart?", "GroupStart", "Do not show this message again", true, false, true, false);
                         // Only a true DialogResult turns on the group-start flag. OptionChecked
                         // is stored whatever the answer, so ticking the box silences later
                         // warnings even when the user declines.
                         var d = msg.ShowDialog();
                         if (msg.DialogResult == true)
                         {
                             this.data.ActivateNginx = true;
                         }

                         this.data.DisableWarningGroupStart = msg.OptionChecked;
                    }
                }
            }
            else                                                    // NEW HOST IS APACHE
            {
                // Hosts without the nginxserver flag are counted as the other server type, and
                // ActivateApache is checked.
                var apacheHosts = this.data.HostsCollection.Where(x => !x.nginxserver).ToList();
                if (apacheHosts.Count > 0)
                {
                    if (!this.data.ActivateApache)
                    {
                        MessageBoxWithCheckBox msg = new MessageBoxWithCheckBox(this.data,
                            "Apache is not marked for Group Start",
                            "It will therefore not automatically restart, and the '" + this.data.SelectedVirtualHost.servername
                                + "' will not be reachable. Alternatively, you can manually restart Apache. \n\nMark Apache for GroupStart?", "GroupStart", "Do not show this message again", true, false, true, false);
                        var d = msg.ShowDialog();

                        // Same rule as the Nginx branch: only a true result sets the flag, and the
                        // checkbox state is always stored.
                        if (msg.DialogResult == true)
                        {
                            this.data.ActivateApache = true;
                        }

                        this.data.DisableWarningGroupStart = msg.OptionChecked;
                    }
                }
            }
        }

        private void OpenMampViewerStoresPage()
        {
            // Opens a fixed web address through the same helper used for local documents.
            this.OpenDocumentOnSystem("https://www.vendor.example/en/downloads/");
        }


        private void SelectVirtualHostBasedOnRecentHost(RecentVirtualHost obj)
        {
            if (obj != null)
            {
                // The recent-host entry is matched by GUID. An entry whose host no longer exists
                // is ignored and the selection stays unchanged.
                var host = this.data.HostsCollection.SingleOrDefault(x => x.GUID == obj.Guid);
                if (host != null)
                {
                    this.data.SelectedVirtualHost = host;
                }
            }
        }

        private void RefreshRecentHosts()
        {
            // The view is null until the recent-hosts list has been set up, so the refresh is
            // skipped until then.
            if (this.viewRecentHosts != null) this.viewRecentHosts.Refresh();
        }

        private void SelectEventFromClickingHost(VirtualHosts host)
        {
            // The host is recorded as recent and the view is refreshed before the cloud status
            // check is started in the background.
            RecentHostsManager.AddToRecent(this.data.RecentHostsCollection, host);
            if (this.viewRecentHosts != null)
            {
                this.viewRecentHosts.Refresh();
            }

            // cloud check
            this.CheckCloudStatusForVirtualHost(host);
        }

        private void CheckCloudStatusForVirtualHost(VirtualHosts host)
        {
            // Nothing is checked when there is no host or cloud sync is off.
            if (host != null && this.data.ActivateCloud)
            {
                var t = Task.Factory.StartNew(
                    () =>
                    {
                        // get cloud status
                        var cloud = new CloudOperations(log, this.data, host, this.CloudLayerChangeState, this.CloudLayerSetMessage, this.PostProgressInit, this.PostProgressChange, this.PostMessageHandler, this.SaveMetaData, this.MessageCloudChanges, this.eventAggregator);
                        var task2 = cloud.CheckForSpecificHostChanges(host);
                        // Reading cont.Exception marks a fault as observed. No other handling is
                        // done.
                        var task3 = task2.ContinueWith(
                            cont =>
                            {
                                if (cont.Exception != null)
                                {

                                }
                            });
                    });
            }
        }

        /// <summary>
        /// The four OpenWith handlers share one pattern: the configured command template has every
        /// "%1" replaced by the item's path, then it is started as a process. For example, the
        /// template viewer.exe "%1" with path C:\docs\a.pdf becomes viewer.exe "C:\docs\a.pdf".
        /// Anything that is not a SingleItemViewModel is ignored.
        /// </summary>
        private void OpenWithDefaultPDFApp(object obj)
        {
            var item = obj as SingleItemViewModel;
            if (item != null)
            {
                // The guard reads DefPDFApp, while the command is built from DefPDFAppPath.
                if (this.data.DefPDFApp != null)
                {
                    var command = this.data.DefPDFAppPath.Replace("%1", item.Filedir.Path);
                    Debug.WriteLine(command);
                    log.Add2Log("I", "Open as pdf path: " + command);
                    ProccessHelper.CreateProcess(command);
                }
            }
        }

        private void OpenWithDefaultMovieApp(object obj)
        {
            var item = obj as SingleItemViewModel;
            if (item != null)
            {
                // Same pattern as the PDF handler, using the movie program settings.
                if (this.data.DefMovieApp != null)
                {
                    var command = this.data.DefMovieAppPath.Replace("%1", item.Filedir.Path);
                    Debug.WriteLine(command);
                    log.Add2Log("I", "Open as movie path: " + command);
                    ProccessHelper.CreateProcess(command);
                }
            }
        }

        private void OpenWithDefaultImageApp(object obj)
        {
            var item = obj as SingleItemViewModel;
            if (item != null)
            {
                // Same pattern as the PDF handler, using the image program settings.
                if (this.data.DefImageApp != null)
                {
                    var command = this.data.DefImageAppPath.Replace("%1", item.Filedir.Path);
                    Debug.WriteLine(command);
                    log.Add2Log("I", "Open as image path: " + command);
                    ProccessHelper.CreateProcess(command);
                }
            }
        }

        private void OpenWithDefaultTextApp(object obj)
        {
            var item = obj as SingleItemViewModel;
            if (item != null)
            {
                // Same pattern as the PDF handler, using the text program settings.
                if (this.data.DefTextApp != null)
                {
                    var command = this.data.DefTextAppPath.Replace("%1", item.Filedir.Path);
                    Debug.WriteLine(command);
                    log.Add2Log("I", "Open as text path: " + command);
                    ProccessHelper.CreateProcess(command);
                }
            }
        }

        private void RemoveAsset(Assets obj)
        {
            // An asset that is not in the collection is left alone. Otherwise the instance found
            // by Contains is removed.
            if (this.data.AssetsCollection.Contains(obj)) this.data.AssetsCollection.Remove(obj);
        }
    }
}
