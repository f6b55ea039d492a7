/*
 * Holds the shared names, paths and text shapes used by code that manages Apache, MySQL, PHP,
 * nginx and an SMTP relay on Windows. These include file and folder names, process and service
 * names, registry keys, placeholder tokens found in configuration templates, and composite format
 * strings that build configuration and command lines. Nothing here runs; other code reads these
 * members by name. Most are static fields that are neither const nor readonly, so a value assigned
 * at run time is seen by every later reader in the process, while the const file names are fixed
 * at build time. Relative paths differ in leading and trailing backslashes, so how a caller joins
 * them decides the resulting path.
 */
using System.Linq;

namespace servprocManagmentMAMP
{
    public class Constants
    {

        /// <summary>
        /// Bare file names with no folder part, so the reading code has to supply the directory
        /// they live in.
        /// </summary>
        public const string APP_PREDEFINED_FILENAME = "apppredefined.xml";
        public const string APP_SETTINGS_FILENAME = "appsettings.xml";

        /// <summary>
        /// Plain file names of the three main configuration files; the fuller relative paths
        /// further down repeat two of them under their conf subfolders.
        /// </summary>
        public const string APACHE_CONF = "httpd.conf";
        public const string PHP_CONF = "php.ini";
        public const string MYSQL_CONF = "my.ini";

        /// <summary>
        /// Only the members up to this point are const; everything below is a static field that
        /// code can reassign.
        /// </summary>
        public const string originalFolder = "original";
        public const string CONFIG_MODULES = "apachemodules";

        /// <summary>
        /// Static and not readonly, so assigning it anywhere changes the value for every later
        /// reader in the process.
        /// </summary>
        public static int serviceruntimeout = 30;

        public static string versionFallbackTo = "3.0";

        public static string companyName = "Calmero";

        public static string appName = "MAMP";
        public static string appNamePRO = "MAMPPRO";
        public static string appSysTray = "MAMPROSysTray";

        public static string appServprocManagment = "servprocManagment";

        /// <summary>
        /// Executable names include the .exe extension, unlike the process names further down.
        /// </summary>
        public static string appNameExe = "MAMP.exe";
        public static string appNamePROExe = "MAMPPRO.exe";

        public static string fileServicesStart = "antstservices.txt";
        public static string fileServicesUseFileCache = "ainnotservices.txt";

        public static string fileUseDirectLog = "atstusedirectlog.txt";
        public static string fileBlockTrayApp = "atstblocktray.txt";

        /// <summary>
        /// Process names are stored without .exe, which is the form Process.GetProcessesByName
        /// takes and Process.ProcessName reports; passing an executable name from above would match
        /// nothing.
        /// </summary>
        public static string PROC_APACHE = "httpd";
        public static string PROC_MYSQL = "mysqld";
        public static string PROC_MAMPPROService = "MAMPPROService";
        public static string PROC_emailrelay = "emailrelay";
        public static string PROC_NGINX = "nginx";
        public static string PROC_PHP_CGI = "php-cgi";

        /// <summary>
        /// Relative folder with a trailing backslash, so a file name can be appended directly:
        /// adding the Apache file name gives conf\mamp\httpd.conf.
        /// </summary>
        public static string mampconffree_location = "conf\\mamp\\";

        /// <summary>
        /// Lower-case application keys; apache_app, php_app, mysql_app and mamp_app hold the same
        /// text as APP_APACHE, APP_PHP, APP_MYSQL and APP_MAMP below, so editing one of a pair
        /// without the other makes them stop matching.
        /// </summary>
        public static string apache_app = "apache";
        public static string php_app = "php";
        public static string mysql_app = "mysql";
        public static string mamp_app = "mamp";
        public static string mampinstaller_app = "mampinstaller";
        public static string mamp_uninstaller_app = "mamp_uninstaller";
        public static string nginx_app = "nginx";
        public static string phpversions_app = "phpversions";
        public static string phpversionsselect = "phpversionsselect";
        public static string phpcacheversionsselect = "phpcacheversionsselect";

        public static string mampprophpversions_app = "mampprophpversions";
        public static string mampprophpversionsall = "mampprophpversionsall";
        public static string mampprophpversionsselect = "mampprophpversionsselect";
        public static string mampprophpcacheversionsall = "mampprophpcacheversionsall";
        public static string mampprophpcacheversionsselect = "mampprophpcacheversionsselect";

        public static string APP_APACHE = "apache";
        public static string APP_PHP = "php";
        public static string APP_MYSQL = "mysql";
        public static string APP_MAMP = "mamp";
        /// <summary>
        /// Mixed-case values, so an ordinal comparison against a lower-case spelling of the same
        /// name does not match.
        /// </summary>
        public static string APP_PHPMYADMIN = "phpMyAdmin";
        public static string APP_PHPLITEADMIN = "phpliteAdmin";
        public static string APP_APACHE_SSL = "apache_ssl";

        public static string APP_SMTP = "SMTP_relay";
        public static string APP_SMTP_service = "emailrelay";
        public static string APP_DNSSERVICE = "Dns Service";
        public static string APP_MAMPPROSERVICE = "MAMP ZeroConf Service";

        public static string APACHE_CONF_SSL = "httpd-ssl.conf";

        /// <summary>
        /// Install-relative paths with no leading separator, unlike publicDirPath and mainconfPath
        /// further down, which start with a backslash.
        /// </summary>
        public static string apacheconfpath = "conf\\apache\\httpd.conf";
        public static string mysqlconfpath = "conf\\mysql\\my.ini";
        public static string nginxConfPath = "conf\\nginx\\nginx.conf";
        
        /// <summary>
        /// Placeholder tokens begin and end with the same marker, so each can be swapped for a
        /// value with string.Replace; for example, replacing the apacheport token in "Listen "
        /// followed by that token with "80" yields "Listen 80".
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
       
        /// <summary>
        /// These two token texts are identical to the php_ini_dir and php_module tokens in the
        /// later token block, so either field name finds the same spot in a template.
        /// </summary>
        public static string PHPIniDir = "MAMP_php_ini_dir_MAMP";
        public static string php5_module = "MAMP_php_module_MAMP";

        public static string EXTENSION_DIR = "MAMP_EXTENSION_DIR_MAMP";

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
        public static string cacheapc = "MAMP_apccache_MAMP";
        public static string cacheaccelerator = "MAMP_eacceleratorcache_MAMP";
        public static string cachexcache = "MAMP_xcachecache_MAMP";
        public static string cachePHP = "MAMP_phpcache_MAMP";
        public static string phpext_xdebug = "MAMP_xdebug_MAMP";

        /// <summary>
        /// Setting key names, stored without any prefix or suffix, unlike the template tokens.
        /// </summary>
        public static string StartWhenMAMPStart = "StartWhenMAMPStart";
        public static string StopWhenMAMPStop = "StopWhenMAMPStop";
        public static string SCheckMAMPPROStart = "SCheckMAMPPROStart";
        public static string OpenStartPageOnMAMPStart = "OpenStartPageOnMAMPStart";

        public static string SystemStartApacheMySQL = "SystemStartApacheMySQL";
        public static string localmysqlonly = "localmysqlonly";
        public static string MAMPStartURL = "MAMPStartURL";

        /// <summary>
        /// Ends with a backslash, so a relative folder such as apachefolder can be appended
        /// directly to give the default root followed by bin\apache\.
        /// </summary>
        public static string MAMPDefaultpath = "C:\\MAMP\\";

        /// <summary>
        /// apachemodules has the same text as the const CONFIG_MODULES, and phpversionsall_c the
        /// same as phpversionsall.
        /// </summary>
        public static string apachemodules = "apachemodules";
        public static string phpversionsall = "phpversionsall";
        public static string phpversionsall_c = "phpversionsall";
        public static string mamppromark = "mamppro";
        public static string mamppropublicmark = "public";

        public static string singlespace = " ";
        /// <summary>
        /// Short service names differ from the display names further down; mampproservicefullname
        /// and mampproservicedescription hold the same text.
        /// </summary>
        public static string apacheservicename = "MAMPPRO-Apache";
        public static string mysqlservicename = "MAMPPRO-MySQL";
        public static string servicenamemamppro = "MAMPPRO";
        public static string serviceNameMampDNS = "MAMPDNS";
        public static string servicenameemailrelay = "emailrelay";
        public static string mampproservicefullname = "MAMPRO Service";
        public static string mampproservicedescription = "MAMPRO Service";
        public static string mampServiceDNSfullname = "MAMPRO DNS Service";
        public static string mampServiceDNSDescription = "Used by MAMPRO for dynamic dns services update.";
        /// <summary>
        /// These match the names of ServiceControllerStatus.Running and
        /// ServiceControllerStatus.Stopped, so they compare equal to those values' ToString() text.
        /// </summary>
        public static string serviceStatusRunning = "Running";
        public static string serviceStatusStopped = "Stopped";

        /// <summary>
        /// Folder constants disagree on separators: apachefolder ends with a backslash,
        /// htdocsfolder starts and ends with one, and vhostfilesfolder has neither a leading nor a
        /// trailing one, so joins must account for each shape.
        /// </summary>
        public static string apachefolder = "bin\\apache\\";
        public static string mysqlfolder = "bin\\mysql\\";
        public static string htdocsfolder = "\\htdocs\\";
        public static string vhostfilesfolder = "bin\\vhostdata";
        public static string phpoptionalfolder = "bin\\php\\";
        public static string phpMyAdminFolder = "bin\\phpMyAdmin\\";
        public static string apacheaccesslog = "access.log";
        public static string apacheerrorlog = "error.log";

        /// <summary>
        /// Names of PHP error-level constants; a php.ini error_reporting value can combine them
        /// with PHP's bitwise operators, for example E_ALL &amp; ~E_NOTICE.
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
        /// Setting keys are used with their spelling as written, so any stored data must use
        /// exactly the same text.
        /// </summary>
        public static string PHPAllErrorsAndWarnings = "PHPAllErrorsAndWarnings";
        public static string PHPDispalyErrors = "PHPDispalyErrors";
        public static string PHPDispalyWarnings = "PHPDispalyWarnings";
        public static string PHPDispalyNoticies = "PHPDispalyNoticies";
        public static string PHPDispalyOther = "PHPDispalyOther";
        public static string PHPEnterOther = "PHPEnterOther";

        public static string MAMPConfigFile = "index.php";
        public static string phpMyAdminConfigFile = "config.inc.php";
        public static string phpLiteAdminConfigFile = "phpliteadmin.config.php";
        public static string mampinstallerconf = "conf_installer.php";
        public static string mamp_uninstallerconf = "conf_uninstaller.php";
        public static string mamp_installer = "install.php";
        public static string mamp_uninstaller = "uninstall.php";

        /// <summary>
        /// Same text as mamp_installer above.
        /// </summary>
        public static string mamp_installer_app1 = "install.php";

        public static string mysqlpassword = "password";
        public static string mysqlhost = "MAMP_mysqlhost_MAMP";
        public static string mysqlencoding = "MAMP_mampinstaller_mysql_enc_MAMP";


        /// <summary>
        /// localhost127 and localhostaddress further down hold the same address text.
        /// </summary>
        public static string localhost = "localhost";
        public static string localhost127 = "127.0.0.1";
        
        // named-pipe
        // enable-named-pipe
        public static string namedpipesconfigsection = "skip-networking" + "\n" +
                                                        "enable-named-pipe";

        /// <summary>
        /// Token whose value in a template is meant to be one of the two connection-type words that
        /// follow.
        /// </summary>
        public static string mysqlconnecttype = "MAMP_mysqlconnecttype_MAMP";
        public static string mysqlconnecttypeTcp = "tcp";
        public static string mysqlconnecttypePipe = "pipe";
        public static string mysqlerrorloglocation = "MAMP_mysqlerrorloglocation_MAMP";


        /// <summary>
        /// Relative to the Windows system directory: Environment.SystemDirectory followed by this
        /// text gives the path of the Windows hosts file.
        /// </summary>
        public static string hostsfilelocation = "\\Drivers\\etc\\hosts";
        public static string mampproservicefullnamepath = "MAMPRO Windows dService";
        /// <summary>
        /// Both markers start with "#", which the hosts file treats as a comment, so the resolver
        /// ignores them; a block can be found by searching for the start text and then the end text
        /// after it.
        /// </summary>
        public static string hostsbegincommentstart = "# MAMP PRO hosts section START----------";
        public static string hostscommentmiddle = "#MAMP auto generated hosts enteries";
        public static string hostsbegincommentend = "# MAMP PRO hosts section END  ----------";

        public static string configurationSwitchToPublic = "Switch To Public";
        public static string configurationSwitchToDevelopment = "Switch To Development";

        /// <summary>
        /// Leading backslashes mean these paths are joined by concatenation: "C:\base" plus
        /// publicDirPath gives "C:\base\conf\public\". Path.Combine treats a second argument
        /// starting with a backslash as rooted and drops the base.
        /// </summary>
        public static string publicDirPath = "\\conf\\public\\";
        public static string publicConfigDirPathShort = "\\public\\conf\\";
        public static string publicConfigDirPath = "\\conf\\public\\conf\\";
        public static string mainconfPath = "\\conf\\";
        public static string mainlogsPath = "\\logs\\";

        /// <summary>
        /// Built-in Windows service account names, with the domain part and the account part
        /// separated by a single backslash once the string literal is read.
        /// </summary>
        public static string ntauthroitylocalsystem = "NT AUTHORITY\\SYSTEM";
        public static string ntauthroitynetworkservice = "NT AUTHORITY\\NETWORK SERVICE";
        public static string ntauthroitylocalsservice = "NT AUTHORITY\\LOCAL SERVICE";

        /// <summary>
        /// Paths to SQLite database files relative to a base folder, each starting with a backslash
        /// so they can be appended to a base that has no trailing one.
        /// </summary>
        public static string pathtosqllitedb = "\\db\\sqllite\\mamp.db";
        public static string pathtoSqlLiteDefaultDb = "\\db\\sqllite\\mamp-default.db";
        public static string pathtoCurrentUserSqlLiteDb = "\\userdb\\mamp.db";

        public static string cfgservernamehost = "servernamehost";
        public static string cfgdocumentroot = "serverdisklocation";
        public static string cfgipport = "ipportserverchoose";
        public static string cfgdnsprovider = "dynamicdnsserverchoose";
        public static string cfgtempVirtualHostName = "VirtualHost";
        public static string mampvirtualhosts = "MAMP_mampvirtualhosts_MAMP";

        
        public static string vhostNameVirtualHost = "NameVirtualHost {0}:{1}";
        public static string vhostOpening = "<VirtualHost {0}:{1}>";
        public static string vhostClosing = "</VirtualHost>";
        public static string vhostServerName = "ServerName {0}";
        /// <summary>
        /// Paths are placed inside quotes, so a document root containing spaces stays one argument:
        /// "C:\sites\my site" gives DocumentRoot "C:\sites\my site".
        /// </summary>
        public static string vhostDocumentRoot = "DocumentRoot \"{0}\"";
        public static string vhostDirectoryOpening = "<Directory \"{0}\">";
        public static string vhostDirectoryClosing = "</Directory>";

        

        /// <summary>
        /// Apache's special address for a catch-all virtual host; formatted into vhostOpening with
        /// 443 it gives "&lt;VirtualHost _default_:443&gt;".
        /// </summary>
        public static string vhostApacheDefault = "_default_";
        public static string vhostServerAlias = "ServerAlias {0}";
        public static string vhostDirectoryIndex = "DirectoryIndex {0}";
        public static string vhostServerAdmin = "ServerAdmin {0}";
        /// <summary>
        /// Directive names and their arguments are split; each argument text starts with a space,
        /// so directoryOrder + directoryOrderText gives "Order allow,deny" and directoryAllow +
        /// directoryAllowText gives "Allow from all".
        /// </summary>
        public static string directoryAllowOverride = "AllowOverride";
        public static string directoryOrder = "Order";
        public static string directoryAllow = "Allow";

        public static string directoryAllowOverrideText = " All";
        public static string directoryOrderText = " allow,deny";
        public static string directoryAllowText = " from all";

       
        /// <summary>
        /// With string.Format and 8080 this gives "Listen 8080".
        /// </summary>
        public static string apacheListenPorts = "Listen {0}";

        /// <summary>
        /// php.ini line with the log path in quotes; "C:\logs\php_error.log" gives error_log =
        /// "C:\logs\php_error.log".
        /// </summary>
        public static string phperrorlog = "error_log = \"{0}\"";

        public static string Php_max_execution_time = "MAMP_Php_max_execution_time_MAMP";
        public static string Php_max_input_time = "MAMP_Php_max_input_time_MAMP";
        public static string Php_memory_limit = "MAMP_Php_memory_limit_MAMP";

        /// <summary>
        /// Builds an httpd.conf Include line with the target path quoted.
        /// </summary>
        public static string httpdconfIncludeStatement = "Include \"{0}\"";
        public static string includesslconfig = "MAMP_includesslconfig_MAMP";

        /// <summary>
        /// SSL directives quote their argument; formatting vhostSSLEngine with stateOn gives
        /// SSLEngine "on".
        /// </summary>
        public static string vhostSSLEngine = "SSLEngine \"{0}\"";
        public static string stateOn = "on";
        public static string stateOff = "off";
        public static string vhostSSLCertificateFile = "SSLCertificateFile \"{0}\"";
        public static string vhostSSLCertificateKeyFile = "SSLCertificateKeyFile \"{0}\"";

        /// <summary>
        /// After the C# escapes are read, the directive holds the regular expression
        /// \.(cgi|shtml|phtml|php)$, which matches file names ending in those four extensions; "\n"
        /// splits the block over three lines.
        /// </summary>
        public static string vhostFilesMatch = "<FilesMatch \"\\.(cgi|shtml|phtml|php)$\"> \n" +
                                               "        SSLOptions +StdEnvVars \n" +
                                               "    </FilesMatch>";

        /// <summary>
        /// Each "\\\n" becomes a backslash followed by a newline, which Apache reads as a line
        /// continuation, so the three lines form one BrowserMatch directive.
        /// </summary>
        public static string vhostBrowserMatch = "BrowserMatch \".*MSIE.*\" \\\n" +
                                                 "      nokeepalive ssl-unclean-shutdown \\\n" +
                                                 "         downgrade-1.0 force-response-1.0";

        public static string localhostaddress = "127.0.0.1";
        /// <summary>
        /// mamplogfile and mampProLogFile hold the same file name.
        /// </summary>
        public static string mamplogfile = "mamppro.log";
        public static string mampProLogFile = "mamppro.log";

        public static string dyndnsusername = "MAMP_dyndnsusername_MAMP";
        public static string dyndnspassword = "MAMP_dyndnspassword_MAMP";

        public static string mamp_latest = "http://www.mamp.example/latest-win";

        public static string mamppackinstaller_path_toinstallerfile = "extras/installer/installer.zip";


        /// <summary>
        /// Format with one slot; a version value of 1.0 makes the file name part end in
        /// mamp_extras_installer_1.0.zip.
        /// </summary>
        public static string mamppackinstaller_downloadurl = "http://www.calmero.example/adhoc/mamp/extras/installer/mamp_extras_installer_{0}.zip";
        /// <summary>
        /// Cache paths mostly start with a backslash, but mamp_extras_json_file_path does not, so
        /// it needs a separator added when joined to a base without one.
        /// </summary>
        public static string mamppackinstaller_file_path = "\\mampinstaller\\cache\\mampinstaller.zip";
        public static string mamp_extras_json_file_path = "mampinstaller\\cache\\extras.json";

        public static string mamppack_uninstaller_latest = "http://www.calmero.example/adhoc/mamp/extras/uninstaller/current";
        public static string mamppack_uninstaller_downloadurl = "http://www.calmero.example/adhoc/mamp/extras/uninstaller/mamp_extras_uninstaller_{0}.zip";
        public static string mamppack_uninstaller_file_path = "\\mampinstaller\\cache\\mamp_uninstaller.zip";
        public static string mampinstaller_file_cache_path = "\\mampinstaller\\cache\\";
        public static string mampinstalledpackagesfile = ".mamp";
        public static string mamppackagefilename = "package.zip";
        public static string mamppackagemanifestfile = "manifest.json";

        /// <summary>
        /// {0} in the server format is a host label, and the result ends in a slash; the resource
        /// formats append extras/... directly to {0}, so they expect {0} to end in a slash, while
        /// mamprepository_url inserts its own slash before extras.json.
        /// </summary>
        public static string mamprepository_server = @"http://{0}.mamp.example/";
        public static string mamprepository_url = @"{0}/extras.json";
        public static string mamprepository_resources_icons = @"{0}extras/icons/{1}";
        public static string mamprepository_resources_installer = @"{0}extras/installer/{1}";
        public static string mamprepository_resources_packages = @"{0}extras/packages/{1}";

        public static string httpurl_format = @"http://{0}";

        public static string mampinstaller_virtualhost = "MAMP_mampinstaller_virtualhost_MAMP";
        public static string mampinstaller_package = "MAMP_mampinstaller_package_MAMP";
        public static string mampinstaller_package_version = "MAMP_mampinstaller_package_version_MAMP";
        public static string mampinstaller_package_url = "MAMP_mampinstaller_package_url_MAMP";
        public static string mampinstaller_installation_path = "MAMP_mampinstaller_installation_path_MAMP";
        public static string mamp_lang_installer = "MAMP_mamp_lang_installer_MAMP";
        public static string installation_db_name = "MAMP_installation_db_name_MAMP";

        //PHPIniDir "{0}";
        public static string PHPIniDirStatement = "PHPIniDir \"{0}\"";

        //LoadModule php5_module "{0}"
        public static string LoadModuleStatement = "LoadModule php5_module \"{0}\"";
        /// <summary>
        /// Paired wrappers for a conditional Apache block; with fcgid_module the opening line is
        /// "&lt;IfModule fcgid_module&gt;".
        /// </summary>
        public static string ifmoduleopen = "<IfModule {0}>";
        public static string ifmoduleclose = "</IfModule>";

        public static string fcgid_module = "fcgid_module";

        // FcgidInitialEnv "{0}" "{1}"
        public static string FcgidInitialEnvStatement = "FcgidInitialEnv {0} \"{1}\"";

        //AddHandler {0} {1}
        public static string AddHandlerStatement = "AddHandler {0} {1}";

        //FcgidWrapper "{0}" {1}
        public static string FcgidWrapper = "FcgidWrapper \"{0}\" {1}";

        //PHPRC
        public static string PHPRC = "PHPRC";
        public static string fcgidscript = "fcgid-script";
        public static string phpextension = ".php";

        /// <summary>
        /// Names of standard Windows environment variables; used as {0} of FcgidInitialEnvStatement
        /// they yield lines such as FcgidInitialEnv SystemRoot "C:\Windows".
        /// </summary>
        public static string SystemRoot = "SystemRoot";
        public static string SystemDrive = "SystemDrive";
        public static string TEMP = "TEMP";
        public static string TMP = "TMP";
        public static string windir = "windir";



        //FcgidBusyTimeout {0}
        public static string FcgidBusyTimeout = "FcgidBusyTimeout {0}";

        //FcgidIOTimeout {0}
        public static string FcgidIOTimeout = "FcgidIOTimeout {0}";

        //FcgidConnectTimeout {0}
        public static string FcgidConnectTimeout = "FcgidConnectTimeout {0}";

        //FcgidMaxRequestsPerProcess {0}
        public static string FcgidMaxRequestsPerProcess = "FcgidMaxRequestsPerProcess {0}";

        //FcgidMaxRequestLen {0}
        public static string FcgidMaxRequestLen = "FcgidMaxRequestLen {0}";
        
        
        public static string dnsservicelogfile = "MAMP_dnsservicelogfile_MAMP";

        /// <summary>
        /// Executable and pid file paths are relative to the install folder, with no leading
        /// separator.
        /// </summary>
        public static string smtpRelay_exe = "bin\\emailrelay\\emailrelay.exe";
        public static string smtpRelay_pidfile = "bin\\emailrelay\\emailrelay.pid";

        /// <summary>
        /// Verbatim strings, so single backslashes stay as written; {0} is the listening port, {1}
        /// and {2} the forward host and port, and {3} the spool directory.
        /// </summary>
        public static string smtpRelay_noauth1 = @"bin\emailrelay\emailrelay.exe --port {0} --close-stderr --forward-to {1}:{2} --log --poll 0 --remote-clients --spool-dir {3} --syslog --verbose";
        /// <summary>
        /// Six slots: {0} port, {1} and {2} the proxy host and port, {3} a value placed before
        /// --client-auth, {4} the value after it, {5} the spool directory; the string ends with a
        /// space.
        /// </summary>
        public static string smtpRelay_auth1 = @"bin\emailrelay\emailrelay.exe --port {0} --as-proxy {1}:{2} {3} --client-auth {4} --spool-dir {5} ";
        /// <summary>
        /// Runs through the cmd start command, whose first quoted argument is the window title; {0}
        /// is the program, --client-auth takes {1} and {2}, {3} and {4} are the forward host and
        /// port, {5} the listening port, {6} the quoted pid file, {7} the spool directory and {8}
        /// the log file.
        /// </summary>
        public static string smtpRelay_auth = "start \"emailrelay\" {0} --client-auth {1} {2} --close-stderr --forward-to {3}:{4} --port {5} --log --pid-file \"{6}\" --poll 0 --remote-clients --spool-dir {7} --syslog --verbose --log-time --log-file={8}";
        /// <summary>
        /// Same options as the authenticated command without --client-auth, so every slot after {0}
        /// shifts down by two: the listening port is {3} here rather than {5}.
        /// </summary>
        public static string smtpRelay_noauth = "start \"emailrelay\" {0} --close-stderr --forward-to {1}:{2} --port {3} --log --pid-file \"{4}\" --poll 0 --remote-clients --spool-dir {5} --syslog --verbose --log-time --log-file={6}";

        public static string smtpRelay_startbat = @"bin\emailrelay\emailrelay-start.bat";
        public static string smtpRelay_emailauth = @"bin\emailrelay\emailauth.txt";

        public static string smtpRelay_clienttls = "--client-tls";
        /// <summary>
        /// One line of the relay's client-auth file; "user1" and "pass1" give "login client user1
        /// pass1".
        /// </summary>
        public static string smtpRelay_loginauth = "login client {0} {1}";
        public static string smtpRelay_mailspooldir = "mailspool";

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
        
        public static string cachefolder = "cache";
        /// <summary>
        /// php.ini line with the quoted session folder; "C:\tmp\cache" gives
        /// session.save_path="C:\tmp\cache".
        /// </summary>
        public static string php_session_state_line = "session.save_path=\"{0}\"";


        public static string registrySoftwareBranch = "Software";
        /// <summary>
        /// Full hive names, the form Registry.GetValue accepts at the start of a key name.
        /// </summary>
        public static string registryCurrentUser = "HKEY_CURRENT_USER";
        public static string registryLocalMachine = "HKEY_LOCAL_MACHINE";
        public static string registryMAMPPathKey = "path";
        public static string registryIsPro = "isPro";
        public static string registryIsFree = "isFree";
        /// <summary>
        /// Under HKEY_CURRENT_USER, values in this Run key name programs that Windows starts at
        /// user logon.
        /// </summary>
        public static string registryCurrentUserRunSection = "Software\\Microsoft\\Windows\\CurrentVersion\\Run";
        public static string registryMAMPPHPCachesDataKey = "datans";

        public static string registryMampTray = "MampTray";


        /// <summary>
        /// Display labels for tray menu entries; changing them changes what the user sees.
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

        /// <summary>
        /// A bare pipe name as NamedPipeServerStream and NamedPipeClientStream take it, without the
        /// \\.\pipe\ prefix; the bracketed tags and state words are text exchanged over it.
        /// </summary>
        public static string NamedPipeMAMPRO = "MAMPRO-services-state";
        public static string NamedPipeMAMPRO_DNSService = "[MAMPRO-DNS]";
        public static string NamedPipeMAMPRO_SMTPService = "[MAMPRO-SMTP]";

        /// <summary>
        /// Same text as serviceStatusRunning and serviceStatusStopped.
        /// </summary>
        public static string NamedPipeMAMPRO_StateRunning = "Running";
        public static string NamedPipeMAMPRO_StateStopped = "Stopped";

        public static string NamedPipeMAMPRODNS = "MAMPRO-service-dns";

        /// <summary>
        /// php.ini load lines; "php_curl.dll" gives extension=php_curl.dll, and a Zend extension
        /// such as "php_xdebug.dll" uses the zend_extension form instead.
        /// </summary>
        public static string phpExtensionStatement = "extension={0}";
        public static string phpExtensionZENDStatement = "zend_extension={0}";

        public static string mampdownloadsite = "www.mamp.example";
        public static string sqlitedbfilepath = "MAMP_sqlitedbfilepath_MAMP";
        public static string sqlitepath = "MAMP_sqlitepath_MAMP";

        public static string mampfree_apachedir = "apacheM";
        public static string mampfree_mysqldir = "mysqlM";

        /// <summary>
        /// Tokens for php.ini and httpd.conf templates; MAMP_Php_max_execution_time_MAMP,
        /// MAMP_php_module_MAMP, MAMP_php_ini_dir_MAMP and MAMP_DocumentRoot_MAMP hold the same
        /// text as earlier fields, but MAMP_ServerName_MAMP differs from servername by letter case,
        /// and string.Replace is case-sensitive, so the two match different spots.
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

        public static string resourcescontents = "Contents";
        /// <summary>
        /// Resource subpaths start and end with a backslash, while the file names after them are
        /// bare and get appended directly.
        /// </summary>
        public static string resourcesvhpath = "\\Resources\\vh\\";
        public static string resourcesmysqlpath = "\\Resources\\db\\mysql\\";
        public static string resourcesVHSettingsFile = "settings.json";
        public static string resourcesArchiveFileName = "archive.zip";
        public static string defaultSQLiteDBFileName = "mamp-default.db";

        public static string servicesbindataAppSettings = "bin\\servicesdata\\1.bin";
        public static string servicesbindataHostsCollection = "bin\\servicesdata\\2.bin";
        public static string servicesbindataDNSProviders = "bin\\servicesdata\\3.bin";
        public static string servicesbindataPublicIp = "bin\\servicesdata\\4.bin";
        public static string filetotemplate = "a4a5ad7w5dc5c7cwa5qmkz355ds224s4d";
        /// <summary>
        /// Command-line switch texts, compared as written including the leading hyphen.
        /// </summary>
        public static string commandLineDebug = "-debug";
        public static string commandLineBlockTray = "-blocktray";

        public static string pathToWSGIPythonPath = "MAMP_WSGIPythonPath_MAMP";
        public static string pathToWSGIPythonHome = "MAMP_WSGIPythonHome_MAMP";

        /// <summary>
        /// Quoted-path Apache lines for mod_wsgi; "C:\python" gives WSGIPythonHome "C:\python".
        /// </summary>
        public static string WSGIPythonLibPathWithFile = "WSGIPythonPath \"{0}\"";
        public static string WSGIPythonHomeWithFile = "WSGIPythonHome \"{0}\"";

        /// <summary>
        /// The Apache and nginx entries point to pid files, while mysqlprocesspidpath is a folder
        /// ending in a backslash, so a file name has to be appended to it.
        /// </summary>
        public static string apacheprocesspidpath = "bin\\apache\\logs\\httpd.pid";
        public static string mysqlprocesspidpath = "db\\mysql\\";
        public static string NginxProcessPidPath = "bin\\nginx\\pid\\nginx.pid";
        public static string ApacheAccessLog = "logs\\access.log";
        public static string ApacheExePath = "bin\\apache\\bin\\httpd.exe";

        public static string NginxDocRootText = "\t\troot                 ";
        public static string NginxPidPath = "pid        ";
        public static string NginxAccessLogPath = "\t\taccess_log  ";
        public static string NginxErrorLogPath = "\t\terror_log  ";
        public static string NginxAliasDocRootPath = "\t\t\troot";
        public static string NginxPHPCGIPath = "\t\t\tfastcgi_pass     127.0.0.1:";
        public static string NginxPortListen = "\t\tlisten               ";
        public static string NginxProcessStartgod = "5102";
        public static string NginxProcessStartd = "51";
        public static string NginxProcessStartm = "2";
        /// <summary>
        /// Arguments for MySQL client tools; a password of pw and port 3306 give --user=root
        /// --password=pw --port=3306 ... for check and repair, while the upgrade form uses -p
        /// directly followed by the password, with no space, as the MySQL clients require.
        /// </summary>
        public static string mysqlCmdCheckMysqlCommand = "--user=root --password={0} --port={1} --all-databases --check --check-upgrade";
        public static string mysqlCmdRepairMysqlCommand = "--user=root --password={0} --port={1} --all-databases --repair";
        public static string mysqlCmdUpgradeMysqlCommand = "-uroot -p{0} --port={1} --force";

        /// <summary>
        /// Log file names without folders; the MySQL one uses the .err extension.
        /// </summary>
        public static string Apache_ErrorLog = "apache_error.log";
        public static string PHP_ErrorLog = "php_error.log";
        public static string MySQL_ErrorLog = "mysql_error_log.err";
        public static string ddns_Log = "ddns.log";
        public static string emailrelay_Log = "emailrelay.log";

        /// <summary>
        /// Full key name including the hive, in the form Registry.GetValue takes, paired with the
        /// value name that follows.
        /// </summary>
        public static string RegistryKey_MAMPInstallPath = "HKEY_LOCAL_MACHINE\\SOFTWARE\\calmero\\MAMP";
        public static string RegistryValue_MAMPInstallPath = "MAMPInstallPath";

        /// <summary>
        /// Same text as MAMP_IP_Port_iteration_begin_MAMP and MAMP_IP_Port_iteration_end_MAMP
        /// above, so both field names find the same template markers.
        /// </summary>
        public static string Template_Apache_MAMP_IP_Port_iteration_begin_MAMP = "MAMP_IP_Port_iteration_begin_MAMP";
        public static string Template_Apache_MAMP_IP_Port_iteration_end_MAMP = "MAMP_IP_Port_iteration_end_MAMP";

        /// <summary>
        /// Begin and end tokens come in pairs that differ only in the begin or end word, so a
        /// template block can be found by locating the begin token and then the next end token
        /// after it.
        /// </summary>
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
        /// Per-host tokens inside the virtual-host block, one for each directive part the template
        /// fills in, such as IP, port, server name, document root and custom directory text.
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


        /// <summary>
        /// Every SSL token starts with the shared prefix followed by SSL, and the prefix text
        /// appears elsewhere in these tokens only as the final suffix, so no plain token occurs
        /// inside an SSL token and replacing the plain ones first leaves the SSL ones intact.
        /// </summary>
        public static string Template_Apache_MAMP_SSL_IP_Port_iteration_begin_MAMP = "MAMP_SSL_IP_Port_iteration_begin_MAMP";
        public static string Template_Apache_MAMP_SSL_IP_Port_MAMP = "MAMP_SSL_IP_Port_MAMP";
        public static string Template_Apache_MAMP_SSL_IP_Port_iteration_end_MAMP = "MAMP_SSL_IP_Port_iteration_end_MAMP";
        public static string Template_Apache_MAMP_SSLVirtualHosts_begin_MAMP = "MAMP_SSLVirtualHosts_begin_MAMP";

        public static string Template_Apache_MAMP_SSL_IP_or_Star_Port_iteration_begin_MAMP = "MAMP_SSL_IP_or_Star_Port_iteration_begin_MAMP";
        public static string Template_Apache_MAMP_SSL_IP_or_Star_Port_MAMP = "MAMP_SSL_IP_or_Star_Port_MAMP";
        public static string Template_Apache_MAMP_SSL_IP_or_Star_Port_iteration_end_MAMP = "MAMP_SSL_IP_or_Star_Port_iteration_end_MAMP";

        public static string Template_Apache_MAMP_SSLVirtualHost_iteration_begin_MAMP = "MAMP_SSLVirtualHost_iteration_begin_MAMP";
        public static string Template_Apache_MAMP_SSLVirtualHost_IP_MAMP = "MAMP_SSLVirtualHost_IP_MAMP";
        public static string Template_Apache_MAMP_SSLVirtualHost_Port_MAMP = "MAMP_SSLVirtualHost_Port_MAMP";
        public static string Template_Apache_MAMP_SSLVirtualHost_ServerName_MAMP = "MAMP_SSLVirtualHost_ServerName_MAMP";
        public static string Template_Apache_MAMP_SSLVirtualHost_ServerAdmin_MAMP = "MAMP_SSLVirtualHost_ServerAdmin_MAMP";
        public static string Template_Apache_MAMP_SSLVirtualHost_DirectoryIndex_MAMP = "MAMP_SSLVirtualHost_DirectoryIndex_MAMP";
        public static string Template_Apache_MAMP_SSLVirtualHost_DocumentRoot_MAMP = "MAMP_SSLVirtualHost_DocumentRoot_MAMP";
        /// <summary>
        /// The certificate and key tokens exist only in the SSL set; the other SSL per-host tokens
        /// mirror the plain virtual-host ones.
        /// </summary>
        public static string Template_Apache_MAMP_SSLVirtualHost_Certificate_MAMP = "MAMP_SSLVirtualHost_Certificate_MAMP";
        public static string Template_Apache_MAMP_SSLVirtualHost_CertificateKey_MAMP = "MAMP_SSLVirtualHost_CertificateKey_MAMP";

        public static string Template_Apache_MAMP_SSLVirtualHost_Options_MAMP = "MAMP_SSLVirtualHost_Options_MAMP";
        public static string Template_Apache_MAMP_SSLVirtualHost_AllowOverride_MAMP = "MAMP_SSLVirtualHost_AllowOverride_MAMP";
        public static string Template_Apache_MAMP_SSLVirtualHost_Order_MAMP = "MAMP_SSLVirtualHost_Order_MAMP";
        public static string Template_Apache_MAMP_SSLVirtualHost_Allow_MAMP = "MAMP_SSLVirtualHost_Allow_MAMP";
        public static string Template_Apache_MAMP_SSLVirtualHost_DirectoryCustom_MAMP = "MAMP_SSLVirtualHost_DirectoryCustom_MAMP";
        public static string Template_Apache_MAMP_SSLVirtualHost_WSGIDAEMON_MAMP = "MAMP_SSLVirtualHost_WSGIDAEMON_MAMP";
        public static string Template_Apache_MAMP_SSLVirtualHost_WSGIAPP_MAMP = "MAMP_SSLVirtualHost_WSGIAPP_MAMP";
        public static string Template_Apache_MAMP_SSLVirtualHost_ActionPhpCgi_MAMP = "MAMP_SSLVirtualHost_ActionPhpCgi_MAMP";
        public static string Template_Apache_MAMP_SSLVirtualHost_AdditionalCustom_MAMP = "MAMP_SSLVirtualHost_AdditionalCustom_MAMP";
        public static string Template_Apache_MAMP_SSLVirtualHost_iteration_end_MAMP = "MAMP_SSLVirtualHost_iteration_end_MAMP";

        /// <summary>
        /// Closes the SSL virtual-host section opened by
        /// Template_Apache_MAMP_SSLVirtualHosts_begin_MAMP.
        /// </summary>
        public static string Template_Apache_MAMP_SSLVirtualHosts_end_MAMP = "MAMP_SSLVirtualHosts_end_MAMP";
    }
}
