using System;
using System.Linq;
using System.Windows.Forms;
using Logger;
using MAMPCore;
using MAMPCore.Utility;
using MAMPCore.Settings;
using System.Diagnostics;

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
            string logfile = FileManager.ClearExcessBackSlashes(Settings.GetBaseMampPath()+"logs\\systray.log");
            LoggerToFile log = new LoggerToFile(logfile);
            
            string thisprocessname = Process.GetCurrentProcess().ProcessName;
            log.Add2Log("I", "MAMPPRO Sys Tray ProcessName: "+ thisprocessname);
            bool multiinstance = false;
            // The count includes this process, so more than one same-named process means another
            // instance is already running.
            if (Process.GetProcesses().Count(p => p.ProcessName == thisprocessname) > 1)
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
    }
}
