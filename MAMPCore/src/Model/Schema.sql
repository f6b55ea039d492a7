-- The current user's settings database (userdb\mamp.db in the user's MAMP folder), in its
-- plainest form: one table per entity class of MAMPCore.Model, named as the class, one column per
-- stored property. Settings.CurrentUserSqlLiteSettingsDBCheckAndCreate runs it on a new file and
-- DBVersionUpgrader on an older one, so every statement may run again on a filled database.

CREATE TABLE IF NOT EXISTS AppSettings (
    id INTEGER PRIMARY KEY,
    apacheport INTEGER NOT NULL DEFAULT 0,
    sslport INTEGER NOT NULL DEFAULT 0,
    mysqlport INTEGER NOT NULL DEFAULT 0,
    mysqlpassword TEXT,
    localmysqlonly INTEGER NOT NULL DEFAULT 0,
    mysqlerrorloglocation TEXT,
    MySQLDBVersion INTEGER NOT NULL DEFAULT 0,
    logfilesdir TEXT,
    logfilesPHP TEXT,
    DocumentRoot TEXT,
    servername TEXT,
    serveradmin TEXT,
    ActivateApache INTEGER NOT NULL DEFAULT 0,
    ActivateNginx INTEGER NOT NULL DEFAULT 0,
    ActivateMySQL INTEGER NOT NULL DEFAULT 0,
    ActivateDynDNS INTEGER NOT NULL DEFAULT 0,
    ActivateMemcached INTEGER NOT NULL DEFAULT 0,
    ActivateCloud INTEGER NOT NULL DEFAULT 0,
    IsSMTPEnabled INTEGER NOT NULL DEFAULT 0,
    NginxPort INTEGER NOT NULL DEFAULT 0,
    NginxSSLport INTEGER NOT NULL DEFAULT 0,
    NginxLogFile TEXT,
    NginxRelayProxy INTEGER NOT NULL DEFAULT 0,
    phpversion TEXT,
    phpcache TEXT,
    PHPVersionID INTEGER NOT NULL DEFAULT 0,
    PHPCacheID INTEGER NOT NULL DEFAULT 0,
    IsFCGIModeEnabled INTEGER NOT NULL DEFAULT 0,
    IsXDebugEnabled INTEGER NOT NULL DEFAULT 0,
    ImagickEnabled INTEGER NOT NULL DEFAULT 0,
    TidyEnabled INTEGER NOT NULL DEFAULT 0,
    OAuthEnabled INTEGER NOT NULL DEFAULT 0,
    PhpErrorLog_startuperrors INTEGER NOT NULL DEFAULT 0,
    PHPAllErrorsAndWarnings INTEGER NOT NULL DEFAULT 0,
    PHPDispalyErrors INTEGER NOT NULL DEFAULT 0,
    PHPDispalyWarnings INTEGER NOT NULL DEFAULT 0,
    PHPDispalyNoticies INTEGER NOT NULL DEFAULT 0,
    PHPDispalyOther INTEGER NOT NULL DEFAULT 0,
    PHPEnterOther TEXT,
    PHPDisplayTo INTEGER NOT NULL DEFAULT 0,
    PHPLogTo INTEGER NOT NULL DEFAULT 0,
    smtpport TEXT,
    smtpRelayPort INTEGER NOT NULL DEFAULT 0,
    smtpdomain TEXT,
    smtpauthentication INTEGER NOT NULL DEFAULT 0,
    smtpusername TEXT,
    smtppassword TEXT,
    smtpssl INTEGER NOT NULL DEFAULT 0,
    smtplogfile TEXT,
    memcachePort INTEGER NOT NULL DEFAULT 0,
    memcacheMemoryType INTEGER NOT NULL DEFAULT 0,
    memcacheLogType INTEGER NOT NULL DEFAULT 0,
    logmemcache TEXT,
    dnsservicelogfile TEXT,
    DnsStartType INTEGER NOT NULL DEFAULT 0,
    DnsUpdateInterval INTEGER NOT NULL DEFAULT 0,
    DynDNSUserName TEXT,
    DynDnsPassword TEXT,
    EasyDynDnsUsername TEXT,
    EasyDynDnsPassword TEXT,
    NoIpUsername TEXT,
    NoIpPassword TEXT,
    DnsOMaticUsername TEXT,
    DnsOMaticPassword TEXT,
    SystemStartApacheMySQL INTEGER NOT NULL DEFAULT 0,
    StartWhenMAMPStart INTEGER NOT NULL DEFAULT 0,
    StopWhenMAMPStop INTEGER NOT NULL DEFAULT 0,
    OpenStartPageOnMAMPStart INTEGER NOT NULL DEFAULT 0,
    StartPageForMAMP TEXT,
    ClearLogsOnStartup INTEGER NOT NULL DEFAULT 0,
    TrayStartOnSystemStart INTEGER NOT NULL DEFAULT 0,
    AskToUpdate INTEGER NOT NULL DEFAULT 0,
    InvalidDocumentRoot INTEGER NOT NULL DEFAULT 0,
    InvalidIPAddress INTEGER NOT NULL DEFAULT 0,
    IgnoreMAMPServers INTEGER NOT NULL DEFAULT 0,
    WarningTemplateEdit INTEGER NOT NULL DEFAULT 0,
    DisableWarningGroupStart INTEGER NOT NULL DEFAULT 0,
    DisableCloudNewWarning INTEGER NOT NULL DEFAULT 0,
    ServiceRunId INTEGER NOT NULL DEFAULT 0,
    ServiceProcessType INTEGER NOT NULL DEFAULT 0,
    IsSysPathEnabled INTEGER NOT NULL DEFAULT 0,
    PythonPathEnabled INTEGER NOT NULL DEFAULT 0,
    PerlPathEnabled INTEGER NOT NULL DEFAULT 0,
    RubyPathEnabled INTEGER NOT NULL DEFAULT 0,
    EditorSaveAuto INTEGER NOT NULL DEFAULT 0,
    EditorShowInv INTEGER NOT NULL DEFAULT 0,
    EditorLineNum INTEGER NOT NULL DEFAULT 0,
    EditorMatchBrac INTEGER NOT NULL DEFAULT 0,
    EditorCodeFold INTEGER NOT NULL DEFAULT 0,
    EditorPageGuide INTEGER NOT NULL DEFAULT 0,
    EditorPageGuideColumn INTEGER NOT NULL DEFAULT 0,
    EditorTabWidth INTEGER NOT NULL DEFAULT 0,
    EditorIndentWidth INTEGER NOT NULL DEFAULT 0,
    EditorIdentSpaces INTEGER NOT NULL DEFAULT 0,
    EditorTabStops INTEGER NOT NULL DEFAULT 0,
    EditorIndentNewLinesSame INTEGER NOT NULL DEFAULT 0,
    EditorWrapLine INTEGER NOT NULL DEFAULT 0,
    EditorHighlightCurrentLine INTEGER NOT NULL DEFAULT 0,
    EditorEnableRectangularSelection INTEGER NOT NULL DEFAULT 0,
    EditorEnableTextDragDrop INTEGER NOT NULL DEFAULT 0,
    EditorOpenIndex INTEGER NOT NULL DEFAULT 0,
    EditorOpenIndexFileNames TEXT,
    CreateIndexFileRoot INTEGER NOT NULL DEFAULT 0,
    DefTextApp TEXT,
    DefTextAppPath TEXT,
    DefTextAppDerivedName TEXT,
    DefImageApp TEXT,
    DefImageAppPath TEXT,
    DefImageAppDerivedName TEXT,
    DefPDFApp TEXT,
    DefPDFAppPath TEXT,
    DefPDFAppDerivedName TEXT,
    DefMovieApp TEXT,
    DefMovieAppPath TEXT,
    DefMovieAppDerivedName TEXT,
    DropBoxToken TEXT,
    CloudLogFile TEXT,
    IsCloudEncrypted INTEGER NOT NULL DEFAULT 0,
    CloudEncryptionKey TEXT,
    IsCloudKeyOnDesktop INTEGER NOT NULL DEFAULT 0,
    IsCloudPreventSleep INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS ActiveConfiguration (
    id INTEGER PRIMARY KEY,
    appsettingsid INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS AppPredefinedDefault (
    id INTEGER PRIMARY KEY
);

CREATE TABLE IF NOT EXISTS ApacheModule (
    id INTEGER PRIMARY KEY,
    appsettingsid INTEGER NOT NULL DEFAULT 0,
    name TEXT,
    IsEnabled INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS VirtualHosts (
    id INTEGER PRIMARY KEY,
    GUID TEXT,
    servername TEXT,
    hostname TEXT,
    hostip TEXT,
    documentroot TEXT,
    localnameresolution INTEGER NOT NULL DEFAULT 0,
    sslenabled INTEGER NOT NULL DEFAULT 0,
    phpVersionId INTEGER NOT NULL DEFAULT 0,
    phpversion TEXT,
    ipport TEXT,
    dnsprovider INTEGER NOT NULL DEFAULT 0,
    bonjour INTEGER NOT NULL DEFAULT 0,
    zeroconf INTEGER NOT NULL DEFAULT 0,
    directory TEXT,
    certificatefilename TEXT,
    certificatekeyfilename TEXT,
    IsSSLCertificateChainFile INTEGER NOT NULL DEFAULT 0,
    SSLCertificateChainFile TEXT,
    IsOnlyAllowTLS INTEGER NOT NULL DEFAULT 0,
    pathtosslcert TEXT,
    countrycodetext TEXT,
    statetext TEXT,
    cityssltext TEXT,
    organisationtext TEXT,
    emailssltext TEXT,
    DirectoryIndex TEXT,
    ServerAdmin TEXT,
    xipio INTEGER NOT NULL DEFAULT 0,
    XipIoPath TEXT,
    Indexes INTEGER NOT NULL DEFAULT 0,
    Includes INTEGER NOT NULL DEFAULT 0,
    IncludesNOEXEC INTEGER NOT NULL DEFAULT 0,
    FollowSymLinks INTEGER NOT NULL DEFAULT 0,
    SymLinksIfOwnerMatch INTEGER NOT NULL DEFAULT 0,
    ExecCGI INTEGER NOT NULL DEFAULT 0,
    MultiViews INTEGER NOT NULL DEFAULT 0,
    hostdirectorysettingstext TEXT,
    hostgeneralsettingstext TEXT,
    DirectoryAllow INTEGER NOT NULL DEFAULT 0,
    DirectoryAllowText TEXT,
    DirectoryAllowOverride INTEGER NOT NULL DEFAULT 0,
    DirectoryAllowOverrideText TEXT,
    DirectoryOrder INTEGER NOT NULL DEFAULT 0,
    DirectoryOrderText TEXT,
    nginxserver INTEGER NOT NULL DEFAULT 0,
    NginxDirectoryIndex TEXT,
    NginxAutoIndex INTEGER NOT NULL DEFAULT 0,
    NginxTryFiles TEXT,
    NginxCustom INTEGER NOT NULL DEFAULT 0,
    NginxAllow INTEGER NOT NULL DEFAULT 0,
    NginxAllowText TEXT,
    NginxDeny INTEGER NOT NULL DEFAULT 0,
    NginxDenyText TEXT,
    NginxAdditionalParameters TEXT,
    EditorDocumentRootSelected INTEGER NOT NULL DEFAULT 0,
    EditorDocumentRoot TEXT,
    cloudFileId TEXT,
    cloudFileRev TEXT,
    cloudFileSizeExt INTEGER NOT NULL DEFAULT 0,
    cloudLastSave INTEGER NOT NULL DEFAULT 0,
    cloudLastSaveDateTime DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
    cloudLastLoadDateTime DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
    ContentHash TEXT,
    remoteEnable INTEGER NOT NULL DEFAULT 0,
    publicUrl TEXT,
    protocolType INTEGER NOT NULL DEFAULT 0,
    remotePort INTEGER NOT NULL DEFAULT 0,
    remoteServer TEXT,
    remoteUsername TEXT,
    remotePassword TEXT,
    remotePath TEXT,
    remoteMySqlUsername TEXT,
    remoteMySqlPassword TEXT,
    remoteMySQLDBname TEXT,
    remoteMySQLDBhost TEXT
);

CREATE TABLE IF NOT EXISTS VirtualHostServerAlias (
    id INTEGER PRIMARY KEY,
    hostid INTEGER NOT NULL DEFAULT 0,
    serveralias TEXT,
    localnameresolution INTEGER NOT NULL DEFAULT 0,
    dnsprovider INTEGER NOT NULL DEFAULT 0,
    GUID TEXT
);

CREATE TABLE IF NOT EXISTS PackageInstalled (
    id INTEGER PRIMARY KEY,
    virtualhostid INTEGER NOT NULL DEFAULT 0,
    packagename TEXT,
    version TEXT,
    description TEXT,
    sitename TEXT,
    sitepath TEXT,
    sitepathadmin TEXT,
    startpage TEXT,
    dbname TEXT,
    tablePrefix_A TEXT,
    unistallPaths TEXT,
    active INTEGER NOT NULL DEFAULT 0,
    enabled INTEGER NOT NULL DEFAULT 0,
    logourl TEXT,
    logoImage TEXT,
    manifestUrlString TEXT,
    adminUrlString TEXT,
    openInBrowserUrlString TEXT,
    apiVersion_A TEXT,
    multi_A INTEGER NOT NULL DEFAULT 0,
    requiredPort INTEGER NOT NULL DEFAULT 0,
    SSLRequired INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS Databases (
    id INTEGER PRIMARY KEY,
    GUID TEXT,
    name TEXT,
    extras INTEGER NOT NULL DEFAULT 0,
    virtualhostguid TEXT,
    virtualhostid INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS DatabasesMapper (
    id INTEGER PRIMARY KEY,
    guid_database TEXT,
    guid_virtualhost TEXT,
    id_database INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS Tables (
    id INTEGER PRIMARY KEY,
    name TEXT,
    databaseGUID TEXT,
    hostGUID TEXT,
    IsChecked INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS Assets (
    id INTEGER PRIMARY KEY,
    Guid TEXT,
    Name TEXT,
    Path TEXT,
    IsFolder INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS phpcachesdatael (
    id INTEGER PRIMARY KEY,
    text TEXT
);

CREATE TABLE IF NOT EXISTS PHPCacheVersions (
    id INTEGER PRIMARY KEY,
    name TEXT
);

CREATE TABLE IF NOT EXISTS PHPVersion (
    id INTEGER PRIMARY KEY,
    name TEXT
);

CREATE TABLE IF NOT EXISTS DNSProviders (
    id INTEGER PRIMARY KEY,
    name TEXT
);

CREATE TABLE IF NOT EXISTS IPNetworkAddress (
    id INTEGER PRIMARY KEY
);

CREATE TABLE IF NOT EXISTS memcacheMemoryTypes (
    id INTEGER PRIMARY KEY,
    name TEXT
);

CREATE TABLE IF NOT EXISTS memcacheLogTypes (
    id INTEGER PRIMARY KEY,
    name TEXT
);

-- The rows the programs read as present.
INSERT OR IGNORE INTO AppSettings (id, apacheport, sslport, mysqlport, NginxPort, NginxSSLport,
    smtpport, smtpRelayPort, memcachePort, memcacheMemoryType, memcacheLogType,
    ActivateApache, ActivateMySQL, DnsUpdateInterval, PHPDispalyWarnings, PHPLogTo,
    logfilesdir, mysqlerrorloglocation, logfilesPHP, dnsservicelogfile, smtplogfile, NginxLogFile,
    logmemcache, CloudLogFile, StartPageForMAMP,
    EditorLineNum, EditorMatchBrac, EditorTabWidth, EditorIndentWidth, EditorPageGuideColumn)
VALUES (1, 80, 443, 3306, 80, 443,
    '25', 25, 11211, 1, 1,
    1, 1, 10, 1, 1,
    'logs\apache_error.log', 'logs\mysql_error_log.err', 'logs\php_error.log', 'logs\ddns.log',
    'logs\emailrelay.log', 'logs\nginx_error.log', 'logs\memcached.log', 'logs\cloud.log', '/MAMP/',
    1, 1, 4, 4, 80);

INSERT OR IGNORE INTO ActiveConfiguration (id, appsettingsid) VALUES (1, 1);

-- localhost gets its GUID here, as a host the app adds does, so that every load reads the same.
INSERT OR IGNORE INTO VirtualHosts (id, servername, documentroot, localnameresolution,
    Indexes, Includes, FollowSymLinks, ExecCGI, EditorDocumentRootSelected, remotePort, GUID)
VALUES (1, 'localhost', 'htdocs\', 1, 1, 1, 1, 1, 1, 21,
    lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' ||
    hex(randomblob(2)) || '-' || hex(randomblob(6))));

INSERT OR IGNORE INTO phpcachesdatael (id, text) VALUES (1, NULL);

INSERT OR IGNORE INTO DNSProviders (id, name) VALUES (1, 'DynDNS');
INSERT OR IGNORE INTO DNSProviders (id, name) VALUES (2, 'EasyDNS');
INSERT OR IGNORE INTO DNSProviders (id, name) VALUES (3, 'No-IP');
INSERT OR IGNORE INTO DNSProviders (id, name) VALUES (4, 'DNS-O-Matic');

INSERT OR IGNORE INTO memcacheMemoryTypes (id, name) VALUES (1, '64 MB');
INSERT OR IGNORE INTO memcacheMemoryTypes (id, name) VALUES (2, '128 MB');
INSERT OR IGNORE INTO memcacheMemoryTypes (id, name) VALUES (3, '256 MB');
INSERT OR IGNORE INTO memcacheMemoryTypes (id, name) VALUES (4, '512 MB');
INSERT OR IGNORE INTO memcacheMemoryTypes (id, name) VALUES (5, '1024 MB');

INSERT OR IGNORE INTO memcacheLogTypes (id, name) VALUES (1, 'none');
INSERT OR IGNORE INTO memcacheLogTypes (id, name) VALUES (2, 'verbose');
INSERT OR IGNORE INTO memcacheLogTypes (id, name) VALUES (3, 'very verbose');
