using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Infrastructure.Aggregators;
using Infrastructure.Model;
using MAMPCore.Helpers;
using MAMPCore.Model;
using Newtonsoft.Json;

namespace Infrastructure.Services
{
    /// <summary>
    /// The rest of the model: the settings database's sets, the properties and commands that the
    /// other pieces use but do not declare, change notification and IDataErrorInfo. The context
    /// shares the settings database and its mapping with MAMPCore.Model.Model.
    /// </summary>
    [DbConfigurationType(typeof(MAMPCore.Model.ModelConfiguration))]
    public partial class Model : DbContext, INotifyPropertyChanged, IDataErrorInfo, IEquatable<IModel>, IModel, INotifyDataErrorInfo
    {
        /// <summary>
        /// Null until the first read of AccentColors or AppThemes; each getter then creates an
        /// empty list.
        /// </summary>
        private List<AccentColorMenuData> _accentColors;
        private List<AppThemeMenuData> _appThemes;

        #region Settings database

        /// <summary>
        /// [JsonIgnore] keeps every set out of the model's JSON, so serializing the model writes
        /// its values, not the tables.
        /// </summary>
        [JsonIgnore]
        public DbSet<ActiveConfiguration> ActiveConfigurationData { get; set; }

        [JsonIgnore]
        public DbSet<AppPredefinedDefault> AppPredefinedDefaultData { get; set; }

        [JsonIgnore]
        public DbSet<AppSettings> AppSettingsData { get; set; }

        [JsonIgnore]
        public DbSet<DNSProviders> DNSProvidersData { get; set; }

        [JsonIgnore]
        public DbSet<DatabasesMapper> DatabasesMapperData { get; set; }

        [JsonIgnore]
        public DbSet<IPNetworkAddress> IPNetworkAddressData { get; set; }

        [JsonIgnore]
        public DbSet<PHPCacheVersions> PHPCacheVersionsData { get; set; }

        [JsonIgnore]
        public DbSet<PHPVersion> PHPVersionData { get; set; }

        [JsonIgnore]
        public DbSet<VirtualHostServerAlias> VirtualHostServerAliases { get; set; }

        [JsonIgnore]
        public DbSet<VirtualHosts> VirtualHostsData { get; set; }

        [JsonIgnore]
        public DbSet<PackageInstalled> installedPackages { get; set; }

        [JsonIgnore]
        public DbSet<memcacheLogTypes> memcacheLogTypesData { get; set; }

        [JsonIgnore]
        public DbSet<memcacheMemoryTypes> memcacheMemoryTypesData { get; set; }

        [JsonIgnore]
        public DbSet<phpcachesdatael> phpDataCaches { get; set; }

        [JsonIgnore]
        public DbSet<Databases> DatabasesData { get; set; }

        [JsonIgnore]
        public DbSet<Tables> TablesData { get; set; }

        [JsonIgnore]
        public DbSet<Assets> AssetsData { get; set; }

        /// <summary>
        /// The tables of the settings database (Schema.sql), mapped as the core's own context maps
        /// them.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Mapping through the core's Map keeps this context on the same schema as the core's.
            // A mapping change belongs in Map so that both contexts get it.
            MAMPCore.Model.Model.Map(modelBuilder);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the AccentColors
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public List<AccentColorMenuData> AccentColors
        {
            // The getter never returns null. A list that was never set, or was set to null, is
            // replaced by an empty one on the next read, and that replacement raises no
            // PropertyChanged.
            get
            {
                if (_accentColors == null)
                {
                    _accentColors = new List<AccentColorMenuData>();
                }
                return _accentColors;
            }
            set
            {
                // Only a different instance counts as a change. Adding to or removing from a List
                // raises nothing, so bound menus see new items only when a new list is assigned.
                if (_accentColors == value)
                    return;
                _accentColors = value;
                OnPropertyChanged("AccentColors");
            }
        }

        /// <summary>
        /// Gets or sets the ActiveServers
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public SortableBindingList<Server> ActiveServers
        {
            // Never null on read: an empty list is created on first access. The setter raises
            // PropertyChanged only for a different instance.
            get
            {
                if (_activeServers == null)
                {
                    _activeServers = new SortableBindingList<Server>();
                }
                return _activeServers;
            }
            set
            {
                if (_activeServers == value)
                    return;
                _activeServers = value;
                OnPropertyChanged("ActiveServers");
            }
        }

        /// <summary>
        /// Gets or sets the AddHostAddDatabase
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public bool AddHostAddDatabase
        {
            // The AddHost* values are UI-only. They raise PropertyChanged on every assignment,
            // even of an equal value, and never set DataContextChangedState.
            get => _AddHostAddDatabase;
            set
            {
                _AddHostAddDatabase = value;
                OnPropertyChanged("AddHostAddDatabase");
            }
        }

        /// <summary>
        /// Gets or sets the AddHostCopyTemplates
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public bool AddHostCopyTemplates
        {
            get => _AddHostCopyTemplates;
            set
            {
                _AddHostCopyTemplates = value;
                OnPropertyChanged("AddHostCopyTemplates");
            }
        }

        /// <summary>
        /// Gets or sets the AddHostDatabaseName
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string AddHostDatabaseName
        {
            get => _AddHostDatabaseName;
            set
            {
                _AddHostDatabaseName = value;
                OnPropertyChanged("AddHostDatabaseName");
            }
        }

        /// <summary>
        /// Gets or sets the AddHostDocumentRoot
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string AddHostDocumentRoot
        {
            get => _AddHostDocumentRoot;
            set
            {
                _AddHostDocumentRoot = value;
                OnPropertyChanged("AddHostDocumentRoot");
            }
        }

        /// <summary>
        /// Gets or sets the AddHostInstallWordpress
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public bool AddHostInstallWordpress
        {
            get => _AddHostInstallWordpress;
            set
            {
                _AddHostInstallWordpress = value;
                OnPropertyChanged("AddHostInstallWordpress");
            }
        }

        /// <summary>
        /// Gets or sets the AddHostSSLGenerate
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public bool AddHostSSLGenerate
        {
            get => _AddHostSSLGenerate;
            set
            {
                _AddHostSSLGenerate = value;
                OnPropertyChanged("AddHostSSLGenerate");
            }
        }

        /// <summary>
        /// Gets or sets the AddHostServerName
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string AddHostServerName
        {
            get => _AddHostServerName;
            set
            {
                _AddHostServerName = value;
                OnPropertyChanged("AddHostServerName");
            }
        }

        /// <summary>
        /// Gets or sets the AddHostTemplateFolder
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string AddHostTemplateFolder
        {
            get => _AddHostTemplateFolder;
            set
            {
                _AddHostTemplateFolder = value;
                OnPropertyChanged("AddHostTemplateFolder");
            }
        }

        /// <summary>
        /// Gets or sets the AddHostWordpressAdmin
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string AddHostWordpressAdmin
        {
            get => _AddHostWordpressAdmin;
            set
            {
                _AddHostWordpressAdmin = value;
                OnPropertyChanged("AddHostWordpressAdmin");
            }
        }

        /// <summary>
        /// Gets or sets the AddHostWordpressPassword
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string AddHostWordpressPassword
        {
            // [JsonIgnore] keeps the entered password out of the model's JSON. It is held as a
            // plain string for as long as the model is alive.
            get => _AddHostWordpressPassword;
            set
            {
                _AddHostWordpressPassword = value;
                OnPropertyChanged("AddHostWordpressPassword");
            }
        }

        /// <summary>
        /// Gets or sets the AppThemes
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public List<AppThemeMenuData> AppThemes
        {
            // Same rules as AccentColors: the getter creates an empty list on first read, and
            // in-place edits of the List are not announced.
            get
            {
                if (_appThemes == null)
                {
                    _appThemes = new List<AppThemeMenuData>();
                }
                return _appThemes;
            }
            set
            {
                if (_appThemes == value)
                    return;
                _appThemes = value;
                OnPropertyChanged("AppThemes");
            }
        }

        /// <summary>
        /// Gets or sets the AssetMetaData
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public AssetDragDrop AssetMetaData
        {
            get => _AssetMetaData;
            set
            {
                _AssetMetaData = value;
                OnPropertyChanged("AssetMetaData");
            }
        }

        /// <summary>
        /// Gets or sets the AssetsCollection
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public ObservableCollectionEx<Assets> AssetsCollection
        {
            // Created empty on first read. Assigning the instance already held raises nothing.
            get
            {
                if (_assetsCollection == null)
                {
                    _assetsCollection = new ObservableCollectionEx<Assets>();
                }
                return _assetsCollection;
            }
            set
            {
                if (_assetsCollection == value)
                    return;
                _assetsCollection = value;
                OnPropertyChanged("AssetsCollection");
            }
        }

        /// <summary>
        /// Gets or sets the AutoInstallProgressIsIndeterminate
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public bool AutoInstallProgressIsIndeterminate
        {
            get => _autoInstallProgressIsIndeterminate;
            set
            {
                _autoInstallProgressIsIndeterminate = value;
                OnPropertyChanged("AutoInstallProgressIsIndeterminate");
            }
        }

        /// <summary>
        /// Gets or sets the AutoInstallProgressMax
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public int AutoInstallProgressMax
        {
            // Min, Max and Value are stored as given, with no check that Min ≤ Value ≤ Max. For
            // example, Min 0, Max 10 and Value 12 are all kept, and a bound ProgressBar coerces
            // the value and shows itself full.
            get => _autoInstallProgressMax;
            set
            {
                _autoInstallProgressMax = value;
                OnPropertyChanged("AutoInstallProgressMax");
            }
        }

        /// <summary>
        /// Gets or sets the AutoInstallProgressMin
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public int AutoInstallProgressMin
        {
            get => _autoInstallProgressMin;
            set
            {
                _autoInstallProgressMin = value;
                OnPropertyChanged("AutoInstallProgressMin");
            }
        }

        /// <summary>
        /// Gets or sets the AutoInstallProgressShow
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public bool AutoInstallProgressShow
        {
            // AutoInstallProgressShow and AutoInstallRingShow are independent flags; both may be
            // true at once.
            get => _autoInstallProgressShow;
            set
            {
                _autoInstallProgressShow = value;
                OnPropertyChanged("AutoInstallProgressShow");
            }
        }

        /// <summary>
        /// Gets or sets the AutoInstallProgressValue
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public int AutoInstallProgressValue
        {
            get => _autoInstallProgressValue;
            set
            {
                _autoInstallProgressValue = value;
                OnPropertyChanged("AutoInstallProgressValue");
            }
        }

        /// <summary>
        /// Gets or sets the AutoInstallRingShow
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public bool AutoInstallRingShow
        {
            get => _autoInstallRingShow;
            set
            {
                _autoInstallRingShow = value;
                OnPropertyChanged("AutoInstallRingShow");
            }
        }

        /// <summary>
        /// Gets or sets the AutoInstallTextDetails
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string AutoInstallTextDetails
        {
            get => _autoInstallTextDetails;
            set
            {
                _autoInstallTextDetails = value;
                OnPropertyChanged("AutoInstallTextDetails");
            }
        }

        /// <summary>
        /// Gets or sets the BrowserHeight
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public int BrowserHeight
        {
            // No range check: a zero or negative height is stored and announced as given.
            // BrowserWidth follows the same rule.
            get => browserHeight;
            set
            {
                browserHeight = value;
                OnPropertyChanged("BrowserHeight");
            }
        }

        /// <summary>
        /// Gets or sets the BrowserScreenShotImagesStartedRendering
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public bool BrowserScreenShotImagesStartedRendering
        {
            get => _BrowserScreenShotImagesStartedRendering;
            set
            {
                _BrowserScreenShotImagesStartedRendering = value;
                OnPropertyChanged("BrowserScreenShotImagesStartedRendering");
            }
        }

        /// <summary>
        /// Gets or sets the BrowserWidth
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public int BrowserWidth
        {
            get => browserWidth;
            set
            {
                browserWidth = value;
                OnPropertyChanged("BrowserWidth");
            }
        }

        /// <summary>
        /// Gets or sets the ChooseHostDocumentRootProperty
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public VirtualHosts ChooseHostDocumentRootProperty
        {
            get => _chooseHostDocumentRootProperty;
            set
            {
                _chooseHostDocumentRootProperty = value;
                OnPropertyChanged("ChooseHostDocumentRootProperty");
            }
        }

        /// <summary>
        /// Gets or sets the CloudCancelOperation
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public bool CloudCancelOperation
        {
            // A plain flag: setting it raises PropertyChanged and publishes nothing.
            // CloudCancelOperationAggregator is a separate event.
            get => _cloudCancelOperation;
            set
            {
                _cloudCancelOperation = value;
                OnPropertyChanged("CloudCancelOperation");
            }
        }

        /// <summary>
        /// Gets or sets the CloudEncryptionKey
        /// </summary>
        public string CloudEncryptionKey
        {
            // Persisted settings such as this one carry no [JsonIgnore] and set
            // DataContextChangedState on every assignment. UI-only values are [NotMapped] and
            // [JsonIgnore] and only raise PropertyChanged.
            get => _CloudEncryptionKey;
            set
            {
                _CloudEncryptionKey = value;
                // The flag is set before PropertyChanged is raised, so a handler already sees it
                // true. Without [JsonIgnore], the key is part of the model's JSON when
                // Newtonsoft.Json serializes it. Any assignment sets the flag, even one that
                // repeats the current string.
                DataContextChangedState = true;
                OnPropertyChanged("CloudEncryptionKey");
            }
        }

        /// <summary>
        /// Gets or sets the CloudLogFile
        /// </summary>
        public string CloudLogFile
        {
            get => _CloudLogFile;
            set
            {
                _CloudLogFile = value;
                DataContextChangedState = true;
                OnPropertyChanged("CloudLogFile");
            }
        }

        /// <summary>
        /// Gets or sets the CloudProgress
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public int CloudProgress
        {
            get => _CloudProgress;
            set
            {
                _CloudProgress = value;
                OnPropertyChanged("CloudProgress");
            }
        }

        /// <summary>
        /// Gets or sets the CloudProgressMax
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public int CloudProgressMax
        {
            // CloudProgress is not held to CloudProgressMax; with a maximum of 20, a progress of
            // 25 is stored as is. Each value is announced on its own, so between the two
            // assignments a reader may see a new value against the old maximum.
            get => _CloudProgressMax;
            set
            {
                _CloudProgressMax = value;
                OnPropertyChanged("CloudProgressMax");
            }
        }

        /// <summary>
        /// Gets or sets the CloudWorkingMessage
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string CloudWorkingMessage
        {
            get => _CloudWorkingMessage;
            set
            {
                _CloudWorkingMessage = value;
                OnPropertyChanged("CloudWorkingMessage");
            }
        }

        /// <summary>
        /// Gets or sets the CreateIndexFileRoot
        /// </summary>
        public bool CreateIndexFileRoot
        {
            get => _CreateIndexFileRoot;
            set
            {
                _CreateIndexFileRoot = value;
                DataContextChangedState = true;
                OnPropertyChanged("CreateIndexFileRoot");
            }
        }

        /// <summary>
        /// Gets or sets the CurrentFolderOfVirtualHost
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string CurrentFolderOfVirtualHost
        {
            get => _currentFolderOfVirtualHost;
            set
            {
                _currentFolderOfVirtualHost = value;
                OnPropertyChanged("CurrentFolderOfVirtualHost");
            }
        }

        /// <summary>
        /// Gets or sets the DatabasesCollection
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public ObservableCollectionEx<Databases> DatabasesCollection
        {
            get
            {
                if (_databasesCollection == null)
                {
                    _databasesCollection = new ObservableCollectionEx<Databases>();
                }
                return _databasesCollection;
            }
            set
            {
                if (_databasesCollection == value)
                    return;
                _databasesCollection = value;
                OnPropertyChanged("DatabasesCollection");
            }
        }

        /// <summary>
        /// Gets or sets the DefImageApp
        /// </summary>
        public string DefImageApp
        {
            // The image, movie, PDF and text apps each have four values. The app, its derived name
            // and its path are persisted settings; the icon is not. Setting one of the four does
            // not change the other three, so callers assign each.
            get => _DefImageApp;
            set
            {
                _DefImageApp = value;
                DataContextChangedState = true;
                OnPropertyChanged("DefImageApp");
            }
        }

        /// <summary>
        /// Gets or sets the DefImageAppDerivedName
        /// </summary>
        public string DefImageAppDerivedName
        {
            get => _DefImageAppDerivedName;
            set
            {
                _DefImageAppDerivedName = value;
                DataContextChangedState = true;
                OnPropertyChanged("DefImageAppDerivedName");
            }
        }

        /// <summary>
        /// Gets or sets the DefImageAppIcon
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public BitmapImage DefImageAppIcon
        {
            // The icon is UI-only and sets no DataContextChangedState. A BitmapImage created on
            // another thread must be frozen before a view on the UI thread can show it.
            get => _DefImageAppIcon;
            set
            {
                _DefImageAppIcon = value;
                OnPropertyChanged("DefImageAppIcon");
            }
        }

        /// <summary>
        /// Gets or sets the DefImageAppPath
        /// </summary>
        public string DefImageAppPath
        {
            get => _DefImageAppPath;
            set
            {
                _DefImageAppPath = value;
                DataContextChangedState = true;
                OnPropertyChanged("DefImageAppPath");
            }
        }

        /// <summary>
        /// Gets or sets the DefMovieApp
        /// </summary>
        public string DefMovieApp
        {
            get => _DefMovieApp;
            set
            {
                _DefMovieApp = value;
                DataContextChangedState = true;
                OnPropertyChanged("DefMovieApp");
            }
        }

        /// <summary>
        /// Gets or sets the DefMovieAppDerivedName
        /// </summary>
        public string DefMovieAppDerivedName
        {
            get => _DefMovieAppDerivedName;
            set
            {
                _DefMovieAppDerivedName = value;
                DataContextChangedState = true;
                OnPropertyChanged("DefMovieAppDerivedName");
            }
        }

        /// <summary>
        /// Gets or sets the DefMovieAppIcon
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public BitmapImage DefMovieAppIcon
        {
            get => _DefMovieAppIcon;
            set
            {
                _DefMovieAppIcon = value;
                OnPropertyChanged("DefMovieAppIcon");
            }
        }

        /// <summary>
        /// Gets or sets the DefMovieAppPath
        /// </summary>
        public string DefMovieAppPath
        {
            get => _DefMovieAppPath;
            set
            {
                _DefMovieAppPath = value;
                DataContextChangedState = true;
                OnPropertyChanged("DefMovieAppPath");
            }
        }

        /// <summary>
        /// Gets or sets the DefPDFApp
        /// </summary>
        public string DefPDFApp
        {
            get => _DefPDFApp;
            set
            {
                _DefPDFApp = value;
                DataContextChangedState = true;
                OnPropertyChanged("DefPDFApp");
            }
        }

        /// <summary>
        /// Gets or sets the DefPDFAppDerivedName
        /// </summary>
        public string DefPDFAppDerivedName
        {
            get => _DefPDFAppDerivedName;
            set
            {
                _DefPDFAppDerivedName = value;
                DataContextChangedState = true;
                OnPropertyChanged("DefPDFAppDerivedName");
            }
        }

        /// <summary>
        /// Gets or sets the DefPDFAppIcon
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public BitmapImage DefPDFAppIcon
        {
            get => _DefPDFAppIcon;
            set
            {
                _DefPDFAppIcon = value;
                OnPropertyChanged("DefPDFAppIcon");
            }
        }

        /// <summary>
        /// Gets or sets the DefPDFAppPath
        /// </summary>
        public string DefPDFAppPath
        {
            get => _DefPDFAppPath;
            set
            {
                _DefPDFAppPath = value;
                DataContextChangedState = true;
                OnPropertyChanged("DefPDFAppPath");
            }
        }

        /// <summary>
        /// Gets or sets the DefTextApp
        /// </summary>
        public string DefTextApp
        {
            get => _DefTextApp;
            set
            {
                _DefTextApp = value;
                DataContextChangedState = true;
                OnPropertyChanged("DefTextApp");
            }
        }

        /// <summary>
        /// Gets or sets the DefTextAppDerivedName
        /// </summary>
        public string DefTextAppDerivedName
        {
            get => _DefTextAppDerivedName;
            set
            {
                _DefTextAppDerivedName = value;
                DataContextChangedState = true;
                OnPropertyChanged("DefTextAppDerivedName");
            }
        }

        /// <summary>
        /// Gets or sets the DefTextAppIcon
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public BitmapImage DefTextAppIcon
        {
            get => _DefTextAppIcon;
            set
            {
                _DefTextAppIcon = value;
                OnPropertyChanged("DefTextAppIcon");
            }
        }

        /// <summary>
        /// Gets or sets the DefTextAppPath
        /// </summary>
        public string DefTextAppPath
        {
            get => _DefTextAppPath;
            set
            {
                _DefTextAppPath = value;
                DataContextChangedState = true;
                OnPropertyChanged("DefTextAppPath");
            }
        }

        /// <summary>
        /// Gets or sets the DisableCloudNewWarning
        /// </summary>
        public bool DisableCloudNewWarning
        {
            get => _disableCloudNewWarning;
            set
            {
                _disableCloudNewWarning = value;
                DataContextChangedState = true;
                OnPropertyChanged("DisableCloudNewWarning");
            }
        }

        /// <summary>
        /// Gets or sets the DisableUpdateUIStatuses
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public bool DisableUpdateUIStatuses
        {
            // UI-only: unlike DisableWarningGroupStart and DisableCloudNewWarning, it is not
            // persisted and sets no DataContextChangedState.
            get => _disableUpdateUIStatuses;
            set
            {
                _disableUpdateUIStatuses = value;
                OnPropertyChanged("DisableUpdateUIStatuses");
            }
        }

        /// <summary>
        /// Gets or sets the DisableWarningGroupStart
        /// </summary>
        public bool DisableWarningGroupStart
        {
            get => _disableWarningGroupStart;
            set
            {
                _disableWarningGroupStart = value;
                DataContextChangedState = true;
                OnPropertyChanged("DisableWarningGroupStart");
            }
        }

        /// <summary>
        /// Gets or sets the DropBoxToken
        /// </summary>
        public string DropBoxToken
        {
            // A persisted setting like CloudEncryptionKey: it is part of the model's JSON, and
            // every assignment sets DataContextChangedState.
            get => _DropBoxToken;
            set
            {
                _DropBoxToken = value;
                DataContextChangedState = true;
                OnPropertyChanged("DropBoxToken");
            }
        }

        /// <summary>
        /// Gets or sets the EditorCodeFold
        /// </summary>
        public bool EditorCodeFold
        {
            get => _EditorCodeFold;
            set
            {
                _EditorCodeFold = value;
                DataContextChangedState = true;
                OnPropertyChanged("EditorCodeFold");
            }
        }

        /// <summary>
        /// Gets or sets the EditorEnableRectangularSelection
        /// </summary>
        public bool EditorEnableRectangularSelection
        {
            get => _editorEnableRectangularSelection;
            set
            {
                _editorEnableRectangularSelection = value;
                DataContextChangedState = true;
                OnPropertyChanged("EditorEnableRectangularSelection");
            }
        }

        /// <summary>
        /// Gets or sets the EditorEnableTextDragDrop
        /// </summary>
        public bool EditorEnableTextDragDrop
        {
            get => _editorEnableTextDragDrop;
            set
            {
                _editorEnableTextDragDrop = value;
                DataContextChangedState = true;
                OnPropertyChanged("EditorEnableTextDragDrop");
            }
        }

        /// <summary>
        /// Gets or sets the EditorHighlightCurrentLine
        /// </summary>
        public bool EditorHighlightCurrentLine
        {
            get => _editorHighlightCurrentLine;
            set
            {
                _editorHighlightCurrentLine = value;
                DataContextChangedState = true;
                OnPropertyChanged("EditorHighlightCurrentLine");
            }
        }

        /// <summary>
        /// Gets or sets the EditorIdentSpaces
        /// </summary>
        public bool EditorIdentSpaces
        {
            get => _EditorIdentSpaces;
            set
            {
                _EditorIdentSpaces = value;
                DataContextChangedState = true;
                OnPropertyChanged("EditorIdentSpaces");
            }
        }

        /// <summary>
        /// Gets or sets the EditorIndentNewLinesSame
        /// </summary>
        public bool EditorIndentNewLinesSame
        {
            get => _EditorIndentNewLinesSame;
            set
            {
                _EditorIndentNewLinesSame = value;
                DataContextChangedState = true;
                OnPropertyChanged("EditorIndentNewLinesSame");
            }
        }

        /// <summary>
        /// Gets or sets the EditorIndentWidth
        /// </summary>
        public int EditorIndentWidth
        {
            // Stored as given; a zero or negative width is not rejected here. The same holds for
            // EditorPageGuideColumn and EditorTabWidth.
            get => _EditorIndentWidth;
            set
            {
                _EditorIndentWidth = value;
                DataContextChangedState = true;
                OnPropertyChanged("EditorIndentWidth");
            }
        }

        /// <summary>
        /// Gets or sets the EditorItems
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public SortableBindingList<EditorMetaData> EditorItems
        {
            get
            {
                if (_editorItems == null)
                {
                    _editorItems = new SortableBindingList<EditorMetaData>();
                }
                return _editorItems;
            }
            set
            {
                if (_editorItems == value)
                    return;
                _editorItems = value;
                OnPropertyChanged("EditorItems");
            }
        }

        /// <summary>
        /// Gets or sets the EditorLineNum
        /// </summary>
        public bool EditorLineNum
        {
            get => _EditorLineNum;
            set
            {
                _EditorLineNum = value;
                DataContextChangedState = true;
                OnPropertyChanged("EditorLineNum");
            }
        }

        /// <summary>
        /// Gets or sets the EditorMatchBrac
        /// </summary>
        public bool EditorMatchBrac
        {
            get => _EditorMatchBrac;
            set
            {
                _EditorMatchBrac = value;
                DataContextChangedState = true;
                OnPropertyChanged("EditorMatchBrac");
            }
        }

        /// <summary>
        /// Gets or sets the EditorOpenIndex
        /// </summary>
        public bool EditorOpenIndex
        {
            get => _editorOpenIndex;
            set
            {
                _editorOpenIndex = value;
                DataContextChangedState = true;
                OnPropertyChanged("EditorOpenIndex");
            }
        }

        /// <summary>
        /// Gets or sets the EditorOpenIndexFileNames
        /// </summary>
        public string EditorOpenIndexFileNames
        {
            get => _editorOpenIndexFileNames;
            set
            {
                _editorOpenIndexFileNames = value;
                DataContextChangedState = true;
                OnPropertyChanged("EditorOpenIndexFileNames");
            }
        }

        /// <summary>
        /// Gets or sets the EditorPageGuide
        /// </summary>
        public bool EditorPageGuide
        {
            get => _EditorPageGuide;
            set
            {
                _EditorPageGuide = value;
                DataContextChangedState = true;
                OnPropertyChanged("EditorPageGuide");
            }
        }

        /// <summary>
        /// Gets or sets the EditorPageGuideColumn
        /// </summary>
        public int EditorPageGuideColumn
        {
            get => _EditorPageGuideColumn;
            set
            {
                _EditorPageGuideColumn = value;
                DataContextChangedState = true;
                OnPropertyChanged("EditorPageGuideColumn");
            }
        }

        /// <summary>
        /// Gets or sets the EditorPanelSelectedIndex
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public int EditorPanelSelectedIndex
        {
            get => _editorPanelSelectedIndex;
            set
            {
                _editorPanelSelectedIndex = value;
                OnPropertyChanged("EditorPanelSelectedIndex");
            }
        }

        /// <summary>
        /// Gets or sets the EditorSaveAuto
        /// </summary>
        public bool EditorSaveAuto
        {
            get => _EditorSaveAuto;
            set
            {
                _EditorSaveAuto = value;
                DataContextChangedState = true;
                OnPropertyChanged("EditorSaveAuto");
            }
        }

        /// <summary>
        /// Gets or sets the EditorShowInv
        /// </summary>
        public bool EditorShowInv
        {
            get => _EditorShowInv;
            set
            {
                _EditorShowInv = value;
                DataContextChangedState = true;
                OnPropertyChanged("EditorShowInv");
            }
        }

        /// <summary>
        /// Gets or sets the EditorTabStops
        /// </summary>
        public bool EditorTabStops
        {
            get => _EditorTabStops;
            set
            {
                _EditorTabStops = value;
                DataContextChangedState = true;
                OnPropertyChanged("EditorTabStops");
            }
        }

        /// <summary>
        /// Gets or sets the EditorTabWidth
        /// </summary>
        public int EditorTabWidth
        {
            get => _EditorTabWidth;
            set
            {
                _EditorTabWidth = value;
                DataContextChangedState = true;
                OnPropertyChanged("EditorTabWidth");
            }
        }

        /// <summary>
        /// Gets or sets the EditorWrapLine
        /// </summary>
        public bool EditorWrapLine
        {
            get => _EditorWrapLine;
            set
            {
                _EditorWrapLine = value;
                DataContextChangedState = true;
                OnPropertyChanged("EditorWrapLine");
            }
        }

        /// <summary>
        /// Gets or sets the ExtraDoesHaveEmail
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public bool ExtraDoesHaveEmail
        {
            get => _extraDoesHaveEmail;
            set
            {
                _extraDoesHaveEmail = value;
                OnPropertyChanged("ExtraDoesHaveEmail");
            }
        }

        /// <summary>
        /// Gets or sets the FTPTypesAll
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public ObservableCollection<string> FTPTypesAll
        {
            get
            {
                if (_FTPTypesAll == null)
                {
                    _FTPTypesAll = new ObservableCollection<string>();
                }
                return _FTPTypesAll;
            }
            set
            {
                if (_FTPTypesAll == value)
                    return;
                _FTPTypesAll = value;
                OnPropertyChanged("FTPTypesAll");
            }
        }

        /// <summary>
        /// Gets or sets the GeneralWorkingState
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public bool GeneralWorkingState
        {
            get => _GeneralWorkingState;
            set
            {
                // PropertyChanged goes out before the event is published, so bindings update
                // before the subscriber runs. The event is published on every assignment, even
                // when the value does not change, and not at all while eventAggregator is null.
                _GeneralWorkingState = value;
                OnPropertyChanged("GeneralWorkingState");
                // The control panel passes the working state on to its server monitor.
                eventAggregator?.GetEvent<GeneralWorkingStateAggregator>().Publish(_GeneralWorkingState);
            }
        }

        /// <summary>
        /// Gets or sets the HostProperty
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public VirtualHosts HostProperty
        {
            get => _hostProperty;
            set
            {
                _hostProperty = value;
                OnPropertyChanged("HostProperty");
            }
        }

        /// <summary>
        /// Gets or sets the HostWebBroserProperty
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public VirtualHosts HostWebBroserProperty
        {
            get => _hostWebBroserProperty;
            set
            {
                _hostWebBroserProperty = value;
                OnPropertyChanged("HostWebBroserProperty");
            }
        }

        /// <summary>
        /// Gets or sets the ImagickEnabled
        /// </summary>
        public bool ImagickEnabled
        {
            get => _ImagickEnabled;
            set
            {
                _ImagickEnabled = value;
                DataContextChangedState = true;
                OnPropertyChanged("ImagickEnabled");
            }
        }

        /// <summary>
        /// Gets or sets the IsBonjourInstalled
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public bool IsBonjourInstalled
        {
            get => _isBonjourInstalled;
            set
            {
                _isBonjourInstalled = value;
                OnPropertyChanged("IsBonjourInstalled");
            }
        }

        /// <summary>
        /// Gets or sets the IsCloudEncrypted
        /// </summary>
        public bool IsCloudEncrypted
        {
            get => _IsCloudEncrypted;
            set
            {
                _IsCloudEncrypted = value;
                DataContextChangedState = true;
                OnPropertyChanged("IsCloudEncrypted");
            }
        }

        /// <summary>
        /// Gets or sets the IsCloudKeyOnDesktop
        /// </summary>
        public bool IsCloudKeyOnDesktop
        {
            get => _IsCloudKeyOnDesktop;
            set
            {
                _IsCloudKeyOnDesktop = value;
                DataContextChangedState = true;
                OnPropertyChanged("IsCloudKeyOnDesktop");
            }
        }

        /// <summary>
        /// Gets or sets the IsCloudPreventSleep
        /// </summary>
        public bool IsCloudPreventSleep
        {
            get => _IsCloudPreventSleep;
            set
            {
                _IsCloudPreventSleep = value;
                DataContextChangedState = true;
                OnPropertyChanged("IsCloudPreventSleep");
            }
        }

        /// <summary>
        /// Gets or sets the IsCloudProgress
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public bool IsCloudProgress
        {
            // IsCloudProgress and IsCloudWorking are independent flags; neither one sets the
            // other.
            get => _IsCloudProgress;
            set
            {
                _IsCloudProgress = value;
                OnPropertyChanged("IsCloudProgress");
            }
        }

        /// <summary>
        /// Gets or sets the IsCloudWorking
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public bool IsCloudWorking
        {
            get => _IsCloudWorking;
            set
            {
                _IsCloudWorking = value;
                OnPropertyChanged("IsCloudWorking");
            }
        }

        /// <summary>
        /// Gets or sets the IsMySQLServerOnline
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public bool IsMySQLServerOnline
        {
            // The online flags are UI state only; setting them starts or stops nothing.
            get => _IsMySQLServerOnline;
            set
            {
                _IsMySQLServerOnline = value;
                OnPropertyChanged("IsMySQLServerOnline");
            }
        }

        /// <summary>
        /// Gets or sets the IsWebServerOnline
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public bool IsWebServerOnline
        {
            get => _IsWebServerOnline;
            set
            {
                _IsWebServerOnline = value;
                OnPropertyChanged("IsWebServerOnline");
            }
        }

        /// <summary>
        /// Gets or sets the LastCheckBoxState
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public bool LastCheckBoxState
        {
            // LastCheckBoxState and SetTableIsCheckedLastState are separate flags; setting one
            // leaves the other unchanged.
            get => _LastCheckBoxState;
            set
            {
                _LastCheckBoxState = value;
                OnPropertyChanged("LastCheckBoxState");
            }
        }

        /// <summary>
        /// Gets or sets the MAMPPROLangauges
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public SortableBindingList<Languages> MAMPPROLangauges
        {
            get
            {
                if (_MAMPPROLangauges == null)
                {
                    _MAMPPROLangauges = new SortableBindingList<Languages>();
                }
                return _MAMPPROLangauges;
            }
            set
            {
                if (_MAMPPROLangauges == value)
                    return;
                _MAMPPROLangauges = value;
                OnPropertyChanged("MAMPPROLangauges");
            }
        }

        /// <summary>
        /// Gets or sets the MAMPPROSettingsSection
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public SortableBindingList<SettingsSectionMAMPPRO> MAMPPROSettingsSection
        {
            get
            {
                if (_MAMPPROSettingsSection == null)
                {
                    _MAMPPROSettingsSection = new SortableBindingList<SettingsSectionMAMPPRO>();
                }
                return _MAMPPROSettingsSection;
            }
            set
            {
                if (_MAMPPROSettingsSection == value)
                    return;
                _MAMPPROSettingsSection = value;
                OnPropertyChanged("MAMPPROSettingsSection");
            }
        }

        /// <summary>
        /// Gets or sets the MySQLDBVersion
        /// </summary>
        public int MySQLDBVersion
        {
            // MySQLDBVersion is persisted. MySQLDBVersionString and MySQLOldDBVersion are UI-only
            // and are not derived from it, so each has to be set on its own.
            get => _MySQLDBVersion;
            set
            {
                _MySQLDBVersion = value;
                DataContextChangedState = true;
                OnPropertyChanged("MySQLDBVersion");
            }
        }

        /// <summary>
        /// Gets or sets the MySQLDBVersionString
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string MySQLDBVersionString
        {
            get => _MySQLDBVersionString;
            set
            {
                _MySQLDBVersionString = value;
                OnPropertyChanged("MySQLDBVersionString");
            }
        }

        /// <summary>
        /// Gets or sets the MySQLMainDBVersionSource
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public SortableBindingList<MySQLVersionForAppSource> MySQLMainDBVersionSource
        {
            get
            {
                if (_MySQLMainDBVersionSource == null)
                {
                    _MySQLMainDBVersionSource = new SortableBindingList<MySQLVersionForAppSource>();
                }
                return _MySQLMainDBVersionSource;
            }
            set
            {
                if (_MySQLMainDBVersionSource == value)
                    return;
                _MySQLMainDBVersionSource = value;
                OnPropertyChanged("MySQLMainDBVersionSource");
            }
        }

        /// <summary>
        /// Gets or sets the MySQLOldDBVersion
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public int MySQLOldDBVersion
        {
            get => _MySQLOldDBVersion;
            set
            {
                _MySQLOldDBVersion = value;
                OnPropertyChanged("MySQLOldDBVersion");
            }
        }

        /// <summary>
        /// Gets or sets the MySQLVersionsDestination
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public SortableBindingList<MySQLAppSource> MySQLVersionsDestination
        {
            get
            {
                if (_MySQLVersionsDestination == null)
                {
                    _MySQLVersionsDestination = new SortableBindingList<MySQLAppSource>();
                }
                return _MySQLVersionsDestination;
            }
            set
            {
                if (_MySQLVersionsDestination == value)
                    return;
                _MySQLVersionsDestination = value;
                OnPropertyChanged("MySQLVersionsDestination");
            }
        }

        /// <summary>
        /// Gets or sets the MySQLVersionsSource
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public SortableBindingList<MySQLAppSource> MySQLVersionsSource
        {
            get
            {
                if (_MySQLVersionsSource == null)
                {
                    _MySQLVersionsSource = new SortableBindingList<MySQLAppSource>();
                }
                return _MySQLVersionsSource;
            }
            set
            {
                if (_MySQLVersionsSource == value)
                    return;
                _MySQLVersionsSource = value;
                OnPropertyChanged("MySQLVersionsSource");
            }
        }

        /// <summary>
        /// Gets or sets the NewVirtualHost
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public VirtualHosts NewVirtualHost
        {
            get => _newVirtualHost;
            set
            {
                _newVirtualHost = value;
                OnPropertyChanged("NewVirtualHost");
            }
        }

        /// <summary>
        /// Gets or sets the NginxLogFile
        /// </summary>
        public string NginxLogFile
        {
            get => _NginxLogFile;
            set
            {
                _NginxLogFile = value;
                DataContextChangedState = true;
                OnPropertyChanged("NginxLogFile");
            }
        }

        /// <summary>
        /// Gets or sets the NginxRelayProxy
        /// </summary>
        public bool NginxRelayProxy
        {
            get => _nginxRelayProxy;
            set
            {
                _nginxRelayProxy = value;
                DataContextChangedState = true;
                OnPropertyChanged("NginxRelayProxy");
            }
        }

        /// <summary>
        /// Gets or sets the NotifyErrors
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public int NotifyErrors
        {
            // Set by callers. Nothing here keeps it in step with the messages that Error and the
            // indexer read.
            get => _NotifyErrors;
            set
            {
                _NotifyErrors = value;
                OnPropertyChanged("NotifyErrors");
            }
        }

        /// <summary>
        /// Gets or sets the OAuthEnabled
        /// </summary>
        public bool OAuthEnabled
        {
            get => _OAuthEnabled;
            set
            {
                _OAuthEnabled = value;
                DataContextChangedState = true;
                OnPropertyChanged("OAuthEnabled");
            }
        }

        /// <summary>
        /// Gets or sets the OpenWithMenuItemsImage
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public ObservableCollection<DefaultApplicationHandler> OpenWithMenuItemsImage
        {
            // ObservableCollection reports its own item changes; this setter only reports a new
            // instance, and the getter never returns null.
            get
            {
                if (_OpenWithMenuItemsImage == null)
                {
                    _OpenWithMenuItemsImage = new ObservableCollection<DefaultApplicationHandler>();
                }
                return _OpenWithMenuItemsImage;
            }
            set
            {
                if (_OpenWithMenuItemsImage == value)
                    return;
                _OpenWithMenuItemsImage = value;
                OnPropertyChanged("OpenWithMenuItemsImage");
            }
        }

        /// <summary>
        /// Gets or sets the OpenWithMenuItemsMovie
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public ObservableCollection<DefaultApplicationHandler> OpenWithMenuItemsMovie
        {
            get
            {
                if (_OpenWithMenuItemsMovie == null)
                {
                    _OpenWithMenuItemsMovie = new ObservableCollection<DefaultApplicationHandler>();
                }
                return _OpenWithMenuItemsMovie;
            }
            set
            {
                if (_OpenWithMenuItemsMovie == value)
                    return;
                _OpenWithMenuItemsMovie = value;
                OnPropertyChanged("OpenWithMenuItemsMovie");
            }
        }

        /// <summary>
        /// Gets or sets the OpenWithMenuItemsPDF
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public ObservableCollection<DefaultApplicationHandler> OpenWithMenuItemsPDF
        {
            get
            {
                if (_OpenWithMenuItemsPDF == null)
                {
                    _OpenWithMenuItemsPDF = new ObservableCollection<DefaultApplicationHandler>();
                }
                return _OpenWithMenuItemsPDF;
            }
            set
            {
                if (_OpenWithMenuItemsPDF == value)
                    return;
                _OpenWithMenuItemsPDF = value;
                OnPropertyChanged("OpenWithMenuItemsPDF");
            }
        }

        /// <summary>
        /// Gets or sets the OpenWithMenuItemsText
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public ObservableCollection<DefaultApplicationHandler> OpenWithMenuItemsText
        {
            get
            {
                if (_OpenWithMenuItemsText == null)
                {
                    _OpenWithMenuItemsText = new ObservableCollection<DefaultApplicationHandler>();
                }
                return _OpenWithMenuItemsText;
            }
            set
            {
                if (_OpenWithMenuItemsText == value)
                    return;
                _OpenWithMenuItemsText = value;
                OnPropertyChanged("OpenWithMenuItemsText");
            }
        }

        /// <summary>
        /// Gets or sets the PathToMySQLDatabase
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string PathToMySQLDatabase
        {
            get => _PathToMySQLDatabase;
            set
            {
                _PathToMySQLDatabase = value;
                OnPropertyChanged("PathToMySQLDatabase");
            }
        }

        /// <summary>
        /// Gets or sets the PerlPathEnabled
        /// </summary>
        public bool PerlPathEnabled
        {
            get => _PerlPathEnabled;
            set
            {
                _PerlPathEnabled = value;
                DataContextChangedState = true;
                OnPropertyChanged("PerlPathEnabled");
            }
        }

        /// <summary>
        /// Gets or sets the PublicIPAddresses
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public SortableBindingList<string> PublicIPAddresses
        {
            get
            {
                if (_publicIPAddresses == null)
                {
                    _publicIPAddresses = new SortableBindingList<string>();
                }
                return _publicIPAddresses;
            }
            set
            {
                if (_publicIPAddresses == value)
                    return;
                _publicIPAddresses = value;
                OnPropertyChanged("PublicIPAddresses");
            }
        }

        /// <summary>
        /// Gets or sets the PythonPathEnabled
        /// </summary>
        public bool PythonPathEnabled
        {
            get => _PythonPathEnabled;
            set
            {
                _PythonPathEnabled = value;
                DataContextChangedState = true;
                OnPropertyChanged("PythonPathEnabled");
            }
        }

        /// <summary>
        /// Gets or sets the RemoteIsProgressDeterminate
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public bool RemoteIsProgressDeterminate
        {
            // Note the sense: true here means determinate, while
            // AutoInstallProgressIsIndeterminate is true for the opposite state.
            get => _remoteIsProgressDeterminate;
            set
            {
                _remoteIsProgressDeterminate = value;
                OnPropertyChanged("RemoteIsProgressDeterminate");
            }
        }

        /// <summary>
        /// Gets or sets the RemoteMessagesCaption
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string RemoteMessagesCaption
        {
            get => _RemoteMessagesCaption;
            set
            {
                _RemoteMessagesCaption = value;
                OnPropertyChanged("RemoteMessagesCaption");
            }
        }

        /// <summary>
        /// Gets or sets the RemoteMessagesDetails
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string RemoteMessagesDetails
        {
            get => _RemoteMessagesDetails;
            set
            {
                _RemoteMessagesDetails = value;
                OnPropertyChanged("RemoteMessagesDetails");
            }
        }

        /// <summary>
        /// Gets or sets the RemoteProgressCount
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public int RemoteProgressCount
        {
            get => _RemoteProgressCount;
            set
            {
                _RemoteProgressCount = value;
                OnPropertyChanged("RemoteProgressCount");
            }
        }

        /// <summary>
        /// Gets or sets the RemoteProgressMax
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public int RemoteProgressMax
        {
            // RemoteProgressMin, Max and Count are stored without checks against one another; a
            // count of 7 with a maximum of 5 is kept as is.
            get => _RemoteProgressMax;
            set
            {
                _RemoteProgressMax = value;
                OnPropertyChanged("RemoteProgressMax");
            }
        }

        /// <summary>
        /// Gets or sets the RemoteProgressMin
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public int RemoteProgressMin
        {
            get => _RemoteProgressMin;
            set
            {
                _RemoteProgressMin = value;
                OnPropertyChanged("RemoteProgressMin");
            }
        }

        /// <summary>
        /// Gets or sets the RemoteProgressVisible
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public bool RemoteProgressVisible
        {
            get => _remoteProgressVisible;
            set
            {
                _remoteProgressVisible = value;
                OnPropertyChanged("RemoteProgressVisible");
            }
        }

        /// <summary>
        /// Gets or sets the RubyPathEnabled
        /// </summary>
        public bool RubyPathEnabled
        {
            get => _RubyPathEnabled;
            set
            {
                _RubyPathEnabled = value;
                DataContextChangedState = true;
                OnPropertyChanged("RubyPathEnabled");
            }
        }

        /// <summary>
        /// Gets or sets the SelectedHostForRemoteCopy
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public VirtualHosts SelectedHostForRemoteCopy
        {
            get => _SelectedHostForRemoteCopy;
            set
            {
                _SelectedHostForRemoteCopy = value;
                OnPropertyChanged("SelectedHostForRemoteCopy");
            }
        }

        /// <summary>
        /// Gets or sets the SelectedRecentHost
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public RecentVirtualHost SelectedRecentHost
        {
            get => _SelectedRecentHost;
            set
            {
                // A null selection updates bindings but publishes nothing. There is no equality
                // test, so choosing the same recent host twice publishes twice.
                _SelectedRecentHost = value;
                OnPropertyChanged("SelectedRecentHost");
                // The recent hosts list selects its host through the control panel's subscriber.
                if (_SelectedRecentHost != null)
                    eventAggregator?.GetEvent<RecentVirtualHostSelectionChangedAggregator>().Publish(_SelectedRecentHost);
            }
        }

        /// <summary>
        /// Gets or sets the SelectedTabHostsPage
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public int SelectedTabHostsPage
        {
            get => _SelectedTabHostsPage;
            set
            {
                _SelectedTabHostsPage = value;
                OnPropertyChanged("SelectedTabHostsPage");
            }
        }

        /// <summary>
        /// Gets or sets the SelectedTabIndex
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public int SelectedTabIndex
        {
            get => _selectedTabIndex;
            set
            {
                _selectedTabIndex = value;
                OnPropertyChanged("SelectedTabIndex");
            }
        }

        /// <summary>
        /// Gets or sets the SelectedVirtualHost
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public VirtualHosts SelectedVirtualHost
        {
            get => _SelectedVirtualHost;
            set
            {
                // Selections made before finishedInitializationForRecentHosts is true are not
                // published, and a null selection never is. Bindings are notified in both cases.
                // Choosing the same host again publishes it again.
                _SelectedVirtualHost = value;
                OnPropertyChanged("SelectedVirtualHost");
                // Once the start is done, a chosen host goes to the recent hosts through the
                // control panel's subscriber.
                if (finishedInitializationForRecentHosts && value != null)
                    eventAggregator?.GetEvent<SelectHostInUIEventAggregator>().Publish(value);
            }
        }

        /// <summary>
        /// Gets or sets the ServiceAccounts
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public SortableBindingList<string> ServiceAccounts
        {
            get
            {
                if (_ServiceAccounts == null)
                {
                    _ServiceAccounts = new SortableBindingList<string>();
                }
                return _ServiceAccounts;
            }
            set
            {
                if (_ServiceAccounts == value)
                    return;
                _ServiceAccounts = value;
                OnPropertyChanged("ServiceAccounts");
            }
        }

        /// <summary>
        /// Gets or sets the SetTableIsCheckedLastState
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public bool SetTableIsCheckedLastState
        {
            get => _SetTableIsCheckedLastState;
            set
            {
                _SetTableIsCheckedLastState = value;
                OnPropertyChanged("SetTableIsCheckedLastState");
            }
        }

        /// <summary>
        /// Gets or sets the ShowBuy
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public bool ShowBuy
        {
            get => _showBuy;
            set
            {
                _showBuy = value;
                OnPropertyChanged("ShowBuy");
            }
        }

        /// <summary>
        /// Gets or sets the TablesCollection
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public ObservableCollectionEx<Tables> TablesCollection
        {
            get
            {
                if (_TablesCollection == null)
                {
                    _TablesCollection = new ObservableCollectionEx<Tables>();
                }
                return _TablesCollection;
            }
            set
            {
                if (_TablesCollection == value)
                    return;
                _TablesCollection = value;
                OnPropertyChanged("TablesCollection");
            }
        }

        /// <summary>
        /// Gets or sets the TidyEnabled
        /// </summary>
        public bool TidyEnabled
        {
            get => _TidyEnabled;
            set
            {
                _TidyEnabled = value;
                DataContextChangedState = true;
                OnPropertyChanged("TidyEnabled");
            }
        }

        /// <summary>
        /// Gets or sets the TopMenuItems
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public ObservableCollection<PHPMenuItemViewModel> TopMenuItems
        {
            get
            {
                if (_TopMenuItems == null)
                {
                    _TopMenuItems = new ObservableCollection<PHPMenuItemViewModel>();
                }
                return _TopMenuItems;
            }
            set
            {
                if (_TopMenuItems == value)
                    return;
                _TopMenuItems = value;
                OnPropertyChanged("TopMenuItems");
            }
        }

        /// <summary>
        /// Gets or sets the TransferMessages
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string TransferMessages
        {
            get => _TransferMessages;
            set
            {
                _TransferMessages = value;
                OnPropertyChanged("TransferMessages");
            }
        }

        /// <summary>
        /// Gets or sets the dgHostsDataGrid
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public DataGrid dgHostsDataGrid
        {
            // The model holds a reference to the hosts DataGrid control itself. [JsonIgnore] keeps
            // the control out of the model's JSON.
            get => _dgHostsDataGrid;
            set
            {
                _dgHostsDataGrid = value;
                OnPropertyChanged("dgHostsDataGrid");
            }
        }

        /// <summary>
        /// Gets or sets the logmemcache
        /// </summary>
        public string logmemcache
        {
            get => _logmemcache;
            set
            {
                _logmemcache = value;
                DataContextChangedState = true;
                OnPropertyChanged("logmemcache");
            }
        }

        /// <summary>
        /// Gets or sets the memcacheLogType
        /// </summary>
        public long memcacheLogType
        {
            // Stored as a long with no check against MemcacheLogTypesList. Any value is kept and
            // sets DataContextChangedState; memcacheMemoryType follows the same rule.
            get => _memcacheLogType;
            set
            {
                _memcacheLogType = value;
                DataContextChangedState = true;
                OnPropertyChanged("memcacheLogType");
            }
        }

        /// <summary>
        /// Gets or sets the memcacheMemoryType
        /// </summary>
        public long memcacheMemoryType
        {
            get => _memcacheMemoryType;
            set
            {
                _memcacheMemoryType = value;
                DataContextChangedState = true;
                OnPropertyChanged("memcacheMemoryType");
            }
        }

        /// <summary>
        /// Gets or sets the phpVersionsFromRepository
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public ObservableCollection<PHPVersion> phpVersionsFromRepository
        {
            // Never null on read. Item changes are reported by the ObservableCollection; only
            // assigning a different instance raises PropertyChanged here.
            get
            {
                if (_phpVersionsFromRepository == null)
                {
                    _phpVersionsFromRepository = new ObservableCollection<PHPVersion>();
                }
                return _phpVersionsFromRepository;
            }
            set
            {
                if (_phpVersionsFromRepository == value)
                    return;
                _phpVersionsFromRepository = value;
                OnPropertyChanged("phpVersionsFromRepository");
            }
        }

        /// <summary>
        /// Gets or sets the remoteProtocolChanged
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public bool remoteProtocolChanged
        {
            // A UI-only flag. Nothing here clears it, so the code that sets it also has to reset
            // it.
            get => _remoteProtocolChanged;
            set
            {
                _remoteProtocolChanged = value;
                OnPropertyChanged("remoteProtocolChanged");
            }
        }

        /// <summary>
        /// Gets or sets the MemcacheMemoryTypesList
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public ObservableCollection<memcacheMemoryTypes> MemcacheMemoryTypesList
        {
            get
            {
                if (_MemcacheMemoryTypesList == null)
                {
                    _MemcacheMemoryTypesList = new ObservableCollection<memcacheMemoryTypes>();
                }
                return _MemcacheMemoryTypesList;
            }
            set
            {
                if (_MemcacheMemoryTypesList == value)
                    return;
                _MemcacheMemoryTypesList = value;
                OnPropertyChanged("MemcacheMemoryTypesList");
            }
        }

        /// <summary>
        /// Gets or sets the MemcacheLogTypesList
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public ObservableCollection<memcacheLogTypes> MemcacheLogTypesList
        {
            get
            {
                if (_MemcacheLogTypesList == null)
                {
                    _MemcacheLogTypesList = new ObservableCollection<memcacheLogTypes>();
                }
                return _MemcacheLogTypesList;
            }
            set
            {
                if (_MemcacheLogTypesList == value)
                    return;
                _MemcacheLogTypesList = value;
                OnPropertyChanged("MemcacheLogTypesList");
            }
        }

        /// <summary>
        /// Gets or sets the TelnetResponseText
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string TelnetResponseText
        {
            get => _TelnetResponseText;
            set
            {
                _TelnetResponseText = value;
                OnPropertyChanged("TelnetResponseText");
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Commands raise no PropertyChanged, so each must be assigned before a view binds to it; a
        /// command set later is not seen by an existing binding. A command never assigned stays
        /// null, and a control bound to it does nothing.
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public ICommand AddAliasCommand
        {
            get { return _AddAliasCommand; }
            set { _AddAliasCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand AddAssetCommand
        {
            get { return _AddAssetCommand; }
            set { _AddAssetCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand AddExtraToVirtualHostCommand
        {
            get { return _addExtraToVirtualHostCommand; }
            set { _addExtraToVirtualHostCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand AddNewDatabaseCommand
        {
            get { return _AddNewDatabaseCommand; }
            set { _AddNewDatabaseCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand AddNewHostCommand
        {
            get { return _AddNewHostCommand; }
            set { _AddNewHostCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand AddPHPVersionsCommand
        {
            get { return _addPHPVersionsCommand; }
            set { _addPHPVersionsCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand ApacheServerToggleCommand
        {
            get { return _ApacheServerToggleCommand; }
            set { _ApacheServerToggleCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand CancelCloudOperationCommand
        {
            get { return _cancelCloudOperationCommand; }
            set { _cancelCloudOperationCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand CancelRemoteOperationCommand
        {
            get { return _cancelRemoteOperationCommand; }
            set { _cancelRemoteOperationCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand ChangeMySQLPasswordCommand
        {
            get { return _changeMySQLPasswordCommand; }
            set { _changeMySQLPasswordCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand ChangeRemoteProtocolCommand
        {
            get { return _ChangeRemoteProtocolCommand; }
            set { _ChangeRemoteProtocolCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand ChangedCloudActiveCommand
        {
            get { return _ChangedCloudActiveCommand; }
            set { _ChangedCloudActiveCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand ChangedCloudEncryptionCommand
        {
            get { return _ChangedCloudEncryptionCommand; }
            set { _ChangedCloudEncryptionCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand CheckedDatabaseVirtualHostCommand
        {
            get { return _checkedDatabaseVirtualHostCommand; }
            set { _checkedDatabaseVirtualHostCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand CheckedTableOnVirtualHostCommand
        {
            get { return _CheckedTableOnVirtualHostCommand; }
            set { _CheckedTableOnVirtualHostCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand ChooseEditorRootCommand
        {
            get { return _chooseEditorRootCommand; }
            set { _chooseEditorRootCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand ChooseHostDocumentRootCommand
        {
            get { return _chooseHostDocumentRootCommand; }
            set { _chooseHostDocumentRootCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand ChooseSSLChainCertificateCommand
        {
            get { return _chooseSSLChainCertificateCommand; }
            set { _chooseSSLChainCertificateCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand CloudSetEncryption
        {
            get { return _CloudSetEncryption; }
            set { _CloudSetEncryption = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand CommandCloudDelete
        {
            get { return _CommandCloudDelete; }
            set { _CommandCloudDelete = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand CommandCloudLoad
        {
            get { return _CommandCloudLoad; }
            set { _CommandCloudLoad = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand CommandCloudLoadDesktop
        {
            get { return _CommandCloudLoadDesktop; }
            set { _CommandCloudLoadDesktop = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand CommandCloudResolveName
        {
            get { return _CommandCloudResolveName; }
            set { _CommandCloudResolveName = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand CommandCloudSave
        {
            get { return _CommandCloudSave; }
            set { _CommandCloudSave = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand CommandCloudSaveDesktop
        {
            get { return _CommandCloudSaveDesktop; }
            set { _CommandCloudSaveDesktop = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand DetectRemoteDocumentRootCommand
        {
            get { return _DetectRemoteDocumentRootCommand; }
            set { _DetectRemoteDocumentRootCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand DynDNSServerToggleCommand
        {
            get { return _DynDNSServerToggleCommand; }
            set { _DynDNSServerToggleCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand EditPHPIniTemplateCommand
        {
            get { return _editPHPIniTemplateCommand; }
            set { _editPHPIniTemplateCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand EditorResetZoomCommand
        {
            get { return _editorResetZoomCommand; }
            set { _editorResetZoomCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand EditorZoomInCommand
        {
            get { return _editorZoomInCommand; }
            set { _editorZoomInCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand EditorZoomOutCommand
        {
            get { return _editorZoomOutCommand; }
            set { _editorZoomOutCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand ExchangePortsCommand
        {
            get { return _exchangePortsCommand; }
            set { _exchangePortsCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand FindFreePortsCommand
        {
            get { return _findFreePortsCommand; }
            set { _findFreePortsCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand ImportRemoteCommand
        {
            get { return _ImportRemoteCommand; }
            set { _ImportRemoteCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand InsertVirtualHostCommand
        {
            get { return _insertVirtualHostCommand; }
            set { _insertVirtualHostCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand MemcachedServerToggleCommand
        {
            get { return _MemcachedServerToggleCommand; }
            set { _MemcachedServerToggleCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand MySQLServerToggleCommand
        {
            get { return _MySQLServerToggleCommand; }
            set { _MySQLServerToggleCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand NginxServerToggleCommand
        {
            get { return _NginxServerToggleCommand; }
            set { _NginxServerToggleCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand OpenCloudLogCommand
        {
            get { return _OpenCloudLogCommand; }
            set { _OpenCloudLogCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand OpenDBDirectoryShellCommand
        {
            get { return _openDBDirectoryShellCommand; }
            set { _openDBDirectoryShellCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand OpenEmailUrlOnSystemCommand
        {
            get { return _openEmailUrlOnSystemCommand; }
            set { _openEmailUrlOnSystemCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand OpenHostInWebBrowserCommand
        {
            get { return _openHostInWebBrowserCommand; }
            set { _openHostInWebBrowserCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand OpenOverViewWindowCommand
        {
            get { return _openOverViewWindowCommand; }
            set { _openOverViewWindowCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand OpenPHPInfoPageCommand
        {
            get { return _openPHPInfoPageCommand; }
            set { _openPHPInfoPageCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand OpenPHPMyAdminCommand
        {
            get { return _openPHPMyAdminCommand; }
            set { _openPHPMyAdminCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand OpenRemotePublicURLCommand
        {
            get { return _OpenRemotePublicURLCommand; }
            set { _OpenRemotePublicURLCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand OpenUrlInBrowserCommand
        {
            get { return _openUrlInBrowserCommand; }
            set { _openUrlInBrowserCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand OpenWithDefaultImageAppCommand
        {
            get { return _openWithDefaultImageAppCommand; }
            set { _openWithDefaultImageAppCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand OpenWithDefaultMovieAppCommand
        {
            get { return _openWithDefaultMovieAppCommand; }
            set { _openWithDefaultMovieAppCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand OpenWithDefaultPDFAppCommand
        {
            get { return _openWithDefaultPDFAppCommand; }
            set { _openWithDefaultPDFAppCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand OpenWithDefaultTextAppCommand
        {
            get { return _openWithDefaultTextAppCommand; }
            set { _openWithDefaultTextAppCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand PublishRemoteCommand
        {
            get { return _PublishRemoteCommand; }
            set { _PublishRemoteCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand RemoteCopyCommand
        {
            get { return _RemoteCopyCommand; }
            set { _RemoteCopyCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand RemoveAliasCommand
        {
            get { return _RemoveAliasCommand; }
            set { _RemoveAliasCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand RemoveAssetCommand
        {
            get { return _RemoveAssetCommand; }
            set { _RemoveAssetCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand RemoveDatabaseCommand
        {
            get { return _RemoveDatabaseCommand; }
            set { _RemoveDatabaseCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand RemoveHostCommand
        {
            get { return _RemoveHostCommand; }
            set { _RemoveHostCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand RemoveInstalledPackageCommand
        {
            get { return _removeInstalledPackageCommand; }
            set { _removeInstalledPackageCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand SMTPServerToggleCommand
        {
            get { return _SMTPServerToggleCommand; }
            set { _SMTPServerToggleCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand SelectMenuImageAppCommand
        {
            get { return _selectMenuImageAppCommand; }
            set { _selectMenuImageAppCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand SelectMenuMovieAppCommand
        {
            get { return _selectMenuMovieAppCommand; }
            set { _selectMenuMovieAppCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand SelectMenuPDFAppCommand
        {
            get { return _selectMenuPDFAppCommand; }
            set { _selectMenuPDFAppCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand SelectMenuTextAppCommand
        {
            get { return _selectMenuTextAppCommand; }
            set { _selectMenuTextAppCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand SetOptionsAllHostCommand
        {
            get { return _setOptionsAllHostCommand; }
            set { _setOptionsAllHostCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand ShowCloudChangeNameCommand
        {
            get { return _showCloudChangeNameCommand; }
            set { _showCloudChangeNameCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand ShowDocumentRootInShellCommand
        {
            get { return _showDocumentRootInShellCommand; }
            set { _showDocumentRootInShellCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand ShowEditorRootInShellCommand
        {
            get { return _showEditorRootInShellCommand; }
            set { _showEditorRootInShellCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand ValidateRemoteCredentialsCommand
        {
            get { return _ValidateRemoteCredentialsCommand; }
            set { _ValidateRemoteCredentialsCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand OpenMAMPViewerStoresPage
        {
            get { return _openMAMPViewerStoresPage; }
            set { _openMAMPViewerStoresPage = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand ChooseSSLCertificateCommand
        {
            get { return _chooseSSLCertificateCommand; }
            set { _chooseSSLCertificateCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand ChooseSSLKeyCommand
        {
            get { return _chooseSSLKeyCommand; }
            set { _chooseSSLKeyCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand DatabaseAddCommand
        {
            get { return _databaseAddCommand; }
            set { _databaseAddCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand DatabaseRemoveCommand
        {
            get { return _databaseRemoveCommand; }
            set { _databaseRemoveCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand OpenApacheLogCommand
        {
            get { return _OpenApacheLogCommand; }
            set { _OpenApacheLogCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand OpenDynamicDNSLogCommand
        {
            get { return _OpenDynamicDNSLogCommand; }
            set { _OpenDynamicDNSLogCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand OpenEmailLogCommand
        {
            get { return _OpenEmailLogCommand; }
            set { _OpenEmailLogCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand OpenExtraAdminInBrowserCommand
        {
            get { return _openExtraAdminInBrowserCommand; }
            set { _openExtraAdminInBrowserCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand OpenExtraInBrowserCommand
        {
            get { return _openExtraInBrowserCommand; }
            set { _openExtraInBrowserCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand OpenMemcachedLogCommand
        {
            get { return _OpenMemcachedLogCommand; }
            set { _OpenMemcachedLogCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand OpenMySQLLogCommand
        {
            get { return _OpenMySQLLogCommand; }
            set { _OpenMySQLLogCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand OpenNginxLogCommand
        {
            get { return _OpenNginxLogCommand; }
            set { _OpenNginxLogCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand OpenPHPLogCommand
        {
            get { return _OpenPHPLogCommand; }
            set { _OpenPHPLogCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand OpenSSLCreateCertificateWindowCommand
        {
            get { return _openSSLCreateCertificateWindowCommand; }
            set { _openSSLCreateCertificateWindowCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand OpenXDClientCommand
        {
            get { return _openXDClientCommand; }
            set { _openXDClientCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand ResetLayoutsCommand
        {
            get { return _resetLayoutsCommand; }
            set { _resetLayoutsCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand SelectApacheCommand
        {
            get { return _SelectApacheCommand; }
            set { _SelectApacheCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand SelectCloudCommand
        {
            get { return _SelectCloudCommand; }
            set { _SelectCloudCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand SelectDynamicDNSCommand
        {
            get { return _SelectDynamicDNSCommand; }
            set { _SelectDynamicDNSCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand SelectEditorCommand
        {
            get { return _SelectEditorCommand; }
            set { _SelectEditorCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand SelectEditorSettingsCommand
        {
            get { return _SelectEditorSettingsCommand; }
            set { _SelectEditorSettingsCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand SelectEmailCommand
        {
            get { return _SelectEmailCommand; }
            set { _SelectEmailCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand SelectHostsCommand
        {
            get { return _SelectHostsCommand; }
            set { _SelectHostsCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand SelectMemcachedCommand
        {
            get { return _SelectMemcachedCommand; }
            set { _SelectMemcachedCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand SelectMySQLCommand
        {
            get { return _SelectMySQLCommand; }
            set { _SelectMySQLCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand SelectNginxCommand
        {
            get { return _SelectNginxCommand; }
            set { _SelectNginxCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand SelectOpenWebStartCommand
        {
            get { return _SelectOpenWebStartCommand; }
            set { _SelectOpenWebStartCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand SelectPHPCommand
        {
            get { return _SelectPHPCommand; }
            set { _SelectPHPCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand SelectPerlCommand
        {
            get { return _SelectPerlCommand; }
            set { _SelectPerlCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand SelectPortsCommand
        {
            get { return _SelectPortsCommand; }
            set { _SelectPortsCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand SelectPythonCommand
        {
            get { return _SelectPythonCommand; }
            set { _SelectPythonCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand SelectRubyCommand
        {
            get { return _SelectRubyCommand; }
            set { _SelectRubyCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand SelectStartOrStopServersCommand
        {
            get { return _SelectStartOrStopServersCommand; }
            set { _SelectStartOrStopServersCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand SetMAMPPortsCommand
        {
            get { return _setMAMPPortsCommand; }
            set { _setMAMPPortsCommand = value; }
        }

        [NotMapped]
        [JsonIgnore]
        public ICommand SetStandardPortsCommand
        {
            get { return _setStandardPortsCommand; }
            set { _setStandardPortsCommand = value; }
        }

        /// <summary>
        /// Applies a host's pending cloud name (CloudNameForChangedHost) to its file on the cloud;
        /// the control panel's subscriber does the renaming.
        /// </summary>
        private void ResolveNameOfHostOnCloud(VirtualHosts obj)
        {
            // eventAggregator must already be set, because the call is made on it directly. The
            // host goes out as passed, null included.
            eventAggregator.GetEvent<ChangeFileNameOnCloudAggregator>().Publish(obj);
        }

        #endregion

        #region Change notification and IDataErrorInfo

        /// <summary>
        /// Raises PropertyChanged for the named property; nothing when no one listens.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The event is read into a local first, so a handler removed between the test and the
            // call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                // The setters pass their names as string literals, not through CallerMemberName. A
                // renamed property needs its string renamed too, or its bindings stop updating. A
                // null or empty name tells WPF bindings that every property changed.
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// All current messages of the model, a line each; null when there are none.
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string Error
        {
            get
            {
                // HasErrors decides first, so a model with no messages gives null, never an empty
                // string.
                if (!HasErrors)
                    return null;
                // Every message of every property goes into one string, in the dictionary's
                // enumeration order. For example, Name with two messages and Port with one give
                // three lines joined by Environment.NewLine; a property with an empty list adds no
                // line.
                return string.Join(Environment.NewLine, errors.Values.SelectMany(x => x));
            }
        }

        /// <summary>
        /// The messages of one property, a line each; null when it has none.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                List<string> propertyErrors;
                // The null test keeps a null name away from TryGetValue, which throws
                // ArgumentNullException for a null key; such a name gets null instead. A name
                // whose list is empty gives an empty string, not null, because string.Join of no
                // items is "".
                if (columnName != null && errors.TryGetValue(columnName, out propertyErrors))
                    return string.Join(Environment.NewLine, propertyErrors);
                // A property with no entry in errors has no messages, and the result is null.
                return null;
            }
        }

        #endregion
    }
}
