/*
 * Runs the control panel's cloud work: downloading, extracting and importing a host archive,
 * packing and uploading a host, deleting a host's cloud file, and reporting cloud-side changes,
 * plus a few test helpers for server states and nginx. Download and upload are chains of task
 * continuations in which each step checks the previous task's Exception, logs it and rethrows, so
 * one fault travels down to the final step, which hides the cloud layer through
 * CloudLayerChangeState(false). Each CloudOperations instance is given callbacks from this class
 * (layer state, message, progress init and change, metadata save, change report), and these
 * marshal their updates onto the UI thread with Dispatcher.Invoke. The shared state is the data
 * object (MySQL port and password, cancel flag, encryption flag, warning setting) and the cloud
 * fields on each VirtualHosts.
 */
namespace ZENVOFEN.Views
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Threading.Tasks;
    using System.Windows.Threading;

    using AutoMapper;

    using MAMPCore;
    using MAMPCore.Interfaces;
    using MAMPCore.Model;
    using MAMPCore.Settings;
    using MAMPCore.Utility;

    using ZENVOFEN.Windows;

    using Prism.Events;

    using ServiceHelper = MAMPCore.Utility.ServiceHelper;

    /// <summary>
    /// Interaction logic for ControlPanel.xaml
    /// </summary>
    public partial class ControlPanel : WindowBase
    {
        #region Methods

        /// <summary>
        /// The do cloud download after checks.
        /// </summary>
        /// <param name="dropbox">The dropbox.</param>
        /// <param name="host">The host.</param>
        /// <param name="saveDesktop">The save desktop.</param>
        private void DoCloudDownloadAfterChecks(ZENVOFEN.Utility.CloudOperations dropbox, VirtualHosts host, bool saveDesktop)
        {
            // This try only covers building the chain on the calling thread, for example a
            // synchronous throw from LogInBeforeDownload or from FromCurrentSynchronizationContext
            // when there is no synchronization context; faults inside the continuations are
            // handled by the later continuations instead.
            try
            {
                // Step 1: log in and obtain the client that the next step hands to
                // PrepareForDownload.
                Task<Dropbox.Api.DropboxClient> contLogIn = dropbox.LogInBeforeDownload();
                // Step 2: no continuation options are given, so this runs whether the login
                // faulted or not, which is why it tests Exception itself before touching Result.
                Task<bool> contPreAw = contLogIn.ContinueWith(contPreDownload =>
                    {
                        // Check for errors
                        if (contPreDownload.Exception != null)
                        {
                            log.Add2Log("E", "Error in downloading or processing file from cloud.");
                            log.Add2Log("E", FileManager.GetAllMessagesFromExceptionAndInnerException(contPreDownload.Exception));
                            // Rethrowing the AggregateException faults this continuation, so the
                            // next step sees a non-null Exception; the same error is therefore
                            // logged again at each later stage.
                            throw contPreDownload.Exception;
                        }

                        // Result is read only after the exception check, so it does not rethrow a
                        // login fault here.
                        Dropbox.Api.DropboxClient drop = contPreDownload.Result;
                        // The bool this returns is not inspected by the next step, which reads the
                        // DownloadOperation client, folder and file name from the same
                        // CloudOperations instance; the chain guarantees this call finishes before
                        // those reads.
                        return dropbox.PrepareForDownload(
                            host,
                            data.mysqlport,
                            data.mysqlpassword,
                            saveDesktop,
                            drop);
                    });

                // Step 3: perform the actual download using the state prepared in step 2.
                Task<bool> contAw = contPreAw.ContinueWith(contPostDownload =>
                    {
                        // Check for errors
                        if (contPostDownload.Exception != null)
                        {
                            log.Add2Log("E", "Error in downloading or processing file from cloud.");
                            log.Add2Log("E", FileManager.GetAllMessagesFromExceptionAndInnerException(contPostDownload.Exception));
                            throw contPostDownload.Exception;
                        }

                        Task downloadTask = dropbox.DownloadFileFromCloudAsync(
                            dropbox.DownloadOperationDropboxClient,
                            host,
                            data.mysqlport,
                            data.mysqlpassword,
                            saveDesktop,
                            dropbox.DownloadOperationHostPackFolder,
                            dropbox.DownloadOperationHostFileName);
                        // Wait blocks this thread-pool thread until the async download ends, so
                        // this step completes only after the file is on disk; a download fault
                        // surfaces from Wait as an AggregateException and faults this step.
                        downloadTask.Wait();
                        return true;
                    });

                // Step 4: extract the downloaded archive; its bool result travels to step 5.
                Task<bool> contAw2 = contAw.ContinueWith(contPostDownload =>
                    {
                        // Check for errors
                        if (contPostDownload.Exception != null)
                        {
                            log.Add2Log("E", "Error in downloading or processing file from cloud.");
                            log.Add2Log("E", FileManager.GetAllMessagesFromExceptionAndInnerException(contPostDownload.Exception));
                            throw contPostDownload.Exception;
                        }

                        try
                        {
                            // A false return does not fault this step; it is turned into a fault
                            // in step 5.
                            return dropbox.ExtractAfterDownload(
                                host,
                                data.mysqlport,
                                data.mysqlpassword,
                                saveDesktop,
                                dropbox.DownloadOperationDropboxClient,
                                dropbox.DownloadOperationMetadata);
                        }
                        catch (Exception ex)
                        {
                            throw ex;
                        }
                    });

                // Step 5 runs on the scheduler of the synchronization context current when the
                // chain is built, so when called from the UI thread the import and any dialogs run
                // there.
                Task contCloudClean = contAw2.ContinueWith(
                    contExtract =>
                        {
                            // On an earlier fault the error is logged, and any archive error is
                            // reported to the user with a dialog.
                            if (contExtract.Exception != null)
                            {
                                log.Add2Log("E", "Error in Dropbox operations.");
                                log.Add2Log("E", FileManager.GetAllMessagesFromExceptionAndInnerException(contExtract.Exception));

                                // messages startss with PKZIPError-
                                foreach (Exception e in contExtract.Exception.Flatten().InnerExceptions)
                                {
                                    // Flatten unwraps the AggregateExceptions nested by the
                                    // rethrow at each stage so the inner messages can be tested;
                                    // each matching exception shows its own dialog, so two
                                    // matching messages give two dialogs.
                                    if (e.Message != null && e.Message.StartsWith("PKZIPError-"))
                                    {
                                        // Invoke is synchronous, so this loop waits until the user
                                        // closes the dialog before checking the next exception.
                                        this.Dispatcher.Invoke(
                                            DispatcherPriority.Normal,
                                            new Action(
                                                () =>
                                                {
                                                    MessageBoxIconCloud messageBoxCustom =
                                                        new MessageBoxIconCloud(
                                                            false,
                                                            Properties.Resources.ControlPanel_OpenLog,
                                                            string.Empty,
                                                            Properties.Resources.MAMP_OK,
                                                            this.eventAggregator)
                                                            {
                                                                Owner = this
                                                            };

                                                    // The result is unused; the modal dialog is owned by
                                                    // this window so it stays on top of it.
                                                    var result = messageBoxCustom.ShowDialog();
                                                    // Hides the cloud layer right after the dialog; step
                                                    // 6 does the same again once the chain ends.
                                                    this.CloudLayerChangeState(false);
                                                }));
                                    }
                                }

                                // The same messages are logged a second time after the dialog
                                // loop.
                                log.Add2Log("E", FileManager.GetAllMessagesFromExceptionAndInnerException(contExtract.Exception));
                            }

                            // After an earlier fault, reading Result rethrows that
                            // AggregateException, so this continuation faults with the original
                            // error and the import is skipped; when no fault occurred, a false
                            // extract result is turned into a fault below.
                            if (contExtract.Result == false)
                            {
                                log.Add2Log("E", "Result after extract is false.");
                                // Faulting here makes step 6 log an error instead of the success
                                // message.
                                throw new InvalidOperationException("Result after extract is false.");
                            }

                            // The import runs only when extraction returned true; a false result
                            // is logged and faults this continuation.
                            dropbox.ImportDataAfterExtracting(host, dropbox.DownloadOperationMetadata);
                        },
                    TaskScheduler.FromCurrentSynchronizationContext());

                // Step 6: runs after the import step whatever its outcome, and is the single place
                // that reports the end of the whole chain.
                Task contCloudClean2 = contCloudClean.ContinueWith(
                    contImport =>
                        {
                            // Any fault from steps 1 to 5 arrives here, because each step rethrows
                            // or rethrows through Result.
                            if (contImport.Exception != null)
                            {
                                log.Add2Log("E", "Error in downloading or processing file from cloud.");
                                log.Add2Log("E", FileManager.GetAllMessagesFromExceptionAndInnerException(contImport.Exception));
                            }
                            else
                            {
                                log.Add2Log("I", "File downloaded from cloud.");
                                // Clearing CloudHostNotified on the UI thread lets
                                // MessageCloudChanges list this host again when a later change is
                                // detected.
                                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { host.CloudHostNotified = false; }));
                            }

                            // The cloud layer is hidden on both success and failure.
                            this.CloudLayerChangeState(false);
                        });
            }
            catch (Exception ex)
            {
                // Only synchronous failures while building the chain reach this handler.
                log.Add2Log("E", "Error in Dropbox operations.");
                log.Add2Log("E", FileManager.GetAllMessagesFromExceptionAndInnerException(ex));
            }
        }

        /// <summary>
        /// The message cloud changes.
        /// </summary>
        /// <param name="hosts">The hosts.</param>
        private void MessageCloudChanges(List<HostCloudChange> hosts)
        {
            // An empty list builds and shows nothing.
            if (hosts.Count == 0)
            {
                return;
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            int changesFound = 0;
            
            sb.AppendLine("MAMP PRO has detected changes on the Cloud for the following hosts:");
            sb.AppendLine(string.Empty);
            foreach (HostCloudChange hostSingle in hosts)
            {
                // A host is listed unless both CloudHostNotified and CloudNameChange are already
                // true; for example a host with CloudHostNotified true and CloudNameChange false
                // is still listed.
                if (hostSingle.host.CloudHostNotified == false || hostSingle.host.CloudNameChange == false)
                {
                    sb.AppendLine(hostSingle.host.servername);
                    // The flags are set on the UI thread: a content change sets CloudHostNotified
                    // and a rename sets CloudNameChange, so once both are set the host is skipped
                    // in later calls until one is cleared again.
                    base.Dispatcher.Invoke(
                        DispatcherPriority.Normal,
                        new Action(
                            () =>
                                {
                                    if (hostSingle.change)
                                    {
                                        hostSingle.host.CloudHostNotified = true;
                                    }

                                    if (hostSingle.rename)
                                    {
                                        hostSingle.host.CloudNameChange = true;
                                    }
                                }));
                    // A listed host is counted even when neither change nor rename is set on the
                    // entry.
                    changesFound++;
                }
            }

            // The dialog is built only when at least one host was listed.
            if (changesFound > 0)
            {
                sb.AppendLine(string.Empty);
                sb.AppendLine("Please update virtual hosts where changes have been detected.");
                base.Dispatcher.Invoke(
                    DispatcherPriority.Normal,
                     new Action(
                         () =>
                             {
                                 // The cloud and warning settings are checked on the UI thread
                                 // after the host flags were already updated, so flags change even
                                 // when the warning is suppressed.
                                 if (data.ActivateCloud == false || data.DisableCloudNewWarning)
                                 {
                                     return;
                                 }

                                 MessageBoxWithCheckBox messageBoxCustom =
                                     new MessageBoxWithCheckBox(
                                         data,
                                         "Detected changes on the Cloud",
                                         sb.ToString(),
                                         "Cloud",
                                         "Do not show this message again",
                                         false,
                                         false,
                                         true,
                                         false) { Owner = this };
                                 // The dialog result is unused; only the checkbox state matters.
                                 var result = messageBoxCustom.ShowDialog();

                                 // Checking the box turns the warning off; leaving it unchecked
                                 // never turns it back on here.
                                 if (messageBoxCustom.OptionChecked)
                                 {
                                     data.DisableCloudNewWarning = messageBoxCustom.OptionChecked;
                                 }
                             }));
            }
        }

        /// <summary>
        /// The is cloud operation aborted.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool IsCloudOperationAborted()
        {
            // Reads the shared cancel flag on the data object, so any holder of data can stop a
            // metadata save.
            return this.data.CloudCancelOperation;
        }

        /// <summary>
        /// The save meta data.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <param name="result">The result.</param>
        /// <param name="typeOfOperation">The type of operation.</param>
        private void SaveMetaData(VirtualHosts host, Dropbox.Api.Files.Metadata result, int typeOfOperation = 0)
        {
            // A cancelled operation returns before any host field is touched or saved.
            if (this.IsCloudOperationAborted())
            {
                return;
            }

            if (host != null)
            {
                log.Add2Log("I", "Saving file meta data.");
                // typeOfOperation 0, the default, stamps the save time and 1 stamps the load time;
                // any other value stamps neither but still copies the file metadata below.
                if (typeOfOperation == 0)
                {
                    host.cloudLastSaveDateTime = DateTime.Now;
                }
                else if (typeOfOperation == 1)
                {
                    host.cloudLastLoadDateTime = DateTime.Now;
                }

                // Revision, content hash, id and size are copied from the cloud file so later
                // comparisons can tell whether the cloud copy changed.
                host.cloudFileRev = result.AsFile.Rev;
                host.ContentHash = result.AsFile.ContentHash;
                host.cloudFileId = result.AsFile.Id;
                // Convert.ToInt32 throws OverflowException for sizes above 2,147,483,647 bytes,
                // and in that case rev, hash and id have already been written.
                host.cloudFileSizeExt = Convert.ToInt32(result.AsFile.Size);
                log.Add2Log("I", "Save all data, do not restart servers.");

                // do not restart servers
                this.ApplyChangesAndRestartServers(null, null, false, null);
            }
            else
            {
                log.Add2Log("E", "Host for saving meta data is null.");
            }
        }

        /// <summary>
        /// Handle method for post request.
        /// </summary>
        private void PostMessageHandler()
        {
        }

        /// <summary>
        /// The post progress change.
        /// </summary>
        /// <param name="num">The num.</param>
        /// <param name="host">The host.</param>
        private void PostProgressChange(int num, VirtualHosts host)
        {
            // Invoke is synchronous, so a worker thread reporting progress waits until the UI has
            // applied the value.
            base.Dispatcher.Invoke(
                DispatcherPriority.Normal,
                new Action(
                    () =>
                        {
                            if (host != null)
                            {
                                host.CloudProgress = num;
                                // The bar is hidden only on an exact match; for example with a
                                // maximum of 10, num 10 ends progress while num 11 would leave it
                                // showing.
                                if (host.CloudProgressMax == num)
                                {
                                    host.IsCloudProgress = false;
                                }
                            }
                        }));
        }

        /// <summary>
        /// The post progress init.
        /// </summary>
        /// <param name="num">The num.</param>
        /// <param name="host">The host.</param>
        private void PostProgressInit(int num, VirtualHosts host)
        {
            // Must be called before PostProgressChange so that CloudProgressMax holds the value
            // the change handler compares against.
            base.Dispatcher.Invoke(
                DispatcherPriority.Normal,
                new Action(
                    () =>
                        {
                            if (host != null)
                            {
                                host.CloudProgressMax = num;
                                host.IsCloudProgress = true;
                            }
                        }));
        }

        /// <summary>
        /// The show cloud progress.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="host">The host.</param>
        private void CloudLayerSetMessage(string message, VirtualHosts host)
        {
            // Runs the message update on the UI thread so bindings on the host are changed from
            // the dispatcher thread.
            base.Dispatcher.Invoke(
                DispatcherPriority.Normal,
                new Action(() => { host.CloudWorkingMessage = message; }));
        }

        /// <summary>
        /// The delete host file from cloud.
        /// </summary>
        /// <param name="host">The host.</param>
        private void DeleteHostFileFromCloud(VirtualHosts host)
        {
            // Shows the cloud layer before the delete; the continuation below hides it again.
            this.CloudLayerChangeState(true);
            // This instance gets only the UI callbacks: no metadata save, no change report and no
            // cancellation source; it is built around the selected virtual host while the file
            // name comes from the host argument.
            ZENVOFEN.Utility.CloudOperations dropbox =
                   new ZENVOFEN.Utility.CloudOperations(
                       log,
                       data,
                       data.SelectedVirtualHost,
                       this.CloudLayerChangeState,
                       this.CloudLayerSetMessage,
                       this.PostProgressInit,
                       this.PostProgressChange,
                       this.PostMessageHandler,
                       null,
                       null,
                       eventAggregator,
                       null,
                       null);
            try
            {
                // The cloud file name is derived from the current settings and the host.
                string filename = dropbox.GetCloudFileName(this.data, host);

                // The cloud path is rooted at "/", so a name such as site.zip becomes /site.zip.
                Task<bool> del = dropbox.DeleteFileFromCloud("/" + filename);
                Task logTask = del.ContinueWith(
                    cont =>
                        {
                            // The continuation runs whether or not the delete faulted, logs the
                            // outcome with the file name and then hides the cloud layer.
                            if (cont.Exception != null)
                            {
                                log.Add2Log("E", "Error id deleting file from cloud: " + filename);
                                log.Add2Log("E", FileManager.GetAllMessagesFromExceptionAndInnerException(cont.Exception));
                            }
                            else
                            {
                                log.Add2Log("I", "File deleted from cloud: " + filename);
                            }

                            this.CloudLayerChangeState(false);
                        });
            }
            catch (Exception ex)
            {
                // Only synchronous failures, such as from GetCloudFileName, reach this handler.
                log.Add2Log("E", "Error in Dropbox operations.");
                log.Add2Log("E", FileManager.GetAllMessagesFromExceptionAndInnerException(ex));
            }
        }

        /// <summary>
        /// The test drop down_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void TestDropDown_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The upload to cloud.
        /// </summary>
        /// <param name="host">The host.</param>
        /// /// <param name="saveDesktop">The save desktop.</param>
        private void UploadToCloud(VirtualHosts host, bool saveDesktop = false)
        {
            // Shows the cloud layer before packing starts; the continuations hide it on their
            // error paths.
            this.CloudLayerChangeState(true);
#pragma warning disable 162
            // A separate file logger writes to the cloud log file; it is handed to
            // CloudOperations, while this method's own messages still go to log.
            var loggerData = new Logger.LoggerToFile(data.CloudLogFile);
#pragma warning restore 162

            string[] theargs = Environment.GetCommandLineArgs();
            foreach (string singlearg in theargs)
            {
                // The logger is enabled only when a command-line argument equals /logenable,
                // compared case-insensitively through ToLower.
                if (singlearg.ToLower() == "/logenable")
                {
                    if (loggerData != null)
                    {
                        loggerData.IsEnabled = true;
                    }
                }
            }

            // Each upload gets a fresh cancellation source on the selected host, replacing the
            // previous one, and the same source is handed to CloudOperations so a cancel reaches
            // this run.
            data.SelectedVirtualHost.CancelTokenSource = new System.Threading.CancellationTokenSource();
            // Unlike the delete path, this instance gets SaveMetaData and MessageCloudChanges, so
            // the upload can record file metadata on the host and report cloud-side changes.
            ZENVOFEN.Utility.CloudOperations dropbox =
                new ZENVOFEN.Utility.CloudOperations(
                    loggerData,
                    data,
                    data.SelectedVirtualHost,
                    this.CloudLayerChangeState,
                    this.CloudLayerSetMessage,
                    this.PostProgressInit,
                    this.PostProgressChange,
                    this.PostMessageHandler,
                    this.SaveMetaData,
                    this.MessageCloudChanges,
                    eventAggregator,
                    null,
                    data.SelectedVirtualHost.CancelTokenSource);

            // Cloud state is initialised before packing begins.
            this.SetCloudInitOperations();

            // The cloud name follows the encryption setting; for example a server name site.test
            // gives site.test.zip, or site.test.encryptedzip when encryption is on.
            string filename = host.servername + ".zip";
            if (data.IsCloudEncrypted)
            {
                filename = host.servername + ".encryptedzip";
            }

            // Packing runs on a thread-pool thread and yields the path of the packed file.
            Task<string> wrk = Task.Factory.StartNew(() => dropbox.PackFolder(host, data.mysqlport, data.mysqlpassword, data.IsCloudEncrypted, saveDesktop));

            // This continuation runs on the captured UI context, so the MessageBox and the start
            // of LogAndSave happen on the UI thread.
            Task<bool> preAw = wrk.ContinueWith(
                cont =>
                    {
                        if (cont.Exception != null)
                        {
                            log.Add2Log("E", "Exception in cloud pack working: " + FileManager.GetAllMessagesFromExceptionAndInnerException(cont.Exception));
                            // A packing fault is logged and shown to the user, and the chain
                            // returns false instead of faulting.
                            MessageBox.Show("MAMP PRO upload to cloud was aborted. Please check log for more details.", "Cloud upload", MessageBoxButton.OK, MessageBoxImage.Warning);
                            return false;
                        }
                        else
                        {
                            // With saveDesktop set, the upload is skipped and only the desktop
                            // save is logged.
                            if (saveDesktop)
                            {
                                log.Add2Log("I", "Saved on desktop.");
                                return false;
                            }
                            else
                            {
                                if (cont.Exception != null)
                                {
                                    log.Add2Log("E", "Error in Dropbox operations");
                                }
                                else
                                {
                                    // A null path from packing is logged and no upload starts.
                                    if (cont.Result == null)
                                    {
                                        log.Add2Log("E", "Error in Dropbox operations, filepath is null");
                                    }
                                    else
                                    {
                                        string filepath = cont.Result;

                                        if (saveDesktop)
                                        {
                                            FileManager.CopyFile(filepath, Settings.GetCurrentUserDesktopFolder(), true);
                                            log.Add2Log("I", "Saved on desktop.");
                                        }
                                        else
                                        {
                                            // The upload task is started but not awaited, so this
                                            // continuation returns at once and afterDpl runs
                                            // before the upload ends; upload errors are handled
                                            // only in preUploadLog.
                                            Task<bool> contAw = dropbox.LogAndSave(filename, filepath, host.servername);
                                            Task preUploadLog = contAw.ContinueWith(
                                                contAw2 =>
                                                    {
                                                        // On an upload fault the layer is hidden and the
                                                        // error logged before the exception is rethrown into
                                                        // preUploadLog.
                                                        if (contAw2.Exception != null)
                                                        {
                                                            this.CloudLayerChangeState(false);
                                                            log.Add2Log(
                                                                "E",
                                                                "Error in PreUpload Dropbox operation");
                                                            log.Add2Log(
                                                                "E",
                                                                FileManager.GetAllMessagesFromExceptionAndInnerException(contAw2.Exception));
                                                            throw contAw2.Exception;
                                                        }
                                                    });
                                        }
                                    }
                                }
                            }

                            // Every path of this continuation returns false, so its bool carries
                            // no success information.
                            return false;
                        }
                    },
                TaskScheduler.FromCurrentSynchronizationContext());

            // Runs on the UI context after the packing continuation and only logs when that
            // continuation itself faulted, such as from a synchronous throw by LogAndSave.
            Task afterDpl = preAw.ContinueWith(
                 continuation =>
                 {
                     if (continuation.Exception != null)
                     {
                         this.CloudLayerChangeState(false);
                         log.Add2Log("E", "Error in packing, preUpload section afterdpl Dropbox operation");
                         log.Add2Log("E", FileManager.GetAllMessagesFromExceptionAndInnerException(continuation.Exception));
                     }
                 },
                 TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// The test code_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed. Suppression is OK here.")]
        private void TestCode_Click(object sender, RoutedEventArgs e)
        {
            // Throws unconditionally, so the exception propagates out of the click handler to the
            // dispatcher.
            throw new Exception("Not this way!");
        }

        /// <summary>
        /// The test json save.
        /// </summary>
        private void TestJsonSave()
        {
            // Reads the PHP version list from a fixed path, replaces PHPRepository with it and
            // writes it back indented to the same file.
            string txt = FileManager.LoadTextFromFile("d:\\dataPHPversions.json");
            this.data.PHPRepository = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.ObjectModel.ObservableCollection<PHPVersionRepository>>(txt);
            var newtext = Newtonsoft.Json.JsonConvert.SerializeObject(this.data.PHPRepository, Newtonsoft.Json.Formatting.Indented);
            FileManager.SaveTextToFile("d:\\dataPHPversions.json", newtext, null);
        }

        /// <summary>
        /// The change button value.
        /// </summary>
        private void ChangeButtonValue()
        {
            // Cycles the state of each of the first six servers 0 to 1 to 2 and back to 0; any
            // other value is left as is, and the list must hold at least six entries or the
            // indexer throws.
            if (this.data.ActiveServers[0].serverstate == 0)
            {
                this.data.ActiveServers[0].serverstate = 1;
            }
            else if (this.data.ActiveServers[0].serverstate == 1)
            {
                this.data.ActiveServers[0].serverstate = 2;
            }
            else if (this.data.ActiveServers[0].serverstate == 2)
            {
                this.data.ActiveServers[0].serverstate = 0;
            }

            if (this.data.ActiveServers[1].serverstate == 0)
            {
                this.data.ActiveServers[1].serverstate = 1;
            }
            else if (this.data.ActiveServers[1].serverstate == 1)
            {
                this.data.ActiveServers[1].serverstate = 2;
            }
            else if (this.data.ActiveServers[1].serverstate == 2)
            {
                this.data.ActiveServers[1].serverstate = 0;
            }

            if (this.data.ActiveServers[2].serverstate == 0)
            {
                this.data.ActiveServers[2].serverstate = 1;
            }
            else if (this.data.ActiveServers[2].serverstate == 1)
            {
                this.data.ActiveServers[2].serverstate = 2;
            }
            else if (this.data.ActiveServers[2].serverstate == 2)
            {
                this.data.ActiveServers[2].serverstate = 0;
            }

            if (this.data.ActiveServers[3].serverstate == 0)
            {
                this.data.ActiveServers[3].serverstate = 1;
            }
            else if (this.data.ActiveServers[3].serverstate == 1)
            {
                this.data.ActiveServers[3].serverstate = 2;
            }
            else if (this.data.ActiveServers[3].serverstate == 2)
            {
                this.data.ActiveServers[3].serverstate = 0;
            }

            if (this.data.ActiveServers[4].serverstate == 0)
            {
                this.data.ActiveServers[4].serverstate = 1;
            }
            else if (this.data.ActiveServers[4].serverstate == 1)
            {
                this.data.ActiveServers[4].serverstate = 2;
            }
            else if (this.data.ActiveServers[4].serverstate == 2)
            {
                this.data.ActiveServers[4].serverstate = 0;
            }

            if (this.data.ActiveServers[5].serverstate == 0)
            {
                this.data.ActiveServers[5].serverstate = 1;
            }
            else if (this.data.ActiveServers[5].serverstate == 1)
            {
                this.data.ActiveServers[5].serverstate = 2;
            }
            else if (this.data.ActiveServers[5].serverstate == 2)
            {
                this.data.ActiveServers[5].serverstate = 0;
            }
        }

        /// <summary>
        /// The start nginx service.
        /// </summary>
        private void StartServiceTest()
        {
            try
            {
                // Starts the nginx service by its constant name; any failure is only logged.
                ServiceHelper.ServiceRun(Constants.servicenamenginx, null);
            }
            catch (Exception e)
            {
                log.Add2Log("E", FileManager.GetAllMessagesFromExceptionAndInnerException(e));
            }
        }

        /// <summary>
        /// The another bump.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "Codeplex.Nginx.Host.Configuration.System.String.Format(System.String,System.Object)", Justification = "Reviewed. Suppression is OK here.")]
        private void AnotherBump()
        {
            // The result nests three levels: port, then PHP version, then hosts, and the output
            // below follows that nesting.
            var hosts = PHPSettings.GetNginxPortConfigurations(9100, this.hostController, WindowBase.appDataSettings);

            var sb = new System.Text.StringBuilder();

            foreach (var php in hosts)
            {
                // string.Format here uses the current culture.
                sb.AppendLine(string.Format("<phpport>{0}</phpport>", php.Key));
                foreach (var hostsPerVersion in php.Value)
                {
                    sb.AppendLine("<php-version>" + hostsPerVersion.Key + "<php-version>");
                    foreach (var host in hostsPerVersion.Value)
                    {
                        sb.AppendLine(host.servername + " " + host.hostip + " " + host.phpversion);
                    }
                }
            }

            // Shows the grouped listing in a warning-styled dialog.
            MessageBox.Show(sb.ToString(), "nginx test", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// The get PHP versions for nginx.
        /// </summary>
        private void GetPHPVersionsForNginx()
        {
            // Unlike AnotherBump, the grouping has one level: PHP version, then its hosts.
            var hosts = PHPSettings.GetAllHostsPerPhpVersion(hostController, WindowBase.appDataSettings);
            var sb = new System.Text.StringBuilder();

            foreach (var hostsPerVersion in hosts)
            {
                sb.AppendLine("<!!>" + hostsPerVersion.Key + "<!!>");
                foreach (var host in hostsPerVersion.Value)
                {
                    sb.AppendLine(host.servername + " " + host.hostip + " " + host.phpversion);
                }
            }

            MessageBox.Show(sb.ToString(), "nginx test", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// The start nginx.
        /// </summary>
        private void StartNginx()
        {
            // The configuration is rebuilt from the current hosts on every call.
            var hosts = PHPSettings.GetNginxPortConfigurations(9100, this.hostController, WindowBase.appDataSettings);
            // The server is bound to the loopback address with the port configuration built above.
            var nginx = new NginxWebServerPRO("127.0.0.1", hosts);

            // Acts as a toggle: a running server is stopped through StopNginx, which builds its
            // own instance from a fresh configuration, and a stopped one is started.
            if (nginx.IsRunning())
            {
                this.StopNginx();
            }
            else
            {
                nginx.StartProcesses(null);
            }
        }

        /// <summary>
        /// The stop nginx.
        /// </summary>
        private void StopNginx()
        {
            // Builds a fresh configuration and instance, because stopping does not reuse the
            // object created in StartNginx.
            var hosts = PHPSettings.GetNginxPortConfigurations(9100, this.hostController, WindowBase.appDataSettings);
            var nginx = new NginxWebServerPRO("127.0.0.1", hosts);
            nginx.StopProcesses();
        }

        #endregion
    }
}
