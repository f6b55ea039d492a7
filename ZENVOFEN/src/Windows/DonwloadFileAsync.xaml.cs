/*
 * Downloads an archive with a progress bar, checks its digest, and unpacks it into a folder beside
 * it. OnContentRendered creates the cancellation source and starts StartDownload. That method
 * awaits DownloadArchiveAsync, which downloads through WebClient and runs CheckFileMd5. It then
 * awaits UnzipFile, asks the user to restart, and on Yes calls handlerAfterUnzip instead of
 * closing. IsDownloadDone and cts are shared with the Closing handler, which offers to cancel only
 * while a download is still running. Progress and status text are updated through the controls'
 * Dispatchers because WebClient progress events and the unzip work do not run on the window's own
 * code path.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Net;

using System.Security.Cryptography;
using Infrastructure.Services;
using MAMPCore.Settings;
using System.Threading;
using MAMPCore.Utility;

namespace ZENVOFEN.Windows
{
    /// <summary>
    /// Interaction logic for DownloadFileAsync.xaml
    /// </summary>
    public partial class DonwloadFileAsync : WindowBase
    {
        /// <summary>
        /// This is invoked only after a successful unzip and only if the user answers Yes to the
        /// restart prompt.
        /// </summary>
        private MAMPCore.Utility.ServiceHelper.HandleRequest handlerAfterUnzip;
        private string urlFile { get; set; }
        private string filename { get; set; }
        private CancellationTokenSource cts { get; set; }
        private IModel data { get; set; }
        /// <summary>
        /// DownloadArchiveAsync sets this on every return path, success or failure, so afterwards
        /// the Closing handler no longer prompts.
        /// </summary>
        private bool IsDownloadDone { get; set; }
        private string md5 { get; set; }

        public DonwloadFileAsync(IModel data,string urlFile, string filename, string md5, MAMPCore.Utility.ServiceHelper.HandleRequest handlerAfterUnzip)
        {
            InitializeComponent();
            this.data = data;
            this.urlFile = urlFile;
            this.filename = filename;
            IsDownloadDone = false;
            this.handlerAfterUnzip = handlerAfterUnzip;
            this.md5 = md5;
            this.DataContext = this.data;
            this.Closing += MainWindow_Closing;
        }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);

            // The source is created here, after rendering, so the Closing handler sees null and
            // closes without a prompt if the window is closed before this point.
            this.cts = new CancellationTokenSource();
            try
            {
                StartDownload(this.urlFile, this.filename, this.md5, this.cts);
            }
            catch (Exception ex)
            {
                log.Add2Log("E", "Error in start download.");
                log.Add2Log("E", MAMPCore.Utility.FileManager.GetAllMessagesFromExceptionAndInnerException(ex));
            }
        }
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A prompt appears only while a download is running: there is a source, it is not yet
            // cancelled, and DownloadArchiveAsync has not returned.
            if (this.cts != null && !this.cts.IsCancellationRequested && !IsDownloadDone)
            {
                if (System.Windows.MessageBox.Show("Download in progress. Are you sure you want to abort download?", "Abort download", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
                {
                    log.Add2Log("I", "Download in progress, stopping download.");
                    // Cancelling triggers the registered WebClient.CancelAsync, so
                    // DownloadFileTaskAsync throws and DownloadArchiveAsync returns false.
                    // StartDownload then deletes the partial file.
                    this.cts.Cancel(); 
                }
                else
                {
                    // Answering Cancel keeps the window open and the download running.
                    e.Cancel = true;
                }
            }
        }
        public async void StartDownload(string fileUrl, string filename, string md5, CancellationTokenSource cts)
        {
            Task<bool> downloadArchiveTask = DownloadArchiveAsync(fileUrl, filename, md5, cts.Token);
            bool downloadArchiveDone = await downloadArchiveTask;
            if (downloadArchiveDone)
            {
                log.Add2Log("I", "Download was ok:" + fileUrl);
                statusLabel.Dispatcher.BeginInvoke(new Action(() =>
                {
                    statusLabel.Text = "Copying files...";
                }));
                // Every ".zip" in the path is removed, so "C:\a\php.zip" unpacks into the folder
                // "C:\a\php".
                string path = filename.Replace(".zip", string.Empty);
                Task<bool> unzipPHParchive = UnzipFile(filename, path);
                bool isunzipok = await unzipPHParchive;

                if (isunzipok)
                {
                    statusLabel.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        statusLabel.Text = "PHP version added.";
                    }));
                    // Answering No, or a failed unzip, falls through to Close below without
                    // calling the handler.
                    if (MessageBox.Show("For changes to take into effect you need to restart MAMP PRO. Would you like to restart MAMP PRO now?", "Restart MAMP PRO", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        if (handlerAfterUnzip != null) handlerAfterUnzip();
                        return;
                    }
                }
            }
            else
            {
                log.Add2Log("E", "Error in downloading, aborting process.");
                // Only the failure branch removes the archive, and a successful archive is left in
                // place after unzipping.
                if (FileManager.FileExists(filename))
                {
                    log.Add2Log("I", "Removing downloaded file: " + filename);
                    if (!FileManager.DeleteFile(filename))
                        log.Add2Log("E", "Error in deleting downloaded file: " + filename);
                }
            }
            this.Close();
        }
        private async Task<bool> UnzipFile(string filenamePHP, string path)
        {
            // The directory check and extraction run on a worker task, so the awaiting UI code is
            // not blocked.
            return await Task.Factory.StartNew(() =>
            {
                if(!FileManager.DoesDirectoryExists(path))
                {
                    try
                    {
                        System.IO.Directory.CreateDirectory(path);
                    }
                    catch (Exception ex)
                    {
                        // A failed directory creation is only logged and extraction is still
                        // attempted. The result is false only when ZipDecompress throws.
                        log.Add2Log("E", "Error in creating directory.");
                        log.Add2Log("E", MAMPCore.Utility.FileManager.GetAllMessagesFromExceptionAndInnerException(ex));
                    }
                }
                try
                {
                    FileManager.ZipDecompress(filenamePHP, path);
                }
                catch (Exception ex)
                {
                    log.Add2Log("E", "Error in unzipping files from php version zip file.");
                    log.Add2Log("E", MAMPCore.Utility.FileManager.GetAllMessagesFromExceptionAndInnerException(ex));
                    return false;
                }
                
                return true;
            });
        }
        private async Task<bool> DownloadArchiveAsync(string fileUrl, string filename, string md5, CancellationToken ct)
        {
            Uri downloadLink = new Uri(fileUrl);
            string saveFilename = filename;

            // This handler runs for each WebClient progress report and posts the percentage and
            // text to the UI through BeginInvoke.
            System.Net.DownloadProgressChangedEventHandler DownloadProgressChangedEvent = new System.Net.DownloadProgressChangedEventHandler((s, e) =>
            {
                progressBar.Dispatcher.BeginInvoke(new Action(() =>
                {
                    progressBar.Value = e.ProgressPercentage;
                }));
                // The byte counts are shown in MB with two decimals, so 5,242,880 bytes received
                // of 10,485,760 shows "5.00 MB / 10.00 MB".
                string downloadProgress = string.Format("{0} MB / {1} MB", (e.BytesReceived / 1024d / 1024d).ToString("0.00"), (e.TotalBytesToReceive / 1024d / 1024d).ToString("0.00"));
                statusLabel.Dispatcher.BeginInvoke(new Action(() =>
                {
                    statusLabel.Text = "Downloading " + downloadProgress + " ...";
                }));
                //Progression textBlock tells you how much is download and total bytes to receive = total file size in bytes.
                //Its gets updated according to the download speed of your network connection. 

            });

            try
            {
                using (WebClient webClient = new WebClient())
                {
                    //// provide a way for the method to invoke calling WebClient.CancelAsync().
                    ct.Register(webClient.CancelAsync);

                    webClient.DownloadProgressChanged += DownloadProgressChangedEvent;

                    await webClient.DownloadFileTaskAsync(downloadLink, saveFilename);
                    
                }
            }
            catch (Exception exc)
            {
                System.Diagnostics.Debug.WriteLine(exc.Message.ToString());
                log.Add2Log("E", "There was an error in downloading file.");
                log.Add2Log("E", MAMPCore.Utility.FileManager.GetAllMessagesFromExceptionAndInnerException(exc));
                // The flag is set even on failure so the Closing handler does not offer to abort a
                // download that has already ended.
                IsDownloadDone = true;
                return false;
            }
            // The digest is checked only after the file is fully written. A mismatch is treated
            // like a download error, so the file is deleted.
            if (!CheckFileMd5(filename, md5))
            {
                log.Add2Log("E", "There was an error in downloaded file md5 checksum.");
                IsDownloadDone = true;
                return false;
            }
            IsDownloadDone = true;
            return true;
        }
        private bool CheckFileMd5(string filename, string md5)
        {
            // The digest is SHA-256, computed by openssl's dgst command, and is compared against
            // the md5 argument.
            string args = " dgst -sha256 \"" + filename + "\"";
            // The output is taken from openssl.exe under the base path returned by Settings, and
            // empty or null output makes the check fail.
            string output = MAMPCore.Utility.ProcessStartHelper.DoShellExecuteCommandWithCommandOutputResultNonThread(Settings.GetBaseMampPath(), @"bin\apache\bin\openssl.exe", args);
            Debug.WriteLine(output);
            if(!string.IsNullOrEmpty(output))
            {
                string outputmd5 = GetMD5FromProvidedData(output);
                // This is an exact, case-sensitive string comparison, so the expected value must
                // match openssl's hex output character for character.
                if (outputmd5 == md5)
                {
                    Debug.WriteLine("They are equal");
                    return true;
                }
            }
            return false;
        }

        private string GetMD5FromProvidedData(string openssloutput)
        {
            // The lookbehind captures everything after the first ")= " to the end of that line.
            // This is the digest in openssl's "ALG(file)= hex" output, and null is returned when
            // that marker is absent.
            System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(openssloutput, @"(?<=\)= ).*");
            if (match.Success)
            {
                Debug.WriteLine(match.Value);
                Debug.WriteLine(openssloutput);
                return match.Value;
            }
            else
                return null;
        }

       
    }
}
