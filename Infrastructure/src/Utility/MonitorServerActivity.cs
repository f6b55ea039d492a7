using System.Timers;
using Infrastructure.Services;
using MAMPCore.Utility;

namespace Infrastructure.Utility
{
    /// <summary>
    /// Watches whether the stack's servers run and reports their states to the control panel:
    /// every few seconds it runs the control panel's status handler, which reads each server's
    /// service (and, in process mode, its process) and sets the states of data.ActiveServers.
    /// While the app is working (a start, stop or save: PushAction(true)) no poll runs, so the
    /// states that work sets are not overwritten halfway.
    /// </summary>
    public class MonitorServerActivity
    {
        private readonly ServiceHelper.HandleRequest updateStatuses;
        private readonly Timer timer;
        private volatile bool working;

        /// <summary>
        /// Polls every given number of seconds, from now on; it starts paused while
        /// data.GeneralWorkingState is set.
        /// </summary>
        public MonitorServerActivity(IModel data, int seconds, ServiceHelper.HandleRequest updateStatuses)
        {
            this.updateStatuses = updateStatuses;
            working = data != null && data.GeneralWorkingState;
            timer = new Timer(seconds * 1000);
            timer.Elapsed += (sender, e) => Poll();
            timer.Start();
        }

        /// <summary>
        /// The app's working state (GeneralWorkingStateAggregator): true pauses the polls, false
        /// resumes them.
        /// </summary>
        public void PushAction(bool working)
        {
            this.working = working;
        }

        private void Poll()
        {
            if (working || updateStatuses == null)
                return;
            updateStatuses();
        }
    }
}
