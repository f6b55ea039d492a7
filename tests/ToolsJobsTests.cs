using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using MAMPCore;
using MAMPCore.Model;
using MAMPCore.Utility;
using Newtonsoft.Json;
using Xunit;
using Settings = MAMPCore.Settings.Settings;

namespace MAMP.Tests
{
    /// <summary>
    /// The main app's tool jobs through the core as its windows call it (the windows are WPF, which
    /// Mono does not load): backup and restore, the MySQL check and the root password on the
    /// MariaDB of the tests, a PHP version and the latest version from the update server's stand-in
    /// (stubs/UpdateServer), and the templates' export and import. In a copy of the stand-in
    /// install folder, with the registry pointing at it and the user's folder in a temporary one.
    /// </summary>
    public sealed class ToolsJobsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own copy of the
        /// install folder.
        /// </summary>
        readonly StackFixture stack = new StackFixture();
        Process updateServer;

        public ToolsJobsTests()
        {
            // Points this process's registry and user folder at the stack's copy.
            stack.UseInThisProcess();
        }

        [Fact]
        public void ABackupThenARestoreBringsBackTheDatabasesTheHostsAndTheirSettings()
        {
            string db = stack.Root + "/db/mysql/";
            Directory.CreateDirectory(db + "shop");
            File.WriteAllText(db + "shop/items.ibd", "rows");
            var hosts = new ObservableCollection<VirtualHosts>();
            foreach (string name in new[] { "one.test", "two.test" })
            {
                // Ids start at 2 because localhost has id 1. The test checks that they survive the
                // JSON round trip.
                var host = new VirtualHosts { id = hosts.Count + 2, servername = name, documentroot = stack.Root + "/www/" + name, phpversion = "8.1.0" };
                host.VirtualHostServerAliases.Add(new VirtualHostServerAlias { serveralias = "www." + name });
                Directory.CreateDirectory(host.documentroot);
                File.WriteAllText(host.documentroot + "/index.php", name);
                hosts.Add(host);
            }
            string folder = stack.Root + "/backup";

            // BackupWindow: the chosen folder's Contents; BackupRestoreWindow.FinishedStoppingServices.
            string backupDirectory = FileManager.ClearExcessBackSlashes(folder + "\\" + Constants.resourcescontents + "\\");
            string mysqlBackup = FileManager.LocalPath(backupDirectory + Constants.resourcesmysqlpath);
            Directory.CreateDirectory(mysqlBackup);
            // One archive holds the whole MySQL data folder.
            ZipBasicManager.CompressDirectory(db, mysqlBackup + Constants.resourcesArchiveFileName, null);
            string vhBackup = FileManager.LocalPath(backupDirectory + Constants.resourcesvhpath);
            foreach (VirtualHosts item in hosts)
            {
                Directory.CreateDirectory(vhBackup + item.servername);
                ZipBasicManager.CompressDirectory(item.documentroot, FileManager.ClearExcessBackSlashes(vhBackup + item.servername + "\\" + Constants.resourcesArchiveFileName), null);
            }
            // The hosts' settings, their aliases included, are saved as JSON next to the per-host
            // archives.
            FileManager.SaveTextToFile(vhBackup + Constants.resourcesVHSettingsFile, JsonConvert.SerializeObject(hosts, Formatting.Indented));

            // The originals are removed so the checks below can only pass from the backup.
            Directory.Delete(db, true);
            Directory.Delete(stack.Root + "/www", true);
            hosts.Clear();

            // RestoreWindow accepts the folder; BackupRestoreWindow.FinishedStoppingServicesForRestore.
            Assert.True(Directory.Exists(FileManager.LocalPath(FileManager.ClearExcessBackSlashes(folder + "\\" + Constants.resourcescontents + Constants.resourcesvhpath))));
            string backuppath = FileManager.ClearExcessBackSlashes(folder + "\\" + Constants.resourcescontents + Constants.resourcesmysqlpath + Constants.resourcesArchiveFileName);
            string filespath = FileManager.ClearExcessBackSlashes(folder + "\\" + Constants.resourcescontents + Constants.resourcesvhpath);
            ZipBasicManager.DecompressToDirectory(backuppath, db, null);
            // Each host is restored into the document root stored in its JSON, which is an
            // absolute path here.
            foreach (var host in JsonConvert.DeserializeObject<ICollection<VirtualHosts>>(FileManager.LoadTextFromFile(filespath + Constants.resourcesVHSettingsFile)))
            {
                ZipBasicManager.DecompressToDirectory(FileManager.ClearExcessBackSlashes(filespath + "\\" + host.servername + "\\" + Constants.resourcesArchiveFileName), host.documentroot, null);
                hosts.Add(host);
            }

            Assert.Equal("rows", File.ReadAllText(db + "shop/items.ibd"));
            Assert.Equal(new[] { "one.test", "two.test" }, hosts.Select(h => h.servername));
            Assert.All(hosts, h => Assert.Equal(h.servername, File.ReadAllText(h.documentroot + "/index.php")));
            Assert.Equal(new[] { "www.one.test", "www.two.test" }, hosts.Select(h => h.VirtualHostServerAliases.Single().serveralias));
            Assert.Equal(new long[] { 2, 3 }, hosts.Select(h => (long)h.id));
        }

        /// <summary>
        /// BackupRestoreWindow's archive of localhost, whose root is stored relative (htdocs\): the
        /// backup packs the install folder's htdocs, and the restore unpacks into it.
        /// </summary>
        [Fact]
        public void ABackupAndRestoreTakeARelativeHostRootUnderTheInstallFolder()
        {
            string page = File.ReadAllText(stack.File("htdocs/index.html"));
            // The relative root resolves against the install folder, for the backup and for the
            // restore alike.
            ZipBasicManager.CompressDirectory("htdocs\\", stack.Root + "/localhost.zip", null);
            File.Delete(stack.File("htdocs/index.html"));
            ZipBasicManager.DecompressToDirectory(stack.Root + "/localhost.zip", "htdocs\\", null);
            Assert.Equal(page, File.ReadAllText(stack.File("htdocs/index.html")));
        }

        [Fact]
        public void TheMySQLCheckRunsTheInstallsMysqlcheckOnTheServer()
        {
            // MySQLCheckCommandWindow.DoCommand_Click with the check chosen, on the tests' MariaDB.
            var lines = new List<string>();
            var done = new ManualResetEventSlim();
            Exception failure = null;
            // The exe path is relative to the base path. The command gets the user root and port
            // 3306.
            ProcessStartHelper.DoShellExecuteCommandErrorResultEventOutput(Settings.GetBaseMampPath(), "bin\\mysql\\bin\\mysqlcheck.exe",
                " " + string.Format(Constants.mysqlCmdCheckMysqlCommand, "root", "3306"),
                s => done.Set(), e => { failure = e; done.Set(); }, (sender, e) => { lock (lines) lines.Add(e.message); });

            Assert.True(done.Wait(TimeSpan.FromSeconds(60)));
            Assert.Null(failure);
            Assert.Contains(lines, l => Regex.IsMatch(l, @"^mysql\.\w+\s+OK$"));
        }

        [Fact]
        public void ThePasswordChangeReachesTheServerFromTheStoredPasswordToTheNewOne()
        {
            try
            {
                // UpdateMySQLPassword: the password the window stored in the settings, then the one
                // cached at the start.
                Assert.True(ConfiguratorFour.ChangeMySQLPasswordOnServer("t0ols-new", "root", 3306));

                Assert.Equal(0, Mariadb("t0ols-new", "SELECT 1"));
                // The old password no longer logs in over TCP.
                Assert.NotEqual(0, Mariadb("root", "SELECT 1"));
                Assert.Contains("password", File.ReadAllText(stack.File(@"logs\mysqladmin.log")));
                // Neither password in this call is the server's current one, so it returns false.
                Assert.False(ConfiguratorFour.ChangeMySQLPasswordOnServer("root", "wrong", 3306));
            }
            finally
            {
                // Back to the tests' password, over the socket that root keeps.
                using (var p = Process.Start(new ProcessStartInfo("mariadb", "-uroot -e \"ALTER USER root@localhost IDENTIFIED VIA mysql_native_password USING PASSWORD('root') OR unix_socket\"") { UseShellExecute = false }))
                    p.WaitForExit();
            }
            Assert.Equal(0, Mariadb("root", "SELECT 1"));
        }

        [Fact]
        public void APHPVersionDownloadsFromTheUpdateServerIsCheckedAndIsAdded()
        {
            StartUpdateServer();

            // PHPRepository.LoadPHPRepositoryItems: the versions the install lacks.
            string list = new FileDownloader().DownloadAsStringNonThread(Settings.UpdateServerUrl(string.Format(Constants.phpRepositoryList, "4.2")), 20);
            var offered = JsonConvert.DeserializeObject<ObservableCollection<PHPVersionRepository>>(list)
                .Where(v => !PHPSettings.InitPhpSettings().Contains(v.phpversion)).ToList();
            PHPVersionRepository entry = Assert.Single(offered);
            Assert.Equal("8.2.0", entry.phpversion);

            // AddVersion_Click, then DonwloadFileAsync: download, checksum with the install's openssl, unzip.
            string url = Settings.GetRepositoryForMAMPPROPHPVersions() + "php" + entry.phpversion + ".zip";
            string file = FileManager.LocalPath(Settings.GetBaseMampPath() + "bin\\php\\php" + entry.phpversion + ".zip");
            using (var client = new WebClient()) client.DownloadFile(url, file);
            string output = ProcessStartHelper.DoShellExecuteCommandWithCommandOutputResultNonThread(Settings.GetBaseMampPath(), @"bin\apache\bin\openssl.exe", " dgst -sha256 \"" + file + "\"");
            // The entry's md5 field is compared with the text after ")= " in openssl's digest
            // line.
            Assert.Equal(entry.md5, Regex.Match(output, @"(?<=\)= ).*").Value);
            // Unzips into a folder named like the zip without ".zip", which InitPhpSettings then
            // lists.
            FileManager.ZipDecompress(file, file.Replace(".zip", string.Empty));

            Assert.Contains("8.2.0", PHPSettings.InitPhpSettings());
            Assert.True(File.Exists(stack.File(@"bin\php\php8.2.0\php.ini")));
        }

        [Fact]
        public void TheUpdateCheckReadsTheLatestVersionFromTheUpdateServer()
        {
            StartUpdateServer();

            // WindowBase.workerLatestVersion_DoWork and _RunWorkerCompleted.
            string json = new FileDownloader().DownloadAsStringNonThread(Settings.UpdateServerUrl(Constants.mamp_latest), 20);
            string latest = JsonConvert.DeserializeObject<ZENVOFEN.Model.LatestBridatiaVersion>(json).latestVersion.Trim();

            Assert.Equal(File.ReadAllText(Path.Combine(StackFixture.RepoRoot(), "stubs", "UpdateServer", "latest-version.txt")).Trim(), latest);
            // Compared with the program's own version, as the check compares it with ZENVOFEN.exe's.
            Assembly program = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/')
                .Replace(Path.Combine("tests", "bin"), Path.Combine("ZENVOFEN", "bin")), "ZENVOFEN.exe"));
            double own = FileManager.GetMAMPFileVersionAsDouble(program);
            Assert.NotEqual(0, own);
            Assert.True(FileManager.GetDoubleFromFileVersion(latest) > own);
        }

        [Fact]
        public void ImportedTemplatesReplaceTheUsersTemplatesAndLeaveNoExportFolder()
        {
            // ControlPanel.ExportTemplates, then ImportTemplates into the edited templates.
            string templates = Settings.GetCurrentUserTemplatesFolder();
            FileManager.CheckAndCreateDirectory(templates);
            FileManager.SaveTextToFile(templates + "httpd.conf", "exported");
            string export = stack.Root + "/templatesexport.bak";
            // The files go under a "Templates" folder inside the archive. The import has to copy
            // them up a level and delete that folder.
            Assert.True(FileManager.ZipAppendDirectory(export, templates, zipPrefixID: "Templates"));
            FileManager.SaveTextToFile(templates + "httpd.conf", "edited later");

            // Extraction overwrites nothing at the top level. Only the copy below replaces the
            // edited httpd.conf.
            FileManager.ZipExtract(export, templates);
            FileManager.CopyAllFilesFromSourceToDestination(templates + "Templates\\", templates);
            Directory.Delete(FileManager.LocalPath(templates + "Templates\\"), true);

            Assert.Equal("exported", FileManager.LoadTextFromFile(templates + "httpd.conf"));
            // The templates folder ends with just the imported file, and no Templates subfolder
            // remains.
            Assert.Equal(new[] { "httpd.conf" }, FileManager.GetAllFileNamesFromDirectoryWithFileMask(templates, "*.*"));
        }

        void StartUpdateServer()
        {
            updateServer = Process.Start(new ProcessStartInfo("python3", Path.Combine(StackFixture.RepoRoot(), "stubs", "UpdateServer", "server.py"))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            stack.SetVariable("MAMP_UPDATE_SERVER", updateServer.StandardOutput.ReadLine());
        }

        static int Mariadb(string password, string sql)
        {
            var psi = new ProcessStartInfo("mariadb", "-uroot -p" + password + " -h127.0.0.1 -P3306 -e \"" + sql + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (var p = Process.Start(psi))
            {
                // Both streams are drained before WaitForExit, so a full pipe cannot block the
                // client.
                p.StandardOutput.ReadToEnd();
                p.StandardError.ReadToEnd();
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        public void Dispose()
        {
            if (updateServer != null)
            {
                // Errors are ignored if the server has already exited.
                try { updateServer.Kill(); updateServer.WaitForExit(); } catch (Exception) { }
            }
            stack.Dispose();
        }
    }
}
