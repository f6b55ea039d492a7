// Stand-in for System.ServiceProcess's assembly identity: the framework's name and version, so callers bind here.
using System.Reflection;

[assembly: AssemblyTitle("System.ServiceProcess")]
[assembly: AssemblyDescription("Stand-in for the Windows service manager, keeping service states in files")]
[assembly: AssemblyVersion("4.0.0.0")]
[assembly: AssemblyFileVersion("4.0.0.0")]
