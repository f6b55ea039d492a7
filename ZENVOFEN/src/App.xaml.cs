using Infrastructure.Services;
using MAMPCore;
using MAMPCore.Helpers;
using MAMPCore.Model;
using MAMPCore.Settings;
using MAMPCore.Utility;
using Microsoft.Win32;
using ZENVOFEN.Properties;
using ZENVOFEN.Windows;
using Newtonsoft.Json;
using NBug.Enums;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity.Migrations;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Prism.Modularity;
using Logger;
using Prism;
using AutoMapper;

namespace ZENVOFEN
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Main application
        /// </summary>
        public App()
        {
            // Until the control panel window is shown, dialogs open and close during startup.
            // Explicit shutdown keeps the app alive when they close, and
            // ShowMAMPControlPanelWindow later switches the mode to OnMainWindowClose.
            Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            ServicePointManager.Expect100Continue = true;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            // The callback accepts a server certificate only when policyErrors is None, so it
            // passes the same certificates that default validation passes.
            System.Net.ServicePointManager.ServerCertificateValidationCallback += AllwaysGoodCertificate;
            NBug.Settings.StoragePath = StoragePath.IsolatedStorage;
            NBug.Settings.UIMode = UIMode.Full;
            // Both handlers are attached: the AppDomain one catches exceptions on any thread, and
            // the dispatcher one catches exceptions raised on the UI thread.
            AppDomain.CurrentDomain.UnhandledException += NBug.Handler.UnhandledException;
            Application.Current.DispatcherUnhandledException += NBug.Handler.DispatcherUnhandledException;
        }

        protected Logger.LoggerToFile log;
        

        //Properties

        #region Properties

        public string Version { get; set; }

        #endregion Properties


        //Fields

        #region Fields

        private bool Is32bitInstaller = true;
        private bool MAMPIsInstalled = false;

        #endregion Fields


        //Methods

        #region Methods

        /// <summary>
        /// Check if MAMP is installed and available, registry check mainly
        /// </summary>
        /// <returns>true is ok</returns>
        private bool CheckMAMPIsInstalled()
        {
            log.Add2Log("I", "Checking if MAMP is in list of installed applications.");

            string registryLocation = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall";

            if (this.Is32bitInstaller == true)
            {
                registryLocation = "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
            }

            string mykeys = string.Empty;

            using (RegistryKey unistallReg = Registry.LocalMachine.OpenSubKey(registryLocation))
            {
                bool found = false;
                foreach (string subkeyName in unistallReg.GetSubKeyNames())
                {
                    using (RegistryKey regkey = unistallReg.OpenSubKey(subkeyName))
                    {
                        if (regkey.GetValue("DisplayName") != null)
                        {
                            string subvalue = regkey.GetValue("DisplayName").ToString();
                            Debug.WriteLine(subvalue);
                            mykeys = mykeys + subvalue + "\\n";
                            if (subvalue.Contains("MAMP") && subvalue.Contains("MAMP PRO"))
                            {
                                log.Add2Log("I", "Found MAMP in list of installed applications.");
                                found = true;
                            }
                        }
                    }
                }


                if (!FileManager.FileExistsInMampFolder(Constants.fileServicesStart))
                {
                    if (!found)
                    {
                        log.Add2Log("E", "Not found MAMP in list of installed applications!");
                        return false;
                    }
                }
            }

            if (FileManager.FileExists(Settings.GetBaseMampPath() + "MAMP.exe") || FileManager.FileExists(Settings.GetBaseMampPath() + "BRADEZO.exe"))
            {
                log.Add2Log("I", "MAMP is installed on this machine.");
            }
            else
            {
                log.Add2Log("E", "Error - MAMP is missing in base folder!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check user db version
        /// </summary>
        private void CheckUserDBVersion()
        {
            log.Add2Log("I", "Checking user db version.");
            log.Add2Log("I", "Required user db version: " + Settings.GetDbVersion().ToString());
            
            // The upgrader gets the version this build requires and compares it with the version
            // stored in the user database file.
            DBVersionUpgrader manipulateDB = new DBVersionUpgrader(Settings.GetDbVersion());
            bool result = false;

            try
            {
                log.Add2Log("I", "Checking if user db file needs update.");
                // If the database cannot be read, the user sees a message and the exception is
                // rethrown, because nothing after this point can work without the settings
                // database.
                result = manipulateDB.DoesNeedUpdate(Settings.GetCurrentUserSqliteDBSettingsFile());
                if (result)
                {
                    log.Add2Log("I", "User db file needs update.");
                }
                else
                {
                    log.Add2Log("I", "User db file does not need update.");
                }
            }
            catch (Exception e)
            {
                log.Add2Log("E", "Exception in checking user db.");
                log.Add2Log("E", "Message:" + e.Message.ToString());
                log.Add2Log("E", "Message:" + e.StackTrace.ToString());
                if (e.InnerException != null) log.Add2Log("E", "Message:" + e.InnerException.ToString());
                MessageBox.Show(ZENVOFEN.Properties.Resources.MAMPPRO_DBVersion_Missing, ZENVOFEN.Properties.Resources.MAMPPRO_UserSettingsData_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
                throw e;
            }

            if (result)
            {
                log.Add2Log("I", "User db updating.");
                log.Add2Log("I", "User db current version:" + manipulateDB.currentVersion.ToString());
                //Do the upgrade
                var results = manipulateDB.DoUpdateDb();
                // A failed upgrade is only logged and startup continues with the database left at
                // its old version.
                if (results.success == true)
                {
                    //Success
                    log.Add2Log("I", "Db upgraded ok.");
                }
                else
                {
                    if (results.exception != null)
                    {
                        log.Add2Log("E", "Error in Db upgrade.");
                        log.Add2Log("E", "Exception:" + results.exception.Message.ToString());
                        if (results.exception.InnerException != null) log.Add2Log("E", "InnerException:" + results.exception.InnerException.Message.ToString());
                    }
                    else if (results.success == false)
                    {
                        log.Add2Log("E", "Error. Db not upgraded.");
                    }
                    
                }
            }
            else
            {
                log.Add2Log("I", "Db version ok.");
            }
        }

        /// <summary>
        /// Application startup
        /// </summary>
        /// <param name="e">event agrs</param>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);


            // The log path comes from the base MAMP folder plus "\logs\". ClearExcessBackSlashes
            // collapses the doubled separator that appears when the base path already ends with a
            // backslash.
            log = new LoggerToFile(FileManager.ClearExcessBackSlashes(Settings.GetBaseMampPath() + @"\logs\" + Constants.mampProLogFile));
            log.Add2Log("S", "MAMP PRO start.");

            var cmdArgs = Environment.GetCommandLineArgs();
			// The switch is compared in lower case, so "/LogEnable" also turns on both the file
			// logger and SimpleLogger.
			foreach(var arg in cmdArgs)
			{
				if (arg.ToLower() == "/logenable")
				{
					if(log != null)
					{
						log.IsEnabled = true;
					}
					SimpleLogger.IsEnabled = true;
				}
			}
			
            string baseRegPath = ConfiguratorFour.GetRegistryPathForMAMPPRO();
			var regLanguageValue = Settings.GetRegistryKey(Constants.registryCurrentUser + "\\" + baseRegPath, Constants.registryLanguage);
            // An empty or missing registry value leaves the system culture in place. An unknown
            // culture name throws inside CultureInfo and is only logged, so startup goes on in the
            // default language.
            if (!string.IsNullOrEmpty(regLanguageValue))
			{
                try
                {
                    SimpleLogger.Add2LogDirectly("Language registry setting: " + regLanguageValue);
                    CultureInfo culture = new CultureInfo(regLanguageValue);
                    Thread.CurrentThread.CurrentCulture = culture;
                    Thread.CurrentThread.CurrentUICulture = culture;
                    // The default thread cultures are set as well, so threads created later use
                    // the chosen language and not only the startup thread.
                    CultureInfo.DefaultThreadCurrentCulture = culture;
                    CultureInfo.DefaultThreadCurrentUICulture = culture;
                }
                catch (Exception exception)
				{
					SimpleLogger.Add2LogDirectly("Error - Culture language is not set properly.");
				}
			}

			bool CheckInstances = true;
			if (e.Args.Count() > 0)
			{
				// A restart launches a new process while the old one may still be exiting.
				// Skipping the instance check stops the new process from counting the old one and
				// shutting itself down.
				if (e.Args.Contains("restart"))
				{
					//Restart of MAMP PRO
					SimpleLogger.Add2LogDirectly("MAMP PRO was restarted, not checking instances.");
					CheckInstances = false;
				}
			}

			
            MAMPIsInstalled = false;
            MAMPIsInstalled = true;

            if (!MAMPIsInstalled)
            {
                log.Add2Log("E", "Error - MAMP is not installed.");
            }
            else
            {
                //Check if user .db file is valid, create one if missing
                //Check done in different way, because it needs accessing other services
                try
                {
                    log.Add2Log("I", "MAMP PRO executable: " + Assembly.GetExecutingAssembly().Location);
                    log.Add2Log("I", "MAMP PRO working folder: " + Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
                    log.Add2Log("I", "Base MAMP working folder: " + Settings.GetBaseMampPath());

                    //1 - Try to create db if necessary
                    log.Add2Log("I", "Start cheking user db file.");
                    // The per-user database must exist before DataDirectory is set and before any
                    // data context is opened below. A failure here is shown to the user and
                    // rethrown, which ends startup.
                    Settings.CurrentUserSqlLiteSettingsDBCheckAndCreate();
                    log.Add2Log("I", "User db file ok.");
                }
                catch(Exception fileError)
                {
                    MessageBox.Show(fileError.Message.ToString(), "Settings file", MessageBoxButton.OK, MessageBoxImage.Error);
                    log.Add2Log("I", "Error in accessing or copying user db file.");
                    throw fileError;
                }

                //3 - Temporaly impository data for db local
                log.Add2Log("I", "Setting datadirectory app domain.");
                // Entity Framework connection strings that use |DataDirectory| resolve against
                // this AppDomain value, so every Model context opened after this line reads the
                // current user's MAMP folder.
                AppDomain.CurrentDomain.SetData("DataDirectory", Settings.GetCurrentUserMAMPFolder());

                // The schema upgrade runs before CheckAndFixDbIncosistency and
                // CheckDataForStartup, because those queries assume the current schema.
                CheckUserDBVersion();
            }


            //Allow only one instance of MAMP PRO to run at a time
            var thisprocessname = System.Diagnostics.Process.GetCurrentProcess().ProcessName;
            
		    log.Add2Log("I", "ProcessName: " + thisprocessname);

			bool multipleInstance = false;
			if(CheckInstances)
			{
				// The current process is in the list too, so a count above 1 means another process
				// with the same name is already running.
				if (System.Diagnostics.Process.GetProcesses().Count(p => p.ProcessName == thisprocessname) > 1) multipleInstance = true;
			}
            
			
            if (multipleInstance)
            {
                log.Add2Log("I", "Shutting down, multiple MAMP PRO instances are not allowed.");
                // Exit code 1 marks a duplicate-instance shutdown and exit code 3 marks a
                // not-installed shutdown, so a caller can tell the two apart.
                this.Shutdown(1);
            }
            else if(!MAMPIsInstalled)
            {
                log.Add2Log("E", "Showing window that MAMP is not installed.");
                if (FileManager.FileExists(Settings.GetPathToCurrentUserDb()))
                {
                    log.Add2Log("E", "Not having userdb file, maybe MAMP PRO was never started before? Creating userdb settings now.");
                    CreateUserDbFolderFile();
                    log.Add2Log("I", "Created user db settings.");
                }

                MessageBoxIconOkCancel dialog = new MessageBoxIconOkCancel();
                bool? dialogResult = dialog.ShowDialog();
                log.Add2Log("E", "Exiting app.");
                this.Shutdown(3);
            }
            else
            {

				// Records are repaired before the licence check and service setup, because those
				// steps read virtual hosts, databases and app settings.
				CheckAndFixDbIncosistency();

                

                try
                {
                    // An ArgumentException from the licence check is logged and ends the app. Any
                    // other exception type propagates to the unhandled exception handlers.
                    CheckDataForStartup();
                }
                catch(ArgumentException argEx)
                {
                    log.Add2Log("E", FileManager.GetAllMessagesFromExceptionAndInnerException(argEx));
                    ExitApp();
                }
                
				
            }
        }

		private void CheckAndFixDbIncosistency()
		{
         
			//Check incosistency in db
			using (Infrastructure.Services.Model dataContext = new Infrastructure.Services.Model())
			{
				bool anyFixed = false;

				//Check virtualhost document root selection, model does not allow this to happend via gui
				//users behind the wall don't have to follow / on end of textbox name, just local path
				var localvhost = dataContext.VirtualHostsData.SingleOrDefault(x => x.id == 1 && x.EditorDocumentRootSelected == false && String.IsNullOrEmpty(x.EditorDocumentRoot) );
				if(localvhost != null)
				{
					localvhost.EditorDocumentRootSelected = true;
					anyFixed = true;
				}

				//Check if any host has not got an guid!!??
				var vhosts = dataContext.VirtualHostsData.Where(x => String.IsNullOrEmpty(x.GUID)).ToList();
				if(vhosts.Count > 0)
				{
					// The Select with a trailing ToList is used only to assign each entity a GUID.
					// The entities are tracked by the context, so the change is saved on the next
					// SaveChanges.
					vhosts.Select(c => { c.GUID = Guid.NewGuid().ToString(); return c; }).ToList();
					anyFixed = true;
				}

				//Check if any alias has not got an guid
				var vhostsaliases = dataContext.VirtualHostServerAliases.Where(x => String.IsNullOrEmpty(x.GUID)).ToList();
				if (vhostsaliases.Count > 0)
				{
					vhostsaliases.Select(c => { c.GUID = Guid.NewGuid().ToString(); return c; }).ToList();
					anyFixed = true;
				}

                //Check that if system start is set that start of MAMP is not so, system start handles or app startup
                var appSettings = dataContext.AppSettingsData.SingleOrDefault(x => x.id == 1);
                // Starting Apache and MySQL with the system and starting them when MAMP starts
                // exclude each other. When both are set, the app-start option is kept and system
                // start is cleared.
                if (appSettings.SystemStartApacheMySQL && appSettings.StartWhenMAMPStart)
                {
                    appSettings.SystemStartApacheMySQL = false;
                    anyFixed = true;
                }

                //Check that packages installed have all user creted databases put into databases table 
                var packs_toCheckDb = dataContext.installedPackages.Where(x => !String.IsNullOrEmpty(x.dbname)).ToList();
                var packs_toCheckDb_count = packs_toCheckDb.Count;
                if (packs_toCheckDb_count > 0)
                {

                    //Check if any db exist with extras setting
                    var countExtras = dataContext.DatabasesData.Where(y => y.extras == true).ToList().Count;
                    // Rows for installed packages are added only when no database is yet flagged
                    // as extras. After one run the flag exists, so later starts never add them
                    // again.
                    if (countExtras == 0)
                    {
                        foreach (var single in packs_toCheckDb)
                        {
                            // A package whose virtualhostid matches no host gets no database row.
                            // The package is only logged, and the other packages are still
                            // processed.
                            var host = dataContext.VirtualHostsData.SingleOrDefault(w => w.id == single.virtualhostid);
                            if (host != null)
                            {
                                var newDatabase = new Databases();
                                newDatabase.extras = true;
                                newDatabase.name = single.dbname;
                                newDatabase.virtualhostguid = host.GUID;
                                newDatabase.virtualhostid = host.id;
                                dataContext.DatabasesData.Add(newDatabase);
                                anyFixed = true;
                            }
                            else
                            {
                                log.Add2Log("E", "Missing host id from packages installed (maybe imported package?)");
                            }
                        }
                    }
                   
                }

                //Check tables and dbs if host
                var tables = dataContext.TablesData.ToList();
                // The Tables mapping is rebuilt only when the table is completely empty, so rows
                // that already exist are never recreated.
                if (tables.Count < 1)
                {
                    List<KeyValuePair<string, string>> UniqueCheckList = new List<KeyValuePair<string, string>>();
                    // Only databases linked to a host get a Tables row. Each added pair is also
                    // recorded in UniqueCheckList, because entities added but not yet saved are
                    // not returned by later queries on TablesData.
                    var databases = dataContext.DatabasesData.Where(c => !String.IsNullOrEmpty(c.virtualhostguid)).ToList();
                    foreach (var single in databases)
                    {
                        dataContext.TablesData.Add(new Tables() { databaseGUID = single.GUID, hostGUID = single.virtualhostguid, IsChecked = true });
                        UniqueCheckList.Add(new KeyValuePair<string, string>(single.GUID, single.virtualhostguid));
                    }

                    //Check data within databases mapper
                    var databasesMapList = dataContext.DatabasesMapperData.ToList();
                    foreach (var singleMap in databasesMapList)
                    {
                        // This query goes to the database and does not see the rows added in the
                        // loop above, which is why UniqueCheckList is checked next so the same
                        // database-host pair is not added twice.
                        var existingTables = dataContext.TablesData.Where(cv => cv.hostGUID == singleMap.guid_virtualhost && cv.databaseGUID == singleMap.guid_database).ToList();
                        if (existingTables.Count < 1)
                        {
                            var checkList = UniqueCheckList.Where(bn => bn.Key == singleMap.guid_database && bn.Value == singleMap.guid_virtualhost).ToList();
                            if (checkList.Count == 0)
                            {
                                dataContext.TablesData.Add(new Tables() { databaseGUID = singleMap.guid_database, hostGUID = singleMap.guid_virtualhost, IsChecked = true });
                            }
                            else
                            {
                                Debug.WriteLine("Duplicate exist!");
                            }
                            
                        }
                        else
                        {
                            Debug.WriteLine("Not present any more!");
                        }
                    }

                    anyFixed = true;
                }

                // The fixes are saved before the database GUID pass. Databases added above get
                // their GUIDs there and are saved by the next call.
                if (anyFixed) SaveContext(dataContext, null);

                //Check that databases in Databases table have GUID
                //First check database table with table-mapper that is deprecated
                var databasesList = dataContext.DatabasesData.ToList();
                var databasesWithoutGuid = dataContext.DatabasesData.Where(x => String.IsNullOrEmpty(x.GUID)).ToList();
                if (databasesList.Count > 0 && databasesWithoutGuid.Count > 0)
				{
					databasesWithoutGuid.Select(c => { c.GUID = Guid.NewGuid().ToString(); return c; }).ToList();
					anyFixed = true;
				}
                if (anyFixed) SaveContext(dataContext, null);

				if (anyFixed) SaveContext(dataContext, null);

			}
		}

        /// <summary>
        /// Save context if not null, dispose at end
        /// </summary>
        /// <param name="dbcontext">EF model off context</param>
        /// <param name="dataContext">MAMP PRO model of datacontext</param>
        protected void SaveContext(Infrastructure.Services.Model dbcontext, Infrastructure.Services.Model dataContext)
        {
            //Save data if not null
            if (dbcontext != null)
            {
                //Save data with EntityFramework
                dbcontext.SaveChanges();
             
                //Change json file also

                if (dataContext != null)
                {
                    //AppStat
                    AppSettings tempAppSettings = new AppSettings();
                    // AutoMapper copies the matching members from the model into AppSettings. The
                    // two DNS fields are then assigned by hand after the mapping.
                    Mapper.Reset(); Mapper.Initialize(cfg => cfg.CreateMap<Infrastructure.Services.Model, AppSettings>());
                    tempAppSettings = Mapper.Map<Infrastructure.Services.Model, AppSettings>(dataContext);

                    tempAppSettings.dnsservicelogfile = dataContext.dnsservicelogfile;
                    tempAppSettings.DnsUpdateInterval = dataContext.DnsUpdateInterval;

                    var serial = JsonConvert.SerializeObject(tempAppSettings, Formatting.Indented);
                    // Each JSON file is encoded before it is written under the base MAMP folder,
                    // so the encoded format must match what reads these files back.
                    var encstr = Conversions.basicconverttoencfile(serial);
                    string pathToSaveAppSettings = Settings.GetBaseMampPath() + Constants.servicesbindataAppSettings;
                    FileManager.SaveTextToFile(pathToSaveAppSettings, encstr);


                    //HostsCollection
                    var serialHostsCollection = JsonConvert.SerializeObject(dataContext.HostsCollection, Formatting.Indented);
                    var encstr2 = Conversions.basicconverttoencfile(serialHostsCollection);
                    string pathToSaveHostsCollection = Settings.GetBaseMampPath() + Constants.servicesbindataHostsCollection;
                    FileManager.SaveTextToFile(pathToSaveHostsCollection, encstr2);

                    //DNS
                    var serialDnsProvidersData = JsonConvert.SerializeObject(dataContext.DNSProvidersData, Formatting.Indented);
                    var encstr3 = Conversions.basicconverttoencfile(serialDnsProvidersData);
                    string pathToSaveDNS = Settings.GetBaseMampPath() + Constants.servicesbindataDNSProviders;
                    FileManager.SaveTextToFile(pathToSaveDNS, encstr3);
                }

            }
        }

        /// <summary>
        /// Get data from file and check serial cache data from php services provider
        /// </summary>
        private void CheckDataForStartup()
        {
            DateTime datetimeToSave = DateTime.Now;
            // The trial start is recorded as 3 days before now, and the trial ends 18 days after
            // that start. For example, a trial begun on day 10 stores day 7 and ends on day 25,
            // which gives 15 days from today.
            DateTime datetimeMinimal = datetimeToSave.AddDays(-3);

            xdebugCacheModel cacheResults = new xdebugCacheModel();
            List<phpcachesdatael> cacheData = null;
            using (Infrastructure.Services.Model dataContext = new Infrastructure.Services.Model())
            {
                cacheData = dataContext.phpDataCaches.ToList();
            }
            var result_cache = cacheResults.InitDataCache(cacheData);
            // Each result of InitDataCache either calls StartApp or ExitApp. A result not handled
            // below does neither and leaves the app running with no window, because the shutdown
            // mode is still explicit.
            if (result_cache == xdebugCacheModelTypes.Demo) //if demo version take data from local 
            {
                //Show the splash screen here!
                ThreeButtonMessageBox demoserial = new ThreeButtonMessageBox(true,datetimeMinimal.AddDays(18));
                bool? demoresult = demoserial.ShowDialog();

                // A false dialog result ends the app. A true or null result continues the trial or
                // serial path.
                if (demoresult == false)
                {
                    ExitApp();
                }
                else
                {
                    Infrastructure.Services.Model dataContext = new Infrastructure.Services.Model();
                    try
                    {
                        //Check last saved date if serial entered, only if it is not entered check for local date, save new date
                        if (demoserial.EnteringSerial)
						{
							log.Add2Log("I", "Serial number is ok.");
							// The licence data lives in the phpDataCaches row with id 1. If that
							// row is missing, the assignment on the next line throws.
							var signleEntrySerial = dataContext.phpDataCaches.SingleOrDefault(a => a.id == 1);
                            signleEntrySerial.text = demoserial.serialtext;
                            SaveContext(dataContext, null);
                            log.Add2Log("I", "Saving Serial.");
                        }
						else
						{
                            //Local check
                            var signleEntry = dataContext.phpDataCaches.SingleOrDefault(a => a.id == 1);
                            //update date with check
                            CultureInfo provider = new CultureInfo("en-US");
                            log.Add2Log("I", "Saving to db date time start period: " + datetimeMinimal.ToString(provider));
                            signleEntry.text = Conversions.basicconverttoenc(datetimeMinimal.ToString(provider));
                            //end update
                            SaveContext(dataContext, null);

                            datetimeToSave = datetimeMinimal.AddDays(18);
                            // The end date is converted to local time and then shown to the user
                            // in the short date format of the current culture.
                            datetimeToSave = datetimeToSave.ToLocalTime();
                            WindowBase.MessageForSerialBox = datetimeToSave.ToShortDateString();
                            string message = ZENVOFEN.Properties.Resources.Splash_DemoActivUntilMessage;
                            string title = ZENVOFEN.Properties.Resources.Splash_DemoVersion;
                            log.Add2Log("I", "Demo Version is now active for MAMP PRO.");
                            log.Add2Log("I", message);
                            log.Add2Log("I", title);
                        }
                    }
                    finally
                    {
                        // Cleanup the database context.
                        if (dataContext != null) dataContext.Dispose();
                    }

                    // StartApp runs after the context is disposed, so no database context stays
                    // open during the long setup and dialogs that follow.
                    StartApp();
                }
            }
            else if (result_cache == xdebugCacheModelTypes.InvalidSerialWasEntered) //Show warning window that 
            {
                //Show the splash screen here!
                ThreeButtonMessageBox demoserial = new ThreeButtonMessageBox(false, datetimeMinimal.AddDays(18));
                bool? demoresult = demoserial.ShowDialog();

                // After an invalid serial, the app continues only if the user enters a new serial
                // in the dialog. Otherwise it exits.
                if (demoserial.EnteringSerial) //Serial the user entered from previous window message box
                {
                    using (Infrastructure.Services.Model dataContext = new Infrastructure.Services.Model())
                    {
                        log.Add2Log("I", "Entered serial ok.");
                        var signleEntrySerial = dataContext.phpDataCaches.SingleOrDefault(a => a.id == 1);
                        signleEntrySerial.text = demoserial.serialtext;
						SaveContext(dataContext, null);
                    }
                    StartApp();
                }
                else
                {
                    log.Add2Log("E", "Serial entered was not valid, shutdown.");
                    ExitApp();
                }
            }
            else if (result_cache == xdebugCacheModelTypes.InvalidSerialFromProviders) //Show warning window that 
            {
                log.Add2Log("E", "As serial in data was not valid, shutdown app.");
                ExitApp();
            }
            else if (result_cache == xdebugCacheModelTypes.InvalidData)
            {
                log.Add2Log("E", "Configuration data was not valid, shutdown app.");
                ExitApp();
            }
            else if (result_cache == xdebugCacheModelTypes.Activated)
            {
                log.Add2Log("I", "Serial is a ok.");
                // The decoded status text is passed to the windows through
                // WindowBase.MessageForSerialBox, which is set before StartApp creates any of
                // them.
                WindowBase.MessageForSerialBox = (Conversions.basicconverttodec(cacheResults.compressdata));
                StartApp();
            }
			else if (result_cache == xdebugCacheModelTypes.RegisteredUser )
			{
				log.Add2Log("I", "Serial is a ok.");
				string serialstatusoutputmessage = Conversions.basicconverttodec(cacheResults.compressdata);
				WindowBase.MessageForSerialBox = serialstatusoutputmessage;
				StartApp();
			}
           
        }

        private void StartApp()
        {
            // Relative log and document paths are made absolute before the folder and service
            // checks, which may read them.
            InitStartData();
            InitilizeMAMPPROOnStart();

        }

        private void ShowInfoMessage(string message, string title)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(
            delegate ()
            {
                System.Windows.MessageBox.Show(message, title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
        }));
        }

        /// <summary>
        /// Check folders/services are present and are installed
        /// </summary>
        protected void InitilizeMAMPPROOnStart()
        {
            ProVersionFileStructureManager MAMPPROst = new ProVersionFileStructureManager();

            // When folders are missing, the initialise dialog creates them and then calls
            // CheckWebAppFolders itself, so both branches reach the same next step.
            bool foldersPresent = MAMPPROst.AreAllMAMPPROFoldersPresent();
            if (!foldersPresent)
            {
                log.Add2Log("I", "initilize folder structure.");
                //Init folder structure MAMPPRO folder
                MAMPPROInitilizeManager initilize = new MAMPPROInitilizeManager();
                initilize.ActionDesc = ZENVOFEN.Properties.Resources.Splash_InitFileStructure;
                initilize.actionType = MAMPPROInitilizeManager.InitilizeType.MAMPPROFolders;
                initilize.handleRequestAfterCreating = new ServiceHelper.HandleRequest(CheckWebAppFolders);
                bool? dialogResult = initilize.ShowDialog();
            }
            else
            {
                log.Add2Log("I", "All folders are present, continue checking installed services.");
                CheckWebAppFolders();
            }
        }

        private void CheckWebAppFolders()
		{
			ProVersionFileStructureManager MAMPPROst = new ProVersionFileStructureManager();
			// The web-app version check calls CheckAndInstallServices when it completes, which
			// continues the startup chain.
			MAMPPROst.CheckWebAppsVersions(new NetworkHelper.HandleRequest(this.CheckAndInstallServices));
        }


        /// <summary>
        /// Check MAMP PRO services are present
        /// </summary>
        private void CheckAndInstallServices()
		{
			log.Add2Log("I", "Check And Install Services.");
			ProVersionFileStructureManager MAMPPROst = new ProVersionFileStructureManager();
			// When services are missing, the install dialog calls ShowMAMPControlPanelWindow after
			// installing them, so the main window opens by either path.
			bool servicesInstalled = MAMPPROst.AreAllMAMPPROServicesInstalledExt();

			//Notify user if service(s) are missing
			if (!servicesInstalled)
			{
				log.Add2Log("I", "Initilize installing services.");
				MAMPPROInitilizeManager initilize = new MAMPPROInitilizeManager();
				initilize.ActionDesc = ZENVOFEN.Properties.Resources.Splash_InitServices;
				initilize.actionType = MAMPPROInitilizeManager.InitilizeType.Services;
				initilize.handleRequestAfterCreating = new ServiceHelper.HandleRequest(ShowMAMPControlPanelWindow);
				bool? dialogResult = initilize.ShowDialog();
			}
			else
			{
				log.Add2Log("I", "Folders are present and services are installed, show main panel.");
				ShowMAMPControlPanelWindow();
			}


		}

        /// <summary>
        /// Shows MAMP PRO Control Panel window through bootstrapper
        /// </summary>
        private void ShowMAMPControlPanelWindow()
        {
            log.Add2Log("I", "Showing Main control panel with bootstrapper.");

            // MainWindow is cleared before switching to OnMainWindowClose, so closing a leftover
            // splash or initialise window does not count as closing the main window and does not
            // end the app.
            Application.Current.MainWindow = null;
            Application.Current.ShutdownMode = ShutdownMode.OnMainWindowClose; //Shutdown broadcast close main window
            try
            {
                Bootstrapper bootstrapper = new Bootstrapper();

                bootstrapper.Run();
            }
            catch (Exception e)
            {
                // Exceptions from the bootstrapper are written to MampProAppErr.log and shown in a
                // message box instead of ending the process.
                if(e != null) SaveExceptionStackToLogger(e);
            }
        }


        /// <summary>
        /// Time to start app with services and everything - standard method for Start
        /// </summary>
        private void InitStartData()
        {
            log.Add2Log("I", "MAMP PRO starting.");
			SimpleLogger.Add2LogDirectly("MAMP PRO starting.");

			//Returns version of this application
			string version = FileManager.GetMAMPFileVersion(Assembly.GetExecutingAssembly());
			log.Add2Log("I", "MAMP version info is:" + version);


			string version2 = FileManager.GetMAMPBuildVersion(Assembly.GetExecutingAssembly());
			log.Add2Log("I", "MAMP build number is:" + version2);

			//Is apache 32 bit or 64
			string apacheEXE = Settings.GetBaseMampPath() + Constants.ApacheExePath;
			// The bit width of the Apache binary is only logged here, and nothing in this method
			// acts on it.
			bool apache64bit = SytemInformation.CheckIfExeIs64bit(apacheEXE);
			if (apache64bit)
			{
				log.Add2Log("I", "Apache is 64 bit binary.");
			}
			else
			{
				log.Add2Log("I", "Apache is 32 bit binary.");
			}


			#region Relpath - good adding relative paths for services and similar

			log.Add2Log("I", "Check and init relative paths.");
			InitRelativePaths();
			log.Add2Log("I", "End check and init relative paths.");

			#endregion
		}



        /// <summary>
        /// Init relative paths for settings - it is done only on start
        /// </summary>
        private void InitRelativePaths()
        {
            using (Infrastructure.Services.Model dataContext = new Infrastructure.Services.Model())
            {
                // Only the settings row with id 1 is adjusted. Any path that is not absolute is
                // made absolute by prefixing the base MAMP folder, for example "logs\php.log"
                // becomes the base folder plus "logs\php.log".
                AppSettings appSettings = dataContext.AppSettingsData.SingleOrDefault(a => a.id == 1);
                if (appSettings != null)
                {
                    if (!FileManager.IsPathAbsolute(appSettings.logfilesdir))
                    {
                        appSettings.logfilesdir = FileManager.ClearExcessBackSlashes(Settings.GetBaseMampPath() + appSettings.logfilesdir);
                    }

                    if (!FileManager.IsPathAbsolute(appSettings.mysqlerrorloglocation))
                    {
                        appSettings.mysqlerrorloglocation = FileManager.ClearExcessBackSlashes(Settings.GetBaseMampPath() + appSettings.mysqlerrorloglocation);
                    }

                    if (!FileManager.IsPathAbsolute(appSettings.logfilesPHP))
                    {
                        appSettings.logfilesPHP = FileManager.ClearExcessBackSlashes(Settings.GetBaseMampPath() + appSettings.logfilesPHP);
                    }

                    //Dns
                    if (!FileManager.IsPathAbsolute(appSettings.dnsservicelogfile))
                    {
                        appSettings.dnsservicelogfile = FileManager.ClearExcessBackSlashes(Settings.GetBaseMampPath() + appSettings.dnsservicelogfile);
                    }

                    if (!FileManager.IsPathAbsolute(appSettings.smtplogfile))
                    {
                        appSettings.smtplogfile = FileManager.ClearExcessBackSlashes(Settings.GetBaseMampPath() + appSettings.smtplogfile);
                    }
                    //Nginx
                    if (!FileManager.IsPathAbsolute(appSettings.NginxLogFile))
                    {
                        appSettings.NginxLogFile = FileManager.ClearExcessBackSlashes(Settings.GetBaseMampPath() + appSettings.NginxLogFile);
                    }

                    //Memcache
                    if (!FileManager.IsPathAbsolute(appSettings.logmemcache))
                    {
                        appSettings.logmemcache = FileManager.ClearExcessBackSlashes(Settings.GetBaseMampPath() + appSettings.logmemcache);
                    }

                    //Cloud
                    if (!FileManager.IsPathAbsolute(appSettings.CloudLogFile))
                    {
                        appSettings.CloudLogFile = FileManager.ClearExcessBackSlashes(Settings.GetBaseMampPath() + appSettings.CloudLogFile);
                    }
                }

                // The host with id 1 is the local host, and its relative document root is resolved
                // against the same base folder.
                VirtualHosts localHost = dataContext.VirtualHostsData.SingleOrDefault(h => h.id == 1);
                if (localHost != null)
                {
                    if (!FileManager.IsPathAbsolute(localHost.documentroot))
                    {
                        localHost.documentroot = FileManager.ClearExcessBackSlashes(Settings.GetBaseMampPath() + localHost.documentroot);
                    }
                }

                // The changes are saved even when nothing changed. If every path was already
                // absolute, the context has no changes and nothing is written.
                dataContext.SaveChanges();
            }
        }

        /// <summary>
        /// Shutdown MAMP PRO
        /// </summary>
        private void ExitApp()
        {
            log.Add2Log("I", "Exiting application.");
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Create user db file
        /// </summary>
        private void CreateUserDbFolderFile()
		{
			string MAMPfolder = Settings.GetCurrentUserMAMPFolder();
			// The folder is created before the database check, which writes the database file
			// inside it.
			if(!FileManager.DoesDirectoryExists(MAMPfolder))
			{
				FileManager.CheckAndCreateDirectory(MAMPfolder);
			}
			
            Settings.CurrentUserSqlLiteSettingsDBCheckAndCreate();
        }

        /// <summary>
        /// Catch all exeption
        /// </summary>
        /// <param name="sender">sender of event</param>
        /// <param name="e">event args</param>
        private void DispatcherUnhandledExceptionEventHandler(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
           //log acknowledge + stack trace
           //show info dialog
            if(e != null) SaveExceptionStackToLogger(e.Exception);
            // Setting Handled to false lets the exception continue after it has been logged, so
            // the other dispatcher handlers, including NBug's, still receive it.
            e.Handled = false;
        }

        /// <summary>
        /// Save exception stack information to logger
        /// </summary>
        /// <param name="exc">exception to save</param>
        private void SaveExceptionStackToLogger(Exception exc)
        {
            string loggerpath = MAMPCore.Settings.Settings.GetBaseMampPath() + @"logs\\MampProAppErr.log";
            string stackEx = String.Empty;
            if (exc != null) stackEx = MAMPCore.Utility.FileManager.GetAllMessagesFromExceptionAndInnerException(exc);
			// The full message chain, including inner exceptions, is written directly to a
			// separate error log in the base MAMP logs folder.
			SimpleLogger.Add2LogDirectly(loggerpath, stackEx, true);
			MessageBox.Show(ZENVOFEN.Properties.Resources.App_ExceptionMsg, ZENVOFEN.Properties.Resources.App_ExceptionMsgCaption, MessageBoxButton.OK, MessageBoxImage.Error);
        }


        protected bool OpenDocumentOnSystem(string page)
        {
            try
            {
                // Process.Start opens a URL or file with its default handler. Any failure is
                // turned into a false return value instead of an exception.
                System.Diagnostics.Process.Start(page);
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Validate server certificate
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="policyErrors"></param>
        /// <returns></returns>
        private static bool AllwaysGoodCertificate(object sender,
        System.Security.Cryptography.X509Certificates.X509Certificate certificate,
        System.Security.Cryptography.X509Certificates.X509Chain chain,
        System.Net.Security.SslPolicyErrors policyErrors)
        {
            return policyErrors == System.Net.Security.SslPolicyErrors.None;
        }
        #endregion Methods

     



    }
}
