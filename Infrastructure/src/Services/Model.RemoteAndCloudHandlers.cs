/*
 * Part of the Model data context that connects the WPF view to the rest of the application. The
 * constructor subscribes to the change events of the bound collections, so that edits raise
 * PropertyChanged for the matching property name. It then creates the Prism DelegateCommands that
 * buttons and menus bind to, and subscribes to aggregator events that write their payloads into
 * view properties. Most command handlers in this part do no work themselves: each one publishes a
 * matching event through eventAggregator with the host, database or URL it received, and a
 * subscriber does the work. CheckedTableHandler is the exception, because it edits
 * TablesCollection directly, which in turn marks the context as changed.
 */
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Security.Cryptography;
using System.Timers;
using System.Xml.Serialization;
using MAMPCore;
using MAMPCore.Helpers;
using MAMPCore.Interfaces;
using MAMPCore.Model;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Threading;
using Newtonsoft.Json;
using EntityState = System.Data.Entity.EntityState;
using System.ComponentModel.DataAnnotations;
using Prism.Commands;
using System.Windows.Controls.Primitives;
using Microsoft.Win32;
using MahApps.Metro.Controls;
using Infrastructure.Services;
using System.Collections.Specialized;
using Infrastructure.Aggregators;
using AutoMapper;

using Infrastructure.Model;
using System.Windows.Media.Animation;

namespace Infrastructure.Services
{
    public partial class Model : DbContext, INotifyPropertyChanged, IDataErrorInfo, IEquatable<IModel>, IModel, INotifyDataErrorInfo
    {
        /// <summary>
        /// Public and mutable, so any caller can add, replace or clear message lists under a key
        /// without going through the model.
        /// </summary>
        public Dictionary<string,List<string>> errors = new Dictionary<string, List<string>>();
        public Dictionary<object,List<string>> errorObjects=new Dictionary<object, List<string>>();
        public Model()
        {

            // HostsCollection raises ListChanged rather than CollectionChanged, so it is a
            // binding-list style collection and needs its own handler signature.
            HostsCollection.ListChanged += Hosts_CollectionChanged;

            // Any add, remove or replace in TablesCollection goes through
            // TablesCollection_CollectionChanged, which also flags the context as changed.
            TablesCollection.CollectionChanged += TablesCollection_CollectionChanged;

            AssetsCollection.CollectionChanged += AssetsCollection_CollectionChanged;


            // The null guard must come before the subscription below, because += on a null
            // collection throws NullReferenceException.
            if (PHPVersionList == null)
                PHPVersionList = new ObservableCollection<PHPVersionBundle>();

            // The handler is anonymous, so it cannot be removed later with -=. Every change,
            // whatever its kind, re-raises PropertyChanged for the whole property, so bindings
            // read the list again.
            PHPVersionList.CollectionChanged += (c, d) =>
            {
                OnPropertyChanged("PHPVersionList");
            };

            // The change notification is attached without creating the collection first, so
            // PHPRepository must already be non-null when the constructor runs.
            PHPRepository.CollectionChanged += (c, d) =>
            {
                OnPropertyChanged("PHPRepository");
            };

            // Same create-if-null step as for PHPVersionList, but with
            // ItemsChangeObservableCollection as the concrete type.
            if (PHPVersionListHosts == null)
                PHPVersionListHosts = new ItemsChangeObservableCollection<PHPVersionBundle>();

            PHPVersionListHosts.CollectionChanged += (c, d) =>
            {
                OnPropertyChanged("PHPVersionListHosts");
            };

            if (BrowsersAll == null)
                BrowsersAll = new ObservableCollection<Browser>();

            BrowsersAll.CollectionChanged += (c, d) =>
            {
                OnPropertyChanged("BrowsersAll");
            };



            // Like PHPRepository, the two Memcache lists are subscribed without a null check and
            // must already exist at this point.
            MemcacheMemoryTypesList.CollectionChanged += (c, d) =>
            {
                OnPropertyChanged("MemcacheMemoryTypesList");
            };

            MemcacheLogTypesList.CollectionChanged += (c, d) =>
            {
                OnPropertyChanged("MemcacheLogTypesList");
            };

           
            // Editor items and active servers also use ListChanged, like HostsCollection.
            EditorItems.ListChanged += EditorItems_ListChanged;

            ActiveServers.ListChanged += ActiveServers_ListChanged;

            RecentHostsCollection.CollectionChanged += RecentHostsCollection_CollectionChanged;

            //Initialie all delegate command handler
            AddNewHostCommand = new DelegateCommand(AddNewVirtualHost);
            // Written with the full namespace, but it is the same Prism DelegateCommand<T> type
            // used on the other lines.
            RemoveHostCommand = new Prism.Commands.DelegateCommand<VirtualHosts>(RemoveVirtualHost);
            InsertVirtualHostCommand = new DelegateCommand<VirtualHosts>(InsertVirtualHost);

            OpenApacheLogCommand = new DelegateCommand(OpenApacheLogCommandHandler);
            OpenMySQLLogCommand = new DelegateCommand(OpenMySQLLogCommandHandler);
            OpenNginxLogCommand = new DelegateCommand(OpenNginxLogCommandHandler);
            OpenDynamicDNSLogCommand = new DelegateCommand(OpenDynamicDNSLogCommandHandler);
            OpenMemcachedLogCommand = new DelegateCommand(OpenMemcachedLogCommandHandler);
            OpenEmailLogCommand = new DelegateCommand(OpenEmailLogCommandHandler);
            OpenPHPLogCommand = new DelegateCommand(OpenPHPLogCommandHandler);
            OpenCloudLogCommand = new DelegateCommand(OpenCloudLogCommandHandler);

            // Many commands from here on share SelectViewInUI. The SelectViewType? command
            // parameter supplied by the view decides what happens, and because the type is
            // nullable, a null parameter reaches the handler instead of failing the cast.
            SelectStartOrStopServersCommand = new DelegateCommand<SelectViewType?>(SelectViewInUI);
            SelectOpenWebStartCommand = new DelegateCommand<SelectViewType?>(SelectViewInUI);
            SelectEditorCommand = new DelegateCommand<SelectViewType?>(SelectViewInUI);

            SelectApacheCommand = new DelegateCommand<SelectViewType?>(SelectViewInUI);
            SelectMySQLCommand = new DelegateCommand<SelectViewType?>(SelectViewInUI);
            SelectNginxCommand = new DelegateCommand<SelectViewType?>(SelectViewInUI);
            SelectDynamicDNSCommand = new DelegateCommand<SelectViewType?>(SelectViewInUI);
            SelectMemcachedCommand = new DelegateCommand<SelectViewType?>(SelectViewInUI);
            SelectEmailCommand = new DelegateCommand<SelectViewType?>(SelectViewInUI);



            SelectHostsCommand = new DelegateCommand<SelectViewType?>(SelectViewInUI);
            SelectPortsCommand = new DelegateCommand<SelectViewType?>(SelectViewInUI);

            SelectEditorSettingsCommand = new DelegateCommand<SelectViewType?>(SelectViewInUI);
            SelectPHPCommand = new DelegateCommand<SelectViewType?>(SelectViewInUI);
            SelectPerlCommand = new DelegateCommand<SelectViewType?>(SelectViewInUI);
            SelectPythonCommand = new DelegateCommand<SelectViewType?>(SelectViewInUI);
            SelectRubyCommand = new DelegateCommand<SelectViewType?>(SelectViewInUI);
            SelectCloudCommand = new DelegateCommand<SelectViewType?>(SelectViewInUI);
            

            // Opening a host in the browser also goes through SelectViewInUI rather than through a
            // dedicated handler.
            OpenHostInWebBrowserCommand = new DelegateCommand<SelectViewType?>(SelectViewInUI);
            AddExtraToVirtualHostCommand = new DelegateCommand<VirtualHosts>(AddNewExtraToVirtualHost);

            OpenUrlInBrowserCommand = new DelegateCommand<string>(OpenUrlInBrowser);
            OpenEmailUrlOnSystemCommand = new DelegateCommand<string>(EmailUrlOnSystem);

            ChooseHostDocumentRootCommand = new DelegateCommand<VirtualHosts>(ChooseDocumentRootPopUp);
            ShowDocumentRootInShellCommand = new DelegateCommand<VirtualHosts>(ShowDocumentRootInShell);

            // The SSL certificate, key and create-certificate actions are view selections too,
            // told apart only by their parameter.
            ChooseSSLCertificateCommand = new DelegateCommand<SelectViewType?>(SelectViewInUI);
            ChooseSSLKeyCommand = new DelegateCommand< SelectViewType?>(SelectViewInUI);
            OpenSSLCreateCertificateWindowCommand = new DelegateCommand< SelectViewType?>(SelectViewInUI);

            SetMAMPPortsCommand = new DelegateCommand<SelectViewType?>(SelectViewInUI);

            SetStandardPortsCommand = new DelegateCommand<SelectViewType?>(SelectViewInUI);

            OpenDBDirectoryShellCommand = new DelegateCommand<SelectViewType?>(SelectViewInUI);

            ChangeMySQLPasswordCommand = new DelegateCommand<SelectViewType?>(SelectViewInUI);

            OpenPHPMyAdminCommand = new DelegateCommand<SelectViewType?>(SelectViewInUI);

            OpenXDClientCommand = new DelegateCommand<SelectViewType?>(SelectViewInUI);


            EditPHPIniTemplateCommand = new DelegateCommand<SelectViewType?>(SelectViewInUI);

            AddPHPVersionsCommand = new DelegateCommand<SelectViewType?>(SelectViewInUI);


            SetOptionsAllHostCommand = new DelegateCommand<SelectViewType?>(SelectViewInUI);

            // Package commands take the PackageInstalled item bound to the clicked row.
            RemoveInstalledPackageCommand = new DelegateCommand<PackageInstalled>(RemoveExtraFromHost);
            OpenExtraInBrowserCommand = new DelegateCommand<PackageInstalled>(OpenExtraInBrowser);

            OpenExtraAdminInBrowserCommand = new DelegateCommand<PackageInstalled>(OpenExtraAdminInBrowser);

            ExchangePortsCommand = new DelegateCommand<SelectViewType?>(SelectViewInUI);
            ResetLayoutsCommand = new DelegateCommand(ResetLayouts);

            EditorZoomInCommand = new DelegateCommand(EditorZoomIn);
            EditorZoomOutCommand = new DelegateCommand(EditorZoomOut);
            EditorResetZoomCommand = new DelegateCommand(EditorResetZoom);

            // Each toggle command takes a bool?, so a handler receives true, false or null from
            // the bound control and has to deal with all three.
            ApacheServerToggleCommand = new DelegateCommand<bool?>(ApacheToggleState);
            NginxServerToggleCommand = new DelegateCommand<bool?>(NginxToggleState);
            MySQLServerToggleCommand = new DelegateCommand<bool?>(MySQLToggleState);
            DynDNSServerToggleCommand = new DelegateCommand<bool?>(DynDNSToggleState);
            MemcachedServerToggleCommand = new DelegateCommand<bool?>(MemcachedToggleState);
            SMTPServerToggleCommand = new DelegateCommand<bool?>(SMTPToggleState);


            AddAliasCommand = new DelegateCommand<VirtualHosts>(AddAliasHandler);

            RemoveAliasCommand = new DelegateCommand<VirtualHostServerAlias>(RemoveAliasHandler);

            ChooseEditorRootCommand = new DelegateCommand<VirtualHosts>(EditorRootChoose);
            ShowEditorRootInShellCommand = new DelegateCommand<VirtualHosts>(ShowEditorRootInExplorer);

            OpenPHPInfoPageCommand=new DelegateCommand<VirtualHosts>(OpenPHPInfoPageForVirtualHost);

            AddAssetCommand=new DelegateCommand<object>(AddAsset);

            RemoveAssetCommand=new DelegateCommand<Assets>(RemoveAsset);


            // The four menu-selection commands each pass a DefaultApplicationHandler to a handler
            // for a different file kind: text, image, PDF or movie.
            SelectMenuTextAppCommand=new DelegateCommand<DefaultApplicationHandler>(DefaulApplicationHandlerMenuSelection);
            SelectMenuImageAppCommand=new DelegateCommand<DefaultApplicationHandler>(DefaulApplicationHandlerMenuImageSelection);

            SelectMenuPDFAppCommand=new DelegateCommand<DefaultApplicationHandler>(DefaulApplicationHandlerMenuPDFSelection);
            SelectMenuMovieAppCommand=new DelegateCommand<DefaultApplicationHandler>(DefaulApplicationHandlerMenuMovieSelection);

            // The open-with commands take a plain object parameter, so nothing here checks the
            // parameter's type.
            OpenWithDefaultTextAppCommand=new DelegateCommand<object>(OpenWithDefaultTextAppHandler);
            OpenWithDefaultImageAppCommand=new DelegateCommand<object>(OpenWithDefaultImageAppHandler);
            OpenWithDefaultPDFAppCommand=new DelegateCommand<object>(OpenWithDefaultPDFAppHandler);
            OpenWithDefaultMovieAppCommand=new DelegateCommand<object>(OpenWithDefaultMovieAppHandler);


            ChooseSSLChainCertificateCommand = new DelegateCommand<SelectViewType?>(SelectViewInUI);

            OpenMAMPViewerStoresPage=new DelegateCommand(OpenMampViewerStoresPages);

            OpenOverViewWindowCommand=new DelegateCommand<SelectViewType?>(SelectViewInUI);
            FindFreePortsCommand=new DelegateCommand<SelectViewType?>(SelectViewInUI);

            // Database commands receive the Databases row they were invoked on.
            DatabaseAddCommand=new DelegateCommand<Databases>(DatabaseAdd);
            DatabaseRemoveCommand=new DelegateCommand<Databases>(DatabaseRemove);

            CheckedDatabaseVirtualHostCommand=new DelegateCommand<Databases>(CheckedDatabaseHandler);

            // Cloud commands carry the VirtualHosts item and forward it through the aggregator, as
            // shown further below.
            CommandCloudSave=new DelegateCommand<VirtualHosts>(SaveHostOnCloud);
            CommandCloudLoad = new DelegateCommand<VirtualHosts>(LoadHostFromCloud);
            CommandCloudDelete=new DelegateCommand<VirtualHosts>(DeleteHostOnCloud);

            CommandCloudResolveName=new DelegateCommand<VirtualHosts>(ResolveNameOfHostOnCloud);
            CommandCloudSaveDesktop=new DelegateCommand<VirtualHosts>(SaveHostOnDesktopCloud);
            CommandCloudLoadDesktop=new DelegateCommand<VirtualHosts>(LoadHostFromDesktopCloud);

            CloudSetEncryption=new DelegateCommand(SetGlobalCloudEncryption);

            AddNewDatabaseCommand=new DelegateCommand<VirtualHosts>(AddnewDatabaseToHost);

            ChangedCloudActiveCommand=new DelegateCommand(ChangedCloudActive);

            CancelCloudOperationCommand=new DelegateCommand(CancelCloudOperation);

            ShowCloudChangeNameCommand=new DelegateCommand<VirtualHosts>(ShowResolveNameChangeForCloudHost);
            ChangedCloudEncryptionCommand=new DelegateCommand(ChangedEncryptionForCloud);

            CheckedTableOnVirtualHostCommand=new DelegateCommand<VirtualHostTables>(CheckedTableHandler);
            OpenRemotePublicURLCommand=new DelegateCommand<VirtualHosts>(OpenRemoteUrl);
            DetectRemoteDocumentRootCommand=new DelegateCommand<VirtualHosts>(DetectRemoteRoot);
            ValidateRemoteCredentialsCommand=new DelegateCommand<VirtualHosts>(ValidateRemoteCreds);

            PublishRemoteCommand=new DelegateCommand<VirtualHosts>(PublishRemote);
            ImportRemoteCommand=new DelegateCommand<VirtualHosts>(ImportRemote);
            RemoteCopyCommand=new DelegateCommand<VirtualHosts>(RemoteCopyServer);
            ChangeRemoteProtocolCommand=new DelegateCommand<VirtualHosts>(ChangeRemoteProtocol);
            CancelRemoteOperationCommand=new DelegateCommand(CancelRemoteOperation);
            // The remote commands publish aggregator events. ChangeRemoteProtocolCommand is the
            // only one that just sets a local flag.
            RemoveDatabaseCommand=new DelegateCommand<Databases>(RemoveDatabaseFromHost);

            ////Resgister delegate listen handlers
            if (eventAggregator != null)
            {
                // These subscriptions are made only when eventAggregator is already non-null at
                // construction time. Each one stores the published payload in a bound property, so
                // publishing from elsewhere updates the view.
                eventAggregator.GetEvent<OpenHostInEditorAgreggator>().Subscribe(x => HostProperty = x);

                eventAggregator.GetEvent<OpenHostInWebBrowserAgreggator>().Subscribe(x=>HostWebBroserProperty=x);

                // The document-root event writes the same HostWebBroserProperty as the web-browser
                // event above, so whichever of the two is published last sets the value.
                eventAggregator.GetEvent<ChooseDocumentRootAgreggator>().Subscribe(x => HostWebBroserProperty = x);

                // Text published for the viewer lands in TelnetResponseText.
                eventAggregator.GetEvent<ShowTextInViewerAgreggator>().Subscribe(x=>TelnetResponseText=x);
            }
        
            

           
        }

        /// <summary>
        /// Removal is left to the RemoveDatabaseAggregator subscriber. The Databases item is passed
        /// on unchanged.
        /// </summary>
        private void RemoveDatabaseFromHost(Databases obj)
        {
            eventAggregator.GetEvent<RemoveDatabaseAggregator>().Publish(obj);
        }

        /// <summary>
        /// Publishes a payload-less cancel event. Any running remote operation must listen for it
        /// in order to stop.
        /// </summary>
        private void CancelRemoteOperation()
        {
            eventAggregator.GetEvent<CancelRemoteOperationAggregator>().Publish();
        }

        /// <summary>
        /// Only sets remoteProtocolChanged. The host argument is not read, and the flag is not
        /// cleared here.
        /// </summary>
        private void ChangeRemoteProtocol(VirtualHosts obj)
        {
            remoteProtocolChanged = true;
        }

        /// <summary>
        /// The remote copy, import, publish, validate and detect handlers below all forward the
        /// host unchanged to their own aggregator events.
        /// </summary>
        private void RemoteCopyServer(VirtualHosts obj)
        {
            eventAggregator.GetEvent<RemoteCopyServerAggregator>().Publish(obj);
        }

        private void ImportRemote(VirtualHosts obj)
        {
            eventAggregator.GetEvent<ImportRemoteHostAggregator>().Publish(obj);
        }

        private void PublishRemote(VirtualHosts obj)
        {
            eventAggregator.GetEvent<PublishRemoteHostAggregator>().Publish(obj);
        }

        private void ValidateRemoteCreds(VirtualHosts obj)
        {
            eventAggregator.GetEvent<ValidateRemoteCredentialsAggregator>().Publish(obj);
        }

        private void DetectRemoteRoot(VirtualHosts obj)
        {
            eventAggregator.GetEvent<DetectRemoteHostAggregator>().Publish(obj);
        }

        /// <summary>
        /// Reads obj.publicUrl before publishing, so a null host throws NullReferenceException and
        /// no event is sent.
        /// </summary>
        private void OpenRemoteUrl(VirtualHosts obj)
        {
            eventAggregator.GetEvent<OpenUrlDefaultBrowserAggregator>().Publish(obj.publicUrl);
        }

        /// <summary>
        /// Runs for every change, including the Add in CheckedTableHandler, so adding a table also
        /// sets DataContextChangedState to true.
        /// </summary>
        private void TablesCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("TablesCollection");
            DataContextChangedState = true;
           
        }
        /// <summary>
        /// Records the checked state of a table for the selected host. A table counts as the same
        /// entry when its database GUID, its host GUID (taken from SelectedVirtualHost) and its
        /// name all match. SelectedVirtualHost must be set, or reading its GUID throws. Example:
        /// the first check of table "users" in database D on host H finds no row and adds one; a
        /// later check finds that row and sets its IsChecked to SetTableIsCheckedLastState.
        /// </summary>
        private void CheckedTableHandler(VirtualHostTables obj)
        {
            // The query is deferred. It is evaluated once for the count and again in the else
            // branch, each time against the current contents of TablesCollection.
            var result = from x in TablesCollection
                         where x.databaseGUID == obj.guidDatabase && x.hostGUID == SelectedVirtualHost.GUID && x.name == obj.TableName
                         select x;

            if (result.ToList().Count == 0)
            {
                // The new Tables entry sets only host, database and name. IsChecked keeps whatever
                // default the Tables type gives it, not SetTableIsCheckedLastState.
                var t = new Tables();
                t.hostGUID = SelectedVirtualHost.GUID;
                t.databaseGUID = obj.guidDatabase;
                t.name = obj.TableName;
                TablesCollection.Add(t);

            }
            else
            {
                // Select is used only for its side effect, and the trailing ToList is what forces
                // it to run: without it the lambda would never run and no IsChecked would change.
                // If there are duplicate matches, all of them are updated.
                result.Select(c =>
                {
                    c.IsChecked = SetTableIsCheckedLastState;
                    return c;
                }).ToList();
            }
            

        }


        /// <summary>
        /// The cloud handlers from here on only publish. The encryption-changed, cancel,
        /// active-changed and set-encryption events carry no payload, and the name-change event
        /// carries the host.
        /// </summary>
        private void ChangedEncryptionForCloud()
        {
            eventAggregator.GetEvent<CloudEncryptionCloudChangedAggregator>().Publish();
        }

        private void ShowResolveNameChangeForCloudHost(VirtualHosts obj)
        {
            eventAggregator.GetEvent<ShowCloudChangeNameAggregator>().Publish(obj);
        }

        private void CancelCloudOperation()
        {
            eventAggregator.GetEvent<CloudCancelOperationAggregator>().Publish();
        }

        private void ChangedCloudActive()
        {
           eventAggregator.GetEvent<CloudActiveChangedAggregator>().Publish();
        }

        /// <summary>
        /// Creating the database is left to the AddNewDatabaseAggregator subscriber, which receives
        /// the host the command was invoked for.
        /// </summary>
        private void AddnewDatabaseToHost(VirtualHosts obj)
        {
            eventAggregator.GetEvent<AddNewDatabaseAggregator>().Publish(obj);
        }

        private void SetGlobalCloudEncryption()
        {
             eventAggregator.GetEvent<CloudEncryptionSetAggregator>().Publish();
        }

        /// <summary>
        /// Save, load and delete each publish the host on a separate event. The desktop save and
        /// load variants below use events of their own, so subscribers can treat them differently
        /// from the plain cloud ones.
        /// </summary>
        private void SaveHostOnCloud(VirtualHosts obj)
        {
            eventAggregator.GetEvent<CloudSaveAgreggator>().Publish(obj);
        }
        private void LoadHostFromCloud(VirtualHosts obj)
        {
            eventAggregator.GetEvent<CloudLoadAgreggator>().Publish(obj);
        }
        private void DeleteHostOnCloud(VirtualHosts obj)
        {
            eventAggregator.GetEvent<CloudDeleteAgreggator>().Publish(obj);
        }
        private void SaveHostOnDesktopCloud(VirtualHosts obj)
        {
            eventAggregator.GetEvent<CloudSaveDesktopAgreggator>().Publish(obj);
        }
        private void LoadHostFromDesktopCloud(VirtualHosts obj)
        {
            eventAggregator.GetEvent<CloudLoadDesktopAgreggator>().Publish(obj);
        }

    }
}
