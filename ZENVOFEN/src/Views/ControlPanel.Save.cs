/*
 * Saves the control panel's edited settings and checks them before and after saving.
 * ApplyChangesAndRestartServers runs the checks and can abort at several points. It then saves
 * through SaveAppData. SaveAppData validates the hosts, writes every settings field onto the
 * AppSettings rows, and then rebuilds the assets, databases, mapping and tables from the in-memory
 * collections. After that, ApplyChanges is handed the new values and callbacks. When it reports
 * success, the panel reloads its data. The port-overlap check and the delayed PHP-version check
 * are separate helpers that report problems through the log and message boxes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Management;
using System.ServiceProcess;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using GongSolutions.Wpf.DragDrop;
using GongSolutions.Wpf.DragDrop.Utilities;
using Infrastructure.Services;
using MAMPCore;
using MAMPCore.Helpers;
using MAMPCore.Interfaces;
using MAMPCore.Model;
using MAMPCore.Settings;
using MAMPCore.Utility;
using ZENVOFEN.Properties;
using ZENVOFEN.Utility;
using ZENVOFEN.ViewModels;

namespace ZENVOFEN.Views
{
	/// <summary>
    /// Interaction logic for ControlPanel.xaml
    /// </summary>
    public partial class ControlPanel
    {
        /// <summary>
        /// Throws a plain Exception with a localized message at the first invalid host. Hosts later
        /// in the collection are not examined. CheckCurrentModelData turns that exception into a
        /// message box.
        /// </summary>
        private void CheckHostsCollection()
        {
            foreach (VirtualHosts host in data.HostsCollection)
            {
                // Certificate and key files are only required for SSL-enabled hosts. Both paths
                // must exist, and the certificate is tested before the key.
                if (host.sslenabled)
                {
                    if (!FileManager.FileExists(host.certificatefilename))
                    {
                        throw new Exception(string.Format(Properties.Resources.ControlPanel_Certificatefiledoesnotexist, host.certificatefilename, host.servername));
                    }
                    if (!FileManager.FileExists(host.certificatekeyfilename))
                    {
                        throw new Exception(
                            string.Format(Properties.Resources.ControlPanel_CertificateKeyfiledoesnotexist,
                                          host.certificatekeyfilename, host.servername));
                    }
                }

                // When data.InvalidIPAddress is set, hostnames are not compared with local
                // addresses at all.
                if (!data.InvalidIPAddress)
                {
                    if (!String.IsNullOrWhiteSpace(host.hostname))
                    {
                        // The address list is fetched again for each host that has a hostname.
                        List<string> listIPs = NetworkHelper.GetInterNetworkIPAddress();
                        if (!listIPs.Contains(host.hostname))
                            throw new Exception(string.Format(Properties.Resources.ControlPanel_Enteredhostnameisnotvalid,
                                                              host.hostname,host.servername));
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when the user or an error stops the save, and true otherwise. SaveAppData
        /// depends on this result to decide whether to write anything.
        /// </summary>
        private bool CheckCurrentModelData()
        {
            try
            {
                CheckHostsCollection();
            }
            catch (ArgumentException ex)
            {
                // An ArgumentException leaves the choice to the user. Answering No aborts, and
                // answering Yes falls through to return true, so the save goes ahead.
                log.Add2Log("E", "Error in hosts collection: " + ex.Message.ToString());
                var result = MessageBox.Show(ex.Message.ToString(), Properties.Resources.ControlPanel_ConfigurationErrorMessage, MessageBoxButton.YesNo, MessageBoxImage.Warning);
				if (result == MessageBoxResult.No)
				{
					log.Add2Log("E", "User has cancelled further action");
					return false;
				}
				log.Add2Log("I", "User has continued after hosts error validation.");
            }
            catch (Exception ex)
            {
                // Any other exception, including those thrown directly by CheckHostsCollection,
                // only allows OK and always aborts.
                log.Add2Log("E", "Error in hosts collection: " + ex.Message.ToString());
                MessageBox.Show(ex.Message.ToString(), Properties.Resources.ControlPanel_ConfigurationErrorMessage, MessageBoxButton.OK, MessageBoxImage.Warning);
                log.Add2Log("E", "User has cancelled further action");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false only when validation is rejected. Exceptions from the database code below
        /// are not caught here and propagate to the caller.
        /// </summary>
        private bool SaveAppData()
        {
            if (!CheckCurrentModelData())
                return false;

			// The settings are written through their own context. The virtual hosts, assets and
			// databases that follow each open their own context and call SaveContext separately.
			using (var context = new Infrastructure.Services.Model())
			{
				var settings = from p in context.AppSettingsData select p;
				// Every row in AppSettingsData receives the same values. If there are no rows,
				// nothing is written, but the later saves still run.
				foreach (AppSettings set in settings)
				{
					set.apacheport = data.apacheport;
					set.mysqlport = data.mysqlport;
					set.mysqlpassword = data.mysqlpassword;
					set.sslport = data.sslport;
					set.smtpRelayPort = data.smtpRelayPort;
					set.memcachePort = data.memcachePort;
					set.memcacheMemoryType = data.memcacheMemoryType;
					set.memcacheLogType = data.memcacheLogType;
					set.logmemcache = data.logmemcache;
					set.NginxRelayProxy = data.NginxRelayProxy;
					set.DocumentRoot = data.DocumentRoot;
					set.SystemStartApacheMySQL = data.SystemStartApacheMySQL;
					set.StartWhenMAMPStart = data.StartWhenMAMPStart;
					set.StopWhenMAMPStop = data.StopWhenMAMPStop;
					set.OpenStartPageOnMAMPStart = data.OpenStartPageOnMAMPStart;
					set.ClearLogsOnStartup = data.ClearLogsOnStartup;
					set.TrayStartOnSystemStart = data.TrayStartOnSystemStart;
					set.logfilesdir = data.logfilesdir;
					set.StartPageForMAMP = data.StartPageForMAMP;
					set.DynDNSUserName = data.DynDNSUserName;
					set.DynDnsPassword = data.DynDnsPassword;
					set.EasyDynDnsUsername = data.EasyDynDnsUsername;
					set.EasyDynDnsPassword = data.EasyDynDnsPassword;
					set.NoIpUsername = data.NoIpUsername;
					set.NoIpPassword = data.NoIpPassword;
					set.DnsOMaticUsername = data.DnsOMaticUsername;
					set.DnsOMaticPassword = data.DnsOMaticPassword;
					set.servername = data.servername;
					set.serveradmin = data.serveradmin;
					set.PHPCacheID = data.PhpCacheSelected;
					set.PHPVersionID = data.PhpVersionSelected;
					set.IsFCGIModeEnabled = data.IsFCGIModeEnabled;

                    set.localmysqlonly = data.localmysqlonly;
					set.PhpErrorLog_startuperrors = data.PhpErrorLog_startuperrors;
					set.logfilesPHP = data.logfilesPHP;
					set.PHPAllErrorsAndWarnings = data.PHPAllErrorsAndWarnings;
					set.PHPDispalyErrors = data.PHPDispalyErrors;
					set.PHPDispalyNoticies = data.PHPDispalyNoticies;
					set.PHPDispalyOther = data.PHPDispalyOther;
					set.PHPDispalyWarnings = data.PHPDispalyWarnings;
					set.PHPDisplayTo = data.PHPDisplayTo;
					set.PHPEnterOther = data.PHPEnterOther;
					set.PHPLogTo = data.PHPLogTo;
					set.smtpdomain = data.smtpdomain;
					set.smtpport = data.smtpport;
					set.smtpauthentication = data.authenticationsmtp;
					set.smtpusername = data.usernamesmtp;
					set.smtppassword = data.passwordsmtp;
					set.smtpssl = data.sslsmtp;
					set.smtplogfile = data.smtplogfile;
					set.AskToUpdate = data.AskToUpdate;
					set.IsXDebugEnabled = data.IsXDebugEnabled;
					set.InvalidDocumentRoot = data.InvalidDocumentRoot;
					set.InvalidIPAddress = data.InvalidIPAddress;
					set.IgnoreMAMPServers = data.IgnoreMAMPServers;
					set.mysqlerrorloglocation = data.mysqlerrorloglocation;
					set.dnsservicelogfile = data.dnsservicelogfile;
					set.DnsStartType = data.DnsStartType;
					set.DnsUpdateInterval = data.DnsUpdateInterval;
					// This overwrites the earlier mysqlpassword assignment, so the stored password
					// is the one taken from appDataSettings.
					set.mysqlpassword = appDataSettings.mysqlpassword;
					set.phpversion = data.PhpVersionSelectedText;
					set.phpcache = data.PhpCacheSelectedText;
                    set.WarningTemplateEdit = data.WarningTemplateEdit;
                    set.ServiceRunId = data.ServiceRunId;
                    set.IsSysPathEnabled = data.IsSysPathEnabled;
				    set.ServiceProcessType = data.ServiceProcessType;
					set.IsSMTPEnabled = data.IsSMTPEnabled;
				    set.ActivateApache = data.ActivateApache;
				    set.ActivateNginx = data.ActivateNginx;
				    set.ActivateMySQL = data.ActivateMySQL;
				    set.ActivateDynDNS = data.ActivateDynDNS;
					set.ActivateMemcached = data.ActivateMemcached;
					set.ActivateCloud = data.ActivateCloud;
					set.MySQLDBVersion = data.MySQLDBVersion;
				    set.NginxPort = data.NginxPort;
				    set.NginxSSLport = data.NginxSSLport;

					set.EditorSaveAuto = data.EditorSaveAuto;
					set.EditorShowInv = data.EditorShowInv;
					set.EditorLineNum = data.EditorLineNum;
					set.EditorMatchBrac = data.EditorMatchBrac;
					set.EditorCodeFold = data.EditorCodeFold;
					set.EditorPageGuide = data.EditorPageGuide;
					set.EditorPageGuideColumn = data.EditorPageGuideColumn;
					set.EditorTabWidth = data.EditorTabWidth;
					set.EditorIndentWidth = data.EditorIndentWidth;
					set.EditorIdentSpaces = data.EditorIdentSpaces;
					set.EditorTabStops = data.EditorTabStops;
					set.EditorIndentNewLinesSame = data.EditorIndentNewLinesSame;
					set.EditorWrapLine = data.EditorWrapLine;
					set.EditorHighlightCurrentLine = data.EditorHighlightCurrentLine;
					set.EditorEnableRectangularSelection = data.EditorEnableRectangularSelection;
					set.EditorEnableTextDragDrop = data.EditorEnableTextDragDrop;

					set.EditorOpenIndex = data.EditorOpenIndex;
					set.EditorOpenIndexFileNames = data.EditorOpenIndexFileNames;
					set.CreateIndexFileRoot = data.CreateIndexFileRoot;

					set.NginxLogFile=data.NginxLogFile;

				    set.PythonPathEnabled = data.PythonPathEnabled;
					set.PerlPathEnabled = data.PerlPathEnabled;
					set.RubyPathEnabled = data.RubyPathEnabled;
					
					set.DefTextApp = data.DefTextApp;
					set.DefTextAppPath = data.DefTextAppPath;

					set.DefImageApp = data.DefImageApp;
					set.DefImageAppPath = data.DefImageAppPath;

					set.DefPDFApp = data.DefPDFApp;
					set.DefPDFAppPath = data.DefPDFAppPath;

					set.DefMovieApp = data.DefMovieApp;
					set.DefMovieAppPath = data.DefMovieAppPath;

					set.DefTextAppDerivedName = data.DefTextAppDerivedName;
					set.DefImageAppDerivedName = data.DefImageAppDerivedName;
					set.DefPDFAppDerivedName = data.DefPDFAppDerivedName;
					set.DefMovieAppDerivedName = data.DefMovieAppDerivedName;

					set.ImagickEnabled = data.ImagickEnabled;
					set.TidyEnabled = data.TidyEnabled;
				    set.OAuthEnabled = data.OAuthEnabled;
				    set.DisableWarningGroupStart = data.DisableWarningGroupStart;
					set.DropBoxToken= data.DropBoxToken;
					set.CloudLogFile = data.CloudLogFile;
					set.IsCloudEncrypted = data.IsCloudEncrypted;
					set.CloudEncryptionKey = data.CloudEncryptionKey;
				    set.IsCloudKeyOnDesktop = data.IsCloudKeyOnDesktop;
				    set.IsCloudPreventSleep = data.IsCloudPreventSleep;
				    set.DisableCloudNewWarning = data.DisableCloudNewWarning;

					// Single throws unless exactly one module on this row has the id. A module in
					// data that is absent from the row, or present twice, aborts the save with an
					// exception.
					foreach (ApacheModule mod in data.ApacheModulesList)
					{
						ApacheModule selectedMod = set.ApacheModuleList.Single(b => b.id == mod.id);
						selectedMod.IsEnabled = mod.IsEnabled;
					}
				}

				SaveContext(context,data);
			}

            // These steps only run after the settings context has been disposed, and they run in
            // this order.
            SaveVirtualHosts();
            SaveAssets();
            SaveDatabases();
            InitializeCloneDataFromDbContext();

	        return true;
        }

        /// <summary>
        /// Replaces the Assets table with the current AssetsCollection. An empty collection leaves
        /// the table empty.
        /// </summary>
        private void SaveAssets()
        {
			using (var context = new Infrastructure.Services.Model())
			{
				// ExecuteSqlCommand runs the delete immediately. The Add calls below are only
				// tracked by the context until SaveContext is called.
				context.Database.ExecuteSqlCommand("delete from Assets");
				foreach (var asset in data.AssetsCollection)
				{
					// Only the name, path, folder flag and Guid are copied into a fresh entity.
					// Other members of the in-memory item are not persisted.
					Assets ast = new Assets()
					{
						Name = asset.Name,
						Path = asset.Path,
						IsFolder = asset.IsFolder,
						Guid = asset.Guid
					};
					context.AssetsData.Add(ast);

				}

				SaveContext(context,data);
			}
        }

        /// <summary>
        /// Rebuilds three tables from memory in one context: Databases, then DatabasesMapper, then
        /// Tables. Each table is cleared with raw SQL before its rows are re-added.
        /// </summary>
        private void SaveDatabases()
        {
			using (var context = new Infrastructure.Services.Model())
			{
				context.Database.ExecuteSqlCommand("delete from Databases");
				foreach (Databases database in data.DatabasesCollection)
				{
					// Each database starts with its stored host link. The link is kept unless the
					// check below clears it.
					string guid = database.virtualhostguid;
					long id = database.virtualhostid;

					// SingleOrDefault throws if two hosts share this GUID. If no host matches, the
					// link is kept as it was.
					VirtualHosts vh = data.HostsCollection.SingleOrDefault(x => x.GUID == database.virtualhostguid);
					if (vh != null)
					{
						if (vh.VirtualHostDatabases != null)
						{
							// Clears the link when the host's database list exists but does not
							// contain this database's GUID. Example: a database pointing to host
							// H, where H's list no longer holds it, is saved with null guid and id
							// 0. If H's list is null, the link is kept.
							if (vh.VirtualHostDatabases.Where(y => y.GUID == database.GUID).ToList().Count == 0)
							{
								guid = null;
								id = 0;
							}
						}
					}
					Databases db = new Databases()
					{
						name = database.name,
						virtualhostguid = guid,
						virtualhostid = id,
						extras = database.extras,
						GUID = database.GUID
					};
					context.DatabasesData.Add(db);

				}
				// Mapping rows are derived only from each host's VirtualHostDatabases, not from
				// the database rows above. Every host therefore needs a non-null list here,
				// because a null list makes the foreach throw.
				context.Database.ExecuteSqlCommand("delete from DatabasesMapper");
				foreach (var vhost in data.HostsCollection)
				{
					foreach (var vhdb in vhost.VirtualHostDatabases)
					{
						DatabasesMapper dbm = new DatabasesMapper()
						{
							guid_database = vhdb.GUID,
							guid_virtualhost = vhost.GUID,
							id_database = vhdb.id
						};
						context.DatabasesMapperData.Add(dbm);
					}
				}

				// Table rows keep their database and host GUIDs unchanged. They are not checked
				// against the rebuilt databases.
				context.Database.ExecuteSqlCommand("delete from Tables");
				foreach (Tables ts in data.TablesCollection)
				{
					Tables tbl = new Tables()
					{
						databaseGUID = ts.databaseGUID,
						hostGUID = ts.hostGUID,
						IsChecked = ts.IsChecked,
						name = ts.name
					};
					context.TablesData.Add(tbl);
				}

				SaveContext(context,data);
			}
        }

        /// <summary>
        /// Dispatcher.Invoke runs the save on the UI thread and blocks the caller until it
        /// finishes. This lets the message boxes and the bound data be used from a call that starts
        /// on another thread.
        /// </summary>
        private void ApplyChangesAndRestartServersWrap(object sender, RoutedEventArgs e, bool startservers, NetworkHelper.HandleRequest configurationDoneHandler=null)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => ApplyChangesAndRestartServers(sender, e, startservers, configurationDoneHandler)));
        }

        private void ApplyChangesAndRestartServers(object sender, RoutedEventArgs e, bool startservers, NetworkHelper.HandleRequest configurationDoneHandler=null)
        {
            // The handler is stored in a field for later use elsewhere, and this happens before
            // any check can return.
            configurationDoneHandlerFunc = configurationDoneHandler;
            // A blocked hosts file only produces an error message. The save continues afterwards.
            if (!CheckIfHostsFileIsWriteable())
            {
                ShowErrorHostsFileBlocked();
            }
			// Duplicate virtual host name and port pairs abort the save. The duplicates are joined
			// into one string, for example "a.local; b.local; ".
			var dupVHList = CheckDuplicateVirtualHosts();
	        if (dupVHList.Count > 0)
	        {
				string listofDuplicates = string.Empty;
		        foreach (var dName in dupVHList)
		        {
					listofDuplicates += dName + "; ";
		        }
				log.Add2Log("E", "Duplicate virtual hosts server names and ports, aborting saving data." + listofDuplicates);
				MessageBox.Show(Properties.Resources.ControlPanel_DuplicateNamesFront + " " + listofDuplicates + Properties.Resources.ControlPanel_DuplicateNamesBack, Properties.Resources.ControlPanel_DuplicateNamesCaption, MessageBoxButton.OK, MessageBoxImage.Error);
				return;
	        }

            // Missing virtual host folders are only logged and do not stop the save.
            if (!CheckVirtualHostsFolders())
            {
	            log.Add2Log("E", "Missing folder(s) for one or more virtual hosts.");
	            
            }

			// Aborts if the WPF validator finds errors on this window or the view model counts
			// notified errors.
			if (!Validator.IsValid(this) || this.data.NotifyErrors > 0)
			{
				log.Add2Log("E","Aborting saving data and restarting as UI contains validation errors.");
				MessageBox.Show(Properties.Resources.ControlPanel_SavingValidationError, Properties.Resources.ControlPanel_SavingValidationErrorCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
			  return;
			}

			// A failed MySQL password update aborts before anything is written to the database.
			if (!UpdateMySQLPassword())
			{
				log.Add2Log("E", "Data state is not valid. MySQL password could not be updated.");
				return;
			}
            // The stored ServiceRunId is read before SaveAppData overwrites it. With several rows,
            // the value from the last row read wins.
            int startuparguments = 0;
            using (var context = new Infrastructure.Services.Model())
            {
                var settings = from p in context.AppSettingsData select p;
                foreach (AppSettings set in settings)
                {
                    startuparguments = set.ServiceRunId;
                }
            }
            // Ensures that a ServiceRunId of 0 is saved as 1.
            if (data.ServiceRunId == 0)
            {
                data.ServiceRunId = 1;
            }
            if (!SaveAppData())
                return;

            boolSystemStartApacheMySQL = data.SystemStartApacheMySQL;
            boolStopWhenMAMPStop = data.StopWhenMAMPStop;
            boolOpenStartPageOnMAMPStart = data.OpenStartPageOnMAMPStart;
            boolLocalmysqlonly = data.localmysqlonly;
            bool changingStartupOption = false;
            // Compares against the value stored before the save. A stored 0 gives true, and a
            // stored 1 gives false, so the change is flagged only when the stored id differed from
            // 1.
            if (startuparguments != 1)
            {
                changingStartupOption = true;
            }
            // Services are set to start automatically only when system start is chosen and
            // ServiceProcessType is 0. Every other combination sets them to manual.
            if (data.SystemStartApacheMySQL && data.ServiceProcessType == 0)
            {
                ServicesStartManagerFour.ChangeServicesStartupType(ServiceStartMode.Automatic, data.DnsStartType, data.IsSMTPEnabled);
            }
            else
            {
                ServicesStartManagerFour.ChangeServicesStartupType(ServiceStartMode.Manual, data.DnsStartType, data.IsSMTPEnabled);
            }

            // With ServiceProcessType 1, the decoded password and port are joined as
            // password|port. For example, port 3306 gives "...|3306". The result is re-encoded and
            // written to the shown file in the all-users database folder. A failed write is only
            // logged.
            if (data.ServiceProcessType == 1)
            {
                log.Add2Log("I", "Saving data for mysql use by processes.");
                var passport = Conversions.basicconverttoencMySQL(Conversions.basicconverttodec(data.mysqlpassword) + "|" + data.mysqlport);
                var succMS = FileManager.SaveTextToFile(MAMPCore.Settings.Settings.GetAllUsersDBFolder() + "mydpltdataxcv.tmp", passport);
                if (!succMS)
                {
                    log.Add2Log("E", "Error in saving data for mysql use by processes.");
                }
            }

            // A null webserver is only logged, and ApplyChanges is still called with it.
            if (webserver == null)
            {
                log.Add2Log("E", "WebServer is null before applying changes!");
            }

            // The password is passed in decoded form. When ApplyChanges succeeds, the data is
            // reloaded and DataContextChangedState is cleared. When it fails, neither happens.
            if (ApplyChanges(false, MAMPMySQLPort, MAMPMySQLDataDir, webserver, ChangeAccessRightsForFilesAndFoldersForServiceUser, CheckPHPVersionsPresenceFCGIMode, startservers, changingStartupOption, Conversions.basicconverttodec(data.mysqlpassword), data.mysqlport, data.IsSMTPEnabled))
            {
                InitData();
                data.DataContextChangedState = false;
            }
           

        }

		/// <summary>
		/// Returns false and shows an error when the web servers' ports collide. The general ports
		/// are checked first, then the per-host port lists.
		/// </summary>
		private bool CheckDuplicatedVirutalHostsPortsForWebServers()
        {
            List<int> generalPortListCombination = new List<int>();
            generalPortListCombination.Add(data.apacheport);
            generalPortListCombination.Add(data.sslport);

            // An Nginx HTTP or SSL port equal to either Apache port fails at once. For example,
            // apacheport 80 with NginxPort 80 is rejected before any host is examined.
            if (generalPortListCombination.Contains(data.NginxPort) || generalPortListCombination.Contains(data.NginxSSLport))
            {
                log.Add2Log("E", "It is not allowed for Apache and Nginx to use same general ports. Please change ports for Apache or Nginx and try again.");
                MessageBox.Show("It is not allowed for Apache and Nginx to use same general ports. Please change ports for Apache or Nginx and try again.", "Ports used", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            // The four calls differ only in the boolean and in the 0 or 1 argument. Each result
            // maps keys to port lists, which are flattened below into plain port lists.
            var apacheelockedPortsIPsHTTP = ConfiguratorFour.GetAllApacheIPsAndPorts(hostController, false, 0, data.apacheport, data.sslport, data.NginxPort, data.NginxSSLport);
            var apacheelockedPortsIPsHTTPS = ConfiguratorFour.GetAllApacheIPsAndPorts(hostController, true, 0, data.apacheport, data.sslport, data.NginxPort, data.NginxSSLport);

            var nginxlockedPortsIPsHTTP = ConfiguratorFour.GetAllApacheIPsAndPorts(hostController, false, 1, data.apacheport, data.sslport, data.NginxPort, data.NginxSSLport);
            var nginxlockedPortsIPsHTTPS = ConfiguratorFour.GetAllApacheIPsAndPorts(hostController, true, 1, data.apacheport, data.sslport, data.NginxPort, data.NginxSSLport);

            List<int> apachelistHTTPPorts = apacheelockedPortsIPsHTTP.SelectMany(x => x.Value).ToList();
            List<int> nginxlistHTTPPorts = nginxlockedPortsIPsHTTP.SelectMany(x => x.Value).ToList();

            List<int> apachelisHTTPSPorts = apacheelockedPortsIPsHTTPS.SelectMany(x => x.Value).ToList();
            List<int> nginxlistHTTPSPorts = nginxlockedPortsIPsHTTPS.SelectMany(x => x.Value).ToList();

            // All three comparisons run before the result is reported, so each overlapping pair is
            // logged even though only one message box appears.
            bool error = false;

            //Do check:
            if (apachelistHTTPPorts.Intersect(apachelisHTTPSPorts).Count() > 0)
            {
                log.Add2Log("E", "Duplicated Apache and ApacheSSL port numbers for virtual hosts.");
                error = true;
            }
            if (apachelistHTTPPorts.Intersect(nginxlistHTTPPorts).Count() > 0)
            {
                Console.WriteLine("Contains elements");
                log.Add2Log("E", "Duplicated Apache and Nginx port numbers for virtual hosts.");
                error = true;
            }

            if (apachelisHTTPSPorts.Intersect(nginxlistHTTPSPorts).Count() > 0)
            {
                Console.WriteLine("Contains elements");
                log.Add2Log("E", "Duplicated ApacheSSL and NginxSSL port numbers for virtual hosts.");
                error = true;
            }


            if (error)
            {
                log.Add2Log("E", "There is at least two virtual hosts with the same port number. Apache and Nginx can not start at the same time. Please change virtual hosts port numbers and try again.");
                MessageBox.Show("There is at least two virtual hosts with the same port number. Apache and Nginx can not start at the same time. Please change virtual hosts port numbers and try again.", "Ports virtual hosts", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }


        /// <summary>
        /// Returns immediately. The check runs in a continuation after a 500 ms delay that
        /// ctCheckPHPVersions can cancel.
        /// </summary>
        private void CheckPHPVersionsPresenceFCGIMode()
        {
            var delayTask = TaskEx.Delay(500, ctCheckPHPVersions);
            // ContinueWith without options runs after the delay whether it completed or was
            // cancelled, so cancellation does not skip the check.
            Task newTask = delayTask.ContinueWith(delegate(Task continuation) { 

            Dictionary<string,string> dict = new Dictionary<string, string>();
            bool missingPHPFound = false;
            foreach (var host in data.HostsCollection)
            {
                if (!string.IsNullOrEmpty(host.phpversion))
                {
                    // A host's PHP version counts as missing when no entry in PHPVersionListHosts
                    // has exactly that string. SingleOrDefault throws if two entries share it.
                    PHPVersionBundle bundle = data.PHPVersionListHosts.SingleOrDefault(x => x.phpversion == host.phpversion);
                    if (bundle == null)
                    {
                        missingPHPFound = true;
                        log.Add2Log("E","Missing PHP version as used in hosts collection: " + host.phpversion);
                        // Keyed by server name, so Add throws if two hosts with the same server
                        // name both miss a version. Any exception here stays inside the task.
                        dict.Add(host.servername,host.phpversion);
                    }
                }
            }

            if (missingPHPFound)
            {
                log.Add2Log("E", "Missing at least one PHP version as used in hosts collection!");
                // Missing versions are always logged, but the message box listing each host and
                // version is only shown when FCGI mode is enabled.
                if (data.IsFCGIModeEnabled)
                {
                    StringBuilder serverslist = new StringBuilder();
                    serverslist.AppendLine(Properties.Resources.ControlPanel_MissingPHPversion);
                    foreach (KeyValuePair<string, string> pair in dict)
                    {
                        serverslist.AppendLine("on host : " + pair.Key + " missing PHP version : " + pair.Value);
                    }
                    MessageBox.Show(serverslist.ToString(), Properties.Resources.ControlPanel_MissingPHPversionCaption, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            } );
        }
    }
}
