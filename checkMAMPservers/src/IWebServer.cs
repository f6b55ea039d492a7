using System;

namespace checkMAMPservers
{
    /// <summary>
    /// A web server of the stack (Apache, or nginx with PHP FastCGI) that the start and stop
    /// chains drive; after its own step it hands on to the entity set as next.
    /// </summary>
    public interface IWebServer
    {
        int GetPort();
        string GetName();
        bool IsRunning();
        void StartProcesses();
        void StopProcesses();
        void OperationSuccess();
        void OperationFailed();
        void OperationException(Exception exc);
        void SetNextProgramEntity(ServiceHelper.HandleRequest request);
        void StartNextOperation();
    }
}
