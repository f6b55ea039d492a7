using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

using Dropbox.Api;
using Dropbox.Api.Files;
using Dropbox.Api.Users;
using Logger;
using MAMPCore.Model;

namespace MAMPCore.Utility
{
    /// <summary>
    /// The settings of the app that the cloud work reads: whether the cloud is on, whether an
    /// upload runs, the encryption and its key (in its stored form), the hosts and the names of
    /// a host's databases.
    /// </summary>
    public interface ICloudData
    {
        bool IsCloudActive { get; }

        bool IsUploading { get; }

        bool IsCloudEncrypted { get; }

        string CloudEncryptionKey { get; }

        IEnumerable<VirtualHosts> HostsCollection { get; }

        List<string> GetHostDatabaseNames(VirtualHosts host);
    }

    /// <summary>
    /// A host's copy in the cloud (Dropbox): the file HOST.zip at the account's root, or
    /// HOST.encryptedzip when it is encrypted with the user's key. The zip holds the document root
    /// (documentRoot.zip) and a dump of the host's databases (databases.sql). Saving packs and
    /// uploads it, loading downloads, unpacks and puts it back in place, a desktop copy stops at
    /// the file on the desktop.
    /// </summary>
    public partial class CloudOperations
    {
        private const string LoopbackHost = "http://127.0.0.1:29785/";

        private static readonly Uri RedirectUri = new Uri(LoopbackHost + "authorize");

        private static readonly Uri JSRedirectUri = new Uri(LoopbackHost + "token");

        private HttpListener http;

        protected LoggerToFile log;

        protected ICloudData data;

        protected VirtualHosts host;

        protected Action<bool> cloudLayerChangeState;

        protected Action<string, VirtualHosts> cloudLayerSetMessage;

        protected Action<int, VirtualHosts> progressInit;

        protected Action<int, VirtualHosts> progressChange;

        protected Action postMessage;

        protected Action<VirtualHosts, Metadata, int> saveMetaData;

        protected Action<List<HostCloudChange>> messageCloudChanges;

        protected CancellationTokenSource cancelTokenSource;

        private int downloadMySQLPort;

        private string downloadMySQLPassword;

        private bool downloadToDesktop;

        /// <summary>
        /// The handlers may be null; host is the host the operation works on (null for the checks
        /// over all hosts), cancelTokenSource the one a cancel reaches.
        /// </summary>
        public CloudOperations(LoggerToFile log, ICloudData data, VirtualHosts host, Action<bool> cloudLayerChangeState,
            Action<string, VirtualHosts> cloudLayerSetMessage, Action<int, VirtualHosts> progressInit,
            Action<int, VirtualHosts> progressChange, Action postMessage, Action<VirtualHosts, Metadata, int> saveMetaData,
            Action<List<HostCloudChange>> messageCloudChanges, CancellationTokenSource cancelTokenSource = null)
        {
            this.log = log ?? new LoggerToFile();
            this.data = data;
            this.host = host;
            this.cloudLayerChangeState = cloudLayerChangeState;
            this.cloudLayerSetMessage = cloudLayerSetMessage;
            this.progressInit = progressInit;
            this.progressChange = progressChange;
            this.postMessage = postMessage;
            this.saveMetaData = saveMetaData;
            this.messageCloudChanges = messageCloudChanges;
            this.cancelTokenSource = cancelTokenSource;
        }

        /// <summary>
        /// Called when Login has no rights to listen for the browser's answer.
        /// </summary>
        public Action restartAsAdmin { get; set; }

        /// <summary>
        /// Hears the host's GUID and whether its file on the cloud was renamed.
        /// </summary>
        public Action<string, bool> handlerAfterCloudNameChange { get; set; }

        /// <summary>
        /// Hears a host whose file on the cloud goes by another name, and that name.
        /// </summary>
        public Action<VirtualHosts, string> hanlderUpdateVirtualHostProperty { get; set; }

        public DropboxClient DownloadOperationDropboxClient { get; set; }

        public string DownloadOperationHostPackFolder { get; set; }

        public string DownloadOperationHostFileName { get; set; }

        public Metadata DownloadOperationMetadata { get; set; }

        public static void ClearAccessToken()
        {
            CloudSettings.Reset();
        }

        public string GetCloudFileNameNormal(VirtualHosts host)
        {
            return host.servername + ".zip";
        }

        public string GetCloudFileNameEncrypted(VirtualHosts host)
        {
            return host.servername + ".encryptedzip";
        }

        /// <summary>
        /// Logs in (a saved token, else the browser's sign-in); null when that fails.
        /// </summary>
        public virtual async Task<string> LogToDropBox()
        {
            log.Add2Log("I", "Logging in to the cloud.");
            string token = await GetAccessToken();
            if (string.IsNullOrEmpty(token))
            {
                token = await Login();
            }
            return token;
        }

        public async Task<DropboxClient> LogInBeforeDownload()
        {
            string token = await LogToDropBox();
            if (string.IsNullOrEmpty(token))
            {
                throw new Exception("Could not log in to the cloud.");
            }
            return new DropboxClient(token);
        }

        /// <summary>
        /// Where the download goes: the host's pack folder, or the desktop for a desktop copy; the
        /// copy of the kind the settings choose (encrypted or not).
        /// </summary>
        public bool PrepareForDownload(VirtualHosts host, int mysqlport, string mysqlpassword, bool saveDesktop, DropboxClient client)
        {
            ThrowIfCanceled();
            DownloadOperationDropboxClient = client;
            downloadMySQLPort = mysqlport;
            downloadMySQLPassword = mysqlpassword;
            downloadToDesktop = saveDesktop;
            DownloadOperationHostPackFolder = saveDesktop ? Settings.Settings.GetCurrentUserDesktopFolder() : CreatePackFolder(host);
            DownloadOperationHostFileName = data.IsCloudEncrypted ? GetCloudFileNameEncrypted(host) : GetCloudFileNameNormal(host);
            log.Add2Log("I", "Prepared download of " + DownloadOperationHostFileName + " to " + DownloadOperationHostPackFolder);
            return true;
        }

        public async Task DownloadFileFromCloudAsync(DropboxClient client, VirtualHosts host, int mysqlport, string mysqlpassword,
            bool saveDesktop, string packFolder, string fileName)
        {
            SetMessage("Downloading from the cloud...", host);
            if (progressInit != null) progressInit(3, host);
            ThrowIfCanceled();
            using (var response = await client.Files.DownloadAsync("/" + fileName))
            {
                byte[] content = await response.GetContentAsByteArrayAsync();
                File.WriteAllBytes(FileManager.LocalPath(packFolder + fileName), content);
                DownloadOperationMetadata = response.Response;
            }
            log.Add2Log("I", "Downloaded " + fileName + " from the cloud.");
            if (progressChange != null) progressChange(1, host);
        }

        /// <summary>
        /// Decrypts an encrypted copy with the user's key and unpacks it in the pack folder. A
        /// desktop copy stays as it was downloaded. A copy that can't be opened throws an
        /// exception whose message starts with "PKZIPError-".
        /// </summary>
        public bool ExtractAfterDownload(VirtualHosts host, int mysqlport, string mysqlpassword, bool saveDesktop,
            DropboxClient client, Metadata metadata)
        {
            ThrowIfCanceled();
            if (saveDesktop)
            {
                return true;
            }
            SetMessage("Unpacking...", host);
            string archive = DownloadOperationHostPackFolder + DownloadOperationHostFileName;
            if (DownloadOperationHostFileName.EndsWith(".encryptedzip"))
            {
                string zip = DownloadOperationHostPackFolder + GetCloudFileNameNormal(host);
                if (!Conversions.basicconverttodecfile(archive, zip, Conversions.basicconverttodec(data.CloudEncryptionKey)))
                {
                    throw new Exception("PKZIPError-Could not decrypt " + DownloadOperationHostFileName + ": wrong key or damaged file.");
                }
                archive = zip;
            }
            try
            {
                FileManager.ZipDecompress(archive, DownloadOperationHostPackFolder + "content\\");
            }
            catch (Exception ex)
            {
                throw new Exception("PKZIPError-Could not unpack " + archive + ": " + ex.Message, ex);
            }
            if (progressChange != null) progressChange(2, host);
            return true;
        }

        /// <summary>
        /// Replaces the host's document root with the copy's and imports its databases, then
        /// records the copy's metadata as loaded. Nothing is replaced for a desktop copy.
        /// </summary>
        public void ImportDataAfterExtracting(VirtualHosts host, Metadata metadata)
        {
            if (downloadToDesktop)
            {
                log.Add2Log("I", "Cloud copy saved on desktop: " + DownloadOperationHostPackFolder + DownloadOperationHostFileName);
                return;
            }
            ThrowIfCanceled();
            string content = DownloadOperationHostPackFolder + "content\\";
            string documentRootZip = content + Constants.CloudDocumentRootZipFile;
            if (FileManager.FileExists(documentRootZip))
            {
                FileManager.CheckAndCreateDirectory(host.documentroot);
                FileManager.DeleteAllFilesAndFoldersInDirectory(host.documentroot);
                FileManager.ZipDecompress(documentRootZip, host.documentroot);
                log.Add2Log("I", "Document root restored from the cloud: " + host.documentroot);
            }
            string databases = content + Constants.CloudDatabasesFile;
            if (FileManager.FileExists(databases))
            {
                new MySQLDBOperations(downloadMySQLPort, Conversions.basicconverttodec(downloadMySQLPassword))
                    .ImportMySQLDumpDatabases(FileManager.LocalPath(databases));
                log.Add2Log("I", "Databases restored from the cloud.");
            }
            if (progressChange != null) progressChange(3, host);
            if (saveMetaData != null) saveMetaData(host, metadata, 1);
            FileManager.DeleteDirectory(DownloadOperationHostPackFolder);
        }

        /// <summary>
        /// Packs the host's document root and a dump of its databases into HOST.zip in its pack
        /// folder, encrypted into HOST.encryptedzip when asked, and copies that onto the desktop
        /// for a desktop copy. Returns the file's path.
        /// </summary>
        public string PackFolder(VirtualHosts host, int mysqlport, string mysqlpassword, bool encrypted, bool saveDesktop)
        {
            SetMessage("Packing host...", host);
            if (progressInit != null) progressInit(3, host);
            string packFolder = CreatePackFolder(host);
            string content = packFolder + "content\\";
            FileManager.CheckAndCreateDirectory(content);
            if (!FileManager.DoesDirectoryExists(host.documentroot))
            {
                throw new Exception("Document root of " + host.servername + " does not exist: " + host.documentroot);
            }
            if (!FileManager.ZipAppendDirectory(content + Constants.CloudDocumentRootZipFile, host.documentroot))
            {
                throw new Exception("Could not pack document root " + host.documentroot);
            }
            ThrowIfCanceled();
            List<string> databases = data.GetHostDatabaseNames(host);
            if (databases.Count > 0)
            {
                string dump = new MySQLDBOperations(mysqlport, Conversions.basicconverttodec(mysqlpassword))
                    .DoMySQLDumpDatabases(string.Join(" ", databases));
                if (string.IsNullOrEmpty(dump))
                {
                    throw new Exception("Could not dump the databases of " + host.servername);
                }
                FileManager.SaveTextToFile(content + Constants.CloudDatabasesFile, dump);
            }
            if (progressChange != null) progressChange(1, host);
            ThrowIfCanceled();
            string result = packFolder + GetCloudFileNameNormal(host);
            if (!FileManager.ZipAppendDirectory(result, content))
            {
                throw new Exception("Could not pack " + result);
            }
            if (encrypted)
            {
                string key = Conversions.basicconverttodec(data.CloudEncryptionKey);
                if (string.IsNullOrEmpty(key))
                {
                    throw new Exception("Cloud encryption is on but no encryption key is set.");
                }
                string encryptedFile = packFolder + GetCloudFileNameEncrypted(host);
                if (!Conversions.basicconverttoencfile(result, encryptedFile, key))
                {
                    throw new Exception("Could not encrypt " + result);
                }
                result = encryptedFile;
            }
            if (progressChange != null) progressChange(2, host);
            if (saveDesktop)
            {
                if (!FileManager.CopyFile(result, Settings.Settings.GetCurrentUserDesktopFolder(), true))
                {
                    throw new Exception("Could not copy " + result + " to the desktop.");
                }
                if (cloudLayerChangeState != null) cloudLayerChangeState(false);
            }
            return result;
        }

        /// <summary>
        /// Uploads the packed file as the host's copy (replacing the one there), records its
        /// metadata as saved and removes the pack folder.
        /// </summary>
        public async Task<bool> LogAndSave(string filename, string filepath, string servername)
        {
            VirtualHosts target = host ?? data.HostsCollection.FirstOrDefault(x => x.servername == servername);
            if (target != null) target.IsCloudWorking = true;
            try
            {
                string token = await LogToDropBox();
                if (string.IsNullOrEmpty(token))
                {
                    throw new Exception("Could not log in to the cloud.");
                }
                ThrowIfCanceled();
                SetMessage("Uploading to the cloud...", target);
                FileMetadata result;
                using (var client = new DropboxClient(token))
                using (var stream = File.OpenRead(FileManager.LocalPath(filepath)))
                {
                    result = await client.Files.UploadAsync("/" + filename, WriteMode.Overwrite.Instance, body: stream);
                }
                log.Add2Log("I", "Uploaded " + filename + " to the cloud, rev " + result.Rev);
                if (progressChange != null) progressChange(3, target);
                if (saveMetaData != null) saveMetaData(target, result, 0);
                FileManager.DeleteDirectory(FileManager.GetDirectoryPathFromFileNamePath(filepath));
                return true;
            }
            finally
            {
                if (target != null) target.IsCloudWorking = false;
                if (cloudLayerChangeState != null) cloudLayerChangeState(false);
            }
        }

        /// <summary>
        /// The file's metadata, or null when there is no such file on the cloud.
        /// </summary>
        public async Task<Metadata> DoesFileExists(string path)
        {
            string token = await LogToDropBox();
            if (string.IsNullOrEmpty(token))
            {
                throw new Exception("Could not log in to the cloud.");
            }
            using (var client = new DropboxClient(token))
            {
                try
                {
                    return await client.Files.GetMetadataAsync(new GetMetadataArg(path));
                }
                catch (ApiException<GetMetadataError> ex)
                {
                    if (ex.ErrorResponse.IsPath && ex.ErrorResponse.AsPath.Value.IsNotFound)
                    {
                        return null;
                    }
                    throw;
                }
            }
        }

        /// <summary>
        /// Deletes the file; throws when it could not be deleted.
        /// </summary>
        public async Task<bool> DeleteFileFromCloud(string path)
        {
            string token = await LogToDropBox();
            if (string.IsNullOrEmpty(token))
            {
                throw new Exception("Could not log in to the cloud.");
            }
            using (var client = new DropboxClient(token))
            {
                if (!await DeleteFileOnServer(client, path.TrimStart('/')))
                {
                    throw new Exception("Could not delete " + path + " on the cloud.");
                }
            }
            return true;
        }

        /// <summary>
        /// Renames the host's file on the cloud from oldName (with or without its extension) to
        /// newName with the same extension; handlerAfterCloudNameChange hears the outcome.
        /// </summary>
        public async Task ChangeFileOnCloud(string newName, string oldName, string GUID)
        {
            bool ok = false;
            try
            {
                string extension = oldName.EndsWith(".encryptedzip") ? ".encryptedzip"
                    : oldName.EndsWith(".zip") ? ".zip"
                    : (data.IsCloudEncrypted ? ".encryptedzip" : ".zip");
                string from = "/" + (oldName.EndsWith(extension) ? oldName : oldName + extension);
                string to = "/" + newName + extension;
                string token = await LogToDropBox();
                if (string.IsNullOrEmpty(token))
                {
                    throw new Exception("Could not log in to the cloud.");
                }
                using (var client = new DropboxClient(token))
                {
                    await client.Files.MoveV2Async(from, to);
                }
                log.Add2Log("I", "Renamed " + from + " to " + to + " on the cloud.");
                ok = true;
            }
            catch (Exception ex)
            {
                log.Add2Log("E", "Could not rename " + oldName + " to " + newName + " on the cloud.");
                log.Add2Log("E", FileManager.GetAllMessagesFromExceptionAndInnerException(ex).ToString());
            }
            if (handlerAfterCloudNameChange != null) handlerAfterCloudNameChange(GUID, ok);
        }

        /// <summary>
        /// Compares the hosts with their copies on the cloud once.
        /// </summary>
        public async Task CheckChangesOnce()
        {
            string token = await GetAccessToken();
            if (string.IsNullOrEmpty(token))
            {
                log.Add2Log("E", "No cloud login for the check of changes.");
                return;
            }
            using (var client = new DropboxClient(token))
            {
                ListFolderResult list = await ListFolderChanges(client, string.Empty);
                GetListFolderOnCloud(list.Entries);
            }
        }

        /// <summary>
        /// Follows the changes on the cloud while the cloud is on (see LongpollDelegate).
        /// </summary>
        public Task<int> CheckChangesOnFolder()
        {
            return LongpollDelegate();
        }

        /// <summary>
        /// Compares one host with its copy on the cloud.
        /// </summary>
        public async Task CheckForSpecificHostChanges(VirtualHosts host)
        {
            string token = await GetAccessToken();
            if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(host.cloudFileId))
            {
                return;
            }
            using (var client = new DropboxClient(token))
            {
                ListFolderResult list = await ListFolderChanges(client, string.Empty);
                ReportChanges(CompareHostsWithCloud(new[] { host }, list.Entries));
            }
        }

        /// <summary>
        /// The hosts whose copy on the cloud (found by its file id) was changed since it was saved
        /// or loaded here (another rev), or renamed (another name).
        /// </summary>
        protected List<HostCloudChange> CompareHostsWithCloud(IEnumerable<VirtualHosts> hosts, IList<Metadata> entries)
        {
            var changes = new List<HostCloudChange>();
            foreach (VirtualHosts single in hosts.Where(x => !string.IsNullOrEmpty(x.cloudFileId)).ToList())
            {
                FileMetadata file = entries.Where(x => x.IsFile).Select(x => x.AsFile).FirstOrDefault(x => x.Id == single.cloudFileId);
                if (file == null)
                {
                    continue;
                }
                bool rename = file.Name != GetCloudFileNameNormal(single) && file.Name != GetCloudFileNameEncrypted(single);
                bool change = file.Rev != single.cloudFileRev;
                if (rename && hanlderUpdateVirtualHostProperty != null)
                {
                    hanlderUpdateVirtualHostProperty(single, file.Name);
                }
                if (rename || change)
                {
                    changes.Add(new HostCloudChange { host = single, change = change, rename = rename });
                }
            }
            return changes;
        }

        private void ReportChanges(List<HostCloudChange> changes)
        {
            if (changes.Count > 0 && messageCloudChanges != null)
            {
                messageCloudChanges(changes);
            }
        }

        /// <summary>
        /// Reports the hosts changed on the cloud, and a copy on the cloud that belongs to no host
        /// here (a host saved from another computer) through postMessage.
        /// </summary>
        private void GetListFolderOnCloud(IList<Metadata> entries)
        {
            List<VirtualHosts> hosts = data.HostsCollection.ToList();
            ReportChanges(CompareHostsWithCloud(hosts, entries));
            bool newFile = entries.Where(x => x.IsFile).Select(x => x.AsFile).Any(file =>
                (file.Name.EndsWith(".zip") || file.Name.EndsWith(".encryptedzip"))
                && !hosts.Any(x => x.cloudFileId == file.Id || GetCloudFileNameNormal(x) == file.Name || GetCloudFileNameEncrypted(x) == file.Name));
            if (newFile && postMessage != null)
            {
                postMessage();
            }
        }

        /// <summary>
        /// The token of this session, else the one saved by an earlier login when the account
        /// still accepts it; null when there is none.
        /// </summary>
        private async Task<string> GetAccessToken()
        {
            if (string.IsNullOrEmpty(CloudSettings.AccessToken))
            {
                string pathtofile = Settings.Settings.GetBaseMampPath() + Constants.servicestokendropbox;
                if (FileManager.FileExists(pathtofile))
                {
                    string token = UtilityHelper.DecryptString(FileManager.LoadTextFromFile(pathtofile));
                    if (!string.IsNullOrEmpty(token) && await VerifyDropBoxAccount(token))
                    {
                        CloudSettings.AccessToken = token;
                    }
                }
            }
            return CloudSettings.AccessToken;
        }

        private async Task<bool> VerifyDropBoxAccount(string token)
        {
            try
            {
                using (var client = new DropboxClient(token))
                {
                    return await GetCurrentAccount(client) != null;
                }
            }
            catch (Exception ex)
            {
                log.Add2Log("E", "Saved cloud login is not valid: " + ex.Message);
                return false;
            }
        }

        private async Task<FullAccount> GetCurrentAccount(DropboxClient client)
        {
            FullAccount account = await client.Users.GetCurrentAccountAsync();
            log.Add2Log("I", "Cloud account: " + account.AccountId);
            return account;
        }

        private static bool IsUserAdministrator()
        {
            try
            {
                using (WindowsIdentity user = WindowsIdentity.GetCurrent())
                {
                    return new WindowsPrincipal(user).IsInRole(WindowsBuiltInRole.Administrator);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        private Task<ListFolderResult> ListFolderChanges(DropboxClient client, string path)
        {
            return client.Files.ListFolderAsync(path);
        }

        private Task<DeleteResult> DeleteFile(DropboxClient client, string path)
        {
            return client.Files.DeleteV2Async(path, null);
        }

        private void DumpMetadata(Metadata metadata, string indent)
        {
            Debug.WriteLine(indent + metadata.PathDisplay + (metadata.IsFile ? " rev " + metadata.AsFile.Rev : string.Empty));
        }

        private string CreatePackFolder(VirtualHosts host)
        {
            string folder = Settings.Settings.GetCurrentUserMAMPFolder() + Constants.CloudPackHostsDataPath + host.GUID + "\\";
            FileManager.DeleteDirectory(folder);
            FileManager.CheckAndCreateDirectory(folder);
            return folder;
        }

        private void SetMessage(string message, VirtualHosts host)
        {
            log.Add2Log("I", message);
            if (cloudLayerSetMessage != null && host != null) cloudLayerSetMessage(message, host);
        }

        private void ThrowIfCanceled()
        {
            if (cancelTokenSource != null) cancelTokenSource.Token.ThrowIfCancellationRequested();
        }
    }
}
