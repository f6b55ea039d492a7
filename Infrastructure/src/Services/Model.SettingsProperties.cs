/*
 * Holds the settings-side properties of the Model context: ports, paths, PHP, DNS and SMTP
 * options, service activation flags, and runtime-only state for the UI. Most setters follow one
 * sequence: store the value, validate it where needed, mark the context as changed through
 * DataContextChangedState, then raise PropertyChanged. DataContextChangedState and SavingIsEnabled
 * ignore writes until finishedInitialization is true, so values assigned while the model is being
 * filled in do not count as edits. Members marked [NotMapped] and [JsonIgnore] are runtime-only.
 * The MAMP_EXTRA_* values only notify and never mark the context changed. ServiceProcessType also
 * publishes an aggregator event when its value actually changes.
 */
using MAMPCore.Helpers;
using MAMPCore.Model;
using MAMPCore.Utility;
using MahApps.Metro.Controls.Dialogs;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Windows;

namespace Infrastructure.Services
{
    /// <summary>
    /// Defines the <see cref="Model" />
    /// </summary>
    public partial class Model : DbContext, INotifyPropertyChanged, IDataErrorInfo, IEquatable<IModel>, IModel, INotifyDataErrorInfo
    {
        /// <summary>
        /// Gets or sets the SmtpSSLTypes
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public ObservableCollection<string> SmtpSSLTypes
        {
            // Lazily creates the collection on first read, so bindings and callers never receive
            // null from this getter.
            get
            {
                // Also covers a null assigned through the setter: the next read replaces it with a
                // fresh empty collection, and any items held by the old instance are not carried
                // over.
                if (_smtpSSLTypes == null)
                    _smtpSSLTypes = new ObservableCollection<string>();
                return _smtpSSLTypes;
            }
            set
            {
                // Stores the instance as given, null included; no change notification is raised,
                // so a bound control keeps showing the old collection until something else
                // refreshes it.
                _smtpSSLTypes = value;
            }
        }

        /// <summary>
        /// Gets or sets the PHPVersionList
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public ObservableCollection<PHPVersionBundle> PHPVersionList
        {
            // Unlike SmtpSSLTypes there is no lazy creation here: until something assigns the
            // collection, the getter returns null. Callers must check for null before enumerating
            // it.
            get { return _PHPVersionList; }
            set { _PHPVersionList = value; }
        }

        /// <summary>
        /// Gets or sets the PHPVersionListHosts
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public ItemsChangeObservableCollection<PHPVersionBundle> PHPVersionListHosts
        {
            // Plain pass-through to the backing field with no notification and no null guard.
            // Replacing the whole collection is therefore invisible to bindings that already hold
            // the old instance.
            get { return _PHPVersionListHosts; }
            set { _PHPVersionListHosts = value; }
        }

        /// <summary>
        /// Gets or sets the hostToBeInstalled
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public VirtualHosts hostToBeInstalled { get; set; }

        /// <summary>
        /// Gets or sets the actionInstaller
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public EnumExtrasAction actionInstaller { get; set; }

        /// <summary>
        /// Gets or sets the singleSelectionPackage
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public PackageInstalled singleSelectionPackage { get; set; }

        /// <summary>
        /// Gets or sets the requestCallbackToRemoveHost
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public ServiceHelper.HandleRequestAfterRemovingHost requestCallbackToRemoveHost { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether DataContextChangedState
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public bool DataContextChangedState
        {
            // Reports the last accepted value. Writes made before finishedInitialization was set
            // are dropped, so a read can return the initial value even after a setter ran.
            get
            {
                return _dataContextChanged;
            }
            set
            {
                // Gate for the whole change-tracking path. Every other setter in this file assigns
                // this property, and during loading they run with finishedInitialization false.
                // Without the gate, loading would flag the model as edited and fire
                // HandleContextChanged for each field.
                if (finishedInitialization)
                {
                    // Both true and false are accepted. Assigning false, for example after a save,
                    // also raises the notification and invokes the handler.
                    _dataContextChanged = value;
                    OnPropertyChanged(nameof(DataContextChangedState));
                    // Runs after PropertyChanged, so a handler reading DataContextChangedState
                    // already sees the new value. It fires on every accepted write, even when the
                    // value is unchanged; the null-conditional call skips it when no handler is
                    // attached.
                    HandleContextChanged?.Invoke();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether SavingIsEnabled
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public bool SavingIsEnabled
        {
            get { return _savingIsEnabled; }
            set
            {
                // Uses the same initialization gate as DataContextChangedState: writes made before
                // finishedInitialization are silently ignored and raise no notification.
                if (finishedInitialization)
                {
                    _savingIsEnabled = value;
                    OnPropertyChanged("SavingIsEnabled");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Name
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string Name
        {
            get => _Name;
            set
            {
                // Although Name is excluded from mapping and JSON, changing it still marks the
                // context as changed, so renaming counts as an unsaved edit.
                _Name = value;
                DataContextChangedState = true;
                OnPropertyChanged("Name");
            }
        }
        /// <summary>
        /// Gets or sets the apacheport
        /// </summary>
        public int apacheport
        {
            get => _apacheport;
            set
            {
                // The value is stored before validation, so an out-of-range port is kept and shown
                // while the error is recorded. Rejecting it here would leave the control unable to
                // display what the user typed.
                _apacheport = value;
                // The accepted range is 1 to 65535 inclusive. For example, 0 and 70000 both
                // produce the error, while 80 and 65535 clear it.
                if (_apacheport < 1 || _apacheport > 65535)
                {
                    var error = new System.Collections.Generic.List<string>();
                    error.Add(Properties.Resources.ControlPanel_TabGeneralPortNumbersError);
                    // The same one-item list is recorded through SetErrors and SetErrorObject so
                    // that both error paths the class implements report this property. Both must
                    // be cleared together in the else branch to stay in step.
                    SetErrors("apacheport", error);
                    SetErrorObject("apacheport", error);
                }
                else
                {
                    // Clearing runs on every valid assignment, even when no error was set, so the
                    // two Clear calls must tolerate a property that has no recorded errors.
                    ClearErrors("apacheport");
                    ClearErrorsObject("apacheport");
                }

                // The context is marked changed even when the port is invalid or equal to the old
                // value. Callers cannot rely on DataContextChangedState to mean "valid edits
                // exist".
                DataContextChangedState = true;
                OnPropertyChanged("apacheport");
            }
        }
        /// <summary>
        /// Gets or sets the mysqlport
        /// </summary>
        public int mysqlport
        {
            get => _mysqlport;
            set
            {
                _mysqlport = value;
                // Same 1 to 65535 check as apacheport, keyed by "mysqlport". Because int cannot
                // hold fractions or text, only range errors are possible here; for example, -1 is
                // stored and flagged.
                if (_mysqlport < 1 || _mysqlport > 65535)
                {
                    var error = new System.Collections.Generic.List<string>();
                    error.Add(Properties.Resources.ControlPanel_TabGeneralPortNumbersError);
                    SetErrors("mysqlport", error);
                    SetErrorObject("mysqlport", error);
                }
                else
                {
                    ClearErrors("mysqlport");
                    ClearErrorsObject("mysqlport");
                }

                DataContextChangedState = true;
                OnPropertyChanged("mysqlport");
            }
        }

        /// <summary>
        /// Gets or sets the nginxport
        /// </summary>
        public int NginxPort
        {
            get => _NginxPort;
            set
            {
                _NginxPort = value;
                // The error key "NginxPort" must match the property name exactly, because the
                // errors are looked up by that string. Renaming the property without updating
                // these literals would leave its errors unreported.
                if (_NginxPort < 1 || _NginxPort > 65535)
                {
                    var error = new System.Collections.Generic.List<string>();
                    error.Add(Properties.Resources.ControlPanel_TabGeneralPortNumbersError);
                    SetErrors("NginxPort", error);
                    SetErrorObject("NginxPort", error);
                }
                else
                {
                    ClearErrors("NginxPort");
                    ClearErrorsObject("NginxPort");
                }

                DataContextChangedState = true;
                OnPropertyChanged("NginxPort");
            }
        }
        /// <summary>
        /// Gets or sets the NginxSSLport
        /// </summary>
        public int NginxSSLport
        {
            get => _NginxSSLport;
            set
            {
                _NginxSSLport = value;
                // Same range rule as the other ports. No check compares this port with NginxPort
                // or sslport, so two services can be given the same number without any error here.
                if (_NginxSSLport < 1 || _NginxSSLport > 65535)
                {
                    var error = new System.Collections.Generic.List<string>();
                    error.Add(Properties.Resources.ControlPanel_TabGeneralPortNumbersError);
                    SetErrors("NginxSSLport", error);
                    SetErrorObject("NginxSSLport", error);
                }
                else
                {
                    ClearErrors("NginxSSLport");
                    ClearErrorsObject("NginxSSLport");
                }

                DataContextChangedState = true;
                OnPropertyChanged("NginxSSLport");
            }
        }
        /// <summary>
        /// Gets or sets the memcachport
        /// </summary>
        public int memcachePort
        {
            get => _memcachePort;
            set
            {
                _memcachePort = value;
                // Applies the shared port rule to memcachePort. For example, 11211 passes and
                // clears any earlier error, while 0 sets the shared port error message from
                // resources.
                if (_memcachePort < 1 || _memcachePort > 65535)
                {
                    var error = new System.Collections.Generic.List<string>();
                    error.Add(Properties.Resources.ControlPanel_TabGeneralPortNumbersError);
                    SetErrors("memcachePort", error);
                    SetErrorObject("memcachePort", error);
                }
                else
                {
                    ClearErrors("memcachePort");
                    ClearErrorsObject("memcachePort");
                }

                DataContextChangedState = true;
                OnPropertyChanged("memcachePort");

            }
        }

        /// <summary>
        /// Gets or sets the mysqlpassword
        /// </summary>
        public string mysqlpassword
        {
            get => _mysqlpassword;
            set
            {
                // Stored exactly as given. Null and empty strings are accepted and still mark the
                // context as changed; no validation runs for this field.
                _mysqlpassword = value;
                DataContextChangedState = true;
                OnPropertyChanged("mysqlpassword");
            }
        }
        /// <summary>
        /// Gets or sets the sslport
        /// </summary>
        public int sslport
        {
            get => _sslport;
            set
            {
                _sslport = value;
                // Uses the same range rule and resource message as the other port setters. Only
                // the error key "sslport" differs, so each port keeps its own error entry.
                if (_sslport < 1 || _sslport > 65535)
                {
                    var error = new System.Collections.Generic.List<string>();
                    error.Add(Properties.Resources.ControlPanel_TabGeneralPortNumbersError);
                    SetErrors("sslport", error);
                    SetErrorObject("sslport", error);
                }
                else
                {
                    ClearErrors("sslport");
                    ClearErrorsObject("sslport");
                }

                DataContextChangedState = true;
                OnPropertyChanged("sslport");
            }
        }

        /// <summary>
        /// Gets or sets the smtprelayport
        /// </summary>
        public int smtpRelayPort
        {
            get => _smtpRelayPort;
            set
            {
                _smtpRelayPort = value;
                // Relay port validation, separate from smtpport. This one is an int and can only
                // fail the 1 to 65535 range, whereas smtpport is a string and can also fail the
                // number check.
                if (_smtpRelayPort < 1 || _smtpRelayPort > 65535)
                {
                    var error = new System.Collections.Generic.List<string>();
                    error.Add(Properties.Resources.ControlPanel_TabGeneralPortNumbersError);
                    SetErrors("smtpRelayPort", error);
                    SetErrorObject("smtpRelayPort", error);
                }
                else
                {
                    ClearErrors("smtpRelayPort");
                    ClearErrorsObject("smtpRelayPort");
                }

                DataContextChangedState = true;
                OnPropertyChanged("smtpRelayPort");
            }
        }
        /// <summary>
        /// Gets or sets the DocumentRoot
        /// </summary>
        public string DocumentRoot
        {
            get => _DocumentRoot;
            set
            {
                // No path existence or format check runs here. InvalidDocumentRoot is a separate
                // property and this setter does not update it.
                _DocumentRoot = value;
                DataContextChangedState = true;
                OnPropertyChanged("DocumentRoot");
            }
        }
        /// <summary>
        /// Gets or sets the SystemStartApacheMySQL
        /// </summary>
        public bool SystemStartApacheMySQL
        {
            get => _SystemStartApacheMySQL;
            set
            {
                // Boolean flags like this one have no validation. Every assignment, including one
                // that repeats the current value, marks the context as changed once initialization
                // has finished.
                _SystemStartApacheMySQL = value;
                DataContextChangedState = true;
                OnPropertyChanged("SystemStartApacheMySQL");
            }
        }
        /// <summary>
        /// Gets or sets the startWhenMAMPStart
        /// </summary>
        public bool StartWhenMAMPStart
        {
            get => _StartWhenMAMPStart;
            set
            {
                // Independent of StopWhenMAMPStop. Neither setter adjusts the other, so any
                // combination of the two flags can be stored.
                _StartWhenMAMPStart = value;
                DataContextChangedState = true;
                OnPropertyChanged("StartWhenMAMPStart");
            }
        }

        /// <summary>
        /// Gets or sets the stopWhenMAMPStop
        /// </summary>
        public bool StopWhenMAMPStop
        {
            get => _StopWhenMAMPStop;
            set
            {
                _StopWhenMAMPStop = value;
                DataContextChangedState = true;
                OnPropertyChanged("StopWhenMAMPStop");
            }
        }
        /// <summary>
        /// Gets or sets the openStartPageOnMAMPStart
        /// </summary>
        public bool OpenStartPageOnMAMPStart
        {
            get => _OpenStartPageOnMAMPStart;
            set
            {
                // Setting this flag does not check StartPageForMAMP. The page string can be null
                // or empty while the flag is true.
                _OpenStartPageOnMAMPStart = value;
                DataContextChangedState = true;
                OnPropertyChanged("OpenStartPageOnMAMPStart");
            }
        }
        /// <summary>
        /// Gets or sets the ClearLOgsOnStartup
        /// </summary>
        public bool ClearLogsOnStartup
        {
            get => _ClearLogsOnStartup;
            set
            {
                // Stored and flagged like the other startup booleans. Nothing in this setter
                // touches logfilesdir or the log files themselves.
                _ClearLogsOnStartup = value;
                DataContextChangedState = true;
                OnPropertyChanged("ClearLogsOnStartup");
            }
        }
        /// <summary>
        /// Gets or sets the tryStartOnSystemStart
        /// </summary>
        public bool TrayStartOnSystemStart
        {
            get => _TrayStartOnSystemStart;
            set
            {
                // A plain flag: the setter only stores it, marks the context changed and notifies.
                _TrayStartOnSystemStart = value;
                DataContextChangedState = true;
                OnPropertyChanged("TrayStartOnSystemStart");
            }
        }
        /// <summary>
        /// Gets or sets the logfilesdir
        /// </summary>
        public string logfilesdir
        {
            get => _logfilesdir;
            set
            {
                // Directory text is stored without any existence or format check. Null or empty is
                // accepted.
                _logfilesdir = value;
                DataContextChangedState = true;
                OnPropertyChanged("logfilesdir");
            }

        }
        /// <summary>
        /// Gets or sets the StartPageForMAMP
        /// </summary>
        public string StartPageForMAMP
        {
            get => _StartPageForMAMP;
            set
            {
                // Free text with no URL validation. It is stored even when
                // OpenStartPageOnMAMPStart is false.
                _StartPageForMAMP = value;
                DataContextChangedState = true;
                OnPropertyChanged("StartPageForMAMP");
            }
        }
        /// <summary>
        /// Gets or sets the DynDNSUserName
        /// </summary>
        public string DynDNSUserName
        {

            get => _dyndnsusername;
            set
            {
                // The DNS credential setters here each store their own field only. Changing one
                // provider's username does not clear or check the others.
                _dyndnsusername = value;
                DataContextChangedState = true;
                OnPropertyChanged("DynDNSUserName");
            }
        }
        /// <summary>
        /// Gets or sets the DynDnsPassword
        /// </summary>
        public string DynDnsPassword
        {
            get => _dyndnspassword;
            set
            {
                // Password text is kept as given in the backing field, with no length or empty
                // check, and the context is marked changed.
                _dyndnspassword = value;
                DataContextChangedState = true;
                OnPropertyChanged("DynDnsPassword");
            }
        }
        /// <summary>
        /// Gets or sets the EasyDynDnsUsername
        /// </summary>
        public string EasyDynDnsUsername
        {
            get => _easydnsusername;
            set
            {
                // Backing field is _easydnsusername. The name differs slightly from the property,
                // so keep the pair together when editing.
                _easydnsusername = value;
                DataContextChangedState = true;
                OnPropertyChanged("EasyDynDnsUsername");
            }
        }
        /// <summary>
        /// Gets or sets the EasyDynDnsPassword
        /// </summary>
        public string EasyDynDnsPassword
        {
            get => _easydyndnspassword;
            set
            {
                _easydyndnspassword = value;
                DataContextChangedState = true;
                OnPropertyChanged("EasyDynDnsPassword");

            }
        }
        /// <summary>
        /// Gets or sets the NoIpUsername
        /// </summary>
        public string NoIpUsername
        {
            get => _noipusername;
            set
            {
                // Stored independently of ActivateDynDNS. Credentials can be set while that flag
                // is false, and vice versa.
                _noipusername = value;
                DataContextChangedState = true;
                OnPropertyChanged("NoIpUsername");
            }
        }
        /// <summary>
        /// Gets or sets the NoIpPassword
        /// </summary>
        public string NoIpPassword
        {
            get => _noippassword;
            set
            {
                _noippassword = value;
                DataContextChangedState = true;
                OnPropertyChanged("NoIpPassword");

            }
        }
        /// <summary>
        /// Gets or sets the DnsOMaticUsername
        /// </summary>
        public string DnsOMaticUsername
        {
            get => _DnsOMaticUsername;
            set
            {
                // Same store, mark and notify sequence as the other DNS credential setters, with
                // no validation.
                _DnsOMaticUsername = value;
                DataContextChangedState = true;
                OnPropertyChanged("DnsOMaticUsername");
            }
        }
        /// <summary>
        /// Gets or sets the DnsOMaticPassword
        /// </summary>
        public string DnsOMaticPassword
        {
            get => _DnsOMaticPassword;
            set
            {
                _DnsOMaticPassword = value;
                DataContextChangedState = true;
                OnPropertyChanged("DnsOMaticPassword");

            }
        }
        /// <summary>
        /// Gets or sets the serveradmin
        /// </summary>
        public string serveradmin
        {
            get => _serveradmin;
            set
            {
                // No email or format validation runs for this value.
                _serveradmin = value;
                DataContextChangedState = true;
                OnPropertyChanged("serveradmin");

            }
        }
        /// <summary>
        /// Gets or sets the servername
        /// </summary>
        public string servername
        {
            get => _servername;

            set
            {
                // Unlike smtpdomain, this name is not checked with
                // HostsFileManager.IsValidDomainName; any string is accepted.
                _servername = value;
                DataContextChangedState = true;
                OnPropertyChanged("servername");
            }
        }
        /// <summary>
        /// Gets or sets the PhpCacheSelected
        /// </summary>
        public int PhpCacheSelected
        {
            get => _phpCacheSelected;
            set
            {
                // The index is stored without a range check against any list. PhpCacheSelectedText
                // is a separate property and is not updated from this value.
                _phpCacheSelected = value;
                DataContextChangedState = true;
                OnPropertyChanged("PhpCacheSelected");
            }
        }
        /// <summary>
        /// Gets or sets the PhpVersionSelected
        /// </summary>
        public int PhpVersionSelected
        {
            get => _phpVersionSelected;
            set
            {
                // Stores only the index. PhpVersionChanged is raised by PhpVersionSelectedText,
                // not here, so code that relies on that event must set the text property.
                _phpVersionSelected = value;
                DataContextChangedState = true;
                OnPropertyChanged("PhpVersionSelected");
            }
        }
        /// <summary>
        /// Gets or sets the PhpErrorLog_startuperrors
        /// </summary>
        public bool PhpErrorLog_startuperrors
        {
            get => _phpErrorLog_startuperrors;
            set
            {
                // The PHP error-reporting flags here are independent booleans. Setting one does
                // not change the others.
                _phpErrorLog_startuperrors = value;
                DataContextChangedState = true;
                OnPropertyChanged("PhpErrorLog_startuperrors");

            }
        }
        /// <summary>
        /// Gets or sets the PHPAllErrorsAndWarnings
        /// </summary>
        public bool PHPAllErrorsAndWarnings
        {
            get => _phpAllErrorsAndWarnings;
            set
            {
                _phpAllErrorsAndWarnings = value;
                DataContextChangedState = true;
                OnPropertyChanged("PHPAllErrorsAndWarnings");
            }
        }

        /// <summary>
        /// Gets or sets the PHPDispalyErrors
        /// </summary>
        public bool PHPDispalyErrors
        {
            get => _PHPDispalyErrors;
            set
            {
                // Each display flag is stored on its own. PHPDispalyOther and PHPEnterOther are
                // also independent: text can be present while the flag is false.
                _PHPDispalyErrors = value;
                DataContextChangedState = true;
                OnPropertyChanged("PHPDispalyErrors");
            }
        }
        /// <summary>
        /// Gets or sets the PHPDispalyWarnings
        /// </summary>
        public bool PHPDispalyWarnings
        {
            get => _PHPDispalyWarnings;
            set
            {
                _PHPDispalyWarnings = value;
                DataContextChangedState = true;
                OnPropertyChanged("PHPDispalyWarnings");
            }
        }
        /// <summary>
        /// Gets or sets the PHPDispalyNoticies
        /// </summary>
        public bool PHPDispalyNoticies
        {
            get => _PHPDispalyNoticies;
            set
            {
                _PHPDispalyNoticies = value;
                DataContextChangedState = true;
                OnPropertyChanged("PHPDispalyNoticies");
            }
        }
        /// <summary>
        /// Gets or sets the PHPDispalyOther
        /// </summary>
        public bool PHPDispalyOther
        {
            get => _PHPDispalyOther;
            set
            {
                _PHPDispalyOther = value;
                DataContextChangedState = true;
                OnPropertyChanged("PHPDispalyOther");
            }
        }
        /// <summary>
        /// Gets or sets the PHPEnterOther
        /// </summary>
        public string PHPEnterOther
        {
            get => _PHPEnterOther;
            set
            {
                // Free text with no validation. Null and empty are accepted.
                _PHPEnterOther = value;
                DataContextChangedState = true;
                OnPropertyChanged("PHPEnterOther");
            }
        }
        /// <summary>
        /// Gets or sets the PHPDisplayTo
        /// </summary>
        public bool PHPDisplayTo
        {
            get => _PHPDisplayTo;
            set
            {
                _PHPDisplayTo = value;
                DataContextChangedState = true;
                OnPropertyChanged("PHPDisplayTo");
            }
        }
        /// <summary>
        /// Gets or sets the PHPLogTo
        /// </summary>
        public bool PHPLogTo
        {
            get => _PHPLogTo;
            set
            {
                // Stored separately from PHPDisplayTo, so both, either or neither can be true.
                _PHPLogTo = value;
                DataContextChangedState = true;
                OnPropertyChanged("PHPLogTo");
            }
        }
        /// <summary>
        /// Gets or sets the logfilesPHP
        /// </summary>
        public string logfilesPHP
        {
            get => _logfilesPHP;
            set
            {
                // Path text is stored without checks, like logfilesdir.
                _logfilesPHP = value;
                DataContextChangedState = true;
                OnPropertyChanged("logfilesPHP");
            }
        }
        /// <summary>
        /// Gets or sets the IsFCGIModeEnabled
        /// </summary>
        public bool IsFCGIModeEnabled
        {
            get => _isFCGIModeEnabled;
            set
            {
                // The backing field is written before EnableFCGIMode is assigned.
                _isFCGIModeEnabled = value;
                // Copies the new value into EnableFCGIMode, whose own setter marks the context
                // changed and raises its notification first. One assignment here therefore
                // produces two PropertyChanged events and two DataContextChangedState writes.
                EnableFCGIMode = _isFCGIModeEnabled;
                DataContextChangedState = true;
                OnPropertyChanged("IsFCGIModeEnabled");
            }
        }
        /// <summary>
        /// Gets or sets the EnableFCGIMode
        /// </summary>
        public bool EnableFCGIMode
        {
            get => _enableFCGIMode;
            set
            {
                // This direction is one-way: setting EnableFCGIMode directly leaves
                // IsFCGIModeEnabled unchanged, so the two can differ.
                _enableFCGIMode = value;
                DataContextChangedState = true;
                OnPropertyChanged("EnableFCGIMode");
            }
        }

        /// <summary>
        /// Gets or sets the localmysqlonly
        /// </summary>
        public bool localmysqlonly
        {
            get => _localmysqlonly;
            set
            {
                // Stored as a plain flag. Nothing in this setter relates it to mysqlport.
                _localmysqlonly = value;
                DataContextChangedState = true;
                OnPropertyChanged("localmysqlonly");
            }
        }
        /// <summary>
        /// Gets or sets the mysqlerrorloglocation
        /// </summary>
        public string mysqlerrorloglocation
        {
            get => _mysqlerrorloglocation;
            set
            {
                // Log path text, stored as given without validation.
                _mysqlerrorloglocation = value;
                DataContextChangedState = true;
                OnPropertyChanged("mysqlerrorloglocation");
            }
        }

        /// <summary>
        /// Gets or sets the dnsservicelogfile
        /// </summary>
        public string dnsservicelogfile
        {
            get => _dnsservicelogfile;
            set
            {
                _dnsservicelogfile = value;
                DataContextChangedState = true;
                OnPropertyChanged("dnsservicelogfile");
            }
        }
        /// <summary>
        /// Gets or sets the DnsStartType
        /// </summary>
        public int DnsStartType
        {
            get => _DnsStartType;
            set
            {
                // Any int is accepted; no range or enum check runs here.
                _DnsStartType = value;
                DataContextChangedState = true;
                OnPropertyChanged("DnsStartType");
            }
        }
        /// <summary>
        /// Gets or sets the DnsUpdateInterval
        /// </summary>
        public int DnsUpdateInterval
        {
            get => _DnsUpdateInterval;
            set
            {
                // Zero and negative values are accepted unchanged. Any range rule must be applied
                // by the code that consumes the interval.
                _DnsUpdateInterval = value;
                DataContextChangedState = true;
                OnPropertyChanged("DnsUpdateInterval");
            }
        }
        /// <summary>
        /// Gets or sets the smtpdomain
        /// </summary>
        public string smtpdomain
        {
            get => _smtpdomain;
            set
            {
                // Validation reads the property back through its getter, so it sees the value just
                // stored.
                _smtpdomain = value;
                // Reduces to: error when the name fails IsValidDomainName and either the text is
                // non-empty or IsSMTPEnabled is true. For example, with SMTP disabled an empty
                // name passes, but "bad name" fails. With SMTP enabled, any name rejected by
                // IsValidDomainName fails, empty included if that method rejects it.
                if (!(string.IsNullOrEmpty(smtpdomain) ||
                    HostsFileManager.IsValidDomainName(smtpdomain) ||
                    IsSMTPEnabled) ||
                    (!HostsFileManager.IsValidDomainName(smtpdomain) && IsSMTPEnabled))
                {
                    var error = new System.Collections.Generic.List<string>();
                    // Unlike the port errors, this message is a literal rather than a resource
                    // string.
                    error.Add("Please provide valid name for SMTP domain.");
                    SetErrors("smtpdomain", error);
                    SetErrorObject("smtpdomain", error);
                }
                else
                {
                    ClearErrors("smtpdomain");
                    ClearErrorsObject("smtpdomain");
                }

                // IsSMTPEnabled is read as it stands at this moment. Toggling IsSMTPEnabled later
                // does not re-run this check, so the recorded error reflects the order of
                // assignment.
                DataContextChangedState = true;
                OnPropertyChanged("smtpdomain");
            }
        }
        /// <summary>
        /// Gets or sets the smtpport
        /// </summary>
        public string smtpport
        {
            get => _smtpport;
            set
            {
                // The port is kept as text, so the setter can store and report input that is not a
                // number at all.
                _smtpport = value;
                int result;
                // int.TryParse accepts surrounding whitespace and a leading sign. " 25" parses to
                // 25, and "-5" parses to -5, which is then caught by the range branch.
                var isNumber = int.TryParse(_smtpport, out result);
                // Non-empty text that does not parse gets the numbers-only error. Values beyond
                // int range, such as "99999999999", also fail TryParse and land here rather than
                // in the range branch.
                if (!string.IsNullOrEmpty(_smtpport) && !isNumber)
                {
                    var error = new System.Collections.Generic.List<string>();
                    error.Add("Only numbers allowed in this field.");
                    SetErrors("smtpport", error);
                    SetErrorObject("smtpport", error);
                }
                else if (isNumber && (result < 1 || result > 65535))
                {
                    var error = new System.Collections.Generic.List<string>();
                    error.Add(Properties.Resources.ControlPanel_TabGeneralPortNumbersError);
                    SetErrors("smtpport", error);
                    SetErrorObject("smtpport", error);
                }
                else
                {
                    // An empty or null string reaches this branch, because TryParse fails and the
                    // first test requires non-empty text. An empty port is therefore treated as
                    // valid.
                    ClearErrors("smtpport");
                    ClearErrorsObject("smtpport");
                }

                DataContextChangedState = true;
                OnPropertyChanged("smtpport");
            }
        }
        /// <summary>
        /// Gets or sets the authenticationsmtp
        /// </summary>
        public bool authenticationsmtp
        {
            get => _authenticationsmtp;
            set
            {
                // Stored independently of usernamesmtp and passwordsmtp. Turning authentication on
                // does not require either value to be filled in.
                _authenticationsmtp = value;
                DataContextChangedState = true;
                OnPropertyChanged("authenticationsmtp");
            }
        }
        /// <summary>
        /// Gets or sets the usernamesmtp
        /// </summary>
        public string usernamesmtp
        {
            get => _usernamesmtp;
            set
            {
                _usernamesmtp = value;
                DataContextChangedState = true;
                OnPropertyChanged("usernamesmtp");
            }
        }
        /// <summary>
        /// Gets or sets the passwordsmtp
        /// </summary>
        public string passwordsmtp
        {
            get => _passwordsmtp;
            set
            {
                // Password text is kept as given, with no validation.
                _passwordsmtp = value;
                DataContextChangedState = true;
                OnPropertyChanged("passwordsmtp");
            }
        }
        /// <summary>
        /// Gets or sets the sslsmtp
        /// </summary>
        public bool sslsmtp
        {
            get => _sslsmtp;
            set
            {
                // Independent of the SmtpSSLTypes list. This setter does not check the flag
                // against any entry there.
                _sslsmtp = value;
                DataContextChangedState = true;
                OnPropertyChanged("sslsmtp");
            }
        }
        /// <summary>
        /// Gets or sets the smtplogfile
        /// </summary>
        public string smtplogfile
        {
            get => _smtplogfile;
            set
            {
                _smtplogfile = value;
                DataContextChangedState = true;
                OnPropertyChanged("smtplogfile");
            }

        }
        /// <summary>
        /// Gets or sets the AskToUpdate
        /// </summary>
        public bool AskToUpdate
        {
            get => _AskToUpdate;
            set
            {
                _AskToUpdate = value;
                DataContextChangedState = true;
                OnPropertyChanged("AskToUpdate");
            }
        }

        /// <summary>
        /// Gets or sets the IsXDebugEnabled
        /// </summary>
        public bool IsXDebugEnabled
        {
            get => _IsXDebugEnabled;
            set
            {
                // Raises the notification with nameof, so the event name follows a property
                // rename, unlike the string literals used elsewhere.
                _IsXDebugEnabled = value;
                DataContextChangedState = true;
                OnPropertyChanged(nameof(IsXDebugEnabled));
            }
        }
        /// <summary>
        /// Gets or sets the InvalidDocumentRoot
        /// </summary>
        public bool InvalidDocumentRoot
        {
            get => _InvalidDocumentRoot;
            set
            {
                // Setting this flag also marks the context changed, so flagging or clearing a
                // validation state counts as an edit.
                _InvalidDocumentRoot = value;
                DataContextChangedState = true;
                OnPropertyChanged("InvalidDocumentRoot");
            }
        }
        /// <summary>
        /// Gets or sets the InvalidIPAddress
        /// </summary>
        public bool InvalidIPAddress
        {
            get => _InvalidIPAddress;
            set
            {
                // Like InvalidDocumentRoot, the flag is only stored. Nothing in this setter
                // inspects an address.
                _InvalidIPAddress = value;
                DataContextChangedState = true;
                OnPropertyChanged("InvalidIPAddress");
            }
        }
        /// <summary>
        /// Gets or sets the IgnoreMAMPServers
        /// </summary>
        public bool IgnoreMAMPServers
        {
            get => _IgnoreMAMPServers;
            set
            {
                // Plain flag with the usual store, mark and notify sequence.
                _IgnoreMAMPServers = value;
                DataContextChangedState = true;
                OnPropertyChanged(nameof(IgnoreMAMPServers));
            }
        }
        /// <summary>
        /// Gets or sets the PhpCacheSelectedText
        /// </summary>
        public string PhpCacheSelectedText
        {
            get { return _PhpCacheSelectedText; }
            set
            {
                // Not synchronized with PhpCacheSelected; the two values are stored independently.
                _PhpCacheSelectedText = value;
                DataContextChangedState = true;
                OnPropertyChanged("PhpCacheSelectedText");
            }
        }
        /// <summary>
        /// Gets or sets the PhpVersionSelectedText
        /// </summary>
        public string PhpVersionSelectedText
        {
            get { return _PhpVersionSelectedText; }
            set
            {
                _PhpVersionSelectedText = value;
                DataContextChangedState = true;
                OnPropertyChanged("PhpVersionSelectedText");
                // PhpVersionChanged runs after the notification and the changed flag, so its
                // handler sees the new text. It fires on every assignment, including a repeat of
                // the same value, and is skipped when no handler is attached.
                PhpVersionChanged?.Invoke();
            }
        }
        /// <summary>
        /// Gets or sets the WarningTemplateEdit
        /// </summary>
        public bool WarningTemplateEdit
        {
            get => _WarningTemplateEdit;
            set
            {
                _WarningTemplateEdit = value;
                DataContextChangedState = true;
                OnPropertyChanged("WarningTemplateEdit");
            }
        }

        /// <summary>
        /// Gets or sets the IsSMTPEnabled
        /// </summary>
        public bool IsSMTPEnabled
        {
            get => _IsSMTPEnabled;
            set
            {
                // Does not re-validate smtpdomain. An error recorded under the old flag value
                // stays until smtpdomain is assigned again.
                _IsSMTPEnabled = value;
                DataContextChangedState = true;
                OnPropertyChanged("IsSMTPEnabled");
            }
        }
        /// <summary>
        /// Gets or sets the ActivateApache
        /// </summary>
        public bool ActivateApache
        {
            get => _ActivateApache;
            set
            {
                // The Activate* flags are independent. Setting one does not start, stop or change
                // any other service flag here.
                _ActivateApache = value;
                DataContextChangedState = true;
                OnPropertyChanged("ActivateApache");
            }
        }
        /// <summary>
        /// Gets or sets the ActivateNginx
        /// </summary>
        public bool ActivateNginx
        {
            get => _ActivateNginx;
            set
            {
                // Stored separately from ActivateApache, so both web server flags can be true at
                // once as far as this setter is concerned.
                _ActivateNginx = value;
                DataContextChangedState = true;
                OnPropertyChanged("ActivateNginx");
            }
        }
        /// <summary>
        /// Gets or sets the ActivateMySQL
        /// </summary>
        public bool ActivateMySQL
        {
            get => _ActivateMySQL;
            set
            {
                _ActivateMySQL = value;
                DataContextChangedState = true;
                OnPropertyChanged("ActivateMySQL");
            }
        }
        /// <summary>
        /// Gets or sets the ActivateDynDNS
        /// </summary>
        public bool ActivateDynDNS
        {
            get => _ActivateDynDNS;
            set
            {
                _ActivateDynDNS = value;
                DataContextChangedState = true;
                OnPropertyChanged("ActivateDynDNS");
            }
        }
        /// <summary>
        /// Gets or sets the ActivateMemcached
        /// </summary>
        public bool ActivateMemcached
        {
            get => _ActivateMemcached;
            set
            {
                // Not tied to memcachePort. The port is validated in its own setter whether or not
                // this flag is on.
                _ActivateMemcached = value;
                DataContextChangedState = true;
                OnPropertyChanged("ActivateMemcached");
            }
        }
        /// <summary>
        /// Gets or sets the ActivateCloud
        /// </summary>
        public bool ActivateCloud
        {
            get => _ActivateCloud;
            set
            {
                // Plain flag with the usual store, mark and notify sequence.
                _ActivateCloud = value;
                DataContextChangedState = true;
                OnPropertyChanged("ActivateCloud");
            }
        }

        /// <summary>
        /// Gets or sets the HandleContextChanged
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public NetworkHelper.HandleRequest HandleContextChanged { get; set; }
        /// <summary>
        /// Gets or sets the MAMP_EXTRA_SITE_NAME
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string MAMP_EXTRA_SITE_NAME
        {
            // The MAMP_EXTRA_* properties only store and notify. They never assign
            // DataContextChangedState, so editing them neither marks the context changed nor
            // invokes HandleContextChanged.
            get { return _MAMP_EXTRA_SITE_NAME; }
            set
            {
                _MAMP_EXTRA_SITE_NAME = value;
                OnPropertyChanged("MAMP_EXTRA_SITE_NAME");
            }
        }

        /// <summary>
        /// Gets or sets the MAMP_EXTRA_ADMIN_EMAIL
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string MAMP_EXTRA_ADMIN_EMAIL
        {
            get { return _MAMP_EXTRA_ADMIN_EMAIL; }
            set
            {
                // No email format check; the text is kept as given.
                _MAMP_EXTRA_ADMIN_EMAIL = value;
                OnPropertyChanged("MAMP_EXTRA_ADMIN_EMAIL");
            }
        }

        /// <summary>
        /// Gets or sets the MAMP_EXTRA_DB_HOST
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string MAMP_EXTRA_DB_HOST
        {
            get { return _MAMP_EXTRA_DB_HOST; }
            set
            {
                _MAMP_EXTRA_DB_HOST = value;
                OnPropertyChanged("MAMP_EXTRA_DB_HOST");
            }
        }

        /// <summary>
        /// Gets or sets the MAMP_EXTRA_DB_USERNAME
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string MAMP_EXTRA_DB_USERNAME
        {
            get { return _MAMP_EXTRA_DB_USERNAME; }
            set
            {
                _MAMP_EXTRA_DB_USERNAME = value;
                OnPropertyChanged("MAMP_EXTRA_DB_USERNAME");
            }
        }

        /// <summary>
        /// Gets or sets the MAMP_EXTRA_DB_PASSWORD
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string MAMP_EXTRA_DB_PASSWORD
        {
            get { return _MAMP_EXTRA_DB_PASSWORD; }
            set
            {
                // Password text is stored and notified without validation or change tracking.
                _MAMP_EXTRA_DB_PASSWORD = value;
                OnPropertyChanged("MAMP_EXTRA_DB_PASSWORD");
            }
        }

        /// <summary>
        /// Gets or sets the MAMP_EXTRA_DB_CHARSET
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string MAMP_EXTRA_DB_CHARSET
        {
            get { return _MAMP_EXTRA_DB_CHARSET; }
            set
            {
                _MAMP_EXTRA_DB_CHARSET = value;
                OnPropertyChanged("MAMP_EXTRA_DB_CHARSET");
            }
        }

        /// <summary>
        /// Gets or sets the MAMP_EXTRA_SITE_START_PAGE
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string MAMP_EXTRA_SITE_START_PAGE
        {
            get { return _MAMP_EXTRA_SITE_START_PAGE; }
            set
            {
                _MAMP_EXTRA_SITE_START_PAGE = value;
                OnPropertyChanged("MAMP_EXTRA_SITE_START_PAGE");
            }
        }

        /// <summary>
        /// Gets or sets the MAMP_EXTRA_SITE_PATH
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string MAMP_EXTRA_SITE_PATH
        {
            get { return _MAMP_EXTRA_SITE_PATH; }
            set
            {
                // Path text with no existence check.
                _MAMP_EXTRA_SITE_PATH = value;
                OnPropertyChanged("MAMP_EXTRA_SITE_PATH");
            }
        }

        /// <summary>
        /// Gets or sets the MAMP_EXTRA_SITE_ADMIN_PAGE
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string MAMP_EXTRA_SITE_ADMIN_PAGE
        {
            get { return _MAMP_EXTRA_SITE_ADMIN_PAGE; }
            set
            {
                _MAMP_EXTRA_SITE_ADMIN_PAGE = value;
                OnPropertyChanged("MAMP_EXTRA_SITE_ADMIN_PAGE");
            }
        }

        /// <summary>
        /// Gets or sets the MAMP_EXTRA_DB_NAME
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string MAMP_EXTRA_DB_NAME
        {
            get { return _MAMP_EXTRA_DB_NAME; }
            set
            {
                _MAMP_EXTRA_DB_NAME = value;
                OnPropertyChanged("MAMP_EXTRA_DB_NAME");
            }
        }

        /// <summary>
        /// Gets or sets the MAMP_EXTRA_ACCOUNT_USERNAME
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string MAMP_EXTRA_ACCOUNT_USERNAME
        {
            get { return _MAMP_EXTRA_ACCOUNT_USERNAME; }
            set
            {
                _MAMP_EXTRA_ACCOUNT_USERNAME = value;
                OnPropertyChanged("MAMP_EXTRA_ACCOUNT_USERNAME");
            }
        }

        /// <summary>
        /// Gets or sets the MAMP_EXTRA_ACCOUNT_PASSWORD
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string MAMP_EXTRA_ACCOUNT_PASSWORD
        {
            get { return _MAMP_EXTRA_ACCOUNT_PASSWORD; }
            set
            {
                // Same notify-only behaviour as the other extra fields.
                _MAMP_EXTRA_ACCOUNT_PASSWORD = value;
                OnPropertyChanged("MAMP_EXTRA_ACCOUNT_PASSWORD");
            }
        }

        /// <summary>
        /// Gets or sets the MAMP_EXTRA_SITE_ADDRESS
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string MAMP_EXTRA_SITE_ADDRESS
        {
            get { return _MAMP_EXTRA_SITE_ADDRESS; }
            set
            {
                _MAMP_EXTRA_SITE_ADDRESS = value;
                OnPropertyChanged("MAMP_EXTRA_SITE_ADDRESS");
            }
        }

        /// <summary>
        /// Gets or sets the MAMP_EXTRA_DB_PREFIX
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string MAMP_EXTRA_DB_PREFIX
        {
            get { return _MAMP_EXTRA_DB_PREFIX; }
            set
            {
                _MAMP_EXTRA_DB_PREFIX = value;
                OnPropertyChanged("MAMP_EXTRA_DB_PREFIX");
            }
        }

        /// <summary>
        /// Gets or sets the MAMP_EXTRA_DB_PORT
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string MAMP_EXTRA_DB_PORT
        {
            get { return _MAMP_EXTRA_DB_PORT; }
            set
            {
                // Unlike smtpport, this string port is not parsed or range-checked, so any text is
                // accepted.
                _MAMP_EXTRA_DB_PORT = value;
                OnPropertyChanged("MAMP_EXTRA_DB_PORT");
            }
        }
        /// <summary>
        /// Gets or sets the ServiceRunId
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public int ServiceRunId
        {
            get => _ServiceRunId;
            set
            {
                // Runtime-only through [NotMapped] and [JsonIgnore], yet it still marks the
                // context changed, so updating it flags the model as edited.
                _ServiceRunId = value;
                DataContextChangedState = true;
                OnPropertyChanged("ServiceRunId");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsSysPathEnabled
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public bool IsSysPathEnabled
        {
            get => _IsSysPathEnabled;
            set
            {
                // Also runtime-only but tracked as a change, the same as ServiceRunId.
                _IsSysPathEnabled = value;
                DataContextChangedState = true;
                OnPropertyChanged("IsSysPathEnabled");
            }
        }

        /// <summary>
        /// Gets or sets the ServiceProcessType
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public int ServiceProcessType
        {
            get => _ServiceProcessType;
            set
            {
                // Only a different value is acted on. Unlike the other setters, assigning the
                // current value leaves DataContextChangedState untouched and publishes nothing.
                if (_ServiceProcessType != value)
                {
                    // The argument is built before the field is overwritten, because it needs the
                    // old value. For example, going from 0 to 1 produces old 0 and new 1; building
                    // it after the assignment would give 1 and 1.
                    ServersStartTypeChange arg = new ServersStartTypeChange(_ServiceProcessType, value);
                    _ServiceProcessType = value;
                    DataContextChangedState = true;
                    OnPropertyChanged("ServiceProcessType");
                    // Publishing happens last, after the field, changed flag and notification are
                    // updated, so subscribers that read back the model see the new mode. The
                    // null-conditional operator skips publishing when eventAggregator is null.
                    eventAggregator?.GetEvent<Aggregators.ProcessModeInformationAggreagtor>().Publish(arg);
                }
            }
        }
    }
}
