using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace MAMPCore.Model
{
    /// <summary>
    /// A host the web server serves (table VirtualHosts); row 1 is localhost. Every change is
    /// announced, so a binding list of hosts reports it, and the server name is checked as it is
    /// set. Two hosts are equal when their stored values and aliases are equal, which is how the
    /// app tells a changed host from its saved copy.
    /// </summary>
    public class VirtualHosts : INotifyPropertyChanged, INotifyDataErrorInfo, IEquatable<VirtualHosts>
    {
        /// <summary>
        /// Validation messages by property name.
        /// </summary>
        public Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();

        /// <summary>
        /// Assigning through the VirtualHostServerAliases property hooks its events from the start.
        /// All three lists begin empty rather than null, which Equals relies on when it reads the
        /// alias and database lists.
        /// </summary>
        public VirtualHosts()
        {
            VirtualHostServerAliases = new ObservableCollection<VirtualHostServerAlias>();
            installedPackages = new ObservableCollection<PackageInstalled>();
            VirtualHostDatabases = new ObservableCollection<Databases>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// The key of the VirtualHosts row, and the first value Equals compares.
        /// </summary>
        [Key]
        public long id { get; set; }

        /// <summary>
        /// Stable identity of the host, kept by its databases, tables and cloud copies.
        /// </summary>
        private string _GUID;
        /// <summary>
        /// Equals compares this and GetHashCode is built from it.
        /// </summary>
        public string GUID
        {
            get { return _GUID; }
            set { SetField(ref _GUID, value, "GUID"); }
        }

        private string _hostname;
        public string hostname
        {
            get { return _hostname; }
            set { SetField(ref _hostname, value, "hostname"); }
        }

        private string _hostip;
        public string hostip
        {
            get { return _hostip; }
            set { SetField(ref _hostip, value, "hostip"); }
        }

        private string _servername;
        public string servername
        {
            get { return _servername; }
            // The check that sets or clears the servername message runs on every set, including
            // null.
            set
            {
                ValidateServerName(value);
                // SetField raises PropertyChanged only when the name really differs. The
                // validation above still runs on an unchanged value.
                SetField(ref _servername, value, "servername");
            }
        }

        private string _documentroot;
        public string documentroot
        {
            get { return _documentroot; }
            set { SetField(ref _documentroot, value, "documentroot"); }
        }

        private bool _localnameresolution;
        public bool localnameresolution
        {
            get { return _localnameresolution; }
            set { SetField(ref _localnameresolution, value, "localnameresolution"); }
        }

        private bool _sslenabled;
        public bool sslenabled
        {
            get { return _sslenabled; }
            set { SetField(ref _sslenabled, value, "sslenabled"); }
        }

        private long _phpVersionId;
        public long phpVersionId
        {
            get { return _phpVersionId; }
            set { SetField(ref _phpVersionId, value, "phpVersionId"); }
        }

        private string _phpversion;
        public string phpversion
        {
            get { return _phpversion; }
            set { SetField(ref _phpversion, value, "phpversion"); }
        }

        private string _ipport;
        public string ipport
        {
            get { return _ipport; }
            set { SetField(ref _ipport, value, "ipport"); }
        }

        private int _dnsprovider;
        public int dnsprovider
        {
            get { return _dnsprovider; }
            set { SetField(ref _dnsprovider, value, "dnsprovider"); }
        }

        private bool _bonjour;
        public bool bonjour
        {
            get { return _bonjour; }
            set { SetField(ref _bonjour, value, "bonjour"); }
        }

        private bool _zeroconf;
        public bool zeroconf
        {
            get { return _zeroconf; }
            set { SetField(ref _zeroconf, value, "zeroconf"); }
        }

        private string _directory;
        public string directory
        {
            get { return _directory; }
            set { SetField(ref _directory, value, "directory"); }
        }

        private string _certificatefilename;
        public string certificatefilename
        {
            get { return _certificatefilename; }
            set { SetField(ref _certificatefilename, value, "certificatefilename"); }
        }

        private string _certificatekeyfilename;
        public string certificatekeyfilename
        {
            get { return _certificatekeyfilename; }
            set { SetField(ref _certificatekeyfilename, value, "certificatekeyfilename"); }
        }

        private bool _IsSSLCertificateChainFile;
        public bool IsSSLCertificateChainFile
        {
            get { return _IsSSLCertificateChainFile; }
            set { SetField(ref _IsSSLCertificateChainFile, value, "IsSSLCertificateChainFile"); }
        }

        private string _SSLCertificateChainFile;
        public string SSLCertificateChainFile
        {
            get { return _SSLCertificateChainFile; }
            set { SetField(ref _SSLCertificateChainFile, value, "SSLCertificateChainFile"); }
        }

        private bool _IsOnlyAllowTLS;
        public bool IsOnlyAllowTLS
        {
            get { return _IsOnlyAllowTLS; }
            set { SetField(ref _IsOnlyAllowTLS, value, "IsOnlyAllowTLS"); }
        }

        private string _pathtosslcert;
        public string pathtosslcert
        {
            get { return _pathtosslcert; }
            set { SetField(ref _pathtosslcert, value, "pathtosslcert"); }
        }

        private string _countrycodetext;
        public string countrycodetext
        {
            get { return _countrycodetext; }
            set { SetField(ref _countrycodetext, value, "countrycodetext"); }
        }

        private string _statetext;
        public string statetext
        {
            get { return _statetext; }
            set { SetField(ref _statetext, value, "statetext"); }
        }

        private string _cityssltext;
        public string cityssltext
        {
            get { return _cityssltext; }
            set { SetField(ref _cityssltext, value, "cityssltext"); }
        }

        private string _organisationtext;
        public string organisationtext
        {
            get { return _organisationtext; }
            set { SetField(ref _organisationtext, value, "organisationtext"); }
        }

        private string _emailssltext;
        public string emailssltext
        {
            get { return _emailssltext; }
            set { SetField(ref _emailssltext, value, "emailssltext"); }
        }

        private string _DirectoryIndex;
        public string DirectoryIndex
        {
            get { return _DirectoryIndex; }
            set { SetField(ref _DirectoryIndex, value, "DirectoryIndex"); }
        }

        private string _ServerAdmin;
        public string ServerAdmin
        {
            get { return _ServerAdmin; }
            set { SetField(ref _ServerAdmin, value, "ServerAdmin"); }
        }

        private bool _xipio;
        public bool xipio
        {
            get { return _xipio; }
            set { SetField(ref _xipio, value, "xipio"); }
        }

        private string _XipIoPath;
        public string XipIoPath
        {
            get { return _XipIoPath; }
            set { SetField(ref _XipIoPath, value, "XipIoPath"); }
        }

        private bool _Indexes;
        public bool Indexes
        {
            get { return _Indexes; }
            set { SetField(ref _Indexes, value, "Indexes"); }
        }

        private bool _Includes;
        public bool Includes
        {
            get { return _Includes; }
            set { SetField(ref _Includes, value, "Includes"); }
        }

        private bool _IncludesNOEXEC;
        public bool IncludesNOEXEC
        {
            get { return _IncludesNOEXEC; }
            set { SetField(ref _IncludesNOEXEC, value, "IncludesNOEXEC"); }
        }

        private bool _FollowSymLinks;
        public bool FollowSymLinks
        {
            get { return _FollowSymLinks; }
            set { SetField(ref _FollowSymLinks, value, "FollowSymLinks"); }
        }

        private bool _SymLinksIfOwnerMatch;
        public bool SymLinksIfOwnerMatch
        {
            get { return _SymLinksIfOwnerMatch; }
            set { SetField(ref _SymLinksIfOwnerMatch, value, "SymLinksIfOwnerMatch"); }
        }

        private bool _ExecCGI;
        public bool ExecCGI
        {
            get { return _ExecCGI; }
            set { SetField(ref _ExecCGI, value, "ExecCGI"); }
        }

        private bool _MultiViews;
        public bool MultiViews
        {
            get { return _MultiViews; }
            set { SetField(ref _MultiViews, value, "MultiViews"); }
        }

        private string _hostdirectorysettingstext;
        public string hostdirectorysettingstext
        {
            get { return _hostdirectorysettingstext; }
            set { SetField(ref _hostdirectorysettingstext, value, "hostdirectorysettingstext"); }
        }

        private string _hostgeneralsettingstext;
        public string hostgeneralsettingstext
        {
            get { return _hostgeneralsettingstext; }
            set { SetField(ref _hostgeneralsettingstext, value, "hostgeneralsettingstext"); }
        }

        private bool _DirectoryAllow;
        public bool DirectoryAllow
        {
            get { return _DirectoryAllow; }
            set { SetField(ref _DirectoryAllow, value, "DirectoryAllow"); }
        }

        private string _DirectoryAllowText;
        public string DirectoryAllowText
        {
            get { return _DirectoryAllowText; }
            set { SetField(ref _DirectoryAllowText, value, "DirectoryAllowText"); }
        }

        private bool _DirectoryAllowOverride;
        public bool DirectoryAllowOverride
        {
            get { return _DirectoryAllowOverride; }
            set { SetField(ref _DirectoryAllowOverride, value, "DirectoryAllowOverride"); }
        }

        private string _DirectoryAllowOverrideText;
        public string DirectoryAllowOverrideText
        {
            get { return _DirectoryAllowOverrideText; }
            set { SetField(ref _DirectoryAllowOverrideText, value, "DirectoryAllowOverrideText"); }
        }

        private bool _DirectoryOrder;
        public bool DirectoryOrder
        {
            get { return _DirectoryOrder; }
            set { SetField(ref _DirectoryOrder, value, "DirectoryOrder"); }
        }

        private string _DirectoryOrderText;
        public string DirectoryOrderText
        {
            get { return _DirectoryOrderText; }
            set { SetField(ref _DirectoryOrderText, value, "DirectoryOrderText"); }
        }

        private bool _nginxserver;
        public bool nginxserver
        {
            get { return _nginxserver; }
            set { SetField(ref _nginxserver, value, "nginxserver"); }
        }

        private string _NginxDirectoryIndex;
        public string NginxDirectoryIndex
        {
            get { return _NginxDirectoryIndex; }
            set { SetField(ref _NginxDirectoryIndex, value, "NginxDirectoryIndex"); }
        }

        private bool _NginxAutoIndex;
        public bool NginxAutoIndex
        {
            get { return _NginxAutoIndex; }
            set { SetField(ref _NginxAutoIndex, value, "NginxAutoIndex"); }
        }

        private string _NginxTryFiles;
        public string NginxTryFiles
        {
            get { return _NginxTryFiles; }
            set { SetField(ref _NginxTryFiles, value, "NginxTryFiles"); }
        }

        private bool _NginxCustom;
        public bool NginxCustom
        {
            get { return _NginxCustom; }
            set { SetField(ref _NginxCustom, value, "NginxCustom"); }
        }

        private bool _NginxAllow;
        public bool NginxAllow
        {
            get { return _NginxAllow; }
            set { SetField(ref _NginxAllow, value, "NginxAllow"); }
        }

        private string _NginxAllowText;
        public string NginxAllowText
        {
            get { return _NginxAllowText; }
            set { SetField(ref _NginxAllowText, value, "NginxAllowText"); }
        }

        private bool _NginxDeny;
        public bool NginxDeny
        {
            get { return _NginxDeny; }
            set { SetField(ref _NginxDeny, value, "NginxDeny"); }
        }

        private string _NginxDenyText;
        public string NginxDenyText
        {
            get { return _NginxDenyText; }
            set { SetField(ref _NginxDenyText, value, "NginxDenyText"); }
        }

        private string _NginxAdditionalParameters;
        public string NginxAdditionalParameters
        {
            get { return _NginxAdditionalParameters; }
            set { SetField(ref _NginxAdditionalParameters, value, "NginxAdditionalParameters"); }
        }

        private bool _EditorDocumentRootSelected;
        public bool EditorDocumentRootSelected
        {
            get { return _EditorDocumentRootSelected; }
            set { SetField(ref _EditorDocumentRootSelected, value, "EditorDocumentRootSelected"); }
        }

        private string _EditorDocumentRoot;
        public string EditorDocumentRoot
        {
            get { return _EditorDocumentRoot; }
            set { SetField(ref _EditorDocumentRoot, value, "EditorDocumentRoot"); }
        }

        private string _cloudFileId;
        public string cloudFileId
        {
            get { return _cloudFileId; }
            set { SetField(ref _cloudFileId, value, "cloudFileId"); }
        }

        private string _cloudFileRev;
        public string cloudFileRev
        {
            get { return _cloudFileRev; }
            set { SetField(ref _cloudFileRev, value, "cloudFileRev"); }
        }

        private int _cloudFileSizeExt;
        public int cloudFileSizeExt
        {
            get { return _cloudFileSizeExt; }
            set { SetField(ref _cloudFileSizeExt, value, "cloudFileSizeExt"); }
        }

        private bool _cloudLastSave;
        public bool cloudLastSave
        {
            get { return _cloudLastSave; }
            set { SetField(ref _cloudLastSave, value, "cloudLastSave"); }
        }

        private DateTime _cloudLastSaveDateTime;
        public DateTime cloudLastSaveDateTime
        {
            get { return _cloudLastSaveDateTime; }
            set { SetField(ref _cloudLastSaveDateTime, value, "cloudLastSaveDateTime"); }
        }

        private DateTime _cloudLastLoadDateTime;
        public DateTime cloudLastLoadDateTime
        {
            get { return _cloudLastLoadDateTime; }
            set { SetField(ref _cloudLastLoadDateTime, value, "cloudLastLoadDateTime"); }
        }

        private string _ContentHash;
        public string ContentHash
        {
            get { return _ContentHash; }
            set { SetField(ref _ContentHash, value, "ContentHash"); }
        }

        private bool _remoteEnable;
        public bool remoteEnable
        {
            get { return _remoteEnable; }
            set { SetField(ref _remoteEnable, value, "remoteEnable"); }
        }

        private string _publicUrl;
        public string publicUrl
        {
            get { return _publicUrl; }
            set { SetField(ref _publicUrl, value, "publicUrl"); }
        }

        private int _protocolType;
        public int protocolType
        {
            get { return _protocolType; }
            set { SetField(ref _protocolType, value, "protocolType"); }
        }

        private int _remotePort;
        public int remotePort
        {
            get { return _remotePort; }
            set { SetField(ref _remotePort, value, "remotePort"); }
        }

        private string _remoteServer;
        public string remoteServer
        {
            get { return _remoteServer; }
            set { SetField(ref _remoteServer, value, "remoteServer"); }
        }

        private string _remoteUsername;
        public string remoteUsername
        {
            get { return _remoteUsername; }
            set { SetField(ref _remoteUsername, value, "remoteUsername"); }
        }

        private string _remotePassword;
        public string remotePassword
        {
            get { return _remotePassword; }
            set { SetField(ref _remotePassword, value, "remotePassword"); }
        }

        private string _remotePath;
        public string remotePath
        {
            get { return _remotePath; }
            set { SetField(ref _remotePath, value, "remotePath"); }
        }

        private string _remoteMySqlUsername;
        public string remoteMySqlUsername
        {
            get { return _remoteMySqlUsername; }
            set { SetField(ref _remoteMySqlUsername, value, "remoteMySqlUsername"); }
        }

        private string _remoteMySqlPassword;
        public string remoteMySqlPassword
        {
            get { return _remoteMySqlPassword; }
            set { SetField(ref _remoteMySqlPassword, value, "remoteMySqlPassword"); }
        }

        private string _remoteMySQLDBname;
        public string remoteMySQLDBname
        {
            get { return _remoteMySQLDBname; }
            set { SetField(ref _remoteMySQLDBname, value, "remoteMySQLDBname"); }
        }

        private string _remoteMySQLDBhost;
        public string remoteMySQLDBhost
        {
            get { return _remoteMySQLDBhost; }
            set { SetField(ref _remoteMySQLDBhost, value, "remoteMySQLDBhost"); }
        }

        /// <summary>
        /// Aliases of the server name (table VirtualHostServerAlias, by hostid). An alias added,
        /// removed or edited is a change of the host.
        /// </summary>
        private ObservableCollection<VirtualHostServerAlias> _VirtualHostServerAliases;
        public ObservableCollection<VirtualHostServerAlias> VirtualHostServerAliases
        {
            get { return _VirtualHostServerAliases; }
            // Setting null leaves the list null with nothing hooked. Equals then throws on this
            // host, because it reads both lists.
            set
            {
                _VirtualHostServerAliases = value;
                if (value == null)
                    return;
                // Items already in the assigned collection are hooked here. Items added later are
                // hooked by the CollectionChanged handler.
                value.CollectionChanged += VirtualHostServerAliases_CollectionChanged;
                foreach (VirtualHostServerAlias alias in value)
                    alias.PropertyChanged += Alias_PropertyChanged;
            }
        }

        private void VirtualHostServerAliases_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // OldItems and NewItems are null for actions that carry none, so an empty array takes
            // their place. On Replace the old alias is unhooked and the new one hooked. On Move
            // the same alias is unhooked and then hooked again, leaving one subscription.
            foreach (VirtualHostServerAlias alias in e.OldItems ?? new VirtualHostServerAlias[0])
                alias.PropertyChanged -= Alias_PropertyChanged;
            foreach (VirtualHostServerAlias alias in e.NewItems ?? new VirtualHostServerAlias[0])
                alias.PropertyChanged += Alias_PropertyChanged;
            // Adding, removing or moving an alias is reported as a change of the whole
            // VirtualHostServerAliases property. Listeners then treat it as a change of the host.
            OnPropertyChanged("VirtualHostServerAliases");
        }

        /// <summary>
        /// An edit to any field of one alias is also reported under VirtualHostServerAliases. The
        /// host counts as changed even though none of its own fields did.
        /// </summary>
        private void Alias_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("VirtualHostServerAliases");
        }

        /// <summary>
        /// Web apps installed into the host (table PackageInstalled, by virtualhostid).
        /// </summary>
        public ObservableCollection<PackageInstalled> installedPackages { get; set; }

        #region State of the running app, not stored

        /// <summary>
        /// The databases the host uses; the app fills it from Databases and DatabasesMapper.
        /// </summary>
        [NotMapped]
        public ObservableCollection<Databases> VirtualHostDatabases { get; set; }

        /// <summary>
        /// This and the following properties up to OverviewImageFromWebPage live only while the app
        /// runs. They are not stored in the table and are not compared by Equals.
        /// </summary>
        private bool _ServersNotRestarted;
        [NotMapped]
        public bool ServersNotRestarted
        {
            get { return _ServersNotRestarted; }
            set { SetField(ref _ServersNotRestarted, value, "ServersNotRestarted"); }
        }

        private bool _LocalServerNameChanged;
        [NotMapped]
        public bool LocalServerNameChanged
        {
            get { return _LocalServerNameChanged; }
            set { SetField(ref _LocalServerNameChanged, value, "LocalServerNameChanged"); }
        }

        private bool _CloudNameChange;
        [NotMapped]
        public bool CloudNameChange
        {
            get { return _CloudNameChange; }
            set { SetField(ref _CloudNameChange, value, "CloudNameChange"); }
        }

        private string _CloudNameForChangedHost;
        [NotMapped]
        public string CloudNameForChangedHost
        {
            get { return _CloudNameForChangedHost; }
            set { SetField(ref _CloudNameForChangedHost, value, "CloudNameForChangedHost"); }
        }

        private bool _CloudHostNotified;
        [NotMapped]
        public bool CloudHostNotified
        {
            get { return _CloudHostNotified; }
            set { SetField(ref _CloudHostNotified, value, "CloudHostNotified"); }
        }

        private bool _IsCloudProgress;
        [NotMapped]
        public bool IsCloudProgress
        {
            get { return _IsCloudProgress; }
            set { SetField(ref _IsCloudProgress, value, "IsCloudProgress"); }
        }

        private int _CloudProgress;
        [NotMapped]
        public int CloudProgress
        {
            get { return _CloudProgress; }
            set { SetField(ref _CloudProgress, value, "CloudProgress"); }
        }

        private int _CloudProgressMax;
        [NotMapped]
        public int CloudProgressMax
        {
            get { return _CloudProgressMax; }
            set { SetField(ref _CloudProgressMax, value, "CloudProgressMax"); }
        }

        private string _CloudWorkingMessage;
        [NotMapped]
        public string CloudWorkingMessage
        {
            get { return _CloudWorkingMessage; }
            set { SetField(ref _CloudWorkingMessage, value, "CloudWorkingMessage"); }
        }

        private string _OverviewUrl;
        [NotMapped]
        public string OverviewUrl
        {
            get { return _OverviewUrl; }
            set { SetField(ref _OverviewUrl, value, "OverviewUrl"); }
        }

        private string _OverviewImageFromWebPage;
        [NotMapped]
        public string OverviewImageFromWebPage
        {
            get { return _OverviewImageFromWebPage; }
            set { SetField(ref _OverviewImageFromWebPage, value, "OverviewImageFromWebPage"); }
        }

        /// <summary>
        /// True while a cloud operation of the host runs; the app's cloud state follows it.
        /// </summary>
        private bool _IsCloudWorking;
        /// <summary>
        /// The other running-state properties are not stored in the table but still go into JSON.
        /// This flag and CancelTokenSource are also left out of JSON.
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public bool IsCloudWorking
        {
            get { return _IsCloudWorking; }
            set { SetField(ref _IsCloudWorking, value, "IsCloudWorking"); }
        }

        /// <summary>
        /// Cancels the host's running cloud upload or download.
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public System.Threading.CancellationTokenSource CancelTokenSource { get; set; }

        #endregion

        /// <summary>
        /// True while any property has a validation message.
        /// </summary>
        public bool HasErrors
        {
            // Counts property entries, not messages. An entry whose list is empty still makes
            // HasErrors true.
            get { return errors.Count > 0; }
        }

        /// <summary>
        /// True when the property has a validation message.
        /// </summary>
        public bool GetError(string propertyName)
        {
            // A null name returns false here instead of letting ContainsKey throw
            // ArgumentNullException.
            return propertyName != null && errors.ContainsKey(propertyName);
        }

        /// <summary>
        /// The messages of the property, all lists for a null or empty name, null when it has none.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            // A null or empty name asks for errors of the whole object. This returns the message
            // lists themselves, one per property, not a flat list of strings.
            if (string.IsNullOrEmpty(propertyName))
            {
                return errors.Values;
            }
            List<string> list;
            // The caller gets the stored list itself, not a copy. A property with no entry gives
            // null, not an empty list.
            return errors.TryGetValue(propertyName, out list) ? list : null;
        }

        /// <summary>
        /// One label is 1 to 63 characters: a letter or digit, then up to 61 letters, digits or
        /// hyphens, then a closing letter or digit. "a" and "my-site" match; "-a", "a-" and
        /// "my_site" do not.
        /// </summary>
        private const string LabelPattern = @"^[A-Za-z0-9]([A-Za-z0-9-]{0,61}[A-Za-z0-9])?$";

        /// <summary>
        /// A server name is a host name: dot separated labels of letters, digits and hyphens, none
        /// starting or ending with a hyphen, at most 63 characters each and 253 in all.
        /// </summary>
        public static bool IsValidServerName(string name)
        {
            // Null, empty, all-whitespace and over-long names fail before any label is tested. A
            // 254-character name fails here even if every label is fine.
            if (string.IsNullOrWhiteSpace(name) || name.Length > 253)
            {
                return false;
            }
            // Split keeps empty pieces, and an empty label fails the pattern. So "example..com",
            // ".local" and the trailing-dot form "example.com." are all rejected. "localhost" and
            // "blog.example.local" pass.
            return name.Split('.').All(label => Regex.IsMatch(label, LabelPattern));
        }

        private void ValidateServerName(string name)
        {
            if (IsValidServerName(name))
            {
                // Remove returns true only when a message was there. ErrorsChanged is therefore
                // raised only when the name turns valid after being invalid.
                if (errors.Remove("servername"))
                {
                    OnErrorsChanged("servername");
                }
            }
            else
            {
                // The list is replaced, not appended to, so servername never holds more than one
                // message. ErrorsChanged is raised on every invalid set, even when the message was
                // already there.
                errors["servername"] = new List<string> { "Please provide valid server name." };
                OnErrorsChanged("servername");
            }
        }

        private void OnErrorsChanged(string propertyName)
        {
            if (ErrorsChanged != null)
            {
                ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Strings are compared by value, so assigning an equal string raises no event. Any change
        /// of a stored field goes through here, and that is how a binding list of hosts learns of
        /// it.
        /// </summary>
        private void SetField<T>(ref T field, T value, string propertyName)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }
            field = value;
            OnPropertyChanged(propertyName);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Compares id, every stored field, GUID, the aliases and the databases. The running-state
        /// properties and installedPackages are not compared, so progress or restart flags never
        /// make a host differ from its saved copy.
        /// </summary>
        public bool Equals(VirtualHosts other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // DateTime == compares ticks only and ignores Kind. Aliases must match in the same
            // order, by their AliasKey; databases must match in the same order, by GUID. Two hosts
            // with the same aliases in another order are unequal. Both hosts need non-null alias
            // and database lists.
            return id == other.id

                && hostname == other.hostname
                && hostip == other.hostip
                && servername == other.servername
                && documentroot == other.documentroot
                && localnameresolution == other.localnameresolution
                && sslenabled == other.sslenabled
                && phpVersionId == other.phpVersionId
                && phpversion == other.phpversion
                && ipport == other.ipport
                && dnsprovider == other.dnsprovider
                && bonjour == other.bonjour
                && zeroconf == other.zeroconf
                && directory == other.directory
                && certificatefilename == other.certificatefilename
                && certificatekeyfilename == other.certificatekeyfilename
                && IsSSLCertificateChainFile == other.IsSSLCertificateChainFile
                && SSLCertificateChainFile == other.SSLCertificateChainFile
                && IsOnlyAllowTLS == other.IsOnlyAllowTLS
                && pathtosslcert == other.pathtosslcert
                && countrycodetext == other.countrycodetext
                && statetext == other.statetext
                && cityssltext == other.cityssltext
                && organisationtext == other.organisationtext
                && emailssltext == other.emailssltext
                && DirectoryIndex == other.DirectoryIndex
                && ServerAdmin == other.ServerAdmin
                && xipio == other.xipio
                && XipIoPath == other.XipIoPath
                && Indexes == other.Indexes
                && Includes == other.Includes
                && IncludesNOEXEC == other.IncludesNOEXEC
                && FollowSymLinks == other.FollowSymLinks
                && SymLinksIfOwnerMatch == other.SymLinksIfOwnerMatch
                && ExecCGI == other.ExecCGI
                && MultiViews == other.MultiViews
                && hostdirectorysettingstext == other.hostdirectorysettingstext
                && hostgeneralsettingstext == other.hostgeneralsettingstext
                && DirectoryAllow == other.DirectoryAllow
                && DirectoryAllowText == other.DirectoryAllowText
                && DirectoryAllowOverride == other.DirectoryAllowOverride
                && DirectoryAllowOverrideText == other.DirectoryAllowOverrideText
                && DirectoryOrder == other.DirectoryOrder
                && DirectoryOrderText == other.DirectoryOrderText
                && nginxserver == other.nginxserver
                && NginxDirectoryIndex == other.NginxDirectoryIndex
                && NginxAutoIndex == other.NginxAutoIndex
                && NginxTryFiles == other.NginxTryFiles
                && NginxCustom == other.NginxCustom
                && NginxAllow == other.NginxAllow
                && NginxAllowText == other.NginxAllowText
                && NginxDeny == other.NginxDeny
                && NginxDenyText == other.NginxDenyText
                && NginxAdditionalParameters == other.NginxAdditionalParameters
                && EditorDocumentRootSelected == other.EditorDocumentRootSelected
                && EditorDocumentRoot == other.EditorDocumentRoot
                && cloudFileId == other.cloudFileId
                && cloudFileRev == other.cloudFileRev
                && cloudFileSizeExt == other.cloudFileSizeExt
                && cloudLastSave == other.cloudLastSave
                && cloudLastSaveDateTime == other.cloudLastSaveDateTime
                && cloudLastLoadDateTime == other.cloudLastLoadDateTime
                && ContentHash == other.ContentHash
                && remoteEnable == other.remoteEnable
                && publicUrl == other.publicUrl
                && protocolType == other.protocolType
                && remotePort == other.remotePort
                && remoteServer == other.remoteServer
                && remoteUsername == other.remoteUsername
                && remotePassword == other.remotePassword
                && remotePath == other.remotePath
                && remoteMySqlUsername == other.remoteMySqlUsername
                && remoteMySqlPassword == other.remoteMySqlPassword
                && remoteMySQLDBname == other.remoteMySQLDBname
                && remoteMySQLDBhost == other.remoteMySQLDBhost
                && GUID == other.GUID
                && VirtualHostServerAliases.Select(AliasKey)
                    .SequenceEqual(other.VirtualHostServerAliases.Select(AliasKey))
                && VirtualHostDatabases.Select(x => x.GUID).SequenceEqual(other.VirtualHostDatabases.Select(x => x.GUID));
        }

        /// <summary>
        /// Only these three alias fields take part in host equality. For example, serveralias
        /// "blog.local", dnsprovider 0 and localnameresolution true give "blog.local|0|True".
        /// </summary>
        private static string AliasKey(VirtualHostServerAlias alias)
        {
            return alias.serveralias + "|" + alias.dnsprovider + "|" + alias.localnameresolution;
        }

        /// <summary>
        /// An object that is not a VirtualHosts becomes null through "as", so the comparison
        /// returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as VirtualHosts);
        }

        /// <summary>
        /// From the GUID, which equal hosts share.
        /// </summary>
        public override int GetHashCode()
        {
            // Hosts that are Equal have the same GUID, because Equals compares it, so their hash
            // codes agree. A null GUID hashes to 0. The hash changes when GUID changes, so a host
            // used in a hash set or as a dictionary key must keep its GUID while it is there.
            return GUID == null ? 0 : GUID.GetHashCode();
        }
    }
}
