/*
 * Works with Dropbox for cloud sync: it deletes a file by path, fetches metadata for a path, and
 * runs a background loop that long-polls the root folder for changes. LongpollDelegate builds its
 * own DropboxClient with a long HTTP timeout. It then starts a task that, while data.IsCloudActive
 * holds, calls RunForChangesOnMAMPFolder and blocks on it. That method lists the folder to get a
 * cursor, waits on the long poll, and passes changed entries to GetListFolderOnCloud unless
 * data.IsUploading is set. Errors inside the try blocks are logged and turned into a false, null
 * or unchanged result.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using System.Net.Http;
using System.Diagnostics;
using System.Threading;

using Dropbox.Api;
using Dropbox.Api.Files;

namespace MAMPCore.Utility
{
    public partial class CloudOperations
    {
        /// <summary>
        /// Returns true only when DeleteFile finished without throwing. Its failures are logged and
        /// give false, but an exception from GetCurrentAccount, which runs outside the try, reaches
        /// the caller.
        /// </summary>
        public async Task<bool> DeleteFileOnServer(DropboxClient client, string fileName)
        {
            bool flag = false;

            log.Add2Log("I", "Init current account.");
            //We need to call login to make sure we got the correct account
            await GetCurrentAccount(client);

            log.Add2Log("I", "Delete file: " + fileName);

            try
            {
                // The leading slash makes fileName a path from the Dropbox root, e.g. "a.txt"
                // becomes "/a.txt".
                await DeleteFile(client, "/" + fileName);
                flag = true;
            }
            catch (Exception ex)
            {
                log.Add2Log("E", "Error in deleting file on server.");
                log.Add2Log("E", FileManager.GetAllMessagesFromExceptionAndInnerException(ex).ToString());
            }

            return flag;
        }

        /// <summary>
        /// Returns 1 when no access token is available and 0 otherwise. The 0 comes back as soon as
        /// the polling task is started, not when polling ends, because the task is not awaited.
        /// </summary>
        private async Task<int> LongpollDelegate()
        {
            int flag = 0;

            try
            {
                DropboxCertHelper.InitializeCertPinning();
                var accessToken = await GetAccessToken();
                if (string.IsNullOrEmpty(accessToken))
                {
                    flag = 1;
                    return flag;
                }

                var httpLongPoll = new HttpClient();
                // 480 seconds, well above the 30-second wait passed to ListFolderLongpollAsync, so
                // the HttpClient does not cancel a poll that is still waiting.
                httpLongPoll.Timeout = TimeSpan.FromSeconds(8 * 60);

                var configLongPoll = new DropboxClientConfig("CheckChanges")
                {
                    HttpClient = httpLongPoll,
                };
                // This client is separate from any caller's client and is used only by the polling
                // loop, through the closure below.
                var longPollClient = new DropboxClient(accessToken, configLongPoll);

                //Longpoll 
                Action checkChangedItems = () =>
                {
                    // The flag is read once per round, so clearing IsCloudActive stops the loop
                    // only after the current poll returns.
                    while (data.IsCloudActive)
                    {
                        log.Add2Log("I", "Long polling is active.");
                        Task longPollTask = this.RunForChangesOnMAMPFolder(longPollClient);
                        try
                        {
                            // Blocks this background thread until the round ends. Wait wraps a
                            // failure in an AggregateException, which is logged, and the loop goes
                            // on to the next round.
                            longPollTask.Wait();
                        }
                        catch (Exception ex)
                        {
                            log.Add2Log("E", "Error in long polling.");
                            log.Add2Log("E", FileManager.GetAllMessagesFromExceptionAndInnerException(ex).ToString());
                        }
                    }

                    if (!data.IsCloudActive)
                    {
                        log.Add2Log("I", "Long polling is not active anymore.");
                    }
                };

                // StartNew runs the loop on a thread-pool thread. Since the task is not awaited,
                // the HttpException caught below can only come from the setup above.
                Task checkChangesTask = Task.Factory.StartNew(checkChangedItems);
            }
            catch (HttpException e)
            {
                Debug.WriteLine("Exception reported from RPC layer");
                Debug.WriteLine("    Status code: {0}", e.StatusCode);
                Debug.WriteLine("    Message    : {0}", e.Message);
                if (e.RequestUri != null)
                {
                    Debug.WriteLine("    Request uri: {0}", e.RequestUri);
                }
            }

            return flag;
        }

        private async Task RunForChangesOnMAMPFolder(DropboxClient client)
        {
            // An empty path names the Dropbox root folder.
            string folderPath = "";

            Debug.WriteLine("Listening on folder...");
            ListFolderResult listResult = await ListFolderChanges(client, folderPath);
            Debug.WriteLine(listResult.Entries.Count.ToString());

            // Waits up to 30 seconds on the cursor from the listing above; Changes is true when
            // entries under it changed in the meantime.
            ListFolderLongpollResult longpollResult = await client.Files.ListFolderLongpollAsync(listResult.Cursor, 30);
            bool hasChanges = longpollResult.Changes;

            // Changes seen while an upload is running are not acted on in this round.
            if (hasChanges && !data.IsUploading)
            {
                log.Add2Log("I", "Changes in files detected.");
                Debug.WriteLine(">>>>>>>>>>>>>>>>>>>>> Change delegate >>>>>>>>>>>>>>>>>>>>>" + DateTime.Now.ToString());

                // Lists the folder again so GetListFolderOnCloud gets the current entries; an
                // empty result leaves it uncalled.
                ListFolderResult changedResult = await ListFolderChanges(client, folderPath);
                Debug.WriteLine(changedResult.Entries.Count.ToString());

                if (changedResult.Entries.Count > 0)
                {
                    GetListFolderOnCloud(changedResult.Entries);
                }
            }
        }

        /// <summary>
        /// Returns the Dropbox metadata for path. It returns null when no token is available or
        /// when the request throws; only the exception paths log.
        /// </summary>
        public async Task<Metadata> DownloadData(string path = "")
        {
            Metadata metadata = null;

            DropboxCertHelper.InitializeCertPinning();
            var tcs = new TaskCompletionSource<Tuple<string, string>>();

            var accessToken = await GetAccessToken();
            if (string.IsNullOrEmpty(accessToken))
            {
                tcs.TrySetCanceled();
                return null;
            }

            var webRequestHandler = new WebRequestHandler();
            // ReadWriteTimeout is in milliseconds, so 10 * 1000 is 10 seconds per stream read or
            // write, while the HttpClient below allows 20 minutes for the whole request.
            webRequestHandler.ReadWriteTimeout = 10 * 1000;

            var http = new HttpClient(webRequestHandler);
            http.Timeout = TimeSpan.FromMinutes(20);

            var http2 = new HttpClient();
            http2.Timeout = TimeSpan.FromSeconds(8 * 60);
            var httpLongPoll = http2;

            try
            {
                var config = new DropboxClientConfig("SimpleTestApp")
                {
                    HttpClient = http,
                };
                var client = new DropboxClient(accessToken, config);
                var response = await client.Files.GetMetadataAsync(new GetMetadataArg(path: path));

                metadata = response;
            }
            catch (HttpException e)
            {
                Debug.WriteLine("Exception reported from RPC layer");
                Debug.WriteLine("    Status code: {0}", e.StatusCode);
                Debug.WriteLine("    Message    : {0}", e.Message);
                log.Add2Log("E","There was an error in downloading data from cloud.");
                log.Add2Log("E", "General exception: " + FileManager.GetAllMessagesFromExceptionAndInnerException(e));
                if (e.RequestUri != null)
                {
                    Debug.WriteLine("    Request uri: {0}", e.RequestUri);
                }
            }
            catch(Exception ex)
            {
                Debug.WriteLine("    Message    : {0}", ex.Message);
                log.Add2Log("E", "There was an error in downloading data from cloud.");
                log.Add2Log("E", "General exception: " + FileManager.GetAllMessagesFromExceptionAndInnerException(ex));
            }

            return metadata;
        }
    }
}
