// Stand-in for WindowsBase's assembly identity: the framework's name and version, so callers bind here.
using System.Reflection;

[assembly: AssemblyTitle("WindowsBase")]
[assembly: AssemblyDescription("Stand-in for WPF's Dispatcher, running delegates on a WinForms UI thread")]
[assembly: AssemblyVersion("4.0.0.0")]
[assembly: AssemblyFileVersion("4.0.0.0")]
