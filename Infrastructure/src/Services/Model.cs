/*
 * Defines the state of a model class that is an Entity Framework DbContext and, at the same time,
 * a WPF binding source. It implements property-change, data-error and equality interfaces, so
 * views can bind to it and receive validation results from it. MEF exports it as IModel and, after
 * construction, fills eventAggregator through the Import attribute, so that property is still null
 * while any constructor runs. The private fields hold per-instance collections, ports, strings,
 * flags, images and ICommand objects. Two static flags and a static instance field are shared by
 * every Model in the process rather than kept per object.
 */
namespace Infrastructure.Services
{
    #region Namespaces

    #region Infrastructure.Services namespaces


    #endregion

    #region System namespaces

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Data.Entity;
    using System.Runtime.CompilerServices;
    using System.Runtime.Remoting.Contexts;
    using System.Security.Cryptography;
    using System.Security.Principal;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;

    #endregion

    #region MAMPPRO namespaces

    using Helpers;

    using MahApps.Metro;
    using MahApps.Metro.Controls;
    using MahApps.Metro.Controls.Dialogs;

    using MAMPCore;
    using MAMPCore.Helpers;
    using MAMPCore.Model;
    using MAMPCore.Utility;

    using Microsoft.Win32;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    using Prism.Commands;
    using Prism.Events;

    using Utility;

    #endregion

    #endregion

    using System.ComponentModel.Composition;

    /// <summary>
    /// The model.
    /// </summary>
    [Serializable]
    [Export(typeof(IModel))]
    public partial class Model : DbContext, INotifyPropertyChanged, IDataErrorInfo, IEquatable<IModel>, IModel, INotifyDataErrorInfo
    {
        #region Fields

        /// <summary>
        /// Static, so one reference is shared by all Model instances instead of each holding its
        /// own; being private, only members of Model itself can read or assign it.
        /// </summary>
        private static Model instance;
        /// <summary>
        /// Holds a delegate of the nested Model.UIDelegateText type; a delegate keeps its target
        /// object reachable, so whatever object it points at stays alive as long as this model
        /// does.
        /// </summary>
        private Model.UIDelegateText _XioPathHandler;
        private Visibility _VisibilityInfoMessageForMampExtras;
        private MAMPInstallerData _installerData;
        /// <summary>
        /// An ObservableCollection raises CollectionChanged when items are added or removed, so
        /// bound lists update on their own; replacing the whole collection in this field notifies
        /// nothing unless a property setter raises PropertyChanged for it.
        /// </summary>
        private ObservableCollection<PHPVersion> _phpVersionsList;
        private ObservableCollection<DNSProviders> _dnsModel;
        private ObservableCollection<DNSProviders> _DNSProvidersList;
        private SortableBindingList<VirtualHosts> _HostsCollection;
        private ObservableCollectionEx<VirtualHosts> _OverViewHostsCollection;
        private ObservableCollectionEx<DatabasesMapper> _DatabasesMapperCollection;
        private ItemsChangeObservableCollection<VirtualHosts> _DummyHostsCollection;
        private ObservableCollectionEx<RecentVirtualHost> _RecentHostsCollection;
        private ObservableCollection<Browser> _BrowsersAll;
        /// <summary>
        /// A plain List, unlike the ObservableCollection of the same element type above it, so
        /// adding or removing browsers here raises no collection notification for any binding.
        /// </summary>
        private List<Browser> _BrowsersAllList;
        private Browser _selectedBrowserForHost;
        /// <summary>
        /// Starts at 0, not -1, so if it feeds a selector's SelectedIndex the first entry counts as
        /// chosen before anything is assigned.
        /// </summary>
        private int _browserSelectedIndex;
        private ObservableCollection<SinglePackage> _installedPackagesList;
        private ObservableCollection<ApacheModule> _apacheModules;
        private ObservableCollection<PHPCacheVersions> _phpCacheVersions;
        private ObservableCollection<PHPVersion> _phpVersions;
        private ObservableCollection<PHPVersionRepository> _PHPRepository;
        private bool _PHPRepositoryLoaded;
        private bool _altIsPressed;
        private ObservableCollection<string> _smtpSSLTypes;
        private ObservableCollection<PHPVersionBundle> _PHPVersionList;
        private ItemsChangeObservableCollection<PHPVersionBundle> _PHPVersionListHosts;
        private bool _dataContextChanged;
        private bool _savingIsEnabled;
        private string _Name;
        /// <summary>
        /// Ports are held as int and start at 0 until assigned; nothing in the field type limits
        /// them to the 0 to 65535 range of a TCP port.
        /// </summary>
        private int _apacheport;
        private int _mysqlport;
        private int _NginxPort;
        private int _NginxSSLport;
        private int _memcachePort;
        private string _mysqlpassword;
        private int _sslport;
        private int _smtpRelayPort;
        private string _DocumentRoot;
        private bool _SystemStartApacheMySQL;
        private bool _StartWhenMAMPStart;
        private bool _StopWhenMAMPStop;
        private bool _OpenStartPageOnMAMPStart;
        private bool _ClearLogsOnStartup;
        private bool _TrayStartOnSystemStart;
        private string _logfilesdir;
        private string _StartPageForMAMP;
        private string _dyndnsusername;
        private string _dyndnspassword;
        private string _easydnsusername;
        private string _easydyndnspassword;
        private string _noipusername;
        private string _noippassword;
        private string _DnsOMaticUsername;
        private string _DnsOMaticPassword;
        private string _serveradmin;
        private string _servername;
        private int _phpCacheSelected;
        private int _phpVersionSelected;
        private bool _phpErrorLog_startuperrors;
        private bool _phpAllErrorsAndWarnings;
        private bool _PHPDispalyErrors;
        private bool _PHPDispalyWarnings;
        private bool _PHPDispalyNoticies;
        private bool _PHPDispalyOther;
        private string _PHPEnterOther;
        private bool _PHPDisplayTo;
        private bool _PHPLogTo;
        private string _logfilesPHP;
        /// <summary>
        /// Public field rather than a property: WPF can only bind to properties, and writing it
        /// directly skips any setter, so no PropertyChanged is raised for the change.
        /// </summary>
        public bool _isFCGIModeEnabled;
        public bool _enableFCGIMode;
        public bool _localmysqlonly;
        private string _mysqlerrorloglocation;
        private string _dnsservicelogfile;
        /// <summary>
        /// Both are public ints that default to 0; assigning them from outside the class bypasses
        /// any notification or validation Model performs in its properties.
        /// </summary>
        public int _DnsStartType;
        public int _DnsUpdateInterval;
        private string _smtpdomain;
        /// <summary>
        /// Kept as a string, while the other port fields are ints, so moving a value between this
        /// and an int port field needs an explicit parse or ToString.
        /// </summary>
        private string _smtpport;
        private bool _authenticationsmtp;
        private string _usernamesmtp;
        private string _passwordsmtp;
        private bool _sslsmtp;
        private string _smtplogfile;
        /// <summary>
        /// Another public field; a change to it through direct assignment is invisible to bound
        /// views until something raises PropertyChanged for it.
        /// </summary>
        public bool _AskToUpdate;
        private bool _IsXDebugEnabled;
        /// <summary>
        /// These public flags can be set from outside without raising PropertyChanged or the
        /// ErrorsChanged event of INotifyDataErrorInfo, so a view learns of a change only when code
        /// inside Model raises one of those events.
        /// </summary>
        public bool _InvalidDocumentRoot;
        public bool _InvalidIPAddress;
        private bool _IgnoreMAMPServers;
        /// <summary>
        /// String companions to the int selections _phpCacheSelected and _phpVersionSelected; an
        /// index and its text are stored separately, so updating one leaves the other as it was.
        /// </summary>
        private string _PhpCacheSelectedText;
        private string _PhpVersionSelectedText;
        private bool _WarningTemplateEdit;
        private bool _IsSMTPEnabled;
        private bool _ActivateApache;
        private bool _ActivateNginx;
        private bool _ActivateMySQL;
        private bool _ActivateDynDNS;
        private bool _ActivateMemcached;
        private bool _ActivateCloud;
        private string _MAMP_EXTRA_SITE_NAME;
        private string _MAMP_EXTRA_ADMIN_EMAIL;
        private string _MAMP_EXTRA_DB_HOST;
        private string _MAMP_EXTRA_DB_USERNAME;
        private string _MAMP_EXTRA_DB_PASSWORD;
        private string _MAMP_EXTRA_DB_CHARSET;
        private string _MAMP_EXTRA_SITE_START_PAGE;
        private string _MAMP_EXTRA_SITE_PATH;
        private string _MAMP_EXTRA_SITE_ADMIN_PAGE;
        private string _MAMP_EXTRA_DB_NAME;
        private string _MAMP_EXTRA_ACCOUNT_USERNAME;
        private string _MAMP_EXTRA_ACCOUNT_PASSWORD;
        private string _MAMP_EXTRA_SITE_ADDRESS;
        private string _MAMP_EXTRA_DB_PREFIX;
        private string _MAMP_EXTRA_DB_PORT;
        private int _ServiceRunId;
        private bool _IsSysPathEnabled;
        private int _ServiceProcessType;
        private bool _IsWebServerOnline;
        private bool _IsMySQLServerOnline;
        private SortableBindingList<string> _ServiceAccounts;
        private SortableBindingList<SettingsSectionMAMPPRO> _MAMPPROSettingsSection;
        private SortableBindingList<Server> _activeServers;
        private SortableBindingList<string> _publicIPAddresses;
        private SortableBindingList<Languages> _MAMPPROLangauges;
        private bool _GeneralWorkingState;
        private int _MySQLDBVersion;
        private string _MySQLDBVersionString;
        private string _TransferMessages;
        private int _MySQLOldDBVersion;
        private string _PathToMySQLDatabase;
        private SortableBindingList<MySQLAppSource> _MySQLVersionsSource;
        private SortableBindingList<MySQLAppSource> _MySQLVersionsDestination;
        private SortableBindingList<MySQLVersionForAppSource> _MySQLMainDBVersionSource;
        /// <summary>
        /// Selection indexes also start at 0, which points at the first tab or panel rather than at
        /// no selection.
        /// </summary>
        private int _selectedTabIndex;
        private int _editorPanelSelectedIndex;
        private bool _EditorSaveAuto;
        private bool _EditorShowInv;
        private bool _EditorLineNum;
        private bool _EditorMatchBrac;
        private bool _EditorCodeFold;
        private bool _EditorPageGuide;
        /// <summary>
        /// Editor sizes are ints that stay 0 until assigned, so code reading them before settings
        /// load sees a width of 0, not a usable default.
        /// </summary>
        private int _EditorPageGuideColumn;
        private int _EditorTabWidth;
        private int _EditorIndentWidth;
        private bool _EditorIdentSpaces;
        private bool _EditorTabStops;
        private bool _EditorIndentNewLinesSame;
        private bool _EditorWrapLine;
        private bool _editorHighlightCurrentLine;
        private bool _editorEnableRectangularSelection;
        private bool _editorEnableTextDragDrop;
        private bool _CreateIndexFileRoot;
        private string _NginxLogFile;
        private bool _PythonPathEnabled;
        private bool _PerlPathEnabled;
        private bool _RubyPathEnabled;
        private bool _editorOpenIndex;
        private string _editorOpenIndexFileNames;
        private ObservableCollection<PHPMenuItemViewModel> _TopMenuItems;
        private ObservableCollection<PHPVersion> _phpVersionsFromRepository;
        private VirtualHosts _SelectedVirtualHost;
        /// <summary>
        /// Public long fields, written without any change notification, unlike the collection
        /// fields of memcache option objects two lines below that hold the available choices.
        /// </summary>
        public long _memcacheMemoryType;
        public long _memcacheLogType;
        private string _logmemcache;
        private ObservableCollection<memcacheMemoryTypes> _MemcacheMemoryTypesList;
        private ObservableCollection<memcacheLogTypes> _MemcacheLogTypesList;
        /// <summary>
        /// Holds a WPF DataGrid; WPF controls belong to the thread that created them, so touching
        /// this field's members from a worker thread throws InvalidOperationException unless the
        /// call is marshalled through the control's Dispatcher.
        /// </summary>
        private DataGrid _dgHostsDataGrid;
        private SortableBindingList<EditorMetaData> _editorItems;
        /// <summary>
        /// Sizes default to 0 until assigned; any code dividing by them or using them as image
        /// dimensions has to treat 0 as "not set".
        /// </summary>
        private int browserWidth;
        private int browserHeight;
        private bool _BrowserScreenShotImagesStartedRendering;
        private VirtualHosts _hostProperty;
        private VirtualHosts _hostWebBroserProperty;
        private VirtualHosts _chooseHostDocumentRootProperty;
        private string _TelnetResponseText;
        private VirtualHosts _newVirtualHost;
        private bool _nginxRelayProxy;
        private string _DefTextApp;
        private string _DefTextAppDerivedName;
        private string _DefTextAppPath;
        /// <summary>
        /// BitmapImage is a DispatcherObject, so unless it is frozen it can only be used on the
        /// thread that created it; each of the four icon fields below follows the same rule.
        /// </summary>
        private BitmapImage _DefTextAppIcon;
        private string _DefImageApp;
        private string _DefImageAppDerivedName;
        private string _DefImageAppPath;
        private BitmapImage _DefImageAppIcon;
        private string _DefPDFApp;
        private string _DefPDFAppDerivedName;
        private string _DefPDFAppPath;
        private BitmapImage _DefPDFAppIcon;
        private string _DefMovieApp;
        private string _DefMovieAppDerivedName;
        private string _DefMovieAppPath;
        private BitmapImage _DefMovieAppIcon;
        private bool _isBonjourInstalled;
        /// <summary>
        /// Handlers list kept alongside the four per-type OpenWith collections further down; each
        /// is a separate ObservableCollection, so changing one does not change the others.
        /// </summary>
        private ObservableCollection<DefaultApplicationHandler> _lstHandlers;
        /// <summary>
        /// Counters that start at 0; as plain ints, concurrent increments from several threads
        /// could lose updates.
        /// </summary>
        private int _NotifyErrors;
        private int _DuplicateErrors;
        private bool _ImagickEnabled;
        private bool _TidyEnabled;
        private bool _OAuthEnabled;
        private bool _showBuy;
        private bool _extraDoesHaveEmail;
        private ObservableCollectionEx<Assets> _assetsCollection;
        private AssetDragDrop _AssetMetaData;
        private ObservableCollectionEx<Databases> _databasesCollection;
        private ObservableCollectionEx<Tables> _TablesCollection;
        private ObservableCollection<DefaultApplicationHandler> _OpenWithMenuItemsText;
        private ObservableCollection<DefaultApplicationHandler> _OpenWithMenuItemsImage;
        private ObservableCollection<DefaultApplicationHandler> _OpenWithMenuItemsPDF;
        private ObservableCollection<DefaultApplicationHandler> _OpenWithMenuItemsMovie;
        private RecentVirtualHost _SelectedRecentHost;
        private string _currentFolderOfVirtualHost;
        private bool _disableWarningGroupStart;
        private string _DropBoxToken;
        private string _CloudLogFile;
        private bool _LastCheckBoxState;
        private bool _IsCloudEncrypted;
        private string _CloudEncryptionKey;
        private bool _IsCloudKeyOnDesktop;
        private bool _IsCloudPreventSleep;
        private bool _IsCloudWorking;
        private bool _cloudCancelOperation;
        private bool _IsCloudProgress;
        private string _CloudWorkingMessage;
        /// <summary>
        /// Progress value and maximum both begin at 0, so a progress display bound to them shows an
        /// empty range until the maximum is assigned.
        /// </summary>
        private int _CloudProgress;
        private int _CloudProgressMax;
        private bool _disableCloudNewWarning;
        private int _SelectedTabHostsPage;
        private bool _SetTableIsCheckedLastState;
        private ObservableCollection<string> _FTPTypesAll;
        private string _RemoteMessagesCaption;
        private string _RemoteMessagesDetails;
        private bool _remoteProgressVisible;
        private bool _remoteIsProgressDeterminate;
        /// <summary>
        /// Count, minimum and maximum for remote progress are independent ints; nothing in these
        /// fields keeps the count between the minimum and maximum.
        /// </summary>
        private int _RemoteProgressCount;
        private int _RemoteProgressMin;
        private int _RemoteProgressMax;
        private VirtualHosts _SelectedHostForRemoteCopy;
        private bool _remoteProtocolChanged;
        private string _AddHostServerName;
        private string _AddHostDocumentRoot;
        private bool _AddHostInstallWordpress;
        private bool _AddHostAddDatabase;
        private bool _AddHostCopyTemplates;
        private bool _AddHostSSLGenerate;
        private string _AddHostDatabaseName;
        private string _AddHostTemplateFolder;
        private string _AddHostWordpressAdmin;
        private string _AddHostWordpressPassword;
        private bool _disableUpdateUIStatuses;
        private string _autoInstallTextDetails;
        private bool _autoInstallProgressShow;
        private bool _autoInstallRingShow;
        /// <summary>
        /// Same minimum, maximum and value pattern as the remote progress fields, with
        /// _autoInstallProgressIsIndeterminate deciding whether the numbers are shown at all.
        /// </summary>
        private int _autoInstallProgressMin;
        private int _autoInstallProgressMax;
        private int _autoInstallProgressValue;
        private bool _autoInstallProgressIsIndeterminate;
        /// <summary>
        /// Every ICommand field is null until assigned; a WPF control whose Command binding
        /// resolves to null stays enabled but does nothing when clicked.
        /// </summary>
        private ICommand _AddNewHostCommand;
        private ICommand _RemoveHostCommand;
        private ICommand _insertVirtualHostCommand;
        private ICommand _OpenApacheLogCommand;
        private ICommand _OpenMySQLLogCommand;
        private ICommand _OpenNginxLogCommand;
        private ICommand _OpenDynamicDNSLogCommand;
        private ICommand _OpenMemcachedLogCommand;
        private ICommand _OpenEmailLogCommand;
        private ICommand _OpenPHPLogCommand;
        private ICommand _SelectStartOrStopServersCommand;
        private ICommand _SelectOpenWebStartCommand;
        private ICommand _SelectEditorCommand;
        private ICommand _SelectApacheCommand;
        private ICommand _SelectMySQLCommand;
        private ICommand _SelectNginxCommand;
        private ICommand _SelectDynamicDNSCommand;
        private ICommand _SelectMemcachedCommand;
        private ICommand _SelectEmailCommand;
        private ICommand _SelectHostsCommand;
        private ICommand _SelectPortsCommand;
        private ICommand _SelectEditorSettingsCommand;
        private ICommand _SelectPHPCommand;
        private ICommand _SelectPerlCommand;
        private ICommand _SelectPythonCommand;
        private ICommand _SelectRubyCommand;
        private ICommand _SelectCloudCommand;
        private ICommand _openHostInWebBrowserCommand;
        private ICommand _OpenCloudLogCommand;
        private ICommand _addExtraToVirtualHostCommand;
        private ICommand _openUrlInBrowserCommand;
        private ICommand _openEmailUrlOnSystemCommand;
        private ICommand _chooseHostDocumentRootCommand;
        private ICommand _showDocumentRootInShellCommand;
        private ICommand _chooseSSLCertificateCommand;
        private ICommand _chooseSSLKeyCommand;
        private ICommand _openSSLCreateCertificateWindowCommand;
        private ICommand _setStandardPortsCommand;
        private ICommand _setMAMPPortsCommand;
        private ICommand _openDBDirectoryShellCommand;
        private ICommand _changeMySQLPasswordCommand;
        private ICommand _openPHPMyAdminCommand;
        private ICommand _openXDClientCommand;
        private ICommand _editPHPIniTemplateCommand;
        private ICommand _addPHPVersionsCommand;
        private ICommand _setOptionsAllHostCommand;
        private ICommand _removeInstalledPackageCommand;
        private ICommand _openExtraInBrowserCommand;
        private ICommand _openExtraAdminInBrowserCommand;
        private ICommand _exchangePortsCommand;
        private ICommand _resetLayoutsCommand;
        private ICommand _editorZoomInCommand;
        private ICommand _editorZoomOutCommand;
        private ICommand _editorResetZoomCommand;
        private ICommand _ApacheServerToggleCommand;
        private ICommand _NginxServerToggleCommand;
        private ICommand _MySQLServerToggleCommand;
        private ICommand _MemcachedServerToggleCommand;
        private ICommand _DynDNSServerToggleCommand;
        private ICommand _SMTPServerToggleCommand;
        private ICommand _AddAliasCommand;
        private ICommand _RemoveAliasCommand;
        private ICommand _chooseEditorRootCommand;
        private ICommand _showEditorRootInShellCommand;
        private ICommand _openPHPInfoPageCommand;
        private ICommand _AddAssetCommand;
        private ICommand _RemoveAssetCommand;
        private ICommand _selectMenuTextAppCommand;
        private ICommand _selectMenuImageAppCommand;
        private ICommand _selectMenuPDFAppCommand;
        private ICommand _selectMenuMovieAppCommand;
        private ICommand _openWithDefaultTextAppCommand;
        private ICommand _openWithDefaultImageAppCommand;
        private ICommand _openWithDefaultPDFAppCommand;
        private ICommand _openWithDefaultMovieAppCommand;
        private ICommand _chooseSSLChainCertificateCommand;
        private ICommand _openMAMPViewerStoresPage;
        private ICommand _openOverViewWindowCommand;
        private ICommand _findFreePortsCommand;
        private ICommand _databaseAddCommand;
        private ICommand _databaseRemoveCommand;
        private ICommand _checkedDatabaseVirtualHostCommand;
        private ICommand _CommandCloudSave;
        private ICommand _CommandCloudLoad;
        private ICommand _CommandCloudDelete;
        private ICommand _CommandCloudResolveName;
        private ICommand _CommandCloudSaveDesktop;
        private ICommand _CommandCloudLoadDesktop;
        private ICommand _CloudSetEncryption;
        private ICommand _AddNewDatabaseCommand;
        private ICommand _ChangedCloudActiveCommand;
        private ICommand _cancelCloudOperationCommand;
        private ICommand _showCloudChangeNameCommand;
        private ICommand _ChangedCloudEncryptionCommand;
        private ICommand _CheckedTableOnVirtualHostCommand;
        private ICommand _OpenRemotePublicURLCommand;
        private ICommand _DetectRemoteDocumentRootCommand;
        private ICommand _ValidateRemoteCredentialsCommand;
        private ICommand _PublishRemoteCommand;
        private ICommand _ImportRemoteCommand;
        private ICommand _RemoteCopyCommand;
        private ICommand _ChangeRemoteProtocolCommand;
        private ICommand _cancelRemoteOperationCommand;
        private ICommand _RemoveDatabaseCommand;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Chains to the parameterless constructor through this(), so all of that setup finishes
        /// before the flag is stored; during that setup IsThisCompareData still reads false even
        /// when true is passed here.
        /// </summary>
        public Model(bool IsThisCompareData)
            : this()
        {
            // The parameter has the same name as the property, so the this. qualifier is what
            // sends the value to the property; without it the parameter would be assigned to
            // itself and the property would stay false.
            this.IsThisCompareData = IsThisCompareData;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Plain auto-property with no PropertyChanged call. Unlike eventAggregator and the static
        /// flags, it carries no JsonIgnore, so Json.NET includes it with the object's other public
        /// state by default.
        /// </summary>
        public bool IsThisCompareData { get; set; }

        /// <summary>
        /// Gets or sets the event aggregator.
        /// </summary>
        [Import]
        [JsonIgnore]
        public IEventAggregator eventAggregator { get; set; }

        #endregion

        #region Events

        /// <summary>
        /// The finished initialization.
        /// </summary>
        [JsonIgnore]
        public static bool finishedInitialization { get; set; }

        /// <summary>
        /// The finished initialization for recent hosts.
        /// </summary>
        [JsonIgnore]
        public static bool finishedInitializationForRecentHosts { get; set; }

        /// <summary>
        /// The host collection changed.
        /// </summary>
        public event NetworkHelper.HandleRequest HostCollectionChanged;

        /// <summary>
        /// The php version changed.
        /// </summary>
        public event NetworkHelper.HandleRequest PhpVersionChanged;

        /// <summary>
        /// The property changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
