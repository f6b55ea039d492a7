using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MAMPCore.Model;
using MAMPCore.Utility;

namespace MAMPCore
{
    /// <summary>
    /// Writes the servers' configuration of the install folder from the settings database (the
    /// active configuration and the hosts) and the templates (ConfManager): Apache's httpd.conf
    /// and httpd-ssl.conf, nginx.conf, the php.ini of each PHP version and MySQL's my.ini.
    /// </summary>
    public class ConfiguratorFour
    {
        /// <summary>
        /// Where the configuration lies below the install folder: conf\ of the install itself.
        /// </summary>
        public static string pathToPublicDir = string.Empty;

        private string allUsersFolder;
        private int configurationId;
        private bool writeHosts;
        private bool writeMySQL;
        private string mysqlBinFolder;
        private string mysqlDataFolder;

        /// <summary>
        /// allUsersFolder is MAMP PRO's folder for all users, whose db\mysql\ holds MySQL's data.
        /// </summary>
        public ConfiguratorFour(string allUsersFolder, bool isPro)
            : this(allUsersFolder, isPro, 0, true, true, null, null)
        {
        }

        /// <summary>
        /// configurationId 0 is the active configuration. writeHosts and writeMySQL choose the
        /// web server and PHP files and the MySQL file that LoadAppPredefineds writes; the MySQL
        /// bin and data folders, when given, take the place of bin\mysql\bin\ and the data folder
        /// of allUsersFolder.
        /// </summary>
        public ConfiguratorFour(string allUsersFolder, bool isPro, int configurationId, bool writeHosts, bool writeMySQL, string mysqlBinFolder, string mysqlDataFolder)
        {
            this.allUsersFolder = allUsersFolder;
            this.configurationId = configurationId;
            this.writeHosts = writeHosts;
            this.writeMySQL = writeMySQL;
            // With no bin folder given, the one the settings name for the main MySQL app is used.
            this.mysqlBinFolder = mysqlBinFolder ?? Settings.Settings.GetPathMySQLBinFolder(Constants.APP_MYSQL);
            // allUsersFolder is joined without a separator, so it has to end with a backslash.
            this.mysqlDataFolder = mysqlDataFolder ?? allUsersFolder + @"db\mysql\";
        }

        /// <summary>
        /// The current user's key of the program (below HKEY_CURRENT_USER).
        /// </summary>
        public static string GetRegistryPathForMAMPPRO()
        {
            return Constants.registrySoftwareBranch + @"\" + Constants.companyName + @"\" + Constants.appName + @"\";
        }

        /// <summary>
        /// Writes all configuration files of the settings.
        /// </summary>
        public void LoadAppPredefineds()
        {
            AppSettings settings = LoadSettings();
            var hostController = new VirtualHostController();
            if (writeHosts)
            {
                WriteApache(settings, hostController);
                WriteNginx(settings, hostController);
                foreach (string version in PHPSettings.InitPhpSettings())
                {
                    FileManager.SaveTextToFileThrowException(ConfManager.GetConfSavePathForApp(Constants.APP_PHP, version),
                        PHPConfiguration(settings, version, ConfManager.GetConfigurationTextForApp(Constants.APP_PHP, version)), true);
                }
                WriteSMTPRelay(settings);
                WritePHPSystemPath(settings);
            }
            if (writeMySQL)
            {
                UpdateMySQLConfigFileForSingleMySQLVersion(Constants.APP_MYSQL, Constants.APP_MYSQL);
            }
        }

        /// <summary>
        /// Writes the my.ini of a MySQL version (mysql, mysql56, ...) from the template of
        /// templateApp, with this configurator's bin and data folders.
        /// </summary>
        public void UpdateMySQLConfigFileForSingleMySQLVersion(string templateApp, string mysqlApp)
        {
            AppSettings settings = LoadSettings();
            // MySQL's basedir is the folder above bin, in forward slashes; only a trailing "/bin"
            // or "/bin/" is cut, e.g. "C:/MAMP/bin/mysql/bin/" gives "C:/MAMP/bin/mysql/". A
            // folder not ending in bin is kept as it is.
            string basedir = Regex.Replace(FileManager.ChangeBackSlashToSlash(mysqlBinFolder), "/bin/?$", "/");
            string text = ConfManager.GetConfigurationTextForApp(templateApp)
                .Replace(Constants.MAMP_mysql_port_MAMP, settings.mysqlport.ToString())
                .Replace("MAMP_MySQL_bind_address_MAMP", settings.localmysqlonly ? "127.0.0.1" : "0.0.0.0")
                .Replace("MAMP_MySQL_basedir_MAMP", basedir)
                .Replace("MAMP_MySQL_datadir_MAMP", FileManager.ChangeBackSlashToSlash(mysqlDataFolder))
                .Replace("MAMP_MySQL_log_error_MAMP", LogPath(settings.mysqlerrorloglocation, @"logs\" + Constants.MySQL_ErrorLog));
            FileManager.SaveTextToFileThrowException(ConfManager.GetConfSavePathForApp(mysqlApp), text, true);
        }

        /// <summary>
        /// Writes the php.ini of one PHP version, named php{version}{suffix}.ini, into the
        /// all-users configuration folder (an installer runs PHP on it).
        /// </summary>
        public void UpdatePHPConfigFileForSinglePHPVersion(string app, string version, KeyValuePair<double, string> versionFolder, string folder, string suffix)
        {
            AppSettings settings = LoadSettings();
            string text = PHPConfiguration(settings, version, ConfManager.GetConfigurationTextForApp(app, version));
            FileManager.SaveTextToFileThrowException(Settings.Settings.GetAllUsersConfFolder() + "php" + version + suffix + ".ini", text, true);
        }

        /// <summary>
        /// The addresses (a host's IP, else *) and ports that the hosts of a web server (0 Apache,
        /// 1 nginx) use, plain or SSL: a host's own port, else the server's port of the kind.
        /// </summary>
        public static Dictionary<string, List<int>> GetAllApacheIPsAndPorts(VirtualHostController hostController, bool ssl, int serverType,
            int apacheport, int sslport, int nginxport, int nginxsslport)
        {
            var result = new Dictionary<string, List<int>>();
            // Any serverType other than 1 counts as Apache.
            int defaultPort = serverType == 1 ? (ssl ? nginxsslport : nginxport) : (ssl ? sslport : apacheport);
            foreach (VirtualHosts host in hostController.virtualHosts.Where(h => h.nginxserver == (serverType == 1) && h.sslenabled == ssl))
            {
                // Hosts with a blank hostname are grouped under "*".
                string ip = string.IsNullOrWhiteSpace(host.hostname) ? "*" : host.hostname;
                int port;
                // hostip holds the host's own port when it parses as one; otherwise the server's
                // port of the kind is used.
                if (!NetworkHelper.GetPortNumberFromText(host.hostip, out port))
                {
                    port = defaultPort;
                }
                // Each address lists each port once, in the order the hosts first use it.
                if (!result.ContainsKey(ip))
                {
                    result.Add(ip, new List<int>());
                }
                if (!result[ip].Contains(port))
                {
                    result[ip].Add(port);
                }
            }
            return result;
        }

        /// <summary>
        /// Sets MySQL's root password on the server on the port from the old password to the new
        /// one, through the install's mysqladmin; true when it succeeded. The new one comes first,
        /// as the control panel hands them: the password the password window stored in the
        /// settings database, then the one cached at the start.
        /// </summary>
        public static bool ChangeMySQLPasswordOnServer(string newPassword, string oldPassword, int port)
        {
            try
            {
                var info = new ProcessStartInfo
                {
                    FileName = FileManager.LocalPath(Settings.Settings.GetPathMySQLBinFolder(Constants.APP_MYSQL) + "mysqladmin.exe"),
                    Arguments = "--user=root --password=" + QuoteArgument(oldPassword) + " --host=127.0.0.1 --port=" + port + " password " + QuoteArgument(newPassword),
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    WindowStyle = ProcessWindowStyle.Hidden
                };
                using (Process process = Process.Start(info))
                {
                    // mysqladmin gets 30 seconds. After that it is killed and false is returned,
                    // so the caller never waits longer.
                    if (!process.WaitForExit(30000))
                    {
                        process.Kill();
                        SimpleLogger.Add2LogDirectly("Changing the MySQL password did not end in time.");
                        return false;
                    }
                    // Only exit code 0 counts as a changed password.
                    return process.ExitCode == 0;
                }
            }
            catch (Exception e)
            {
                // Failing to start mysqladmin, e.g. a missing exe, is logged and gives false. The
                // method never throws.
                SimpleLogger.Add2LogDirectly("Could not change the MySQL password: " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Quotes an argument for the command line: backslashes before a quote and at the end are
        /// doubled and the quote is escaped.
        /// </summary>
        internal static string QuoteArgument(string value)
        {
            // null is quoted as an empty argument, "".
            value = value ?? string.Empty;
            // Backslashes before a quote are doubled and the quote is escaped, so the receiver
            // reads them back as written. For example, a\"b becomes a\\\"b, which is parsed as
            // a\"b.
            value = Regex.Replace(value, @"(\\*)""", "$1$1\\\"");
            // Trailing backslashes would escape the closing quote, so they are doubled: C:\dir\
            // becomes "C:\dir\\".
            value = Regex.Replace(value, @"(\\+)$", "$1$1");
            return "\"" + value + "\"";
        }

        private AppSettings LoadSettings()
        {
            // A configurationId above 0 is taken as given; 0 or less means the active
            // configuration.
            long id = configurationId > 0 ? configurationId : Settings.Settings.GetActiveConfigurationId();
            using (var model = new Model.Model())
            {
                // An id with no row falls back to the first row, and only an empty table throws.
                // The context is disposed on return, so only the row's plain values are read from
                // it.
                AppSettings settings = model.AppSettingsData.SingleOrDefault(a => a.id == id) ?? model.AppSettingsData.FirstOrDefault();
                if (settings == null)
                    throw new Exception("The settings database holds no configuration.");
                return settings;
            }
        }

        private void WriteApache(AppSettings settings, VirtualHostController hostController)
        {
            string basePath = Settings.Settings.GetBaseMampPath();
            string phpFolder = ConfManager.PHPFolderName(PHPSettings.GetActivePHPVersion(settings));
            // major is the first run of digits in the folder name, e.g. "php7.4.1" gives "7". PHP
            // 5 and 7 load as php5_module or php7_module; every other version loads as php_module.
            string major = Regex.Match(phpFolder, @"\d+").Value;
            string phpModule = (major == "5" || major == "7" ? "php" + major + "_module" : "php_module") +
                " \"" + Slashed(basePath + @"bin\php\" + phpFolder + @"\php" + major + "apache2_4.dll") + "\"";
            List<VirtualHosts> apacheHosts = hostController.virtualHosts.Where(h => !h.nginxserver).ToList();
            List<VirtualHosts> sslHosts = apacheHosts.Where(h => h.sslenabled).ToList();
            // The host with id 1 only supplies the fallback document root.
            VirtualHosts localhost = hostController.virtualHosts.SingleOrDefault(h => h.id == 1);

            // The server's own port is always listened on, even with no hosts. Distinct below
            // drops ports that hosts share with it.
            var ports = new List<int> { settings.apacheport };
            ports.AddRange(GetAllApacheIPsAndPorts(hostController, false, 0, settings.apacheport, settings.sslport, settings.NginxPort, settings.NginxSSLport).SelectMany(x => x.Value));
            string sslInclude = string.Empty;
            // httpd-ssl.conf is written and included only when an Apache host has SSL on.
            // Otherwise the include placeholder becomes empty and the SSL file is not rewritten.
            if (sslHosts.Count > 0)
            {
                var sslPorts = new List<int> { settings.sslport };
                sslPorts.AddRange(GetAllApacheIPsAndPorts(hostController, true, 0, settings.apacheport, settings.sslport, settings.NginxPort, settings.NginxSSLport).SelectMany(x => x.Value));
                // The port block is filled before the host block; each Iterate handles only the
                // first block between its markers.
                string ssl = Iterate(ConfManager.GetConfigurationTextForApp(Constants.APP_APACHE_SSL), Constants.Template_Apache_MAMP_Port_iteration_begin_MAMP,
                    Constants.Template_Apache_MAMP_Port_iteration_end_MAMP, sslPorts.Distinct(), (t, port) => t.Replace(Constants.Template_Apache_MAMP_Port_MAMP, port.ToString()));
                ssl = Iterate(ssl, Constants.Template_Apache_MAMP_VirtualHost_iteration_begin_MAMP, Constants.Template_Apache_MAMP_VirtualHost_iteration_end_MAMP,
                    sslHosts, (t, host) => VirtualHost(t, host, settings, settings.sslport)
                        .Replace("MAMP_VirtualHost_SSLCertificateFile_MAMP", Slashed(host.certificatefilename))
                        .Replace("MAMP_VirtualHost_SSLCertificateKeyFile_MAMP", Slashed(host.certificatekeyfilename))
                        .Replace("MAMP_VirtualHost_SSLCertificateChainFile_MAMP", host.IsSSLCertificateChainFile ? "SSLCertificateChainFile \"" + Slashed(host.SSLCertificateChainFile) + "\"" : string.Empty));
                string sslPath = ConfManager.GetConfSavePathForApp(Constants.APP_APACHE_SSL);
                FileManager.SaveTextToFileThrowException(sslPath, ssl, true);
                // The Include points at the path the SSL file was just saved to.
                sslInclude = "Include \"" + Slashed(sslPath) + "\"";
            }

            string text = Iterate(ConfManager.GetConfigurationTextForApp(Constants.APP_APACHE), Constants.Template_Apache_MAMP_Port_iteration_begin_MAMP,
                Constants.Template_Apache_MAMP_Port_iteration_end_MAMP, ports.Distinct(), (t, port) => t.Replace(Constants.Template_Apache_MAMP_Port_MAMP, port.ToString()));
            text = Iterate(text, Constants.Template_Apache_MAMP_VirtualHost_iteration_begin_MAMP, Constants.Template_Apache_MAMP_VirtualHost_iteration_end_MAMP,
                apacheHosts.Where(h => !h.sslenabled), (t, host) => VirtualHost(t, host, settings, settings.apacheport));
            // Fallback order is the configuration's DocumentRoot, then host 1's, then "htdocs",
            // which Slashed roots under the install folder.
            string documentRoot = !string.IsNullOrWhiteSpace(settings.DocumentRoot) ? settings.DocumentRoot : (localhost != null ? localhost.documentroot : "htdocs");
            text = text
                .Replace("MAMP_ServerRoot_MAMP", Slashed(basePath + @"bin\apache"))
                .Replace("MAMP_PidFile_MAMP", Slashed(basePath + Constants.apacheprocesspidpath))
                .Replace(Constants.MAMP_ServerName_MAMP, string.IsNullOrWhiteSpace(settings.servername) ? "localhost" : settings.servername)
                .Replace("MAMP_ServerAdmin_MAMP", ServerAdmin(null, settings))
                .Replace(Constants.MAMP_php_module_MAMP, phpModule)
                .Replace(Constants.MAMP_php_ini_dir_MAMP, Slashed(basePath + @"conf\" + phpFolder))
                .Replace(Constants.MAMP_ErrorLog_MAMP, LogPath(settings.logfilesdir, @"logs\" + Constants.Apache_ErrorLog))
                .Replace("MAMP_CustomLog_MAMP", Slashed(basePath + Constants.ApacheAccessLog))
                .Replace(Constants.MAMP_DocumentRoot_Options_MAMP, "Indexes FollowSymLinks")
                .Replace(Constants.MAMP_DocumentRoot_MAMP, Slashed(documentRoot))
                .Replace(Constants.MAMP_SSL_Include_MAMP, sslInclude);
            FileManager.SaveTextToFileThrowException(ConfManager.GetConfSavePathForApp(Constants.APP_APACHE), text, true);
        }

        private string VirtualHost(string template, VirtualHosts host, AppSettings settings, int defaultPort)
        {
            int port;
            if (!NetworkHelper.GetPortNumberFromText(host.hostip, out port))
            {
                port = defaultPort;
            }
            // With no option checked, Options is written as None.
            var options = new List<string>();
            if (host.Indexes) options.Add("Indexes");
            if (host.Includes) options.Add("Includes");
            if (host.IncludesNOEXEC) options.Add("IncludesNOEXEC");
            if (host.FollowSymLinks) options.Add("FollowSymLinks");
            if (host.SymLinksIfOwnerMatch) options.Add("SymLinksIfOwnerMatch");
            if (host.ExecCGI) options.Add("ExecCGI");
            if (host.MultiViews) options.Add("MultiViews");
            // Blank aliases are dropped. With none left, the ServerAlias line is removed.
            List<string> aliases = host.VirtualHostServerAliases.Select(a => a.serveralias).Where(a => !string.IsNullOrWhiteSpace(a)).ToList();
            return template
                .Replace(Constants.Template_Apache_MAMP_VirtualHost_IP_MAMP, string.IsNullOrWhiteSpace(host.hostname) ? "*" : host.hostname)
                .Replace(Constants.Template_Apache_MAMP_VirtualHost_Port_MAMP, port.ToString())
                .Replace(Constants.Template_Apache_MAMP_VirtualHost_ServerName_MAMP, host.servername)
                .Replace(Constants.Template_Apache_MAMP_VirtualHost_ServerAliases_MAMP, aliases.Count > 0 ? "ServerAlias " + string.Join(" ", aliases) : string.Empty)
                .Replace(Constants.Template_Apache_MAMP_VirtualHost_ServerAdmin_MAMP, ServerAdmin(host, settings))
                .Replace(Constants.Template_Apache_MAMP_VirtualHost_DocumentRoot_MAMP, Slashed(host.documentroot))
                .Replace(Constants.Template_Apache_MAMP_VirtualHost_DirectoryIndex_MAMP, string.IsNullOrWhiteSpace(host.DirectoryIndex) ? "index.php index.html" : host.DirectoryIndex)
                .Replace(Constants.Template_Apache_MAMP_VirtualHost_Options_MAMP, options.Count > 0 ? string.Join(" ", options) : "None")
                .Replace(Constants.Template_Apache_MAMP_VirtualHost_AllowOverride_MAMP, Constants.directoryAllowOverride + (host.DirectoryAllowOverride ? " " + host.DirectoryAllowOverrideText : Constants.directoryAllowOverrideText))
                .Replace(Constants.Template_Apache_MAMP_VirtualHost_Order_MAMP, host.DirectoryOrder ? Constants.directoryOrder + " " + host.DirectoryOrderText : string.Empty)
                .Replace(Constants.Template_Apache_MAMP_VirtualHost_Allow_MAMP, host.DirectoryAllow ? Constants.directoryAllow + " " + host.DirectoryAllowText : string.Empty)
                .Replace(Constants.Template_Apache_MAMP_VirtualHost_DirectoryCustom_MAMP, host.hostdirectorysettingstext ?? string.Empty)
                .Replace(Constants.Template_Apache_MAMP_VirtualHost_AdditionalCustom_MAMP, host.hostgeneralsettingstext ?? string.Empty);
        }

        private static string ServerAdmin(VirtualHosts host, AppSettings settings)
        {
            // The host's ServerAdmin wins, then the configuration's, then webmaster@localhost.
            // host is null for the main server.
            if (host != null && !string.IsNullOrWhiteSpace(host.ServerAdmin))
                return host.ServerAdmin;
            return string.IsNullOrWhiteSpace(settings.serveradmin) ? "webmaster@localhost" : settings.serveradmin;
        }

        private void WriteNginx(AppSettings settings, VirtualHostController hostController)
        {
            string active = PHPSettings.GetActivePHPVersion(settings);
            VirtualHosts localhost = hostController.virtualHosts.SingleOrDefault(h => h.id == 1);
            var ports = PHPSettings.GetNginxPortConfigurations(9100, hostController, settings);
            // The document root falls back to host 1's, then "htdocs", as in WriteApache.
            var configurator = new NginxConfigurator(settings, hostController, Settings.Settings.GetBaseMampPath(), false, false, PHPSettings.InitPhpSettings(), active,
                localhost != null ? localhost.documentroot : "htdocs", ports);
            FileManager.SaveTextToFileThrowException(ConfManager.GetConfSavePathForApp(Constants.nginx_app),
                configurator.GenerateHostsSection(ConfManager.GetConfigurationTextForApp(Constants.nginx_app)), true);
        }

        private string PHPConfiguration(AppSettings settings, string version, string template)
        {
            string basePath = Settings.Settings.GetBaseMampPath();
            // extensionDir ends with a slash, so the xdebug DLL path is appended to it directly.
            string extensionDir = Slashed(basePath + @"bin\php\" + ConfManager.PHPFolderName(version) + @"\ext\");
            return template
                .Replace(Constants.MAMP_error_reporting_MAMP, ErrorReporting(settings))
                .Replace(Constants.MAMP_php_log_errors_MAMP, settings.PHPLogTo ? "On" : "Off")
                .Replace(Constants.phpext_xdebug, (settings.IsXDebugEnabled ? string.Empty : ";") + string.Format(Constants.phpExtensionZENDStatement, "\"" + extensionDir + "php_xdebug.dll\""))
                .Replace(Constants.MAMP_display_startup_errors_MAMP, settings.PhpErrorLog_startuperrors ? "On" : "Off")
                .Replace(Constants.MAMP_display_errors_MAMP, settings.PHPDispalyErrors ? "On" : "Off")
                .Replace(Constants.MAMP_php_error_log_MAMP, LogPath(settings.logfilesPHP, @"logs\" + Constants.PHP_ErrorLog))
                .Replace(Constants.MAMP_extension_dir_MAMP, extensionDir)
                .Replace(Constants.MAMP_Php_session_save_path_MAMP, Slashed(basePath + @"bin\php\sessions\"))
                .Replace(Constants.MAMP_mysql_port_MAMP, settings.mysqlport.ToString());
        }

        /// <summary>
        /// error_reporting of the PHP page: all errors and warnings, else all but deprecations with
        /// warnings and notices as chosen, and the levels entered under "Other" added.
        /// </summary>
        private static string ErrorReporting(AppSettings settings)
        {
            if (settings.PHPAllErrorsAndWarnings)
                return Constants.PhpError_E_ALL;
            // In PHP, & binds tighter than |, so the levels entered under "Other" are added back
            // even when the masks above removed them. Example with warnings off and notices on:
            // E_ALL & ~E_DEPRECATED & ~E_WARNING | (Other).
            string levels = Constants.PhpError_E_ALL + " & ~E_DEPRECATED";
            if (!settings.PHPDispalyWarnings)
                levels += " & ~" + Constants.PhpError_E_WARNING;
            if (!settings.PHPDispalyNoticies)
                levels += " & ~" + Constants.PhpError_E_NOTICE;
            if (settings.PHPDispalyOther && !string.IsNullOrWhiteSpace(settings.PHPEnterOther))
                levels += " | " + settings.PHPEnterOther;
            return levels;
        }

        /// <summary>
        /// The SMTP relay's start file (a Windows batch file, its paths under the install folder)
        /// from the SMTP settings, and with authentication the relay's login file.
        /// </summary>
        private static void WriteSMTPRelay(AppSettings settings)
        {
            string basePath = Settings.Settings.GetBaseMampPath();
            string exe = basePath + Constants.smtpRelay_exe;
            string pidFile = basePath + Constants.smtpRelay_pidfile;
            string spool = basePath + Constants.smtpRelay_mailspooldir;
            // A blank log file name means the relay log under logs\ of the install; a relative
            // name is rooted there.
            string log = FileManager.CheckAndCreateRootedPath(string.IsNullOrWhiteSpace(settings.smtplogfile) ? @"logs\" + Constants.emailrelay_Log : settings.smtplogfile, basePath);
            string tls = settings.smtpssl ? Constants.smtpRelay_clienttls : string.Empty;
            string text;
            if (settings.smtpauthentication)
            {
                string auth = basePath + Constants.smtpRelay_emailauth;
                // The login file is written only with authentication on; it holds the user name
                // and password in plain text.
                FileManager.SaveTextToFileThrowException(auth, string.Format(Constants.smtpRelay_loginauth, settings.smtpusername, settings.smtppassword), true);
                text = string.Format(Constants.smtpRelay_auth, exe, auth, tls, settings.smtpdomain, settings.smtpport, settings.smtpRelayPort, pidFile, spool, log);
            }
            else
            {
                // Without authentication the TLS switch is appended to the exe as one argument;
                // with it, TLS is a separate format argument.
                text = string.Format(Constants.smtpRelay_noauth, settings.smtpssl ? exe + " " + tls : exe, settings.smtpdomain, settings.smtpport, settings.smtpRelayPort, pidFile, spool, log);
            }
            // The spool folder is created before the start file, so the relay finds it.
            FileManager.CheckAndCreateDirectory(spool);
            FileManager.SaveTextToFileThrowException(basePath + Constants.smtpRelay_startbat, text, true);
        }

        /// <summary>
        /// The machine PATH holds the chosen PHP version's folder of the install when the PHP
        /// page's command line switch is on, and no other PHP folder of the install.
        /// </summary>
        private static void WritePHPSystemPath(AppSettings settings)
        {
            string phpFolders = Settings.Settings.GetBaseMampPath() + Constants.phpoptionalfolder;
            var paths = new List<string>();
            if (settings.IsSysPathEnabled)
            {
                paths.Add(phpFolders + ConfManager.PHPFolderName(PHPSettings.GetActivePHPVersion(settings)) + @"\");
            }
            new SysPathWriter().CreateSystemPathVariable(phpFolders, paths);
        }

        /// <summary>
        /// The template with the block between the two marker lines written once for each item.
        /// </summary>
        private static string Iterate<T>(string template, string begin, string end, IEnumerable<T> items, Func<string, T, string> fill)
        {
            // Lazy matching with Singleline takes the first begin marker to the first end marker
            // after it. The begin marker must end its line; both marker lines go, with the line
            // break after the end marker. The block keeps the line break before the end marker, so
            // each copy ends in one.
            Match block = Regex.Match(template, Regex.Escape(begin) + @"\r?\n(.*?)" + Regex.Escape(end) + @"\r?\n?", RegexOptions.Singleline);
            // A template without the markers comes back unchanged and the items are ignored.
            if (!block.Success)
                return template;
            var text = new StringBuilder();
            // No items removes the block entirely.
            foreach (T item in items)
            {
                text.Append(fill(block.Groups[1].Value, item));
            }
            return template.Substring(0, block.Index) + text + template.Substring(block.Index + block.Length);
        }

        /// <summary>
        /// A log file of the settings, relative ones under the install folder.
        /// </summary>
        private static string LogPath(string path, string defaultPath)
        {
            // A blank path means defaultPath, relative to the install folder.
            return Slashed(string.IsNullOrWhiteSpace(path) ? defaultPath : path);
        }

        /// <summary>
        /// A path as the servers read it: relative ones under the install folder, with slashes.
        /// </summary>
        private static string Slashed(string path)
        {
            // Relative paths are rooted at the install folder, and backslashes become slashes,
            // e.g. C:\MAMP\htdocs becomes C:/MAMP/htdocs.
            return FileManager.ChangeBackSlashToSlash(FileManager.CheckAndCreateRootedPath(path ?? string.Empty, Settings.Settings.GetBaseMampPath()));
        }
    }
}
