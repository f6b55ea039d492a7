/*
 * Reports whether MAMP servers or MAMP apps are running, reading ports and paths from the Apache
 * and MySQL config files under the MAMP base path. CheckRunnig combines an app check, a web server
 * check and a MySQL process check into 2 or 0. CheckServices returns 1 as soon as any of seven
 * named services is active. The web server check reads the WebServer setting and lets
 * ChooseWebServer build an nginx or Apache checker.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace checkMAMPservers
{
    class ProcessChecker
    {
        /// <summary>
        /// Parser over the Apache and MySQL config files, built once in the constructor and used by
        /// CheckRunnig for the MySQL data directory.
        /// </summary>
        private Parser parse { get; set; }

        public ProcessChecker()
        {
            parse = new Parser(Settings.GetBaseMampPath() + Constants.apacheconfpath, Settings.GetBaseMampPath() + Constants.mysqlconfpath);
        }

        /// <summary>
        /// Returns 2 if any MAMP app, the configured web server or a MySQL process tied to the
        /// configured data directory is running, else 0; all three checks run before the results
        /// are combined.
        /// </summary>
        public int CheckRunnig()
        {
            bool pmampApps = ProccessStartManager.CheckAnyMAMPandPROappIsRunnig();
            bool pwebServer = CheckWebServer();
            bool pmysql = ProccessHelper.IsProcessActiveByName(Constants.PROC_MYSQL, false, true, parse.GetMySQLDataDirFromConf());
            if (pmampApps | pwebServer | pmysql)
                return 2;
            else
                return 0;
        }

        /// <summary>
        /// Queries the services in a fixed order and returns 1 at the first active one, so later
        /// ones are not queried; returns 0 only when none of the seven is active.
        /// </summary>
        public int CheckServices()
        {
            if (ServiceHelper.IsServiceActive(Constants.apacheservicename))
            {
                return 1;
            }
            else if (ServiceHelper.IsServiceActive(Constants.servicenamenginx))
            {
                return 1;
            }
            else if (ServiceHelper.IsServiceActive(Constants.mysqlservicename))
            {
                return 1;
            }
            else if (ServiceHelper.IsServiceActive(Constants.servicenamemamppro))
            {
                return 1;

            }
            else if (ServiceHelper.IsServiceActive(Constants.serviceNameMampDNS))
            {
                return 1;

            }
            else if (ServiceHelper.IsServiceActive(Constants.servicenameemailrelay))
            {
                return 1;
            }
            else if (ServiceHelper.IsServiceActive(Constants.serviceNameMemcached))
            {
                return 1;
            }

            return 0;
        }

        #region webserver staff
      

        private bool CheckWebServer()
        {
            Parser parse = new Parser(Settings.GetBaseMampPath() + Constants.apacheconfpath, Settings.GetBaseMampPath() + Constants.mysqlconfpath);
            string mampapppath = Settings.GetBaseMampPath() + "MAMP.exe.config";

            // The WebServer value from MAMP.exe.config decides which server type is checked.
            string ws = FileManager.GetValueFromMAMPAppConfFile("WebServer", mampapppath);
            IWebServer webServer = ChooseWebServer(ws, parse);

            if (webServer.IsRunning())
                return true;
            else
                return false;
        }
        protected IWebServer ChooseWebServer(string serverName, Parser parse)
        {
            IWebServer webserver = null;
            // Any value other than the nginx constant, including an empty setting, falls through
            // to Apache.
            if (serverName == Constants.nginx_app)
            {
                int nginx_port = parse.getNginxListenPort();
                string php_version = parse.GetPHPversion();
                // The php.ini path joins the base path, main config folder and PHP version folder,
                // with excess backslashes cleared.
                webserver = new NginxWebServer("127.0.0.1", nginx_port, 9100, php_version, FileManager.ClearExcessBackSlashes(Settings.GetBaseMampPath() + Constants.mainconfPath + php_version + "\\php.ini"));

            }
            else
            {
                int _apache_port = 80;
                int.TryParse(parse.getApachePortFromConf(), out _apache_port);
                webserver = new ApacheWebServer(_apache_port);
            }

           return webserver;
        }
        #endregion



        /// <summary>
        /// Finds a line reading port, two tabs, '=', spaces and digits, and returns the digits; for
        /// "\nport\t\t= 3306" it returns "3306", and it returns an empty string when nothing
        /// matches or the number does not fit an int.
        /// </summary>
        public static string GetMySQLPortFromConf(string mysqlConfText)
        {
            Match m = Regex.Match(mysqlConfText, @"[\r\n]port\t\t= +([0-9]+)");
            if (m.Success)
            {
                Debug.WriteLine(m.Value);
                Match mm = Regex.Match(m.Value.ToString(), @"(\d+)");
                if (mm.Success)
                {
                    try
                    {
                        int mysql_port_from_port_string = int.Parse(mm.Value);
                        return mysql_port_from_port_string.ToString();
                    }
                    catch (Exception ex)
                    {
                        ex.Message.ToString();
                    }
                }
            }

            return string.Empty;
        }

        private static void DoProcessStopping(int mysqlport)
        {
            ProccessStartManager.StopAllMAMPFreeProcessesBlockUI(mysqlport);
        }
    }

}
