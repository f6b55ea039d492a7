using System;
using System.Diagnostics;
using System.Threading;
using MAMPCore.Utility;
using Xunit;

namespace MAMP.Tests
{
    /// <summary>
    /// The Memcached page's stats and flush: the commands its view model sends through TelnetClient,
    /// against a memcached of Debian's package started for each test.
    /// </summary>
    public sealed class MemcachedTests : IDisposable
    {
        readonly int port;
        readonly Process memcached;

        public MemcachedTests()
        {
            port = StackFixture.FreePorts(1)[0];
            memcached = Process.Start(new ProcessStartInfo("memcached", "-u root -l 127.0.0.1 -p " + port) { UseShellExecute = false });
            for (int i = 0; i < 50 && !NetworkHelper.CheckIfLocalPortIsOpen(port); i++) Thread.Sleep(100);
        }

        public void Dispose()
        {
            memcached.Kill();
            memcached.WaitForExit();
        }

        [Fact]
        public void StatsAndFlushAnswerFromTheServer()
        {
            new TelnetClient("localhost", port).SendCommand("set page 0 0 4\r\ntext\r\n");

            Assert.Contains("STAT curr_items 1", new TelnetClient("localhost", port).SendCommand("stats\n"));
            Assert.Contains("OK", new TelnetClient("localhost", port).SendCommand("flush_all\n"));
            Assert.Equal("END\r\n", new TelnetClient("localhost", port).SendCommand("get page\r\n"));
        }
    }
}
