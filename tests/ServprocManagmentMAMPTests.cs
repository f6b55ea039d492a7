/*
 * Tests the services stop chain of ServiceController and ServicesStartManager against one state
 * file per service in a fixture folder. Services fills every service in Order with a state and
 * points this process's SERVICES_STATE_FOLDER at the folder. Pipe can turn a state file into a
 * named pipe, which makes the chain stop and wait at that service. Answer then chooses what the
 * chain reads there and what the file holds afterwards, so a test can change a service between its
 * check and its stop, or inspect the earlier services while the chain is held.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using servprocManagmentBRIDATIA;
using servprocManagmentMAMP;
using Xunit;

namespace MAMP.Tests
{
    /// <summary>
    /// servprocManagmentMAMP (servprocManagmentBRIDATIA): its stop chain, run in this process against the service
    /// stand-in, whose folder this process's SERVICES_STATE_FOLDER names (in-process users of it
    /// share this collection, so they do not run in parallel).
    /// </summary>
    [Collection("SERVICES_STATE_FOLDER")]
    public class ServprocManagmentMAMPTests
    {
        /// <summary>The services in the order the chain handles them.</summary>
        static readonly string[] Order =
        {
            Constants.apacheservicename, Constants.mysqlservicename, Constants.servicenamemamppro,
            Constants.serviceNameMampDNS, Constants.servicenameemailrelay,
        };

        /// <summary>
        /// Ten seconds, the same limit Answer puts on its script through timeout.
        /// </summary>
        static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        static string State(StackFixture stack, string service) => File.ReadAllText(Path.Combine(stack.Services, service));

        /// <summary>
        /// Setting the variable for the whole process is what forces this class into a shared
        /// collection. Each state is written without a newline, so State returns it unchanged.
        /// </summary>
        static StackFixture Services(string status)
        {
            var stack = new StackFixture();
            Environment.SetEnvironmentVariable("SERVICES_STATE_FOLDER", stack.Services);
            foreach (string service in Order)
                File.WriteAllText(Path.Combine(stack.Services, service), status);
            return stack;
        }

        /// <summary>
        /// Makes a service's state a pipe: the chain's first read of it then waits for Answer.
        /// </summary>
        static void Pipe(StackFixture stack, string service)
        {
            string path = Path.Combine(stack.Services, service);
            // mkfifo needs the path to be free, so the plain file is deleted first. Opening the
            // pipe for reading blocks until a writer opens it, which holds the chain at this
            // service.
            File.Delete(path);
            using (var p = Process.Start(new ProcessStartInfo("mkfifo", path) { UseShellExecute = false })) p.WaitForExit();
        }

        /// <summary>
        /// Waits (10 s at most) until the chain reads the service's pipe, puts a plain state file
        /// holding <paramref name="after"/> in its place and hands the reader <paramref name="read"/>.
        /// </summary>
        static bool Answer(StackFixture stack, string service, string read, string after)
        {
            string path = Path.Combine(stack.Services, service);
            // $0 is the path passed after the script. exec 3> opens the pipe for writing and
            // blocks until the chain opens it. The after state is then moved over the path: mv
            // replaces the name, but the pipe already open stays usable. Finally read is written
            // into the pipe and reaches the chain.
            string script = "exec 3>\"$0\"; echo " + after + " >\"$0.new\"; mv \"$0.new\" \"$0\"; echo " + read + " >&3";
            // timeout kills the script after 10 s if the chain never opens the pipe. The exit code
            // is then nonzero and Answer returns false.
            var psi = new ProcessStartInfo("timeout", "10 sh -c '" + script + "' " + path) { UseShellExecute = false };
            using (var p = Process.Start(psi))
            {
                p.WaitForExit();
                return p.ExitCode == 0;
            }
        }

        [Fact]
        public void StopButtonStopsAllServices()
        {
            using (var stack = Services("Running"))
            {
                var ok = new ManualResetEventSlim();
                bool failed = false;
                // As MainWindow.stop_Click does.
                new servprocManagmentBRIDATIA.Utility.ServiceController(ok.Set, (app, port) => failed = true).StopServices();

                // The success callback must come within 10 s, with no failure reported and every
                // service reading Stopped.
                Assert.True(ok.Wait(Wait));
                Assert.False(failed);
                foreach (string service in Order)
                    Assert.Equal("Stopped", State(stack, service));
            }
        }

        [Fact]
        public void AStopThatFailsIsShownAsFailed()
        {
            using (var stack = Services("Running"))
            {
                Pipe(stack, Constants.mysqlservicename);
                var failed = new ManualResetEventSlim();
                bool ok = false;
                new servprocManagmentBRIDATIA.Utility.ServiceController(() => ok = true, (app, port) => failed.Set()).StopServices();

                // MySQL reads as running at the check, then its state cannot be read by the stop.
                Assert.True(Answer(stack, Constants.mysqlservicename, "Running", "Unreadable"));
                Assert.True(failed.Wait(Wait));
                Assert.False(ok);
            }
        }

        [Fact]
        public void EachServiceIsReachedOnlyOnceThoseBeforeItAreStopped()
        {
            using (var stack = Services("Running"))
            {
                // Every service is a pipe, so the chain halts at each in turn. After service i is
                // answered, every service before it must already read Stopped, which shows the
                // services are reached one by one in Order.
                foreach (string service in Order)
                    Pipe(stack, service);
                var finished = new ManualResetEventSlim();
                new ServicesStartManager(finished.Set, true).StopServices(null);

                for (int i = 0; i < Order.Length; i++)
                {
                    Assert.True(Answer(stack, Order[i], "Running", "Running"), "the chain did not reach " + Order[i]);
                    for (int j = 0; j < i; j++)
                        Assert.Equal("Stopped", State(stack, Order[j]));
                }
                Assert.True(finished.Wait(Wait));
                Assert.Equal("Stopped", State(stack, Order[Order.Length - 1]));
            }
        }

        [Fact]
        public void ServicesNotInstalledOrNotRunningArePassedOver()
        {
            using (var stack = Services("Running"))
            {
                // Apache has no state file and the service after MySQL is StopPending. Both are
                // passed over, StopPending stays untouched, and the remaining services are
                // stopped.
                File.Delete(Path.Combine(stack.Services, Constants.apacheservicename));
                File.WriteAllText(Path.Combine(stack.Services, Constants.servicenamemamppro), "StopPending");
                var finished = new ManualResetEventSlim();
                new ServicesStartManager(finished.Set, true).StopServices(null);

                Assert.True(finished.Wait(Wait));
                Assert.Equal("StopPending", State(stack, Constants.servicenamemamppro));
                Assert.Equal("Stopped", State(stack, Constants.mysqlservicename));
                Assert.Equal("Stopped", State(stack, Constants.serviceNameMampDNS));
                Assert.Equal("Stopped", State(stack, Constants.servicenameemailrelay));
            }
        }

        [Fact]
        public void ServiceStoppingBetweenCheckAndStopHaltsTheChainUnfinished()
        {
            using (var stack = Services("Running"))
            {
                // Only MySQL is a pipe. It reads Running at the check, then the file says Stopped.
                // The chain ends through the StopServices callback without calling the finish
                // callback, Apache before it is stopped, and later services stay Running.
                Pipe(stack, Constants.mysqlservicename);
                bool finished = false;
                var ended = new ManualResetEventSlim();
                new ServicesStartManager(() => finished = true, true).StopServices(done => ended.Set());

                // MySQL reads as running at the check, then has stopped by itself.
                Assert.True(Answer(stack, Constants.mysqlservicename, "Running", "Stopped"));
                Assert.True(ended.Wait(Wait));
                Assert.False(finished);
                Assert.Equal("Stopped", State(stack, Constants.apacheservicename));
                Assert.Equal("Running", State(stack, Constants.servicenamemamppro));
                Assert.Equal("Running", State(stack, Constants.servicenameemailrelay));
            }
        }
    }
}
