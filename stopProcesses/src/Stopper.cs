/*
 * Stops MAMP executables, then reads the MySQL config file to find the port and passes it to the
 * routine that stops the remaining processes. GetMySQLPortFromConf returns an empty string when it
 * finds no port line, and DoStopping then falls back to 3306.
 */
using System;
using System.Text.RegularExpressions;
using System.Diagnostics;
using MAMPCore;
using MAMPCore.Settings;
using MAMPCore.Enums;
using MAMPCore.Utility;
namespace stopProcesses
{
	public class Stopper
	{
		public Stopper ()
		{
		}

		public void DoStopping ()
		{
			string pathToMysqlConf = Settings.GetBaseMampPath () + Constants.mysqlconfpath;
			pathToMysqlConf = FileManager.ClearExcessBackSlashes (pathToMysqlConf);
			string mysqlport = string.Empty;
            // Executables are stopped before the config file is read, so the port is only needed
            // for the second stopping step.
            ProccessStartManager.StopAllMAMPExesBlockUI();
            mysqlport = GetMySQLPortFromConf (FileManager.LoadTextFromFile (pathToMysqlConf));
            
			if (string.IsNullOrEmpty(mysqlport))
			{
				SimpleLogger.Add2LogDirectly("Mysqlport is empty. Set to default 3306.");
				mysqlport = "3306";
			}
			int mysqlporttry;
			// Both branches pass exactly one port. Any string that does not parse also falls back
			// to 3306.
			if (int.TryParse(mysqlport, out mysqlporttry))
			{
				DoProcessStopping(mysqlporttry);
			}
			else
			{
				DoProcessStopping(3306);
			}
        }

		public static string GetMySQLPortFromConf (string mysqlConfText)
		{
			// The port line must follow a newline and read "port", exactly two tabs, "=" and one
			// or more spaces. For example, "\nport\t\t= 3310" matches, but "port = 3310" or a port
			// line at the very start of the text does not. Only the first match is used.
			var portRegex = "[\\r\\n]port\t\t= +([0-9]+)";//newline+port+2*tab+equalssign+space
			//port		= 3310
			Match m = Regex.Match (mysqlConfText, portRegex);
			if (m.Success)
			{
				Debug.WriteLine (m.Value);
				// Takes the first run of digits in the matched text, e.g. "3310" from "\nport\t\t=
				// 3310".
				var portNumberRegEx = @"(\d+)";
				Match numbmatch = Regex.Match (m.Value.ToString (), portNumberRegEx);
				if (numbmatch.Success)
				{
					try
					{
						// A digit run too large for an int throws here and the method returns
						// empty. Parsing also drops leading zeros, so "03310" becomes "3310".
						int numefromstirng = int.Parse (numbmatch.Value);
						return numefromstirng.ToString ();
					}
					catch (Exception ex)
					{
						var message = ex.Message.ToString ();
					}
				}
			}
			return string.Empty;
		}


        static void DoProcessStopping(int mysqlport)
        {
            ProccessStartManager.StopAllMAMPFreeProcessesBlockUI(mysqlport);
        }
    }
}
