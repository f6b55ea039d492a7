/*
 * Runs the core's configuration writer, service and process managers, port checker and
 * configuration parser against real server programs on this machine, then checks the files,
 * registry values, process states and pages they produce. The constructor sets up the state every
 * test depends on: the data directory, the settings database with five fresh ports, process mode
 * and PHP 7.4.1, two hosts, and an index.php for each host. Most tests first run
 * ConfiguratorFour.LoadAppPredefineds, which writes the configuration from that database, and only
 * then start or parse anything. Dispose kills leftover programs, restores the data directory and
 * static handler, and removes the all-users folder only if the test created it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MAMPCore;
using MAMPCore.Helpers;
using MAMPCore.Interfaces;
using MAMPCore.Model;
using MAMPCore.Utility;
using Xunit;
using Settings = MAMPCore.Settings.Settings;

namespace MAMP.Tests
{
    /// <summary>
    /// The main app's server jobs through the core as the control panel calls it, in this process:
    /// a copy of the stand-in install folder (whose httpd, nginx, php-cgi and mysqld hand on to
    /// Debian's servers in process mode), the registry pointing at it, and a settings database in a
    /// temporary user folder with two hosts, one on Apache and one on nginx, on free ports of this
    /// machine.
    /// </summary>
    [Collection("settings database")]
    public sealed class ServerJobsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own fixture folder,
        /// ports and hosts.
        /// </summary>
        readonly StackFixture stack = new StackFixture();
        /// <summary>
        /// Saved before the constructor overwrites DataDirectory so that Dispose can put the
        /// previous value back. Without this, later tests in the collection would open this test's
        /// database.
        /// </summary>
        readonly object oldDataDirectory = AppDomain.CurrentDomain.GetData("DataDirectory");
        /// <summary>
        /// A field initializer runs before the constructor body, so this records whether the folder
        /// existed before the test. Dispose deletes the folder only when this is false.
        /// </summary>
        readonly bool allUsersFolderExisted = Directory.Exists(FileManager.LocalPath(Settings.GetAllUsersMAMPFolder()));
        /// <summary>
        /// The row as the constructor saved it. Later edits made through a new Model do not change
        /// this object, so the tests take ports and the encoded password from it.
        /// </summary>
        readonly AppSettings settings;

        public ServerJobsTests()
        {
            stack.UseInThisProcess();
            // The services tests read and write each service's state as a plain file in this
            // folder, named after the service.
            stack.SetVariable("SERVICES_STATE_FOLDER", stack.Services);
            // Connection strings that use the |DataDirectory| token resolve against this value, so
            // the database created on the next line and every Model opened later point at the
            // current user's folder.
            AppDomain.CurrentDomain.SetData("DataDirectory", Settings.GetCurrentUserMAMPFolder());
            Settings.CurrentUserSqlLiteSettingsDBCheckAndCreate();

            // The five ports are taken in one call so they differ from each other. Indices 0 to 4
            // go to Apache, SSL, MySQL, nginx and nginx SSL below.
            int[] ports = StackFixture.FreePorts(5);
            using (var model = new Model())
            {
                // First() throws if the database that was just created has no settings row.
                AppSettings s = model.AppSettingsData.First();
                s.apacheport = ports[0];
                s.sslport = ports[1];
                s.mysqlport = ports[2];
                s.NginxPort = ports[3];
                s.NginxSSLport = ports[4];
                s.phpversion = "7.4.1";
                // The password is stored through basicconverttoenc. The process-mode test decodes
                // it with Conversions.basicconverttodec before it connects to MySQL.
                s.mysqlpassword = "root".basicconverttoenc();
                // All three servers are enabled, so one configuration run writes files for each of
                // them and the process-mode test can start them together.
                s.ActivateApache = s.ActivateNginx = s.ActivateMySQL = true;
                s.ServiceProcessType = ServiceHelper.StartProgramType.ProcessMode;
                // Host one stays on Apache and has an alias. Host two sets nginxserver and its own
                // PHP 8.1.0. The first test checks that each host lands only in its own server's
                // file and that 8.1.0 gets a php.ini of its own.
                var one = new VirtualHosts { servername = "one.test", documentroot = stack.Root + "/www/one", GUID = Guid.NewGuid().ToString() };
                one.VirtualHostServerAliases.Add(new VirtualHostServerAlias { serveralias = "www.one.test" });
                model.VirtualHostsData.Add(one);
                model.VirtualHostsData.Add(new VirtualHosts { servername = "two.test", documentroot = stack.Root + "/www/two", nginxserver = true, phpversion = "8.1.0", GUID = Guid.NewGuid().ToString() });
                model.SaveChanges();
                settings = s;
            }
            // Each page prints its host name and 6 * 7, so a correct answer is "one 42" or "two
            // 42". The computed 42 shows that PHP ran the file; a page served as raw text would
            // not contain it.
            foreach (string host in new[] { "one", "two" })
            {
                Directory.CreateDirectory(stack.Root + "/www/" + host);
                File.WriteAllText(stack.Root + "/www/" + host + "/index.php", "<?php echo '" + host + " ' . (6 * 7);");
            }
        }

        [Fact]
        public void SavingWritesTheConfigurationOfBothHostsAndThePorts()
        {
            // Writes every configuration file from the database into the fixture's conf folder,
            // which the assertions below read.
            new ConfiguratorFour(Settings.GetAllUsersMAMPFolder(), true).LoadAppPredefineds();

            string apache = File.ReadAllText(stack.File(@"conf\apache\httpd.conf"));
            // The exact indentation and \n line endings of the generated block are part of the
            // expectation, so a change in the template's layout fails this test.
            Assert.Contains("<VirtualHost *:" + settings.apacheport + ">\n    ServerName one.test\n    ServerAlias www.one.test", apache);
            Assert.Contains("DocumentRoot \"" + stack.Root + "/www/one\"", apache);
            Assert.Contains("/bin/php/php7.4.1/php7apache2_4.dll\"", apache);
            // Host two is nginx-only, so its name must not appear anywhere in Apache's file.
            Assert.DoesNotContain("two.test", apache);
            string nginx = File.ReadAllText(stack.File(@"conf\nginx\nginx.conf"));
            Assert.Contains("\t\tlisten               " + settings.NginxPort + ";\n\t\tserver_name          two.test;", nginx);
            Assert.Contains("fastcgi_pass     127.0.0.1:9101;", nginx);
            // The 8.1.0 php.ini, which exists only because host two asks for that version, still
            // gets the shared MySQL port.
            Assert.Contains("mysqli.default_port = " + settings.mysqlport, File.ReadAllText(stack.File(@"conf\php8.1.0\php.ini")));
            Assert.Contains("/bin/php/php7.4.1/ext/", File.ReadAllText(stack.File(@"conf\php7.4.1\php.ini")));

            // The control panel reads the files back through its parser.
            var parser = new ParserMAMPConfFiles(Settings.GetBaseMampPath() + Constants.apacheconfpath, Settings.GetBaseMampPath() + Constants.mysqlconfpath);
            // The parser returns the Apache and MySQL ports as strings and the nginx port as an
            // int, which is why the expected values differ in type.
            Assert.Equal(settings.apacheport.ToString(), parser.getApachePortFromConf());
            Assert.Equal(settings.mysqlport.ToString(), parser.GetMySQLPortFromConf());
            Assert.Equal(settings.NginxPort, parser.getNginxListenPort());
            Assert.Equal("php7.4.1", parser.GetPHPversion());
            // The parser gives back a slash-separated path, so the expected folder goes through
            // ChangeBackSlashToSlash first.
            Assert.Equal(FileManager.ChangeBackSlashToSlash(Settings.GetAllUsersDBFolder()), parser.GetMySQLDataDirFromConf());
            // A data folder whose path holds a space is read as written.
            File.WriteAllText(stack.File(@"conf\mysql\my.ini"), "[mysqld]\r\ndatadir = " + stack.Root + "/my data/\r\n");
            // A new parser is made after the rewrite, so the value comes from the file that was
            // just written.
            parser = new ParserMAMPConfFiles(Settings.GetBaseMampPath() + Constants.apacheconfpath, Settings.GetBaseMampPath() + Constants.mysqlconfpath);
            Assert.Equal(stack.Root + "/my data/", parser.GetMySQLDataDirFromConf());
        }

        [Fact]
        public void AHostsExtendedAndSSLSettingsReachApacheAndNginxAndApacheStartsOnThem()
        {
            string cert = stack.Root + "/three.cert", key = stack.Root + "/three.key";
            // Makes a self-signed RSA 2048 certificate for three.test, valid for one day, with an
            // unencrypted key (-nodes). Waiting for exit ensures both files exist before the
            // configuration refers to them.
            using (var openssl = System.Diagnostics.Process.Start("openssl", "req -x509 -newkey rsa:2048 -nodes -subj /CN=three.test -days 1 -keyout " + key + " -out " + cert))
                openssl.WaitForExit();
            using (var model = new Model())
            {
                VirtualHosts one = model.VirtualHostsData.Single(h => h.servername == "one.test");
                // The three flags switch on the custom texts below. Host three leaves them off, so
                // its block keeps the template's AllowOverride All and empty lines.
                one.DirectoryAllowOverride = one.DirectoryOrder = one.DirectoryAllow = true;
                one.DirectoryAllowOverrideText = "FileInfo AuthConfig";
                one.DirectoryOrderText = "deny,allow";
                one.DirectoryAllowText = "from 127.0.0.1";
                one.hostdirectorysettingstext = "AddDefaultCharset UTF-8";
                one.hostgeneralsettingstext = "LimitRequestBody 1048576";
                model.VirtualHostsData.Single(h => h.servername == "two.test").NginxAutoIndex = true;
                // Host three reuses host one's document root, turns on SSL, and uses the same
                // certificate as its chain file, so its block is written to httpd-ssl.conf.
                model.VirtualHostsData.Add(new VirtualHosts { servername = "three.test", documentroot = stack.Root + "/www/one", sslenabled = true, certificatefilename = cert,
                    certificatekeyfilename = key, IsSSLCertificateChainFile = true, SSLCertificateChainFile = cert, GUID = Guid.NewGuid().ToString() });
                model.SaveChanges();
            }

            new ConfiguratorFour(Settings.GetAllUsersMAMPFolder(), true).LoadAppPredefineds();

            string apache = File.ReadAllText(stack.File(@"conf\apache\httpd.conf"));
            // The expected text fixes the order: AllowOverride, Order and Allow from the custom
            // texts, the template's Require line, and the directory text before </Directory>. The
            // general text comes after </Directory> and before </VirtualHost>.
            Assert.Contains("        AllowOverride FileInfo AuthConfig\n        Order deny,allow\n        Allow from 127.0.0.1\n        Require all granted\n        AddDefaultCharset UTF-8\n    </Directory>\n    LimitRequestBody 1048576\n</VirtualHost>", apache);
            string ssl = File.ReadAllText(stack.File(@"conf\apache\httpd-ssl.conf"));
            Assert.Contains("SSLCertificateChainFile \"" + cert + "\"", ssl);
            // A host whose choices are not custom keeps the template's lines.
            Assert.Contains("        AllowOverride All\n        \n        \n        Require all granted\n        \n    </Directory>", ssl);
            Assert.Contains("server_name          two.test;\n\t\troot                 \"" + stack.Root + "/www/two\";\n\t\tindex                index.php index.html;\n\t\tautoindex            on;", File.ReadAllText(stack.File(@"conf\nginx\nginx.conf")));

            // Apache's server object is built with a null PHP version. The nginx one in the
            // process-mode test gets "7.4.1".
            IWebServer server = ParserMAMPConfFiles.ChooseWebServerCustom("apache", settings.apacheport, null);
            server.StartProcesses();
            // Polls for up to 40 × 250 ms = 10 s until both the plain and the SSL port listen. The
            // loop never fails by itself; the assertions after it do.
            for (int i = 0; i < 40 && !(NetworkHelper.CheckIfLocalPortIsOpen(settings.apacheport) && NetworkHelper.CheckIfLocalPortIsOpen(settings.sslport)); i++) Thread.Sleep(250);
            Assert.Equal("one 42", Page(settings.apacheport, "one.test"));
            Assert.True(NetworkHelper.CheckIfLocalPortIsOpen(settings.sslport));
            // This is reached only if the assertions pass. Otherwise Dispose ends the server
            // through its /proc scan.
            server.StopProcesses();
        }

        [Fact]
        public void ThePHPPageTheCommandLineSwitchAndTheSMTPRelayReachTheirFiles()
        {
            // The machine-wide environment key that holds the system Path. It is seeded with an
            // 8.1.0 PHP folder between two other entries, so the run below has to replace that
            // folder.
            const string environment = @"SYSTEM\CurrentControlSet\Control\Session Manager\Environment";
            string php = Settings.GetBaseMampPath() + Constants.phpoptionalfolder;
            // CreateSubKey on LocalMachine needs write access to the registry.
            using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(environment))
                key.SetValue("Path", @"C:\Windows;" + php + @"php8.1.0\;C:\Tools");
            using (var model = new Model())
            {
                AppSettings s = model.AppSettingsData.First();
                s.PHPDispalyNoticies = s.PHPLogTo = s.IsXDebugEnabled = s.IsSysPathEnabled = true;
                s.PHPDispalyWarnings = false;
                s.PHPDispalyOther = true;
                // With warnings off and other levels on, the error_reporting line gets "&
                // ~E_WARNING" and then "| E_STRICT" from PHPEnterOther, as asserted below.
                s.PHPEnterOther = "E_STRICT";
                s.smtpdomain = "mail.example.test";
                s.smtpport = "587";
                // smtpdomain:smtpport becomes the relay's --forward-to target and smtpRelayPort
                // its --port, as the start batch assertion shows.
                s.smtpRelayPort = 2525;
                s.smtpauthentication = s.smtpssl = true;
                s.smtpusername = "user";
                s.smtppassword = "secret";
                model.SaveChanges();
            }

            new ConfiguratorFour(Settings.GetAllUsersMAMPFolder(), true).LoadAppPredefineds();

            string ini = File.ReadAllText(stack.File(@"conf\php7.4.1\php.ini"));
            Assert.Contains("error_reporting = E_ALL & ~E_DEPRECATED & ~E_WARNING | E_STRICT\n", ini);
            Assert.Contains("log_errors = On\n", ini);
            // Path keeps the other entries in their order, drops the 8.1.0 folder and appends the
            // 7.4.1 folder last with a trailing semicolon. For example,
            // "C:\Windows;<php>php8.1.0\;C:\Tools" becomes "C:\Windows;C:\Tools;<php>php7.4.1\;".
            Assert.Contains("\nzend_extension=\"" + stack.Install + "bin/php/php7.4.1/ext/php_xdebug.dll\"\n", ini);
            using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(environment))
                Assert.Equal(@"C:\Windows;C:\Tools;" + php + @"php7.4.1\;", key.GetValue("Path"));
            string relay = Settings.GetBaseMampPath() + @"bin\emailrelay\";
            Assert.Equal("start \"emailrelay\" " + relay + "emailrelay.exe --client-auth " + relay + "emailauth.txt --client-tls --close-stderr --forward-to mail.example.test:587 --port 2525 --log --pid-file \"" +
                relay + "emailrelay.pid\" --poll 0 --remote-clients --spool-dir " + Settings.GetBaseMampPath() + "mailspool --syslog --verbose --log-time --log-file=" + stack.Install.TrimEnd('/') + @"\logs\emailrelay.log",
                File.ReadAllText(stack.File(Constants.smtpRelay_startbat)));
            // The auth file is the words "login client" followed by the user name and password
            // exactly as stored.
            Assert.Equal("login client user secret", File.ReadAllText(stack.File(Constants.smtpRelay_emailauth)));

            using (var model = new Model())
            {
                // Turning both options off and writing again shows the undo. The zend_extension
                // line is commented out with ";" rather than removed, and the PHP entry leaves
                // Path, keeping the trailing semicolon.
                model.AppSettingsData.First().IsSysPathEnabled = model.AppSettingsData.First().IsXDebugEnabled = false;
                model.SaveChanges();
            }
            new ConfiguratorFour(Settings.GetAllUsersMAMPFolder(), true).LoadAppPredefineds();
            Assert.Contains("\n;zend_extension=", File.ReadAllText(stack.File(@"conf\php7.4.1\php.ini")));
            using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(environment))
                Assert.Equal(@"C:\Windows;C:\Tools;", key.GetValue("Path"));
        }

        [Fact]
        public void ProcessModeStartsAndStopsApacheNginxAndMySQL()
        {
            // The configuration is written first so that the servers start on this test's ports
            // and hosts.
            new ConfiguratorFour(Settings.GetAllUsersMAMPFolder(), true).LoadAppPredefineds();
            var servers = Servers();
            IWebServer apache = ParserMAMPConfFiles.ChooseWebServerCustom("apache", settings.apacheport, null);
            IWebServer nginx = ParserMAMPConfFiles.ChooseWebServerCustom("nginx", settings.NginxPort, "7.4.1");
            Exception failure = null;
            // The start manager reports errors through this static handler. It is reset in Dispose
            // so a handler from this test cannot catch another test's errors.
            ServicesStartManagerFour.exceptionHandler = e => failure = e;
            var started = new ManualResetEventSlim();

            // started.Set is the completion callback. The wait below turns it into a 60 s deadline
            // and adds any captured failure to the message.
            new ServicesStartManagerFour(settings, started.Set, false, null, false, servers, false, true, true, true, false, false,
                ServiceHelper.StartProgramType.ProcessMode, apache, Settings.GetAllUsersDBFolder(), nginx).StartServices();

            Assert.True(started.Wait(TimeSpan.FromSeconds(60)), "not started: " + failure);
            // A started server writes its pid file a moment later, as the status polling finds it.
            for (int i = 0; i < 40 && !(apache.IsRunning() && nginx.IsRunning() && MySQLRunning() && NetworkHelper.CheckIfLocalPortIsOpen(settings.mysqlport)); i++) Thread.Sleep(250);
            Assert.True(apache.IsRunning() && nginx.IsRunning() && MySQLRunning());
            // Processes are counted by name across the whole machine, so any other php-cgi running
            // would change this count.
            Assert.Equal(2, ProccessHelper.GetProccessIDsByName(Constants.PROC_PHP_CGI).Count);
            // The start must move the first three entries to the same state value, and the stop
            // below must set them back to 0.
            Assert.Equal(new[] { 2, 2, 2 }, servers.Take(3).Select(s => s.serverstate));
            Assert.Equal("one 42", Page(settings.apacheport, "one.test"));
            Assert.Equal("two 42", Page(settings.NginxPort, "two.test"));
            // Connecting with the decoded password and finding the system database "mysql" shows
            // the server accepts the configured credentials on its port.
            Assert.Contains("mysql", new MySQLDBConnection("127.0.0.1", "mysql", "root", Conversions.basicconverttodec(settings.mysqlpassword), settings.mysqlport).GetAllDatabasesOnServer());

            var stopped = new ManualResetEventSlim();
            // The callback's four arguments are ignored; being called at all is the signal that
            // the stop finished.
            new ProccessStartManagerFour((request, handler, rights, smtp) => stopped.Set(), null, settings.mysqlport, null, false, servers,
                Settings.GetAllUsersDBFolder(), Settings.GetAllUsersDBFolder(), "root", settings.mysqlport, false, apache, nginx).StopProcessesParallel(null, null);

            Assert.True(stopped.Wait(TimeSpan.FromSeconds(60)));
            Assert.False(apache.IsRunning() || nginx.IsRunning() || MySQLRunning());
            Assert.Empty(ProccessHelper.GetProccessIDsByName(Constants.PROC_PHP_CGI));
            Assert.Equal(new[] { 0, 0, 0 }, servers.Take(3).Select(s => s.serverstate));
            Assert.False(File.Exists(stack.File(Constants.apacheprocesspidpath)) || File.Exists(stack.File(Constants.NginxProcessPidPath)));
            // The MySQL stop is run as mysqladmin shutdown on the configured port, as recorded in
            // the log under the fixture's logs folder.
            Assert.Contains("--port=" + settings.mysqlport + " shutdown", File.ReadAllText(stack.File(@"logs\mysqladmin.log")));
            // This overload of DoesNotContain takes a predicate: it passes only if none of the
            // three ports is still open.
            Assert.DoesNotContain(new[] { settings.apacheport, settings.NginxPort, settings.mysqlport }, NetworkHelper.CheckIfLocalPortIsOpen);
        }

        [Fact]
        public void ProcessModesMySQLToggleStartsAndStopsMySQLAlone()
        {
            new ConfiguratorFour(Settings.GetAllUsersMAMPFolder(), true).LoadAppPredefineds();
            var servers = Servers();
            var started = new ManualResetEventSlim();
            Exception failure = null;

            // As ControlPanel.ManualStartOfServiceOrProcess starts it, and as it stops it.
            ProcessStartHelper.DoShellExecuteCommandProcessIDErrorResultHandler(Settings.GetBaseMampPath(), @"bin\mysql\bin\mysqld.exe",
                " --defaults-file=\"" + FileManager.ChangeBackSlashToSlash(ConfManager.GetConfSavePathForApp(Constants.APP_MYSQL)) + "\"",
                id => { servers[2].serverstate = ServerState.Running; started.Set(); }, e => { failure = e; started.Set(); });
            // Passing needs both the callback within 30 s and no error. The error path also sets
            // the event, so a failure ends the wait at once instead of running out the timeout.
            Assert.True(started.Wait(TimeSpan.FromSeconds(30)) && failure == null, "not started: " + failure);
            // Its pid file comes a moment before it listens.
            for (int i = 0; i < 40 && !(MySQLRunning() && NetworkHelper.CheckIfLocalPortIsOpen(settings.mysqlport)); i++) Thread.Sleep(250);
            Assert.True(MySQLRunning());
            // Apache not running shows that the toggle started MySQL and nothing else.
            Assert.False(ParserMAMPConfFiles.ChooseWebServerCustom("apache", settings.apacheport, null).IsRunning());

            // A shutdown as the stop sends it, with a wrong password, is refused.
            ProcessStartHelper.DoShellExecuteCommandWithResultNonThread(Settings.GetBaseMampPath(), @"bin\mysql\bin\mysqladmin.exe",
                "--user=root --password=\"wrong\" --port=" + settings.mysqlport + " shutdown");
            // The server must still run and listen after the refused shutdown, so the stop below
            // is what ends it.
            Assert.True(MySQLRunning() && NetworkHelper.CheckIfLocalPortIsOpen(settings.mysqlport));

            var stopped = new ManualResetEventSlim();
            // No web servers are passed, because this stop handles MySQL alone.
            new ProccessStartManagerFour((request, handler, rights, smtp) => stopped.Set(), null, settings.mysqlport, null, false, servers,
                Settings.GetAllUsersDBFolder(), Settings.GetAllUsersDBFolder(), "root", settings.mysqlport, false, null, null).StopMySQLManualMode();

            Assert.True(stopped.Wait(TimeSpan.FromSeconds(30)));
            Assert.False(MySQLRunning());
            // The start callback set this entry to Running; the stop must put it back to
            // NotRunning.
            Assert.Equal(ServerState.NotRunning, servers[2].serverstate);
        }

        /// <summary>
        /// The stop of the preferences' save (the core's ProccessStartManager) and checkMAMPservers'
        /// own copy of it go on to MySQL and their callers when nginx's program cannot be run.
        /// </summary>
        [Fact]
        public void AStopWhoseNginxCannotBeRunGoesOnToMySQLAndItsCaller()
        {
            // Without nginx.exe, the nginx step of the stop cannot run its program. The test
            // checks that both callbacks still fire within 30 s anyway.
            File.Delete(stack.File(@"bin\nginx\nginx.exe"));
            var finished = new ManualResetEventSlim();
            var continued = new ManualResetEventSlim();
            // finished is the constructor's callback and continued is the one handed to
            // StopProcesses; both must be set.
            new ProccessStartManager(finished.Set, settings.mysqlport, Settings.GetAllUsersDBFolder())
                .StopProcesses(continued.Set, new NginxWebServer("127.0.0.1", settings.NginxPort, 9100, "7.4.1", ""));
            Assert.True(finished.Wait(TimeSpan.FromSeconds(30)) && continued.Wait(TimeSpan.FromSeconds(30)));

            var checkFinished = new ManualResetEventSlim();
            // checkMAMPservers' copy is given null as its continuation, so only its constructor
            // callback is awaited.
            new checkMAMPservers.ProccessStartManager(checkFinished.Set, settings.mysqlport, Settings.GetAllUsersDBFolder())
                .StopProcesses(null, new checkMAMPservers.NginxWebServer("127.0.0.1", settings.NginxPort, 9100, "7.4.1", ""));
            Assert.True(checkFinished.Wait(TimeSpan.FromSeconds(30)));
        }

        [Fact]
        public void TheFirstRunInstallsApachesAndMySQLsServicesThroughTheirPrograms()
        {
            Exception failure = null;
            // Any error from the install is stored here, and Assert.Null below fails if one was
            // reported.
            ServicesStartManagerFour.exceptionHandler = e => failure = e;

            // As MAMPPROInitilizeManager does at the first run.
            new ServicesStartManagerFour().CheckAndInstallServicesBlockUI(Settings.GetAllUsersMAMPFolder());

            Assert.Null(failure);
            foreach (string service in new[] { Constants.apacheservicename, Constants.mysqlservicename })
                Assert.Equal("Stopped", File.ReadAllText(Path.Combine(stack.Services, service)).Trim());
        }

        [Fact]
        public void AStopForARestartHandsTheRequestToTheFolderRightsHandler()
        {
            // Both services are marked Running so the stop has something to stop before it calls
            // the handler.
            foreach (string service in new[] { Constants.apacheservicename, Constants.mysqlservicename })
                File.WriteAllText(Path.Combine(stack.Services, service), "Running");
            // A no-op. Only the delegate's identity matters, because the assertion expects this
            // same object back as the request.
            ServiceHelper.HandleRequestWithBool restart = start => { };
            var handled = new ManualResetEventSlim();
            object[] arguments = null;

            // The handler records its three arguments in order: rights, request, start. The
            // expected values are true, the restart delegate itself, and true.
            new ServicesStartManagerFour(settings, null, false, (rights, request, start) => { arguments = new object[] { rights, request, start }; handled.Set(); },
                true, Servers(), false, true, true, true, false).StopServices(restart);

            Assert.True(handled.Wait(TimeSpan.FromSeconds(30)));
            Assert.Equal(new object[] { true, restart, true }, arguments);
            // By the time the handler runs, MySQL's state file must already read Stopped.
            Assert.Equal("Stopped", File.ReadAllText(Path.Combine(stack.Services, Constants.mysqlservicename)).Trim());
        }

        [Fact]
        public void AHostsBusyPortStopsTheStartNamingItsAppAndPort()
        {
            // Port 0 lets the system pick a free port. The listener keeps it busy until the
            // finally block.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int busy = ((IPEndPoint)listener.LocalEndpoint).Port;
            try
            {
                using (var model = new Model())
                {
                    // Host one's hostip is set to the busy port. The check then reports Apache
                    // with that port and never calls its success callback.
                    model.VirtualHostsData.Single(h => h.servername == "one.test").hostip = busy.ToString();
                    model.SaveChanges();
                }
                Tuple<string, int> failed = null;
                bool ok = false;
                new CheckAllPorts(new VirtualHostController(), () => ok = true, (app, port) => failed = Tuple.Create(app, port), settings.apacheport, settings.mysqlport,
                    settings.sslport, settings.smtpRelayPort, false, false, 0, true, settings.NginxPort, settings.NginxSSLport).StartCheckingPorts();

                Assert.False(ok);
                Assert.Equal(Tuple.Create(Constants.apache_app, busy), failed);
                // The warning names the owner; without Windows' TCP table it is unknown.
                Assert.Equal("UNKNOWN", ProcessPortsUtility.GetProcessNameByUsedPort(busy));
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void FindFreePortsGivesFreePortsForTheBusyOnes()
        {
            // Two listeners on ports the system chooses. The third port in the list is MySQL's,
            // which is free because nothing was started.
            var listeners = Enumerable.Range(0, 2).Select(i => new TcpListener(IPAddress.Loopback, 0)).ToList();
            listeners.ForEach(l => l.Start());
            try
            {
                var ports = listeners.Select(l => ((IPEndPoint)l.LocalEndpoint).Port).Concat(new[] { settings.mysqlport }).ToList();

                Dictionary<int, int> newPorts = NetworkHelper.CheckAndProvideNewPorts(ports);

                // Only the two busy ports get replacements, so MySQL's free port is not among the
                // keys. Each new port must be free, not in the input list, and different from the
                // other.
                Assert.Equal(ports.Take(2).OrderBy(p => p), newPorts.Keys.OrderBy(p => p));
                Assert.All(newPorts.Values, p => Assert.True(NetworkHelper.IsPortAvailable(p) && !ports.Contains(p)));
                Assert.NotEqual(newPorts.Values.First(), newPorts.Values.Last());
            }
            finally
            {
                listeners.ForEach(l => l.Stop());
            }
        }

        /// <summary>The page a host serves at its root, asked for by its name on this machine.</summary>
        static string Page(int port, string host)
        {
            // Connects by loopback address and sets the Host header, so the server picks the named
            // host's site. Setting Proxy to null stops any system proxy from handling the request.
            var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + port + "/");
            request.Host = host;
            request.Proxy = null;
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
                return reader.ReadToEnd();
        }

        static SortableBindingList<Server> Servers()
        {
            // Six empty entries that the managers update by position. The tests read index 2 as
            // MySQL's.
            var servers = new SortableBindingList<Server>();
            for (int i = 0; i < 6; i++) servers.Add(new Server());
            return servers;
        }

        /// <summary>
        /// Looks for the MySQL process by name together with the all-users database folder.
        /// </summary>
        static bool MySQLRunning() => ProccessHelper.IsProcessActiveByName(Constants.PROC_MYSQL, false, true, Settings.GetAllUsersDBFolder());

        public void Dispose()
        {
            // The stand-ins' programs run from the install folder: end those still running.
            foreach (string proc in Directory.GetDirectories("/proc").Where(d => char.IsDigit(Path.GetFileName(d)[0])))
            {
                try
                {
                    if (File.ReadAllText(proc + "/cmdline").Contains(stack.Root))
                        System.Diagnostics.Process.GetProcessById(int.Parse(Path.GetFileName(proc))).Kill();
                }
                catch (Exception) { }
            }
            ServicesStartManagerFour.exceptionHandler = null;
            AppDomain.CurrentDomain.SetData("DataDirectory", oldDataDirectory);
            if (!allUsersFolderExisted)
            {
                // Failure to delete the folder is ignored so that cleanup still reaches the
                // fixture.
                try { Directory.Delete(FileManager.LocalPath(Settings.GetAllUsersMAMPFolder()), true); } catch (Exception) { }
            }
            // Disposed last, after the processes that were using its files have been killed.
            stack.Dispose();
        }
    }
}
