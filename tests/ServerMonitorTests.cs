using System;
using System.Diagnostics;
using System.Threading;
using Infrastructure.Utility;
using Xunit;

namespace MAMP.Tests
{
    /// <summary>
    /// The control panel's status lights: MonitorServerActivity runs the panel's status handler
    /// (which reads the services and processes) every few seconds, except while the app works.
    /// </summary>
    public class ServerMonitorTests
    {
        [Fact]
        public void TheMonitorPollsEveryIntervalButNotWhileTheAppWorks()
        {
            int polls = 0;
            var monitor = new MonitorServerActivity(null, 1, () => Interlocked.Increment(ref polls));
            monitor.PushAction(true);
            Thread.Sleep(2500);
            Assert.Equal(0, polls);

            monitor.PushAction(false);
            var watch = Stopwatch.StartNew();
            while (polls < 2 && watch.Elapsed < TimeSpan.FromSeconds(5))
                Thread.Sleep(100);
            monitor.PushAction(true);
            Assert.True(polls >= 2, "polls: " + polls);
        }
    }
}
