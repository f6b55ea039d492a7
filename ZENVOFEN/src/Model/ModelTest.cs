/*
 * Holds the settings and on-screen state for one configuration as a bindable object. Each property
 * keeps a backing field and raises PropertyChanged so WPF bindings refresh. Properties without
 * [NotMapped] are the ones Entity Framework maps to storage. [NotMapped] ones hold runtime lists,
 * installer data and UI-only text. Most mapped setters also set DataContextChangedState to true as
 * an unsaved-changes flag, but that flag only moves once the static finishedInitialization is
 * true. The constructor wires collection-change handlers so adding or removing hosts, PHP versions
 * or browsers also raises notifications.
 */
using GongSolutions.Wpf.DragDrop;
using MAMPCore.Model;
using MAMPCore.Utility;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.AvalonDock;

namespace ZENVOFEN.Model
{
    /// <summary>
    /// PropertyChanged is implemented by hand with no base class, so every setter passes its own
    /// name to OnPropertyChanged as a string literal. Renaming a property without updating that
    /// string leaves its bindings without refresh events.
    /// </summary>
    public class ModelTest : INotifyPropertyChanged
    {
        /// <summary>
        /// Being static, this one switch covers every instance. While it is false,
        /// DataContextChangedState drops every assignment, so setters run during loading leave the
        /// model unmarked. It has to be set to true after loading for later edits to register. As
        /// an auto-property, flipping it raises no event.
        /// </summary>
        public static bool finishedInitialization { get; set; }

        private System.Windows.Visibility _VisibilityInfoMessageForMampExtras;

        private MAMPInstallerData _installerData;
        /// <summary>
        /// UI-only value whose setter notifies but never touches DataContextChangedState, so
        /// toggling it does not count as an unsaved change.
        /// </summary>
        [NotMapped]
        public System.Windows.Visibility VisibilityInfoMessageForMampExtras
        {
            get
            {
                return _VisibilityInfoMessageForMampExtras;
            }
            set
            {
                _VisibilityInfoMessageForMampExtras = value;
                OnPropertyChanged("VisibilityInfoMessageForMampExtras");
            }
        }

        private void UpdateInfoVisibility()
        {
        }

        /// <summary>
        /// Plain holder with no notification: it stays null until assigned, and bindings already
        /// reading installerData do not see a new instance assigned later.
        /// </summary>
        [NotMapped]
        public MAMPInstallerData installerData
        {
            get
            {
                return _installerData;
            }
            set
            {
                _installerData = value;
            }
        }


        private ObservableCollection<PHPVersion> _phpVersionsList;
        /// <summary>
        /// Lazy collections like this one never return null, because the first get creates an empty
        /// collection. This setter stores without raising PropertyChanged, so a binding keeps
        /// showing the old collection until it reads the property again.
        /// </summary>
        [NotMapped]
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

            set
            {
                _phpVersionsList = value;
            }
        }
        private ObservableCollection<DNSProviders> _dnsModel;
        /// <summary>
        /// Same element type as DNSProvidersList but a separate backing field. The two collections
        /// are independent, and filling one leaves the other empty.
        /// </summary>
        [NotMapped]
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

            set
            {
                _dnsModel = value;
            }
        }
        private ObservableCollection<DNSProviders> _DNSProvidersList;
        [NotMapped]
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
            set
            {
                _DNSProvidersList = value;
            }
        }

        private ObservableCollection<VirtualHosts> _HostsCollection;
        [NotMapped]
        public ObservableCollection<VirtualHosts> HostsCollection
        {
            get
            {
                // The constructor reads this getter, so the collection created here on first
                // access is the instance that receives the constructor's change handler.
                if (_HostsCollection == null) _HostsCollection = new ObservableCollection<VirtualHosts>();
                return _HostsCollection;
            }

            set
            {
                // Assigning the same collection again is skipped without an event. A different
                // collection is stored and announced, but the constructor's CollectionChanged
                // handler stays on the old instance, so adds and removes on the new one no longer
                // mark the model changed.
                if (_HostsCollection != value)
                {
                    _HostsCollection = value;
                    OnPropertyChanged("HostsCollection");
                }
            }
        }

        private ObservableCollection<Browser> _BrowsersAll;
        /// <summary>
        /// Collects and holds all Browser Models
        /// </summary>
        [NotMapped]
        public ObservableCollection<Browser> BrowsersAll
        {
            get
            {
                // No lazy creation here. The constructor's null check supplies the first empty
                // collection, so this returns null only if null is assigned later.
                return _BrowsersAll;
            }
            set
            {
                _BrowsersAll = value;
                OnPropertyChanged("BrowsersAll");
            }
        }

        private ObservableCollection<SinglePackage> _installedPackagesList;
        /// <summary>
        /// Gets filled when the startup routine for checking for MAMP Extras is finished
        /// </summary>
        [NotMapped]
        public ObservableCollection<SinglePackage> InstalledPackagesList
        {
            get
            {
                if (_installedPackagesList == null) _installedPackagesList = new ObservableCollection<SinglePackage>();
                return _installedPackagesList;
            }
            // Unlike most lazy collections here, this setter notifies, so assigning a freshly
            // filled list refreshes bindings. Items added to the existing list raise no
            // InstalledPackagesList event, because no CollectionChanged handler is attached to it
            // in this class.
            set
            {
                _installedPackagesList = value;
                OnPropertyChanged("InstalledPackagesList");
            }
        }
        /// <summary>
        /// Nothing in this class subscribes ApacheModulesList_CollectionChanged to this collection.
        /// Whoever fills it must attach that handler for module changes to mark the model changed.
        /// </summary>
        private ObservableCollection<ApacheModule> _apacheModules;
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
        private ObservableCollection<PHPCacheVersions> _phpCacheVersions;
        [NotMapped]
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
            set
            {
                _phpCacheVersions = value;
            }
        }



        private ObservableCollection<PHPVersion> _phpVersions;
        [NotMapped]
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
            set
            {
                _phpVersions = value;
            }
        }

        /// <summary>
        /// Starts empty and is never filled here. The setter does not notify, so options must be
        /// added to the existing collection, or assigned before bindings first read it, to show up
        /// in a bound list.
        /// </summary>
        private ObservableCollection<String> _smtpSSLTypes;
        [NotMapped]
        public ObservableCollection<String> SmtpSSLTypes
        {
            get
            {
                if (_smtpSSLTypes == null)
                {
                    _smtpSSLTypes = new ObservableCollection<String>();

                }
                return _smtpSSLTypes;
            }
            set
            {
                _smtpSSLTypes = value;
            }
        }
        private ObservableCollection<PHPVersionBundle> _PHPVersionList;
        /// <summary>
        /// Holds all created PHP versions
        /// </summary>
        [NotMapped]
        public ObservableCollection<PHPVersionBundle> PHPVersionList
        {
            // Plain get and set with no lazy creation. The constructor creates the instance and
            // attaches a handler that re-raises PHPVersionList on every add, remove or reset.
            // Assigning a new collection replaces it silently and leaves that handler on the old
            // one.
            get { return _PHPVersionList; }
            set { _PHPVersionList = value; }
        }
        /// <summary>
        /// Kept apart from PHPVersionList with its own constructor handler, so items added to one
        /// never appear in the other.
        /// </summary>
        private ObservableCollection<PHPVersionBundle> _PHPVersionListHosts;
        [NotMapped]
        public ObservableCollection<PHPVersionBundle> PHPVersionListHosts
        {
            get { return _PHPVersionListHosts; }
            set { _PHPVersionListHosts = value; }
        }

        /// <summary>
        /// These four auto-properties hold runtime selections only: no notification, no mapping,
        /// and they stay null or at their default until assigned.
        /// </summary>
        [NotMapped]
        public VirtualHosts hostToBeInstalled { get; set; }
        [NotMapped]
        public EnumExtrasAction actionInstaller { get; set; }
        [NotMapped]
        public PackageInstalled singleSelectionPackage { get; set; }
        /// <summary>
        /// Stored only; nothing in this class invokes this callback.
        /// </summary>
        [NotMapped]
        public MAMPCore.Utility.ServiceHelper.HandleRequestWithObject requestCallbackToRemoveHost { get; set; }

        private bool _dataContextChanged;
        /// <summary>
        /// Unsaved-changes flag set by almost every mapped setter. The setter has no equality
        /// check, so after initialization every assignment raises an event, even true over true. An
        /// ordinary setter therefore fires two events: this one first, then its own.
        /// </summary>
        [NotMapped]
        public bool DataContextChangedState
        {
            get
            {
                return _dataContextChanged;
            }

            set
            {
                // Before initialization finishes, both true and false are dropped with no event.
                // So the flag cannot be cleared until finishedInitialization is true either.
                if (finishedInitialization)
                {
                    _dataContextChanged = value;
                    OnPropertyChanged("DataContextChangedState");
                }
            }
        }

        /// <summary>
        /// Excluded from mapping, yet its setter still marks the model changed, so renaming counts
        /// as an edit even though Name is not part of the mapped data.
        /// </summary>
        private string _Name;
        [NotMapped]
        public string Name
        {
            get
            {
                return _Name;
            }

            set
            {
                _Name = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("Name");
            }
        }


        /// <summary>
        /// Mapped but a plain auto-property: assigning it neither marks the model changed nor
        /// raises PropertyChanged.
        /// </summary>
        public Int64 id { get; set; }


        private int _apacheport;
        public int apacheport
        {
            get
            {
                return _apacheport;
            }

            // Pattern shared by the mapped setters below: store the value, set the changed flag,
            // then raise the property's own event. There is no range or equality check, so 0,
            // negative numbers or an unchanged value are all accepted. Even re-assigning the
            // current value, for example 80 over 80, marks the model changed.
            set
            {
                _apacheport = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("apacheport");
            }
        }

        private int _mysqlport;

        public int mysqlport
        {
            get
            {
                return _mysqlport;
            }

            set
            {
                _mysqlport = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("mysqlport");
            }
        }

        private int _sslport;

        public int sslport
        {
            get
            {
                return _sslport;
            }

            set
            {
                _sslport = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("sslport");
            }
        }

        /// <summary>
        /// Integer port kept apart from the text property smtpport further down; this class does
        /// not keep the two in sync.
        /// </summary>
        private int _smtpRelayPort;

        public int smtpRelayPort
        {
            get
            {
                return _smtpRelayPort;
            }

            set
            {
                _smtpRelayPort = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("smtpRelayPort");
            }
        }

        private string _DocumentRoot;

        public string DocumentRoot
        {
            get
            {
                return _DocumentRoot;
            }

            set
            {
                // Stored as given, with no path check. InvalidDocumentRoot is not computed from
                // this value anywhere in this class, so the two can disagree until something else
                // updates the flag.
                _DocumentRoot = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("DocumentRoot");
            }
        }

        /// <summary>
        /// The start, stop and startup options below are plain mapped bools. This class only stores
        /// them and raises events; each can be switched on or off independently of the others.
        /// </summary>
        private bool _SystemStartApacheMySQL;

        public bool SystemStartApacheMySQL
        {
            get
            {
                return _SystemStartApacheMySQL;
            }

            set
            {
                _SystemStartApacheMySQL = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("SystemStartApacheMySQL");
            }
        }

        private bool _StartWhenMAMPStart;

        public bool StartWhenMAMPStart
        {
            get
            {
                return _StartWhenMAMPStart;
            }

            set
            {
                _StartWhenMAMPStart = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("StartWhenMAMPStart");
            }
        }

        private bool _StopWhenMAMPStop;

        public bool StopWhenMAMPStop
        {
            get
            {
                return _StopWhenMAMPStop;
            }

            set
            {
                _StopWhenMAMPStop = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("StopWhenMAMPStop");
            }
        }

        private bool _OpenStartPageOnMAMPStart;

        public bool OpenStartPageOnMAMPStart
        {
            get
            {
                return _OpenStartPageOnMAMPStart;
            }

            set
            {
                _OpenStartPageOnMAMPStart = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("OpenStartPageOnMAMPStart");
            }
        }

        private bool _ClearLogsOnStartup;

        public bool ClearLogsOnStartup
        {
            get
            {
                return _ClearLogsOnStartup;
            }

            set
            {
                _ClearLogsOnStartup = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("ClearLogsOnStartup");
            }
        }

        private bool _TrayStartOnSystemStart;

        public bool TrayStartOnSystemStart
        {
            get
            {
                return _TrayStartOnSystemStart;
            }

            set
            {
                _TrayStartOnSystemStart = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("TrayStartOnSystemStart");
            }
        }

        private string _logfilesdir;


        public string logfilesdir
        {
            get
            {
                return _logfilesdir;
            }

            set
            {
                _logfilesdir = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("logfilesdir");
            }
        }

        private string _StartPageForMAMP;

        public string StartPageForMAMP
        {
            get
            {
                return _StartPageForMAMP;
            }

            set
            {
                _StartPageForMAMP = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("StartPageForMAMP");
            }
        }
        /// <summary>
        /// The DNS provider credentials below form separate username and password pairs, one pair
        /// per provider. All are mapped strings stored exactly as assigned, and each assignment a
        /// binding pushes marks the model changed.
        /// </summary>
        private string _dyndnsusername;

        public string DynDNSUserName
        {
            get
            {
                return _dyndnsusername;
            }

            set
            {
                _dyndnsusername = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("DynDNSUserName");
            }
        }

        private string _dyndnspassword;

        public string DynDnsPassword
        {
            get
            {
                return _dyndnspassword;
            }

            set
            {
                _dyndnspassword = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("DynDnsPassword");
            }
        }

        private string _easydnsusername;

        public string EasyDynDnsUsername
        {
            get
            {
                return _easydnsusername;
            }

            set
            {
                _easydnsusername = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("EasyDynDnsUsername");
            }
        }

        private string _easydyndnspassword;

        public string EasyDynDnsPassword
        {
            get
            {
                return _easydyndnspassword;
            }

            set
            {
                _easydyndnspassword = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("EasyDynDnsPassword");
            }
        }

        private string _noipusername;

        public string NoIpUsername
        {
            get
            {
                return _noipusername;
            }

            set
            {
                _noipusername = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("NoIpUsername");
            }
        }

        private string _noippassword;

        public string NoIpPassword
        {
            get
            {
                return _noippassword;
            }

            set
            {
                _noippassword = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("NoIpPassword");
            }
        }

        private string _DnsOMaticUsername;
        public string DnsOMaticUsername
        {
            get
            {
                return _DnsOMaticUsername;
            }

            set
            {
                _DnsOMaticUsername = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("DnsOMaticUsername");
            }
        }
        private string _DnsOMaticPassword;
        public string DnsOMaticPassword
        {
            get
            {
                return _DnsOMaticPassword;
            }

            set
            {
                _DnsOMaticPassword = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("DnsOMaticPassword");
            }
        }

        private string _serveradmin;

        public string serveradmin
        {
            get
            {
                return _serveradmin;
            }

            set
            {
                _serveradmin = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("serveradmin");
            }
        }

        private string _servername;

        public string servername
        {
            get
            {
                return _servername;
            }

            set
            {
                _servername = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("servername");
            }
        }


        /// <summary>
        /// Numeric selection that is independent of PhpCacheSelectedText. Setting one updates
        /// neither the other nor PhpCacheVersions, so callers must keep the pair consistent
        /// themselves.
        /// </summary>
        private int _phpCacheSelected;

        public int PhpCacheSelected
        {
            get
            {
                return _phpCacheSelected;
            }

            set
            {
                _phpCacheSelected = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("PhpCacheSelected");
            }
        }

        private int _phpVersionSelected;

        /// <summary>
        /// Independent of PhpVersionSelectedText and PhpVersions in the same way; nothing here maps
        /// the number to a list entry or a label.
        /// </summary>
        public int PhpVersionSelected
        {
            get
            {
                return _phpVersionSelected;
            }

            set
            {
                _phpVersionSelected = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("PhpVersionSelected");
            }
        }

        private bool _phpErrorLog_startuperrors;

        /// <summary>
        /// The PHP error-reporting switches below are separate bools. Nothing here relates
        /// PHPAllErrorsAndWarnings to the individual display flags, so any combination can be
        /// stored.
        /// </summary>
        public bool PhpErrorLog_startuperrors
        {
            get
            {
                return _phpErrorLog_startuperrors;
            }

            set
            {
                _phpErrorLog_startuperrors = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("PhpErrorLog_startuperrors");
            }
        }

        private bool _phpAllErrorsAndWarnings;

        public bool PHPAllErrorsAndWarnings
        {
            get
            {
                return _phpAllErrorsAndWarnings;
            }

            set
            {
                _phpAllErrorsAndWarnings = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("PHPAllErrorsAndWarnings");
            }
        }

        private bool _PHPDispalyErrors;

        public bool PHPDispalyErrors
        {
            get
            {
                return _PHPDispalyErrors;
            }

            set
            {
                _PHPDispalyErrors = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("PHPDispalyErrors");
            }
        }

        private bool _PHPDispalyWarnings;

        public bool PHPDispalyWarnings
        {
            get
            {
                return _PHPDispalyWarnings;
            }

            set
            {
                _PHPDispalyWarnings = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("PHPDispalyWarnings");
            }
        }

        private bool _PHPDispalyNoticies;

        public bool PHPDispalyNoticies
        {
            get
            {
                return _PHPDispalyNoticies;
            }

            set
            {
                _PHPDispalyNoticies = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("PHPDispalyNoticies");
            }
        }

        private bool _PHPDispalyOther;

        public bool PHPDispalyOther
        {
            get
            {
                return _PHPDispalyOther;
            }

            set
            {
                _PHPDispalyOther = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("PHPDispalyOther");
            }
        }

        private string _PHPEnterOther;

        /// <summary>
        /// Free text stored whatever PHPDispalyOther holds; turning that flag off does not clear
        /// this value.
        /// </summary>
        public string PHPEnterOther
        {
            get
            {
                return _PHPEnterOther;
            }

            set
            {
                _PHPEnterOther = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("PHPEnterOther");
            }
        }

        private bool _PHPDisplayTo;

        public bool PHPDisplayTo
        {
            get
            {
                return _PHPDisplayTo;
            }

            set
            {
                _PHPDisplayTo = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("PHPDisplayTo");
            }
        }

        private bool _PHPLogTo;

        public bool PHPLogTo
        {
            get
            {
                return _PHPLogTo;
            }

            set
            {
                _PHPLogTo = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("PHPLogTo");
            }
        }


        private string _logfilesPHP;

        public string logfilesPHP
        {
            get
            {
                return _logfilesPHP;
            }

            set
            {
                _logfilesPHP = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("logfilesPHP");
            }
        }

        /// <summary>
        /// The backing field is public, so code writing it directly skips both the copy into
        /// EnableFCGIMode and every notification. Entity Framework maps properties, not fields, so
        /// only the property is part of the mapped data.
        /// </summary>
        public bool _isFCGIModeEnabled;
        public bool IsFCGIModeEnabled
        {
            get
            {
                return _isFCGIModeEnabled;
            }

            set
            {
                _isFCGIModeEnabled = value;
                // One-way link: assigning IsFCGIModeEnabled also assigns EnableFCGIMode. With
                // initialization finished, a single set raises four events in order:
                // DataContextChangedState, EnableFCGIMode, DataContextChangedState,
                // IsFCGIModeEnabled. Setting EnableFCGIMode alone leaves IsFCGIModeEnabled
                // unchanged.
                this.EnableFCGIMode = _isFCGIModeEnabled;
                this.DataContextChangedState = true;
                OnPropertyChanged("IsFCGIModeEnabled");
            }
        }

        public bool _enableFCGIMode;
        /// <summary>
        /// Can differ from IsFCGIModeEnabled when set on its own, or when the public
        /// _enableFCGIMode field is written directly.
        /// </summary>
        public bool EnableFCGIMode
        {
            get
            {
                return _enableFCGIMode;
            }

            set
            {
                _enableFCGIMode = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("EnableFCGIMode");
            }
        }

        public bool _localmysqlonly;
        /// <summary>
        /// Its public backing field can likewise be written without marking the model changed or
        /// raising localmysqlonly.
        /// </summary>
        public bool localmysqlonly
        {
            get
            {
                return _localmysqlonly;
            }

            set
            {
                _localmysqlonly = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("localmysqlonly");
            }
        }

        private string _mysqlerrorloglocation;
        public string mysqlerrorloglocation
        {
            get
            {
                return _mysqlerrorloglocation;
            }

            set
            {
                _mysqlerrorloglocation = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("mysqlerrorloglocation");
            }
        }

        private string _dnsservicelogfile;
        public string dnsservicelogfile
        {
            get
            {
                return _dnsservicelogfile;
            }

            set
            {
                _dnsservicelogfile = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("dnsservicelogfile");
            }
        }

        public int _DnsStartType;
        public int DnsStartType
        {
            get
            {
                return _DnsStartType;
            }

            set
            {
                _DnsStartType = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("DnsStartType");
            }
        }

        public int _DnsUpdateInterval;
        /// <summary>
        /// Stored as a raw int with no range check, so zero or negative values are kept as they
        /// come; the same holds for DnsStartType.
        /// </summary>
        public int DnsUpdateInterval
        {
            get
            {
                return _DnsUpdateInterval;
            }

            set
            {
                _DnsUpdateInterval = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("DnsUpdateInterval");
            }
        }

        private string _smtpdomain;
        public string smtpdomain
        {
            get
            {
                return _smtpdomain;
            }

            set
            {
                _smtpdomain = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("smtpdomain");
            }
        }

        private string _smtpport;
        /// <summary>
        /// Kept as a string, unlike the int port properties above. No numeric check happens here,
        /// so an empty or non-numeric value is stored as given.
        /// </summary>
        public string smtpport
        {
            get
            {
                return _smtpport;
            }

            set
            {
                _smtpport = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("smtpport");
            }
        }

        private bool _authenticationsmtp;
        /// <summary>
        /// usernamesmtp and passwordsmtp are kept whatever this flag holds; switching
        /// authentication off does not clear them.
        /// </summary>
        public bool authenticationsmtp
        {
            get
            {
                return _authenticationsmtp;
            }

            set
            {
                _authenticationsmtp = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("authenticationsmtp");
            }
        }

        private string _usernamesmtp;
        public string usernamesmtp
        {
            get
            {
                return _usernamesmtp;
            }

            set
            {
                _usernamesmtp = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("usernamesmtp");
            }
        }

        private string _passwordsmtp;
        public string passwordsmtp
        {
            get
            {
                return _passwordsmtp;
            }

            set
            {
                _passwordsmtp = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("passwordsmtp");
            }
        }

        private bool _sslsmtp;
        public bool sslsmtp
        {
            get
            {
                return _sslsmtp;
            }

            set
            {
                _sslsmtp = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("sslsmtp");
            }
        }

        private string _smtplogfile;
        public string smtplogfile
        {
            get
            {
                return _smtplogfile;
            }

            set
            {
                _smtplogfile = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("smtplogfile");
            }
        }

        public bool _AskToUpdate;
        /// <summary>
        /// The public backing field allows writes that skip the changed flag and the AskToUpdate
        /// event.
        /// </summary>
        public bool AskToUpdate
        {
            get
            {
                return _AskToUpdate;
            }

            set
            {
                _AskToUpdate = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("AskToUpdate");
            }
        }

        private bool _IsXDebugEnabled;
        public bool IsXDebugEnabled
        {
            get
            {
                return _IsXDebugEnabled;
            }

            set
            {
                _IsXDebugEnabled = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("IsXDebugEnabled");
            }
        }

        public bool _InvalidDocumentRoot;

        /// <summary>
        /// Validation flags are mapped and set the changed flag like any edited setting. Raising an
        /// error marker by itself therefore counts as an unsaved change, and so does clearing it.
        /// </summary>
        public bool InvalidDocumentRoot
        {
            get
            {
                return _InvalidDocumentRoot;
            }

            set
            {
                _InvalidDocumentRoot = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("InvalidDocumentRoot");
            }
        }


        public bool _InvalidIPAddress;

        public bool InvalidIPAddress
        {
            get
            {
                return _InvalidIPAddress;
            }

            set
            {
                _InvalidIPAddress = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("InvalidIPAddress");
            }
        }

        private bool _IgnoreMAMPServers;
        public bool IgnoreMAMPServers
        {
            get
            {
                return _IgnoreMAMPServers;
            }

            set
            {
                _IgnoreMAMPServers = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("IgnoreMAMPServers");
            }
        }

        public ModelTest()
        {
            // Reading HostsCollection here runs its lazy getter, so the handler attaches to a
            // fresh empty collection. Before finishedInitialization is true, the flag assignment
            // inside is dropped, but the HostsCollection event still fires for every add or
            // remove.
            this.HostsCollection.CollectionChanged += (a, b) =>
            {
                this.DataContextChangedState = true;
                OnPropertyChanged("HostsCollection");
            };
            // PHPVersionList has no lazy getter, so this check creates it. In a new instance it is
            // null at this point, so a new empty collection is always made here.
            if (PHPVersionList == null)
                PHPVersionList = new ObservableCollection<PHPVersionBundle>();
            // Only re-raises the property name so bindings refresh. Unlike host edits, changes to
            // PHP versions, host PHP versions or browsers do not mark the model changed.
            this.PHPVersionList.CollectionChanged += (a, b) =>
            {
                OnPropertyChanged("PHPVersionList");
            };
            if (PHPVersionListHosts == null)
                PHPVersionListHosts = new ObservableCollection<PHPVersionBundle>();
            this.PHPVersionListHosts.CollectionChanged += (a, b) =>
            {
                OnPropertyChanged("PHPVersionListHosts");
            };
            // BrowsersAll also lacks lazy creation, so this is where its first empty collection
            // comes from before the handler is attached.
            if (BrowsersAll == null)
                BrowsersAll = new ObservableCollection<Browser>();
            this.BrowsersAll.CollectionChanged += (a, b) =>
            {
                OnPropertyChanged("BrowsersAll");
            };
        }
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // Copying the delegate to a local first means a subscriber removed on another thread
            // between the null check and the call cannot leave a null to invoke. With no
            // subscribers, nothing is logged and nothing is raised.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                // Every notification is logged, including each DataContextChangedState event.
                // After initialization, one ordinary setter call writes two entries, and an
                // IsFCGIModeEnabled set writes four.
                MAMPCore.Utility.SimpleLogger.Add2LogDirectly("Property changed:" + name);
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        #region VirtualHosts support

        private ObservableCollection<System.Windows.Controls.ValidationError> _MyErrors;
        public ObservableCollection<System.Windows.Controls.ValidationError> MyErrors
        {
            get
            {
                if (_MyErrors == null)
                {
                    _MyErrors = new ObservableCollection<ValidationError>();
                    // Calling the MyErrors getter inside its own lazy branch does not recurse
                    // endlessly, because _MyErrors is already assigned and the nested get just
                    // returns it. The handler is attached only on this first creation. A
                    // collection assigned through the setter gets no handler, so its later changes
                    // raise no MyErrors event.
                    MyErrors.CollectionChanged += (a, b) =>
                    {
                        OnPropertyChanged("MyErrors");
                    };
                }
                return _MyErrors;
            }
            set
            {
                _MyErrors = value;
                OnPropertyChanged("MyErrors");
            }
        }


        private bool _WarningTemplateEdit;

        /// <summary>
        /// Unlike the MAMP_EXTRA values below, this flag is mapped, and its setter marks the model
        /// changed.
        /// </summary>
        public bool WarningTemplateEdit
        {
            get
            {
                return _WarningTemplateEdit;
            }

            set
            {
                _WarningTemplateEdit = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("WarningTemplateEdit");
            }
        }

        private string _PhpCacheSelectedText;

        private string _PhpVersionSelectedText;




        /// <summary>
        /// Plain text kept alongside PhpCacheSelected. Assigning it marks the model changed but
        /// does not look up or change the numeric selection.
        /// </summary>
        public string PhpCacheSelectedText
        {
            get
            {
                return _PhpCacheSelectedText;
            }

            set
            {
                _PhpCacheSelectedText = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("PhpCacheSelectedText");
            }
        }

        public string PhpVersionSelectedText
        {
            get
            {

                return _PhpVersionSelectedText;
            }

            set
            {
                _PhpVersionSelectedText = value;
                this.DataContextChangedState = true;
                OnPropertyChanged("PhpVersionSelectedText");
            }
        }


        private string _MAMP_EXTRA_SITE_NAME;
        /// <summary>
        /// The MAMP_EXTRA values below are excluded from mapping and only raise PropertyChanged.
        /// None of them touches DataContextChangedState, so filling them in never marks the model
        /// changed, and they live only in this instance.
        /// </summary>
        [NotMapped]
        public string MAMP_EXTRA_SITE_NAME
        {
            get
            {
                return _MAMP_EXTRA_SITE_NAME;
            }

            set
            {
                _MAMP_EXTRA_SITE_NAME = value;
                OnPropertyChanged("MAMP_EXTRA_SITE_NAME");
            }
        }


        private string _MAMP_EXTRA_ADMIN_EMAIL;
        [NotMapped]
        public string MAMP_EXTRA_ADMIN_EMAIL
        {
            get
            {
                return _MAMP_EXTRA_ADMIN_EMAIL;
            }

            set
            {
                _MAMP_EXTRA_ADMIN_EMAIL = value;
                OnPropertyChanged("MAMP_EXTRA_ADMIN_EMAIL");
            }
        }

        private string _MAMP_EXTRA_DB_HOST;
        [NotMapped]
        public string MAMP_EXTRA_DB_HOST
        {
            get
            {
                return _MAMP_EXTRA_DB_HOST;
            }

            set
            {
                _MAMP_EXTRA_DB_HOST = value;
                OnPropertyChanged("MAMP_EXTRA_DB_HOST");
            }
        }
        private string _MAMP_EXTRA_DB_USERNAME;
        [NotMapped]
        public string MAMP_EXTRA_DB_USERNAME
        {
            get
            {
                return _MAMP_EXTRA_DB_USERNAME;
            }

            set
            {
                _MAMP_EXTRA_DB_USERNAME = value;
                OnPropertyChanged("MAMP_EXTRA_DB_USERNAME");
            }
        }
        private string _MAMP_EXTRA_DB_PASSWORD;
        /// <summary>
        /// Held in memory exactly as assigned, like the other MAMP_EXTRA values; being excluded
        /// from mapping, it is not part of the stored model.
        /// </summary>
        [NotMapped]
        public string MAMP_EXTRA_DB_PASSWORD
        {
            get
            {
                return _MAMP_EXTRA_DB_PASSWORD;
            }

            set
            {
                _MAMP_EXTRA_DB_PASSWORD = value;
                OnPropertyChanged("MAMP_EXTRA_DB_PASSWORD");
            }
        }
        private string _MAMP_EXTRA_DB_CHARSET;
        [NotMapped]
        public string MAMP_EXTRA_DB_CHARSET
        {
            get
            {
                return _MAMP_EXTRA_DB_CHARSET;
            }

            set
            {
                _MAMP_EXTRA_DB_CHARSET = value;
                OnPropertyChanged("MAMP_EXTRA_DB_CHARSET");
            }
        }
        private string _MAMP_EXTRA_SITE_START_PAGE;
        [NotMapped]
        public string MAMP_EXTRA_SITE_START_PAGE
        {
            get
            {
                return _MAMP_EXTRA_SITE_START_PAGE;
            }

            set
            {
                _MAMP_EXTRA_SITE_START_PAGE = value;
                OnPropertyChanged("MAMP_EXTRA_SITE_START_PAGE");

            }
        }
        private string _MAMP_EXTRA_SITE_PATH;
        [NotMapped]
        public string MAMP_EXTRA_SITE_PATH
        {
            get
            {
                return _MAMP_EXTRA_SITE_PATH;
            }

            set
            {
                _MAMP_EXTRA_SITE_PATH = value;
                OnPropertyChanged("MAMP_EXTRA_SITE_PATH");
            }
        }
        private string _MAMP_EXTRA_SITE_ADMIN_PAGE;
        [NotMapped]
        public string MAMP_EXTRA_SITE_ADMIN_PAGE
        {
            get
            {
                return _MAMP_EXTRA_SITE_ADMIN_PAGE;
            }

            set
            {
                _MAMP_EXTRA_SITE_ADMIN_PAGE = value;
                OnPropertyChanged("MAMP_EXTRA_SITE_ADMIN_PAGE");
            }
        }
        private string _MAMP_EXTRA_DB_NAME;
        [NotMapped]
        public string MAMP_EXTRA_DB_NAME
        {
            get
            {
                return _MAMP_EXTRA_DB_NAME;
            }

            set
            {
                _MAMP_EXTRA_DB_NAME = value;
                OnPropertyChanged("MAMP_EXTRA_DB_NAME");
            }
        }
        private string _MAMP_EXTRA_ACCOUNT_USERNAME;
        [NotMapped]
        public string MAMP_EXTRA_ACCOUNT_USERNAME
        {
            get
            {
                return _MAMP_EXTRA_ACCOUNT_USERNAME;
            }

            set
            {
                // Stored and announced only, with no change flag, so editing the account fields
                // leaves DataContextChangedState as it was.
                _MAMP_EXTRA_ACCOUNT_USERNAME = value;

                OnPropertyChanged("MAMP_EXTRA_ACCOUNT_USERNAME");
            }
        }
        private string _MAMP_EXTRA_ACCOUNT_PASSWORD;
        [NotMapped]
        public string MAMP_EXTRA_ACCOUNT_PASSWORD
        {
            get
            {
                return _MAMP_EXTRA_ACCOUNT_PASSWORD;
            }

            set
            {
                _MAMP_EXTRA_ACCOUNT_PASSWORD = value;
                OnPropertyChanged("MAMP_EXTRA_ACCOUNT_PASSWORD");
            }
        }
        private string _MAMP_EXTRA_SITE_ADDRESS;
        [NotMapped]
        public string MAMP_EXTRA_SITE_ADDRESS
        {
            get
            {
                return _MAMP_EXTRA_SITE_ADDRESS;
            }

            set
            {
                _MAMP_EXTRA_SITE_ADDRESS = value;
                OnPropertyChanged("MAMP_EXTRA_SITE_ADDRESS");
            }
        }
        #endregion VirtualHosts support
        /// <summary>
        /// Its signature matches NotifyCollectionChangedEventHandler, so it can be attached to
        /// ApacheModulesList or any other collection. It ignores the sender and the change details
        /// and only sets the changed flag, which is dropped before finishedInitialization is true.
        /// Debug.WriteLine output appears only in builds where DEBUG is defined.
        /// </summary>
        public void ApacheModulesList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Debug.WriteLine("ApacheModules collection updated, change main property handler");
            this.DataContextChangedState = true;
        }
    }
}
