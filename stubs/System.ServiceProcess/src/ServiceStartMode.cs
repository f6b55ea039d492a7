// Stand-in for System.ServiceProcess.ServiceStartMode: a service's start type (Win32 SERVICE_*_START values).
namespace System.ServiceProcess
{
    public enum ServiceStartMode
    {
        Boot = 0,
        System = 1,
        Automatic = 2,
        Manual = 3,
        Disabled = 4,
    }
}
