using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using MAMPCore;
using MAMPCore.Model;
using MAMPCore.Utility;
using MAMPCore.Utility.MySQLModel;
using static MAMPCore.Utility.NetworkHelper;
using ZENVOFEN.Utility;
using Logger;
using Prism.Events;
using System.Security.Permissions;
using Infrastructure.Services;
using Infrastructure.Aggregators;
using System.Threading;

namespace ZENVOFEN.Views.AddHost
{
    /// <summary>
    /// Interaction logic for InstallAll.xaml
    /// </summary>
    public partial class InstallAll : Page
    {
        /// <summary>
        /// Shared wizard model, also the DataContext. The pages shown here pass this same instance
        /// along, so bindings and this code read and write the same host and flag values.
        /// </summary>
        IModel data;
        ILogger log;
        IEventAggregator eventAggregator;
        /// <summary>
        /// Generates the certificate; it receives ResultOk and ResultExc as its success and failure
        /// continuations.
        /// </summary>
        HandleRequestSSLGenerate sslrequest;
        /// <summary>
        /// Invoked with ConfigurationDone as its completion callback, and also handed to
        /// ExtrasGeneral on the WordPress path.
        /// </summary>
        HandleRequestApplyChangesAndRestartServers saverestartRequest;

        /// <summary>
        /// Its monitoring is switched off before database creation; AddNewDatabase switches it back
        /// on when it finishes or fails.
        /// </summary>
        MySQLDatabaseQueueWatcher mysqlWatcher;

        /// <summary>
        /// May be null, so every use here either checks it first or calls it through ?.
        /// </summary>
        HandleRequest closeWindow { get; set; }
        AppHelper.HandleParamStringAndSaveInstaller PostInstallActions { get; set; }

        bool IsSSLUsed { get; set; }

        bool operationsStarted;

        public InstallAll(IModel data, ILogger logIn, IEventAggregator eventAggr,
         MySQLDatabaseQueueWatcher mysqlWatcher ,HandleRequestSSLGenerate sslrequest,
         HandleRequestApplyChangesAndRestartServers saverestartRequest,
         HandleRequest closeWindow, AppHelper.HandleParamStringAndSaveInstaller PostInstallActions)
        {
            InitializeComponent();
            this.data = data;
            this.eventAggregator = eventAggr;
            this.log = logIn;
            this.mysqlWatcher = mysqlWatcher;
            this.sslrequest = sslrequest;
            this.saverestartRequest = saverestartRequest;
            this.closeWindow = closeWindow;
            this.PostInstallActions = PostInstallActions;
            this.DataContext = this.data;
        }

        private void Back_Click(object sender, RoutedEventArgs e)
        {
            NavigationService nav = NavigationService.GetNavigationService(this);
            // GoBack is called only when the journal has an entry, so Back on a first page does
            // nothing.
            if (nav.CanGoBack)
            {
                nav.GoBack();
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            closeWindow?.Invoke();
        }

        /// <summary>
        /// Loaded can fire again when the page is re-entered in the navigation journal; the
        /// install sequence runs only on the first one.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (operationsStarted)
                return;
            operationsStarted = true;
            StartAllOperations();
            
        }

        /// <summary>
        /// PrepareVirtualHost runs first so the host already has its GUID and flags before either
        /// the SSL request or the insert reads it.
        /// </summary>
        void StartAllOperations()
        {
            // first of all: basic configuration
            
            PrepareVirtualHost();
            

            // part two, optional  - make ssl if needed
            
            if (data.AddHostSSLGenerate)
            {
                // autogenerate ssl certificate and keys

                string file = FileManager.CreateNewAutoSSLFileName(data.NewVirtualHost.servername);
                // Both paths share one base name; for example, a base of site gives site.cert and
                // site.key. They are stored on the host before the request, so the insert in
                // ResultOk saves SSL settings that point at them.
                string cert = file + ".cert";
                string key = file + ".key";

                data.NewVirtualHost.sslenabled = true;
                data.NewVirtualHost.certificatefilename = cert;
                data.NewVirtualHost.certificatekeyfilename = key;

                log.AddToLog("I", "Auto-generate SSL request on path:" + file);

                IsSSLUsed = true;

                

                // The server name is passed along with fixed subject fields. ResultOk marshals to
                // the UI thread itself, so it does not depend on which thread the request calls
                // back on.
                sslrequest(data.NewVirtualHost, "MP", "MP", "MP", "MP", "autossltest@vendor.example", data.NewVirtualHost.servername, cert, key, ResultOk, ResultExc);

            }
            else
            {
                // Without SSL, the insert and server cycle start at once on the current thread.
                ResultOk();
            }  
            
        }

        void ResultExc()
        {
            // Throws on whichever thread the SSL request calls it from; the insert and restart in
            // ResultOk are then never reached.
            throw new Exception("Could not auto generate ssl certificate.");
        }

        void ResultOk()
        {
            // Dispatcher.Invoke runs the insert on the UI thread and blocks the caller until it
            // finishes. StopReconfigureSaveStart therefore starts on the UI thread, and its
            // continuation scheduler relies on that.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                                delegate ()
                                {


                                    data.InsertVirtualHostCommand.Execute(data.NewVirtualHost);

                                    //we back here only when we save host - now we save and restart servers without changes and with provided parameters - which are already saved - proceed
                                    
                                    StopReconfigureSaveStart();

                                }
            ));
        }

        void PrepareVirtualHost()
        {
            // A fresh GUID on each run; AddNewDatabase later copies it into the host-database
            // mapping record.
            data.NewVirtualHost.GUID = Guid.NewGuid().ToString();


            //this is based on the new VH - new VH after adding becomes current... 
            // ... when you open add vh, remote port in UI triggers this, so it becomes 21 which is not valid, and because it becomes it 21, stays 21 when installing.
            // (vh.remoteport - data.newvirtualhost.remote port are linked)
            //this kind of error establishes aggregator triggred by convert data in VH, which is new so the port becomes 21 and AutoValidate activates, which is never validated...
            //this flag are used to block this cirlce of logic, when you install, server doesn't get saved now, so we never get dal OK send, so remote port works well
            
            data.NewVirtualHost.ServersNotRestarted= true;

            // hardcoded... do not delete
            data.NewVirtualHost.remotePort = 21;
            
        }

        void StopReconfigureSaveStart()
        {
            System.Diagnostics.Debug.WriteLine("stopping ...");
            
            System.Diagnostics.Debug.WriteLine("state: " + data.ActiveServers[0].serverstate.ToString());
            // Publishing false asks the web server toggle to stop the server. The state is then
            // polled on ActiveServers[0], so at least one entry is expected in that list.
            this.eventAggregator.GetEvent<ToggleApacheServerAggregator>().Publish(false);

            Task task = Task.Factory.StartNew(() =>
            {
                // Phase one: poll every 100 ms while the state lies strictly between 0 and 4, with
                // no upper bound.
                while (data.ActiveServers[0].serverstate > 0 && data.ActiveServers[0].serverstate < 4)
                {
                    Thread.Sleep(100);

                    System.Diagnostics.Debug.WriteLine("sleeping...");
                }

                System.Diagnostics.Debug.WriteLine("finish stopping");

                System.Diagnostics.Debug.WriteLine("state: " + data.ActiveServers[0].serverstate.ToString());

                // Phase two: up to 10000 ms in 100 ms steps, so at most 100 passes. Setting cur to
                // max ends it early once no process named Constants.PROC_APACHE is found and the
                // state reads 0.
                int max = 10000;
                int cur = 0;

                while (cur < max)
                {
                    System.Diagnostics.Debug.WriteLine("state in wait: " + data.ActiveServers[0].serverstate.ToString());
                    Thread.Sleep(100);
                    cur += 100;

                    if (!ProccessHelper.IsProcessActiveByName(Constants.PROC_APACHE) && data.ActiveServers[0].serverstate == 0)
                    {
                        cur = max;
                    }

                }

                // Phase three has no timeout: the state must read 0 before the save runs, even if
                // phase two ran out of time.
                while (data.ActiveServers[0].serverstate != 0)
                {
                    Thread.Sleep(100);
                    System.Diagnostics.Debug.WriteLine("waiting for 0 ... " + data.ActiveServers[0].serverstate.ToString());
                }

                // DisableUpdateUIStatuses stays true until ConfigurationDone's worker sets it back
                // to false, and a fixed 2 s pause follows.
                data.DisableUpdateUIStatuses = true;
                Thread.Sleep(2000);
                
            });

            // The continuation uses the synchronization context captured here, which is the UI
            // thread when called from ResultOk, so the save delegate runs there with
            // ConfigurationDone as its callback.
            Task task2 = task.ContinueWith( (cont) =>
            {
                if (saverestartRequest == null)
                    throw new Exception("Save object is not valid. ");
                saverestartRequest(null, null, false, this.ConfigurationDone);
            }
                , TaskScheduler.FromCurrentSynchronizationContext()
            );
        }

        /// <summary>
        /// Starts the web server again and waits on a worker thread until the state reads 2, at
        /// most as long as a service may take to start; a server that did not start is shown by
        /// the status updates again. The follow-up work runs on that worker thread, which is why
        /// later UI access goes through the Dispatcher.
        /// </summary>
        void ConfigurationDone()
        {
            System.Diagnostics.Debug.WriteLine("starting");



            this.eventAggregator.GetEvent<ToggleApacheServerAggregator>().Publish(true);

            Task task = Task.Factory.StartNew(() =>
            {
                System.Diagnostics.Debug.WriteLine("sleeping... " + data.ActiveServers[0].serverstate.ToString());
                // cur counts milliseconds, adding 100 per 100 ms sleep, so the timeout in seconds
                // is scaled by 1000. The loop ends at state 2 or at the timeout, and nothing
                // afterwards tells the two apart.
                int max = Constants.serviceruntimeout * 1000;
                int cur = 0;
                while (data.ActiveServers[0].serverstate != 2 && cur < max)
                {
                    Thread.Sleep(100);
                    cur += 100;
                    System.Diagnostics.Debug.WriteLine("sleeping... " + data.ActiveServers[0].serverstate.ToString());
                }

                System.Diagnostics.Debug.WriteLine("statex: " + data.ActiveServers[0].serverstate.ToString());


                System.Diagnostics.Debug.WriteLine("finish STARTING");
                // Status updates resume whether or not the server reached state 2.
                data.DisableUpdateUIStatuses = false;
                // Runs on this worker thread, not on the UI thread.
                ContinueWorkAfterSavinghost();
            }
            );
            
        }

        

        void ContinueWorkAfterSavinghost()
        {

            
            // The WordPress path hands the remaining work to ExtrasGeneral with the same
            // dependencies; the database and template flags are not looked at here on that path.
            if (data.AddHostInstallWordpress)
            {
                ExtrasGeneral extrashandle = new ExtrasGeneral(data, log, eventAggregator, mysqlWatcher, closeWindow, PostInstallActions, saverestartRequest);
                extrashandle.StartWordpressInstall();

            }
            else
            {
                // Database and template work run in a background task. The window close below is
                // requested as soon as the task is queued, not after it completes.
                if (data.AddHostAddDatabase || data.AddHostCopyTemplates)
                {

                    // save and run if additional work is needed
                   
                    Task task = Task.Factory.StartNew(() =>
                    {



                        // database first
                        if (data.AddHostAddDatabase)
                        {
                            // handle mysql listener - do not react on mysql server action
                            mysqlWatcher.DisableMonitoring();

                            // Runs before the template copy, so a database failure throws out of
                            // the task and the copy is never reached.
                            AddNewDatabase(data.AddHostDatabaseName);
                        }

                        // finish work, copy templates
                        if (data.AddHostCopyTemplates)
                        {

                            #region check input parameters
                            // An empty document root stops the step, a missing one is created, and
                            // a missing template folder stops it; all three checks run before any
                            // file is copied.
                            if (string.IsNullOrEmpty(data.NewVirtualHost.documentroot))
                            {
                                log.AddToLog("E", "Document root can not be null.");
                                throw new Exception("Document root can not be null.");
                            }
                            if (!FileManager.DoesDirectoryExists(data.NewVirtualHost.documentroot))
                            {
                                log.AddToLog("I", "Creating directory:" + data.NewVirtualHost.documentroot);

                                FileManager.CheckAndCreateDirectory(data.NewVirtualHost.documentroot);
                            }
                            if (!FileManager.DoesDirectoryExists(data.AddHostTemplateFolder))
                            {
                                log.AddToLog("E", "Template folder does not exist.");
                                throw new Exception("Template folder does not exist.");
                            }
                            #endregion

                            log.AddToLog("I", "Starting copying from source to destination folder.");

                            //copy templates to location
                            FileManager.CopyAllFilesFromSourceToDestination(data.AddHostTemplateFolder, data.NewVirtualHost.documentroot, true);

                            log.AddToLog("I", "Finished copying from source to destination folder.");

                        }

                    });


                    CloseMainWindow();
                }
                else
                {
                    CloseMainWindow();
                }

                
            }

            


        }

        

        /// <summary>
        /// Creates the database on the local server as root, then records it on the model and
        /// announces it. Monitoring is expected to be off on entry; both catch blocks and the
        /// success path turn it back on.
        /// </summary>
        void AddNewDatabase(string databaseName)
        {
            // Lowercased before both the existence check and CREATE, so MyDb and mydb are the same
            // name here.
            databaseName = databaseName.ToLower();

            log.AddToLog("I", "Creating database as parameter provided:" + databaseName);

            string password = Conversions.basicconverttodec(data.mysqlpassword);

            MySQLDBConnection mysqldb;
            mysqldb = new MySQLDBConnection("127.0.0.1", "mysql", "root", password, data.mysqlport);

            try
            {

                // If the connection test fails, the existence check is skipped and the code still
                // goes on to CREATE, where IF NOT EXISTS keeps an existing database from raising
                // an error.
                if (mysqldb.TestConnection())
                {

                    List<MySQLDatabase> list = mysqldb.SelectToDataTableShowDatabasesAsList();

                    // Exact match against the lowercased name. A hit throws into the catch below,
                    // which logs, re-enables monitoring and rethrows, so the create step is not
                    // reached.
                    if (list.Where(x => x.Database == databaseName).ToList().Count > 0)
                    {
                        //throw Exception
                        log.AddToLog("E", "Database already exists.");

                        throw new Exception("Database already exists.");
                    }
                }

                mysqldb.CloseConnection();
            }
            catch (Exception ex)
            {
                log.AddToLog("E", "There was an error in executing database name query. Please check log for more information.");
                log.AddToLog("E", FileManager.GetAllMessagesFromExceptionAndInnerException(ex));

                mysqlWatcher.EnableMonitoring();

                throw ex;
            }



            try
            {

                log.AddToLog("I", "Creating database:" + databaseName);

                // Backticks are doubled so the name stays one quoted identifier, e.g. a`b becomes
                // `a``b`.
                string sqlquery = "CREATE DATABASE IF NOT EXISTS `" + databaseName.Replace("`", "``") + "`";
                mysqldb.ExecuteSQLOnPHPInline(sqlquery);



                // Model updates and events run on the UI thread. Two records share one GUID: the
                // first has no host GUID, is added to the host's list and is published as a new
                // database. The second carries the host GUID and goes to the mapper event.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                                delegate ()
                                {
                                    Databases databases = new Databases();
                                    databases.name = databaseName;
                                    databases.virtualhostguid = null;
                                    databases.virtualhostid = data.NewVirtualHost.id;
                                    databases.GUID = Guid.NewGuid().ToString();

                                    databases.extras = false;
                                    databases.IsNewHost = true;

                                    data.NewVirtualHost.VirtualHostDatabases.Add(databases);

                                    eventAggregator.GetEvent<DatabaseAddAggregator>().Publish(databases);


                                    Databases hostdatabase = new Databases();
                                    hostdatabase.name = databaseName;
                                    hostdatabase.virtualhostguid = data.NewVirtualHost.GUID;
                                    hostdatabase.virtualhostid = data.NewVirtualHost.id;
                                    hostdatabase.GUID = databases.GUID;

                                    hostdatabase.extras = false;
                                    hostdatabase.IsNewHost = true;

                                    eventAggregator.GetEvent<DatabaseAddMapperAggregator>().Publish(hostdatabase);



                                    log.AddToLog("I", "Database created.");

                                    // Monitoring comes back only after the model has been updated
                                    // on the UI thread.
                                    mysqlWatcher.EnableMonitoring();
                                }
            ));

            }
            catch (Exception ex)
            {
                log.AddToLog("E", "There was an error in creating database. Please check log for more information.");
                log.AddToLog("E", FileManager.GetAllMessagesFromExceptionAndInnerException(ex));

                mysqlWatcher.EnableMonitoring();

                
                // The thrown message is generic; the details exist only in the log entries written
                // above.
                throw new Exception("There was an error in creating database. Please check log for more information.");
            }

        }

        void CloseMainWindow()
        {
            // Callers run on worker threads, so the callback is marshalled to the UI thread;
            // nothing happens when no callback was supplied.
            if (closeWindow != null)
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                                delegate ()
                                {
                                    closeWindow();
                                }
            ));
            }
        }

    }


}
