using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;

using FluentFTP;
using Logger;
using MAMPCore.Model;
using Newtonsoft.Json;
using Renci.SshNet;

namespace MAMPCore.Utility
{
    /// <summary>
    /// A host's copy on its remote server, reached through the host's remote settings: its files in
    /// the folder remotePath of the server's FTP (protocolType 0), FTP with implicit SSL (1), FTP
    /// with TLS/SSL (2) or SFTP (3) account, served at publicUrl; its database through the remote
    /// script (mampremote.php), placed beside the files for one operation and called at publicUrl,
    /// which reaches the remote MySQL database with the host's remote MySQL settings. The
    /// operations: publish (0) copies the files and the host's first database there, import (1)
    /// brings them back, check (2) tries the login, the script and the database, detection (3)
    /// finds the folder that publicUrl serves and makes it remotePath.
    /// </summary>
    public class RemoteHostOperations
    {
        /// <summary>
        /// The name of the remote script, of the SQL file it imports and of the detection's marker
        /// files start with this, followed by a random part.
        /// </summary>
        public const string RemoteScriptPrefix = "mampremote-";

        protected LoggerToFile log;

        protected VirtualHosts host;

        private readonly int mysqlport;

        private readonly string mysqlpassword;

        private readonly List<string> databases;

        private readonly Func<string, bool> executedDatabaseMapping;

        private readonly Action<bool, RemoteResult> postOperations;

        private readonly Func<string, bool> messageDetail;

        private readonly CancellationTokenSource cancelTokenSource;

        private readonly Func<string, bool> openDocument;

        private readonly Action<int, int, int, bool, bool> initProgress;

        private readonly Action<int, string, bool> progressChange;

        private readonly bool preserveTempFolders;

        private readonly Action<VirtualHosts, string> updatePublicUrl;

        /// <summary>
        /// One random name per instance; the temp folder, script, SQL file and marker share it, so
        /// separate operations never meet, and DownloadFolder skips them by the prefix.
        /// </summary>
        private readonly string randomName = RemoteScriptPrefix + Guid.NewGuid().ToString("N");

        private string tempFolder;

        /// <summary>
        /// mysqlpassword is the local root password in its stored form; databases are the names
        /// of the host's local databases. The handlers may be null.
        /// </summary>
        public RemoteHostOperations(LoggerToFile log, VirtualHosts host, int mysqlport, string mysqlpassword, List<string> databases,
            Func<string, bool> executedDatabaseMapping, Action<bool, RemoteResult> postOperations, Func<string, bool> messageDetail,
            CancellationTokenSource cancelTokenSource, Func<string, bool> openDocument, Action<int, int, int, bool, bool> initProgress,
            Action<int, string, bool> progressChange, bool preserveTempFolders, Action<VirtualHosts, string> updatePublicUrl)
        {
            this.log = log ?? new LoggerToFile();
            this.host = host;
            this.mysqlport = mysqlport;
            this.mysqlpassword = mysqlpassword;
            this.databases = databases ?? new List<string>();
            this.executedDatabaseMapping = executedDatabaseMapping;
            this.postOperations = postOperations;
            this.messageDetail = messageDetail;
            this.cancelTokenSource = cancelTokenSource;
            this.openDocument = openDocument;
            this.initProgress = initProgress;
            this.progressChange = progressChange;
            this.preserveTempFolders = preserveTempFolders;
            this.updatePublicUrl = updatePublicUrl;
        }

        /// <summary>
        /// Writes the current version of the remote script (this program's) into a temporary
        /// folder, then runs the operation (0 publish, 1 import, 2 check, 3 detection of the
        /// document root). postOperations hears the outcome; the temporary folder and the files
        /// placed on the server are removed unless preserveTempFolders is set.
        /// </summary>
        public void DownloadCurrentVersionRemoteScripts(int operation)
        {
            var result = new RemoteResult { typeRemote = operation };
            bool success = false;
            // For example ...\remote\mampremote-<32 hex digits>\ under the user's MAMP folder.
            tempFolder = Settings.Settings.GetCurrentUserMAMPFolder() + @"remote\" + randomName + @"\";
            try
            {
                Detail("Preparing remote scripts...");
                FileManager.CheckAndCreateDirectory(tempFolder);
                string script = ResourceManager.GetResourceText("MAMPCore.Resources.Remote.mampremote.php");
                string config = JsonConvert.SerializeObject(new Dictionary<string, string>
                {
                    { "host", host.remoteMySQLDBhost },
                    { "user", host.remoteMySqlUsername },
                    { "password", host.remoteMySqlPassword },
                    { "database", host.remoteMySQLDBname },
                });
                // The remote MySQL settings go into the script as base64-encoded JSON in place of
                // %%CONFIG%%.
                FileManager.SaveTextToFile(tempFolder + randomName + ".php", script.Replace("%%CONFIG%%", Conversions.EncodeBase64(config)));
                log.Add2Log("I", "Remote operation " + operation + " for " + host.servername + " on " + host.remoteServer);
                // The connection is opened before any operation and disposed whether the operation
                // returns or throws.
                using (IRemoteFiles files = OpenRemoteFiles())
                {
                    if (operation == 0)
                    {
                        Publish(files);
                    }
                    else if (operation == 1)
                    {
                        Import(files);
                    }
                    else if (operation == 2)
                    {
                        Check(files);
                    }
                    else if (operation == 3)
                    {
                        DetectDocumentRoot(files);
                    }
                    else
                    {
                        // An unknown number fails like any other error, after the connection was
                        // made.
                        throw new ArgumentException("Unknown remote operation " + operation);
                    }
                }
                // Reached only when the operation threw nothing.
                success = true;
                Progress(100, "Finished.", false);
            }
            catch (OperationCanceledException)
            {
                // A cancel is reported without MessageDetail and is not logged as an error.
                result.Message = "The remote operation was canceled.";
                log.Add2Log("I", result.Message);
            }
            catch (Exception ex)
            {
                result.Message = "The remote operation failed.";
                result.MessageDetail = ex.Message;
                log.Add2Log("E", "Remote operation failed: " + FileManager.GetAllMessagesFromExceptionAndInnerException(ex));
            }
            finally
            {
                // Only the local folder; files placed on the server are removed by the operations
                // themselves.
                if (!preserveTempFolders)
                {
                    FileManager.DeleteDirectory(tempFolder);
                }
            }
            // Called once per call after cleanup, on success, failure and cancel alike.
            if (postOperations != null)
            {
                postOperations(success, result);
            }
        }

        /// <summary>
        /// The files of the document root to remotePath, the host's first database into the
        /// remote database; then the public address is opened.
        /// </summary>
        private void Publish(IRemoteFiles files)
        {
            string sqlFile = null;
            // Only the first database is exported; the host's other databases are not published.
            if (databases.Count > 0)
            {
                Detail("Exporting local database " + databases[0] + "...");
                string dump = ProcessStartHelper.DoShellExecuteCommandWithResultNonThread(Settings.Settings.GetBaseMampPath(),
                    Constants.mysqlfolder + "bin\\mysqldump.exe",
                    string.Format("-uroot -p{0} -P{1} {2}", Conversions.basicconverttodec(mysqlpassword), mysqlport, databases[0]));
                // An empty mysqldump output counts as a failed export.
                if (string.IsNullOrEmpty(dump))
                {
                    throw new Exception("Could not export the local database " + databases[0] + ".");
                }
                sqlFile = tempFolder + randomName + ".sql";
                FileManager.SaveTextToFile(sqlFile, dump);
            }
            // Only files are listed, so empty local folders are not created remotely.
            List<string> local = Directory.GetFiles(FileManager.LocalPath(host.documentroot), "*", SearchOption.AllDirectories).ToList();
            Init(local.Count + 2);
            int count = 0;
            foreach (string file in local)
            {
                ThrowIfCanceled();
                // "C:\site\css\a.css" under root "C:\site\" gives "css\a.css"; TrimEnd makes the
                // cut the same whether or not the root ends in a separator.
                string relative = file.Substring(FileManager.LocalPath(host.documentroot).TrimEnd(Path.DirectorySeparatorChar).Length + 1);
                files.UploadFile(file, RemotePath(relative.Replace(Path.DirectorySeparatorChar, '/')));
                Progress(++count, "Uploaded " + relative, true);
            }
            if (sqlFile != null)
            {
                ThrowIfCanceled();
                Detail("Importing database into " + host.remoteMySQLDBname + "...");
                // The SQL file goes beside the script under remotePath, and is deleted even when
                // the import fails.
                files.UploadFile(FileManager.LocalPath(sqlFile), RemotePath(randomName + ".sql"));
                try
                {
                    CallScript(files, "import");
                }
                finally
                {
                    files.DeleteFile(RemotePath(randomName + ".sql"));
                }
            }
            Progress(++count, "Published.", true);
            if (openDocument != null)
            {
                openDocument(host.publicUrl);
            }
        }

        /// <summary>
        /// The remote database into the host's first local database (a new one named as the
        /// remote database, mapped to the host, when it has none), the files of remotePath into
        /// the document root.
        /// </summary>
        private void Import(IRemoteFiles files)
        {
            Init(3);
            Detail("Exporting remote database " + host.remoteMySQLDBname + "...");
            // The dump arrives as the script's answer text, before anything local is changed.
            string dump = CallScript(files, "export");
            Progress(1, "Remote database exported.", true);
            ThrowIfCanceled();
            Detail("Downloading files...");
            // Local files with the same name are overwritten; local files missing on the server
            // stay.
            DownloadFolder(files, RemotePath(string.Empty), FileManager.LocalPath(host.documentroot));
            Progress(2, "Files downloaded.", true);
            ThrowIfCanceled();
            // Without a local database, the remote database's name is used, and the new database
            // is mapped to the host afterwards.
            string database = databases.Count > 0 ? databases[0] : host.remoteMySQLDBname;
            Detail("Importing into local database " + database + "...");
            string sqlFile = tempFolder + randomName + ".sql";
            // Backticks are doubled to quote the name as a MySQL identifier, e.g. a`b becomes
            // `a``b`.
            string quoted = "`" + database.Replace("`", "``") + "`";
            // CREATE IF NOT EXISTS and USE come before the dump, so it lands in this database even
            // when none exists yet.
            FileManager.SaveTextToFile(sqlFile, "CREATE DATABASE IF NOT EXISTS " + quoted + ";\nUSE " + quoted + ";\n" + dump);
            new MySQLDBOperations(mysqlport, Conversions.basicconverttodec(mysqlpassword)).ImportMySQLDumpDatabases(FileManager.LocalPath(sqlFile));
            if (databases.Count == 0 && executedDatabaseMapping != null)
            {
                executedDatabaseMapping(database);
            }
            Progress(3, "Imported.", true);
        }

        /// <summary>
        /// The login, remotePath, the script at publicUrl and the remote database.
        /// </summary>
        private void Check(IRemoteFiles files)
        {
            Init(2);
            // A missing remotePath stops the check before the script is placed.
            if (!files.DirectoryExists(RemotePath(string.Empty)))
            {
                throw new Exception("The remote path " + RemotePath(string.Empty) + " does not exist on " + host.remoteServer + ".");
            }
            Progress(1, "Login and remote path are valid.", true);
            CallScript(files, "check");
            Progress(2, "The remote database can be reached.", true);
        }

        /// <summary>
        /// Places a marker file in the account's root and in each folder up to two levels below it
        /// until publicUrl serves it; that folder becomes the host's remotePath.
        /// </summary>
        private void DetectDocumentRoot(IRemoteFiles files)
        {
            // Order: the root, then each first-level folder followed by its own subfolders, e.g.
            // /, /www, /www/html, /public_html.
            var candidates = new List<string> { "/" };
            foreach (string first in ListDirectories(files, "/"))
            {
                candidates.Add(first);
                candidates.AddRange(ListDirectories(files, first));
            }
            Init(candidates.Count);
            // Random content, so a page served for any name cannot match by chance.
            string content = Guid.NewGuid().ToString("N");
            string marker = tempFolder + randomName + ".txt";
            FileManager.SaveTextToFile(marker, content);
            int count = 0;
            foreach (string folder in candidates)
            {
                ThrowIfCanceled();
                Progress(++count, "Trying " + folder, true);
                string remote = folder.TrimEnd('/') + "/" + randomName + ".txt";
                files.UploadFile(FileManager.LocalPath(marker), remote);
                try
                {
                    // A failing answer throws, which only moves on to the next folder.
                    if (Request(randomName + ".txt") == content)
                    {
                        log.Add2Log("I", "Remote document root of " + host.publicUrl + " is " + folder);
                        if (updatePublicUrl != null)
                        {
                            // The handler receives the matching folder, e.g. /www/html, which
                            // becomes the host's remotePath.
                            updatePublicUrl(host, folder);
                        }
                        return;
                    }
                }
                catch (Exception ex)
                {
                    log.Add2Log("I", "Not served from " + folder + ": " + ex.Message);
                }
                finally
                {
                    // Each marker is removed before the next folder is tried, also on a match.
                    files.DeleteFile(remote);
                }
            }
            // Reached only when no candidate served the marker.
            throw new Exception("No folder on " + host.remoteServer + " is served at " + host.publicUrl + ".");
        }

        /// <summary>
        /// Places the remote script, calls the action and removes the script; the answer's text.
        /// </summary>
        private string CallScript(IRemoteFiles files, string action)
        {
            // The script is placed for each call and removed after it, so it is on the server only
            // while called, unless preserveTempFolders is set.
            string remote = RemotePath(randomName + ".php");
            files.UploadFile(FileManager.LocalPath(tempFolder + randomName + ".php"), remote);
            try
            {
                // The action goes as a query parameter, e.g. mampremote-<hex>.php?action=export.
                return Request(randomName + ".php?action=" + action);
            }
            finally
            {
                if (!preserveTempFolders)
                {
                    files.DeleteFile(remote);
                }
            }
        }

        /// <summary>
        /// The text publicUrl serves under the name; a failure answer is thrown with its message.
        /// </summary>
        private string Request(string name)
        {
            // A new client for each request with a 20-minute timeout; .Result blocks the calling
            // thread until the answer has been read.
            using (var client = new HttpClient { Timeout = TimeSpan.FromMinutes(20) })
            {
                HttpResponseMessage response = client.GetAsync(host.publicUrl.TrimEnd('/') + "/" + name).Result;
                string text = response.Content.ReadAsStringAsync().Result;
                if (!response.IsSuccessStatusCode)
                {
                    string error = text;
                    try
                    {
                        // A JSON body with an "error" key supplies the message; any other body is
                        // kept as raw text.
                        error = JsonConvert.DeserializeObject<Dictionary<string, object>>(text)["error"].ToString();
                    }
                    catch (Exception)
                    {
                    }
                    throw new Exception("The remote host answered " + (int)response.StatusCode + ": " + error);
                }
                return text;
            }
        }

        private void DownloadFolder(IRemoteFiles files, string remoteFolder, string localFolder)
        {
            Directory.CreateDirectory(localFolder);
            foreach (RemoteEntry entry in files.List(remoteFolder))
            {
                ThrowIfCanceled();
                // Skips the script, SQL and marker files of this or any other operation, as they
                // share the prefix.
                if (entry.Name.StartsWith(RemoteScriptPrefix))
                {
                    continue;
                }
                string local = Path.Combine(localFolder, entry.Name);
                if (entry.IsDirectory)
                {
                    // Recurses into each subfolder, creating its local folder first.
                    DownloadFolder(files, entry.FullName, local);
                }
                else
                {
                    files.DownloadFile(entry.FullName, local);
                    Detail("Downloaded " + entry.FullName);
                }
            }
        }

        /// <summary>
        /// A path under the host's remotePath ("/" when it has none).
        /// </summary>
        private string RemotePath(string relative)
        {
            // remotePath "\www\html\" gives "/www/html/", so "a/b.css" becomes
            // "/www/html/a/b.css"; an empty remotePath gives "/".
            string root = string.IsNullOrEmpty(host.remotePath) ? "/" : "/" + host.remotePath.Replace('\\', '/').Trim('/') + "/";
            // Collapses a doubled slash, e.g. "/" + "/x" gives "/x".
            return (root + relative).Replace("//", "/");
        }

        private IRemoteFiles OpenRemoteFiles()
        {
            Detail("Connecting to " + host.remoteServer + "...");
            // protocolType 3 is SFTP; otherwise FTP, with 1 implicit SSL, 2 explicit TLS/SSL and
            // any other value unencrypted.
            IRemoteFiles files = host.protocolType == 3
                ? (IRemoteFiles)new SftpFiles(host.remoteServer, host.remotePort, host.remoteUsername, host.remotePassword)
                : new FtpFiles(host.remoteServer, host.remotePort, host.remoteUsername, host.remotePassword,
                    host.protocolType == 1 ? FtpEncryptionMode.Implicit : host.protocolType == 2 ? FtpEncryptionMode.Explicit : FtpEncryptionMode.None);
            return files;
        }

        private void Init(int max)
        {
            if (initProgress != null)
            {
                initProgress(0, max, 0, true, true);
            }
        }

        private void Progress(int current, string message, bool show)
        {
            log.Add2Log("I", message);
            if (progressChange != null)
            {
                progressChange(current, message, show);
            }
        }

        private void Detail(string message)
        {
            log.Add2Log("I", message);
            if (messageDetail != null)
            {
                messageDetail(message);
            }
        }

        private void ThrowIfCanceled()
        {
            if (cancelTokenSource != null)
            {
                // Checked only between files and steps; a transfer already running is not
                // interrupted.
                cancelTokenSource.Token.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// An entry of a remote folder.
        /// </summary>
        private class RemoteEntry
        {
            public string Name;

            public string FullName;

            public bool IsDirectory;
        }

        /// <summary>
        /// The remote account's files, over FTP or SFTP; paths are absolute in the account.
        /// </summary>
        private interface IRemoteFiles : IDisposable
        {
            List<RemoteEntry> List(string folder);

            bool DirectoryExists(string folder);

            void UploadFile(string localFile, string remoteFile);

            void DownloadFile(string remoteFile, string localFile);

            void DeleteFile(string remoteFile);
        }

        private static IEnumerable<string> ListDirectories(IRemoteFiles files, string folder)
        {
            return files.List(folder).Where(x => x.IsDirectory).Select(x => x.FullName);
        }

        private sealed class FtpFiles : IRemoteFiles
        {
            private readonly FtpClient client;

            public FtpFiles(string server, int port, string user, string password, FtpEncryptionMode mode)
            {
                client = new FtpClient(server, user, password, port);
                client.Config.EncryptionMode = mode;
                client.Connect();
            }

            public List<RemoteEntry> List(string folder)
            {
                return client.GetListing(folder)
                    .Where(x => x.Type == FtpObjectType.File || x.Type == FtpObjectType.Directory)
                    .Select(x => new RemoteEntry { Name = x.Name, FullName = x.FullName, IsDirectory = x.Type == FtpObjectType.Directory })
                    .ToList();
            }

            public bool DirectoryExists(string folder)
            {
                // The root always counts as existing, without asking the server.
                return folder == "/" || client.DirectoryExists(folder);
            }

            public void UploadFile(string localFile, string remoteFile)
            {
                // Overwrite replaces an existing file; true creates missing remote folders.
                if (client.UploadFile(localFile, remoteFile, FtpRemoteExists.Overwrite, true) == FtpStatus.Failed)
                {
                    throw new Exception("Could not upload " + remoteFile);
                }
            }

            public void DownloadFile(string remoteFile, string localFile)
            {
                // An existing local file is overwritten.
                if (client.DownloadFile(localFile, remoteFile, FtpLocalExists.Overwrite) == FtpStatus.Failed)
                {
                    throw new Exception("Could not download " + remoteFile);
                }
            }

            public void DeleteFile(string remoteFile)
            {
                client.DeleteFile(remoteFile);
            }

            public void Dispose()
            {
                client.Dispose();
            }
        }

        private sealed class SftpFiles : IRemoteFiles
        {
            private readonly SftpClient client;

            public SftpFiles(string server, int port, string user, string password)
            {
                client = new SftpClient(server, port, user, password);
                client.Connect();
            }

            public List<RemoteEntry> List(string folder)
            {
                return client.ListDirectory(folder)
                    .Where(x => x.Name != "." && x.Name != ".." && (x.IsRegularFile || x.IsDirectory))
                    .Select(x => new RemoteEntry { Name = x.Name, FullName = x.FullName, IsDirectory = x.IsDirectory })
                    .ToList();
            }

            public bool DirectoryExists(string folder)
            {
                return client.Exists(folder);
            }

            public void UploadFile(string localFile, string remoteFile)
            {
                // Each missing folder of the path is created in turn; "/www/css/a.css" checks
                // /www, then /www/css. remoteFile must contain '/', which RemotePath always gives.
                string folder = remoteFile.Substring(0, remoteFile.LastIndexOf('/'));
                string path = string.Empty;
                foreach (string part in folder.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    path += "/" + part;
                    if (!client.Exists(path))
                    {
                        client.CreateDirectory(path);
                    }
                }
                using (var stream = File.OpenRead(localFile))
                {
                    // true overwrites an existing remote file.
                    client.UploadFile(stream, remoteFile, true);
                }
            }

            public void DownloadFile(string remoteFile, string localFile)
            {
                // File.Create empties an existing local file before the download writes into it.
                using (var stream = File.Create(localFile))
                {
                    client.DownloadFile(remoteFile, stream);
                }
            }

            public void DeleteFile(string remoteFile)
            {
                client.DeleteFile(remoteFile);
            }

            public void Dispose()
            {
                client.Dispose();
            }
        }
    }
}
