/*
 * Gathers the program's shared text, and one number, in one class. It holds file and folder names,
 * relative paths, process, service and pipe names, registry names and web addresses. It also holds
 * String.Format patterns for configuration and command lines, and the placeholder markers that sit
 * in configuration templates. Nothing here computes anything; every field is static or const, so
 * callers reach them through the type name. Seven are const; the rest are ordinary static fields
 * that any code can read or assign at run time, and an assignment is seen by every later reader.
 */
namespace MAMPCore
{
    public class Constants
    {
        /// <summary>
        /// Has nothing to do. Every field is static or const, so an instance made here carries no
        /// data of its own and all values are reached through the type name.
        /// </summary>
        public Constants()
        {
            
        }

        /// <summary>
        /// A const value is copied into each compiled caller at build time, so changing one of
        /// these seven means rebuilding every assembly that reads it. The static fields further
        /// down are read when the code runs.
        /// </summary>
        public const string APP_PREDEFINED_FILENAME = "apppredefined.xml";
        public const string APP_SETTINGS_FILENAME = "appsettings.xml";
        
        #region CONFIGURATION FILENAMES


        /// <summary>
        /// Bare file names with no folder. apacheconfpath and mysqlconfpath further down hold full
        /// relative paths that end in these same two names.
        /// </summary>
        public const string APACHE_CONF = "httpd.conf";
        public const string PHP_CONF = "php.ini";
        public const string MYSQL_CONF = "my.ini";
        public const string originalFolder = "original";
        /// <summary>
        /// Same text as the static apachemodules field further down, so both name one key, but only
        /// this one is fixed at build time.
        /// </summary>
        public const string CONFIG_MODULES = "apachemodules";
        #endregion

        #region MISC CONSTANT VALUES AND TIMEOUTS

        /// <summary>
        /// The only int in the class; every other field is a string. Being a writable static, a
        /// value assigned at run time replaces 30 for all later readers.
        /// </summary>
        public static int serviceruntimeout = 30;

        /// <summary>
        /// A version kept as text, so any comparison against it is a string comparison unless the
        /// caller parses it first.
        /// </summary>
        public static string versionFallbackTo = "3.0";
        #endregion

        #region APPLICATION NAMES

        public static string companyName = "Calmero";

        public static string appName = "MAMP";

        public static string appNamePRO = "MAMPPRO";

        public static string appNamePRO4 = "MAMPPRO4";

        public static string appSysTray = "MAMPROSysTray";

        public static string appServprocManagment = "servprocManagment";

        /// <summary>
        /// appNameExe and appNamePROExe carry the .exe extension, unlike appName and appNamePRO, so
        /// pick by whether the caller needs a file name or a bare name.
        /// </summary>
        public static string appNameExe = "MAMP.exe";

        public static string appNamePROExe = "MAMPPRO.exe";

        #endregion

        #region FILES REQUIRED FROM ELEVEATED APP

        //trigger for rewriting optional services
        public static string fileServicesStart = "antstservices.txt";

        //trigger for not using system file cache for read file operations 
        public static string fileServicesUseFileCache = "ainnotservices.txt";

        //trigger for using apache service directly to get the logs rather than parse them.
        public static string fileUseDirectLog = "atstusedirectlog.txt";

        //trigger for blocking running the tray app, if set to true.
        public static string fileBlockTrayApp = "atstblocktray.txt";
        #endregion

        #region PROCESS NAMES FOR INDIVIDUAL APPS

        /// <summary>
        /// Process names here have no .exe extension, which is the form Process.ProcessName returns
        /// and Process.GetProcessesByName expects. With the extension added, such a lookup finds
        /// nothing.
        /// </summary>
        public static string PROC_APACHE = "httpd";

        public static string PROC_MYSQL = "mysqld";

        public static string OPER_CLOUD = "cloud";

        public static string PROC_MAMPPROService = "MAMPPROService";

        public static string PROC_emailrelay = "emailrelay";

        public static string PROC_NGINX = "nginx";

        public static string PROC_PHP_CGI = "php-cgi";

        /// <summary>
        /// MAMPMemcachedExecutable and MemcachedExecutable differ only by a prefix, so a
        /// case-insensitive substring search for memcached matches both; only exact comparison
        /// keeps them apart. PROC_NGINX and MAMPNGINXExecutable relate the same way.
        /// </summary>
        public static string MAMPDNSServiceExecutable = "MAMPDNSService";

        public static string MAMPMemcachedExecutable = "MAMPMemcached";

        public static string MemcachedExecutable = "memcached";

        public static string MAMPNGINXExecutable = "MAMPNGINX";
        #endregion

        #region FOLDER AND FILENAMES THAT ARE USED FOR THE STANDALONE APPS
        /// <summary>
        /// A relative folder ending in a separator, so a file name appends by plain concatenation,
        /// e.g. conf\mamp\ plus mampFreeLogFile gives conf\mamp\mampapp.log.
        /// </summary>
        public static string mampconffree_location = @"conf\mamp\";
        #endregion

        #region VARIABLE NAMES USED TO LOAD PARTICULAR APPLICATION TEXT

        #region ---LANGUAGE FILES NAMES AND VALUES

        /// <summary>
        /// These lower-case keys share their text with APP_APACHE, APP_PHP, APP_MYSQL, APP_MAMP and
        /// APP_NGINX further down, so a value from one set compares equal to its partner in the
        /// other.
        /// </summary>
        public static string apache_app = "apache";

        public static string php_app = "php";

        public static string mysql_app = "mysql";

        public static string mamp_app = "mamp";

        public static string mampinstaller_app = "mampinstaller";

        public static string mamp_uninstaller_app = "mamp_uninstaller";

        public static string nginx_app = "nginx";

        public static string mampFreeLogFile = "mampapp.log";

        public static string phpversions_app = "phpversions";

        public static string phpversionsselect = "phpversionsselect";

        public static string phpcacheversionsselect = "phpcacheversionsselect";

        public static string mampprophpversions_app = "mampprophpversions";

        public static string mampprophpversionsall = "mampprophpversionsall";

        public static string mampprophpversionsselect = "mampprophpversionsselect";

        public static string mampprophpcacheversionsall = "mampprophpcacheversionsall";

        public static string mampprophpcacheversionsselect = "mampprophpcacheversionsselect";

        #endregion

        #endregion

        #region NAMES FOR THE MENU TEXT ITEMS and APP NAMES
        /// <summary>
        /// APP_PHPMYADMIN and APP_PHPLITEADMIN keep mixed case, and APP_DNSSERVICE and
        /// APP_MAMPPROSERVICE contain spaces. Anything built from them as a path or key inherits
        /// that case and those spaces.
        /// </summary>
        public static string APP_APACHE = "apache";

        public static string APP_PHP = "php";

        public static string APP_MYSQL = "mysql";

        public static string APP_MAMP = "mamp";

        public static string APP_PHPMYADMIN = "phpMyAdmin";

        public static string APP_PHPLITEADMIN = "phpliteAdmin";

        public static string APP_APACHE_SSL = "apache_ssl";

        public static string APP_SMTP = "SMTP_relay";

        /// <summary>
        /// APP_SMTP_service, PROC_emailrelay, servicenameemailrelay and eventLog_emailrelay all
        /// hold the same text, while APP_SMTP holds a different one.
        /// </summary>
        public static string APP_SMTP_service = "emailrelay";

        public static string APP_DNSSERVICE = "Dns Service";

        public static string APP_MAMPPROSERVICE = "MAMP ZeroConf Service";

        public static string APP_NGINX = "nginx";

        /// <summary>
        /// The MySQL versions beside the install's own (bin\mysql56\, conf\mysql56\my.ini).
        /// </summary>
        public static string APP_MYSQL56 = "mysql56";

        public static string APP_MYSQL57 = "mysql57";

        #endregion

        #region NAME OF CONFIG FILES AND CONFIG VARIABLES

        /// <summary>
        /// The SSL partner of APACHE_CONF, also a bare file name. The three confpath fields next to
        /// it hold relative paths starting at conf, with no leading separator.
        /// </summary>
        public static string APACHE_CONF_SSL = "httpd-ssl.conf";

        public static string apacheconfpath = @"conf\apache\httpd.conf";

        public static string mysqlconfpath = @"conf\mysql\my.ini";

        public static string nginxConfPath = @"conf\nginx\nginx.conf";

        /// <summary>
        /// Marker values from here on share one shape: a name with the same fixed word and an
        /// underscore on each side. For example, ServerRoot's value is the word ServerRoot wrapped
        /// that way.
        /// </summary>
        public static string ServerRoot = "MAMP_ServerRoot_MAMP";

        public static string apacheport = "MAMP_apacheport_MAMP";

        public static string sslport = "MAMP_sslport_MAMP";

        public static string serveradmin = "MAMP_serveradmin_MAMP";

        public static string servername = "MAMP_servername_MAMP";

        public static string DocumentRoot = "MAMP_DocumentRoot_MAMP";

        public static string exp_htdocsdir = "MAMP_exp_htdocsdir_MAMP";

        public static string ScriptAlias = "MAMP_ScriptAlias_MAMP";

        public static string MAMPAlias = "MAMP_MAMPAlias_MAMP";

        public static string phpMyAdminAlias = "MAMP_phpMyAdminAlias_MAMP";

        public static string SQLiteManagerAlias = "MAMP_SQLiteManagerAlias_MAMP";

        public static string PHPIniDir = "MAMP_PHPIniDir_MAMP";

        public static string php5_module = "MAMP_php5_module_MAMP";

        public static string EXTENSION_DIR = "MAMP_EXTENSION_DIR_MAMP";

        /// <summary>
        /// Not the same as mysqlpassword further down. This one is a marker, while that one is the
        /// bare option name password.
        /// </summary>
        public static string password = "MAMP_password_MAMP";

        public static string mysqlport = "MAMP_mysqlport_MAMP";

        public static string socket = "MAMP_socket_MAMP";

        public static string basedir = "MAMP_basedir_MAMP";

        public static string datadir = "MAMP_datadir_MAMP";

        public static string logfilesdir = "MAMP_logfilesdir_MAMP";

        
        public static string mysqlnetworkingoptions = "MAMP_mysqlnetworkingoptions_MAMP";

        public static string PhpErrorLog_error_reporting = "MAMP_PhpErrorLog_error_reporting_MAMP";

        public static string PhpErrorLog_FileName = "MAMP_PhpErrorLog_FileName_MAMP";

        public static string PhpErrorLog_startuperrors = "MAMP_PhpErrorLog_startuperrors_MAMP";

        public static string PhpErrorLog_state = "MAMP_PhpErrorLog_state_MAMP";

        /// <summary>
        /// These values put the words in a different order from the field names (cacheapc holds
        /// apccache, and so on). MAMP_apc_MAMP, MAMP_xcache_MAMP and MAMP_eaccelerator_MAMP further
        /// down are separate markers, so each pair is two distinct tokens.
        /// </summary>
        public static string cacheapc = "MAMP_apccache_MAMP";

        public static string cacheaccelerator = "MAMP_eacceleratorcache_MAMP";

        public static string cachexcache = "MAMP_xcachecache_MAMP";

        public static string cachePHP = "MAMP_phpcache_MAMP";

        public static string phpext_xdebug = "MAMP_xdebug_MAMP";

        #endregion

        #region APACHE/MYSQL/PHP/MAMP SETTING NAMES AND VALUES

        /// <summary>
        /// Plain setting keys with no wrapping word, unlike the markers above, so a search for a
        /// marker never matches one of these.
        /// </summary>
        public static string StartWhenMAMPStart = "StartWhenMAMPStart";

        public static string StopWhenMAMPStop = "StopWhenMAMPStop";

        public static string SCheckMAMPPROStart = "SCheckMAMPPROStart";

        public static string OpenStartPageOnMAMPStart = "OpenStartPageOnMAMPStart";

        public static string SystemStartApacheMySQL = "SystemStartApacheMySQL";

        public static string localmysqlonly = "localmysqlonly";

        public static string MAMPStartURL = "MAMPStartURL";

        /// <summary>
        /// An absolute default folder ending in a separator, so relative folders such as
        /// apachefolder (bin\apache\) append directly with no separator added.
        /// </summary>
        public static string MAMPDefaultpath = @"C:\MAMP\";

        public static string apachemodules = "apachemodules";

        public static string phpversionsall = "phpversionsall";

        /// <summary>
        /// Same text as phpversionsall, so both fields name one key; changing one without the other
        /// splits them.
        /// </summary>
        public static string phpversionsall_c = "phpversionsall";
        #endregion

        #region GENERIC NAMES or VALUES
        public static string mamppromark = "mamppro";

        public static string mamppropublicmark = "public";

        public static string singlespace = @" ";

        /// <summary>
        /// apacheservicename, mysqlservicename, servicenamenginx and serviceNameMemcached all begin
        /// with servicenamemamppro's text and a hyphen, so a StartsWith test on servicenamemamppro
        /// matches those five names, itself included, while serviceNameMampDNS differs in its fifth
        /// letter and is left out.
        /// </summary>
        public static string apacheservicename = "MAMPPRO-Apache";

        public static string mysqlservicename = "MAMPPRO-MySQL";

        public static string servicenamemamppro = "MAMPPRO";

        public static string serviceNameMampDNS = "MAMPDNS";

        public static string servicenameemailrelay = "emailrelay";

        public static string servicenamenginx = "MAMPPRO-Nginx";

        public static string serviceNameMemcached = "MAMPPRO-Memcached";

        /// <summary>
        /// The display name and description fields hold the same words, while the DNS pair further
        /// on holds two different texts.
        /// </summary>
        public static string mampproservicefullname = "MAMPRO Service";

        public static string mampproservicedescription = "MAMPRO Service";

        public static string mampServiceDNSfullname = "MAMPRO DNS Service";

        public static string mampServiceDNSDescription = "Used by MAMPRO for dynamic dns services update.";

        #endregion

        #region PROCESSES AND FOLDERS RELATED

        /// <summary>
        /// These match the names of ServiceControllerStatus.Running and Stopped, so a status's
        /// ToString() compares equal to them. NamedPipeMAMPRO_StateRunning and
        /// NamedPipeMAMPRO_StateStopped hold the same two words.
        /// </summary>
        public static string serviceStatusRunning = "Running";

        public static string serviceStatusStopped = "Stopped";

        /// <summary>
        /// Folders ending in a separator take a name by concatenation, e.g. apachefolder plus bin
        /// gives bin\apache\bin. vhostfilesfolder ends without one, and htdocsfolder starts with
        /// one. Path.Combine treats a second argument that starts with a separator as rooted and
        /// drops the first argument, so htdocsfolder joined that way loses its base.
        /// </summary>
        public static string apachefolder = @"bin\apache\";

        public static string mysqlfolder = @"bin\mysql\";

        public static string htdocsfolder = @"\htdocs\";

        public static string vhostfilesfolder = @"bin\vhostdata";

        public static string phpoptionalfolder = @"bin\php\";

        public static string phpMyAdminFolder = @"bin\phpMyAdmin\";
        #endregion

        #region LOG FILE NANME
        /// <summary>
        /// Bare log names; ApacheAccessLog further down holds logs\ plus this same access.log.
        /// </summary>
        public static string apacheaccesslog = "access.log";

        public static string apacheerrorlog = "error.log";
        #endregion

        #region ERROR REPORTING AND DISPLAY STATE AND PHP ERROR LOG FILE NAMES
        /// <summary>
        /// Names of PHP's error-level constants as written in an error_reporting setting, either
        /// alone, as in E_ALL, or combined, as in E_ALL &amp; ~E_NOTICE.
        /// </summary>
        public static string PhpError_E_ALL = "E_ALL";

        public static string PhpError_E_ERROR = "E_ERROR";

        public static string PhpError_E_RECOVERABLE_ERROR = "E_RECOVERABLE_ERROR";

        public static string PhpError_E_WARNING = "E_WARNING";

        public static string PhpError_E_PARSE = "E_PARSE";

        public static string PhpError_E_NOTICE = "E_NOTICE";

        public static string PhpError_E_STRICT = "E_STRICT";

        public static string PhpError_E_CORE_ERROR = "E_CORE_ERROR";

        public static string PhpError_E_CORE_WARNING = "E_CORE_WARNING";

        public static string PhpError_E_COMPILE_ERROR = "E_COMPILE_ERROR";

        public static string PhpError_E_COMPILE_WARNING = "E_COMPILE_WARNING";

        public static string PhpError_E_USER_ERROR = "E_USER_ERROR";

        public static string PhpError_E_USER_WARNING = "E_USER_WARNING";

        public static string PhpError_E_USER_NOTICE = "E_USER_NOTICE";

        /// <summary>
        /// Setting keys, not PHP constants. The spelling in each value is the key itself, so stored
        /// data holding these words must match it letter for letter.
        /// </summary>
        public static string PHPAllErrorsAndWarnings = "PHPAllErrorsAndWarnings";

        public static string PHPDispalyErrors = "PHPDispalyErrors";

        public static string PHPDispalyWarnings = "PHPDispalyWarnings";

        public static string PHPDispalyNoticies = "PHPDispalyNoticies";

        public static string PHPDispalyOther = "PHPDispalyOther";

        public static string PHPEnterOther = "PHPEnterOther";

        #endregion

        #region REFERENCES TO AUTO INSTALLED APPLICATION FILE NAMES

        public static string MAMPConfigFile = "index.php";

        public static string phpMyAdminConfigFile = "config.inc.php";

        public static string phpLiteAdminConfigFile = "phpliteadmin.config.php";

        public static string mampinstallerconf = "conf_installer.php";
        public static string mamp_uninstallerconf = "conf_uninstaller.php";

        /// <summary>
        /// mamp_installer and mamp_installer_app1 hold the same file name, so either field yields
        /// install.php.
        /// </summary>
        public static string mamp_installer = "install.php";
        public static string mamp_uninstaller = "uninstall.php";
        public static string mamp_installer_app1 = "install.php";
        #endregion

        #region DATABASE PROPERTY SETTING NAME IN THE MYSQL>INI FILE

        public static string mysqlpassword = "password";

        public static string mysqlhost = "MAMP_mysqlhost_MAMP";

        //mamp free database encodings
        public static string mysqlencoding = "MAMP_mampinstaller_mysql_enc_MAMP";

        /// <summary>
        /// localhost127 and localhostaddress both hold the loopback address in number form, while
        /// localhost holds the name. As text the two forms are not equal, so a string comparison
        /// treats them as different hosts.
        /// </summary>
        public static string localhost = "localhost";

        public static string localhost127 = "127.0.0.1";

        /// <summary>
        /// A regular string, not a verbatim one, so \n is one line-feed character. Written into
        /// my.ini it gives two lines, skip-networking then enable-named-pipe, separated by LF alone
        /// rather than CR LF.
        /// </summary>
        public static string namedpipesconfigsection = "skip-networking\nenable-named-pipe";

        public static string mysqlconnecttype = "MAMP_mysqlconnecttype_MAMP";

        /// <summary>
        /// The two values for the connect-type setting, lower case; a comparison against them is
        /// exact text.
        /// </summary>
        public static string mysqlconnecttypeTcp = "tcp";

        public static string mysqlconnecttypePipe = "pipe";

        public static string mysqlerrorloglocation = "MAMP_mysqlerrorloglocation_MAMP";
        #endregion

        #region hosts file update related
        /// <summary>
        /// Starts with a separator and has no drive, so it appends to a base folder written without
        /// a trailing one. Environment.SystemDirectory returns its path that way, so appending this
        /// gives ...\System32\Drivers\etc\hosts.
        /// </summary>
        public static string hostsfilelocation = @"\Drivers\etc\hosts";

        public static string mampproservicefullnamepath = "MAMPRO Windows dService";

        /// <summary>
        /// The start and end lines bracket one block. Besides START and END, the end line has two
        /// spaces before its dashes, so a search for either line must use the exact text.
        /// </summary>
        public static string hostsbegincommentstart = "# MAMP PRO hosts section START----------";

        public static string hostscommentmiddle = "#MAMP auto generated hosts enteries";

        public static string hostsbegincommentend = "# MAMP PRO hosts section END  ----------";
        #endregion

        #region MAMPPRO specific features----
        public static string configurationSwitchToPublic = "Switch To Public";

        public static string configurationSwitchToDevelopment = "Switch To Development";

        /// <summary>
        /// publicDirPath plus conf\ gives publicConfigDirPath, and publicConfigDirPathShort is that
        /// path's tail without its first folder. These five all begin with a separator, so each
        /// appends to a base that has none at its end.
        /// </summary>
        public static string publicDirPath = @"\conf\public\";

        public static string publicConfigDirPathShort = @"\public\conf\";

        public static string publicConfigDirPath = @"\conf\public\conf\";

        public static string mainconfPath = @"\conf\";

        public static string mainlogsPath = @"\logs\";

        //service related constants
        public static string ntauthroitylocalsystem = @"NT AUTHORITY\SYSTEM";

        /// <summary>
        /// With the field above and the one below, these are the three built-in Windows service
        /// accounts in DOMAIN\name form. Being verbatim strings, each backslash is a single
        /// character.
        /// </summary>
        public static string ntauthroitynetworkservice = @"NT AUTHORITY\NETWORK SERVICE";

        public static string ntauthroitylocalsservice = @"NT AUTHORITY\LOCAL SERVICE";

        //---sql lite database---------
        public static string pathtosqllitedb = @"\db\sqllite\mamp.db";

        /// <summary>
        /// Ends in the same file name as defaultSQLiteDBFileName. pathtosqllitedb is the same
        /// folder with mamp.db, and pathtoCurrentUserSqlLiteDb puts mamp.db in another folder.
        /// </summary>
        public static string pathtoSqlLiteDefaultDb = @"\db\sqllite\mamp-default.db";

        public static string pathtoCurrentUserSqlLiteDb = @"\userdb\mamp.db";

        //------cfg merge file property names--------
        public static string cfgservernamehost = "servernamehost";

        public static string cfgdocumentroot = "serverdisklocation";

        public static string cfgipport = "ipportserverchoose";

        public static string cfgdnsprovider = "dynamicdnsserverchoose";

        public static string cfgtempVirtualHostName = "VirtualHost";

        public static string mampvirtualhosts = "MAMP_mampvirtualhosts_MAMP";

        public static string vhostNameVirtualHost = "NameVirtualHost {0}:{1}";

        public static string vhostOpening = "<VirtualHost {0}:{1}>";

        public static string vhostClosing = "</VirtualHost>";

        public static string vhostServerName = @"ServerName {0}";

        /// <summary>
        /// Doubled quotes in a verbatim string are one quote character, so a path with spaces stays
        /// a single Apache argument: C:\My Site gives DocumentRoot "C:\My Site".
        /// </summary>
        public static string vhostDocumentRoot = @"DocumentRoot ""{0}""";

        public static string vhostDirectoryOpening = @"<Directory ""{0}"">";

        public static string vhostDirectoryClosing = @"</Directory>";

        /// <summary>
        /// _default_ is Apache's address keyword for a virtual host that takes requests no other
        /// virtual host's address matches.
        /// </summary>
        public static string vhostApacheDefault = "_default_";

        public static string vhostServerAlias = @"ServerAlias {0}";

        public static string vhostDirectoryIndex = @"DirectoryIndex {0}";

        public static string vhostServerAdmin = @"ServerAdmin {0}";

        /// <summary>
        /// Each directive name pairs with the Text field after it, which starts with its own space.
        /// directoryAllowOverride plus directoryAllowOverrideText gives AllowOverride All, and the
        /// other two pairs give Order allow,deny and Allow from all.
        /// </summary>
        public static string directoryAllowOverride = @"AllowOverride";

        public static string directoryOrder = @"Order";

        public static string directoryAllow = @"Allow";

        public static string directoryAllowOverrideText = @" All";

        public static string directoryOrderText = @" allow,deny";

        public static string directoryAllowText = @" from all";

        public static string apacheListenPorts = @"Listen {0}";

        /// <summary>
        /// A php.ini line with the quotes added around {0}, e.g. C:\logs\php.log gives error_log =
        /// "C:\logs\php.log".
        /// </summary>
        public static string phperrorlog = @"error_log = ""{0}""";

        /// <summary>
        /// Same text as MAMP_Php_max_execution_time_MAMP, and the next two fields match
        /// MAMP_Php_max_input_time_MAMP and MAMP_Php_memory_limit_MAMP further down. That makes two
        /// fields per marker, so changing only one field splits them.
        /// </summary>
        public static string Php_max_execution_time = "MAMP_Php_max_execution_time_MAMP";

        public static string Php_max_input_time = "MAMP_Php_max_input_time_MAMP";

        public static string Php_memory_limit = "MAMP_Php_memory_limit_MAMP";

        /// <summary>
        /// Wraps {0} in quotes, so a path with spaces stays one argument to Apache's Include.
        /// </summary>
        public static string httpdconfIncludeStatement = @"Include ""{0}""";

        public static string includesslconfig = "MAMP_includesslconfig_MAMP";

        /// <summary>
        /// {0} takes stateOn or stateOff, e.g. SSLEngine "on". The SSLCertificateFile and
        /// SSLCertificateKeyFile patterns below quote their paths the same way.
        /// </summary>
        public static string vhostSSLEngine = @"SSLEngine ""{0}""";

        public static string stateOn = "on";

        public static string stateOff = "off";

        public static string vhostSSLCertificateFile = @"SSLCertificateFile ""{0}""";

        public static string vhostSSLCertificateKeyFile = @"SSLCertificateKeyFile ""{0}""";

        /// <summary>
        /// A verbatim string across three source lines. The line breaks, the leading spaces and the
        /// space ending each of the first two lines are all part of the value, and the breaks are
        /// whatever line endings the source file uses. The backslash before the dot stays one
        /// character, giving Apache a regular expression for those four extensions.
        /// </summary>
        public static string vhostFilesMatch = @"<FilesMatch ""\.(cgi|shtml|phtml|php)$""> 
        SSLOptions +StdEnvVars 
    </FilesMatch>";

        /// <summary>
        /// Also verbatim across three lines. Each backslash at a line end reaches Apache as its
        /// line-continuation mark, joining the lines into one BrowserMatch directive, so that only
        /// holds while nothing follows a backslash.
        /// </summary>
        public static string vhostBrowserMatch = @"BrowserMatch "".*MSIE.*"" \
      nokeepalive ssl-unclean-shutdown \
         downgrade-1.0 force-response-1.0";

        /// <summary>
        /// Same text as localhost127.
        /// </summary>
        public static string localhostaddress = "127.0.0.1";

        public static string mamplogfile = "mamppro.log";

        /// <summary>
        /// The control panel's own log in the install's logs folder, the same file as mamplogfile.
        /// </summary>
        public static string mampProLogFile = "mamppro.log";

        public static string dyndnsusername = "MAMP_dyndnsusername_MAMP";

        public static string dyndnspassword = "MAMP_dyndnspassword_MAMP";

        #endregion

        #region MAMP PACK INSTALLER SECTION

        /// <summary>
        /// Whole web addresses. The ones holding {0} are String.Format patterns, e.g. in
        /// mamppackinstaller_downloadurl the value lands between the last underscore and .zip.
        /// </summary>
        public static string mamp_latest = "http://www.product-site.example/latest-win";

        public static string mamppackinstaller_path_toinstallerfile = "extras/installer/installer.zip";

        public static string mamppackinstaller_downloadurl = "http://www.vendor-downloads.example/adhoc/mamp/extras/installer/mamp_extras_installer_{0}.zip";

        /// <summary>
        /// mamppackinstaller_file_path, mamppack_uninstaller_file_path and
        /// mampinstaller_file_cache_path begin with a separator, while mamp_extras_json_file_path
        /// does not. The first three therefore append to a base without a trailing separator, and
        /// the last to a base with one.
        /// </summary>
        public static string mamppackinstaller_file_path = @"\mampinstaller\cache\mampinstaller.zip";

        public static string mamp_extras_json_file_path = @"mampinstaller\cache\extras.json";

        public static string mamppack_uninstaller_latest = "http://www.vendor-downloads.example/adhoc/mamp/extras/uninstaller/current";

        public static string mamppack_uninstaller_downloadurl = "http://www.vendor-downloads.example/adhoc/mamp/extras/uninstaller/mamp_extras_uninstaller_{0}.zip";

        public static string mamppack_uninstaller_file_path = @"\mampinstaller\cache\mamp_uninstaller.zip";

        public static string mampinstaller_file_cache_path = @"\mampinstaller\cache\";

        public static string mampinstalledpackagesfile = ".mamp";

        public static string mamppackagefilename = "package.zip";

        public static string mamppackagemanifestfile = "manifest.json";

        //urls for repository

        public static string mamprepository_server = @"http://{0}.product-site.example/";

        /// <summary>
        /// This pattern puts its own slash after {0}. The resource patterns below put extras/
        /// straight after {0}, so they need a base ending in a slash, which mamprepository_server
        /// has once formatted.
        /// </summary>
        public static string mamprepository_url = @"{0}/extras.json";

        /// <summary>
        /// The test list of the extras, as mamprepository_url.
        /// </summary>
        public static string mamprepositoryTestExtras_url = @"{0}/extras_test.json";

        /// <summary>
        /// {1} takes a file name. With a base ending in a slash and a.png, this gives the base
        /// followed by extras/icons/a.png; the installer and packages patterns differ only in the
        /// folder.
        /// </summary>
        public static string mamprepository_resources_icons = @"{0}extras/icons/{1}";

        public static string mamprepository_resources_installer = @"{0}extras/installer/{1}";

        public static string mamprepository_resources_packages = @"{0}extras/packages/{1}";

        /// <summary>
        /// Puts the http scheme before a bare host; mampdownloadsite, which holds a host with no
        /// scheme, becomes a full web address this way.
        /// </summary>
        public static string httpurl_format = @"http://{0}";

        //mamp fre installer
        public static string mampinstaller_virtualhost = "MAMP_mampinstaller_virtualhost_MAMP";

        public static string mampinstaller_package = "MAMP_mampinstaller_package_MAMP";

        public static string mampinstaller_package_version = "MAMP_mampinstaller_package_version_MAMP";

        public static string mampinstaller_package_url = "MAMP_mampinstaller_package_url_MAMP";

        public static string mampinstaller_installation_path = "MAMP_mampinstaller_installation_path_MAMP";

        public static string mamp_lang_installer = "MAMP_mamp_lang_installer_MAMP";

        public static string installation_db_name = "MAMP_installation_db_name_MAMP";

        /// <summary>
        /// PHPIniDir and LoadModule lines with quoted paths. LoadModule always names php5_module,
        /// so only the DLL path in {0} varies.
        /// </summary>
        public static string PHPIniDirStatement = @"PHPIniDir ""{0}""";

        public static string LoadModuleStatement = @"LoadModule php5_module ""{0}""";

        /// <summary>
        /// With fcgid_module, this gives &lt;IfModule fcgid_module&gt;. Apache accepts the block
        /// only once ifmoduleclose follows the inner lines.
        /// </summary>
        public static string ifmoduleopen = @"<IfModule {0}>";

        public static string ifmoduleclose = @"</IfModule>";

        public static string fcgid_module = @"fcgid_module";

        //-------
        public static string FcgidInitialEnvStatement = @"FcgidInitialEnv {0} ""{1}""";

        /// <summary>
        /// With fcgidscript and phpextension, this gives AddHandler fcgid-script .php. FcgidWrapper
        /// then names the program for that extension, e.g. FcgidWrapper "C:\php\php-cgi.exe" .php.
        /// </summary>
        public static string AddHandlerStatement = @"AddHandler {0} {1}";

        public static string FcgidWrapper = @"FcgidWrapper ""{0}"" {1}";

        public static string PHPRC = "PHPRC";

        public static string fcgidscript = "fcgid-script";

        public static string phpextension = @".php";

        /// <summary>
        /// Windows environment variable names written without % signs, so each fits
        /// FcgidInitialEnvStatement's {0} or Environment.GetEnvironmentVariable as it stands.
        /// </summary>
        public static string SystemRoot = @"SystemRoot";

        public static string SystemDrive = @"SystemDrive";

        public static string TEMP = @"TEMP";

        public static string TMP = @"TMP";

        public static string windir = @"windir";

        /// <summary>
        /// Each fcgid directive takes one value and adds no quotes, so {0} must be a single token,
        /// such as a number.
        /// </summary>
        public static string FcgidBusyTimeout = @"FcgidBusyTimeout {0}";

        public static string FcgidIOTimeout = @"FcgidIOTimeout {0}";

        public static string FcgidConnectTimeout = @"FcgidConnectTimeout {0}";

        public static string FcgidMaxRequestsPerProcess = @"FcgidMaxRequestsPerProcess {0}";

        public static string FcgidMaxRequestLen = @"FcgidMaxRequestLen {0}";


        //--------dns service
        public static string dnsservicelogfile = "MAMP_dnsservicelogfile_MAMP";

        #endregion

        #region SMTP SETTINGS/COMMANDS----

        public static string smtpRelay_exe = @"bin\emailrelay\emailrelay.exe";

        public static string smtpRelay_pidfile = @"bin\emailrelay\emailrelay.pid";

        /// <summary>
        /// smtpRelay_noauth1 takes four values, {0} to {3}, and smtpRelay_auth1 takes six.
        /// String.Format throws a FormatException when a call supplies fewer arguments than the
        /// highest index plus one.
        /// </summary>
        public static string smtpRelay_noauth1 = @"bin\emailrelay\emailrelay.exe --port {0} --close-stderr --forward-to {1}:{2} --log --poll 0 --remote-clients --spool-dir {3} --syslog --verbose";

        public static string smtpRelay_auth1 = @"bin\emailrelay\emailrelay.exe --port {0} --as-proxy {1}:{2} {3} --client-auth {4} --spool-dir {5} ";

        /// <summary>
        /// A cmd line where start takes its first quoted argument as the window title, so {0} is
        /// the program. It needs nine values, {0} to {8}: program, two client-auth values, forward
        /// host and port, listening port, pid file, spool folder and log file. Only the pid path is
        /// quoted, so the other paths must hold no spaces or cmd splits them.
        /// </summary>
        public static string smtpRelay_auth = @"start ""emailrelay"" {0} --client-auth {1} {2} --close-stderr --forward-to {3}:{4} --port {5} --log --pid-file ""{6}"" --poll 0 --remote-clients --spool-dir {7} --syslog --verbose --log-time --log-file={8}";

        /// <summary>
        /// The same line without --client-auth, so every later index drops by two, leaving seven
        /// values, {0} to {6}.
        /// </summary>
        public static string smtpRelay_noauth = @"start ""emailrelay"" {0} --close-stderr --forward-to {1}:{2} --port {3} --log --pid-file ""{4}"" --poll 0 --remote-clients --spool-dir {5} --syslog --verbose --log-time --log-file={6}";

        public static string smtpRelay_startbat = @"bin\emailrelay\emailrelay-start.bat";

        public static string smtpRelay_emailauth = @"bin\emailrelay\emailauth.txt";

        /// <summary>
        /// A flag with no placeholder, joined to the other argument text as a separate piece.
        /// </summary>
        public static string smtpRelay_clienttls = "--client-tls";

        /// <summary>
        /// Fills {0} and {1} after the fixed words login client, giving one line of text.
        /// </summary>
        public static string smtpRelay_loginauth = "login client {0} {1}";

        public static string smtpRelay_mailspooldir = "mailspool";

        #endregion

        #region MAMP INSTALLER /UNISTALLER--


        #region ---CONFIGURATION SETTINGS-----
        public static string mysqldbname = "MAMP_mysqldbname_MAMP";
        public static string mampinstaller_site_path = "MAMP_mampinstaller_site_path_MAMP";

        public static string mampinstaller_site_name = "MAMP_mampinstaller_site_name_MAMP";

        public static string mampinstaller_admin_email = "MAMP_mampinstaller_admin_email_MAMP";

        public static string mampinstaller_site_username = "MAMP_mampinstaller_site_username_MAMP";

        public static string mampinstaller_site_password = "MAMP_mampinstaller_site_password_MAMP";

        public static string mampinstaller_site_address = "MAMP_mampinstaller_site_address_MAMP";

        public static string mampinstaller_site_start_page = "MAMP_mampinstaller_site_start_page_MAMP";

        public static string mampinstaller_removefiles = "MAMP_mampinstaller_removefiles_MAMP";

        public static string mampinstaller_removedb = "MAMP_mampinstaller_removedb_MAMP";

        public static string mampinstaller_site_admin_page = "MAMP_mampinstaller_site_admin_page_MAMP";

        public static string mampuninstaller_unistallpath = "MAMP_uninstallPath_MAMP";
        #endregion

        #endregion

        #region PHP CACHES SECTION

        public static string cachefolder = "cache";

        /// <summary>
        /// A php.ini line with no spaces around the equals sign, e.g. C:\tmp gives
        /// session.save_path="C:\tmp".
        /// </summary>
        public static string php_session_state_line = @"session.save_path=""{0}""";
        #endregion

        #region REGISTRY SECTION

        public static string registrySoftwareBranch = "Software";
        /// <summary>
        /// Hive names spelled out in full, the root form Registry.GetValue and Registry.SetValue
        /// accept at the start of a key path, as RegistryKey_MAMPInstallPath below begins.
        /// </summary>
        public static string registryCurrentUser = "HKEY_CURRENT_USER";
        public static string registryLocalMachine = "HKEY_LOCAL_MACHINE";
        public static string registryMAMPPathKey = "path";
        public static string registryIsPro = "isPro";
        public static string registryIsFree = "isFree";
        /// <summary>
        /// The per-user Run key, where Windows starts each program listed when that user logs on.
        /// It is a subkey path without a hive, to be opened under Registry.CurrentUser.
        /// </summary>
        public static string registryCurrentUserRunSection = @"Software\Microsoft\Windows\CurrentVersion\Run";
        public static string registryMAMPPHPCachesDataKey = "datans";

        public static string registryIsCloudMAMP = "IsCloudMAMP";

        public static string registryMampTray = "MampTray";

        public static string registryLanguage = "Language";

        /// <summary>
        /// The main window's place when it was last closed: NotMaximized holds "True" or "False",
        /// the others a number each.
        /// </summary>
        public static string registryNotMaximized = "NotMaximized";
        public static string registryWindowTop = "WindowTop";
        public static string registryWindowLeft = "WindowLeft";
        public static string registryWindowHeight = "WindowHeight";
        public static string registryWindowWidth = "WindowWidth";

        /// <summary>
        /// Full key path beginning with the hive name, the form Registry.GetValue takes.
        /// </summary>
        public static string RegistryKey_MAMPInstallPath = "HKEY_LOCAL_MACHINE\\SOFTWARE\\calmero\\MAMP";
        /// <summary>
        /// The value name read under RegistryKey_MAMPInstallPath. Registry.GetValue takes the key
        /// path and this name as two separate arguments.
        /// </summary>
        public static string RegistryValue_MAMPInstallPath = "MAMPInstallPath";
        /// <summary>
        /// Beside the install path: the extras repository server to use instead of the vendor's.
        /// </summary>
        public static string RegistryValue_ExtrasRepositoryServer = "ExtrasRepositoryServer";
        #endregion

        #region SYSTRAY SECTION

        /// <summary>
        /// The two-word labels contain a space, so any lookup by label must use this exact text and
        /// case.
        /// </summary>
        public static string sysTrayApache = "Apache";
        public static string sysTrayMySQL = "MySQL";
        public static string sysTrayDynDNS = "DynDNS";
        public static string sysTraySMTP = "SMTP";
        public static string sysTrayLogApache = "Apache Log";
        public static string sysTrayLogMySQL = "MySQL Log";
        public static string sysTrayLogDynDNS = "DynDNS Log";
        public static string sysTrayLogPHP = "PHP Log";
        public static string sysTrayWebStart = "Web Start";
        public static string sysTrayStartServers = "Start Servers";
        public static string sysTrayStopServers = "Stop Servers";

        #endregion

        #region NAMED PIPES SECTION
        /// <summary>
        /// The bracketed DNS and SMTP tokens below keep their square brackets as part of the text.
        /// </summary>
        public static string NamedPipeMAMPRO = "MAMPRO-services-state";

        public static string NamedPipeMAMPRO_DNSService = "[MAMPRO-DNS]";

        public static string NamedPipeMAMPRO_SMTPService = "[MAMPRO-SMTP]";

        public static string NamedPipeMAMPRO_StateRunning = "Running";

        public static string NamedPipeMAMPRO_StateStopped = "Stopped";

        public static string NamedPipeMAMPRODNS = @"MAMPRO-service-dns";
        #endregion


        /// <summary>
        /// extension= and zend_extension= lines for php.ini, e.g. php_curl.dll gives
        /// extension=php_curl.dll. PHP loads Zend extensions only through the second form.
        /// </summary>
        public static string phpExtensionStatement = @"extension={0}";

        public static string phpExtensionZENDStatement = @"zend_extension={0}";
        //download site address
        public static string mampdownloadsite = @"www.product-site.example";

        public static string sqlitedbfilepath = "MAMP_sqlitedbfilepath_MAMP";

        public static string sqlitepath = "MAMP_sqlitepath_MAMP";

        public static string mampfree_apachedir = @"apacheM";

        public static string mampfree_mysqldir = @"mysqlM";

        #region SELECTED PHP SETTINGS -REPLACEMENT MARKUP

        /// <summary>
        /// MAMP_extension_dir_MAMP differs from EXTENSION_DIR's text only in letter case, so a
        /// case-sensitive replace tells them apart and a case-insensitive one does not.
        /// MAMP_mysql_port_MAMP also differs from mysqlport's text, by the underscore inside it.
        /// </summary>
        public static string MAMP_error_reporting_MAMP = "MAMP_error_reporting_MAMP";
        public static string MAMP_display_errors_MAMP = "MAMP_display_errors_MAMP";
        public static string MAMP_display_startup_errors_MAMP = "MAMP_display_startup_errors_MAMP";
        public static string MAMP_php_log_errors_MAMP = "MAMP_php_log_errors_MAMP";
        public static string MAMP_php_error_log_MAMP = "MAMP_php_error_log_MAMP";
        public static string MAMP_extension_dir_MAMP = "MAMP_extension_dir_MAMP";
        public static string MAMP_Php_max_execution_time_MAMP = "MAMP_Php_max_execution_time_MAMP";
        public static string MAMP_Php_max_input_time_MAMP = "MAMP_Php_max_input_time_MAMP";
        public static string MAMP_Php_memory_limit_MAMP = "MAMP_Php_memory_limit_MAMP";
        public static string MAMP_Php_upload_tmp_dir_MAMP = "MAMP_Php_upload_tmp_dir_MAMP";
        public static string MAMP_apc_MAMP = "MAMP_apc_MAMP";
        public static string MAMP_xcache_MAMP = "MAMP_xcache_MAMP";
        public static string MAMP_eaccelerator_MAMP = "MAMP_eaccelerator_MAMP";
        public static string MAMP_timezone_MAMP = "MAMP_timezone_MAMP";
        public static string MAMP_mysql_port_MAMP = "MAMP_mysql_port_MAMP";
        public static string MAMP_Php_session_save_path_MAMP = "MAMP_Php_session_save_path_MAMP";
        #endregion


        /// <summary>
        /// These two have the same text as Template_Apache_MAMP_IP_Port_iteration_begin_MAMP and
        /// its end partner, and MAMP_DocumentRoot_MAMP matches DocumentRoot's. Each pair is
        /// therefore one marker under two names.
        /// </summary>
        public static string MAMP_IP_Port_iteration_begin_MAMP = "MAMP_IP_Port_iteration_begin_MAMP";

        public static string MAMP_IP_Port_MAMP = "MAMP_IP_Port_MAMP";

        public static string MAMP_IP_Port_iteration_end_MAMP = "MAMP_IP_Port_iteration_end_MAMP";

        public static string MAMP_php_module_MAMP = "MAMP_php_module_MAMP";

        public static string MAMP_php_ini_dir_MAMP = "MAMP_php_ini_dir_MAMP";

        public static string MAMP_ServerName_MAMP = "MAMP_ServerName_MAMP";

        public static string MAMP_DocumentRoot_MAMP = "MAMP_DocumentRoot_MAMP";

        public static string MAMP_DocumentRoot_Options_MAMP = "MAMP_DocumentRoot_Options_MAMP";

        public static string MAMP_ErrorLog_MAMP = "MAMP_ErrorLog_MAMP";

        public static string MAMP_UserDir_MAMP = "MAMP_UserDir_MAMP";

        public static string MAMP_FastCgiServer_MAMP = "MAMP_FastCgiServer_MAMP";

        public static string MAMP_SSL_Include_MAMP = "MAMP_SSL_Include_MAMP";

        /// <summary>
        /// A template's version line: this marker, a space and the number
        /// (FileManager.GetTemplateVersionNumberFromString).
        /// </summary>
        public static string templateVersion = "MAMP_template_version_MAMP";

        /// <summary>
        /// The openssl request configuration of a host's self-signed certificate, written into the
        /// all-users conf folder from the template of the same name.
        /// </summary>
        public static string sslrequest = "sslrequest.txt";

        //resource section
        public static string resourcescontents = "Contents";

        public static string resourcesvhpath = @"\Resources\vh\";

        public static string resourcesmysqlpath = @"\Resources\db\mysql\";

        public static string resourcesVHSettingsFile = @"settings.json";

        public static string resourcesArchiveFileName = @"archive.zip";

        public static string defaultSQLiteDBFileName = @"mamp-default.db";

        //bin data
        public static string servicesbindataAppSettings = @"bin\servicesdata\1.bin";

        /// <summary>
        /// The services data files are numbered 1 to 4 here, and 5 and 6 under the cloud fields
        /// further down; each number is a separate file in the same relative folder.
        /// </summary>
        public static string servicesbindataHostsCollection = @"bin\servicesdata\2.bin";

        public static string servicesbindataDNSProviders = @"bin\servicesdata\3.bin";

        public static string servicesbindataPublicIp = @"bin\servicesdata\4.bin";

        public static string filetotemplate = "a4a5ad7w5dc5c7cwa5qmkz355ds224s4d";

        #region COMMAND LINE PARAMETER VALUES
        /// <summary>
        /// The single leading dash is part of each value, so a switch given any other way does not
        /// equal it.
        /// </summary>
        public static string commandLineDebug = "-debug";

        public static string commandLineBlockTray = "-blocktray";
        #endregion

        #region WSGI Python SECTION IN APACHE SETTINGS

        /// <summary>
        /// Markers for the two WSGI settings, and directive patterns that quote a path, e.g.
        /// C:\Python gives WSGIPythonHome "C:\Python".
        /// </summary>
        public static string pathToWSGIPythonPath = "MAMP_WSGIPythonPath_MAMP";

        public static string pathToWSGIPythonHome = "MAMP_WSGIPythonHome_MAMP";

        public static string WSGIPythonLibPathWithFile = @"WSGIPythonPath ""{0}""";

        public static string WSGIPythonHomeWithFile = @"WSGIPythonHome ""{0}""";

        #endregion

        #region VH TEMPLATE RELATED


        /// <summary>
        /// Relative paths with no leading separator. The apache and nginx pid paths end at a file,
        /// while mysqlprocesspidpath ends at a folder with a separator. mysqlDbBackup is a name
        /// prefix that a suffix completes: adding x gives db\mysql_backup_x.
        /// </summary>
        public static string apacheprocesspidpath = @"bin\apache\logs\httpd.pid";

        public static string mysqlprocesspidpath = @"db\mysql\";

        public static string NginxProcessPidPath = @"bin\nginx\pid\nginx.pid";

        public static string mysqlDbBackup = @"db\mysql_backup_";

        public static string ApacheAccessLog = @"logs\access.log";

        public static string ApacheExePath = @"bin\apache\bin\httpd.exe";

        public static string NginxDocRootText = "\t\troot                 ";

        public static string NginxPidPath = "pid        ";

        public static string NginxAccessLogPath = "\t\taccess_log  ";

        public static string NginxErrorLogPath = "\t\terror_log  ";

        public static string NginxAliasDocRootPath = "\t\t\troot";

        public static string NginxPHPCGIPath = "\t\t\tfastcgi_pass     127.0.0.1:";

        public static string NginxPortListen = "\t\tlisten               ";

        //nginx related process ids
        public static string NginxProcessStartgod = "5102";

        public static string NginxProcessStartd = "51";

        public static string NginxProcessStartm = "1";

        /// <summary>
        /// Argument strings only, with no program name: {0} takes the root password and {1} the
        /// port, both inserted without quotes. In the upgrade form the password follows -p with no
        /// space, so an empty one leaves a bare -p.
        /// </summary>
        public static string mysqlCmdCheckMysqlCommand = @"--user=root --password={0} --port={1} --all-databases --check --check-upgrade";

        public static string mysqlCmdRepairMysqlCommand = @"--user=root --password={0} --port={1} --all-databases --repair";

        public static string mysqlCmdUpgradeMysqlCommand = @"-uroot -p{0} --port={1} --force";

        /// <summary>
        /// Log file names; MySQL_ErrorLog ends in .err rather than .log.
        /// </summary>
        public static string Apache_ErrorLog = @"apache_error.log";

        public static string PHP_ErrorLog = @"php_error.log";

        public static string MySQL_ErrorLog = @"mysql_error_log.err";

        public static string ddns_Log = @"ddns.log";

        public static string emailrelay_Log = @"emailrelay.log";
        #endregion

        #region VIRTUAL HOSTS TEMPLATE REPLACEMENT MARKERS


        //apache vh template marks
        public static string Template_Apache_MAMP_IP_Port_iteration_begin_MAMP = "MAMP_IP_Port_iteration_begin_MAMP";

        public static string Template_Apache_MAMP_IP_Port_iteration_end_MAMP = "MAMP_IP_Port_iteration_end_MAMP";

        public static string Template_Apache_MAMP_VirtualHosts_begin_MAMP = "MAMP_VirtualHosts_begin_MAMP";

        public static string Template_Apache_MAMP_VirtualHosts_end_MAMP = "MAMP_VirtualHosts_end_MAMP";

        public static string Template_Apache_MAMP_IP_or_Star_Port_iteration_begin_MAMP = "MAMP_IP_or_Star_Port_iteration_begin_MAMP";

        public static string Template_Apache_MAMP_IP_or_Star_Port_iteration_end_MAMP = "MAMP_IP_or_Star_Port_iteration_end_MAMP";

        public static string Template_Apache_MAMP_IP_or_Star_Port_MAMP = "MAMP_IP_or_Star_Port_MAMP";

        public static string Template_Apache_MAMP_Port_MAMP = "MAMP_Port_MAMP";

        public static string Template_Apache_MAMP_Port_iteration_begin_MAMP = "MAMP_Port_iteration_begin_MAMP";

        public static string Template_Apache_MAMP_Port_iteration_end_MAMP = "MAMP_Port_iteration_end_MAMP";

        public static string Template_Apache_MAMP_VirtualHost_iteration_begin_MAMP = "MAMP_VirtualHost_iteration_begin_MAMP";

        public static string Template_Apache_MAMP_VirtualHost_iteration_end_MAMP = "MAMP_VirtualHost_iteration_end_MAMP";

        /// <summary>
        /// Single-value markers used alongside the virtual host pair. The Options, AllowOverride,
        /// Order and Allow ones correspond to the directive names held in directoryAllowOverride
        /// and its neighbours.
        /// </summary>
        public static string Template_Apache_MAMP_VirtualHost_IP_MAMP = "MAMP_VirtualHost_IP_MAMP";

        public static string Template_Apache_MAMP_VirtualHost_Port_MAMP = "MAMP_VirtualHost_Port_MAMP";

        public static string Template_Apache_MAMP_VirtualHost_ServerName_MAMP = "MAMP_VirtualHost_ServerName_MAMP";

        public static string Template_Apache_MAMP_VirtualHost_ServerAdmin_MAMP = "MAMP_VirtualHost_ServerAdmin_MAMP";

        public static string Template_Apache_MAMP_VirtualHost_DirectoryIndex_MAMP = "MAMP_VirtualHost_DirectoryIndex_MAMP";

        public static string Template_Apache_MAMP_VirtualHost_DocumentRoot_MAMP = "MAMP_VirtualHost_DocumentRoot_MAMP";

        public static string Template_Apache_MAMP_VirtualHost_ServerAliases_MAMP = "MAMP_VirtualHost_ServerAliases_MAMP";

        public static string Template_Apache_MAMP_VirtualHost_Options_MAMP = "MAMP_VirtualHost_Options_MAMP";

        public static string Template_Apache_MAMP_VirtualHost_AllowOverride_MAMP = "MAMP_VirtualHost_AllowOverride_MAMP";

        public static string Template_Apache_MAMP_VirtualHost_Order_MAMP = "MAMP_VirtualHost_Order_MAMP";

        public static string Template_Apache_MAMP_VirtualHost_Allow_MAMP = "MAMP_VirtualHost_Allow_MAMP";



        public static string Template_Apache_MAMP_VirtualHost_DirectoryCustom_MAMP = "MAMP_VirtualHost_DirectoryCustom_MAMP";

        public static string Template_Apache_MAMP_VirtualHost_WSGIDAEMON_MAMP = "MAMP_VirtualHost_WSGIDAEMON_MAMP";

        public static string Template_Apache_MAMP_VirtualHost_WSGIAPP_MAMP = "MAMP_VirtualHost_WSGIAPP_MAMP";

        public static string Template_Apache_MAMP_VirtualHost_ActionPhpCgi_MAMP = "MAMP_VirtualHost_ActionPhpCgi_MAMP";

        public static string Template_Apache_MAMP_VirtualHost_AdditionalCustom_MAMP = "MAMP_VirtualHost_AdditionalCustom_MAMP";

        #endregion

        #region Event Log related
        /// <summary>
        /// Application is the name of the standard Windows event log. eventLog_mamppro shares its
        /// text with mamppromark, and eventLog_emailrelay with servicenameemailrelay.
        /// </summary>
        public static string eventLog_Application = "Application";

        public static string eventLog_apacheservice = "apache service";

        public static string eventLog_mamppro = "mamppro";

        public static string eventLog_emailrelay = "emailrelay";

        #endregion


        /// <summary>
        /// {0} sits inside the path, in the folder just above banner.json.
        /// </summary>
        public static string urlBannerData = "http://apps.product-site.example/Win/MAMP/banner/{0}/banner.json";


        #region PHP NG extension file name
        public static string phpNgHttpObject = "nghttp2.dll";

        public static string phpLibCrypto64 = "libcrypto-1_1-x64.dll";

        public static string phpLibSSl64 = "libssl-1_1-x64.dll";

        #endregion


        #region CLOUD SECTION


        /// <summary>
        /// A two-level relative folder ending in a separator. CloudPackHostsDataPath and
        /// ExecutePHPScriptPath also end in one, so file names append to them directly.
        /// </summary>
        public static string MAMPCurrentUserFolder = @"Calmero\MAMP\";

        public static string CloudPackHostsDataPath = @"cloud\";

        /// <summary>
        /// MAMPCloudArchiveFile and LocalhostCloudName hold the same file name, and
        /// MAMPCloudArchiveFolder is that name without .zip.
        /// </summary>
        public static string MAMPCloudArchiveFile = "localhost.zip";

        public static string MAMPCloudArchiveFolder = "localhost";

        public static string ExecutePHPScriptPath = @"pscripts\";

        /// <summary>
        /// CloudDatabasesZipFile is CloudDatabasesFile plus .zip. CloudSettingsFile has the same
        /// text as resourcesVHSettingsFile.
        /// </summary>
        public static string CloudDatabasesZipFile = "databases.sql.zip";

        public static string CloudDocumentRootZipFile = "documentRoot.zip";

        public static string CloudDatabasesFile = "databases.sql";

        public static string CloudSettingsFile = "settings.json";

        public static string CloudVersionFile = "version.json";
        #endregion

        #region MampProCloud MampFree
        public static string servicestokendropboxMampFree = @"bin\servicesdata\6.bin";

        public static string servicestokendropbox = @"bin\servicesdata\5.bin";


        /// <summary>
        /// Page files in the same services data folder, each given by its full relative path.
        /// </summary>
        public static string servicesindexCloudLogin = @"bin\servicesdata\indexDropboxLogin.html";

        public static string servicesindexCloudFinished = @"bin\servicesdata\indexDropboxResultMAMP.html";

        public static string servicesindexCloudLoginFailed = @"bin\servicesdata\indexDropboxResultMAMPFailed.html";

        #endregion

        #region MampPro link
        public static string MAMPStoreLink = @"https://www.product-site.example/en/mamp-pro/store/";

        public static string MAMPROCloudLearnMore = @"https://www.product-site.example/en/mamp-pro/cloud/";
        #endregion

        #region MySQL versions
        /// <summary>
        /// Versions in major.minor text, compared as strings unless the caller parses them.
        /// </summary>
        public static string MySQLVersion56 = "5.6";

        public static string MySQLVersion57 = "5.7";
        #endregion
        /// <summary>
        /// The short name is the long one's tail without its first two letters, so EndsWith with
        /// MySQLDBVersionFileNameSimple also matches mpdbversion.txt.
        /// </summary>
        public static string MySQLDBVersionFileName = "mpdbversion.txt";

        public static string MySQLDBVersionFileNameSimple = "dbversion.txt";

        /// <summary>
        /// Keeps the localhost stem of LocalhostCloudName but changes the extension, so the two
        /// names never collide in one folder.
        /// </summary>
        public static string LocalhostCloudEncryptedName = "localhost.encryptedzip";

        public static string LocalhostCloudName = "localhost.zip";

        #region CONTROL PANEL SECTIONS, SERVERS AND LANGUAGES

        /// <summary>
        /// Section and server names keep their capitals. serverNameMySQL is MySQL while APP_MYSQL
        /// is mysql, so a case-sensitive match between the two sets fails.
        /// </summary>
        public static string sectionHosts = "Hosts";

        public static string sectionPorts = "Ports";

        public static string sectionEditor = "Editor";

        /// <summary>
        /// The names of the servers list (Model.Server.servername), in the order of ServerNames.
        /// </summary>
        public static string serverNameApache = "Apache";

        public static string serverNameNginx = "Nginx";

        public static string serverNameMySQL = "MySQL";

        public static string serverNameDynDNS = "DynDNS";

        public static string serverNameSMTP = "SMTP";

        public static string serverNameMemcached = "Memcached";

        /// <summary>
        /// Language names in title case; languagePHP is upper case and so differs as text from
        /// php_app.
        /// </summary>
        public static string languagePHP = "PHP";

        public static string languagePython = "Python";

        public static string languagePerl = "Perl";

        public static string languageRuby = "Ruby";
        #endregion

        #region EDITOR
        /// <summary>
        /// The editor's completion lists in the install folder: a line per entry, the entry and its
        /// text separated by "|||".
        /// </summary>
        public static string PHPSourceBasePath = @"bin\editor\sourcebase\php.txt";

        /// <summary>
        /// Relative paths with no leading separator, in the same folder as PHPSourceBasePath and in
        /// the same one-entry-per-line form.
        /// </summary>
        public static string HTMLSourceBasePath = @"bin\editor\sourcebase\html.txt";

        public static string JavascriptSourceBasePath = @"bin\editor\sourcebase\javascript.txt";

        public static string PerlSourceBasePath = @"bin\editor\sourcebase\perl.txt";

        public static string PythonSourceBasePath = @"bin\editor\sourcebase\python.txt";

        public static string RubySourceBasePath = @"bin\editor\sourcebase\ruby.txt";

        /// <summary>
        /// The scrap pad's text, in the user's scrap pad folder.
        /// </summary>
        public static string ScrapPadDataFileName = "scrappad.txt";
        #endregion

        #region PHP VERSIONS REPOSITORY
        /// <summary>
        /// The lists of the PHP versions that can be added, by the program's major.minor version
        /// ({0}); the 64-bit builds have lists of their own, and each list a test twin.
        /// </summary>
        public static string phpRepositoryList = @"http://www.vendor-downloads.example/adhoc/mamp/mamppro/{0}/php/repository.json";

        public static string phpRepositoryList64 = @"http://www.vendor-downloads.example/adhoc/mamp/mamppro/{0}/php64/repository.json";

        public static string phpRepositoryListTest = @"http://www.vendor-downloads.example/adhoc/mamp/mamppro/{0}/php/repository_test.json";

        public static string phpRepositoryList64Test = @"http://www.vendor-downloads.example/adhoc/mamp/mamppro/{0}/php64/repository_test.json";

        /// <summary>
        /// Where the PHP versions' zip files lie (the file name appends directly).
        /// </summary>
        public static string phpRepositoryDownload = @"http://www.vendor-downloads.example/adhoc/mamp/mamppro/php/";

        public static string phpRepositoryDownload64 = @"http://www.vendor-downloads.example/adhoc/mamp/mamppro/php64/";
        #endregion

        /// <summary>
        /// The page of what is new in this version, shown in the app's browser window.
        /// </summary>
        public static string browserWhatsNew = @"https://www.product-site.example/en/mamp-pro/whats-new/";
    }
}
