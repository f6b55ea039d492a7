using System;
using System.Linq;
using System.Windows.Forms;
using Logger;
using MAMPCore;
using MAMPCore.Utility;
using MAMPCore.Settings;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Text.RegularExpressions;

namespace MAMPROSysTray
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // DataDirectory must be set before anything opens the database, because the settings
            // connection resolves its path from it.
            AppDomain.CurrentDomain.SetData("DataDirectory", Settings.GetCurrentUserMAMPFolder());
            // A user who starts the tray before the control panel has no settings database yet.
            Settings.CurrentUserSqlLiteSettingsDBCheckAndCreate();
            string logfile = FileManager.ClearExcessBackSlashes(Settings.GetBaseMampPath()+"logs\\systray.log");
            LoggerToFile log = new LoggerToFile(logfile);
            
            string thisprocessname = Process.GetCurrentProcess().ProcessName;
            log.Add2Log("I", "MAMPPRO Sys Tray ProcessName: "+ thisprocessname);
            bool multiinstance = false;
            // The count includes this process, so more than one same-named process means another
            // instance is already running.
            if (CountProcessesRunning(thisprocessname) > 1)
                multiinstance = true;

            if (multiinstance)
            {
              log.Add2Log("I", "Shutting down, multiple instances of MAMPPRO Sys Tray are not allowed.");
              return;
            }

            using (MAMPSysTrayIcon icon = new MAMPSysTrayIcon(log))
          {
                icon.Display();

              // Application.Run has no main form and returns only when Application.Exit is called;
              // disposing the icon afterwards stops the polling threads.
              Application.Run();
          }
        }

        /// <summary>
        /// The processes that run this program. Mono names its own process after the program but
        /// every other Mono process after Mono, so the processes are told by WMI (Win32_Process):
        /// the same executable as this process (this program, or the runtime such as mono that
        /// runs it), with this program's exe as its command line's program or, after a runtime,
        /// as its first argument that is no option.
        /// </summary>
        static int CountProcessesRunning(string processname)
        {
            string executable = Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName);
            using (var searcher = new ManagementObjectSearcher("SELECT ExecutablePath, CommandLine FROM Win32_Process"))
            {
                return searcher.Get().Cast<ManagementBaseObject>().Count(p =>
                {
                    if (!string.Equals(Path.GetFileName(p["ExecutablePath"] as string ?? ""), executable, StringComparison.OrdinalIgnoreCase))
                        return false;
                    var args = Regex.Matches(p["CommandLine"] as string ?? "", "\"[^\"]*\"|\\S+").Cast<Match>().Select(m => m.Value.Trim('"')).ToList();
                    var program = args.Take(1).Concat(args.Skip(1).Where(a => !a.StartsWith("-")).Take(1));
                    return program.Any(a => Path.GetFileNameWithoutExtension(FileManager.LocalPath(a)) == processname);
                });
            }
        }
    }
}
