using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MAMPCore.Model;
using MAMPCore.Utility;
using servprocManagment;
using Xunit;

namespace MAMP.Tests
{
    /// <summary>
    /// servprocManagment's ServiceController, as its window drives it, against the service
    /// stand-in (a state folder of its own) and a settings database in a temporary user folder
    /// whose ports are free ports of this machine.
    /// </summary>
    [Collection("settings database")]
    public sealed class ServprocManagmentTests : IDisposable
    {
        /// <summary>
        /// The order the controller starts the services in: when MySQL fails, only Apache and
        /// Nginx, which come before it, are running. MAMPPRO is left out because starting never
        /// touches it, while stopping does.
        /// </summary>
        static readonly string[] StartOrder = { "MAMPPRO-Apache", "MAMPPRO-Nginx", "MAMPPRO-MySQL", "MAMPDNS", "emailrelay", "MAMPPRO-Memcached" };

        /// <summary>
        /// A fresh folder for each test instance, so no two tests share state files or a settings
        /// database.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "servproc-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// These process-wide values are saved so Dispose can put them back. The "settings
        /// database" collection keeps these tests from running alongside the other class that
        /// changes them.
        /// </summary>
        readonly string oldConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        readonly string oldServices = Environment.GetEnvironmentVariable("SERVICES_STATE_FOLDER");
        readonly object oldDataDirectory = AppDomain.CurrentDomain.GetData("DataDirectory");
        readonly ServiceHelper.HandleErrorRequest oldExceptionHandler = ServicesStartManagerFour.exceptionHandler;
        readonly ManualResetEventSlim done = new ManualResetEventSlim();
        readonly int mysqlport;

        public ServprocManagmentTests()
        {
            Directory.CreateDirectory(Path.Combine(root, "services"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", root);
            Environment.SetEnvironmentVariable("SERVICES_STATE_FOLDER", Path.Combine(root, "services"));
            // This must come after XDG_CONFIG_HOME is set, because Mono takes the user's MAMP
            // folder from it.
            AppDomain.CurrentDomain.SetData("DataDirectory", MAMPCore.Settings.Settings.GetCurrentUserMAMPFolder());
            MAMPCore.Settings.Settings.CurrentUserSqlLiteSettingsDBCheckAndCreate();

            // Seven distinct ports that are free now, so the controller's port check passes. The
            // MySQL port is kept so one test can occupy it.
            int[] ports = StackFixture.FreePorts(7);
            using (var model = new Model())
            {
                AppSettings s = model.AppSettingsData.First();
                s.apacheport = ports[0];
                s.sslport = ports[1];
                s.mysqlport = mysqlport = ports[2];
                s.NginxPort = ports[3];
                s.NginxSSLport = ports[4];
                s.memcachePort = ports[5];
                // The SMTP port is stored as text.
                s.smtpport = ports[6].ToString();
                s.ActivateApache = s.ActivateNginx = s.ActivateMySQL = s.ActivateDynDNS = s.ActivateMemcached = s.IsSMTPEnabled = true;
                // a host on a dynamic DNS provider makes the DNS service needed
                model.VirtualHostsData.First().dnsprovider = 1;
                model.SaveChanges();
            }
            // Every state file exists and reads Stopped before a test, MAMPPRO included. A file's
            // content is the service's state.
            foreach (string service in StartOrder.Concat(new[] { "MAMPPRO" }))
            {
                SetService(service, "Stopped");
            }
        }

        [Fact]
        public void StartRunsTheEnabledServicesAndStopStopsAllOfThem()
        {
            // The controller calls done.Set when it has finished. The wait fails the test after 30
            // seconds instead of hanging.
            new ServiceController(done.Set, null).StartCheckingPortsAndStartServers();
            Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
            Assert.All(StartOrder, s => Assert.Equal("Running", Service(s)));
            Assert.Equal("Stopped", Service("MAMPPRO"));

            // MAMPPRO is set to Running so the stop can be seen to stop it as well. The event is
            // reset before its second use.
            SetService("MAMPPRO", "Running");
            done.Reset();
            new ServiceController(done.Set, null).StopServices();
            Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
            Assert.All(StartOrder.Concat(new[] { "MAMPPRO" }), s => Assert.Equal("Stopped", Service(s)));
        }

        [Fact]
        public void ABusyPortStopsTheStartWithItsMessage()
        {
            // Holding the MySQL port makes the port check fail. The start then throws at once and
            // never reports done.
            var listener = new TcpListener(IPAddress.Loopback, mysqlport);
            listener.Start();
            try
            {
                var controller = new ServiceController(done.Set, null);
                Exception e = Assert.ThrowsAny<Exception>(() => controller.StartCheckingPortsAndStartServers());
                Assert.StartsWith("One of the needed application ports (mysql port " + mysqlport + ") is in use", e.Message);
            }
            finally
            {
                listener.Stop();
            }
            // Nothing was started, and the done callback never ran.
            Assert.False(done.IsSet);
            Assert.All(StartOrder, s => Assert.Equal("Stopped", Service(s)));
        }

        [Fact]
        public void AServiceThatDoesNotStartEndsTheStartInItsPlace()
        {
            File.Delete(Path.Combine(root, "services", "MAMPPRO-MySQL"));
            Exception failure = null;
            // The static handler is put back in Dispose.
            ServicesStartManagerFour.exceptionHandler = e => { failure = e; done.Set(); };

            // StartServices skips the port check, and no callbacks are given. The handler is the
            // only signal here.
            new ServiceController(null, null).StartServices();
            Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
            Assert.Equal("ServiceStartFailed:<MAMPPRO-MySQL>", failure.Message);
            // The services after MySQL in the start order were never started.
            Assert.Equal(new[] { "Running", "Running", "Stopped", "Stopped", "Stopped" },
                new[] { "MAMPPRO-Apache", "MAMPPRO-Nginx", "MAMPDNS", "emailrelay", "MAMPPRO-Memcached" }.Select(Service));
        }

        /// <summary>
        /// Save's ChangeServicesStartupType, with an sc.exe on the PATH that notes its arguments:
        /// the DNS service starts with Windows for "Start with system" (2) only, not for Off (0).
        /// </summary>
        [Fact]
        public void OnlyStartWithSystemMakesTheDnsServiceStartWithWindows()
        {
            string path = Environment.GetEnvironmentVariable("PATH");
            // A shell script named sc.exe that appends its arguments to sc.log, one call per line.
            File.WriteAllText(Path.Combine(root, "sc.exe"), "#!/bin/sh\necho \"$@\" >> " + root + "/sc.log\n");
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(root, "sc.exe")).WaitForExit();
            // Prepended, so this sc.exe is found before any other. The finally block restores PATH
            // even if a call throws.
            Environment.SetEnvironmentVariable("PATH", root + ":" + path);
            try
            {
                foreach (int type in new[] { 0, 1, 2 })
                    ServicesStartManagerFour.ChangeServicesStartupType(System.ServiceProcess.ServiceStartMode.Manual, type, false);
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
            // Only the MAMPDNS lines are kept, since other services' sc calls land in the same
            // log. Types 0 and 1 both give demand.
            Assert.Equal(new[] { "config MAMPDNS start= demand", "config MAMPDNS start= demand", "config MAMPDNS start= auto" },
                File.ReadAllLines(Path.Combine(root, "sc.log")).Where(l => l.StartsWith("config MAMPDNS ")));
        }

        void SetService(string name, string state) => File.WriteAllText(Path.Combine(root, "services", name), state);

        /// <summary>
        /// Trim, so a trailing newline in a state file does not break the comparison.
        /// </summary>
        string Service(string name) => File.ReadAllText(Path.Combine(root, "services", name)).Trim();

        public void Dispose()
        {
            ServicesStartManagerFour.exceptionHandler = oldExceptionHandler;
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfigHome);
            Environment.SetEnvironmentVariable("SERVICES_STATE_FOLDER", oldServices);
            AppDomain.CurrentDomain.SetData("DataDirectory", oldDataDirectory);
            // A folder that cannot be deleted must not fail the test.
            try { Directory.Delete(root, true); } catch (Exception) { }
        }
    }
}
