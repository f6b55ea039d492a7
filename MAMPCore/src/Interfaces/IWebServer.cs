using MAMPCore.Model;
using MAMPCore.Utility;

namespace MAMPCore.Interfaces
{
    /// <summary>
    /// A web server of the stack (Apache, or nginx with PHP FastCGI) that the start and stop
    /// chains of ProccessStartManager drive; after its own step it hands on to the entity set as
    /// next. Given a server of the servers list, a start or stop also sets that server's state.
    /// </summary>
    public interface IWebServer
    {
        string GetName();
        bool IsRunning();
        void StartProcesses();
        void StopProcesses();
        void StartProcesses(Server server);
        void StopProcesses(Server server);
        void SetNextProgramEntity(ServiceHelper.HandleRequest request);
    }
}
