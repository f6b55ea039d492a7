using System.Threading;
using MAMPCore.Interfaces;
using MAMPCore.Model;

namespace MAMPCore.Utility
{
    /// <summary>
    /// What the web servers share: the PHP FastCGI settings, the entity started next, and the
    /// start and stop of a server of the servers list, whose state follows the processes (it
    /// waits up to ten seconds for them).
    /// </summary>
    public abstract class BaseWebServer
    {
        protected string PhpVersion { get; set; }
        protected string PhpConf { get; set; }
        protected string PhpHost { get; set; }
        protected int PhpCGIPort { get; set; }

        protected ServiceHelper.HandleRequest request;

        public void StartProcesses(Server server)
        {
            IWebServer self = (IWebServer)this;
            self.StartProcesses();
            SetState(server, self, true);
        }

        public void StopProcesses(Server server)
        {
            IWebServer self = (IWebServer)this;
            self.StopProcesses();
            SetState(server, self, false);
        }

        private static void SetState(Server server, IWebServer self, bool running)
        {
            for (int i = 0; i < 20 && self.IsRunning() != running; i++)
            {
                Thread.Sleep(500);
            }
            if (server != null)
                server.serverstate = self.IsRunning() ? ServerState.Running : ServerState.NotRunning;
        }
    }
}
