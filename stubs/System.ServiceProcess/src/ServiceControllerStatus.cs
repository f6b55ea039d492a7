// Stand-in for System.ServiceProcess.ServiceControllerStatus: the states a service reports (Win32 SERVICE_* values).
namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7,
    }
}
