#region Using Directives

using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Forms;
using Xceed.Wpf.AvalonDock.Layout.Serialization;
using Xceed.Wpf.Toolkit;
using Binding = System.Windows.Data.Binding;
using ZENVOFEN.Commands;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using ICSharpCode.AvalonEdit.Search;
using ICSharpCode.AvalonEdit.Rendering;
using ICSharpCode.AvalonEdit.Document;
using Infrastructure.Services;
using MAMPCore.Model;

#endregion

namespace ZENVOFEN.Views
{
    /// <summary>
    ///     Interaction logic for ControlPanel.xaml
    /// </summary>
    public partial class ControlPanel : WindowBase
    {
        private void InitializeCloneDataFromDbContext()
        {
            Debug.WriteLine("CheckDataContextChangesAndUpadteSaveUI");

            // Runs on a thread-pool thread and is not awaited. Callers must not read clone right
            // after this returns, and clone is replaced, not cleared, each time, so a second call
            // can race with the first over which instance ends up in the field.
            Task.Factory.StartNew(() =>
            {
                // A fresh Model is assigned before any collection is filled, so until the task
                // finishes, clone holds a partly populated copy that other code can see.
                clone = new Infrastructure.Services.Model(true);
                clone.HostsCollection.Clear();
                // Each section opens its own short-lived context. The entities added to clone's
                // collections come from contexts that are disposed at the end of each using block,
                // so lazy navigation on them after that point cannot load from the database.
                using (var dbcontext = new Infrastructure.Services.Model(true))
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
                        // Hosts are added in the order the query returns them, so clone's order
                        // follows the database order. Nothing here sorts them.
                        clone.HostsCollection.Add(vh);
                    }
                }


                // The hosts section runs first and has its own context. These collections are
                // cleared together so that a repeated run does not stack duplicates.
                clone.AssetsCollection.Clear();
                clone.PhpCacheVersions.Clear();
                clone.PhpVersions.Clear();
                clone.phpVersionsList.Clear();
                clone.DNSProvidersList.Clear();
                clone.DatabasesCollection.Clear();
                clone.TablesCollection.Clear();

                using (var dbcontext = new Infrastructure.Services.Model(true))
                {
                    var assets = from asset in dbcontext.AssetsData select asset;
                    foreach (var a in assets)
                    {
                        clone.AssetsCollection.Add(a);
                    }


                    var caches = from cache in dbcontext.PHPCacheVersionsData select cache;
                    foreach (var a in caches)
                    {
                        clone.PhpCacheVersions.Add(a);
                    }

                    var phps = from php in dbcontext.PHPVersionData select php;
                    foreach (var p in phps)
                    {
                        // The same entity is placed in both PhpVersions and phpVersionsList, so a
                        // change through one list is seen through the other.
                        clone.PhpVersions.Add(p);
                        clone.phpVersionsList.Add(p);
                    }

                    var dns = from mydns in dbcontext.DNSProvidersData select mydns;
                    foreach (var dn in dns)
                    {
                        clone.DNSProvidersList.Add(dn);
                    }

                    var dbs = from mydbs in dbcontext.DatabasesData select mydbs;
                    foreach (var dn in dbs)
                    {
                        clone.DatabasesCollection.Add(dn);
                    }

                    var tbls = from tbl in dbcontext.TablesData select tbl;
                    foreach (var tbl in tbls)
                    {
                        clone.TablesCollection.Add(tbl);
                    }


                    // The two SMTP security options are built here in code rather than read from
                    // the database. Only their localized names reach clone, so the ids 1 and 2 are
                    // not stored anywhere. SmtpSSLTypes is not cleared first, so each run of this
                    // method appends both names again.
                    var sslMethod = new SMTPAuthType();
                    sslMethod.id = 1;
                    sslMethod.name = Properties.Resources.ControlPanel_TabHostsSSL;
                    clone.SmtpSSLTypes.Add(sslMethod.name);

                    var plainText = new SMTPAuthType();
                    plainText.id = 2;
                    plainText.name = Properties.Resources.ControlPanel_SSLAuthenticationTypePlainText;
                    clone.SmtpSSLTypes.Add(plainText.name);
                }
                using (var dbcontext = new Infrastructure.Services.Model(true))
                {
                    var appsettings = from apps in dbcontext.AppSettingsData select apps;

                    // AppSettingsData is treated as one row. If it held several rows, the scalar
                    // settings would come from the last row, while ApacheModulesList would gather
                    // the modules of every row.
                    foreach (var aaa in appsettings)
                    {
                        clone.apacheport = aaa.apacheport;
                        clone.mysqlport = aaa.mysqlport;
                        clone.mysqlpassword = aaa.mysqlpassword;
                        clone.sslport = aaa.sslport;
                        clone.smtpRelayPort = aaa.smtpRelayPort;

                        clone.memcachePort = aaa.memcachePort;
                        clone.memcacheMemoryType = aaa.memcacheMemoryType;
                        clone.memcacheLogType = aaa.memcacheLogType;
                        clone.logmemcache = aaa.logmemcache;
                        clone.NginxRelayProxy = aaa.NginxRelayProxy;


                        clone.DocumentRoot = aaa.DocumentRoot;
                        clone.SystemStartApacheMySQL = aaa.SystemStartApacheMySQL;
                        clone.StartWhenMAMPStart = aaa.StartWhenMAMPStart;
                        clone.StopWhenMAMPStop = aaa.StopWhenMAMPStop;
                        clone.OpenStartPageOnMAMPStart = aaa.OpenStartPageOnMAMPStart;
                        clone.ClearLogsOnStartup = aaa.ClearLogsOnStartup;
                        clone.TrayStartOnSystemStart = aaa.TrayStartOnSystemStart;
                        clone.logfilesdir = aaa.logfilesdir;
                        clone.StartPageForMAMP = aaa.StartPageForMAMP;


                        clone.DynDNSUserName = aaa.DynDNSUserName;
                        clone.DynDnsPassword = aaa.DynDnsPassword;
                        clone.EasyDynDnsUsername = aaa.EasyDynDnsUsername;
                        clone.EasyDynDnsPassword = aaa.EasyDynDnsPassword;
                        clone.NoIpUsername = aaa.NoIpUsername;
                        clone.NoIpPassword = aaa.NoIpPassword;
                        clone.DnsOMaticUsername = aaa.DnsOMaticUsername;
                        clone.DnsOMaticPassword = aaa.DnsOMaticPassword;


                        clone.servername = aaa.servername;
                        clone.serveradmin = aaa.serveradmin;
                        clone.IsFCGIModeEnabled = aaa.IsFCGIModeEnabled;
                        clone.localmysqlonly = aaa.localmysqlonly;
                        // The settings row's PHPCacheID and PHPVersionID feed the selection
                        // properties, and the text forms are copied separately further down.
                        // Nothing here checks that the ids and the texts agree.
                        clone.PhpCacheSelected = aaa.PHPCacheID;
                        clone.PhpVersionSelected = aaa.PHPVersionID;
                        clone.PhpErrorLog_startuperrors = aaa.PhpErrorLog_startuperrors;
                        clone.PHPAllErrorsAndWarnings = aaa.PHPAllErrorsAndWarnings;
                        clone.PHPDispalyErrors = aaa.PHPDispalyErrors;
                        clone.PHPDispalyWarnings = aaa.PHPDispalyWarnings;
                        clone.PHPDispalyNoticies = aaa.PHPDispalyNoticies;
                        clone.PHPDispalyOther = aaa.PHPDispalyOther;
                        clone.PHPEnterOther = aaa.PHPEnterOther;
                        clone.PHPDisplayTo = aaa.PHPDisplayTo;
                        clone.PHPLogTo = aaa.PHPLogTo;
                        clone.logfilesPHP = aaa.logfilesPHP;
                        clone.mysqlerrorloglocation = aaa.mysqlerrorloglocation;
                        clone.dnsservicelogfile = aaa.dnsservicelogfile;
                        clone.DnsStartType = aaa.DnsStartType;
                        clone.DnsUpdateInterval = aaa.DnsUpdateInterval;

                        clone.smtpdomain = aaa.smtpdomain;
                        clone.smtpport = aaa.smtpport;
                        clone.authenticationsmtp = aaa.smtpauthentication;
                        clone.usernamesmtp = aaa.smtpusername;
                        clone.passwordsmtp = aaa.smtppassword;
                        clone.sslsmtp = aaa.smtpssl;
                        clone.smtplogfile = aaa.smtplogfile;
                        clone.AskToUpdate = aaa.AskToUpdate;
                        clone.IsXDebugEnabled = aaa.IsXDebugEnabled;

                        clone.InvalidDocumentRoot = aaa.InvalidDocumentRoot;
                        clone.InvalidIPAddress = aaa.InvalidIPAddress;

                        clone.IgnoreMAMPServers = aaa.IgnoreMAMPServers;
                        clone.PhpVersionSelectedText = aaa.phpversion;
                        clone.PhpCacheSelectedText = aaa.phpcache;


                        clone.WarningTemplateEdit = aaa.WarningTemplateEdit;
                        clone.ServiceRunId = aaa.ServiceRunId;
                        clone.IsSysPathEnabled = aaa.IsSysPathEnabled;
                        clone.ServiceProcessType = aaa.ServiceProcessType;
                        clone.IsSMTPEnabled = aaa.IsSMTPEnabled;

                        clone.ActivateApache = aaa.ActivateApache;
                        clone.ActivateNginx = aaa.ActivateNginx;
                        clone.ActivateMySQL = aaa.ActivateMySQL;
                        clone.ActivateDynDNS = aaa.ActivateDynDNS;
                        clone.ActivateMemcached = aaa.ActivateMemcached;
                        clone.ActivateCloud = aaa.ActivateCloud;

                        clone.MySQLDBVersion = aaa.MySQLDBVersion;
                        clone.NginxPort = aaa.NginxPort;
                        clone.NginxSSLport = aaa.NginxSSLport;
                        clone.NginxLogFile = aaa.NginxLogFile;

                        clone.EditorSaveAuto = aaa.EditorSaveAuto;
                        clone.EditorShowInv = aaa.EditorShowInv;
                        clone.EditorLineNum = aaa.EditorLineNum;
                        clone.EditorMatchBrac = aaa.EditorMatchBrac;
                        clone.EditorCodeFold = aaa.EditorCodeFold;
                        clone.EditorPageGuide = aaa.EditorPageGuide;
                        clone.EditorPageGuideColumn = aaa.EditorPageGuideColumn;
                        clone.EditorTabWidth = aaa.EditorTabWidth;
                        clone.EditorIndentWidth = aaa.EditorIndentWidth;
                        clone.EditorIdentSpaces = aaa.EditorIdentSpaces;
                        clone.EditorTabStops = aaa.EditorTabStops;
                        clone.EditorIndentNewLinesSame = aaa.EditorIndentNewLinesSame;
                        clone.EditorWrapLine = aaa.EditorWrapLine;
                        clone.EditorHighlightCurrentLine = aaa.EditorHighlightCurrentLine;
                        clone.EditorEnableRectangularSelection = aaa.EditorEnableRectangularSelection;
                        clone.EditorEnableTextDragDrop = aaa.EditorEnableTextDragDrop;

                        clone.EditorOpenIndex = aaa.EditorOpenIndex;
                        clone.EditorOpenIndexFileNames = aaa.EditorOpenIndexFileNames;
                        clone.CreateIndexFileRoot = aaa.CreateIndexFileRoot;
                        clone.PythonPathEnabled = aaa.PythonPathEnabled;
                        clone.PerlPathEnabled = aaa.PerlPathEnabled;
                        clone.RubyPathEnabled = aaa.RubyPathEnabled;


                        clone.DefTextApp = aaa.DefTextApp;
                        clone.DefTextAppPath = aaa.DefTextAppPath;
                        clone.DefImageApp = aaa.DefImageApp;
                        clone.DefImageAppPath = aaa.DefImageAppPath;
                        clone.DefPDFApp = aaa.DefPDFApp;
                        clone.DefPDFAppPath = aaa.DefPDFAppPath;
                        clone.DefMovieApp = aaa.DefMovieApp;
                        clone.DefMovieAppPath = aaa.DefMovieAppPath;
                        clone.DefTextAppDerivedName = aaa.DefTextAppDerivedName;
                        clone.DefImageAppDerivedName = aaa.DefImageAppDerivedName;
                        clone.DefPDFAppDerivedName = aaa.DefPDFAppDerivedName;
                        clone.DefMovieAppDerivedName = aaa.DefMovieAppDerivedName;

                        clone.ImagickEnabled = aaa.ImagickEnabled;
                        clone.TidyEnabled = aaa.TidyEnabled;
                        clone.OAuthEnabled = aaa.OAuthEnabled;

                        clone.DisableWarningGroupStart = aaa.DisableWarningGroupStart;

                        clone.DropBoxToken = aaa.DropBoxToken;
                        clone.CloudLogFile = aaa.CloudLogFile;
                        clone.IsCloudEncrypted = aaa.IsCloudEncrypted;
                        clone.CloudEncryptionKey = aaa.CloudEncryptionKey;
                        clone.IsCloudKeyOnDesktop = aaa.IsCloudKeyOnDesktop;
                        clone.IsCloudPreventSleep = aaa.IsCloudPreventSleep;
                        clone.DisableCloudNewWarning = aaa.DisableCloudNewWarning;

                        // Copy the list of each module actived
                        foreach (var m in aaa.ApacheModuleList)
                        {
                            // ApacheModulesList is not cleared before this loop, unlike the lookup
                            // collections above, so calling the method again duplicates its
                            // entries.
                            clone.ApacheModulesList.Add(m);
                        }
                    }
                }

                // The handler is attached after the host loop, so it is never in place while the
                // hosts are being copied.
                clone.XioPathHandler = GetXIOPathForVirtualHost;
                clone.dnsModel.Clear();
                // Entry 0 named "-" comes first to stand for "no provider". The database providers
                // are expected to have ids other than 0.
                clone.dnsModel.Add(new DNSProviders() {id = 0, name = "-"});
                using (var dbcontext = new Infrastructure.Services.Model(true))
                {
                    var dns = from dnsProvider in dbcontext.DNSProvidersData select dnsProvider;
                    foreach (var dnsProvider in dns)
                    {
                        clone.dnsModel.Add(new DNSProviders() {id = dnsProvider.id, name = dnsProvider.name});
                    }
                }
            });
        }


        /// <summary>
        /// BackgroundWorker body. The steps run in sequence on the worker thread: startup data,
        /// then the parsed configuration, then the port-check handlers, then DNS and database data,
        /// and finally the MySQL version and the purchase state.
        /// </summary>
        private void workerInitilizeUIData_DoWork(object sender, DoWorkEventArgs e)
        {
            log.Add2Log("I", "Initilizing MAMP PRO app data in workerInitilizeUIData_DoWork.");
            InitilizeDataOnStart();

            log.Add2Log("I","Executing ParseMAMPConfiguration.");
            ParseMAMPConfiguration();
            // The port-check callbacks are created only after ParseMAMPConfiguration has run, so a
            // port check started earlier would have no handlers to call.
            portCheckOKHandler = new MAMPCore.Utility.NetworkHelper.HandleRequest(PortChecksOK);
            portCheckFailedHandler = new MAMPCore.Utility.NetworkHelper.HandleError(PortChecksFailed);

            log.Add2Log("I","Initilizing DNS PRoviders data.");
            PopulateDNSProvidersData();


            PopulateDatabasesData();

            data.MySQLDBVersionString = GetPROMySQLVersionAsText();
            log.Add2Log("I","Finished initializing UI Settings in workerInitilizeUIData_DoWork.");

            List<MAMPCore.Model.phpcachesdatael> li;
            // Unlike the clone loader, this uses new Model() without the true argument. ToList
            // loads the cache rows before the context is disposed, so li stays usable after the
            // using block.
            using (var dbcontext = new Infrastructure.Services.Model())
            {
                li = dbcontext.phpDataCaches.ToList();
            }

            // ShowBuy is the inverse of the purchase check made on the loaded cache rows.
            data.ShowBuy = !ZENVOFEN.Utility.AppUtility.IsBought(li);

        }

        /// <summary>
        /// Called during UI initialization, but the body is empty, so it has no effect.
        /// </summary>
        private void PopulateDatabasesData()
        {
        }
    }
}
