using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MAMPCore.Model
{
    /// <summary>
    /// One configuration of the stack (table AppSettings): ports, log files, what runs, and the
    /// preferences of the app and its editor. Row 1 is the configuration a new database starts
    /// with; Settings.GetActiveConfigurationId names the one in use.
    /// </summary>
    public class AppSettings
    {
        public AppSettings()
        {
            // New rows start with an empty module list, never null.
            ApacheModuleList = new List<ApacheModule>();
        }

        [Key]
        public long id { get; set; }

        public int apacheport { get; set; }

        public int sslport { get; set; }

        /// <summary>
        /// Written into my.ini and every php.ini.
        /// </summary>
        public int mysqlport { get; set; }

        /// <summary>
        /// ChangeMySQLPasswordOnServer gets this value as the new password.
        /// </summary>
        public string mysqlpassword { get; set; }

        public bool localmysqlonly { get; set; }

        /// <summary>
        /// Blank means the MySQL error log under logs\ of the install; relative paths are rooted
        /// there.
        /// </summary>
        public string mysqlerrorloglocation { get; set; }

        public int MySQLDBVersion { get; set; }

        /// <summary>
        /// Apache's error log, with the same blank and relative rules.
        /// </summary>
        public string logfilesdir { get; set; }

        public string logfilesPHP { get; set; }

        /// <summary>
        /// When blank, host 1's document root is used, then htdocs.
        /// </summary>
        public string DocumentRoot { get; set; }

        /// <summary>
        /// Blank writes localhost as Apache's ServerName.
        /// </summary>
        public string servername { get; set; }

        /// <summary>
        /// Blank writes webmaster@localhost; a host's own ServerAdmin wins over it.
        /// </summary>
        public string serveradmin { get; set; }

        public bool ActivateApache { get; set; }

        public bool ActivateNginx { get; set; }

        public bool ActivateMySQL { get; set; }

        public bool ActivateDynDNS { get; set; }

        public bool ActivateMemcached { get; set; }

        public bool ActivateCloud { get; set; }

        public bool IsSMTPEnabled { get; set; }

        /// <summary>
        /// The default port for nginx hosts without their own port; NginxSSLport does the same for
        /// SSL hosts.
        /// </summary>
        public int NginxPort { get; set; }

        public int NginxSSLport { get; set; }

        public string NginxLogFile { get; set; }

        public bool NginxRelayProxy { get; set; }

        public string phpversion { get; set; }

        public string phpcache { get; set; }

        public int PHPVersionID { get; set; }

        public int PHPCacheID { get; set; }

        public bool IsFCGIModeEnabled { get; set; }

        public bool IsXDebugEnabled { get; set; }

        public bool ImagickEnabled { get; set; }

        public bool TidyEnabled { get; set; }

        public bool OAuthEnabled { get; set; }

        public bool PhpErrorLog_startuperrors { get; set; }

        /// <summary>
        /// When true, error_reporting is the full constant, and the warning, notice and Other
        /// switches are ignored.
        /// </summary>
        public bool PHPAllErrorsAndWarnings { get; set; }

        public bool PHPDispalyErrors { get; set; }

        public bool PHPDispalyWarnings { get; set; }

        public bool PHPDispalyNoticies { get; set; }

        public bool PHPDispalyOther { get; set; }

        /// <summary>
        /// Appended with | to error_reporting only when PHPDispalyOther is on and this is not
        /// blank.
        /// </summary>
        public string PHPEnterOther { get; set; }

        public bool PHPDisplayTo { get; set; }

        public bool PHPLogTo { get; set; }

        /// <summary>
        /// A string, placed into the relay's start file as it stands.
        /// </summary>
        public string smtpport { get; set; }

        public int smtpRelayPort { get; set; }

        public string smtpdomain { get; set; }

        public bool smtpauthentication { get; set; }

        public string smtpusername { get; set; }

        public string smtppassword { get; set; }

        public bool smtpssl { get; set; }

        /// <summary>
        /// Blank means the relay log under logs\ of the install.
        /// </summary>
        public string smtplogfile { get; set; }

        public int memcachePort { get; set; }

        public long memcacheMemoryType { get; set; }

        public long memcacheLogType { get; set; }

        public string logmemcache { get; set; }

        public string dnsservicelogfile { get; set; }

        public int DnsStartType { get; set; }

        public int DnsUpdateInterval { get; set; }

        public string DynDNSUserName { get; set; }

        public string DynDnsPassword { get; set; }

        public string EasyDynDnsUsername { get; set; }

        public string EasyDynDnsPassword { get; set; }

        public string NoIpUsername { get; set; }

        public string NoIpPassword { get; set; }

        public string DnsOMaticUsername { get; set; }

        public string DnsOMaticPassword { get; set; }

        public bool SystemStartApacheMySQL { get; set; }

        public bool StartWhenMAMPStart { get; set; }

        public bool StopWhenMAMPStop { get; set; }

        public bool OpenStartPageOnMAMPStart { get; set; }

        public string StartPageForMAMP { get; set; }

        public bool ClearLogsOnStartup { get; set; }

        public bool TrayStartOnSystemStart { get; set; }

        public bool AskToUpdate { get; set; }

        public bool InvalidDocumentRoot { get; set; }

        public bool InvalidIPAddress { get; set; }

        public bool IgnoreMAMPServers { get; set; }

        public bool WarningTemplateEdit { get; set; }

        public bool DisableWarningGroupStart { get; set; }

        public bool DisableCloudNewWarning { get; set; }

        public int ServiceRunId { get; set; }

        public int ServiceProcessType { get; set; }

        /// <summary>
        /// Puts the active PHP version's folder of the install on the machine PATH.
        /// </summary>
        public bool IsSysPathEnabled { get; set; }

        public bool PythonPathEnabled { get; set; }

        public bool PerlPathEnabled { get; set; }

        public bool RubyPathEnabled { get; set; }

        public bool EditorSaveAuto { get; set; }

        public bool EditorShowInv { get; set; }

        public bool EditorLineNum { get; set; }

        public bool EditorMatchBrac { get; set; }

        public bool EditorCodeFold { get; set; }

        public bool EditorPageGuide { get; set; }

        public int EditorPageGuideColumn { get; set; }

        public int EditorTabWidth { get; set; }

        public int EditorIndentWidth { get; set; }

        public bool EditorIdentSpaces { get; set; }

        public bool EditorTabStops { get; set; }

        public bool EditorIndentNewLinesSame { get; set; }

        public bool EditorWrapLine { get; set; }

        public bool EditorHighlightCurrentLine { get; set; }

        public bool EditorEnableRectangularSelection { get; set; }

        public bool EditorEnableTextDragDrop { get; set; }

        public bool EditorOpenIndex { get; set; }

        public string EditorOpenIndexFileNames { get; set; }

        public bool CreateIndexFileRoot { get; set; }

        public string DefTextApp { get; set; }

        public string DefTextAppPath { get; set; }

        public string DefTextAppDerivedName { get; set; }

        public string DefImageApp { get; set; }

        public string DefImageAppPath { get; set; }

        public string DefImageAppDerivedName { get; set; }

        public string DefPDFApp { get; set; }

        public string DefPDFAppPath { get; set; }

        public string DefPDFAppDerivedName { get; set; }

        public string DefMovieApp { get; set; }

        public string DefMovieAppPath { get; set; }

        public string DefMovieAppDerivedName { get; set; }

        public string DropBoxToken { get; set; }

        public string CloudLogFile { get; set; }

        public bool IsCloudEncrypted { get; set; }

        public string CloudEncryptionKey { get; set; }

        public bool IsCloudKeyOnDesktop { get; set; }

        public bool IsCloudPreventSleep { get; set; }

        /// <summary>
        /// The Apache modules of this configuration, each on or off (table ApacheModule); loaded
        /// when first read while the context is open.
        /// </summary>
        public virtual ICollection<ApacheModule> ApacheModuleList { get; set; }
    }
}
