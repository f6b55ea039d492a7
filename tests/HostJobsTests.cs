using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using MAMPCore;
using MAMPCore.Helpers;
using MAMPCore.Model;
using MAMPCore.Utility;
using MAMPCore.Utility.MySQLModel;
using Newtonsoft.Json.Linq;
using Xunit;
using Settings = MAMPCore.Settings.Settings;

namespace MAMP.Tests
{
    /// <summary>
    /// The main app's host jobs through the core as the control panel's handlers and windows call
    /// it (their classes name WPF types, which Mono does not load): a copy of the stand-in install
    /// folder, whose php.exe hands on to Debian's php (mysqli to the MariaDB of .ci/run, root's
    /// password "root") and whose openssl.exe to Debian's openssl, a settings database in a
    /// temporary user folder, and for the extras the local stand-in repository server.
    /// </summary>
    [Collection("settings database")]
    public sealed class HostJobsTests : IDisposable
    {
        readonly StackFixture stack = new StackFixture();
        readonly object oldDataDirectory = AppDomain.CurrentDomain.GetData("DataDirectory");
        readonly bool allUsersFolderExisted = Directory.Exists(FileManager.LocalPath(Settings.GetAllUsersMAMPFolder()));
        readonly List<string> databases = new List<string>();
        Process repositoryServer;

        public HostJobsTests()
        {
            stack.UseInThisProcess();
            using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\calmero\MAMP"))
            {
                key.DeleteValue(Constants.RegistryValue_ExtrasRepositoryServer, false);
            }
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(stack.Root, "home"));
            AppDomain.CurrentDomain.SetData("DataDirectory", Settings.GetCurrentUserMAMPFolder());
            Settings.CurrentUserSqlLiteSettingsDBCheckAndCreate();
            using (var model = new Model())
            {
                AppSettings s = model.AppSettingsData.First();
                s.mysqlport = 3306;
                s.mysqlpassword = "root".basicconverttoenc();
                s.phpversion = "8.1.0";
                model.SaveChanges();
            }
        }

        /// <summary>As the app's windows open it: root on 127.0.0.1 with the stored password.</summary>
        static MySQLDBConnection Connection() => new MySQLDBConnection("127.0.0.1", "mysql", "root", Conversions.basicconverttodec("root".basicconverttoenc()), 3306);

        string Name(string prefix)
        {
            string name = prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
            databases.Add(name);
            return name;
        }

        static string HttpdConf() => File.ReadAllText(FileManager.LocalPath(Settings.GetBaseMampPath() + Constants.apacheconfpath));

        static void Configure() => new ConfiguratorFour(Settings.GetAllUsersMAMPFolder(), true).LoadAppPredefineds();

        [Fact]
        public void AHostWithAnAliasAndADatabaseIsAddedEditedAndRemoved()
        {
            string database = Name("blog");
            // The wizard's new host (InsertVirtualHost), its alias (AddAliasHandler) and the save's
            // insert of a new host with its aliases (SaveVirtualHosts).
            var host = new VirtualHosts { servername = "blog.test", documentroot = stack.Root + "/www/blog", GUID = Guid.NewGuid().ToString() };
            host.VirtualHostServerAliases.Add(new VirtualHostServerAlias { hostid = host.id, serveralias = "www.blog.test", localnameresolution = true, GUID = Guid.NewGuid().ToString() });
            // The database (InsertNewDatabaseIntoLocalMySQL): created when the server lists none of
            // its name, then saved with its mapping (SaveDatabases).
            MySQLDBConnection conn = Connection();
            Assert.DoesNotContain(conn.SelectToDataTableShowDatabasesAsList(), d => d.Database == database);
            conn.ExecuteSQLOnPHPInline("CREATE DATABASE IF NOT EXISTS `" + database.Replace("`", "``") + "`");
            string databaseGuid = Guid.NewGuid().ToString();
            using (var model = new Model())
            {
                model.VirtualHostsData.Add(host);
                model.DatabasesData.Add(new Databases { name = database, GUID = databaseGuid, virtualhostguid = host.GUID });
                model.DatabasesMapperData.Add(new DatabasesMapper { guid_database = databaseGuid, guid_virtualhost = host.GUID });
                model.SaveChanges();
            }
            Configure();

            Assert.Contains(database, Connection().GetAllDatabasesOnServer());
            Assert.Contains("ServerName blog.test\n    ServerAlias www.blog.test", HttpdConf());
            Assert.Contains("DocumentRoot \"" + stack.Root + "/www/blog\"", HttpdConf());

            // Edited on the hosts page, saved through the update path.
            using (var model = new Model())
            {
                VirtualHosts stored = model.VirtualHostsData.Single(h => h.GUID == host.GUID);
                stored.servername = "news.test";
                model.VirtualHostServerAliases.Single(a => a.hostid == stored.id).serveralias = "www.news.test";
                model.SaveChanges();
            }
            Configure();

            Assert.Contains("ServerName news.test\n    ServerAlias www.news.test", HttpdConf());
            Assert.DoesNotContain("blog.test", HttpdConf());

            // The database removed (RemoveDatabaseFromLocalMySQL), then the host (RemoveSite).
            Connection().ExecuteSQLOnPHPInline("DROP DATABASE `" + database.Replace("`", "``") + "`");
            using (var model = new Model())
            {
                VirtualHosts stored = model.VirtualHostsData.Single(h => h.GUID == host.GUID);
                model.DatabasesData.RemoveRange(model.DatabasesData.Where(d => d.virtualhostguid == host.GUID && d.extras == false).ToList());
                model.DatabasesMapperData.RemoveRange(model.DatabasesMapperData.Where(d => d.guid_virtualhost == host.GUID).ToList());
                model.VirtualHostServerAliases.RemoveRange(model.VirtualHostServerAliases.Where(a => a.hostid == stored.id).ToList());
                model.VirtualHostsData.Remove(stored);
                model.SaveChanges();
            }
            Configure();

            Assert.DoesNotContain(database, Connection().GetAllDatabasesOnServer());
            Assert.DoesNotContain("news.test", HttpdConf());
            using (var model = new Model())
            {
                Assert.False(model.VirtualHostsData.Any(h => h.GUID == host.GUID) || model.VirtualHostServerAliases.Any(a => a.serveralias == "www.news.test"));
                Assert.False(model.DatabasesData.Any(d => d.name == database) || model.DatabasesMapperData.Any(d => d.guid_virtualhost == host.GUID));
            }
        }

        [Fact]
        public void AFailedStatementIsThrownWithTheServersError()
        {
            var ex = Assert.Throws<Exception>(() => Connection().ExecuteSQLOnPHPInline("DROP DATABASE `" + Name("missing") + "`"));
            Assert.Contains("database doesn't exist", ex.Message);
        }

        [Fact]
        public void AnExtraInstallsFromTheLocalRepositoryServer()
        {
            StartRepositoryServer();
            string docroot = stack.Root + "/www/site";
            Directory.CreateDirectory(docroot);
            string database = Name("wordpress");
            // ExtrasGeneral.StartWordpressInstall: the list of extras, WordPress's icon.
            string server = Settings.GetMAMPRepositoryServer();
            string listText = (string)Wait(d => d.DownloadAsString(server + string.Format(Constants.mamprepository_url, "1.0.0.0"), (text, a) => d.Result = text, s => d.Failed = true));
            // (ExtrasGeneral reads the list as SinglePackage, whose WPF image Mono can't reflect on.)
            JToken wordpress = JArray.Parse(listText).Single(p => ((string)p["name"]).ToLower().Contains("ordpress"));
            string iconStore = FileManager.ClearExcessBackSlashes(Settings.GetBaseMampPath() + "\\" + Constants.mampinstaller_app + "\\" + Constants.cachefolder + "\\images\\" + Conversions.EncodeBase64((string)wordpress["icon"]));
            using (Stream icon = WebHelper.DownloadImage(new Uri(string.Format(Constants.mamprepository_resources_icons, server, (string)wordpress["icon"])), iconStore))
                Assert.Equal(File.ReadAllBytes(FileManager.LocalPath(iconStore)), ((MemoryStream)icon).ToArray());

            // The installer, unpacked into the host's mampinstaller folder; the package's manifest.
            string installerFile = Settings.GetBaseMampPath() + Constants.mamppackinstaller_file_path;
            Wait(d => d.DoDownload(server + Constants.mamppackinstaller_path_toinstallerfile, installerFile, (s, e) => d.Result = e.Error, (s, e) => { }));
            FileManager.ZipDecompress(installerFile, docroot + "\\" + Constants.mampinstaller_app);
            string manifest = (string)Wait(d => d.DownloadAsString(string.Format(Constants.mamprepository_resources_packages, server, (string)wordpress["manifestPath"]), (text, a) => d.Result = text, s => d.Failed = true));
            FileManager.SaveTextToFile(docroot + "\\" + Constants.mampinstaller_app + "\\" + Constants.mamppackagemanifestfile, manifest);

            // The package: its size asked first, downloaded into the cache, copied beside the installer.
            string extrasFile = Settings.GetBaseMampPath() + Constants.mampinstaller_file_cache_path + FileDownloader.GetFileNameFromURL((string)wordpress["packagePath"]);
            string package = string.Format(Constants.mamprepository_resources_packages, server, (string)wordpress["packagePath"]);
            long size = (long)Wait(d => d.GetFileSizeAsync(package, extrasFile,
                (bytes, file, url) => d.DoDownload(url, file, (s, e) => d.Result = e.Error ?? (object)bytes, (s, e) => { }), () => d.Failed = true));
            Assert.Equal(new FileInfo(FileManager.LocalPath(extrasFile)).Length, size);
            // Each size query lets its connection go, so later extras still get their sizes.
            for (int i = 0; i < 2; i++)
                Assert.Equal(size, (long)Wait(d => d.GetFileSizeAsync(package, extrasFile, (bytes, file, url) => d.Result = bytes, () => d.Failed = true)));
            File.Copy(FileManager.LocalPath(extrasFile), docroot + "/" + Constants.mampinstaller_app + "/" + Constants.mamppackagefilename, true);

            // InstallExtraAfterPackageDownload: the installer's configuration, a php.ini of its own,
            // the installer run by the install's PHP.
            string url = NetworkHelper.CreateLinkToOpenSite(8888, 443, "site.test", false, null, false, 80, 443);
            var extras = new Dictionary<string, string>
            {
                { "MAMP_EXTRA_SITE_NAME", "My Great Blog" }, { "MAMP_EXTRA_DB_HOST", "127.0.0.1" }, { "MAMP_EXTRA_DB_PORT", "3306" },
                { "MAMP_EXTRA_DB_USERNAME", "root" }, { "MAMP_EXTRA_DB_PASSWORD", "root" }, { "MAMP_EXTRA_DB_CHARSET", "utf8" },
                { "MAMP_EXTRA_SITE_PATH", "" }, { "MAMP_EXTRA_DB_PREFIX", "wp_" }, { "MAMP_EXTRA_DB_NAME", database },
                { "MAMP_EXTRA_DOCUMENT_ROOT", docroot }, { "MAMP_EXTRA_SITE_ADDRESS", url },
            };
            MAMPInstaller.CreateConfigForMAMPInstaller(url, Settings.GetBaseMampPath(), docroot, FileManager.ClearExcessBackSlashes(docroot + "\\" + Constants.mampinstaller_app + "\\" + Constants.mampinstallerconf),
                "site.test", extras, "127.0.0.1", "root", "3306");
            KeyValuePair<double, string> latest = PHPSettings.GetLatest54PHPVersion();
            string version = latest.Value.Replace("php", string.Empty);
            new ConfiguratorFour(Settings.GetAllUsersMAMPFolder(), true).UpdatePHPConfigFileForSinglePHPVersion(Constants.APP_PHP, version, latest, latest.Value, "-instl");
            string installer = FileManager.ClearExcessBackSlashes(docroot + "\\" + Constants.mampinstaller_app + "\\" + Constants.mamp_installer);
            string ini = FileManager.ClearExcessBackSlashes(Settings.GetAllUsersConfFolder() + "php" + version + "-instl.ini");
            string result = (string)Wait(d => ProcessStartHelper.DoShellExecuteCommandErrorResultHandler(Settings.GetBaseMampPath(), "bin\\php\\php" + version + "\\php.exe",
                " -f \"" + installer + "\" -c \"" + ini + "\"", output => d.Result = output, e => d.Failed = true));

            // AfterInstallHandler reads the result; the site, its configuration and its database are there.
            JObject installed = JObject.Parse(result);
            Assert.Equal(0, (int)installed["code"]);
            Assert.Equal(database, (string)installed["database"]);
            Assert.Contains(docroot + "/wp-login.php", installed["path"].Select(p => (string)p));
            string config = File.ReadAllText(docroot + "/wp-config.php");
            Assert.Contains("define('DB_NAME', '" + database + "');", config);
            Assert.Contains("'127.0.0.1:3306'", config);
            Assert.Contains(database, Connection().GetAllDatabasesOnServer());
        }

        [Fact]
        public void TheCertificateRequestWritesItsKeyAndCertificate()
        {
            // WindowBase.CreateSSLRequestWithV3Data (a MetroWindow, which Mono does not load): the
            // request template with a host's names, run by the install's openssl with its arguments.
            string request = ResourceManager.GetResourceText("MAMPCore.Resources.Templates.sslrequest.txt")
                .Replace("MAMPPRO_country_MAMPPRO", "MP").Replace("MAMPPRO_state_MAMPPRO", "MP").Replace("MAMPPRO_city_MAMPPRO", "MP")
                .Replace("MAMPPRO_organisation_MAMPPRO", "MP").Replace("MAMPPRO_emailAddress_MAMPPRO", "ssl@secure.test").Replace("MAMPPRO_CN_MAMPPRO", "secure.test")
                .Replace("MAMPPRO_DNSList_MAMPPRO", "DNS.1 = secure.test\nDNS.2 = www.secure.test\n");
            string path = Settings.GetAllUsersConfFolder() + Constants.sslrequest;
            FileManager.CheckAndCreateDirectory(Settings.GetAllUsersConfFolder());
            Assert.True(FileManager.SaveTextToFile(path, request));
            string cert = stack.Root + "/secure.cert", key = stack.Root + "/secure.key";
            var done = new ManualResetEventSlim();
            bool failed = false;
            ProcessStartHelper.DoShellExecuteCommandWithErrorHandlerOkHandler(Settings.GetBaseMampPath(), @"\bin\apache\bin\openssl.exe",
                string.Format(" req -config \"{0}\" -new -x509 -sha256 -newkey rsa:2048 -nodes -keyout \"{1}\" -days 365 -out \"{2}\"", path, key, cert),
                done.Set, () => { failed = true; done.Set(); });

            Assert.True(done.Wait(TimeSpan.FromSeconds(60)) && !failed);
            Assert.StartsWith("-----BEGIN PRIVATE KEY-----", File.ReadAllText(key));
            var certificate = new X509Certificate2(cert);
            Assert.Contains("CN=secure.test", certificate.Subject);
            Assert.True(certificate.NotAfter > DateTime.Now.AddDays(360));
            Assert.Contains("www.secure.test", certificate.Extensions["2.5.29.17"].Format(false));
        }

        [Fact]
        public void RecentHostsKeepTheLatestFirstAndLoseRemovedHosts()
        {
            var one = new VirtualHosts { GUID = "one", servername = "one.test" };
            var two = new VirtualHosts { GUID = "two", servername = "two.test" };
            var recent = new List<RecentVirtualHost>();
            RecentHostsManager.AddToRecent(recent, one);
            RecentHostsManager.AddToRecent(recent, two);
            one.servername = "first.test";
            RecentHostsManager.AddToRecent(recent, one);
            Assert.Equal(new[] { "one", "two" }, recent.OrderByDescending(r => r.Sort).Select(r => r.Guid));
            // The list shows the hosts' names as they are now.
            Assert.Equal(new[] { "first.test", "two.test" }, recent.OrderByDescending(r => r.Sort).Select(r => r.Name));

            var loaded = new List<RecentVirtualHost>();
            two.servername = "second.test";
            RecentHostsManager.LoadFromFileClearOld(loaded, new[] { two });
            Assert.Equal("two", loaded.Single().Guid);
            Assert.Equal("second.test", loaded.Single().Name);
            loaded.Clear();
            RecentHostsManager.LoadFromFileClearOld(loaded, new[] { one, two });
            Assert.Equal("two", loaded.Single().Guid);
        }

        /// <summary>
        /// Runs one of the core's asynchronous downloads (or runs) and waits for what its callback
        /// gives: a failure or an error in it fails the test.
        /// </summary>
        static object Wait(Action<Waiter> start)
        {
            var waiter = new Waiter();
            start(waiter);
            Assert.True(waiter.Done.Wait(TimeSpan.FromSeconds(60)), "no answer");
            Assert.False(waiter.Failed, "failed");
            Assert.False(waiter.Value is Exception, waiter.Value?.ToString());
            return waiter.Value;
        }

        sealed class Waiter : FileDownloader
        {
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();
            public object Value;
            bool failed;
            public object Result { set { Value = value; Done.Set(); } }
            public bool Failed { get { return failed; } set { failed = value; Done.Set(); } }
        }

        void StartRepositoryServer()
        {
            repositoryServer = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(StackFixture.RepoRoot(), "stubs", "ExtrasServer", "server.py") + "\" 0")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            int port = int.Parse(repositoryServer.StandardOutput.ReadLine());
            using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\calmero\MAMP"))
                key.SetValue(Constants.RegistryValue_ExtrasRepositoryServer, "http://127.0.0.1:" + port);
        }

        public void Dispose()
        {
            foreach (string database in databases)
            {
                try { Connection().ExecuteSQLOnPHPInline("DROP DATABASE IF EXISTS `" + database + "`"); } catch (Exception) { }
            }
            using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\calmero\MAMP"))
                key.DeleteValue(Constants.RegistryValue_ExtrasRepositoryServer, false);
            if (repositoryServer != null)
            {
                try { repositoryServer.Kill(); repositoryServer.WaitForExit(); } catch (Exception) { }
            }
            AppDomain.CurrentDomain.SetData("DataDirectory", oldDataDirectory);
            if (!allUsersFolderExisted)
            {
                try { Directory.Delete(FileManager.LocalPath(Settings.GetAllUsersMAMPFolder()), true); } catch (Exception) { }
            }
            stack.Dispose();
        }
    

        /// <summary>
        /// As the main app's HostsCollection marks the model changed on an edited host, and its
        /// compare then finds the host unlike its saved copy.
        /// </summary>
        [Fact]
        public void AnAliasAddedEditedOrRemovedIsAChangeOfItsHost()
        {
            var host = new VirtualHosts { GUID = "g", servername = "site.test" };
            var saved = new VirtualHosts { GUID = "g", servername = "site.test" };
            saved.VirtualHostServerAliases.Add(new VirtualHostServerAlias { serveralias = "www.site.test" });
            var hosts = new SortableBindingList<VirtualHosts> { host };
            int changes = 0;
            hosts.ListChanged += (s, e) => { if (e.ListChangedType == System.ComponentModel.ListChangedType.ItemChanged) changes++; };

            host.VirtualHostServerAliases.Add(new VirtualHostServerAlias { serveralias = "www.site.test" });
            Assert.Equal(1, changes);
            Assert.Equal(saved, host);

            host.VirtualHostServerAliases[0].serveralias = "blog.site.test";
            Assert.Equal(2, changes);
            Assert.NotEqual(saved, host);

            host.VirtualHostServerAliases.RemoveAt(0);
            Assert.Equal(3, changes);
        }
    }
}
