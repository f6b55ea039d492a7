/*
 * Runs one of two shutdown tasks, chosen by the first command-line argument: "stop" halts MAMP
 * processes through Stopper, and "syspath" clears paths through SysPathWriter. Each run writes a
 * start and a finish log line. A missing or unrecognised argument produces only those two lines.
 */
using System;
using System.IO;
using System.Linq;
using MAMPCore;
using MAMPCore.Settings;
using MAMPCore.Utility;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using MAMPCore.Enums;
using System.Collections.Generic;
namespace stopProcesses
{
    class Program
    {


        static void Main(string[] args)
        {

            SimpleLogger.Add2LogDirectly("stopProcess process is started.");
			if (args.Count () > 0)
			{
				// The match is exact and case-sensitive after trimming, so "Stop" or "STOP"
				// matches neither branch.
				if (args[0].ToString () .Trim () == "stop")
				{
					SimpleLogger.Add2LogDirectly("stopProcess argument is stop.");
					try
					{
						Console.WriteLine("Stopping MAMP processes...");
						SimpleLogger.Add2LogDirectly("stopProcess is stopping MAMP processes...");
						Stopper stopper = new Stopper();
						stopper.DoStopping();
					}
					catch (Exception ex)
					{
						ex.Message.ToString();
						// Only a fixed message is logged, not the exception details, and execution
						// continues to the finish log line.
						SimpleLogger.Add2LogDirectly("Error - could not stop services in stopproceses.");
					}
				}
			else if (args[0].ToString().Trim() == "syspath")
				{
					Console.WriteLine("Clearing enviroment variables.");
					SimpleLogger.Add2LogDirectly("Clearing enviroment variables.");
					SysPathWriter syspathclr = new SysPathWriter();
					syspathclr.ClearAllPaths();
					SimpleLogger.Add2LogDirectly("Finished clearing enviroment variables.");
					Console.WriteLine("Finished clearing enviroment variables.");
				}
			}

			SimpleLogger.Add2LogDirectly("stopProcess process is finished.");

        }
	}
}
