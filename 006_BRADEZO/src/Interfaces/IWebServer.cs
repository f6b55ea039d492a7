using MAMPCore.Utility;

namespace MAMPCore.Interfaces
{
    /// <summary>
    /// A web server of the stack (Apache, or nginx with PHP FastCGI) that the start and stop
    /// chains of ProccessStartManager drive; after its own step it hands on to the entity set as
    /// next.
    /// </summary>
    public interface IWebServer
    {
        bool IsRunning();
        void StartProcesses();
        void StopProcesses();
        void SetNextProgramEntity(ServiceHelper.HandleRequest request);
    }
}
