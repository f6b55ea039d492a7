using System.Linq;
using MAMPCore.Model;

namespace Infrastructure.Services
{
    /// <summary>
    /// The model the control panel works on, kept for the parts that are handed no reference to
    /// it (the model's own handlers read the last checkbox state through it).
    /// </summary>
    public static class ModelRepository
    {
        public static Model Data { get; private set; }

        /// <summary>
        /// Takes the model the control panel shows and loads it from the settings database (at the
        /// start and at a revert); null leaves no model. The load marks nothing as changed, as
        /// during the start (Model.finishedInitialization).
        /// </summary>
        public static void InitilizeData(Model data)
        {
            Data = data;
            if (data != null)
            {
                bool finished = Model.finishedInitialization;
                Model.finishedInitialization = false;
                try
                {
                    LoadFromDbContext(data);
                }
                finally
                {
                    Model.finishedInitialization = finished;
                }
            }
        }

        /// <summary>
        /// Fills a model with what the settings database holds: the settings row, the hosts with
        /// their aliases, installed packages and databases, the assets, PHP versions and caches,
        /// DNS providers, databases, tables and Apache modules. The shown model and the control
        /// panel's compare copy (clone) are filled alike, so right after a load they compare equal.
        /// </summary>
        public static void LoadFromDbContext(IModel model)
        {
            model.HostsCollection.Clear();
            // Each section opens its own short-lived context. The entities added to the model's
            // collections come from contexts that are disposed at the end of each using block,
            // so lazy navigation on them after that point cannot load from the database.
            using (var dbcontext = new Model(true))
            {
                var hosts = from host in dbcontext.VirtualHostsData select host;
                // The host query is still open while the nested installedPackages, alias and
                // database queries run on the same context, so the connection must allow
                // several active result sets.
                foreach (var hoster in hosts)
                {
                    var vh = new VirtualHosts();
                    vh.id = hoster.id;
                    vh.hostname = hoster.hostname;
                    vh.hostip = hoster.hostip;
                    vh.servername = hoster.servername;
                    vh.documentroot = hoster.documentroot;
                    vh.localnameresolution = hoster.localnameresolution;
                    vh.sslenabled = hoster.sslenabled;
                    vh.phpVersionId = hoster.phpVersionId;
                    vh.ipport = hoster.ipport;
                    vh.dnsprovider = hoster.dnsprovider;
                    vh.bonjour = hoster.bonjour;
                    vh.directory = hoster.directory;
                    vh.certificatefilename = hoster.certificatefilename;
                    vh.certificatekeyfilename = hoster.certificatekeyfilename;
                    vh.DirectoryIndex = hoster.DirectoryIndex;
                    vh.ServerAdmin = hoster.ServerAdmin;
                    vh.countrycodetext = hoster.countrycodetext;
                    vh.statetext = hoster.statetext;
                    vh.cityssltext = hoster.cityssltext;
                    vh.organisationtext = hoster.organisationtext;
                    vh.emailssltext = hoster.emailssltext;
                    vh.pathtosslcert = hoster.pathtosslcert;
                    vh.xipio = hoster.xipio;
                    vh.XipIoPath = hoster.XipIoPath;
                    vh.Indexes = hoster.Indexes;
                    vh.Includes = hoster.Includes;
                    vh.FollowSymLinks = hoster.FollowSymLinks;
                    vh.SymLinksIfOwnerMatch = hoster.SymLinksIfOwnerMatch;
                    vh.ExecCGI = hoster.ExecCGI;
                    vh.MultiViews = hoster.MultiViews;
                    vh.hostdirectorysettingstext = hoster.hostdirectorysettingstext;
                    vh.hostgeneralsettingstext = hoster.hostgeneralsettingstext;
                    vh.DirectoryAllow = hoster.DirectoryAllow;
                    vh.DirectoryAllowText = hoster.DirectoryAllowText;
                    vh.DirectoryAllowOverride = hoster.DirectoryAllowOverride;
                    vh.DirectoryAllowOverrideText = hoster.DirectoryAllowOverrideText;
                    vh.DirectoryOrder = hoster.DirectoryOrder;
                    vh.DirectoryOrderText = hoster.DirectoryOrderText;
                    // Packages are matched by the host's integer id, and aliases below are
                    // matched the same way, while databases are matched by the host's GUID.
                    // Changing either key on a host breaks a different set of links.
                    var PackageInstalled = from al in dbcontext.installedPackages
                        where
                            al.virtualhostid == hoster.id
                        select al;


                    foreach (var y in PackageInstalled)
                    {
                        // These are the context's own entity instances, not copies, unlike the
                        // field-by-field copy of the host itself.
                        vh.installedPackages.Add(y);
                    }


                    vh.phpversion = hoster.phpversion;
                    vh.nginxserver = hoster.nginxserver;
                    vh.zeroconf = hoster.zeroconf;

                    vh.NginxDirectoryIndex = hoster.NginxDirectoryIndex;
                    vh.NginxAutoIndex = hoster.NginxAutoIndex;
                    vh.NginxTryFiles = hoster.NginxTryFiles;
                    vh.NginxCustom = hoster.NginxCustom;
                    vh.NginxAllow = hoster.NginxAllow;
                    vh.NginxDeny = hoster.NginxDeny;
                    vh.NginxAllowText = hoster.NginxAllowText;
                    vh.NginxDenyText = hoster.NginxDenyText;
                    vh.NginxAdditionalParameters = hoster.NginxAdditionalParameters;

                    vh.EditorDocumentRootSelected = hoster.EditorDocumentRootSelected;
                    vh.EditorDocumentRoot = hoster.EditorDocumentRoot;

                    vh.GUID = hoster.GUID;
                    vh.IsSSLCertificateChainFile = hoster.IsSSLCertificateChainFile;
                    vh.SSLCertificateChainFile = hoster.SSLCertificateChainFile;
                    vh.IsOnlyAllowTLS = hoster.IsOnlyAllowTLS;


                    vh.cloudFileId = hoster.cloudFileId;
                    vh.cloudLastSave = hoster.cloudLastSave;
                    vh.cloudFileRev = hoster.cloudFileRev;
                    vh.cloudFileSizeExt = hoster.cloudFileSizeExt;
                    vh.cloudLastSaveDateTime = hoster.cloudLastSaveDateTime;
                    vh.cloudLastLoadDateTime = hoster.cloudLastLoadDateTime;
                    vh.ContentHash = hoster.ContentHash;
                    vh.IncludesNOEXEC = hoster.IncludesNOEXEC;
                    vh.remoteEnable = hoster.remoteEnable;
                    vh.publicUrl = hoster.publicUrl;


                    vh.protocolType = hoster.protocolType;
                    vh.remotePort = hoster.remotePort;
                    vh.remoteServer = hoster.remoteServer;
                    vh.remoteUsername = hoster.remoteUsername;
                    vh.remotePassword = hoster.remotePassword;
                    vh.remotePath = hoster.remotePath;
                    vh.remoteMySqlUsername = hoster.remoteMySqlUsername;
                    vh.remoteMySqlPassword = hoster.remoteMySqlPassword;
                    vh.remoteMySQLDBname = hoster.remoteMySQLDBname;
                    vh.remoteMySQLDBhost = hoster.remoteMySQLDBhost;


                    var aliases = from al in dbcontext.VirtualHostServerAliases where al.hostid == hoster.id select al;

                    foreach (var z in aliases)
                    {
                        vh.VirtualHostServerAliases.Add(z);
                    }


                    // Databases reach a host in two ways: directly through
                    // DatabasesData.virtualhostguid, or indirectly through
                    // DatabasesMapperData. Both sets are merged into VirtualHostDatabases
                    // below.
                    var dbaliases = from al in dbcontext.DatabasesMapperData
                        where
                            al.guid_virtualhost == hoster.GUID
                        select al;

                    // This query is not run here; it runs once for the ToList below and again
                    // for every mapping row in the loop further down, so each mapped database
                    // costs a separate query.
                    var databases_ = from xhosts in dbcontext.DatabasesData select xhosts;
                    var all_dbs = databases_.Where(x => x.virtualhostguid == hoster.GUID).ToList();

                    foreach (var z in all_dbs)
                    {
                        vh.VirtualHostDatabases.Add(z);
                    }


                    foreach (var dbmap in dbaliases)
                    {
                        // Resolve each mapped database by GUID. SingleOrDefault throws if two
                        // DatabasesData rows share a GUID, so GUIDs are expected to be unique.
                        // A mapping whose database row no longer exists yields null and is
                        // skipped.
                        var db = databases_.SingleOrDefault(x => x.GUID == dbmap.guid_database);
                        if (db != null)
                        {
                            // Deduplicate by name, not by reference or GUID. A database
                            // already attached through its own virtualhostguid is not added a
                            // second time from the mapper table, and a different database that
                            // happens to share a name with an attached one is dropped too.
                            if (vh.VirtualHostDatabases.Where(x => x.name == db.name).ToList().Count == 0)
                            {
                                vh.VirtualHostDatabases.Add(db);
                            }
                        }
                    }
                    // Hosts are added in the order the query returns them, so the model's order
                    // follows the database order. Nothing here sorts them.
                    model.HostsCollection.Add(vh);
                }
            }


            // The hosts section runs first and has its own context. These collections are
            // cleared together so that a repeated run does not stack duplicates.
            model.AssetsCollection.Clear();
            model.PhpCacheVersions.Clear();
            model.PhpVersions.Clear();
            model.phpVersionsList.Clear();
            model.DNSProvidersList.Clear();
            model.DatabasesCollection.Clear();
            model.TablesCollection.Clear();
            model.ApacheModulesList.Clear();

            using (var dbcontext = new Model(true))
            {
                var assets = from asset in dbcontext.AssetsData select asset;
                foreach (var a in assets)
                {
                    model.AssetsCollection.Add(a);
                }


                var caches = from cache in dbcontext.PHPCacheVersionsData select cache;
                foreach (var a in caches)
                {
                    model.PhpCacheVersions.Add(a);
                }

                var phps = from php in dbcontext.PHPVersionData select php;
                foreach (var p in phps)
                {
                    // The same entity is placed in both PhpVersions and phpVersionsList, so a
                    // change through one list is seen through the other.
                    model.PhpVersions.Add(p);
                    model.phpVersionsList.Add(p);
                }

                var dns = from mydns in dbcontext.DNSProvidersData select mydns;
                foreach (var dn in dns)
                {
                    model.DNSProvidersList.Add(dn);
                }

                var dbs = from mydbs in dbcontext.DatabasesData select mydbs;
                foreach (var db in dbs)
                {
                    model.DatabasesCollection.Add(db);
                }

                var tbls = from tbl in dbcontext.TablesData select tbl;
                foreach (var tbl in tbls)
                {
                    model.TablesCollection.Add(tbl);
                }
            }
            using (var dbcontext = new Model(true))
            {
                var appsettings = from apps in dbcontext.AppSettingsData select apps;

                // AppSettingsData is treated as one row. If it held several rows, the scalar
                // settings would come from the last row, while ApacheModulesList would gather
                // the modules of every row.
                foreach (var appSetting in appsettings)
                {
                    model.apacheport = appSetting.apacheport;
                    model.mysqlport = appSetting.mysqlport;
                    model.mysqlpassword = appSetting.mysqlpassword;
                    model.sslport = appSetting.sslport;
                    model.smtpRelayPort = appSetting.smtpRelayPort;

                    model.memcachePort = appSetting.memcachePort;
                    model.memcacheMemoryType = appSetting.memcacheMemoryType;
                    model.memcacheLogType = appSetting.memcacheLogType;
                    model.logmemcache = appSetting.logmemcache;
                    model.NginxRelayProxy = appSetting.NginxRelayProxy;


                    model.DocumentRoot = appSetting.DocumentRoot;
                    model.SystemStartApacheMySQL = appSetting.SystemStartApacheMySQL;
                    model.StartWhenMAMPStart = appSetting.StartWhenMAMPStart;
                    model.StopWhenMAMPStop = appSetting.StopWhenMAMPStop;
                    model.OpenStartPageOnMAMPStart = appSetting.OpenStartPageOnMAMPStart;
                    model.ClearLogsOnStartup = appSetting.ClearLogsOnStartup;
                    model.TrayStartOnSystemStart = appSetting.TrayStartOnSystemStart;
                    model.logfilesdir = appSetting.logfilesdir;
                    model.StartPageForMAMP = appSetting.StartPageForMAMP;


                    model.DynDNSUserName = appSetting.DynDNSUserName;
                    model.DynDnsPassword = appSetting.DynDnsPassword;
                    model.EasyDynDnsUsername = appSetting.EasyDynDnsUsername;
                    model.EasyDynDnsPassword = appSetting.EasyDynDnsPassword;
                    model.NoIpUsername = appSetting.NoIpUsername;
                    model.NoIpPassword = appSetting.NoIpPassword;
                    model.DnsOMaticUsername = appSetting.DnsOMaticUsername;
                    model.DnsOMaticPassword = appSetting.DnsOMaticPassword;


                    model.servername = appSetting.servername;
                    model.serveradmin = appSetting.serveradmin;
                    model.IsFCGIModeEnabled = appSetting.IsFCGIModeEnabled;
                    model.localmysqlonly = appSetting.localmysqlonly;
                    // The settings row's PHPCacheID and PHPVersionID feed the selection
                    // properties, and the text forms are copied separately further down.
                    // Nothing here checks that the ids and the texts agree.
                    model.PhpCacheSelected = appSetting.PHPCacheID;
                    model.PhpVersionSelected = appSetting.PHPVersionID;
                    model.PhpErrorLog_startuperrors = appSetting.PhpErrorLog_startuperrors;
                    model.PHPAllErrorsAndWarnings = appSetting.PHPAllErrorsAndWarnings;
                    model.PHPDispalyErrors = appSetting.PHPDispalyErrors;
                    model.PHPDispalyWarnings = appSetting.PHPDispalyWarnings;
                    model.PHPDispalyNoticies = appSetting.PHPDispalyNoticies;
                    model.PHPDispalyOther = appSetting.PHPDispalyOther;
                    model.PHPEnterOther = appSetting.PHPEnterOther;
                    model.PHPDisplayTo = appSetting.PHPDisplayTo;
                    model.PHPLogTo = appSetting.PHPLogTo;
                    model.logfilesPHP = appSetting.logfilesPHP;
                    model.mysqlerrorloglocation = appSetting.mysqlerrorloglocation;
                    model.dnsservicelogfile = appSetting.dnsservicelogfile;
                    model.DnsStartType = appSetting.DnsStartType;
                    model.DnsUpdateInterval = appSetting.DnsUpdateInterval;

                    model.smtpdomain = appSetting.smtpdomain;
                    model.smtpport = appSetting.smtpport;
                    model.authenticationsmtp = appSetting.smtpauthentication;
                    model.usernamesmtp = appSetting.smtpusername;
                    model.passwordsmtp = appSetting.smtppassword;
                    model.sslsmtp = appSetting.smtpssl;
                    model.smtplogfile = appSetting.smtplogfile;
                    model.AskToUpdate = appSetting.AskToUpdate;
                    model.IsXDebugEnabled = appSetting.IsXDebugEnabled;

                    model.InvalidDocumentRoot = appSetting.InvalidDocumentRoot;
                    model.InvalidIPAddress = appSetting.InvalidIPAddress;

                    model.IgnoreMAMPServers = appSetting.IgnoreMAMPServers;
                    model.PhpVersionSelectedText = appSetting.phpversion;
                    model.PhpCacheSelectedText = appSetting.phpcache;


                    model.WarningTemplateEdit = appSetting.WarningTemplateEdit;
                    model.ServiceRunId = appSetting.ServiceRunId;
                    model.IsSysPathEnabled = appSetting.IsSysPathEnabled;
                    model.ServiceProcessType = appSetting.ServiceProcessType;
                    model.IsSMTPEnabled = appSetting.IsSMTPEnabled;

                    model.ActivateApache = appSetting.ActivateApache;
                    model.ActivateNginx = appSetting.ActivateNginx;
                    model.ActivateMySQL = appSetting.ActivateMySQL;
                    model.ActivateDynDNS = appSetting.ActivateDynDNS;
                    model.ActivateMemcached = appSetting.ActivateMemcached;
                    model.ActivateCloud = appSetting.ActivateCloud;

                    model.MySQLDBVersion = appSetting.MySQLDBVersion;
                    model.NginxPort = appSetting.NginxPort;
                    model.NginxSSLport = appSetting.NginxSSLport;
                    model.NginxLogFile = appSetting.NginxLogFile;

                    model.EditorSaveAuto = appSetting.EditorSaveAuto;
                    model.EditorShowInv = appSetting.EditorShowInv;
                    model.EditorLineNum = appSetting.EditorLineNum;
                    model.EditorMatchBrac = appSetting.EditorMatchBrac;
                    model.EditorCodeFold = appSetting.EditorCodeFold;
                    model.EditorPageGuide = appSetting.EditorPageGuide;
                    model.EditorPageGuideColumn = appSetting.EditorPageGuideColumn;
                    model.EditorTabWidth = appSetting.EditorTabWidth;
                    model.EditorIndentWidth = appSetting.EditorIndentWidth;
                    model.EditorIdentSpaces = appSetting.EditorIdentSpaces;
                    model.EditorTabStops = appSetting.EditorTabStops;
                    model.EditorIndentNewLinesSame = appSetting.EditorIndentNewLinesSame;
                    model.EditorWrapLine = appSetting.EditorWrapLine;
                    model.EditorHighlightCurrentLine = appSetting.EditorHighlightCurrentLine;
                    model.EditorEnableRectangularSelection = appSetting.EditorEnableRectangularSelection;
                    model.EditorEnableTextDragDrop = appSetting.EditorEnableTextDragDrop;

                    model.EditorOpenIndex = appSetting.EditorOpenIndex;
                    model.EditorOpenIndexFileNames = appSetting.EditorOpenIndexFileNames;
                    model.CreateIndexFileRoot = appSetting.CreateIndexFileRoot;
                    model.PythonPathEnabled = appSetting.PythonPathEnabled;
                    model.PerlPathEnabled = appSetting.PerlPathEnabled;
                    model.RubyPathEnabled = appSetting.RubyPathEnabled;


                    model.DefTextApp = appSetting.DefTextApp;
                    model.DefTextAppPath = appSetting.DefTextAppPath;
                    model.DefImageApp = appSetting.DefImageApp;
                    model.DefImageAppPath = appSetting.DefImageAppPath;
                    model.DefPDFApp = appSetting.DefPDFApp;
                    model.DefPDFAppPath = appSetting.DefPDFAppPath;
                    model.DefMovieApp = appSetting.DefMovieApp;
                    model.DefMovieAppPath = appSetting.DefMovieAppPath;
                    model.DefTextAppDerivedName = appSetting.DefTextAppDerivedName;
                    model.DefImageAppDerivedName = appSetting.DefImageAppDerivedName;
                    model.DefPDFAppDerivedName = appSetting.DefPDFAppDerivedName;
                    model.DefMovieAppDerivedName = appSetting.DefMovieAppDerivedName;

                    model.ImagickEnabled = appSetting.ImagickEnabled;
                    model.TidyEnabled = appSetting.TidyEnabled;
                    model.OAuthEnabled = appSetting.OAuthEnabled;

                    model.DisableWarningGroupStart = appSetting.DisableWarningGroupStart;

                    model.DropBoxToken = appSetting.DropBoxToken;
                    model.CloudLogFile = appSetting.CloudLogFile;
                    model.IsCloudEncrypted = appSetting.IsCloudEncrypted;
                    model.CloudEncryptionKey = appSetting.CloudEncryptionKey;
                    model.IsCloudKeyOnDesktop = appSetting.IsCloudKeyOnDesktop;
                    model.IsCloudPreventSleep = appSetting.IsCloudPreventSleep;
                    model.DisableCloudNewWarning = appSetting.DisableCloudNewWarning;

                    // Copy the list of each module actived
                    foreach (var m in appSetting.ApacheModuleList)
                    {
                        model.ApacheModulesList.Add(m);
                    }
                }
            }

            model.dnsModel.Clear();
            // Entry 0 named "-" comes first to stand for "no provider". The database providers
            // are expected to have ids other than 0.
            model.dnsModel.Add(new DNSProviders() {id = 0, name = "-"});
            using (var dbcontext = new Model(true))
            {
                var dns = from dnsProvider in dbcontext.DNSProvidersData select dnsProvider;
                foreach (var dnsProvider in dns)
                {
                    model.dnsModel.Add(new DNSProviders() {id = dnsProvider.id, name = dnsProvider.name});
                }
            }
        }

        /// <summary>
        /// The state of the checkbox last clicked in a host's database or table list
        /// (IModel.LastCheckBoxState); false without a model.
        /// </summary>
        public static bool LastCheckState
        {
            get { return Data != null && Data.LastCheckBoxState; }
        }
    }
}
