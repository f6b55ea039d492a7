/*
 * Gathers the application's shared state into one contract: configuration values, WPF collections
 * and controls, command objects, a Prism event aggregator and Entity Framework table sets. Almost
 * every member is a get/set property, so any component holding an implementation can both read and
 * replace any value. The exceptions are the two events, the read-only Error property and the
 * single method, CheckDuplicateVirtualHosts. The contract carries no logic and imposes no call
 * order, so change notification, validation and persistence depend wholly on the implementing
 * class. Because WPF types such as DataGrid, Visibility, BitmapImage and ICommand sit beside plain
 * data, implementers and callers are tied to WPF, and the UI objects are tied to the thread that
 * created them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Infrastructure.Model;
using MAMPCore.Helpers;
using MAMPCore.Model;
using MAMPCore.Utility;
using Prism.Events;

namespace Infrastructure.Services
{
    public interface IModel
    {
        /// <summary>
        /// Prism's IEventAggregator hands out one shared event instance per event type through
        /// GetEvent, so components publish and subscribe without referencing each other; replacing
        /// this instance after subscriptions exist leaves earlier subscribers attached to the old
        /// aggregator.
        /// </summary>
        IEventAggregator eventAggregator { get; set; }
        /// <summary>
        /// Declared as events, so outside code can only attach or detach handlers with += and -=,
        /// and only the implementing class can raise them.
        /// </summary>
        event NetworkHelper.HandleRequest HostCollectionChanged;
        event NetworkHelper.HandleRequest PhpVersionChanged;
        /// <summary>
        /// These VirtualHosts slots are independent references: assigning one does not change the
        /// others, but edits made through an instance shared by several slots show through all of
        /// them.
        /// </summary>
        VirtualHosts HostProperty { get; set; }
        VirtualHosts HostWebBroserProperty { get; set; }
        VirtualHosts ChooseHostDocumentRootProperty { get; set; }
        long id { get; set; }
        Model.UIDelegateText XioPathHandler { get; set; }
        
        
        bool IsThisCompareData { get; set; }
        
        
        bool AltIsPressed { get; set; }
        /// <summary>
        /// A live WPF DataGrid is exposed here, so its members must be read and written on the
        /// thread that created it, normally the UI dispatcher thread; calls from a worker thread
        /// throw.
        /// </summary>
        DataGrid dgHostsDataGrid { get; set; }
        /// <summary>
        /// Visibility is the WPF enum, where Collapsed removes the element from layout and Hidden
        /// keeps its space.
        /// </summary>
        Visibility VisibilityInfoMessageForMampExtras { get; set; }
        

        MAMPInstallerData installerData { get; set; }

        
        /// <summary>
        /// ObservableCollection raises CollectionChanged on add, remove, move, replace and clear,
        /// which keeps bound item controls in step; assigning a new collection through the setter
        /// leaves any handlers attached to the old instance.
        /// </summary>
        ObservableCollection<PHPVersion> phpVersionsList { get; set; }
        
        /// <summary>
        /// dnsModel and DNSProvidersList are two separate members of the same type, so filling one
        /// does not fill the other.
        /// </summary>
        ObservableCollection<DNSProviders> dnsModel { get; set; }
        
        ObservableCollection<DNSProviders> DNSProvidersList { get; set; }

        
        SortableBindingList<VirtualHosts> HostsCollection { get; set; }
        
        ObservableCollectionEx<VirtualHosts> OverViewHostsCollection { get; set; }

        ItemsChangeObservableCollection<VirtualHosts> DummyHostsCollection { get; set; }
        
        ObservableCollection<Browser> BrowsersAll { get; set; }

        /// <summary>
        /// A plain List raises no change notifications, so, unlike BrowsersAll, items added or
        /// removed here are not seen by bound controls until the reference itself is read again.
        /// </summary>
        List<Browser> BrowsersAllList { get; set; }
        Browser SelectedBrowserForHost { get; set; }


        int BrowserSelectedIndex { get; set; }

        
        ObservableCollection<SinglePackage> InstalledPackagesList { get; set; }
        
        ObservableCollection<ApacheModule> ApacheModulesList { get; set; }



        ObservableCollection<PHPCacheVersions> PhpCacheVersions { get; set; }
        /// <summary>
        /// PhpVersions, phpVersionsList and phpVersionsFromRepository are three separate
        /// ObservableCollection&lt;PHPVersion&gt; members despite their similar names; code that
        /// updates one must update the others itself if they are meant to match.
        /// </summary>
        ObservableCollection<PHPVersion> PhpVersions { get; set; }

        ObservableCollection<PHPVersionRepository> PHPRepository { get; set; }
        bool PHPRepositoryLoaded { get; set; }

        ObservableCollection<String> SmtpSSLTypes { get; set; }

        ObservableCollection<PHPVersionBundle> PHPVersionList { get; set; }
        ItemsChangeObservableCollection<PHPVersionBundle> PHPVersionListHosts { get; set; }


        
        VirtualHosts hostToBeInstalled { get; set; }
        EnumExtrasAction actionInstaller { get; set; }
        
        PackageInstalled singleSelectionPackage { get; set; }



        /// <summary>
        /// Unlike the two events above, this is a settable delegate property: assigning it replaces
        /// every existing handler rather than adding one, any holder of the interface can invoke
        /// it, and it may be null if never set.
        /// </summary>
        NetworkHelper.HandleRequest HandleContextChanged { get; set; }

        
        /// <summary>
        /// Also a settable delegate property, so the last assignment wins and callers should check
        /// for null before invoking it.
        /// </summary>
        ServiceHelper.HandleRequestAfterRemovingHost requestCallbackToRemoveHost { get; set; }
        
        bool DataContextChangedState { get; set; }
        
        bool SavingIsEnabled { get; set; }
        

        
        string Name { get; set; }
        
        /// <summary>
        /// Ports are plain int values, and the contract does not limit them to the valid TCP range
        /// of 1 to 65535, so any range check belongs to the implementer or the caller.
        /// </summary>
        int apacheport { get; set; }
        
        int mysqlport { get; set; }
        int NginxPort { get; set; }
        int NginxSSLport { get; set; }

        
        int memcachePort { get; set; }
        
        long memcacheMemoryType { get; set; }
        
        long memcacheLogType { get; set; }
        
        string logmemcache { get; set; }
        
        string mysqlpassword { get; set; }


        
        int sslport { get; set; }
        int smtpRelayPort { get; set; }
        

        
        
        
        string DocumentRoot { get; set; }
        
        bool SystemStartApacheMySQL { get; set; }
        
        bool StartWhenMAMPStart { get; set; }
        
        bool StopWhenMAMPStop { get; set; }
        
        bool OpenStartPageOnMAMPStart { get; set; }
        
        bool ClearLogsOnStartup { get; set; }
        
        bool TrayStartOnSystemStart { get; set; }
        
        string logfilesdir { get; set; }
        
        string StartPageForMAMP { get; set; }
        
        string DynDNSUserName { get; set; }
        
        string DynDnsPassword { get; set; }
        
        string EasyDynDnsUsername { get; set; }
        
        string EasyDynDnsPassword { get; set; }
        
        string NoIpUsername { get; set; }
        
        string NoIpPassword { get; set; }
        
        string DnsOMaticUsername { get; set; }
        
        string DnsOMaticPassword { get; set; }
        
        string serveradmin { get; set; }
        
        string servername { get; set; }
        
        /// <summary>
        /// The selected index and its display text are separate properties, see
        /// PhpCacheSelectedText and PhpVersionSelectedText below, and nothing in the contract keeps
        /// each pair in step.
        /// </summary>
        int PhpCacheSelected { get; set; }
        
        int PhpVersionSelected { get; set; }
        
        bool PhpErrorLog_startuperrors { get; set; }
        
        bool PHPAllErrorsAndWarnings { get; set; }
        
        bool PHPDispalyErrors { get; set; }
        
        bool PHPDispalyWarnings { get; set; }
        
        bool PHPDispalyNoticies { get; set; }
        
        bool PHPDispalyOther { get; set; }
        
        string PHPEnterOther { get; set; }
        
        bool PHPDisplayTo { get; set; }
        
        bool PHPLogTo { get; set; }
        
        string logfilesPHP { get; set; }
        
        bool IsFCGIModeEnabled { get; set; }
        
        bool EnableFCGIMode { get; set; }
        
        bool localmysqlonly { get; set; }
        
        string mysqlerrorloglocation { get; set; }
        
        string dnsservicelogfile { get; set; }
        
        int DnsStartType { get; set; }
        
        int DnsUpdateInterval { get; set; }
        
        string smtpdomain { get; set; }
        /// <summary>
        /// Unlike the int ports above, the SMTP port is typed string, so numeric use needs parsing
        /// and a failed parse has to be handled.
        /// </summary>
        string smtpport { get; set; }
        bool authenticationsmtp { get; set; }
        string usernamesmtp { get; set; }
        
        string passwordsmtp { get; set; }
        
        bool sslsmtp { get; set; }
        
        string smtplogfile { get; set; }
        
        bool AskToUpdate { get; set; }
        
        bool IsXDebugEnabled { get; set; }
        
        bool InvalidDocumentRoot { get; set; }
        
        bool InvalidIPAddress { get; set; }
        
        bool IgnoreMAMPServers { get; set; }
        
        
        string PhpCacheSelectedText { get; set; }
        
        string PhpVersionSelectedText { get; set; }
        
        bool WarningTemplateEdit { get; set; }
        
        bool IsSMTPEnabled { get; set; }
        
        bool ActivateApache { get; set; }
        
        bool ActivateNginx { get; set; }
        
        bool ActivateMySQL { get; set; }
        
        bool ActivateDynDNS { get; set; }
        
        bool ActivateMemcached { get; set; }
        
        bool ActivateCloud { get; set; }
        string MAMP_EXTRA_SITE_NAME { get; set; }
        
        string MAMP_EXTRA_ADMIN_EMAIL{ get; set; }
        
        string MAMP_EXTRA_DB_HOST { get; set; }
        
        string MAMP_EXTRA_DB_USERNAME { get; set; }
        
        string MAMP_EXTRA_DB_PASSWORD { get; set; }
        
        string MAMP_EXTRA_DB_CHARSET{ get; set; }
        string MAMP_EXTRA_SITE_START_PAGE { get; set; }
        
        string MAMP_EXTRA_SITE_PATH { get; set; }
        string MAMP_EXTRA_SITE_ADMIN_PAGE { get; set; }
        
        string MAMP_EXTRA_DB_NAME { get; set; }

        
        string MAMP_EXTRA_ACCOUNT_USERNAME { get; set; }
        
        string MAMP_EXTRA_ACCOUNT_PASSWORD { get; set; }
        
        string MAMP_EXTRA_SITE_ADDRESS { get; set; }






        
        string MAMP_EXTRA_DB_PREFIX { get; set; }

        
        /// <summary>
        /// The extras database port is a string as well, unlike the int server ports, so it can
        /// hold text that does not parse as a number.
        /// </summary>
        string MAMP_EXTRA_DB_PORT { get; set; }

        
        


        int ServiceRunId { get; set; }
        bool IsSysPathEnabled { get; set; }
        int ServiceProcessType { get; set; }
        bool IsWebServerOnline { get; set; }
        bool IsMySQLServerOnline { get; set; }
        SortableBindingList<string> ServiceAccounts { get; set; }
        SortableBindingList<SettingsSectionMAMPPRO> MAMPPROSettingsSection { get; set; }
        SortableBindingList<Server> ActiveServers { get; set; }
        SortableBindingList<string> PublicIPAddresses { get; set; }
        SortableBindingList<Languages> MAMPPROLangauges { get; set; }

        bool GeneralWorkingState { get; set; }
        
        int MySQLDBVersion { get; set; }
        
        /// <summary>
        /// MySQLDBVersion and MySQLDBVersionString hold the version in two forms, and the contract
        /// does not derive one from the other.
        /// </summary>
        string MySQLDBVersionString { get; set; }
        string TransferMessages { get; set; }
        int MySQLOldDBVersion { get; set; }
        string PathToMySQLDatabase { get; set; }
        SortableBindingList<MySQLAppSource> MySQLVersionsSource { get; set; }
        
        SortableBindingList<MySQLAppSource> MySQLVersionsDestination { get; set; }
        SortableBindingList<MySQLVersionForAppSource> MySQLMainDBVersionSource { get; set; }

        SortableBindingList<EditorMetaData> EditorItems { get; set; }




        int SelectedTabIndex { get; set; }



        int EditorPanelSelectedIndex { get; set; }

        
        bool EditorSaveAuto { get; set; }
        bool EditorShowInv { get; set; }
        bool EditorLineNum { get; set; }
        bool EditorMatchBrac { get; set; }
        bool EditorCodeFold { get; set; }
        bool EditorPageGuide { get; set; }
        int EditorPageGuideColumn { get; set; }
        int EditorTabWidth { get; set; }
        int EditorIndentWidth { get; set; }
        bool EditorIdentSpaces { get; set; }
        bool EditorTabStops { get; set; }
        bool EditorIndentNewLinesSame { get; set; }
        bool EditorWrapLine { get; set; }
        bool EditorHighlightCurrentLine { get; set; }
        bool EditorEnableRectangularSelection { get; set; }
        bool EditorEnableTextDragDrop { get; set; }
        bool EditorOpenIndex { get; set; }
        string EditorOpenIndexFileNames { get; set; }

        bool CreateIndexFileRoot { get; set; }
        string NginxLogFile { get; set; }

        bool PythonPathEnabled { get; set; }
        bool PerlPathEnabled { get; set; }
        bool RubyPathEnabled { get; set; }
        ObservableCollection<PHPMenuItemViewModel> TopMenuItems { get; set; }
        int BrowserWidth { get; set; }
        int BrowserHeight { get; set; }
        bool BrowserScreenShotImagesStartedRendering { get; set; }






        ObservableCollection<PHPVersion> phpVersionsFromRepository { get; set; }
        VirtualHosts SelectedVirtualHost { get; set; }
        VirtualHosts NewVirtualHost { get; set; }
        bool NginxRelayProxy { get; set; }


        /// <summary>
        /// Error is the only member with a getter but no setter, so its value comes entirely from
        /// the implementer and callers cannot assign it.
        /// </summary>
        string Error { get; }
        /// <summary>
        /// CheckDuplicateVirtualHosts is the only method in the contract; it returns a collection
        /// of strings, and its contents and whether it may be empty or null are left to the
        /// implementer.
        /// </summary>
        ICollection<string> CheckDuplicateVirtualHosts();

        string DefTextApp { get; set; }
        string DefTextAppPath { get; set; }
        /// <summary>
        /// BitmapImage is a WPF DependencyObject owned by the thread that created it; it can be
        /// used from another thread only after Freeze has been called on it.
        /// </summary>
        BitmapImage DefTextAppIcon { get; set; }
        


        string DefImageApp { get; set; }
        string DefImageAppPath { get; set; }
        BitmapImage DefImageAppIcon { get; set; }
       

        string DefPDFApp { get; set; }
        string DefPDFAppPath { get; set; }
        BitmapImage DefPDFAppIcon { get; set; }
       
        string DefMovieApp { get; set; }
        string DefMovieAppPath { get; set; }
        BitmapImage DefMovieAppIcon { get; set; }


        /// <summary>
        /// The four DerivedName properties line up with the Text, Image, PDF and Movie groups of
        /// application name, path and icon properties above, and each is a separate value that the
        /// contract does not compute.
        /// </summary>
        string DefTextAppDerivedName { get; set; }
        string DefImageAppDerivedName { get; set; }
        string DefPDFAppDerivedName { get; set; }
        string DefMovieAppDerivedName { get; set; }



        bool IsBonjourInstalled { get; set; }

        /// <summary>
        /// Accent colours and themes are plain Lists, so changing their items raises no
        /// notification to bound menus.
        /// </summary>
        List<AccentColorMenuData> AccentColors { get; set; }
        List<AppThemeMenuData> AppThemes { get; set; }

        int NotifyErrors { get; set; }
        bool ImagickEnabled { get; set; }
        bool TidyEnabled { get; set; }
        bool OAuthEnabled { get; set; }
        ObservableCollectionEx<Assets> AssetsCollection { get; set; }
        AssetDragDrop AssetMetaData { get; set; }
        /// <summary>
        /// The four OpenWith collections follow the same Text, Image, PDF and Movie grouping as the
        /// default-application properties above.
        /// </summary>
        ObservableCollection<DefaultApplicationHandler> OpenWithMenuItemsText { get; set; }
        ObservableCollection<DefaultApplicationHandler> OpenWithMenuItemsImage { get; set; }
        ObservableCollection<DefaultApplicationHandler> OpenWithMenuItemsPDF { get; set; }
        ObservableCollection<DefaultApplicationHandler> OpenWithMenuItemsMovie { get; set; }





        ObservableCollectionEx<RecentVirtualHost> RecentHostsCollection { get; set; }
        RecentVirtualHost SelectedRecentHost { get; set; }

        bool ShowBuy { get; set; }
        bool ExtraDoesHaveEmail { get; set; }

        string CurrentFolderOfVirtualHost { get; set; }

        bool DisableWarningGroupStart { get; set; }

        string DropBoxToken { get; set; }
        string CloudLogFile { get; set; }


        bool LastCheckBoxState { get; set; }
        bool SetTableIsCheckedLastState { get; set; }





        ObservableCollectionEx<Databases> DatabasesCollection { get; set; }
        ObservableCollectionEx<DatabasesMapper> DatabasesMapperCollection { get; set; }
        bool IsCloudEncrypted { get; set; }
        string CloudEncryptionKey { get; set; }
        bool IsCloudKeyOnDesktop { get; set; }
        bool IsCloudPreventSleep { get; set; }
        bool IsCloudWorking { get; set; }
        bool IsCloudProgress { get; set; }
        /// <summary>
        /// Cloud progress declares only a value and a maximum, while the remote and auto-install
        /// progress groups also expose a minimum.
        /// </summary>
        int CloudProgress { get; set; }
        int CloudProgressMax { get; set; }
        string CloudWorkingMessage { get; set; }
        bool CloudCancelOperation { get; set; }
        bool DisableCloudNewWarning { get; set; }
        int SelectedTabHostsPage { get; set; }



        ObservableCollectionEx<Tables> TablesCollection { get; set; }
        ObservableCollection<String> FTPTypesAll { get; set; }
        string RemoteMessagesCaption { get; set; }
        string RemoteMessagesDetails { get; set; }
        bool RemoteIsProgressDeterminate { get; set; }
        bool RemoteProgressVisible { get; set; }
        /// <summary>
        /// The remote progress count, minimum and maximum are independent ints, so keeping the
        /// count within the bounds is up to whoever sets them.
        /// </summary>
        int RemoteProgressCount { get; set; }
        int RemoteProgressMin { get; set; }
        int RemoteProgressMax { get; set; }
        VirtualHosts SelectedHostForRemoteCopy { get; set; }
        /// <summary>
        /// remoteProtocolChanged starts with a lowercase letter, unlike most neighbouring
        /// properties, so bindings and lookups must match that casing.
        /// </summary>
        bool remoteProtocolChanged { get; set; }
        





        string AddHostServerName { get; set; }
        string AddHostDocumentRoot { get; set; }
        bool AddHostInstallWordpress { get; set; }
        bool AddHostAddDatabase { get; set; }
        bool AddHostCopyTemplates { get; set; }
        bool AddHostSSLGenerate { get; set; }
        string AddHostDatabaseName { get; set; }
        string AddHostTemplateFolder { get; set; }
        string AddHostWordpressAdmin { get; set; }
        string AddHostWordpressPassword { get; set; }



        bool DisableUpdateUIStatuses { get; set; }

        int AutoInstallProgressValue { get; set; }
        bool AutoInstallProgressIsIndeterminate { get; set; }
        int AutoInstallProgressMax { get; set; }
        int AutoInstallProgressMin { get; set; }
        bool AutoInstallRingShow { get; set; }
        bool AutoInstallProgressShow { get; set; }
        string AutoInstallTextDetails { get; set; }
        /// <summary>
        /// Each ICommand exposes Execute, CanExecute and CanExecuteChanged. Because these
        /// properties are settable, a bound control keeps whichever instance it last read, so a
        /// command replaced after binding takes effect only when the implementer raises a property
        /// change.
        /// </summary>
        ICommand AddNewHostCommand { get; set; }
        ICommand RemoveHostCommand { get; set; }
        ICommand InsertVirtualHostCommand { get; set; }
        ICommand OpenHostInWebBrowserCommand { get; set; }
        ICommand AddExtraToVirtualHostCommand { get; set; }
        ICommand OpenUrlInBrowserCommand { get; set; }
        ICommand OpenEmailUrlOnSystemCommand { get; set; }
        ICommand ChooseHostDocumentRootCommand { get; set; }
        ICommand ShowDocumentRootInShellCommand { get; set; }
        ICommand OpenDBDirectoryShellCommand { get; set; }
        ICommand OpenPHPMyAdminCommand { get; set; }
        ICommand ChangeMySQLPasswordCommand { get; set; }
        ICommand EditPHPIniTemplateCommand { get; set; }
        
        ICommand AddPHPVersionsCommand { get; set; }
        ICommand SetOptionsAllHostCommand { get; set; }
        ICommand RemoveInstalledPackageCommand { get; set; }
        ICommand ExchangePortsCommand { get; set; }
        ICommand EditorZoomInCommand { get; set; }
        ICommand EditorZoomOutCommand { get; set; }
        ICommand EditorResetZoomCommand { get; set; }
        ICommand ApacheServerToggleCommand { get; set; }
        ICommand NginxServerToggleCommand { get; set; }
        ICommand MySQLServerToggleCommand { get; set; }
        ICommand MemcachedServerToggleCommand { get; set; }
        ICommand DynDNSServerToggleCommand { get; set; }
        ICommand SMTPServerToggleCommand { get; set; }
        ICommand AddAliasCommand { get; set; }
        ICommand RemoveAliasCommand { get; set; }
        ICommand ChooseEditorRootCommand { get; set; }
        ICommand ShowEditorRootInShellCommand { get; set; }
        ICommand OpenPHPInfoPageCommand { get; set; }
        ICommand AddAssetCommand { get; set; }
        ICommand RemoveAssetCommand { get; set; }
        ICommand SelectMenuTextAppCommand { get; set; }
        ICommand SelectMenuImageAppCommand { get; set; }
        ICommand SelectMenuMovieAppCommand { get; set; }
        ICommand SelectMenuPDFAppCommand { get; set; }
        ICommand OpenWithDefaultTextAppCommand { get; set; }
        ICommand OpenWithDefaultImageAppCommand { get; set; }
        ICommand OpenWithDefaultPDFAppCommand { get; set; }
        ICommand OpenWithDefaultMovieAppCommand { get; set; }
        ICommand ChooseSSLChainCertificateCommand { get; set; }
        ICommand OpenOverViewWindowCommand { get; set; }

        ICommand FindFreePortsCommand { get; set; }
        ICommand OpenCloudLogCommand { get; set; }
        ICommand CheckedDatabaseVirtualHostCommand { get; set; }
        ICommand CommandCloudSave { get; set; }
        ICommand CommandCloudLoad { get; set; }
        ICommand CommandCloudDelete { get; set; }
        ICommand CommandCloudResolveName { get; set; }
        ICommand CommandCloudSaveDesktop { get; set; }
        ICommand CommandCloudLoadDesktop { get; set; }
        ICommand CloudSetEncryption { get; set; }
        ICommand AddNewDatabaseCommand { get; set; }
        ICommand ChangedCloudActiveCommand { get; set; }
        ICommand CancelCloudOperationCommand { get; set; }
        ICommand ShowCloudChangeNameCommand { get; set; }
        ICommand ChangedCloudEncryptionCommand { get; set; }
        ICommand CheckedTableOnVirtualHostCommand { get; set; }
        ICommand OpenRemotePublicURLCommand { get; set; }
        ICommand DetectRemoteDocumentRootCommand { get; set; }
        ICommand ValidateRemoteCredentialsCommand { get; set; }
        ICommand PublishRemoteCommand { get; set; }
        ICommand ImportRemoteCommand { get; set; }
        ICommand RemoteCopyCommand { get; set; }
        ICommand ChangeRemoteProtocolCommand { get; set; }
        ICommand CancelRemoteOperationCommand { get; set; }
        ICommand RemoveDatabaseCommand { get; set; }
        
        /// <summary>
        /// These are Entity Framework 6 DbSet tables from System.Data.Entity: queries run against
        /// the database, added or changed entities are tracked by the DbContext that produced the
        /// set, and nothing is written until that context's SaveChanges runs.
        /// </summary>
        DbSet<PackageInstalled> installedPackages { get; set; }
        DbSet<phpcachesdatael> phpDataCaches { get; set; }
        DbSet<AppSettings> AppSettingsData { get; set; }
        DbSet<PHPCacheVersions> PHPCacheVersionsData { get; set; }
        DbSet<PHPVersion> PHPVersionData { get; set; }
        DbSet<DNSProviders> DNSProvidersData { get; set; }
        DbSet<AppPredefinedDefault> AppPredefinedDefaultData { get; set; }
        DbSet<IPNetworkAddress> IPNetworkAddressData { get; set; }
        DbSet<ActiveConfiguration> ActiveConfigurationData { get; set; }
        /// <summary>
        /// VirtualHostsData holds the same entity type as HostsCollection and the other
        /// VirtualHosts collections, but adding an item to one of those collections does not add it
        /// to this set.
        /// </summary>
        DbSet<VirtualHosts> VirtualHostsData { get; set; }
        DbSet<VirtualHostServerAlias> VirtualHostServerAliases { get; set; }
        DbSet<memcacheMemoryTypes> memcacheMemoryTypesData { get; set; }
        DbSet<memcacheLogTypes> memcacheLogTypesData { get; set; }

        /// <summary>
        /// DatabasesMapperData and DatabasesMapperCollection are separate objects, so mappers added
        /// to the collection are not stored in this set unless they are added to it explicitly.
        /// </summary>
        DbSet<DatabasesMapper> DatabasesMapperData { get; set; }
    }
}
