/*
 * Keeps the per-server states in data.ActiveServers in step with the machine, and routes the
 * window's commands and buttons to log viewers, pages, browser windows and server start or stop.
 * UpdateServerStatuses runs the *RunningStatus probes on a background task and writes only the
 * states that changed back on the UI thread. Each probe checks a named service first; the web
 * server and MySQL probes then fall back to process checks. The Toggle*ServerState methods mark a
 * server as stopping before handing off to ManualStartOfServiceOrProcess or the service manager,
 * and the MySQL process callbacks set the final state. CheckVisualCPPRuntimes uses the same
 * background-then-UI-thread pattern to report missing runtimes.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net.Http;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.CompilerServices;
using System.ServiceProcess;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Shapes;
using System.Windows.Threading;
using Infrastructure;
using MAMPCore.Utility;
using ZENVOFEN.Navigation;
using Microsoft.Win32;
using MAMPCore.Settings;
using MAMPCore.Model;
using Logger;
using System.ComponentModel.Composition;
using Prism.Events;
using Prism.Regions;
using Infrastructure.Services;
using System.Windows.Controls.Primitives;
using ZENVOFEN.Windows;
using MAMPCore;
using MAMPCore.Interfaces;

namespace ZENVOFEN.Views
{
    /// <summary>
    /// Interaction logic for ControlPanel.xaml
    /// </summary>
    public partial class ControlPanel : WindowBase
    {
        /// <summary>
        /// Probes all six servers off the UI thread, then copies the results into
        /// data.ActiveServers on the UI thread. The local array is sized by ActiveServers.Count,
        /// but indices 0 to 5 are written unconditionally, so the collection must hold at least six
        /// entries.
        /// </summary>
        private void UpdateServerStatuses()
        {
            //this task runs on background task thread
            bool[] ActiveServersLocal = new bool[data.ActiveServers.Count];
            // The probes may query services and processes, which can be slow, so they run on a
            // pool thread to keep the window responsive.
            Task Task1 = Task.Factory.StartNew(() =>
            {
                // Positions are fixed: 0 Apache, 1 Nginx, 2 MySQL, 3 DNS, 4 SMTP, 5 Memcached.
                // Reordering ActiveServers would assign results to the wrong servers. If a probe
                // throws, the later slots keep their default false and are reported as NotRunning.
                ActiveServersLocal[0] = ApacheRunningStatus();
                ActiveServersLocal[1] = NginxRunningStatus();
                ActiveServersLocal[2] = MySQLRunningStatus();
                ActiveServersLocal[3] = DNSRunningStatus();
                ActiveServersLocal[4] = SMTPRunningStatus();
                ActiveServersLocal[5] = MemcachedRunningStatus();
            });


            // ContinueWith runs whether the probe task succeeded or faulted, so the UI update
            // happens even after a failed probe.
            Task contTask = Task1.ContinueWith((continuation) =>
            {
                //update UI on UI thread
                this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                {
                    // Each state is assigned only when it differs from the probed one. A server
                    // already showing a state other than Running or NotRunning, such as
                    // ServiceStopping, is overwritten with the probed value.
                    if (data.ActiveServers[0].serverstate != ServerRunningToServerState(ActiveServersLocal[0]))
                        data.ActiveServers[0].serverstate = ServerRunningToServerState(ActiveServersLocal[0]);

                    if (data.ActiveServers[1].serverstate != ServerRunningToServerState(ActiveServersLocal[1]))
                        data.ActiveServers[1].serverstate = ServerRunningToServerState(ActiveServersLocal[1]);

                    if (data.ActiveServers[2].serverstate != ServerRunningToServerState(ActiveServersLocal[2]))
                        data.ActiveServers[2].serverstate = ServerRunningToServerState(ActiveServersLocal[2]);

                    if (data.ActiveServers[3].serverstate != ServerRunningToServerState(ActiveServersLocal[3]))
                        data.ActiveServers[3].serverstate = ServerRunningToServerState(ActiveServersLocal[3]);

                    if (data.ActiveServers[4].serverstate != ServerRunningToServerState(ActiveServersLocal[4]))
                        data.ActiveServers[4].serverstate = ServerRunningToServerState(ActiveServersLocal[4]);

                    if (data.ActiveServers[5].serverstate != ServerRunningToServerState(ActiveServersLocal[5]))
                        data.ActiveServers[5].serverstate = ServerRunningToServerState(ActiveServersLocal[5]);
                }));
            });
        }

        /// <summary>
        /// Maps a probe result onto the int state codes used by data.ActiveServers: true gives
        /// ServerState.Running, false gives ServerState.NotRunning.
        /// </summary>
        public int ServerRunningToServerState(bool running)
        {
            if( running == true)
            {
                return ServerState.Running;
            }

            return ServerState.NotRunning;
        }

        /// <summary>
        /// Reports Apache as running if any of three sources says so: the Apache service, the
        /// process-mode manager webprocserverApache, or the generic webserver object when its
        /// GetName matches Constants.apache_app. For example, with the service stopped,
        /// webprocserverApache null and webserver named for nginx, the result is false.
        /// </summary>
        private bool ApacheRunningStatus()
        {
            if(ServiceHelper.IsServiceActive( Constants.apacheservicename))
            {
                return true;
            }
            else
            {
                if (webprocserverApache != null && webprocserverApache.IsRunning() == true)
                {
                    return true;
                }
                else
                {
                    if (webserver != null)
                    {
                        // The name check stops a running webserver of the other kind from being
                        // counted as Apache.
                        if ( ( webserver.GetName() == Constants.apache_app ) && !ServiceHelper.IsServiceActive(Constants.apacheservicename))
                        {
                            if (webserver.IsRunning())
                            {
                                return true;
                            }
                        }
                        
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Checks the MySQL service first, then looks for a MySQL process matched against two data
        /// directories in turn: MAMPMySQLDataDir, and then the all-users DB folder.
        /// </summary>
        private bool MySQLRunningStatus()
        {
            if(ServiceHelper.IsServiceActive(Constants.mysqlservicename))
            {
                return true;
            }
            else
            {
                if (ProccessHelper.IsProcessActiveByName(Constants.PROC_MYSQL, false, true, MAMPMySQLDataDir))
                {
                    return true;
                }
                else if (ProccessHelper.IsProcessActiveByName(Constants.PROC_MYSQL, false, true, Settings.GetAllUsersDBFolder()))
                {
                    //There was problem when user has in path spaces.
                    //MySQLD itself was started by MAMP PRO but due to %COMONEPATH% containing spaces then as argument
                    //MAMP PRO used quotes that fooled MySQL argument parsing, but after quotes were removed from code
                    //MySQL after autoupdate still was not workinkg. This code was added to work automatically for those users.
                    //Also because few users reported such problem with OS related paths involved
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        
        /// <summary>
        /// Mirrors ApacheRunningStatus for Nginx: the service, then webprocserverNginx, then the
        /// generic webserver when its name matches Constants.nginx_app.
        /// </summary>
        private bool NginxRunningStatus()
        {
            if (ServiceHelper.IsServiceActive(Constants.servicenamenginx))
            {
                return true;
            }
            else
            {
                if (webprocserverNginx != null && webprocserverNginx.IsRunning() == true)
                {
                    return true;
                }
                else
                {
                    if (webserver != null)
                    {
                        if ((webserver.GetName() == Constants.nginx_app) && !ServiceHelper.IsServiceActive(Constants.servicenamenginx))
                        {
                            if (webserver.IsRunning())
                            {
                                return true;
                            }
                        }

                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only the service is consulted here, so a DNS server running outside that service reads
        /// as not running. The same holds for Memcached and SMTP below.
        /// </summary>
        private bool DNSRunningStatus()
        {
            if (ServiceHelper.IsServiceActive(Constants.serviceNameMampDNS))
            {
                return true;
            }
            return false;
        }

        private bool MemcachedRunningStatus()
        {
            if (ServiceHelper.IsServiceActive(Constants.serviceNameMemcached))
            {
                return true;
            }
            return false;
        }

        private bool SMTPRunningStatus()
        {
            if (ServiceHelper.IsServiceActive(Constants.servicenameemailrelay))
            {
                return true;
            }
            return false;
        }


        private void Command3_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Opens a new browser window on the what's-new target each time; earlier windows are not
        /// reused or closed.
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            ChromiumBrowserWindow browserHost = new ChromiumBrowserWindow(Constants.browserWhatsNew);
            browserHost.Show();
        }
       
        /// <summary>
        /// Opens a fixed file as an editor tab, then selects index EditorItems.Count - 1, the last
        /// item. That is the new tab when AddTabItem appends it; with three items, index 2 is
        /// selected.
        /// </summary>
        private void Button_Click_EditCustom(object sender, RoutedEventArgs e)
        {
            NavigationManager.pageEditor.AddTabItem( "C:\\MAMP\\htdocs\\postimg.php");
            data.EditorPanelSelectedIndex = data.EditorItems.Count - 1;
        }

        /// <summary>
        /// Shares the log-opening path with the other log commands, passing the Apache name for the
        /// missing-file message.
        /// </summary>
        private void OpenApacheLog_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            OpenLogFileInTextViewer(Constants.APP_APACHE, data.logfilesdir);
        }

        /// <summary>
        /// Opens Apache log.
        /// </summary>        
        private void ApacheLogOpen_Click(object sender, RoutedEventArgs e)
        {
            // Follows the same steps as OpenLogFileInTextViewer with the Apache name fixed.
            string Logfilepathtemp = data.logfilesdir;

            Logfilepathtemp = FileManager.ChangeSlashToBackSlash(Logfilepathtemp);

            // A relative log path is made absolute by plain concatenation with no separator added,
            // so the base path must end in a separator for the joined path to be valid.
            if (System.IO.Path.IsPathRooted(Logfilepathtemp) == false)
            {
                StringBuilder sbb = new StringBuilder();
                sbb.Append(Settings.GetBaseMampPath());
                sbb.Append(Logfilepathtemp);

                Logfilepathtemp = sbb.ToString();
            }

            log.Add2Log("<I>", "UI Opening log file:" + Logfilepathtemp);

            try
            {
                // The viewer window is built before the existence check, so a missing file
                // produces a window that is never shown.
                var Logviewerwindow = new TextViewer(Properties.Resources.ControlPanel_logfileTitle, Logfilepathtemp, false);                

                if( !FileManager.FileExists( Logfilepathtemp ))
                {
                    log.Add2Log("<E>", "UI Opening log file:" + Logfilepathtemp + " - file does not exist");
                    MessageBox.Show(string.Format(Properties.Resources.ControlPanel_Logfilenotavail, Constants.APP_APACHE), Properties.Resources.ControlPanel_logfileTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                else
                {
                    Logviewerwindow.Show();                   
                }
            }
            catch (Exception ex)
            {                
                // Failures are written only to debug output; the user sees nothing.
                Debug.WriteLine(ex.Message.ToString());
            }
        }

        /// <summary>
        /// Opens the log file in text viewer.
        /// </summary>
        /// <param name="app">The application.</param>
        /// <param name="path">The path.</param>
        private void OpenLogFileInTextViewer(string app, string path)
        {
            // Normalises the path to backslashes and prefixes relative paths with the base path,
            // as ApacheLogOpen_Click does. It logs the attempt, then either shows a localized "not
            // available" box naming app or opens a read view of the file.
            string Logfilepathtemp = path;

            Logfilepathtemp = FileManager.ChangeSlashToBackSlash(Logfilepathtemp);

            if (System.IO.Path.IsPathRooted(Logfilepathtemp) == false)
            {
                StringBuilder sbb = new StringBuilder();
                sbb.Append(Settings.GetBaseMampPath());
                sbb.Append(Logfilepathtemp);

                Logfilepathtemp = sbb.ToString();
            }

            log.Add2Log("<I>", "UI Opening log file:" + Logfilepathtemp);

            try
            {
                var Logviewerwindow = new TextViewer(Properties.Resources.ControlPanel_logfileTitle, Logfilepathtemp, false);

                if (!FileManager.FileExists(Logfilepathtemp))
                {
                    log.Add2Log("<E>", "UI Opening log file:" + Logfilepathtemp + " - file does not exist");
                    // The app argument fills the placeholder in the localized message, so each log
                    // command names its own server.
                    MessageBox.Show(string.Format(Properties.Resources.ControlPanel_Logfilenotavail, app), Properties.Resources.ControlPanel_logfileTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                else
                {
                    Logviewerwindow.Show();
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message.ToString());
            }
        }

        private void OpenApacheLog_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        private void OpenNginxLog_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        private void OpenMySQLLog_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        private void OpenDynDNSLog_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        private void OpenEmailLog_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
       
        private void OpenNginxLog_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            OpenLogFileInTextViewer(Constants.APP_NGINX, data.NginxLogFile);
        }

        private void OpenMySQLLog_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            OpenLogFileInTextViewer(Constants.APP_MYSQL, data.mysqlerrorloglocation);
        }

        private void OpenDynDNSLog_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            OpenLogFileInTextViewer(Constants.APP_DNSSERVICE, data.dnsservicelogfile);
        }

        private void OpenEmailLog_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            OpenLogFileInTextViewer(Constants.APP_SMTP, data.smtplogfile);
        }

        private void OpenPHPErrorLog_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            OpenLogFileInTextViewer(Constants.APP_PHP, data.logfilesPHP);
        }

        private void OpenPHPErrorLog_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Builds a store address whose path includes the current language code from Settings and
        /// hands it to the system opener.
        /// </summary>
        private void BuyMAMPPRO_Click(object sender, RoutedEventArgs e)
        {
            OpenDocumentOnSystem(@"https://www.vendor.example/" + Settings.GetCurrentLanguageCodeGetDefault() + "/mamp-pro/store/");
        }
        
        private void OpenEditorPage_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void OpenEditorPage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NavigationManager.NavigateToPage(PageSelect.Editor);
        }

        private void OpenWebStart_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void OpenWebStart_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            OpenMAMPStartPage();
        }

        private void OpenStartAll_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void OpenStartAll_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            StartOrStopServers();
        }

        private void OpenHostsPage_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void OpenHostsPage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            SelectPageBasedOnType(Infrastructure.Model.SelectViewType.Hosts);
        }

        private void OpenPortsPage_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        
        private void OpenPortsPage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NavigationManager.NavigateToPage(PageSelect.Ports);
        }

        private void OpenEditorSettingsPage_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void OpenEditorSettingsPage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NavigationManager.NavigateToPage(PageSelect.EditorSettings);            
        }

        private void OpenApachePage_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void OpenApachePage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NavigationManager.NavigateToPage(PageSelect.Apache);
        }

        private void OpenNginxPage_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void OpenNginxPage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NavigationManager.NavigateToPage(PageSelect.Nginx);
        }

        private void OpenMySQLPage_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void OpenMySQLPage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NavigationManager.NavigateToPage(PageSelect.MySQL);
        }

        private void OpenDynDNSPage_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void OpenDynDNSPage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NavigationManager.NavigateToPage(PageSelect.DynDNS);
        }

        private void OpenSMTPPage_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void OpenSMTPPage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NavigationManager.NavigateToPage(PageSelect.SMTP);
        }

        private void OpenPHPPage_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void OpenPHPPage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NavigationManager.NavigateToPage(PageSelect.PHPLang);
        }

        private void OpenPythonPage_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void OpenPythonPage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NavigationManager.NavigateToPage(PageSelect.PythonLang);
        }

        private void OpenPerlPage_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void OpenPerlPage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NavigationManager.NavigateToPage(PageSelect.PerlLang);
        }

        private void OpenRubyPage_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void OpenRubyPage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NavigationManager.NavigateToPage(PageSelect.RubyLang);
        }

        private void MAMPButton_Click(object sender, RoutedEventArgs e)
        {
            OpenDocumentOnSystem(@"www.vendor.example");
        }

        private void OpenWhatsNew_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void OpenWhatsNew_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ChromiumBrowserWindow browserHost = new ChromiumBrowserWindow(Constants.browserWhatsNew);
            browserHost.Show();
        }

        private void OpenTemplate_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void OpenTemplate_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// The flag is set before Shutdown so that code running during shutdown can read
        /// RestartMAMPPRO and act on it. Reversing the order would lose the restart request.
        /// </summary>
        private void RestartMAMPPROApplication()
        {
            RestartMAMPPRO = true;

            Application.Current.Shutdown();
        }

        /// <summary>
        /// Creates the overview window once and reuses it. A hidden window is shown again, and a
        /// visible one is brought to the front rather than duplicated.
        /// </summary>
        private void btnOpenOverview_Click(object sender, RoutedEventArgs e)
        {
            if (overviewWnd == null)
                overviewWnd = new HostsOverview(data, WindowBase.log, eventAggregator);

            if (!overviewWnd.IsVisible)
            {
                overviewWnd.Show();                
            }
            else
            {
                overviewWnd.Activate();
            }
        }

        /// <summary>
        /// While Alt is held, WPF reports Key.System with the real key in SystemKey, so the check
        /// looks at SystemKey. The local data shadows the field and returns early when DataContext
        /// is not an IModel.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            IModel data = base.DataContext as IModel;

            if (data == null)
                return;
            IModel dataold = (IModel)base.DataContext;

            if (e.Key == Key.System)
            {
                if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
                {
                    dataold.AltIsPressed = true;
                }
            }
        }
        /// <summary>
        /// Any key release clears AltIsPressed, not only Alt. Pressing and releasing another key
        /// while Alt is still held therefore clears the flag.
        /// </summary>
        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (base.DataContext != null)
            {
                IModel data = base.DataContext as IModel;

                if (data == null)
                    return;

                data.AltIsPressed = false;
            }
        }

        /// <summary>
        /// Checks the Visual C++ runtimes on a pool thread and reports failures from the
        /// continuation. That continuation is scheduled with FromCurrentSynchronizationContext, so
        /// this method must be called on a thread with a synchronization context, such as the UI
        /// thread, or that call throws.
        /// </summary>
        private void CheckVisualCPPRuntimes()
        {
            log.Add2Log("I", "Starting checking VC rutime versions.");
            //this task runs on background task thread
            Task<ZENVOFEN.Utility.CheckVisualCppRuntimes> Task1 = Task<ZENVOFEN.Utility.CheckVisualCppRuntimes>.Factory.StartNew(() =>
            {
                // OS details decide whether the newer runtimes are checked at all; the same flag
                // goes to the checker and gates the extra log lines.
                var Osinfo = MAMPCore.Helpers.SytemInformation.GetOSDetails();

                ZENVOFEN.Utility.CheckVisualCppRuntimes CheckRunner =
                    new ZENVOFEN.Utility.CheckVisualCppRuntimes(MAMPCore.Settings.Settings.GetBaseMampPath(), Osinfo.VistaOrNewer);

                

                // The outcome is only logged here; decisions and message boxes wait for the
                // continuation on the UI thread.
                if (CheckRunner.CheckIfAllRuntimesAreOk())
                {
                    log.Add2Log("I", "Executed checking VC versions was success.");
                    log.Add2Log("I", "VC2008 runtime:" + CheckRunner.IsVC2008.ToString());
                    log.Add2Log("I", "VC2010 runtime:" + CheckRunner.IsVC2010.ToString());

                    if (Osinfo.VistaOrNewer)
                    {
                        log.Add2Log("I", "VC2012 runtime:" + CheckRunner.IsVC2012.ToString());
                        log.Add2Log("I", "VC2015 runtime:" + CheckRunner.IsVC2015.ToString());
                    }
                }
                else
                {
                    log.Add2Log("E", "Checking VC versions was not success.");
                }

                return CheckRunner;
            });


            Task contTask = Task1.ContinueWith((continuation) =>
            {
                

                // Exception is tested before Result because Result would rethrow the task's
                // exception.
                if (continuation.Exception == null)
                {
                    if(continuation.Result != null)
                    {
                        ZENVOFEN.Utility.CheckVisualCppRuntimes CheckRunner = continuation.Result;

                            // Each missing runtime gets its own message box, so up to four can
                            // appear in a row. The 2012 and 2015 checks apply only when the
                            // checker was created for Vista or newer.
                            if (CheckRunner.IsSuccess == false)
                            {
                                log.Add2Log("E", "VC runtimes tests failed.");

                                string CoreErrorMessage = "System has detected corrupted VC version:";
                                string CoreRemedyMessage = " Please exit application, reinstall VC runtime and run again.";

                                if (CheckRunner.IsVC2008 == false)
                                {
                                    string Error = CoreErrorMessage + " VC++ 2008." + CoreRemedyMessage;
                                    System.Windows.MessageBox.Show(Error, "VC runtime test failed", MessageBoxButton.OK, MessageBoxImage.Hand);
                                }

                                if (CheckRunner.IsVC2010 == false)
                                {
                                    string Error = CoreErrorMessage + " VC++ 2010." + CoreRemedyMessage;
                                    System.Windows.MessageBox.Show(Error, "VC runtime test failed", MessageBoxButton.OK, MessageBoxImage.Hand);
                                }

                                if (CheckRunner.IsVistaOrNewer == true)
                                {
                                    if (CheckRunner.IsVC2012 == false)
                                    {
                                        string Error = CoreErrorMessage + " VC++ 2012." + CoreRemedyMessage;
                                        System.Windows.MessageBox.Show(Error, "VC runtime test failed", MessageBoxButton.OK, MessageBoxImage.Hand);
                                    }
                                }

                                if (CheckRunner.IsVistaOrNewer == true)
                                {
                                    if (CheckRunner.IsVC2015 == false)
                                    {
                                        string Error = CoreErrorMessage + " VC++ 2015." + CoreRemedyMessage;
                                        System.Windows.MessageBox.Show(Error, "VC runtime test failed", MessageBoxButton.OK, MessageBoxImage.Hand);
                                    }
                                }
                            }
                            else
                            {
                                log.Add2Log("I", "VC runtimes tests were executed.");
                            }
                    }
                    else
                    {
                        log.Add2Log("E", "VC runtimes tests produced null as result.");
                    }                       

                }
                else
                {
                    // The outer and inner exception messages are combined so the log keeps the
                    // root cause.
                    log.Add2Log("E", "VC runtimes tests failed with Exception:" + FileManager.GetAllMessagesFromExceptionAndInnerException( continuation.Exception ) );
                }

            }, 
            TaskScheduler.FromCurrentSynchronizationContext());
        }

        #region Menu&Overview methods

        /// <summary>
        /// Opens the URL in browser.
        /// </summary>
        /// <param name="url">The URL.</param>
        private void OpenUrlInBrowser(string url)
        {
            OpenDocumentOnSystem(url);
        }

        /// <summary>
        /// Opens the email URL on system.
        /// </summary>
        /// <param name="url">The URL.</param>
        private void OpenEmailUrlOnSytem(string url)
        {

            // Fills the localized subject and body with the selected host's server name, plus the
            // URL in the body. data.SelectedVirtualHost must be non-null.
            string subject = string.Format(Properties.Resources.ControlPanel_XipIOEmailSubject, data.SelectedVirtualHost.servername);           

            string body = string.Format(Properties.Resources.ControlPanel_XipIOEmailBody, data.SelectedVirtualHost.servername, url);

            // The mailto address is empty, so the mail client opens with no recipient and only the
            // subject and body filled in.
            OpenDocumentOnSystem("mailto:" + string.Empty + "?subject=" + subject + "&body=" + body);
        }

        /// <summary>
        /// Shows the documnet root in shell.
        /// </summary>
        /// <param name="host">The host.</param>
        private void ShowDocumnetRootInShell(VirtualHosts host)
        {
            // A host without a document root is ignored instead of opening an empty path in the
            // shell.
            if (host.documentroot != null)
                FileManager.OpenFileInExplorerWinShell(host.documentroot);
        }
        #endregion
        
        /// <summary>
        /// Starts or stops one server in the mode chosen by data.ServiceProcessType. In process
        /// mode only the Apache, Nginx and MySQL service names are handled, and any other name does
        /// nothing. Otherwise the named service is started or stopped through
        /// ServicesStartManagerFour.
        /// </summary>
        private void ManualStartOfServiceOrProcess( string servicename, MAMPCore.Model.Server server, bool start )
        {
            if(data.ServiceProcessType == MAMPCore.Utility.ServiceHelper.StartProgramType.ProcessMode )
            {
                if (servicename == Constants.apacheservicename)
                {                    
                    if (webprocserverApache != null)
                    {
                        // The next program entity is cleared before starting or stopping, so the
                        // manager handles just this server rather than continuing into another
                        // one.
                        webprocserverApache.SetNextProgramEntity(null);

                        if (start)
                            webprocserverApache.StartProcesses(server);
                        else
                            webprocserverApache.StopProcesses(server);
                    }
                    else
                    {
                        log.Add2Log("E", "Apache server in process mode start is null?");
                    }
                }
                else if (servicename == Constants.servicenamenginx)
                {
                    if (webprocserverNginx != null)
                    {
                        webprocserverNginx.SetNextProgramEntity(null);

                        if (start)
                            webprocserverNginx.StartProcesses(server);
                        else
                            webprocserverNginx.StopProcesses(server);
                    }
                    else
                    {
                        log.Add2Log("E", "Nginx server in process mode start is null?");
                    }
                }
                else if (servicename == Constants.mysqlservicename)
                {
                    if (start)
                    {
                        // mysqld of the install on its my.ini, as the servers' start runs it;
                        // mysqlstartedprocess and mysqlnotstartedprocess set its state.
                        ProcessStartHelper.DoShellExecuteCommandProcessIDErrorResultHandler(Settings.GetBaseMampPath(), @"bin\mysql\bin\mysqld.exe",
                            " --defaults-file=\"" + FileManager.ChangeBackSlashToSlash(ConfManager.GetConfSavePathForApp(Constants.APP_MYSQL)) + "\"",
                            mysqlstartedprocess, mysqlnotstartedprocess);
                        return;
                    }
                    // Stopping goes through a start manager built with the MySQL port, data
                    // directories, converted password and both web process managers. Its stop
                    // callback is stoppedMAMPProcessesManual.
                    MAMPCore.Utility.ProccessStartManagerFour hostserver = new MAMPCore.Utility.ProccessStartManagerFour(stoppedMAMPProcessesManual,
                        null,
                        MAMPMySQLPort,
                        null,
                        false,
                        data.ActiveServers,
                        MAMPMySQLDataDir,
                        Settings.GetAllUsersDBFolder(),
                        Conversions.basicconverttodec(data.mysqlpassword),
                        data.mysqlport,
                        false,
                        this.webprocserverApache,
                        this.webprocserverNginx
                        );

                    // This call returns without changing serverstate; the state is set elsewhere.
                    hostserver.StopMySQLManualMode();
                }               
            }
            else
            {
                if (start)
                    ServicesStartManagerFour.StartServiceSingleMode(servicename, server);
                else
                    ServicesStartManagerFour.StopServiceSingleMode(servicename, server);
            }
        }



        /// <summary>
        /// Logs that the stop came from the manual path. The stop of the one server ends here: the
        /// shared handler of the stop of all would go on to stop every service.
        /// </summary>
        private void stoppedMAMPProcessesManual(ServiceHelper.HandleRequestWithBool request, ServiceHelper.HandleRequestWithBoolAndDelegateAsArgumentAndBool changeFoldersHandler,
                                              bool changeFolderFileRights, bool IsSMTPEnabled)
        {
            // Only logs, which ends a single-server stop without reaching the shared stop-all
            // handling described above.
            log.Add2Log("I", "Stopped mysql process started as process from MAMP PRO.");
        }

        /// <summary>
        /// Start-failure callback for the process-mode MySQL start: logs the full exception chain
        /// and sets the MySQL state back to NotRunning.
        /// </summary>
        private void mysqlnotstartedprocess(Exception e)
        {
            log.Add2Log("E", "MySQL not started.");
            log.Add2Log("E", FileManager.GetAllMessagesFromExceptionAndInnerException(e));
            data.ActiveServers[(int)MAMPCore.Model.ServerNames.MySQL].serverstate = ServerState.NotRunning;
        }

        private void mysqlstartedprocess(Int32 ProcID)
        {            
            // mysql is not fully started here            
            data.ActiveServers[(int)MAMPCore.Model.ServerNames.MySQL].serverstate = ServerState.Running;
        }


        /// <summary>
        /// Only param == true starts Apache; false and null both take the stop branch.
        /// </summary>
        private void ToggleApacheServerState(bool? param)
        {
            if (param == true)
            {
                // Start requests are ignored while the state holds the raw value 10 or 11, or is
                // already Running, so repeated clicks do not start Apache twice.
                if (data.ActiveServers[(int)MAMPCore.Model.ServerNames.Apache].serverstate == 10 ||
                    data.ActiveServers[(int)MAMPCore.Model.ServerNames.Apache].serverstate == 11)
                {
                    return;
                }

                if (data.ActiveServers[(int)MAMPCore.Model.ServerNames.Apache].serverstate == ServerState.Running)
                {
                    return;
                }
               
                ManualStartOfServiceOrProcess(Constants.apacheservicename, data.ActiveServers[(int)MAMPCore.Model.ServerNames.Apache], true);
            }
            else
            {
                // The state is shown as ServiceStopping before the stop call. A server already at
                // NotRunning is left unchanged so it does not show a stop that never finishes.
                if (data.ActiveServers[(int)MAMPCore.Model.ServerNames.Apache].serverstate != ServerState.NotRunning)
                {
                    data.ActiveServers[(int)MAMPCore.Model.ServerNames.Apache].serverstate = ServerState.ServiceStopping;
                }
                ManualStartOfServiceOrProcess(Constants.apacheservicename, data.ActiveServers[(int)MAMPCore.Model.ServerNames.Apache], false);
            }
        }

        /// <summary>
        /// Always uses the service path, whatever ServiceProcessType says. Starting has no guard
        /// against a server that is already running or starting.
        /// </summary>
        private void ToggleSMTPServerState(bool? param)
        {
            if (param == true)
            {
                ServicesStartManagerFour.StartServiceSingleMode(Constants.servicenameemailrelay, data.ActiveServers[(int)MAMPCore.Model.ServerNames.SMTP]);
            }
            else
            {
                // As in ToggleApacheServerState, the state moves to ServiceStopping unless it is
                // already NotRunning.
                if (data.ActiveServers[(int)MAMPCore.Model.ServerNames.SMTP].serverstate != ServerState.NotRunning)
                {
                    data.ActiveServers[(int)MAMPCore.Model.ServerNames.SMTP].serverstate = ServerState.ServiceStopping;
                }

                ServicesStartManagerFour.StopServiceSingleMode(Constants.servicenameemailrelay, data.ActiveServers[(int)MAMPCore.Model.ServerNames.SMTP]);
            }
        }

        /// <summary>
        /// Same shape as ToggleSMTPServerState, for the Memcached service and its ActiveServers
        /// entry.
        /// </summary>
        private void ToggleMemcachedServerState(bool? param)
        {
            if (param == true)
            {
                ServicesStartManagerFour.StartServiceSingleMode(Constants.serviceNameMemcached, data.ActiveServers[(int)MAMPCore.Model.ServerNames.Memcached]);
            }
            else
            {
                if (data.ActiveServers[(int)MAMPCore.Model.ServerNames.Memcached].serverstate != ServerState.NotRunning)
                {
                    data.ActiveServers[(int)MAMPCore.Model.ServerNames.Memcached].serverstate = ServerState.ServiceStopping;
                }

                ServicesStartManagerFour.StopServiceSingleMode(Constants.serviceNameMemcached, data.ActiveServers[(int)MAMPCore.Model.ServerNames.Memcached]);
            }
        }

    }
}
