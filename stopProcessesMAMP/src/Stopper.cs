/*
 * Shuts down MAMP processes in two stages. It first ends the MAMP executables. It then reads the
 * MySQL config file under the MAMP base path, takes the port from it, and stops the remaining
 * processes for that port. A missing or unparsable port falls back to 3306.
 */
namespace stopProcessesMAMP
{
    using System;
    using System.Diagnostics;
    using System.Text.RegularExpressions;


    public class Stopper
    {
        public Stopper()
        {
        }

        public void DoStopping()
        {
            string mysqlconfpath = Settings.GetBaseMampPath() + Constants.mysqlconfpath;
            mysqlconfpath = FileManager.ClearExcessBackSlashes(mysqlconfpath);

            string mysqlport = string.Empty;

            // stop all MAMP exes if the are not stopped
            ProccessStartManager.StopAllMAMPExesBlockUI();

            mysqlport = GetMySQLPortFromConf(FileManager.LoadTextFromFile(mysqlconfpath));

            if (string.IsNullOrEmpty(mysqlport))
            {
                SimpleLogger.Add2LogDirectly("Mysqlport is empty. Set to default 3306.");
                mysqlport = "3306"; // in any case we have to stop mysql. If there is no port in conf file.
            }

            int mysqlport_int;
            if (Int32.TryParse(mysqlport, out mysqlport_int))
            {
                DoProcessStopping(mysqlport_int);
            } else
            {
                // error on parse?? ok then strange!! we stop anyway with the port default 3306
                DoProcessStopping(3306);
            }
           
        }

        public static string GetMySQLPortFromConf(string mysqlConfText)
        {
            // A match needs a line break before "port", two tabs, "=", at least one space, then
            // digits, so "\nport\t\t= 8889" matches but "port = 8889" does not.
            Match mportstring = Regex.Match(mysqlConfText, @"[\r\n]port\t\t= +([0-9]+)");
            if (mportstring.Success)
            {
                Debug.WriteLine(mportstring.Value);
                // The first match includes "port" and the line break, so this second pattern
                // extracts only the digits. Parsing drops leading zeros ("03306" becomes "3306"),
                // and a value too large for int throws, which ends in an empty result.
                Match mport = Regex.Match(mportstring.Value.ToString(), @"(\d+)");
                if (mport.Success)
                {
                    try
                    {
                        int port = int.Parse(mport.Value);
                        return port.ToString();
                    }
                    catch (Exception e)
                    {
                        e.Message.ToString();
                        // do nothing.                                                
                    }

                }
            }
            return String.Empty;
        }


        private static void DoProcessStopping(int mysqlport)
        {
            ProccessStartManager.StopAllMAMPFreeProcessesBlockUI(mysqlport);
        }


    }


}
