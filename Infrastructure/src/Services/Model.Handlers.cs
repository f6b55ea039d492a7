/*
 * Turns UI commands and collection-change notifications on the shared Model into Prism events, and
 * keeps the model's dirty flag and property notifications current. Most command handlers publish
 * their argument on an eventAggregator event and do no other work, so the real behaviour lives in
 * the subscribers. The few handlers with logic change shared state directly:
 * CheckedDatabaseHandler keeps SelectedVirtualHost's databases, DatabasesMapperCollection and
 * TablesCollection in step. Hosts_CollectionChanged assigns GUIDs, wires error forwarding and
 * adjusts ports when host rows change. The rest of the file holds lazily created collection
 * properties that give WPF bindings a non-null list, and the static Instance accessor.
 */
using AutoMapper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Threading;
using MAMPCore.Model;
using Newtonsoft.Json;
using Infrastructure.Aggregators;
using Infrastructure.Helpers;
using Infrastructure.Model;
using Prism.Events;
using System.ComponentModel.Composition;
using MahApps.Metro.Controls.Dialogs;
using Infrastructure;
using Infrastructure.Properties;
using System.Windows.Controls;
using MAMPCore;
using MAMPCore.Helpers;

namespace Infrastructure.Services
{
    public partial class Model : DbContext, INotifyPropertyChanged, IDataErrorInfo, IEquatable<IModel>, IModel, INotifyDataErrorInfo
    {
        #region private handlers

        /// <summary>
        /// Links a database to SelectedVirtualHost or unlinks it, depending on
        /// ModelRepository.LastCheckState, which the checkbox handling must set before this runs.
        /// Checked and not yet linked: the database is added to the host and a DatabasesMapper row
        /// pairing the two GUIDs and the database id is appended. Unchecked and linked: both
        /// entries are removed. In either case every table of that database on this host gets the
        /// same check state.
        /// </summary>
        private void CheckedDatabaseHandler(Databases inparam)
        {
            System.Diagnostics.Debug.WriteLine(ModelRepository.LastCheckState);

            Databases linkedDatabase = null;
            // The lookup only runs when the host already has databases, so for an empty list
            // linkedDatabase stays null and a checked state goes straight to the add branch.
            if (SelectedVirtualHost.VirtualHostDatabases != null && SelectedVirtualHost.VirtualHostDatabases.Count > 0)
            {
                try
                {
                    // SingleOrDefault throws if two entries share the GUID. That case is logged
                    // and linkedDatabase stays null, so a checked state then adds one more copy.
                    linkedDatabase = SelectedVirtualHost.VirtualHostDatabases.SingleOrDefault(x => x.GUID == inparam.GUID);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine("exception in checked databases!");
                }
            }
            // Compared with == true, so only a true state adds; a false state, and a null one if
            // the type allows it, take the remove branch.
            if (ModelRepository.LastCheckState == true)
            {
                if (linkedDatabase == null)
                {
                    SelectedVirtualHost.VirtualHostDatabases.Add(inparam);
                    DatabasesMapper mapping = new DatabasesMapper();
                    mapping.guid_database = inparam.GUID;
                    mapping.guid_virtualhost = SelectedVirtualHost.GUID;
                    mapping.id_database = inparam.id;
                    // Example: checking database GUID "D1" on host GUID "H1" adds one mapper with
                    // guid_database "D1" and guid_virtualhost "H1", which the unchecked branch
                    // later finds by exactly that pair.
                    DatabasesMapperCollection.Add(mapping);
                }
            }
            else
            {
                if (linkedDatabase != null)
                {
                    SelectedVirtualHost.VirtualHostDatabases.Remove(linkedDatabase);
                    // This lookup is outside any try block, so two mapper rows with the same
                    // database and host pair make SingleOrDefault throw out of the handler.
                    var match = DatabasesMapperCollection.SingleOrDefault(x => x.guid_database == linkedDatabase.GUID && x.guid_virtualhost == SelectedVirtualHost.GUID);
                    if (match != null)
                        DatabasesMapperCollection.Remove(match);
                }
            }

            //now set resursively tables checked

            var listOfTables = TablesCollection.Where(x => x.databaseGUID == inparam.GUID && x.hostGUID == SelectedVirtualHost.GUID);

            // The Select lambda exists only for its side effect; ToList forces it to run over each
            // matching table, and without it the lambda would never run.
            if (listOfTables.ToList().Count > 0)
                listOfTables.Select(table =>
                {
                    table.IsChecked = ModelRepository.LastCheckState;
                    return table;
                }).ToList();
            // Any check change marks the model as changed, even when neither branch above altered
            // a list.
            this.DataContextChangedState = true;
        }

        private void OpenCloudLogCommandHandler()
        {
            // All log commands share OpenLogAggregator; subscribers tell them apart only by the
            // LogOpenType value passed, here Cloud.
            eventAggregator.GetEvent<OpenLogAggregator>().Publish(LogOpenType.Cloud);
        }

        /// <summary>
        /// Only publishes the database; the actual removal is left to DatabaseRemoveAggregator
        /// subscribers.
        /// </summary>
        private void DatabaseRemove(Databases obj)
        {
            eventAggregator.GetEvent<DatabaseRemoveAggregator>().Publish(obj);
        }

        private void DatabaseAdd(Databases obj)
        {
            eventAggregator.GetEvent<DatabaseAddAggregator>().Publish(obj);


        }

        private void OpenMampViewerStoresPages()
        {
            eventAggregator.GetEvent<OpenMampViewerStoresPagesAggregator>().Publish();
        }

        /// <summary>
        /// Collection changes are forwarded as a parameterless event, so subscribers get no detail
        /// of which recent host was added or removed.
        /// </summary>
        private void RecentHostsCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            eventAggregator.GetEvent<RecentHostsCollectionChangedAggregator>().Publish();
        }

        /// <summary>
        /// The argument is passed through untyped; the OpenWithDefault*App handlers differ only in
        /// which event carries it.
        /// </summary>
        private void OpenWithDefaultMovieAppHandler(object obj)
        {
            this.eventAggregator.GetEvent<OpenWithDefaultMovieAppAggregator>().Publish(obj);

        }

        private void OpenWithDefaultPDFAppHandler(object obj)
        {
            this.eventAggregator.GetEvent<OpenWithDefaultPDFAppAggregator>().Publish(obj);

        }
        private void OpenWithDefaultImageAppHandler(object obj)
        {
            this.eventAggregator.GetEvent<OpenWithDefaultImageAppAggregator>().Publish(obj);
        }

        private void OpenWithDefaultTextAppHandler(object obj)
        {
            this.eventAggregator.GetEvent<OpenWithDefaultTextAppAggregator>().Publish(obj);

        }

        /// <summary>
        /// Copies the chosen handler's name, derived name, icon and path into the default text
        /// application settings; the three methods below do the same for image, PDF and movie
        /// files.
        /// </summary>
        private void DefaulApplicationHandlerMenuSelection(MAMPCore.Model.DefaultApplicationHandler obj)
        {
            DefTextApp = obj.Name;
            DefTextAppDerivedName = obj.AppDerivedName;
            DefTextAppIcon = obj.IconBitmapImage;
            DefTextAppPath = obj.Path;
        }


        private void DefaulApplicationHandlerMenuImageSelection(MAMPCore.Model.DefaultApplicationHandler obj)
        {
            DefImageApp = obj.Name;
            DefImageAppDerivedName = obj.AppDerivedName;
            DefImageAppIcon = obj.IconBitmapImage;
            DefImageAppPath = obj.Path;

        }

        private void DefaulApplicationHandlerMenuPDFSelection(MAMPCore.Model.DefaultApplicationHandler obj)
        {
            DefPDFApp = obj.Name;
            DefPDFAppDerivedName = obj.AppDerivedName;
            DefPDFAppIcon = obj.IconBitmapImage;
            DefPDFAppPath = obj.Path;
        }

        private void DefaulApplicationHandlerMenuMovieSelection(MAMPCore.Model.DefaultApplicationHandler obj)
        {
            DefMovieApp = obj.Name;
            DefMovieAppDerivedName = obj.AppDerivedName;
            DefMovieAppIcon = obj.IconBitmapImage;
            DefMovieAppPath = obj.Path;
        }

        private void RemoveAsset(Assets singleAsset)
        {
            eventAggregator.GetEvent<RemoveAssetAgreggator>().Publish(singleAsset);
        }

        private void AddAsset(object type)
        {
            eventAggregator.GetEvent<AddAssetAggregator>().Publish(type);
        }

        /// <summary>
        /// Whatever the action, including Reset or Move, the method ends by notifying bindings of
        /// AssetsCollection and setting the dirty flag.
        /// </summary>
        private void AssetsCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (Assets item in e.OldItems)
                {
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (Assets item in e.NewItems)
                {
                }

            }
            OnPropertyChanged("AssetsCollection");
            this.DataContextChangedState = true;
        }

        private void OpenPHPInfoPageForVirtualHost(VirtualHosts obj)
        {
            eventAggregator.GetEvent<OpenPhpInfoAggregator>().Publish(obj);
        }

        private void EditorRootChoose(VirtualHosts obj)
        {
            eventAggregator.GetEvent<ChooseEditorRootAggregator>().Publish(obj);
        }

        private void ShowEditorRootInExplorer(VirtualHosts obj)
        {
            eventAggregator.GetEvent<ShowEditorRootAggregator>().Publish(obj);
        }

        private void RemoveAliasHandler(VirtualHostServerAlias param)
        {
            eventAggregator.GetEvent<RemoveAliasAggregator>().Publish(param);
        }

        private void AddAliasHandler(VirtualHosts param)
        {
            eventAggregator.GetEvent<AddAliasAggregator>().Publish(param);
        }

        /// <summary>
        /// The nullable bool is forwarded as is, so subscribers receive null when the toggle has no
        /// value; the other server toggle handlers below behave the same way.
        /// </summary>
        private void SMTPToggleState(bool? param)
        {
            eventAggregator.GetEvent<ToggleSMTPServerAggregator>().Publish(param);
        }

        private void MemcachedToggleState(bool? param)
        {
            eventAggregator.GetEvent<ToggleMemcachedServerAggregator>().Publish(param);
        }

        private void DynDNSToggleState(bool? param)
        {
            eventAggregator.GetEvent<ToggleDynDNSServerAggregator>().Publish(param);
        }

        private void MySQLToggleState(bool? param)
        {
            eventAggregator.GetEvent<ToggleMySQLServerAggregator>().Publish(param);
        }

        private void NginxToggleState(bool? param)
        {
            eventAggregator.GetEvent<ToggleNginxServerAggregator>().Publish(param);
        }

        private void ApacheToggleState(bool? param)
        {
            eventAggregator.GetEvent<ToggleApacheServerAggregator>().Publish(param);
        }

        private void EditorResetZoom()
        {
            eventAggregator.GetEvent<EditorZoomResetAggregator>().Publish();
        }

        private void EditorZoomOut()
        {
            eventAggregator.GetEvent<EditorZoomOutAggregator>().Publish();
        }

        private void EditorZoomIn()
        {
            eventAggregator.GetEvent<EditorZoomInAggregator>().Publish();
        }

        private void ResetLayouts()
        {
            eventAggregator.GetEvent<ResetLayoutsAggregator>().Publish();
        }

        private void RemoveVirtualHost(VirtualHosts host)
        {
            eventAggregator.GetEvent<RemoveVirtualhostAgreggator>().Publish(host);
        }


        private void OpenExtraAdminInBrowser(PackageInstalled extra)
        {
            eventAggregator.GetEvent<OpenExtraAdminInBrowserAggregator>().Publish(extra);
        }

        private void OpenExtraInBrowser(PackageInstalled extra)
        {
            eventAggregator.GetEvent<OpenExtraInBrowserAggregator>().Publish(extra);
        }

        private void RemoveExtraFromHost(PackageInstalled extra)
        {
            eventAggregator.GetEvent<RemoveInstalledPackageAggregator>().Publish(extra);
        }

        private void ShowDocumentRootInShell(VirtualHosts selectedhost)
        {
            eventAggregator.GetEvent<ShowDocumentRootShellAggregator>().Publish(selectedhost);
        }

        /// <summary>
        /// Reads servername before publishing, so a null host throws here rather than reaching
        /// subscribers.
        /// </summary>
        private void ChooseDocumentRootPopUp(VirtualHosts selectedhost)
        {
            Debug.WriteLine(selectedhost.servername);
            eventAggregator.GetEvent<ChooseDocumentRootAgreggator>().Publish(selectedhost);
        }

        private void EmailUrlOnSystem(string url)
        {
            eventAggregator.GetEvent<OpenEmailUrlOnSystemAggreagtor>().Publish(url);
        }

        private void OpenUrlInBrowser(string url)
        {
            eventAggregator.GetEvent<OpenUrlInBrowserAggregator>().Publish(url);
        }

        private void AddNewExtraToVirtualHost(VirtualHosts host)
        {
            eventAggregator.GetEvent<AddExtraAggregator>().Publish(host);
        }

        /// <summary>
        /// A null selection is dropped here, so SelectViewAggregator subscribers never receive
        /// null.
        /// </summary>
        private void SelectViewInUI(SelectViewType? obj)
        {
            if (obj == null)
                return;
            eventAggregator.GetEvent<SelectViewAggregator>().Publish(obj);
        }

        /// <summary>
        /// The Apache, MySQL, Nginx, DynamicDNS, Memcached, Email and PHP handlers all publish on
        /// OpenLogAggregator and differ only in the LogOpenType value.
        /// </summary>
        private void OpenApacheLogCommandHandler()
        {
            eventAggregator.GetEvent<OpenLogAggregator>().Publish(LogOpenType.Apache);
        }

        private void OpenMySQLLogCommandHandler()
        {
            eventAggregator.GetEvent<OpenLogAggregator>().Publish(LogOpenType.MySQL);
        }

        private void OpenNginxLogCommandHandler()
        {
            eventAggregator.GetEvent<OpenLogAggregator>().Publish(LogOpenType.Nginx);
        }

        private void OpenDynamicDNSLogCommandHandler()
        {
            eventAggregator.GetEvent<OpenLogAggregator>().Publish(LogOpenType.DynamicDNS);
        }

        private void OpenMemcachedLogCommandHandler()
        {
            eventAggregator.GetEvent<OpenLogAggregator>().Publish(LogOpenType.Memcached);
        }

        private void OpenEmailLogCommandHandler()
        {
            eventAggregator.GetEvent<OpenLogAggregator>().Publish(LogOpenType.Email);
        }

        private void OpenPHPLogCommandHandler()
        {
            eventAggregator.GetEvent<OpenLogAggregator>().Publish(LogOpenType.PHP);
        }

        /// <summary>
        /// Adds the host to HostsCollection before selecting it and before cloud metadata is
        /// requested, so the host is already in the list when either of those takes effect.
        /// </summary>
        private void InsertVirtualHost(VirtualHosts hostParm)
        {
            HostsCollection.Add(hostParm);
            SelectedVirtualHost = hostParm;

            eventAggregator.GetEvent<AddCloudMetadataForHostAggregator>().Publish(hostParm);

        }

        /// <summary>
        /// Builds a new host with default options, a generated server name and remote port 21,
        /// which is the same port the protocolType handler picks for any protocol other than 1 or
        /// 3.
        /// </summary>
        private void AddNewVirtualHost()
        {
            VirtualHosts host = new VirtualHosts();
            // The helper receives this model so it can base the name on the current host count.
            host.servername = VirtualHostsHelper.GetForNewVirtualHostNameByHostsCount(this);
            host.localnameresolution = true;
            host.documentroot = null;
            host.Includes = true;
            host.Indexes = true;
            host.FollowSymLinks = true;
            host.ExecCGI = true;
            host.EditorDocumentRootSelected = true;
            host.remotePort = 21;
            NewVirtualHost = host;

            // When Alt is held, the host goes straight through InsertVirtualHostCommand and the
            // flag is cleared, so the next add without Alt goes to AddNewHostAggregator
            // subscribers instead.
            if (this.AltIsPressed)
            {
                InsertVirtualHostCommand.Execute(NewVirtualHost);
                AltIsPressed = false;
            }

            else
                eventAggregator.GetEvent<AddNewHostAggregator>().Publish(NewVirtualHost);

        }

        /// <summary>
        /// The next three handlers only re-raise PropertyChanged for their collection; unlike the
        /// host and asset handlers they do not set DataContextChangedState.
        /// </summary>
        private void BrowserScreenShotImages_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("BrowserScreenShotImages");
        }

        private void EditorItems_ListChanged(object sender, ListChangedEventArgs e)
        {
            OnPropertyChanged("EditorItems");
        }

        void ActiveServers_ListChanged(object sender, ListChangedEventArgs e)
        {
            OnPropertyChanged("ActiveServers");
        }

        /// <summary>
        /// Handles ListChanged from a SortableBindingList of hosts. It prepares added hosts and
        /// reacts to edits of particular properties. Every change, of any type, then ends with the
        /// same notify, dirty-flag and HostCollectionChanged steps.
        /// </summary>
        private void Hosts_CollectionChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemDeleted)
            {
            }

            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                // The sender is cast rather than read from HostsCollection, so if the list is not
                // a SortableBindingList<VirtualHosts> the added-item setup is skipped.
                var hosts = sender as SortableBindingList<VirtualHosts>;
                if (hosts != null)
                {
                    var host = hosts[e.NewIndex];
                    // Each added host forwards its validation errors to this model through
                    // Hosts_Collection_item_ErrorsChanged.
                    host.ErrorsChanged += Hosts_Collection_item_ErrorsChanged;

                    // IsNullOrWhiteSpace already covers the empty case; a host with a blank GUID
                    // gets a new one and is flagged as needing a server restart, while hosts
                    // loaded with a GUID keep it and are not flagged.
                    if (String.IsNullOrEmpty(host.GUID) || String.IsNullOrWhiteSpace(host.GUID))
                    {
                        host.GUID = Guid.NewGuid().ToString();
                        host.ServersNotRestarted = true;
                    }


                }
            }

            if (e.ListChangedType == ListChangedType.ItemChanged)
            {
                var hosts = sender as SortableBindingList<VirtualHosts>;

                // Property edits are only acted on when both the aggregator and a selected host
                // exist, so edits made while nothing is selected skip this block entirely.
                if (this.eventAggregator != null && this.SelectedVirtualHost != null)
                {
                    if (e != null && e.PropertyDescriptor != null)
                    {
                        // Branches on the name of the changed property; properties not listed here
                        // still reach the common notify and dirty-flag steps below.
                        if (e.PropertyDescriptor.DisplayName.ToString() == "nginxserver")
                            this.eventAggregator.GetEvent<CheckNewHostServerActiveAggregator>().Publish(this.SelectedVirtualHost);

                        else if(e.PropertyDescriptor.DisplayName.ToString() == "IsCloudWorking")
                            this.eventAggregator.GetEvent<CloudWorkingVirtualHostAggregator>().Publish();
                        else if (e.PropertyDescriptor.DisplayName.ToString() == "servername")
                        {
                            // The servername branch checks SelectedVirtualHost, not the host at
                            // e.NewIndex, and only marks LocalServerNameChanged when the name has
                            // no validation error.
                            if (!SelectedVirtualHost.GetError("servername"))
                            {
                                SelectedVirtualHost.LocalServerNameChanged = true;
                            }
                        }
                        else if (e.PropertyDescriptor.DisplayName.ToString() == "protocolType")
                        {
                            //only for remote connections! if localdns, changing this protocol
                            //remotePort should not be changet too, else user would call remote server with new port
                            if (this.remoteProtocolChanged == true)
                            {
                                // The flag is cleared before the port is written, so the port is
                                // set once for each protocol change flagged through
                                // remoteProtocolChanged.
                                this.remoteProtocolChanged = false;
                                var host = hosts != null ? hosts[e.NewIndex] : null;
                                if (host != null)
                                {
                                    // Protocol 1 maps to port 990, 3 maps to 22 and any other
                                    // value to 21; for example switching a host to protocolType 3
                                    // sets remotePort to 22.
                                    if (host.protocolType == 1)
                                    {
                                        host.remotePort = 990;
                                    }
                                    else if (host.protocolType == 3)
                                    {
                                        host.remotePort = 22;
                                    }
                                    else
                                    {
                                        host.remotePort = 21;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        Debug.WriteLine("PropertyDescriptor is null!");
                    }




                }
            }




            // Runs for every change type, including deletions, so bindings refresh and the model
            // is marked dirty after any edit to the host list.
            OnPropertyChanged("HostsCollection");
            this.DataContextChangedState = true;

            // HostCollectionChanged is only invoked when something has subscribed to it.
            if (HostCollectionChanged != null)
                HostCollectionChanged();
        }

        /// <summary>
        /// used for external objects like host or database
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Hosts_Collection_item_ErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {

            // Mirrors the host's own error state into this model: each error value is copied
            // through SetErrorObject while the host has errors, and all errors stored for the host
            // are cleared once it has none.
            var host = sender as VirtualHosts;

            if (host != null)
            {
                if (host.HasErrors)
                {
                    foreach (var e1 in host.errors)
                    {
                        SetErrorObject(host, e1.Value);
                    }
                }
                else
                {
                    ClearErrorsObject(host);
                }
            }
        }

        /// <summary>
        /// Counterpart for collections that raise NotifyCollectionChanged: it only refreshes the
        /// HostsCollection binding and sets the dirty flag, with none of the per-item setup above.
        /// </summary>
        private void HostsCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("HostsCollection");
            this.DataContextChangedState = true;
        }
        #endregion

        /// <summary>
        /// JsonIgnore keeps Json.NET from following the static accessor when the model is
        /// serialised.
        /// </summary>
        [JsonIgnore]
        public static Model Instance
        {
            get
            {
                // The created object is not assigned here, so a non-null result depends on the
                // constructor storing itself in instance.
                if (instance == null)
                    new Model();
                return instance;
            }
        }

        /// <summary>
        /// Carries no JsonIgnore, so Json.NET writes it out along with the other unmarked public
        /// properties.
        /// </summary>
        public long id { get; set; }

        private void UpdateInfoVisibility()
        {
        }

        /// <summary>
        /// Plain pass-through property; setting it raises no PropertyChanged.
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public UIDelegateText XioPathHandler
        {
            get { return _XioPathHandler; }
            set { _XioPathHandler = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public Visibility VisibilityInfoMessageForMampExtras
        {
            get { return _VisibilityInfoMessageForMampExtras; }
            // Setting the visibility always raises PropertyChanged, even when the value is
            // unchanged.
            set
            {
                _VisibilityInfoMessageForMampExtras = value;
                OnPropertyChanged("VisibilityInfoMessageForMampExtras");
            }
        }

        [NotMapped]
        [JsonIgnore]
        public MAMPInstallerData installerData
        {
            get { return _installerData; }
            set { _installerData = value; }
        }

        /// <summary>
        /// The PHP version, DNS provider, cache version and repository lists below are created on
        /// first read, so bindings never see null. Their setters raise no PropertyChanged, so a
        /// replaced list is not seen by existing bindings until they read the property again.
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public ObservableCollection<PHPVersion> phpVersionsList
        {
            get
            {
                if (_phpVersionsList == null)
                {
                    _phpVersionsList = new ObservableCollection<PHPVersion>();
                }
                return _phpVersionsList;
            }
            set { _phpVersionsList = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ObservableCollection<DNSProviders> dnsModel
        {
            get
            {
                if (_dnsModel == null)
                {
                    _dnsModel = new ObservableCollection<DNSProviders>();
                }
                return _dnsModel;
            }
            set { _dnsModel = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ObservableCollection<DNSProviders> DNSProvidersList
        {
            get
            {
                if (_DNSProvidersList == null)
                {
                    _DNSProvidersList = new ObservableCollection<DNSProviders>();
                }
                return _DNSProvidersList;
            }
            set { _DNSProvidersList = value; }
        }

        /// <summary>
        /// The getter creates an empty list on first read, and the setter ignores assignment of the
        /// same instance. Handlers attached to an earlier list are not moved to a new one by this
        /// setter.
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public SortableBindingList<VirtualHosts> HostsCollection
        {
            get
            {
                if (_HostsCollection == null)
                {
                    _HostsCollection = new SortableBindingList<VirtualHosts>();
                }
                return _HostsCollection;
            }
            set
            {
                if (_HostsCollection == value)
                    return;
                _HostsCollection = value;
                OnPropertyChanged("HostsCollection");
            }
        }

        /// <summary>
        /// Same lazy-create and same-instance guard as HostsCollection; the mapper, dummy-host and
        /// recent-host collections below follow the same pattern.
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public ObservableCollectionEx<VirtualHosts> OverViewHostsCollection
        {
            get
            {
                if (_OverViewHostsCollection == null)
                {
                    _OverViewHostsCollection = new ObservableCollectionEx<VirtualHosts>();
                }
                return _OverViewHostsCollection;
            }
            set
            {
                if (_OverViewHostsCollection == value)
                    return;
                _OverViewHostsCollection = value;
                OnPropertyChanged("OverViewHostsCollection");
            }
        }

        /// <summary>
        /// Holds the database-to-host links that CheckedDatabaseHandler adds and removes; the
        /// setter replaces the whole list and notifies bindings.
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public ObservableCollectionEx<DatabasesMapper> DatabasesMapperCollection
        {
            get
            {
                if (_DatabasesMapperCollection == null)
                {
                    _DatabasesMapperCollection = new ObservableCollectionEx<DatabasesMapper>();
                }
                return _DatabasesMapperCollection;
            }
            set
            {
                if (_DatabasesMapperCollection == value)
                    return;
                _DatabasesMapperCollection = value;
                OnPropertyChanged("DatabasesMapperCollection");
            }
        }

        private void _HostsCollection_UnderCollectionChanged()
        {
        }

        [NotMapped]
        [JsonIgnore]
        public ItemsChangeObservableCollection<VirtualHosts> DummyHostsCollection
        {
            get
            {
                if (_DummyHostsCollection == null)
                    _DummyHostsCollection = new ItemsChangeObservableCollection<VirtualHosts>();
                return _DummyHostsCollection;
            }
            set
            {
                if (_DummyHostsCollection == value)
                    return;
                _DummyHostsCollection = value;
                OnPropertyChanged("DummyHostsCollection");
            }
        }

        /// <summary>
        /// RecentHostsCollection_CollectionChanged republishes changes of this collection as
        /// RecentHostsCollectionChangedAggregator events.
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public ObservableCollectionEx<RecentVirtualHost> RecentHostsCollection
        {
            get
            {
                if (_RecentHostsCollection == null)
                {
                    _RecentHostsCollection = new ObservableCollectionEx<RecentVirtualHost>();
                }
                return _RecentHostsCollection;
            }
            set
            {
                if (_RecentHostsCollection == value)
                    return;
                _RecentHostsCollection = value;
                OnPropertyChanged("RecentHostsCollection");
            }
        }

        /// <summary>
        /// Not lazily created, so it stays null until a list is assigned, unlike BrowsersAllList
        /// below.
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public ObservableCollection<Browser> BrowsersAll
        {
            get { return _BrowsersAll; }
            set
            {
                _BrowsersAll = value;
                OnPropertyChanged("BrowsersAll");
            }
        }

        [NotMapped]
        [JsonIgnore]
        public List<Browser> BrowsersAllList
        {
            get
            {
                if (_BrowsersAllList == null)
                    _BrowsersAllList = new List<Browser>();
                return _BrowsersAllList;
            }
            set
            {
                _BrowsersAllList = value;
                OnPropertyChanged("BrowsersAllList");
            }
        }

        /// <summary>
        /// Selecting a non-null browser publishes OpenHostInBrowserAggregator on every assignment,
        /// even when the same browser is chosen again; assigning null stores it without notifying
        /// bindings.
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public Browser SelectedBrowserForHost
        {
            get { return _selectedBrowserForHost; }
            set
            {
                _selectedBrowserForHost = value;
                if (_selectedBrowserForHost != null)
                {
                    eventAggregator.GetEvent<OpenHostInBrowserAggregator>().Publish(_selectedBrowserForHost);
                    OnPropertyChanged("SelectedBrowserForHost");
                }
            }
        }

        /// <summary>
        /// Stores and notifies on every set; it is not checked against BrowsersAll or
        /// BrowsersAllList here.
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public int BrowserSelectedIndex
        {
            get { return _browserSelectedIndex; }
            set
            {
                _browserSelectedIndex = value;
                OnPropertyChanged("BrowserSelectedIndex");
            }
        }

        [NotMapped]
        [JsonIgnore]
        public ObservableCollection<SinglePackage> InstalledPackagesList
        {
            get
            {
                if (_installedPackagesList == null)
                    _installedPackagesList = new ObservableCollection<SinglePackage>();
                return _installedPackagesList;
            }
            set
            {
                _installedPackagesList = value;
                OnPropertyChanged("InstalledPackagesList");
            }
        }

        /// <summary>
        /// Marked NotMapped but not JsonIgnore, so Json.NET includes this list when the model is
        /// serialised, unlike the other collections in this file.
        /// </summary>
        [NotMapped]
        public ObservableCollection<ApacheModule> ApacheModulesList
        {
            get
            {
                if (_apacheModules == null)
                {
                    _apacheModules = new ObservableCollection<ApacheModule>();
                }
                return _apacheModules;
            }
            set
            {
                _apacheModules = value;
                OnPropertyChanged("ApacheModulesList");
            }
        }

        [NotMapped]
        [JsonIgnore]
        public ObservableCollection<PHPCacheVersions> PhpCacheVersions
        {
            get
            {
                if (_phpCacheVersions == null)
                {
                    _phpCacheVersions = new ObservableCollection<PHPCacheVersions>();
                }
                return _phpCacheVersions;
            }
            set { _phpCacheVersions = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ObservableCollection<PHPVersion> PhpVersions
        {
            get
            {
                if (_phpVersions == null)
                {
                    _phpVersions = new ObservableCollection<PHPVersion>();
                }
                return _phpVersions;
            }
            set { _phpVersions = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ObservableCollection<PHPVersionRepository> PHPRepository
        {
            get
            {
                if (_PHPRepository == null)
                {
                    _PHPRepository = new ObservableCollection<PHPVersionRepository>();
                }
                return _PHPRepository;
            }
            set { _PHPRepository = value; }
        }

        /// <summary>
        /// Raises PropertyChanged on each set, so bindings can react once the PHP repository
        /// finishes loading.
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public bool PHPRepositoryLoaded
        {
            get { return _PHPRepositoryLoaded; }
            set
            {
                _PHPRepositoryLoaded = value;
                OnPropertyChanged("PHPRepositoryLoaded");
            }
        }

        /// <summary>
        /// Read by AddNewVirtualHost to choose between direct insertion and publishing
        /// AddNewHostAggregator; it is reset to false there after a direct insert.
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public bool AltIsPressed
        {
            get { return _altIsPressed; }
            set
            {
                _altIsPressed = value;
                Debug.WriteLine(_altIsPressed.ToString());
                OnPropertyChanged("AltIsPressed");
            }
        }
    }
}
