/*
 * Writes the control panel's edited virtual hosts to the database and checks the cloud before
 * restoring a host from it. SaveVirtualHosts runs in three stages on one database context: it
 * stages an insert or an update for each host in data.HostsCollection, calls SaveContext once, and
 * then copies the new database ids back onto the in-memory hosts, aliases and packages.
 * DownloadFromCloud first looks for the host's plain cloud file and then, only if that lookup
 * succeeded, for the encrypted one. The two results and the encryption settings in data decide
 * whether DoCloudDownloadAfterChecks runs on the UI thread or a message is shown.
 * CloudLayerChangeState marshals the working flags of data.SelectedVirtualHost onto the
 * dispatcher, so the background continuations can call it.
 */
namespace ZENVOFEN.Views
{
    using Infrastructure.Services;
    using KellermanSoftware.CompareNetObjects;
    using Logger;
    using MahApps.Metro.Controls;
    using MAMPCore.Helpers;
    using MAMPCore.Model;
    using MAMPCore.Utility;
    using ZENVOFEN.Properties;
    using ZENVOFEN.Utility;
    using CloudOperations = ZENVOFEN.Utility.CloudOperations;
    using ZENVOFEN.ViewModels;
    using ZENVOFEN.Windows;
    using Microsoft.Win32;
    using Newtonsoft.Json;
    using Prism.Events;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Data.Entity.Infrastructure;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using ViewModels;

    /// <summary>
    /// Interaction logic for ControlPanel.xaml
    /// </summary>
    public partial class ControlPanel : WindowBase
    {
        #region Save + SaveAs

        /// <summary>
        /// Hosts are matched to rows by id. A host with id 0, or with an id no row holds, is
        /// inserted; any other host updates its row. Aliases are also matched by id, but packages
        /// are matched by values. Nothing here removes a host row whose host is no longer in
        /// data.HostsCollection. Only aliases that the form no longer holds are deleted.
        /// </summary>
        private void SaveVirtualHosts()
        {
            // The context is shared by the staging loop, SaveContext and the back-fill loop, so
            // rows loaded or added in the first stage are still tracked when the ids are read
            // back.
            using (var db = new Infrastructure.Services.Model())
            {
                // Each host from the form is read here but never attached to the context. New rows
                // are built as fresh objects, and existing rows are changed field by field, so the
                // form's objects stay separate from the tracked entities.
                foreach (VirtualHosts hoster in data.HostsCollection)
                {
                    // The query is deferred and only runs through the ToList in the condition
                    // below. Because of short-circuiting, it runs only when hoster.id is greater
                    // than 0.
                    var foundHosts = from a in db.VirtualHostsData
                                     where a.id == hoster.id
                                     select a;

                    // id = 0 insert new
                    if (hoster.id == 0 || (hoster.id > 0 && foundHosts.ToList().Count == 0))
                    {
                        // A fresh entity is built instead of adding hoster itself, and every
                        // scalar field is copied. The alias and package collections start empty so
                        // that only copies, without their ids, are inserted with the new host.
                        var newHost = new VirtualHosts
                        {
                            hostname = hoster.hostname,
                            hostip = hoster.hostip,
                            servername = hoster.servername,
                            documentroot = hoster.documentroot,
                            localnameresolution = hoster.localnameresolution,
                            sslenabled = hoster.sslenabled,
                            phpVersionId = hoster.phpVersionId,
                            ipport = hoster.ipport,
                            dnsprovider = hoster.dnsprovider,
                            bonjour = hoster.bonjour,
                            directory = hoster.directory,
                            certificatefilename = hoster.certificatefilename,
                            certificatekeyfilename = hoster.certificatekeyfilename,
                            DirectoryIndex = hoster.DirectoryIndex,
                            ServerAdmin = hoster.ServerAdmin,
                            countrycodetext = hoster.countrycodetext,
                            statetext = hoster.statetext,
                            cityssltext = hoster.cityssltext,
                            organisationtext = hoster.organisationtext,
                            emailssltext = hoster.emailssltext,
                            pathtosslcert = hoster.pathtosslcert,
                            xipio = hoster.xipio,
                            XipIoPath = hoster.XipIoPath,
                            Indexes = hoster.Indexes,
                            Includes = hoster.Includes,
                            FollowSymLinks = hoster.FollowSymLinks,
                            SymLinksIfOwnerMatch = hoster.SymLinksIfOwnerMatch,
                            ExecCGI = hoster.ExecCGI,
                            MultiViews = hoster.MultiViews,
                            hostdirectorysettingstext = hoster.hostdirectorysettingstext,
                            hostgeneralsettingstext = hoster.hostgeneralsettingstext,
                            DirectoryAllow = hoster.DirectoryAllow,
                            DirectoryAllowText = hoster.DirectoryAllowText,
                            DirectoryAllowOverride = hoster.DirectoryAllowOverride,
                            DirectoryAllowOverrideText = hoster.DirectoryAllowOverrideText,
                            DirectoryOrder = hoster.DirectoryOrder,
                            DirectoryOrderText = hoster.DirectoryOrderText,
                            phpversion = hoster.phpversion,
                            nginxserver = hoster.nginxserver,
                            zeroconf = hoster.zeroconf,
                            NginxDirectoryIndex = hoster.NginxDirectoryIndex,
                            NginxAutoIndex = hoster.NginxAutoIndex,
                            NginxTryFiles = hoster.NginxTryFiles,
                            NginxCustom = hoster.NginxCustom,
                            NginxAllow = hoster.NginxAllow,
                            NginxDeny = hoster.NginxDeny,
                            NginxAllowText = hoster.NginxAllowText,
                            NginxDenyText = hoster.NginxDenyText,
                            NginxAdditionalParameters = hoster.NginxAdditionalParameters,
                            EditorDocumentRootSelected = hoster.EditorDocumentRootSelected,
                            EditorDocumentRoot = hoster.EditorDocumentRoot,
                            GUID = hoster.GUID,
                            IsSSLCertificateChainFile = hoster.IsSSLCertificateChainFile,
                            SSLCertificateChainFile = hoster.SSLCertificateChainFile,
                            IsOnlyAllowTLS = hoster.IsOnlyAllowTLS,
                            cloudFileId = hoster.cloudFileId,
                            cloudLastSave = hoster.cloudLastSave,
                            cloudFileRev = hoster.cloudFileRev,
                            cloudFileSizeExt = hoster.cloudFileSizeExt,
                            cloudLastSaveDateTime = hoster.cloudLastSaveDateTime,
                            cloudLastLoadDateTime = hoster.cloudLastLoadDateTime,
                            ContentHash = hoster.ContentHash,
                            IncludesNOEXEC = hoster.IncludesNOEXEC,
                            remoteEnable = hoster.remoteEnable,
                            publicUrl = hoster.publicUrl,
                            protocolType = hoster.protocolType,
                            remotePort = hoster.remotePort,
                            remoteServer = hoster.remoteServer,
                            remoteUsername = hoster.remoteUsername,
                            remotePassword = hoster.remotePassword,
                            remotePath = hoster.remotePath,
                            remoteMySqlUsername = hoster.remoteMySqlUsername,
                            remoteMySqlPassword = hoster.remoteMySqlPassword,
                            remoteMySQLDBname = hoster.remoteMySQLDBname,
                            remoteMySQLDBhost = hoster.remoteMySQLDBhost,
                            VirtualHostServerAliases = new System.Collections.ObjectModel.ObservableCollection<VirtualHostServerAlias>(),
                            installedPackages = new System.Collections.ObjectModel.ObservableCollection<PackageInstalled>(),
                        };

                        // The id of a host that has no database row is handed on, but the
                        // database assigns the new row's id (its aliases and packages follow
                        // it); the back-fill below copies that id onto the host.
                        if (hoster.id > 0)
                        {
                            // The id is still assigned to the new entity, but the back-fill after
                            // saving looks the row up by servername and documentroot rather than
                            // by this id.
                            newHost.id = hoster.id;
                        }

                        // The aliases are copied without their id, so the database numbers them.
                        // hostid is copied from the form alias, while the link to the new host
                        // comes from its place in newHost's collection.
                        foreach (VirtualHostServerAlias releaseAliases in hoster.VirtualHostServerAliases)
                        {
                            // Only the five alias fields shown are carried over. Any other alias
                            // property keeps its default value on the new row.
                            VirtualHostServerAlias newAlias = new VirtualHostServerAlias
                            {
                                hostid = releaseAliases.hostid,
                                serveralias = releaseAliases.serveralias,
                                localnameresolution = releaseAliases.localnameresolution,
                                dnsprovider = releaseAliases.dnsprovider,
                                GUID = releaseAliases.GUID
                            };
                            // Adding the alias to the navigation collection inserts it together
                            // with newHost when the host is added to the set below.
                            newHost.VirtualHostServerAliases.Add(newAlias);
                        }

                        // The packages are copied the same way as the aliases: every field but id,
                        // with virtualhostid taken as it stands on the form package.
                        foreach (PackageInstalled releasePackages in hoster.installedPackages)
                        {
                            // The field list here matches the update and insert lists in the
                            // existing-host branch. A package field added later has to be copied
                            // in all three places, or it is lost on some save paths.
                            var newPackage = new PackageInstalled
                            {
                                active = releasePackages.active,
                                dbname = releasePackages.dbname,
                                logourl = releasePackages.logourl,
                                packagename = releasePackages.packagename,
                                sitename = releasePackages.sitename,
                                sitepath = releasePackages.sitepath,
                                unistallPaths = releasePackages.unistallPaths,
                                startpage = releasePackages.startpage,
                                sitepathadmin = releasePackages.sitepathadmin,
                                version = releasePackages.version,
                                virtualhostid = releasePackages.virtualhostid,
                                description = releasePackages.description,
                                adminUrlString = releasePackages.adminUrlString,
                                apiVersion_A = releasePackages.apiVersion_A,
                                manifestUrlString = releasePackages.manifestUrlString,
                                enabled = releasePackages.enabled,
                                multi_A = releasePackages.multi_A,
                                openInBrowserUrlString = releasePackages.openInBrowserUrlString,
                                tablePrefix_A = releasePackages.tablePrefix_A,
                                logoImage = releasePackages.logoImage,
                                requiredPort = releasePackages.requiredPort,
                                SSLRequired = releasePackages.SSLRequired,
                            };
                            // The package is attached through the navigation collection, so it is
                            // inserted along with the host.
                            newHost.installedPackages.Add(newPackage);
                        }
                        // The host is only staged here. The new rows get their ids during
                        // SaveContext, and the back-fill loop reads those ids back.
                        db.VirtualHostsData.Add(newHost);
                    }
                    else
                    {
                        // This query repeats foundHosts. At this point hoster.id is greater than 0
                        // and a row with that id exists.
                        var hosts = from a in db.VirtualHostsData
                                    where a.id == hoster.id
                                    select a;

                        // The loop normally runs once, for the single row holding hoster.id. The
                        // assignments below change tracked properties, and the context picks these
                        // changes up when it saves.
                        foreach (VirtualHosts host in hosts)
                        {
                            // Every scalar field is overwritten from the form, including the cloud
                            // bookkeeping fields and the remote credentials. A stale copy in the
                            // form therefore replaces newer values in the row.
                            host.hostname = hoster.hostname;
                            host.hostip = hoster.hostip;
                            host.servername = hoster.servername;
                            host.documentroot = hoster.documentroot;
                            host.localnameresolution = hoster.localnameresolution;
                            host.sslenabled = hoster.sslenabled;
                            host.phpVersionId = hoster.phpVersionId;
                            host.ipport = hoster.ipport;
                            host.dnsprovider = hoster.dnsprovider;
                            host.bonjour = hoster.bonjour;
                            host.directory = hoster.directory;
                            host.certificatefilename = hoster.certificatefilename;
                            host.certificatekeyfilename = hoster.certificatekeyfilename;
                            host.DirectoryIndex = hoster.DirectoryIndex;
                            host.ServerAdmin = hoster.ServerAdmin;
                            host.countrycodetext = hoster.countrycodetext;
                            host.statetext = hoster.statetext;
                            host.cityssltext = hoster.cityssltext;
                            host.organisationtext = hoster.organisationtext;
                            host.emailssltext = hoster.emailssltext;
                            host.pathtosslcert = hoster.pathtosslcert;
                            host.xipio = hoster.xipio;
                            host.XipIoPath = hoster.XipIoPath;
                            host.Indexes = hoster.Indexes;
                            host.Includes = hoster.Includes;
                            host.FollowSymLinks = hoster.FollowSymLinks;
                            host.SymLinksIfOwnerMatch = hoster.SymLinksIfOwnerMatch;
                            host.ExecCGI = hoster.ExecCGI;
                            host.MultiViews = hoster.MultiViews;
                            host.hostdirectorysettingstext = hoster.hostdirectorysettingstext;
                            host.hostgeneralsettingstext = hoster.hostgeneralsettingstext;
                            host.DirectoryAllow = hoster.DirectoryAllow;
                            host.DirectoryAllowText = hoster.DirectoryAllowText;
                            host.DirectoryAllowOverride = hoster.DirectoryAllowOverride;
                            host.DirectoryAllowOverrideText = hoster.DirectoryAllowOverrideText;
                            host.DirectoryOrder = hoster.DirectoryOrder;
                            host.DirectoryOrderText = hoster.DirectoryOrderText;
                            // The conditional yields hoster.phpversion in both cases, so null is
                            // copied through like any other value.
                            host.phpversion = hoster.phpversion != null ? hoster.phpversion : null;
                            host.nginxserver = hoster.nginxserver;
                            host.zeroconf = hoster.zeroconf;
                            host.NginxDirectoryIndex = hoster.NginxDirectoryIndex;
                            host.NginxAutoIndex = hoster.NginxAutoIndex;
                            host.NginxTryFiles = hoster.NginxTryFiles;
                            host.NginxCustom = hoster.NginxCustom;
                            host.NginxAllow = hoster.NginxAllow;
                            host.NginxDeny = hoster.NginxDeny;
                            host.NginxAllowText = hoster.NginxAllowText;
                            host.NginxDenyText = hoster.NginxDenyText;
                            host.NginxAdditionalParameters = hoster.NginxAdditionalParameters;
                            host.EditorDocumentRootSelected = hoster.EditorDocumentRootSelected;
                            host.EditorDocumentRoot = hoster.EditorDocumentRoot;
                            host.GUID = hoster.GUID;
                            host.IsSSLCertificateChainFile = hoster.IsSSLCertificateChainFile;
                            host.SSLCertificateChainFile = hoster.SSLCertificateChainFile;
                            host.IsOnlyAllowTLS = hoster.IsOnlyAllowTLS;
                            host.cloudFileId = hoster.cloudFileId;
                            host.cloudLastSave = hoster.cloudLastSave;
                            host.cloudFileRev = hoster.cloudFileRev;
                            host.cloudFileSizeExt = hoster.cloudFileSizeExt;
                            host.cloudLastSaveDateTime = hoster.cloudLastSaveDateTime;
                            host.cloudLastLoadDateTime = hoster.cloudLastLoadDateTime;
                            host.ContentHash = hoster.ContentHash;
                            host.IncludesNOEXEC = hoster.IncludesNOEXEC;
                            host.remoteEnable = hoster.remoteEnable;
                            host.publicUrl = hoster.publicUrl;
                            host.protocolType = hoster.protocolType;
                            host.remotePort = hoster.remotePort;
                            host.remoteServer = hoster.remoteServer;
                            host.remoteUsername = hoster.remoteUsername;
                            host.remotePassword = hoster.remotePassword;
                            host.remotePath = hoster.remotePath;
                            host.remoteMySqlUsername = hoster.remoteMySqlUsername;
                            host.remoteMySqlPassword = hoster.remoteMySqlPassword;
                            host.remoteMySQLDBname = hoster.remoteMySQLDBname;
                            host.remoteMySQLDBhost = hoster.remoteMySQLDBhost;

                            // This query is deferred, so each use below runs a new database query
                            // for the aliases that currently belong to host.id.
                            var virtualHostServerAliasCollection = from ali in db.VirtualHostServerAliases
                                                                   where ali.hostid == host.id
                                                                   select ali;

                            // For a form alias, the lookup is limited to rows of this host. An
                            // alias whose id belongs to another host's row is not found, so a new
                            // row is added for it. A form alias with id 0 never matches a stored
                            // row, because stored ids are greater than 0.
                            foreach (VirtualHostServerAlias virtualHostServerAlias in hoster.VirtualHostServerAliases)
                            {
                                // SingleOrDefault throws if the query returns more than one row
                                // with this id. It returns null when no row matches, and that case
                                // leads to an insert.
                                VirtualHostServerAlias virtualHostServerAliasInDb = virtualHostServerAliasCollection.SingleOrDefault(b => b.id == virtualHostServerAlias.id);
                                // Only serveralias, dnsprovider, localnameresolution and GUID are
                                // updated on a matched row. hostid is left as stored.
                                if (virtualHostServerAliasInDb != null)
                                {
                                    virtualHostServerAliasInDb.dnsprovider = virtualHostServerAlias.dnsprovider;
                                    virtualHostServerAliasInDb.serveralias = virtualHostServerAlias.serveralias;
                                    virtualHostServerAliasInDb.localnameresolution = virtualHostServerAlias.localnameresolution;
                                    virtualHostServerAliasInDb.GUID = virtualHostServerAlias.GUID;
                                }
                                else
                                {
                                    // The new alias is staged through host's navigation
                                    // collection. It is not in the database yet, so the deletion
                                    // query below does not return it.
                                    host.VirtualHostServerAliases.Add(new VirtualHostServerAlias
                                    {
                                        hostid = virtualHostServerAlias.hostid,
                                        serveralias = virtualHostServerAlias.serveralias,
                                        localnameresolution = virtualHostServerAlias.localnameresolution,
                                        dnsprovider = virtualHostServerAlias.dnsprovider,
                                        GUID = virtualHostServerAlias.GUID
                                    });
                                }
                            }

                            // ToList takes a snapshot of the stored aliases before any Remove. The
                            // loop then walks a fixed list rather than a live query while rows are
                            // being marked deleted.
                            foreach (VirtualHostServerAlias virtualHostServerAlias in virtualHostServerAliasCollection.ToList())
                            {
                                // A stored alias is kept only if a form alias has the same id. For
                                // example, if the row holds ids 4 and 7 and the form holds 4 and a
                                // new alias with id 0, then 7 is removed. SingleOrDefault throws
                                // if the form holds two aliases with the same id.
                                VirtualHostServerAlias virtualHostServerAliasFromForm = hoster.VirtualHostServerAliases.SingleOrDefault(b => b.id == virtualHostServerAlias.id);
                                if (virtualHostServerAliasFromForm == null)
                                {
                                    // This runs a third query for the same single row. Its only
                                    // use is the debug trace below and the SingleOrDefault that
                                    // picks the entity to remove.
                                    var hostsAliasToDelete = from b in db.VirtualHostServerAliases
                                                             where b.id == virtualHostServerAlias.id
                                                             select b;

                                    // The loop only writes the alias name to the debug output and
                                    // changes no data.
                                    foreach (VirtualHostServerAlias vhostalias in hostsAliasToDelete)
                                    {
                                        Debug.WriteLine(vhostalias.serveralias);
                                    }

                                    // The context returns the same tracked entity that the
                                    // snapshot holds, so Remove marks that row for deletion when
                                    // the context is saved.
                                    var hostsAliasItemToDelete = hostsAliasToDelete.SingleOrDefault(x => x.id == virtualHostServerAlias.id);
                                    // Remove is given whatever SingleOrDefault returned. The row
                                    // was read a moment earlier by the same id.
                                    db.VirtualHostServerAliases.Remove(hostsAliasItemToDelete);
                                }
                            }

                            // Packages are matched by virtualhostid, sitepath and sitename rather
                            // than by id. Two packages with the same three values count as one,
                            // and SingleOrDefault throws if the host already holds more than one
                            // of them. The host's stored packages are read into the context first,
                            // which puts them in its navigation collection (it is not loaded by
                            // itself, and a stored package would be added again).
                            db.installedPackages.Where(b => b.virtualhostid == host.id).ToList();
                            foreach (PackageInstalled pack in hoster.installedPackages)
                            {
                                // host.installedPackages holds the stored packages that were read
                                // into the context, plus any package added earlier in this loop. A
                                // second form package with the same virtualhostid, sitepath and
                                // sitename therefore updates the one just added instead of adding
                                // another.
                                PackageInstalled packageInDb = host.installedPackages.SingleOrDefault(b => b.virtualhostid == pack.virtualhostid && b.sitepath == pack.sitepath && b.sitename == pack.sitename);
                                if (packageInDb != null)
                                {
                                    // Every field of the matched package is overwritten, including
                                    // the three fields used to match it, which are equal here
                                    // anyway.
                                    packageInDb.active = pack.active;
                                    packageInDb.dbname = pack.dbname;
                                    packageInDb.logourl = pack.logourl;
                                    packageInDb.packagename = pack.packagename;
                                    packageInDb.sitename = pack.sitename;
                                    packageInDb.sitepath = pack.sitepath;
                                    packageInDb.unistallPaths = pack.unistallPaths;
                                    packageInDb.startpage = pack.startpage;
                                    packageInDb.sitepathadmin = pack.sitepathadmin;
                                    packageInDb.version = pack.version;
                                    packageInDb.virtualhostid = pack.virtualhostid;
                                    packageInDb.description = pack.description;
                                    packageInDb.adminUrlString = pack.adminUrlString;
                                    packageInDb.apiVersion_A = pack.apiVersion_A;
                                    packageInDb.manifestUrlString = pack.manifestUrlString;
                                    packageInDb.enabled = pack.enabled;
                                    packageInDb.multi_A = pack.multi_A;
                                    packageInDb.openInBrowserUrlString = pack.openInBrowserUrlString;
                                    packageInDb.tablePrefix_A = pack.tablePrefix_A;
                                    packageInDb.logoImage = pack.logoImage;
                                    packageInDb.requiredPort = pack.requiredPort;
                                    packageInDb.SSLRequired = pack.SSLRequired;
                                }
                                else
                                {
                                    // A form package with no value match is added to the host's
                                    // collection, and the database numbers it. Stored packages
                                    // that the form no longer holds are left in place.
                                    host.installedPackages.Add(new PackageInstalled
                                    {
                                        active = pack.active,
                                        dbname = pack.dbname,
                                        logourl = pack.logourl,
                                        packagename = pack.packagename,
                                        sitename = pack.sitename,
                                        sitepath = pack.sitepath,
                                        unistallPaths = pack.unistallPaths,
                                        startpage = pack.startpage,
                                        sitepathadmin = pack.sitepathadmin,
                                        version = pack.version,
                                        virtualhostid = pack.virtualhostid,
                                        description = pack.description,
                                        adminUrlString = pack.adminUrlString,
                                        apiVersion_A = pack.apiVersion_A,
                                        manifestUrlString = pack.manifestUrlString,
                                        enabled = pack.enabled,
                                        multi_A = pack.multi_A,
                                        openInBrowserUrlString = pack.openInBrowserUrlString,
                                        tablePrefix_A = pack.tablePrefix_A,
                                        logoImage = pack.logoImage,
                                        requiredPort = pack.requiredPort,
                                        SSLRequired = pack.SSLRequired,
                                    });
                                }
                            }
                        }
                    }
                }
                // SaveContext is called once, after every host has been staged in this context,
                // and it receives the same form data. The loop below looks rows up in the database
                // by value.
                SaveContext(db, data);

                // Fix ids for indirectly changed stuff after saving ...
                foreach (VirtualHosts hoster in data.HostsCollection)
                {
                    // if id = null, or no row holds it (the host was inserted), set id
                    if (hoster.id == 0 || !db.VirtualHostsData.Any(a => a.id == hoster.id))
                    {
                        // Inserted hosts are found by servername together with documentroot. If no
                        // row matches, the id stays as it was. If several rows share both values,
                        // the loop below leaves the id of the last row read.
                        var virtualHostID = from a in db.VirtualHostsData
                                            where a.servername == hoster.servername && a.documentroot == hoster.documentroot
                                            select a;

                        // The enumeration runs the query. With one match, the host takes that
                        // row's id. For example, a new host with id 0 saved as row 12 ends with id
                        // 12.
                        foreach (VirtualHosts newhoster in virtualHostID)
                        {
                            // Later saves look the host up by this id. A host left with id 0 would
                            // be inserted again on the next save.
                            hoster.id = newhoster.id;
                        }
                    }

                    // This runs for every host, not only for inserted ones, so aliases added to an
                    // existing host get their ids here too.
                    foreach (VirtualHostServerAlias alias in hoster.VirtualHostServerAliases)
                    {
                        // if id = null set id
                        if (alias.id == 0)
                        {
                            // An alias with id 0 is found by all five copied values, including
                            // hostid as it stands on the form alias. If no row matches all five,
                            // the alias keeps id 0.
                            var virtualHostID = from a in db.VirtualHostServerAliases
                                                where a.hostid == alias.hostid && a.serveralias == alias.serveralias && a.dnsprovider == alias.dnsprovider && a.localnameresolution == alias.localnameresolution && a.GUID == alias.GUID
                                                select a;

                            // As with hosts, the last matching row decides the id when several
                            // rows share all five values.
                            foreach (VirtualHostServerAlias newalias in virtualHostID)
                            {
                                alias.id = newalias.id;
                            }

                        }
                    }

                    // Packages are also back-filled for every host, and only those still at id 0
                    // are looked up.
                    foreach (PackageInstalled pack in hoster.installedPackages)
                    {
                        if (pack.id == 0)
                        {
                            // The match uses virtualhostid, sitepath and sitename, the same three
                            // values used to pair packages during the update.
                            var virtualPackageHostID = from a in db.installedPackages
                                                       where a.virtualhostid == pack.virtualhostid && a.sitepath == pack.sitepath && a.sitename == pack.sitename
                                                       select a;

                            // With several matching rows, the id of the last row read is kept.
                            foreach (PackageInstalled newpack in virtualPackageHostID)
                            {
                                pack.id = newpack.id;
                            }
                        }
                    }
                }
            }
        }

        #endregion Save + SaveAs

        private void TestCodemy_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Cloud Layer Bool state changer
        /// </summary>
        /// <param name="state"></param>
        void CloudLayerChangeState(bool state)
        {
            // Dispatcher.Invoke runs the delegate on the UI thread and waits for it, so this
            // method can be called from task continuations. It acts on whichever host is selected
            // when it runs.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
            delegate
            {
                // Entering the working state also clears the cancel flag and leaves
                // IsCloudProgress as it is.
                if (state == true)
                {
                    data.CloudCancelOperation = false;
                    data.SelectedVirtualHost.IsCloudWorking = state;
                    data.SelectedVirtualHost.CloudWorkingMessage = "Working...";
                }
                else
                {
                    // Leaving the working state also turns progress off. This is the single call
                    // that ends every failure and message path of DownloadFromCloud.
                    data.SelectedVirtualHost.IsCloudWorking = state;
                    data.SelectedVirtualHost.CloudWorkingMessage = "---";
                    data.SelectedVirtualHost.IsCloudProgress = state;
                }
            }
            ));
        }

        /// <summary>
        /// Hanlder for progress messages
        /// </summary>
        /// <param name="state"></param>
        private void CloudOPerationProgress(bool state)
        {
            // Only IsCloudProgress of the selected host changes, and it is set on the UI thread.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
            delegate
            {
                // The progress flag follows state directly. The branches below change nothing
                // further.
                data.SelectedVirtualHost.IsCloudProgress = state;
                if (state == true)
                {
                }
                else
                {
                }
            }
            ));
        }

        /// <summary>
        /// This is the common start of a cloud operation: the selected host shows "Working..." and
        /// the cancel flag is cleared before any request starts.
        /// </summary>
        private void SetCloudInitOperations()
        {
            CloudLayerChangeState(true);
            data.CloudCancelOperation = false;
        }

        /// <summary>
        /// Download hosts data table from cloud
        /// </summary>
        /// <param name="host"></param>
        /// <param name="saveDesktop"></param>
        private void DownloadFromCloud(VirtualHosts host, bool saveDesktop = false)
        {
            // Both flags are locals captured by the continuations. They are written on pool
            // threads, and each one is read only after its own check has finished.
            bool cloudnormal = false;
            bool cloudencrypted = false;

            // ask for overwrite only if backup-tar is not already active due to these operations
            if (!saveDesktop)
            {
                // ask if down the host should be overwritted with the new data!
                MessageBoxResult overwriteMessageResult = MessageBox.Show("Do you really want to replace hosts data with the data from the cloud?\n\nThis can not be undone!\n\nTo be on the safe side, you should have a current backup or you could do a 'Save to desktop' before loading data from the cloud.", "Restore host from Cloud", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                // With YesNo, the dialog returns Yes or No. No logs and returns before any cloud
                // state is touched, so there is nothing to reset.
                if (overwriteMessageResult == MessageBoxResult.No)
                {
                    log.Add2Log("I", "Aborting restoring data from the cloud.");
                    return;
                }
            }

            // The working state is set before the checks start. Each path below that does not
            // start the download turns it off again through CloudLayerChangeState(false).
            SetCloudInitOperations();
            // A new token source is stored on the selected host for every download, so a cancel
            // request reaches the operation started here.
            data.SelectedVirtualHost.CancelTokenSource = new CancellationTokenSource();

            // CloudOperations receives this window's handlers as callbacks and the token source
            // created above. The same object is used for both existence checks and for the
            // download.
            CloudOperations dropbox = new CloudOperations(log, data, data.SelectedVirtualHost, CloudLayerChangeState, CloudLayerSetMessage, PostProgressInit, PostProgressChange, PostMessageHandler, SaveMetaData, MessageCloudChanges, eventAggregator, null, data.SelectedVirtualHost.CancelTokenSource);

            // check normal
            var resultNormal = dropbox.DoesFileExists("/" + dropbox.GetCloudFileNameNormal(host));

            // ContinueWith runs the check's follow-up after the lookup finishes, and
            // DownloadFromCloud returns without waiting. The caller gets control back while the
            // checks are still running.
            Task taskNormal = resultNormal.ContinueWith(contNormal =>
            {
                // A faulted or cancelled check is logged and ends the working state. In that case
                // the encrypted copy is not checked.
                if (contNormal.Status != TaskStatus.RanToCompletion || contNormal.Exception != null)
                {
                    log.Add2Log("E", "Error in Dropbox operations.");
                    log.Add2Log("E", FileManager.GetAllMessagesFromExceptionAndInnerException(contNormal.Exception));
                    CloudLayerChangeState(false);
                }
                else
                {
                    // A completed lookup that returns null counts as "no plain file". It is not
                    // treated as an error, and the encrypted check still runs.
                    if (contNormal.Exception == null && contNormal.Result != null)
                    {
                        // cloudnormal becomes true only for a non-null result.
                        cloudnormal = true;
                    }

                    // check encrypted
                    var resultEncrypted = dropbox.DoesFileExists("/" + dropbox.GetCloudFileNameEncrypted(host));

                    // The encrypted lookup starts only inside the first continuation, so the two
                    // checks run one after the other, never at the same time.
                    Task taskEncrypted = resultEncrypted.ContinueWith(contEncrypted =>
                    {
                        // A failed encrypted lookup ends the operation even if the plain file was
                        // found, so no download is started from the plain result alone.
                        if (contEncrypted.Status != TaskStatus.RanToCompletion || contEncrypted.Exception != null)
                        {
                            log.Add2Log("E", "Error in Dropbox operations.");
                            log.Add2Log("E", FileManager.GetAllMessagesFromExceptionAndInnerException(contEncrypted.Exception));
                            CloudLayerChangeState(false);
                        }
                        else
                        {
                            // cloudencrypted becomes true only for a non-null result.
                            if (contEncrypted.Exception == null && contEncrypted.Result != null)
                            {
                                cloudencrypted = true;
                            }

                            // The download runs when the file that fits the current setting
                            // exists. That means a plain file with encryption off, or an encrypted
                            // file with encryption on and a non-empty key. For example, plain
                            // present, encrypted present and encryption off chooses the plain
                            // path.
                            if ((cloudnormal && !data.IsCloudEncrypted) ||
                               (cloudencrypted && data.IsCloudEncrypted && !string.IsNullOrEmpty(data.CloudEncryptionKey)))
                            {
                                // The download is started on the UI thread and runs inside this
                                // Invoke, so the pool thread waits until the download call
                                // returns.
                                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                                delegate
                                {
                                    // saveDesktop is passed on, so the download step knows whether
                                    // this call comes from the save-to-desktop path.
                                    DoCloudDownloadAfterChecks(dropbox, host, saveDesktop);
                                }
                                ));
                            }
                            else if (!cloudnormal && !cloudencrypted)
                            {
                                // This branch covers the case where neither lookup found a file,
                                // whatever the encryption settings are.
                                log.Add2Log("E", "No data available on the Cloud.");
                                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                                    delegate
                                    {

                                        // The dialog is owned by this window and shown modally on
                                        // the UI thread. The working state is cleared only after
                                        // the dialog closes.
                                        MessageBoxIconCloud messageBox = new MessageBoxIconCloud(true, Properties.Resources.ControlPanel_CloudNoData, string.Empty, Properties.Resources.ControlPanel_CloudNoDataTitle, eventAggregator) { Owner = this };
                                        Nullable<bool> messageBoxResult = messageBox.ShowDialog();
                                        // Inside the outer Invoke, the nested Dispatcher.Invoke in
                                        // CloudLayerChangeState runs directly on the UI thread.
                                        CloudLayerChangeState(false);
                                    }
                                    ));
                            }
                            else if (cloudencrypted && !data.IsCloudEncrypted)
                            {
                                // This is reached only when the encrypted file exists, the plain
                                // file does not, and encryption is off. With the plain file
                                // present and encryption off, the first branch would already have
                                // chosen the download.
                                log.Add2Log("E", "Data is encrypted in cloud, encryption is not enabled in MAMP.");
                                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                                    delegate
                                    {

                                        MessageBoxIconCloud messageBox = new MessageBoxIconCloud(true, Properties.Resources.ControlPanel_EmptyEncryptionKey, string.Empty, Properties.Resources.ControlPanel_EmptyEncryptionKeyTitle, eventAggregator) { Owner = this };
                                        Nullable<bool> messageBoxResult = messageBox.ShowDialog();
                                        CloudLayerChangeState(false);
                                    }
                                    ));
                            }
                            else if (cloudencrypted && !cloudnormal && (data.IsCloudEncrypted && string.IsNullOrEmpty(data.CloudEncryptionKey)))
                            {
                                // This covers an encrypted-only file with encryption on but an
                                // empty key. It shows the same dialog as the branch above.
                                log.Add2Log("E", "Data is encrypted in cloud, encryption is enabled in MAMP but no encryption key provided.");
                                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                                   delegate
                                   {

                                       MessageBoxIconCloud messageBox = new MessageBoxIconCloud(true, Properties.Resources.ControlPanel_EmptyEncryptionKey, string.Empty, Properties.Resources.ControlPanel_EmptyEncryptionKeyTitle, eventAggregator) { Owner = this };
                                       Nullable<bool> messageBoxResult = messageBox.ShowDialog();
                                       CloudLayerChangeState(false);
                                   }
                                   ));
                            }
                            else
                            {
                                // The remaining cases reach this branch. One is a plain-only file
                                // with encryption on. Another is both files present, encryption on
                                // and an empty key, because the branch above requires the plain
                                // file to be missing.
                                log.Add2Log("E", "There was an error in downloading data from cloud.");
                                // Unlike the other branches, this message box is shown directly
                                // from the continuation rather than through Dispatcher.Invoke. It
                                // has no owner window set.
                                MessageBox.Show("There was an error in downloading data from cloud. Check your local preferences, dropbox account and try again.", Properties.Resources.ControlPanel_CloudFileEncryptedErrorTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                                CloudLayerChangeState(false);
                            }
                        }
                    } );
                }
            } );
        }
    }
}
