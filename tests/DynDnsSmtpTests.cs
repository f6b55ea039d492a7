using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using MAMPCore;
using MAMPCore.Model;
using MAMPCore.Utility;
using Xunit;

namespace MAMP.Tests
{
    /// <summary>
    /// The control panel's DynDNS and SMTP toggles (ToggleDynDNSServerState, ToggleSMTPServerState)
    /// as they call the core, against the service stand-in that this process's
    /// SERVICES_STATE_FOLDER names.
    /// </summary>
    [Collection("SERVICES_STATE_FOLDER")]
    public class DynDnsSmtpTests
    {
        [Fact]
        public void TheDynDNSAndSMTPTogglesStartAndStopTheirServices()
        {
            string old = Environment.GetEnvironmentVariable("SERVICES_STATE_FOLDER");
            using (var stack = new StackFixture())
            {
                Environment.SetEnvironmentVariable("SERVICES_STATE_FOLDER", stack.Services);
                try
                {
                    foreach (string service in new[] { Constants.serviceNameMampDNS, Constants.servicenameemailrelay })
                    {
                        string state = Path.Combine(stack.Services, service);
                        File.WriteAllText(state, "Stopped");
                        var server = new Server { serverstate = ServerState.NotRunning };

                        ServicesStartManagerFour.StartServiceSingleMode(service, server);
                        Assert.True(Until(() => server.serverstate == ServerState.Running), service);
                        Assert.Equal("Running", File.ReadAllText(state).Trim());

                        server.serverstate = ServerState.ServiceStopping;
                        ServicesStartManagerFour.StopServiceSingleMode(service, server);
                        Assert.True(Until(() => server.serverstate == ServerState.NotRunning), service);
                        Assert.Equal("Stopped", File.ReadAllText(state).Trim());
                    }
                }
                finally
                {
                    Environment.SetEnvironmentVariable("SERVICES_STATE_FOLDER", old);
                }
            }
        }

        static bool Until(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(10)) Thread.Sleep(50);
            return condition();
        }
    }
}
