/*
 * Startup steps for the control panel window. The settings row, service accounts, DNS providers,
 * sidebar sections and virtual hosts are loaded into the shared `data` model and the static
 * `appDataSettings`. The background workers form a chain that must run in order: the folder-rights
 * check completes into service installation. Its `finishedrequest` callback then starts
 * `workerInitilizeUIData` on the UI thread. Reconfiguring conf files completes into
 * `workerCheckTemplates`. `CheckCurrentPHPVersion` returns whether the stored PHP choice was
 * changed, and that result is the argument the reconfigure worker expects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using AutoMapper;
using MAMPCore;
using MAMPCore.Helpers;
using MAMPCore.Model;
using MAMPCore.Settings;
using MAMPCore.Utility;
using ZENVOFEN.Model;
using ZENVOFEN.Properties;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Prism.Commands;
using Prism.Events;
using Prism.Mef;
using Infrastructure.Services;
using Settings = MAMPCore.Settings.Settings;

namespace ZENVOFEN.Views
{
    public partial class ControlPanel : WindowBase
    {
        private void PopulateDNSProvidersData()
        {
            //reset dns list
            data.dnsModel.Clear();

            // The placeholder with id 0 always sits at index 0, ahead of every provider read from
            // the database, so a list selector has a "none" entry.
            data.dnsModel.Add(new DNSProviders() { id = 0, name = "-" });

            using (Infrastructure.Services.Model ctx = new Infrastructure.Services.Model())
            {
                IQueryable<DNSProviders> dnsq = from dnsqs in ctx.DNSProvidersData
                                                select dnsqs;

                foreach (DNSProviders dnsitem in dnsq)
                {
                    // Each row is added as a new DNSProviders holding only id and name, not the
                    // entity instance the context tracks.
                    data.dnsModel.Add(new DNSProviders() { id = dnsitem.id, name = dnsitem.name });
                }
            }
        }

        /// <summary>
        /// Returns the server name of whichever host the enumeration yields first. A null or empty
        /// host list falls through to the exception below.
        /// </summary>
        private string GetServerNameForFirstHost()
        {
            if (hostController.virtualHosts != null)
            {
                foreach (VirtualHosts host in hostController.virtualHosts)
                {
                    return host.servername;
                }
            }

            //we have empty hosts
            throw new Exception("Hosts are empty.");
        }

        /// <summary>
        /// Exact, case-sensitive comparison. The first host with that server name wins, and null
        /// means no host matched.
        /// </summary>
        protected VirtualHosts GetDataForHostServerName(string serverName)
        {
            foreach (VirtualHosts host in hostController.virtualHosts)
            {
                if (host.servername == serverName)
                {
                    return host;
                }
            }

            return null;
        }

        /// <summary>
        /// Adds the NetworkService account first and then LocalSystem, translated to their
        /// localized NT account names (for example "NT AUTHORITY\SYSTEM" on English systems). The
        /// list is not cleared, so a second call adds both again.
        /// </summary>
        private void PopulateAllServiceAccounts()
        {
            SecurityIdentifier networkServiceSID = new SecurityIdentifier(WellKnownSidType.NetworkServiceSid, null);
            string networkServiceName = networkServiceSID.Translate(typeof(NTAccount)).Value;
            data.ServiceAccounts.Add(networkServiceName);

            SecurityIdentifier systemSID = new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null);
            string systemServiceName = systemSID.Translate(typeof(NTAccount)).Value;
            data.ServiceAccounts.Add(systemServiceName);
        }

        /// <summary>
        /// The order matters: `appDataSettings` and the start/stop flags are filled before the
        /// navigation pages are built.
        /// </summary>
        private void InitUISettings()
        {
            OneTimeStartInitialization();
            InitNavigationPages();
        }

        private void OneTimeStartInitialization()
        {
            using (Infrastructure.Services.Model ctx = new Infrastructure.Services.Model())
            {
                IQueryable<AppSettings> rows = from settings in ctx.AppSettingsData
                                               select settings;

                foreach (AppSettings item in rows)
                {
                    // The mapper is reset and set up for an AppSettings-to-AppSettings map on each
                    // row. Mapping gives a new object that is not tracked by the context being
                    // disposed. When there are several rows, the last one read ends up in
                    // `appDataSettings`.
                    Mapper.Reset(); Mapper.Initialize(cfg => cfg.CreateMap<AppSettings, AppSettings>());
                    appDataSettings = Mapper.Map<AppSettings, AppSettings>(item);
                }
            }

            // The start and stop options that a Save sets (ApplyChangesAndRestartServers), from
            // the loaded settings.
            boolSystemStartApacheMySQL = appDataSettings.SystemStartApacheMySQL;
            boolStopWhenMAMPStop = appDataSettings.StopWhenMAMPStop;
            boolOpenStartPageOnMAMPStart = appDataSettings.OpenStartPageOnMAMPStart;
            boolLocalmysqlonly = appDataSettings.localmysqlonly;
        }

        /// <summary>
        /// Decides whether the stored PHP version must change. It returns `startreconfigure` only
        /// after a new version was saved to the active configuration row, and `noaction` otherwise,
        /// including when that row is missing.
        /// </summary>
        private PostPHPSetActions CheckCurrentPHPVersion() 
        {
            // The check picks among the installed versions.
            InitPHPVersionLists();

            // Systems older than Vista are limited to PHP 5.1 to 5.4. Newer systems only need a
            // selection that exists in the installed list.
            OSDetails osDetails = SytemInformation.GetOSDetails();

            if (!osDetails.VistaOrNewer)
            {
                //On OS older than Vista Set PHP version to 5.4.x
                log.Add2Log("I", "Setting php version for old OS (OS<Vista, XP or 2003, etc.)");

                //Check if we have value already correctly set!
                if (data.PhpVersionSelectedText.StartsWith("5.4") ||
                    data.PhpVersionSelectedText.StartsWith("5.3") ||
                    data.PhpVersionSelectedText.StartsWith("5.2") ||
                    data.PhpVersionSelectedText.StartsWith("5.1"))
                {
                    //Setting is ok.
                    return PostPHPSetActions.noaction;
                }

                // Each matching version overwrites the previous one, so the last 5.x entry in list
                // order is kept. For example, with ["5.3.29", "5.4.45", "7.0.1"] the choice is
                // 5.4.45. When nothing matches, the old text stays and is still saved below.
                foreach (PHPVersionBundle php in data.PHPVersionList)
                {
                    if (php.phpversion.StartsWith("5.4") ||
                        php.phpversion.StartsWith("5.3") ||
                        php.phpversion.StartsWith("5.2") ||
                        php.phpversion.StartsWith("5.1"))
                    {
                        data.PhpVersionSelectedText = php.phpversion;
                        // A version change also clears the cache choice, since it may not apply to
                        // the new version.
                        data.PhpCacheSelectedText = null;
                    }
                }

                using (Infrastructure.Services.Model ctx = new Infrastructure.Services.Model())
                {
                    int id = Settings.GetActiveConfigurationId();
                    AppSettings settings = ctx.AppSettingsData.SingleOrDefault(x => x.id == id);

                    if (settings != null)
                    {
                        settings.phpversion = data.PhpVersionSelectedText;
                        settings.phpcache = data.PhpCacheSelectedText;

                        // SaveContext receives both the context and `data`, so the database row
                        // and the in-memory selection are saved together.
                        SaveContext(ctx, data);
                        
                        //we need to reconfigure settings!
                        return PostPHPSetActions.startreconfigure;
                    }
                }
            }
            else
            {
                // An empty or whitespace-only selection is treated as unset.
                if (string.IsNullOrEmpty(data.PhpVersionSelectedText) ||
                    string.IsNullOrWhiteSpace(data.PhpVersionSelectedText))
                {
                    //PHP version can not be empty!
                    log.Add2Log("I", "PHP version is not set. Setting default php version.");

                    // Last() takes the final entry of the installed list. An empty list throws
                    // InvalidOperationException here.
                    PHPVersionBundle defaultPHP = data.PHPVersionList.Last();

                    using (Infrastructure.Services.Model ctx = new Infrastructure.Services.Model())
                    {
                        int id = Settings.GetActiveConfigurationId();
                        AppSettings settings = ctx.AppSettingsData.SingleOrDefault(x => x.id == id);

                        if (settings != null)
                        {
                            settings.phpversion = defaultPHP.phpversion;
                            settings.phpcache = null;

                            log.Add2Log("I", "Setting PHP version as deafult: " + settings.phpversion);

                            data.PhpVersionSelectedText = defaultPHP.phpversion;
                            data.PhpCacheSelectedText = null;
                            SaveContext(ctx, data);

                            return PostPHPSetActions.startreconfigure;
                        }
                    }

                }
                else
                {
                    //Check if PHP version is available for values that we set!
                    log.Add2Log("I", "Current set for PHP version : " + data.PhpVersionSelectedText);

                    foreach (PHPVersionBundle phpbundle in data.PHPVersionList)
                    {
                        log.Add2Log("I", "PHP version : " + phpbundle.phpversion);
                    }
            
                    // The count is logged before SingleOrDefault because SingleOrDefault throws if
                    // the same version appears twice. The log then shows how many entries matched.
                    int count = data.PHPVersionList.Where(x => x.phpversion == data.PhpVersionSelectedText).ToList().Count;
                    log.Add2Log("I", "Count of selected PHP version : " + count.ToString());


                    // If the selection is not installed, the last installed version replaces it.
                    // For example, a selection of "7.1.0" with only ["5.6.40", "7.0.33"] installed
                    // becomes "7.0.33", and the cache choice is cleared.
                    PHPVersionBundle singlebundle = data.PHPVersionList.SingleOrDefault(x => x.phpversion == data.PhpVersionSelectedText);
                    if (singlebundle == null)
                    {
                        PHPVersionBundle defaultPHP = data.PHPVersionList.Last();

                        using (Infrastructure.Services.Model ctx = new Infrastructure.Services.Model())
                        {
                            int id = Settings.GetActiveConfigurationId();
                            AppSettings settings = ctx.AppSettingsData.SingleOrDefault(x => x.id == id);

                            if (settings != null)
                            {
                                settings.phpversion = defaultPHP.phpversion;
                                settings.phpcache = null;

                                log.Add2Log("I", "Setting PHP version as deafult: " + settings.phpversion);

                                data.PhpVersionSelectedText = defaultPHP.phpversion;
                                data.PhpCacheSelectedText = null;
                                SaveContext(ctx, data);

                                return PostPHPSetActions.startreconfigure;
                            }
                        }
                    }
                }
            }

            return PostPHPSetActions.noaction;
        }

        private void InitHostCollectionData()
        {
            hostController = new VirtualHostController();
        }

        private void ShowStartServicesExceptions(Exception exc)
        {
            // Expects messages shaped like "ServiceStartFailed:<name>". The regex takes the first
            // angle-bracketed part including the brackets, so "<name>" is what gets logged.
            string excText = exc.Message.ToString();

            if (excText.StartsWith("ServiceStartFailed:<"))
            {
                Match m = Regex.Match(excText, @"\<([^>]*)\>");
                if (m.Success)
                {
                    log.Add2Log("E", "MAMP PRO could not start service: " + m.Value);
                    // Invoke marshals the dialog onto the UI thread, because this handler may be
                    // called from a worker thread. Both branches show the same dialog and differ
                    // only in the log text.
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
                    {
                        ShowServersStartFailedDialog();
                    }));
                }
            }
            else
            {
                log.Add2Log("E", "MAMP PRO could not start services.");
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
                {
                    ShowServersStartFailedDialog();
                }));
            }
        }

        private async void ShowServersStartFailedDialog()
        {
            // async void: the caller continues as soon as the dialog is awaited, and the result is
            // not used.
            var result = await this.ShowMessageAsync(Properties.Resources.ControlPanel_ErrorstartingservicesCaption, Properties.Resources.ControlPanel_ServerStartFailed);
        }

        private void InitilizeAllIndicatorsList()
        {

            //Init main settings
            data.MAMPPROSettingsSection.Clear();

            // Rebuilds the sidebar lists in a fixed order after clearing them. Their positions are
            // the order shown.
            SettingsSectionMAMPPRO mampsectionhosts = new SettingsSectionMAMPPRO();
            mampsectionhosts.SettingsName = Constants.sectionHosts;
            mampsectionhosts.SettingsIcon = "sb_hosts.png";
            data.MAMPPROSettingsSection.Add(mampsectionhosts);

            SettingsSectionMAMPPRO mampsectionports = new SettingsSectionMAMPPRO();
            mampsectionports.SettingsName = Constants.sectionPorts;
            mampsectionports.SettingsIcon = "sb_ports.png";
            data.MAMPPROSettingsSection.Add(mampsectionports);

            SettingsSectionMAMPPRO mampsectioneditors = new SettingsSectionMAMPPRO();
            mampsectioneditors.SettingsName = Constants.sectionEditor;
            mampsectioneditors.SettingsIcon = "sb_editor.png";
            data.MAMPPROSettingsSection.Add(mampsectioneditors);


            //Init server settings
            data.ActiveServers.Clear();
            // All six servers start as NotRunning. Their real state is only set later through the
            // orchestrator callbacks wired at the end of this method.
            Server apache = new Server();
            apache.servername = Constants.serverNameApache;
            apache.servericon = "sb_apache.png";
            apache.serverstate = ServerState.NotRunning;
            data.ActiveServers.Add(apache);

            Server nginx = new Server();
            nginx.servername = Constants.serverNameNginx;
            nginx.servericon = "sb_nginx.png";
            nginx.serverstate = ServerState.NotRunning;
            data.ActiveServers.Add(nginx);

            Server mysql = new Server();
            mysql.servername = Constants.serverNameMySQL;
            mysql.servericon = "sb_mysql.png";
            mysql.serverstate = ServerState.NotRunning;
            data.ActiveServers.Add(mysql);

            Server dyndns = new Server();
            dyndns.servername = Constants.serverNameDynDNS;
            dyndns.servericon = "sb_dyndns.png";
            dyndns.serverstate = ServerState.NotRunning;
            data.ActiveServers.Add(dyndns);

            Server smtpmercury = new Server();
            smtpmercury.servername = Constants.serverNameSMTP;
            smtpmercury.servericon = "sb_postfix.png";
            smtpmercury.serverstate = ServerState.NotRunning;
            data.ActiveServers.Add(smtpmercury);

            Server memcached = new Server();
            memcached.servername = Constants.serverNameMemcached;
            memcached.servericon = "sb_memcached.png";
            memcached.serverstate = ServerState.NotRunning;
            data.ActiveServers.Add(memcached);


            //Init language settings
            data.MAMPPROLangauges.Clear();
            Languages php = new Languages();
            php.LanguageName = Constants.languagePHP;
            php.LanguageIcon = "sb_php.png";
            data.MAMPPROLangauges.Add(php);

            Languages python = new Languages();
            python.LanguageName = Constants.languagePython;
            python.LanguageIcon = "sb_python.png";
            data.MAMPPROLangauges.Add(python);

            Languages perl = new Languages();
            perl.LanguageName = Constants.languagePerl;
            perl.LanguageIcon = "sb_perl.png";
            data.MAMPPROLangauges.Add(perl);

            Languages ruby = new Languages();
            ruby.LanguageName = Constants.languageRuby;
            ruby.LanguageIcon = "sb_ruby.png";
            data.MAMPPROLangauges.Add(ruby);


            //Public IP addresses 
            data.PublicIPAddresses.Clear();

            // The "*" entry for all interfaces is added before the detected addresses, so it keeps
            // index 0. Null or empty addresses are skipped.
            List<string> arr = NetworkHelper.GetInterNetworkIPAddress();
            //always display all addresses at position 0!!!
            data.PublicIPAddresses.Add("*");

            for (int i = 0; i < arr.Count; i++)
            {
                if (!string.IsNullOrEmpty(arr[i]))
                {
                    data.PublicIPAddresses.Add(arr[i]);
                }
            }

            //Init events for Orchestrator!
            finishedrequest = FinishedStartStopServers;
            // The orchestrator calls these delegates to report that a start/stop finished and to
            // show or hide the loading indicator.
            showLoadingIndicator = ShowLoadingIndicatorUI;
            hideLoadingIndicator = HideLoadingIndicatorUI;
        }

        /// <summary>
        /// Runs on a BackgroundWorker thread, so the MessageBox below appears outside the window's
        /// dispatcher. When it completes, CheckAndInstallServices runs.
        /// </summary>
        private void workerCheckWorkingFolders_DoWork(object sender, DoWorkEventArgs e)
        {
            //backgroundworker for checking work folders of services in MAMP PRO

            if (Settings.IsThis64BitBinariesDistro())
            {
                log.Add2Log("I", "MAMPPRO x64 release binaries.");
            }
            else
            {
                log.Add2Log("I", "MAMPPRO x86 release binaries.");
            }

            //Output system information!
            foreach (var sysinfoline in SytemInformation.SysInfo().Split('\n'))
            {
                log.Add2Log("I", sysinfoline);
            }

            int ServiceRunId = 0;
            using (Infrastructure.Services.Model ctx = new Infrastructure.Services.Model())
            {
                int id = Settings.GetActiveConfigurationId();
                AppSettings settings = ctx.AppSettingsData.SingleOrDefault(x => x.id == id);

                if (settings != null)
                {
                    // ServiceRunId stays 0 when the active configuration row is missing. Here it
                    // is only logged.
                    ServiceRunId = settings.ServiceRunId;
                    log.Add2Log("I", "ServiceRunId has returned value:" + ServiceRunId.ToString());
                }
            }

            // Access rights are checked for the LocalSystem account, whatever account the user may
            // have picked elsewhere.
            SecurityIdentifier systemSID = new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null);
            string systemServiceName = systemSID.Translate(typeof(NTAccount)).Value;

            log.Add2Log("I", "Always use local system account.");

            log.Add2Log("I", "Checking file access rights:" + systemServiceName);
            FileSystemAccessRights mampproRightsTester = new FileSystemAccessRights(Settings.GetBaseMampPath(), Settings.GetBaseMAMPPROFolder(), systemServiceName);
            // ACLs are only changed when the check reports at least one file lacking rights. A
            // failure to set them is logged with the failing item's name and shown to the user,
            // but startup still continues.
            if (!mampproRightsTester.CheckFileSystemRights())
            {
                log.Add2Log("I", "MAMP detected that it needs to set file access rights for at least one file.");
                FileSystemAccessRightsData state = mampproRightsTester.CheckAndSetACL();
                if ((!state.IsSuccess))
                {
                    log.Add2Log("E", "Could not set access rights on folder: " + state.name);
                    MessageBox.Show(
                        Properties.Resources.ControlPanel_SetFileFoldersAccessRights,
                        Properties.Resources.ControlPanel_SetFileFoldersAccessRightsCaption, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private void workerCheckWorkingFolders_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The next link in the startup chain: installing services comes only after the
            // folder-rights check has finished.
            CheckAndInstallServices();
        }

        private void CheckAndInstallServices()
        {
            ServicesStartManagerFour ssm = new ServicesStartManagerFour();
            // When service installation finishes, the manager calls InitGUIHandlers, which
            // continues startup.
            ssm.finishedrequest = InitGUIHandlers;

            log.Add2Log("I", "Starting checking and installing services.");

            // The exception handler is static on ServicesStartManagerFour, so it is shared by
            // every instance.
            ServicesStartManagerFour.exceptionHandler = ShowInstallServicesExceptions;
            ssm.CheckAndInstallServices(Settings.GetBaseMampPath());
        }

        private void InitGUIHandlers()
        {
            log.Add2Log("I", "Starting gui handlers and starting services.");

            // This callback can arrive off the UI thread. Setting the first-start flags and
            // starting the UI-data worker are therefore dispatched together, in that order.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
            {
                isMySQLFirstStart = true;
                isAppStart = true;

                webbrowsers = new BrowserPreview();

                workerInitilizeUIData.RunWorkerAsync();
            }));
        }

        private void ShowInstallServicesExceptions(Exception e)
        {
            // The error box is shown on a separate new thread, so the thread that reported the
            // install failure does not wait for the user.
            Thread exceptionHandlerDispatcher = new Thread(() =>
            {
                MessageBox.Show(Properties.Resources.ControlPanel_errorininstallingservices,
                      Properties.Resources.ControlPanel_Installingserviceserrorcaption, MessageBoxButton.OK, MessageBoxImage.Hand);
            });
            exceptionHandlerDispatcher.Start();
        }

        private void workerReconfigureConfFiles_DoWork(object sender, DoWorkEventArgs e)
        {
            // The worker argument must be a PostPHPSetActions value, such as the one
            // CheckCurrentPHPVersion returns. Any other type makes this cast throw.
            PostPHPSetActions phpversionchanged = (PostPHPSetActions)e.Argument;

            if (phpversionchanged == PostPHPSetActions.startreconfigure)
            {
                log.Add2Log("I", "Starting reconfiguration of conf files.");

                // Conf files are regenerated only when the PHP version was just changed. The
                // log-folder and host-folder checks below run either way.
                ConfiguratorFour configuratorFour = new ConfiguratorFour(Settings.GetAllUsersMAMPFolder(), true);

                log.Add2Log("I", "Reconfiguration - loading app predefineds and creating conf files.");
                configuratorFour.LoadAppPredefineds();
            }

            TemplateChecker templateChecker = new TemplateChecker();
            if (templateChecker.Needsbackup())
            {
            }

            // CheckVirtualHostsFolders may show a MessageBox from this worker thread, and its
            // return value is not used here.
            CheckLogsAndServerDocumentRoot();

            CheckVirtualHostsFolders();

            return;
        }

        private void workerReconfigureConfFiles_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Template checking is started only after reconfiguration has finished, keeping the
            // workers in order.
            workerCheckTemplates.RunWorkerAsync();
        }

        private bool IsAutoStartDisabled()
        {
            string[] args = GetCommandLineParameters();
            
            // Each argument is trimmed and compared exactly and case-sensitively. The first array
            // element is the executable path, which will not match.
            if(args.Where(x => x.TrimStart().TrimEnd() == "disableautostart").ToList().Count > 0)
            {
                return true;
            }

            return false;
        }

        private string[] GetCommandLineParameters()
        {
            string[] args = Environment.GetCommandLineArgs();

            return args;
        }

        private void StartingServers()
        {
            // Servers start automatically only when the setting is on and "disableautostart" was
            // not passed.
            if (data.StartWhenMAMPStart && !IsAutoStartDisabled())
            {
                log.Add2Log("I", "Start servers when MAMP has started.");

                bool isWebserverRunning = this.IsRunningWebserver();

                // && binds tighter than ||. Startup is skipped either when a web server is running
                // while the Apache service is inactive, or when a MySQL process using
                // MAMPMySQLDataDir is active.
                if (isWebserverRunning && !ServiceHelper.IsServiceActive(Constants.apacheservicename) || ProccessHelper.IsProcessActiveByName(Constants.PROC_MYSQL, false, true, MAMPMySQLDataDir))
                {
                    log.Add2Log("I", "MAMP servers are running. Not starting MAMP PRO services.");
                }
                else
                {
                    log.Add2Log("I", "Starting services.");
                    StartApps();
                }
            }

            if (data.TrayStartOnSystemStart)
            {
                // The tray app is launched only if its process is not already running and neither
                // the command-line switch nor the marker file in the app folder blocks it.
                if (!ProccessHelper.IsProcessActiveByNameInMemory("MAMPROSysTray"))
                {
                    if (Settings.DoesCommandLineContains(Constants.commandLineBlockTray) || FileManager.FileExistsInMampFolder(Constants.fileBlockTrayApp))
                    {
                        log.Add2Log("I", "Not using tray app.");
                    }
                    else
                    {
                        OpenDocumentOnSystem(Settings.GetBaseMAMPPROFolder() + "MAMPROSysTray.exe");
                    }
                }
            }
        }

        private ICollection<string> CheckDuplicateVirtualHosts()
        {
            // Hosts count as duplicates only when server name, IP and SSL flag are all equal. The
            // result holds one name per duplicate group. For example, two hosts "a" on the same IP
            // with SSL off give ["a"], while "a" on two different IPs gives nothing.
            var dups = data.HostsCollection.GroupBy(
                               i => new { i.servername, i.hostip, i.sslenabled })
                               .Where(g => g.Count() > 1)
                               .Select(g => new { g.Key.servername, g.Key.hostip, Count = g.Count() }).ToList();

            ICollection<string> collectionOfBadGuys = new List<string>();

            foreach (var bad in dups)
            {
                collectionOfBadGuys.Add(bad.servername);
            }

            return collectionOfBadGuys;
        }

        private bool CheckVirtualHostsFolders()
        {
            List<Tuple<string, string>> badwebsitelist = new List<Tuple<string, string>>();

            foreach (VirtualHosts virtualhost in data.HostsCollection)
            {
                // Network paths are skipped, so they are never reported as missing.
                if (FileManager.IsNetworkPath(virtualhost.documentroot))
                {
                    continue;
                }

                // Directory.Exists returns false for null or empty paths, so a host with no
                // document root is also listed.
                if (!Directory.Exists(virtualhost.documentroot))
                {
                    Tuple<string, string> _t = new Tuple<string, string>(
                        virtualhost.servername, virtualhost.documentroot);
                    badwebsitelist.Add(_t);
                }
            }

            // A single bad host gets a one-line message naming the server. Two or more get a
            // combined list. In both cases the method returns false.
            if (badwebsitelist.Count == 1)
            {
                string messageER = string.Empty;
                messageER = string.Format(Properties.Resources.ControlPanel_InvalidDocumentRoot, badwebsitelist.ElementAt(0).Item1.ToString());
                log.Add2Log("E", messageER);
                MessageBox.Show(
                    messageER,
                    Properties.Resources.ControlPanel_InvalidDocumentRootCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }
            else if (badwebsitelist.Count > 1)
            {
                StringBuilder messageHO = new StringBuilder();
                messageHO.AppendLine(Properties.Resources.ControlPanel_InvalidDocumentRootHosts);
                foreach (Tuple<string, string> tupleofwrongfolders in badwebsitelist)
                {
                    // An entry with a null root uses the "missing" text instead of the text that
                    // shows the folder path.
                    if (tupleofwrongfolders.Item2 != null)
                        messageHO.AppendLine(string.Format(Properties.Resources.ControlPanel_InvalidDocumentRootHostsFolder, tupleofwrongfolders.Item1, tupleofwrongfolders.Item2));
                    else
                        messageHO.AppendLine(string.Format(Properties.Resources.ControlPanel_InvalidDocumentRootHostsFolderMissing, tupleofwrongfolders.Item1));
                }
                log.Add2Log("E", messageHO.ToString());
                MessageBox.Show(
                    messageHO.ToString(),
                    Properties.Resources.ControlPanel_InvalidDocumentRootCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }
            else
            {
                log.Add2Log("I", "Folders for virtual hosts: OK");
            }

            return true;
        }

        /// <summary>
        /// Compares the password stored in the database with the cached `appDataSettings` value. If
        /// they differ, the server password is changed. Returns true when they already match or the
        /// change succeeded.
        /// </summary>
        private bool UpdateMySQLPassword()
        {
            AppSettings settings = null;
            IQueryable<AppSettings> rows;
            using (Infrastructure.Services.Model ctx = new Infrastructure.Services.Model())
            {
                rows = from pref in ctx.AppSettingsData
                       select pref;

                // As in OneTimeStartInitialization, every row is mapped into a new object and the
                // last row read wins.
                foreach (AppSettings pref in rows)
                {
                    Mapper.Reset(); Mapper.Initialize(cfg => cfg.CreateMap<AppSettings, AppSettings>());
                    settings = Mapper.Map<AppSettings, AppSettings>(pref);
                }
            }

            if (ControlPanel.appDataSettings.mysqlpassword != settings.mysqlpassword)
            {
                // Both values are decoded first. The stored value is passed before the cached
                // value, together with the current MySQL port.
                if (ConfiguratorFour.ChangeMySQLPasswordOnServer(Conversions.basicconverttodec(settings.mysqlpassword),
                                                Conversions.basicconverttodec(ControlPanel.appDataSettings.mysqlpassword), data.mysqlport))
                {
                    // The cache follows the server's password, which SaveAppData then stores.
                    ControlPanel.appDataSettings.mysqlpassword = settings.mysqlpassword;
                    return true;
                }
            }
            else
            {
                return true;
            }

            // Reached only when the values differ and the server change failed. The cached
            // password then stays at its old value.
            MessageBox.Show(Properties.Resources.ControlPanel_updatepassworderror, Properties.Resources.ControlPanel_UpdateMySQLpasswordTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);

            return false;
        }

    }
}
