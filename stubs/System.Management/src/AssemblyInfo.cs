// Stand-in for System.Management's assembly identity: the framework's name and version, so callers bind here.
using System.Reflection;

[assembly: AssemblyTitle("System.Management")]
[assembly: AssemblyDescription("Stand-in for WMI, answering Win32_Process queries from /proc")]
[assembly: AssemblyVersion("4.0.0.0")]
[assembly: AssemblyFileVersion("4.0.0.0")]
