/*
 * Runs the preferences window: it fills the controls from a shared settings model, records every
 * edit, and on OK either just saves app settings or restarts the servers with rewritten
 * configuration files. The constructor takes an AutoMapper copy of the model in dataAtInit before
 * any edits; data.Equals(dataAtInit) then decides whether a restart is needed, and cancelling
 * hands that copy back through handleMAMPSettings. The restart path runs in a fixed order:
 * ApplyChanges hides the window and stops the processes, the ProccessStartManager callback
 * finishedStopRequest writes the config files and app settings, and only then is startAppsReq
 * asked to start the apps again. Background work returns to the UI thread through the dispatcher
 * or the current synchronization context.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Reflection;
using System.Windows.Interop;
using System.ComponentModel;
using System.ServiceProcess;
using MAMPCore.Utility;
using MAMPCore.Model;
using MAMPCore.Windows;
using MAMPCore.Interfaces;
using static MAMPCore.Utility.FileManager;
using MAMPCore.Model.Webserver;
using MAMPCore.Helpers;

/*Preferences window that handles all logic for that window and shows all commands and provides user with all settings*/
namespace MAMPCore.Windows
{
    /// <summary>
    /// Interaction logic for Preferences.xaml
    /// </summary>
    public partial class Preferences : WindowBase
    {
        private NetworkHelper.HandleRequestInBoolOutVoid startAppsReq;
        public ModelPHPdata modelPreferences = new ModelPHPdata();
        /// <summary>
        /// Static hook pointed at SetPHPCacheIdFromConverter by the constructor, so code outside
        /// this instance can push a new PHP cache ID into the open window's model.
        /// </summary>
        public static NetworkHelper.HandleChangeWithNumberId requestChange;
        private PHPEngine phpEngine { get; set; }
        /// <summary>
        /// Copy of the settings taken before any edit; ApplyChanges and OK_ButtonClicked compare
        /// against it, and CloseWindow passes it back so a cancel can restore the old values.
        /// </summary>
        private MAMPSettings dataAtInit { get; set; }
        private bool areServersRunning { get; set; }
        /// <summary>
        /// Version and cache IDs as they were when the window opened, stored statically so they can
        /// be read outside this instance.
        /// </summary>
        public static int PreviousPHPVersionID { get; set; }
        public static int PreviousPHPCacheID { get; set; }
        public static MAMPSettings statData { get; set; }
        private NetworkHelper.HandleRequestInIntOutVoid enabledStartStopButtonHandler { get; set; }

        private NetworkHelper.HandleCloud cloudRegister;
        private NetworkHelper.HandleCloud cloudBuy;
        private NetworkHelper.HandleCloud cloudLearnMore;
        private NetworkHelper.HandleChangeCloudStatuses cloudStartTrial;

        public Preferences(MAMPSettings dataContext, PHPEngine phpEngine,
             NetworkHelper.HandleRequestInBoolOutVoid startAppsReq,
             NetworkHelper.HandleRequestInIntOutVoid enabledStartStopButton, bool isServersRunning,
             Parser parserConfiguration, NetworkHelper.HandleCloud cloudRegister,
             NetworkHelper.HandleCloud cloudBuy, NetworkHelper.HandleCloud cloudLearnMore, NetworkHelper.HandleChangeCloudStatuses cloudStartTrial)
        {
            InitializeComponent();
            this.Closing += (PreferencesWindow_Closing);
            this.KeyDown += new KeyEventHandler(OnButtonKeyDown);
            this.ParserConfiguration = parserConfiguration;
            data = dataContext;

            statData = dataContext;
            enabledStartStopButtonHandler = enabledStartStopButton;
            areServersRunning = isServersRunning;

            AutoMapper.Mapper.CreateMap<MAMPSettings, MAMPSettings>();
            // The snapshot must be taken before DataContext is bound and controls are filled, or
            // any change made while loading would already be in it.
            dataAtInit = AutoMapper.Mapper.Map<MAMPSettings, MAMPSettings>(data);
            DataContext = this.data;

            this.startAppsReq = startAppsReq;
            this.phpEngine = phpEngine;
            // Wired before the controls are filled so cache changes raised while loading go to
            // this window's model.
            requestChange = SetPHPCacheIdFromConverter;
            PreviousPHPVersionID = data.PHPVersionID;
            PreviousPHPCacheID = data.PHPCacheID;

            ClearDictionary();

            var box = data.StartWhenMAMPStart;
            StartWhenMAMPStart.IsChecked = data.StartWhenMAMPStart;
            StopWhenMAMPStop.IsChecked = data.StopWhenMAMPStop;
            SCheckMAMPPROStart.IsChecked = data.CheckForMAMPPro;
            OpenStartPageOnMAMPStart.IsChecked = data.OpenStartPageOnMAMPStart;
            apacheport.Text = data.apacheport.ToString();
            nginxport.Text = data.nginxport.ToString();
            mysqlport.Text = data.mysqlport.ToString();
            DocumentRoot.Text = data.DocumentRoot;
            intPHPVersionSelected = data.PHPVersionID;
            int cachedef = data.PHPCacheID;

            var det = SytemInformation.GetOSDetails();
            buildNumber.Text = GetMAMPBuildVersion(Assembly.GetExecutingAssembly());

            this.cloudRegister = cloudRegister;
            this.cloudBuy = cloudBuy;
            this.cloudLearnMore = cloudLearnMore;
            this.cloudStartTrial = cloudStartTrial;


            var myList = new List<string>();

            if (data.IsCloudBought)
            {
                btnCloudRegister.Visibility = Visibility.Collapsed;
                btnCloudBuy.Visibility = Visibility.Collapsed;
            }

            if (data.IsCloudActive)
            {
                chkUseCloud.IsChecked = true;
            }
            else
            {
                chkUseCloud.IsChecked = false;
            }

            // Reads the MySQL database list off the UI thread; if the helper throws, task1 faults
            // but the continuation still runs and myList stays the empty list, so Databases ends
            // up holding only the blank entry.
            var task1 = Task.Factory.StartNew(() =>
                {
                    DBHelper dbHelper = new DBHelper("127.0.0.1", "root", "root", "", data.mysqlport);
                    myList = dbHelper.GetAllGeneralMySQLDatabases();
                });

            // Runs on the UI thread because it changes the bound Databases collection; the blank
            // string added first lets the list offer an empty choice.
            var task2 = task1.ContinueWith(value =>
                {
                    // CloudDatabase is saved before Clear and written back after it, so emptying
                    // the list does not lose the chosen cloud database.
                    string tDatabase = data.CloudDatabase;
                    data.Databases.Clear();
                    data.CloudDatabase = tDatabase;
                    data.Databases.Add(string.Empty);

                    if (myList != null)
                    {
                        foreach (string str in myList)
                        {
                            data.Databases.Add(str);
                        }
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());

            // Chained after task2 so that change flags raised while the database list is refilled
            // are cleared too, leaving the window unmodified when it opens.
            var task3 = task2.ContinueWith(cont =>
              {
                  /*data changed always happens after all parameters are set so this line will reset it at the
                      end*/
                  data.ModelChanged = false;
                  data.BasicSettingsChanged = false;
              }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// The x64 caption is set once the content is rendered, shown only when Settings reports a
        /// 64-bit binaries distribution.
        /// </summary>
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            bool is64Bit = Settings.IsThis64BitBinariesDistro();
            if (is64Bit)
            {
                lblX64Caption.Visibility = Visibility.Visible;
            }
            else
            {
                lblX64Caption.Visibility = Visibility.Collapsed;
            }
        }

        private void OnButtonKeyDown(object sender, KeyEventArgs e)
        {
            Debug.WriteLine(e.Key.ToString());

            // Escape behaves like the cancel button: the snapshot is handed back and the flags are
            // cleared.
            if (e.Key == Key.Escape)
            {
                CloseWindow(null, null);
            }
        }

        private void PreferencesWindow_Closing(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// Walks the visual tree depth-first in pre-order, returning each descendant of type T, at
        /// any depth, lazily; a null root yields nothing. For a root whose first child is a TextBox
        /// that itself holds a TextBox, both are returned, parent before child, before any sibling
        /// of the parent is visited.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject rootObject)
            where T : DependencyObject
        {
            if (rootObject != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(rootObject); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(rootObject, i);

                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in Preferences.FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// Persists the general and cloud settings through Settings.SaveAppSetting; booleans are
        /// stored as the strings "True" or "False" by Convert.ToString. It does not touch the
        /// server config files, which DoParsingAndSaving writes.
        /// </summary>
        private void SaveAllChanges()
        {
            Settings.SaveAppSetting("StartWhenMAMPStart", Convert.ToString(data.StartWhenMAMPStart));
            Settings.SaveAppSetting("StopWhenMAMPStop", Convert.ToString(data.StopWhenMAMPStop));
            Settings.SaveAppSetting("OpenStartPageOnMAMPStart", Convert.ToString(data.OpenStartPageOnMAMPStart));
            Settings.SaveAppSetting("CheckForMAMPPro", Convert.ToString(data.CheckForMAMPPro));
            Settings.SaveAppSetting("StartPageForMAMP", data.StartPageForMAMP);
            Settings.SaveAppSetting("WebServer", data.WebServer);

            SaveCloudSettings();
        }

        private void SaveCloudSettings()
        {
            Settings.SaveAppSetting("IsCloudActive", Convert.ToString(data.IsCloudActive));
            Settings.SaveAppSetting("CloudDatabase", Convert.ToString(data.CloudDatabase));
            Settings.SaveAppSetting("IsCloudEncrypted", Convert.ToString(data.IsCloudEncrypted));
            Settings.SaveAppSetting("CloudEncryptionKey", Convert.ToString(data.CloudEncryptionKey));
            Settings.SaveAppSetting("IsCloudKeyOnDesktop", Convert.ToString(data.IsCloudKeyOnDesktop));
            Settings.SaveAppSetting("MyWebLink", Convert.ToString(data.MyWebLink));
            Settings.SaveAppSetting("CloudFileRev", Convert.ToString(data.CloudFileRev));
        }

        /// <summary>
        /// Restart path: when the model differs from the snapshot, the window is hidden and the
        /// start/stop button handler is called with 2; the config files are parsed on a worker
        /// thread, and the stop runs in a continuation on the UI thread. An unchanged model just
        /// closes the window.
        /// </summary>
        private void ApplyChanges(object sender, RoutedEventArgs e)
        {
            if (data.Equals(dataAtInit) == false)
            {
                ll.Add2Log("I", "Restarting servers in apply changes.");

                Hide();
                if (enabledStartStopButtonHandler != null) enabledStartStopButtonHandler(2);

                var mampPath = Settings.GetBaseMampPath();
                Parser parse = null;
                ll.Add2Log("I", "Initilizing parser after Preferences changed.");
                var task1 = Task.Factory.StartNew(() =>
                    {
                        // A fresh parser is built from the files on disk; an exception here faults
                        // task1, and the continuation reports it through startFailed rather than
                        // stopping anything.
                        parse = new Parser(mampPath + "conf\\apache\\httpd.conf", mampPath + "conf\\mysql\\my.ini");
                        ll.Add2Log("I", "Parser in Preferences init ok.");
                    });

                var task2 = task1.ContinueWith(continuation =>
                    {
                        if (continuation.Exception == null)
                        {
                            if (parse != null)
                            {
                                // The MySQL port comes from my.ini as it is on disk;
                                // Convert.ToInt32 below turns a null string into 0 and throws on
                                // non-numeric text.
                                string mysqlPort = parse.GetMySQLPortFromConf();

                                if (stoppingServers != null) stoppingServers();

                                ll.Add2Log("I", "Stopping all processes.");

                                // The web server to stop is read from the saved app setting, not
                                // from data.WebServer, so the server that is running now is
                                // stopped even if the user picked another one; the new choice is
                                // saved only later, in finishedStopRequest.
                                var webServerString = Settings.ReadAppSetting("WebServer");
                                IWebServer webServerInterface = ChooseWebServer(webServerString, parse);

                                ProccessStartManager mngProc = null;
                                // finishedStopRequest is handed to the manager as its request
                                // callback; that is where the new configuration gets written and
                                // the servers started again.
                                if (this.ParserConfiguration != null)
                                    mngProc = new ProccessStartManager(new ServiceHelper.HandleRequest(finishedStopRequest),
                                        Convert.ToInt32(mysqlPort), this.ParserConfiguration.GetMySQLDataDirFromConf(), 8889);
                                else
                                    mngProc = new ProccessStartManager(new ServiceHelper.HandleRequest(finishedStopRequest),
                                        Convert.ToInt32(mysqlPort), null, 8889);

                                if (mngProc != null)
                                {
                                    mngProc.StopProcesses(stoppedAllProcesses, webServerInterface);
                                    data.ModelChanged = false;
                                    data.BasicSettingsChanged = false;
                                }
                                else
                                {
                                    throw new Exception("Problem in initializing ApplyChanges as ProccessStartManager is null.");
                                }
                            }
                            else
                            {
                                ll.Add2Log("E", "Parser object in Preferences null?");
                            }
                        }
                        else
                        {
                            ll.Add2Log("E", "Exception in Preferences parse init and stopping services.");
                            if (continuation.Exception.Message != null)
                            {
                                ll.Add2Log("E", "Exception is:" + continuation.Exception.Message.ToString());
                            }

                            if (startFailed != null) startFailed();
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            else
            {
                Close();
            }
        }

        private void ApplyBasicChangesNoRestart(object sender, RoutedEventArgs e)
        {
            if (data.BasicSettingsChanged == true)
            {
                /*restore actual behavior and close*/
                data.ModelChanged = false;
                data.BasicSettingsChanged = false;

                ll.Add2Log("I", "Saving changes for settings without restart of servers.");
                SaveAllChanges();
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// Runs once the stop finishes. Order matters: config files are rewritten before
        /// startAppsReq, so the restarted servers read the new values; areServersRunning, taken
        /// when the window opened, is passed on as the start request argument.
        /// </summary>
        private void finishedStopRequest()
        {
            ll.Add2Log("I", "Finished stopping processes.");

            if (enabledStartStopButtonHandler != null) enabledStartStopButtonHandler(0);

            ll.Add2Log("I", "Doing parsing and saving configurations.");
            DoParsingAndSaving();

            ll.Add2Log("I", "Saving changes for general settings.");
            SaveAllChanges();

            data.ModelChanged = false;
            data.BasicSettingsChanged = false;

            if (startAppsReq != null) startAppsReq(areServersRunning);
        }

        /// <summary>
        /// Rewrites httpd.conf, my.ini and the php.ini of the selected PHP version, then saves them
        /// together with SaveChanges. For a version name V from GetVersionName, the ini is read
        /// from &lt;base&gt;conf\V\php.ini and the extension dir is set to
        /// &lt;base&gt;bin\php\V\ext\. Paths are built by plain string joins, so GetBaseMampPath
        /// has to end with a backslash.
        /// </summary>
        private void DoParsingAndSaving()
        {
            var mampPath = Settings.GetBaseMampPath();

            Parser parse = new Parser(mampPath + "conf\\apache\\httpd.conf",
                                      mampPath + "conf\\mysql\\my.ini",
                                      mampPath + "conf\\" + this.phpEngine.GetVersionName(data.PHPVersionID, data.PHPCacheID) + "\\php.ini");

            parse.writeDocumentRootToConf(data.DocumentRoot);
            parse.writeApachePortToConf(data.apacheport);
            parse.writeMySQLPortToConf(data.mysqlport);
            parse.writePHPVersion(this.phpEngine.GetVersionName(data.PHPVersionID, data.PHPCacheID));
            parse.writePHPIniDir(this.phpEngine.GetVersionName(data.PHPVersionID, data.PHPCacheID));
            parse.writeAdditionalLibrariesToPHP(this.phpEngine.GetVersionName(data.PHPVersionID, data.PHPCacheID));
            parse.writeNginxPortToConf(data.nginxport);

            parse.writeCacheToPHPIni(this.phpEngine.GetCacheName(data.PHPVersionID, data.PHPCacheID));

            parse.WritePHPErrorLogToConf(FileManager.ClearExcessBackSlashes(mampPath + Constants.mainlogsPath + "php_error.log"));
            var ver = this.phpEngine.GetVersionName(data.PHPVersionID, data.PHPCacheID);
            parse.WritePHPExtensionDirToConf(FileManager.ClearExcessBackSlashes(mampPath + @"bin\php\" + ver + @"\ext\"));

            var pathSavedSessions = mampPath + @"bin\php\sessions\";
            parse.WritePHPSessionSavePathToConf(pathSavedSessions);

            parse.WritemySQLPortToPhpMyAdminConf(data.mysqlport.ToString());

            parse.writePythonHomePath();
            parse.writePythonLibPath();

            parse.SaveChanges();
        }

        private void configuratiorNotFinished()
        {
            ShowMAMPConfiguratorError();
        }

        #region ShowMAMPConfiguratorError()
        /// <summary>
        /// Shows a modal error box built from resource strings and then records the configuration
        /// failure.
        /// </summary>
        private void ShowMAMPConfiguratorError()
        {
            MessageBox.Show(MAMPCore.Properties.Resources.MAMP_ConfigureError,
                MAMPCore.Properties.Resources.MAMP_Configuration, MessageBoxButton.OK, MessageBoxImage.Error);

            ll.Add2Log("E", "There was an error in configuration files. Did you changed or deleted configuration files so that it can not be reconfigured now?");
        }
        #endregion

        /// <summary>
        /// Close is marshalled through Dispatcher.Invoke, so this may be called from a worker
        /// thread; the caller waits until the window has closed.
        /// </summary>
        private void finishedStartRequest()
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
            delegate () { Close(); }));
        }

        private void stoppedAllProcesses()
        {
        }

        /// <summary>
        /// Cancel path: the snapshot is passed to handleMAMPSettings so the owner can restore the
        /// values from before the edits, then the flags are cleared so closing is not treated as a
        /// pending change.
        /// </summary>
        private void CloseWindow(object sender, RoutedEventArgs e)
        {
            if (handleMAMPSettings != null) handleMAMPSettings(dataAtInit);
            data.ModelChanged = false;
            data.BasicSettingsChanged = false;
            Close();
        }

        /// <summary>
        /// Records each text box edit in dictChanges under the control's Name, so renaming a
        /// control in XAML changes its key.
        /// </summary>
        private void tb_TextChanged(object sender, TextChangedEventArgs e)
        {
            Debug.WriteLine(sender.GetType().Name);

            if (sender is TextBox)
            {
                TextBox tb = (TextBox)sender;
                Debug.WriteLine("This is tb");
                Debug.WriteLine("Name is: " + tb.Name.ToString());
                AddToChanges(tb.Name.ToString(), tb.Text.ToString());
            }

            ShowAllDict();
        }

        private void cb_Click(object sender, RoutedEventArgs e)
        {
            Debug.WriteLine(sender.GetType().Name);

            if (sender is CheckBox)
            {
                CheckBox cb = (CheckBox)sender;
                Debug.WriteLine("This is check");
                Debug.WriteLine("Name is: " + cb.Name.ToString());

                // Checkbox state is stored as "1" or "0" rather than as a boolean.
                string isChecked = (cb.IsChecked.Value) ? "1" : "0";

                AddToChanges(cb.Name.ToString(), isChecked);
            }

            ShowAllDict();
        }

        /// <summary>
        /// Last write wins: an existing key is removed and added again, so each control keeps only
        /// its latest value.
        /// </summary>
        private void AddToChanges(string key, string value)
        {
            if (dictChanges.ContainsKey(key))
            {
                dictChanges.Remove(key);
            }

            dictChanges.Add(key, value);
        }

        private void ShowAllDict()
        {
            foreach (KeyValuePair<string, string> kvp in Preferences.dictChanges)
            {
                Console.WriteLine("{0},{1}", kvp.Key, kvp.Value);
            }
        }

        /// <summary>
        /// Sets Apache and Nginx to 80 and MySQL to 3306, updating both the model and the text
        /// boxes; the text boxes are set directly as well as through data.
        /// </summary>
        private void butSetDefaultPorts_Click(object sender, RoutedEventArgs e)
        {
            string apachedef = "80";
            string nginxdef = "80";
            string mysqldef = "3306";

            data.apacheport = int.Parse(apachedef);
            data.nginxport = int.Parse(nginxdef);
            data.mysqlport = int.Parse(mysqldef);

            apacheport.Text = apachedef;
            nginxport.Text = nginxdef;
            mysqlport.Text = mysqldef;
        }

        /// <summary>
        /// Same as above with 8888 for Apache, 7888 for Nginx and 8889 for MySQL.
        /// </summary>
        private void butSetMAMPDefaultPorts_Click(object sender, RoutedEventArgs e)
        {
            string apachedef = "8888";
            string nginxdef = "7888";
            string mysqldef = "8889";

            data.apacheport = int.Parse(apachedef);
            data.nginxport = int.Parse(nginxdef);
            data.mysqlport = int.Parse(mysqldef);

            apacheport.Text = apachedef;
            nginxport.Text = nginxdef;
            mysqlport.Text = mysqldef;
        }

        /// <summary>
        /// Uses the WinForms folder dialog, opening at the current document root; only an OK result
        /// changes data.DocumentRoot.
        /// </summary>
        private void butSelectDocRoot_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new System.Windows.Forms.FolderBrowserDialog();
            dlg.Description = Properties.Resources.Preferences_SelectRootFolderCaption;
            dlg.SelectedPath = data.DocumentRoot;

            System.Windows.Forms.DialogResult result = dlg.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                data.DocumentRoot = dlg.SelectedPath;
            }
        }

        /// <summary>
        /// Turns a path under the base install path into a relative one. With base C:\Base\ the
        /// path C:\Base\htdocs becomes htdocs; a path outside the base comes back unchanged.
        /// Replace removes every occurrence of the base string, not only the prefix.
        /// </summary>
        private string CompareAndGetNewFolderStructure(string path)
        {
            string newStructureForPath = string.Empty;

            if (path.StartsWith(Settings.GetBaseMampPath()))
            {
                newStructureForPath = path.Replace(Settings.GetBaseMampPath(), "");
            }
            else
            {
                newStructureForPath = path;
            }

            return newStructureForPath;
        }

        /// <summary>
        /// Reverses the relative form: a rooted path is used as is, otherwise it is appended to the
        /// base path, so htdocs with base C:\Base\ becomes C:\Base\htdocs.
        /// </summary>
        private string GetRealPathForDocRoot()
        {
            var pathText = data.DocumentRoot;
            string pathDocRoot = string.Empty;

            if (System.IO.Path.IsPathRooted(pathText) == true)
            {
                //already has a full path like D:\MAMP\htdocs
                pathDocRoot = pathText;
            }
            else
            {
                pathDocRoot = Settings.GetBaseMampPath();
                pathDocRoot += pathText;
            }

            return pathDocRoot;
        }

        private void butOpenFolder_Click(object sender, RoutedEventArgs e)
        {
            /*Take the right path parts*/
            var pathDocRoot = GetRealPathForDocRoot();

            try
            {
                // The folder is created first when it is missing; if that fails a warning is shown
                // and the method returns without trying to open anything.
                if (Directory.Exists(pathDocRoot) == false)
                {
                    /*path for doc root must already exist and if not for some reason we create it*/
                    FileManager.CheckAndCreateDirectory(pathDocRoot, false, GetBaseMampPath());
                }
            }
            catch (Exception ex)
            {
                var mesBox = MessageBox.Show("Could not create path to: " + pathDocRoot + ". Please check path location and your privilages.", "Create error", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            try
            {
                // The path is built from the model, which may hold an unsaved root, so the message
                // asks the user to save first.
                OpenDocumentOnSystemWithException(pathDocRoot);
            }
            catch (Exception ex)
            {
                var mesBox = MessageBox.Show("Could not open: " + pathDocRoot + ". Please save changes and then try to open folder again. ", "Open error", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            OpenDocumentOnSystem(e.Uri.ToString());
        }

        /// <summary>
        /// Decides between three outcomes. ModelChanged only logs and falls through to the snapshot
        /// comparison; BasicSettingsChanged alone saves app settings and closes without a restart;
        /// otherwise a model that differs from dataAtInit goes through ApplyChanges, and an
        /// unchanged one just closes. When both flags are set, the restart comparison wins.
        /// </summary>
        private void OK_ButtonClicked(object sender, RoutedEventArgs e)
        {
            if (data.ModelChanged == true)
            {
                ll.Add2Log("I", "Model has state changed.");

            }
            else if (data.BasicSettingsChanged == true)
            {
                ll.Add2Log("I", "Saving basic settings without server restart.");
                // ApplyBasicChangesNoRestart does not close the window when it saves, so Close is
                // called here afterwards.
                ApplyBasicChangesNoRestart(null, null);
                Close();
                /*no other action*/
                return;
            }

            if (!data.Equals(dataAtInit))
            {
                ll.Add2Log("I", "After click on save. Data has changed. Restarting servers.");
                ApplyChanges(null, null);
            }else
            {
                ll.Add2Log("I", "After click on save. Data has not changed. No restart.");
                Close();
            }
        }

        private void setmenow_Click_1(object sender, RoutedEventArgs e)
        {
            data.PHPCacheID = 3;
        }

        /// <summary>
        /// The caller gets control back at once: a new thread only marshals the update onto the UI
        /// thread through the dispatcher, where negative IDs are clamped, so -1 is stored as 0.
        /// </summary>
        private void SetPHPCacheIdFromConverter(int phpcacheid)
        {
            var runner = new Thread(() =>
            {
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                        new Action(
                    delegate ()
                    {
                        if (phpcacheid < 0) phpcacheid = 0;
                        data.PHPCacheID = phpcacheid;
                    }));
            });
            runner.Start();
        }

        /// <summary>
        /// The window closes only when the serial dialog returns true; false or null leave it open.
        /// </summary>
        private void CloudRegister_Click(object sender, RoutedEventArgs e)
        {
            if (CloudEnterSerial() == true)
            {
                Close();
            }
        }

        private void CloudBuy_Click(object sender, RoutedEventArgs e)
        {
            /*url for ordering page*/
            OpenDocumentOnSystem("https://www.webstack-store.example/en/pro/store/");
        }

        private void CloudLearn_Click(object sender, RoutedEventArgs e)
        {
            if (cloudLearnMore != null) cloudLearnMore(null, null);
        }

        /// <summary>
        /// The encryption dialog gets the same model, so whatever it sets shows up in this window's
        /// data and is saved by SaveCloudSettings.
        /// </summary>
        private void CloudEncryption_Click(object sender, RoutedEventArgs e)
        {
            CloudSetEncryption cl = new CloudSetEncryption(data);
            cl.ShowDialog();
        }

        private void CloudDelete_Click(object sender, RoutedEventArgs e)
        {
            /*delete and log under file explorer*/
            if (MessageBox.Show(MAMPCore.Properties.Resources.MAMP_CloudDelete, MAMPCore.Properties.Resources.MAMP_CloudDeleteCaption, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                CloudOperations co = new CloudOperations(ll, data, null, null, null, null, null, null);
                co.LogAndDelete(GetFileNameForCloudFile());
            }
        }

        private bool? CloudEnterSerial()
        {
            EnterSerialCloud cl = new EnterSerialCloud(data);
            var result = cl.ShowDialog();

            return result;
        }
        /// <summary>
        /// Set just before this handler unchecks the box itself, so the event that raises is
        /// skipped and does not run the unchecked branch.
        /// </summary>
        private bool specialHandleCheckBox { get; set; }

        /// <summary>
        /// When checking the box while the cloud is not active, the trial handler is called with
        /// true; if the cloud is still not active afterwards, the box is set back to unchecked.
        /// Example: the trial fails, the flag is set, IsChecked is set to false, the handler runs
        /// again, sees the flag, clears it and returns. If no trial handler was supplied, the box
        /// stays checked and IsCloudActive is left as it is.
        /// </summary>
        private void chkUseCloud_Checked(object sender, RoutedEventArgs e)
        {
            var b = sender as CheckBox;
            if (b != null)
            {
                /*handle special handling where we restore changed in conditions below*/
                if (specialHandleCheckBox)
                {
                    e.Handled = true;
                    specialHandleCheckBox = false;
                    return;
                }

                if (b.IsChecked.Value)
                {
                    /*before enabling check if all settings are proper*/
                    if (!data.IsCloudActive)
                    {
                        if (cloudStartTrial != null)
                        {
                            cloudStartTrial(true);

                            if (!data.IsCloudActive)
                            {
                                specialHandleCheckBox = true;
                                b.IsChecked = false;
                                return;
                            }
                        }
                    }

                }
                else
                {
                    // Unchecking by the user turns the cloud off in the model; it is persisted
                    // later by SaveCloudSettings.
                    data.IsCloudActive = false;
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is owned by this window and shown modally; its result is not used.
            var w = new MessageBoxIconOkCancel();
            w.Owner = this;
            w.ShowDialog();
        }
    }
}
