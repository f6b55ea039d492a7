using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MAMPCore;
using MAMPCore.Model;
using MAMPCore.Utility;
using Xunit;

namespace MAMP.Tests
{
    /// <summary>
    /// The main app's cloud and remote-host jobs through the core as its CloudOperations and
    /// RemoteOperations call it, in this process: a host with a document root and a database in the
    /// MariaDB of the tests (127.0.0.1:3306, root/root, reached through the stand-in install
    /// folder's mysqldump.exe and mysql.exe), the Dropbox stand-in's folder, and the remote host
    /// stand-in (stubs/RemoteHost: FTP, PHP web server, the same MariaDB).
    /// </summary>
    [Collection("settings database")]
    public sealed class CloudRemoteTests : IDisposable
    {
        readonly StackFixture stack = new StackFixture();
        /// <summary>
        /// Eight hex characters keep the database and host names apart from other runs sharing the
        /// MariaDB.
        /// </summary>
        readonly string suffix = Guid.NewGuid().ToString("N").Substring(0, 8);
        readonly VirtualHosts host;
        readonly string database;
        /// <summary>
        /// The MySQL password root goes to the core through basicconverttoenc, as the cloud key
        /// does in CloudData.
        /// </summary>
        readonly string password = Conversions.basicconverttoenc("root");

        public CloudRemoteTests()
        {
            stack.UseInThisProcess();
            stack.SetVariable("DROPBOX_STANDIN_ROOT", Path.Combine(stack.Root, "dropbox"));
            database = "mamptest_site_" + suffix;
            host = new VirtualHosts { servername = "site" + suffix + ".test", documentroot = Path.Combine(stack.Root, "www", "site"), GUID = Guid.NewGuid().ToString() };
            Directory.CreateDirectory(Path.Combine(host.documentroot, "css"));
            File.WriteAllText(Path.Combine(host.documentroot, "index.php"), "<?php echo 'site';");
            File.WriteAllText(Path.Combine(host.documentroot, "css", "site.css"), "body { color: red; }");
            // The quote in the second row checks that the dump and import keep escaped text: it
            // must come back as it's second.
            MySQL("CREATE DATABASE " + database + "; CREATE TABLE " + database + ".posts (id INT PRIMARY KEY, title VARCHAR(50));"
                + " INSERT INTO " + database + ".posts VALUES (1, 'first'), (2, 'it''s second');");
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task AHostSavedToTheCloudLoadsBackEqualAndIsDeleted(bool encrypted)
        {
            // CloudSettings is static; Dispose resets it, and the settings database collection
            // keeps these tests from running at the same time as the others in it.
            CloudSettings.AccessToken = SignIn();
            var data = new CloudData { IsCloudEncrypted = encrypted, Hosts = { host }, Databases = { database } };
            var cloud = new CloudOperations(null, data, host, null, null, null, null, null, SaveMetaData, null);
            string fileName = encrypted ? cloud.GetCloudFileNameEncrypted(host) : cloud.GetCloudFileNameNormal(host);
            var original = Files(host.documentroot);

            // Save (UploadToCloud): pack, then upload.
            string packed = cloud.PackFolder(host, 3306, password, encrypted, false);
            Assert.True(await cloud.LogAndSave(fileName, packed, host.servername));
            byte[] copy = File.ReadAllBytes(Path.Combine(stack.Root, "dropbox", fileName));
            // The plain copy is a zip (it starts with PK); the encrypted one must not be.
            Assert.Equal(!encrypted, copy[0] == 'P' && copy[1] == 'K');
            // Set through the SaveMetaData callback passed to CloudOperations.
            Assert.NotNull(host.cloudFileRev);

            // Removed, changed and added files and changed rows: after the load all must be as
            // saved, so new.txt has to be gone too.
            File.Delete(Path.Combine(host.documentroot, "css", "site.css"));
            File.WriteAllText(Path.Combine(host.documentroot, "index.php"), "changed");
            File.WriteAllText(Path.Combine(host.documentroot, "new.txt"), "new");
            MySQL("DELETE FROM " + database + ".posts WHERE id = 2; UPDATE " + database + ".posts SET title = 'x';");

            // Load (DownloadFromCloud, DoCloudDownloadAfterChecks).
            cloud = new CloudOperations(null, data, host, null, null, null, null, null, SaveMetaData, null);
            Assert.NotNull(await cloud.DoesFileExists("/" + fileName));
            var client = await cloud.LogInBeforeDownload();
            // Each later step takes the DownloadOperation values the steps before it set, so this
            // order is fixed.
            Assert.True(cloud.PrepareForDownload(host, 3306, password, false, client));
            await cloud.DownloadFileFromCloudAsync(client, host, 3306, password, false, cloud.DownloadOperationHostPackFolder, cloud.DownloadOperationHostFileName);
            Assert.True(cloud.ExtractAfterDownload(host, 3306, password, false, client, cloud.DownloadOperationMetadata));
            cloud.ImportDataAfterExtracting(host, cloud.DownloadOperationMetadata);

            Assert.Equal(original, Files(host.documentroot));
            Assert.Equal("1\tfirst\n2\tit's second", MySQL("SELECT id, title FROM " + database + ".posts ORDER BY id"));

            // Delete (DeleteHostFileFromCloud).
            Assert.True(await cloud.DeleteFileFromCloud("/" + fileName));
            Assert.Null(await cloud.DoesFileExists("/" + fileName));
        }

        [Fact]
        public void TheCloudCopyDoesNotOpenWithAnotherKeyOrChanged()
        {
            string plain = Path.Combine(stack.Root, "plain.bin"), sealedFile = Path.Combine(stack.Root, "sealed.bin"), back = Path.Combine(stack.Root, "back.bin");
            // 200000 bytes, none of them derived from the key, so a wrong result cannot pass by
            // chance.
            File.WriteAllBytes(plain, Enumerable.Range(0, 200000).Select(i => (byte)(i * 7)).ToArray());
            Assert.True(Conversions.basicconverttoencfile(plain, sealedFile, "the key"));

            Assert.False(Conversions.basicconverttodecfile(sealedFile, back, "another key"));
            byte[] changed = File.ReadAllBytes(sealedFile);
            // A single flipped bit at byte 100 must make the decryption fail rather than yield
            // altered content.
            changed[100] ^= 1;
            File.WriteAllBytes(sealedFile + "2", changed);
            Assert.False(Conversions.basicconverttodecfile(sealedFile + "2", back, "the key"));
        }

        [Fact]
        public void APublishCopiesTheHostToTheRemoteHostAndAnImportBringsItBack()
        {
            string remote = Path.Combine(stack.Root, "remote");
            string remoteDatabase = "mamptest_remote_" + suffix;
            MySQL("CREATE DATABASE " + remoteDatabase);
            // One port for FTP, one for the remote web server.
            int[] ports = StackFixture.FreePorts(2);
            using (var server = RemoteHost(remote, ports[0], ports[1]))
            {
                host.remoteServer = "127.0.0.1";
                host.remotePort = ports[0];
                host.protocolType = 0;
                host.remoteUsername = "mamp";
                host.remotePassword = "secret";
                host.publicUrl = "http://127.0.0.1:" + ports[1] + "/";
                host.remoteMySQLDBhost = "127.0.0.1";
                host.remoteMySQLDBname = remoteDatabase;
                host.remoteMySqlUsername = "root";
                host.remoteMySqlPassword = "root";
                var original = Files(host.documentroot);

                // Detection of the remote document root (DetectRemoteHostPublicFolder), then publish.
                Assert.Null(Run(3));
                Assert.Equal("/public_html", host.remotePath);
                Assert.Null(Run(0));
                Assert.Equal(original, Files(Path.Combine(remote, "public_html")));
                Assert.Equal("1\tfirst\n2\tit's second", MySQL("SELECT id, title FROM " + remoteDatabase + ".posts ORDER BY id"));

                // With the local root and table gone, the import (operation 1) has to rebuild both
                // from the remote host.
                Directory.Delete(host.documentroot, true);
                MySQL("DROP TABLE " + database + ".posts");
                Assert.Null(Run(1));
                Assert.Equal(original, Files(host.documentroot));
                Assert.Equal("1\tfirst\n2\tit's second", MySQL("SELECT id, title FROM " + database + ".posts ORDER BY id"));
                // No helper script the operations placed may remain anywhere under the remote
                // folder.
                Assert.Empty(Directory.GetFiles(remote, RemoteHostOperations.RemoteScriptPrefix + "*", SearchOption.AllDirectories));

                // Wrong remote MySQL settings fail the check with the database's answer.
                host.remoteMySqlPassword = "wrong";
                Assert.Contains("MySQL: Access denied", Run(2).MessageDetail);
            }
            MySQL("DROP DATABASE " + remoteDatabase);
        }

        [Fact]
        public async Task AHostRenamedOnTheCloudIsStillFoundByItsIdInTheChangeCheck()
        {
            // The login as Login leaves it for later runs: the sign-in's token, kept protected in the token file.
            File.WriteAllText(stack.File(Constants.servicestokendropbox), UtilityHelper.EncryptString(SignIn()));
            var data = new CloudData { Hosts = { host } };
            var changes = new List<HostCloudChange>();
            var cloud = new CloudOperations(null, data, host, null, null, null, null, null, SaveMetaData, null);
            Assert.True(await cloud.LogAndSave(cloud.GetCloudFileNameNormal(host), cloud.PackFolder(host, 3306, password, false, false), host.servername));

            // Renamed on the cloud (ChangeFileOnCloud), then the change check of the app's start (CheckChangesOnce).
            bool renamed = false;
            // Counts only when the handler reports success for this host's GUID.
            cloud.handlerAfterCloudNameChange = (guid, ok) => renamed = ok && guid == host.GUID;
            await cloud.ChangeFileOnCloud("renamed" + suffix + ".test", host.servername, host.GUID);
            Assert.True(renamed);
            string nameOnCloud = null;
            // No current host here; CheckChangesOnce reports its changes through changes.AddRange.
            cloud = new CloudOperations(null, data, null, null, null, null, null, null, null, changes.AddRange) { hanlderUpdateVirtualHostProperty = (h, name) => nameOnCloud = name };
            await cloud.CheckChangesOnce();

            HostCloudChange change = Assert.Single(changes);
            // The same host object is found although its servername still holds the old name, so
            // the match is by GUID.
            Assert.Same(host, change.host);
            Assert.True(change.rename);
            // The new name plus .zip: renamedXXXXXXXX.test becomes renamedXXXXXXXX.test.zip.
            Assert.Equal("renamed" + suffix + ".test.zip", nameOnCloud);
        }

        /// <summary>Runs a remote operation as the control panel does; null when it succeeded, else its result.</summary>
        RemoteResult Run(int operation)
        {
            RemoteResult failure = null;
            var remote = new RemoteHostOperations(null, host, 3306, password, new List<string> { database }, null,
                (ok, result) => failure = ok ? null : result, null, new CancellationTokenSource(), null, null, null, false,
                (h, path) => h.remotePath = path);
            // failure is read as soon as this returns, so the operation must have finished and
            // called back by then.
            remote.DownloadCurrentVersionRemoteScripts(operation);
            return failure;
        }

        /// <summary>The access token of the cloud stand-in's answer to Login's sign-in.</summary>
        static string SignIn() => Dropbox.Api.DropboxOAuth2Helper.ParseTokenFragment(Dropbox.Api.DropboxOAuth2Helper.GetAuthorizeUri(
            Dropbox.Api.OAuthResponseType.Token, "app", new Uri("http://localhost/authorize"), "state")).AccessToken;

        /// <summary>What the control panel's SaveMetaData keeps of the cloud copy.</summary>
        static void SaveMetaData(VirtualHosts host, Dropbox.Api.Files.Metadata result, int typeOfOperation)
        {
            host.cloudFileRev = result.AsFile.Rev;
            host.cloudFileId = result.AsFile.Id;
        }

        /// <summary>The folder's files (relative path and content), sorted.</summary>
        static List<string> Files(string folder) =>
            Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                .Select(f => f.Substring(folder.Length) + "=" + File.ReadAllText(f)).OrderBy(f => f).ToList();

        static string MySQL(string sql)
        {
            // -N drops column names and -B gives tab-separated rows, so two rows read
            // "1\tfirst\n2\tit's second".
            var psi = new ProcessStartInfo("mysql", "-uroot -proot -h127.0.0.1 -P3306 -N -B -e \"" + sql.Replace("\"", "\\\"") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (var p = Process.Start(psi))
            {
                // Trimmed, so the trailing newline is not part of the compared text.
                string output = p.StandardOutput.ReadToEnd().Trim();
                string error = p.StandardError.ReadToEnd();
                p.WaitForExit();
                // A failing statement fails the test with mysql's error output as the message.
                Assert.True(p.ExitCode == 0, error);
                return output;
            }
        }

        /// <summary>Starts the remote host stand-in and waits for its two ports; disposing ends it.</summary>
        static IDisposable RemoteHost(string folder, int ftpPort, int httpPort)
        {
            string script = Path.Combine(StackFixture.RepoRoot(), "stubs", "RemoteHost", "remotehost.sh");
            var p = Process.Start(new ProcessStartInfo("sh", script + " " + folder + " " + ftpPort + " " + httpPort + " mamp secret") { UseShellExecute = false });
            foreach (int port in new[] { ftpPort, httpPort })
            {
                // Waits up to 100 × 100 ms = 10 s for each port and goes on even if it never
                // opens.
                for (int i = 0; i < 100 && !NetworkHelper.CheckIfLocalPortIsOpen(port); i++) Thread.Sleep(100);
            }
            return new Stopper(p);
        }

        sealed class Stopper : IDisposable
        {
            readonly Process process;

            public Stopper(Process process) { this.process = process; }

            public void Dispose()
            {
                // SIGTERM lets the script handle the stop, where Process.Kill on Unix sends
                // SIGKILL.
                using (var kill = Process.Start(new ProcessStartInfo("kill", "-TERM " + process.Id) { UseShellExecute = false })) kill.WaitForExit();
                // Waits at most 5 s and does not kill the process after that.
                process.WaitForExit(5000);
            }
        }

        /// <summary>The app's settings as the cloud reads them.</summary>
        sealed class CloudData : ICloudData
        {
            public bool IsCloudActive => true;
            public bool IsUploading => false;
            public bool IsCloudEncrypted { get; set; }
            public string CloudEncryptionKey => Conversions.basicconverttoenc("the user's key");
            public List<VirtualHosts> Hosts { get; } = new List<VirtualHosts>();
            public IEnumerable<VirtualHosts> HostsCollection => Hosts;
            public List<string> Databases { get; } = new List<string>();
            /// <summary>
            /// The host is ignored: every host gets the same database list.
            /// </summary>
            public List<string> GetHostDatabaseNames(VirtualHosts host) => Databases;
        }

        public void Dispose()
        {
            CloudSettings.Reset();
            // Errors are swallowed, including the Assert in MySQL, so the stack is still disposed.
            try { MySQL("DROP DATABASE IF EXISTS " + database); } catch (Exception) { }
            stack.Dispose();
        }
    }
}
