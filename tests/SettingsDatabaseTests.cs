using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Logger;
using MAMPCore.Model;
using MAMPCore.Utility;
using Xunit;

namespace MAMP.Tests
{
    /// <summary>
    /// The settings database: Settings makes it in the user's MAMP folder, the core's Model reads
    /// and saves it, DBVersionUpgrader brings older files up. The user folder is a temporary one
    /// (Mono takes application data from XDG_CONFIG_HOME), and DataDirectory points at it as the
    /// programs set it.
    /// </summary>
    [Collection("settings database")]
    public sealed class SettingsDatabaseTests : IDisposable
    {
        /// <summary>
        /// A unique folder per test instance, so each test begins with no settings file.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "mampdb-" + Guid.NewGuid().ToString("N"));
        readonly string oldConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public SettingsDatabaseTests()
        {
            Directory.CreateDirectory(root);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", root);
            // This must come after XDG_CONFIG_HOME is set, because the user's MAMP folder is taken
            // from it.
            AppDomain.CurrentDomain.SetData("DataDirectory", MAMPCore.Settings.Settings.GetCurrentUserMAMPFolder());
        }

        string DbFile => FileManager.LocalPath(MAMPCore.Settings.Settings.GetCurrentUserSqliteDBSettingsFile());

        [Fact]
        public void SettingsCreatesTheFileAndModelReadsAndSavesAppSettings()
        {
            MAMPCore.Settings.Settings.CurrentUserSqlLiteSettingsDBCheckAndCreate();
            // The file lies under the temporary root, so the real user's settings are never
            // touched.
            Assert.StartsWith(root, DbFile);
            Assert.True(File.Exists(DbFile));

            // The row is looked up by the active configuration id rather than by a fixed id.
            int active = MAMPCore.Settings.Settings.GetActiveConfigurationId();
            using (var model = new Model())
            {
                AppSettings settings = model.AppSettingsData.SingleOrDefault(a => a.id == active);
                Assert.Equal(80, settings.apacheport);
                // The default is stored with a Windows backslash, as it is.
                Assert.Equal(@"logs\apache_error.log", settings.logfilesdir);
                // The main app's Web Start opens this page on Apache's port.
                Assert.Equal("/MAMP/", settings.StartPageForMAMP);
                settings.apacheport = 8888;
                settings.phpversion = "7.4.1";
                model.SaveChanges();
            }
            // A second Model, so the values come from the file and not from the first context.
            using (var model = new Model())
            {
                AppSettings settings = (from a in model.AppSettingsData select a).First();
                Assert.Equal(8888, settings.apacheport);
                Assert.Equal("7.4.1", settings.phpversion);
                // A new database already has the cache row with id 1, with no text.
                Assert.Null(model.phpDataCaches.Single(c => c.id == 1).text);
            }
        }

        [Fact]
        public void EverySetOfTheModelReadsItsTable()
        {
            MAMPCore.Settings.Settings.CurrentUserSqlLiteSettingsDBCheckAndCreate();
            using (var model = new Model())
            {
                // The seeded localhost host has id 1.
                VirtualHosts localhost = model.VirtualHostsData.Single(h => h.id == 1);
                Assert.Equal("localhost", localhost.servername);
                // Stored, so the shown model and its compare copy load the same GUID.
                Assert.Matches("^[0-9a-f]{8}(-[0-9a-f]{4}){3}-[0-9a-f]{12}$", localhost.GUID);
                Assert.Empty(model.VirtualHostServerAliases.ToList());
                Assert.Empty(model.installedPackages.ToList());
                Assert.Empty(model.DatabasesData.ToList());
                Assert.Empty(model.DatabasesMapperData.ToList());
                Assert.Empty(model.TablesData.ToList());
                Assert.Empty(model.AssetsData.ToList());
                Assert.Empty(model.PHPCacheVersionsData.ToList());
                Assert.Empty(model.PHPVersionData.ToList());
                Assert.Empty(model.AppPredefinedDefaultData.ToList());
                Assert.Empty(model.IPNetworkAddressData.ToList());
                // The lookup tables come seeded with these row counts. The other sets start empty.
                Assert.Equal(4, model.DNSProvidersData.Count());
                Assert.Equal(5, model.memcacheMemoryTypesData.Count());
                Assert.Equal(3, model.memcacheLogTypesData.Count());
                Assert.Empty(model.AppSettingsData.Single().ApacheModuleList);

                // The app's own SQL names the tables by class.
                model.Database.ExecuteSqlCommand("delete from Assets");
                // These statements fail if a table is named other than its class.
                model.Database.ExecuteSqlCommand("delete from Tables");
            }
        }

        [Fact]
        public void AnOlderFileIsUpgradedAndKeepsItsValues()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(DbFile));
            using (var connection = new SQLiteConnection("Data Source=" + DbFile))
            {
                connection.Open();
                // An old-style file with only id and apacheport. The upgrader reads its version as
                // 0.
                new SQLiteCommand("CREATE TABLE AppSettings (id INTEGER PRIMARY KEY, apacheport INTEGER NOT NULL DEFAULT 0); " +
                    "INSERT INTO AppSettings (id, apacheport) VALUES (1, 8080);", connection).ExecuteNonQuery();
            }

            // The existing file is kept rather than replaced, so an upgrade is still needed
            // afterwards.
            MAMPCore.Settings.Settings.CurrentUserSqlLiteSettingsDBCheckAndCreate();
            var upgrader = new DBVersionUpgrader(MAMPCore.Settings.Settings.GetDbVersion());
            Assert.True(upgrader.DoesNeedUpdate(MAMPCore.Settings.Settings.GetCurrentUserSqliteDBSettingsFile()));
            Assert.Equal(0, upgrader.currentVersion);
            Assert.True(upgrader.DoUpdateDb().success);
            Assert.False(upgrader.DoesNeedUpdate(MAMPCore.Settings.Settings.GetCurrentUserSqliteDBSettingsFile()));

            int active = MAMPCore.Settings.Settings.GetActiveConfigurationId();
            using (var model = new Model())
            {
                AppSettings settings = model.AppSettingsData.Single(a => a.id == active);
                // The old value survives. A column the upgrade adds is null rather than the
                // default a new file gets, and localhost is present.
                Assert.Equal(8080, settings.apacheport);
                Assert.Null(settings.logfilesdir);
                Assert.Equal("localhost", model.VirtualHostsData.Single().servername);
            }
        }

        [Fact]
        public void AFileThatIsNoDatabaseIsReportedAndLeftAsItIs()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(DbFile));
            File.WriteAllText(DbFile, "these are not the settings you are looking for, but a long enough text");

            Assert.ThrowsAny<Exception>(() => MAMPCore.Settings.Settings.CurrentUserSqlLiteSettingsDBCheckAndCreate());
            // The file is reported but never overwritten.
            Assert.StartsWith("these are not", File.ReadAllText(DbFile));
        }

        [Fact]
        public void LoggerToFileWritesItsLogFileOnlyWhenEnabled()
        {
            string logfile = Path.Combine(root, "logs", "systray.log");
            var log = new LoggerToFile(logfile);
            log.Add2Log(LogLevels.info, "not written");
            // Logging is off by default: nothing is written, and the file is not even created.
            Assert.False(File.Exists(logfile));

            log.IsEnabled = true;
            log.Add2Log(MAMPCore.Enums.SERIOUSNESS.E, "Closing sysTray.");
            // Only the end of the line is checked: the severity letter, then the message and a
            // newline.
            Assert.EndsWith(" E Closing sysTray." + Environment.NewLine, File.ReadAllText(logfile));
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfigHome);
            try { Directory.Delete(root, true); } catch (Exception) { }
        }
    }
}
