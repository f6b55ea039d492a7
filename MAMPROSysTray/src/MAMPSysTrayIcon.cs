/*
 * Shows a notification-area icon whose context menu mirrors the state of the local services, and
 * opens the control panel on a left click. Display must run on the thread that owns the menu and
 * will pump messages. It captures that thread's dispatcher, builds the menu, and then starts six
 * polling threads, one per service, that check ServiceHelper.IsServiceActive once a second. Each
 * poll marshals back through the dispatcher to switch a menu item's light between green and gray.
 * The Apache thread also refreshes the web-start item, the start/stop label and the tray icon from
 * the combined Apache and MySQL state. Dispose removes the icon and aborts the polling threads.
 */
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using Logger;
using MAMPCore;
using MAMPCore.Model;
using MAMPCore.Utility;
using MAMPCore.Settings;
using MAMPROSysTray.Properties;

namespace MAMPROSysTray
{
    class MAMPSysTrayIcon : SysTrayBase, System.IDisposable
    {
        /// <summary>
        /// Tray icon whose ContextMenuStrip is the collection every name lookup in this class
        /// searches.
        /// </summary>
        private NotifyIcon ni;
        private Thread t;
        /// <summary>
        /// Polling threads, one per service, created and started by CheckAndNotifyFromBackground
        /// and aborted and cleared by Dispose.
        /// </summary>
        private Thread threadApache;
        private Thread threadMYSQL;
        private Thread threadMAMPService;
        private Thread threadSMTPServer;
        private Thread threadNginxServer;
        private Thread threadMemcachedServer;
        private LoggerToFile log;
        /// <summary>
        /// Dispatcher of the thread that called Display; while it is still null, SwitchStatusLights
        /// and ChangeStartButton do nothing.
        /// </summary>
        private Dispatcher dispatcher;
        /// <summary>
        /// Settings row of the active configuration, filled by InitilizeData on a task; it is null
        /// until that task finishes, and stays null when no row has the active id.
        /// </summary>
        private AppSettings data;
        /// <summary>
        /// Set from Settings.IsProVersion; when false, the polling threads leave the status lights
        /// untouched and only the Apache thread's start-button refresh has any effect.
        /// </summary>
        private bool IsServiceOriented = false;

        /// <summary>
        /// The base constructor has already loaded log paths and the port; the active-configuration
        /// load is then queued on the thread pool, so this constructor returns before data is set.
        /// </summary>
        public MAMPSysTrayIcon(LoggerToFile logObj)
        {
            ni = new NotifyIcon();
            IsServiceOriented = Settings.IsProVersion();
            log = logObj;

            // Dispatch async
            var t = System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                // do background job
                InitilizeData();
            });
        }

        /// <summary>
        /// Fetches the row whose id equals the active configuration id; SingleOrDefault yields null
        /// when nothing matches and throws when several rows share that id.
        /// </summary>
        private void InitilizeData()
        {
            using (var _entities = new Model())
            {
                int active_id = Settings.GetActiveConfigurationId();
                data = _entities.AppSettingsData.SingleOrDefault(a => a.id == active_id);
           }
         }
 

        /// <summary>
        /// The icon starts in the active state and the first Apache poll corrects it to match the
        /// services.
        /// </summary>
        public void Display()
        {
            log.Add2Log("I", "Starting display.");
            
            // CurrentDispatcher belongs to the calling thread, so Invoke calls from the polling
            // threads run on the thread that created the icon and menu.
            dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            ni.MouseClick += new MouseEventHandler(ni_MouseClick);
            ni.Icon = (MAMPROSysTray.Properties.Resources.StatusMenuIconActive);
            ni.Text = "MAMP PRO";
            ni.Visible = true;
            // The menu has to exist before polling starts, because every status update finds its
            // item by searching these menu items by text.
            ni.ContextMenuStrip = new SysTrayMenu().Create();
            log.Add2Log("I", "Starting check and notify from background.");
            // Started last, so the dispatcher and menu are already in place when the first poll
            // runs.
            this.CheckAndNotifyFromBackground();
        }

        /// <summary>
        /// Disposes the tray icon first, then aborts each polling thread that exists and clears its
        /// field, so a second call skips threads already handled.
        /// </summary>
        public void Dispose()
        {
            log.Add2Log("F", "Closing sysTray.");
            ni.Dispose();
            if (this.t != null)
            {
                this.t.Abort();
                this.t = null;
            }

            if (this.threadApache != null)
            {
                this.threadApache.Abort();
                this.threadApache = null;
            }

            if (this.threadMYSQL != null)
            {
                this.threadMYSQL.Abort();
                this.threadMYSQL = null;
            }

            if (this.threadMAMPService != null)
            {
                this.threadMAMPService.Abort();
                this.threadMAMPService = null;
            }

            if (this.threadSMTPServer != null)
            {
                this.threadSMTPServer.Abort();
                this.threadSMTPServer = null;
            }

            if (this.threadNginxServer != null)
            {
                this.threadNginxServer.Abort();
                this.threadNginxServer = null;
            }

            if (this.threadMemcachedServer != null)
            {
                this.threadMemcachedServer.Abort();
                this.threadMemcachedServer = null;
            }
        }

        /// <summary>
        /// Only the left button opens the control panel; other buttons fall through to the
        /// NotifyIcon's own handling, such as showing the context menu.
        /// </summary>
        private void ni_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.OpenMAMPApp();
            }
        }

        static public bool Showme = false;

        /// <summary>
        /// Each thread loops forever and sleeps one second per pass. It tests one service by its
        /// constant name and updates the menu item whose text equals the matching resource string,
        /// green when the service is active and gray otherwise.
        /// </summary>
        private void CheckAndNotifyFromBackground()
        {
            threadApache = new Thread(() =>
            {
                while (true)
                {
                    if (IsServiceOriented)
                    {
                        if (ServiceHelper.IsServiceActive(Constants.apacheservicename))
                        {
                            this.SwitchStatusLights(Resources.SysTray_Apache, true);
                        }
                        else
                        {
                            this.SwitchStatusLights(Resources.SysTray_Apache, false);
                        }
                    }
                    // Runs on every Apache pass whatever IsServiceOriented is, so the start/stop
                    // item and tray icon are refreshed each second even when the lights are not.
                    this.ChangeStartButton();
                    System.Threading.Thread.Sleep(1000);
                }
            });
            threadApache.Start();

            threadMYSQL = new Thread(() =>
            {
                while (true)
                {
                    if (IsServiceOriented)
                    {
                        if (ServiceHelper.IsServiceActive(Constants.mysqlservicename))
                        {
                            this.SwitchStatusLights(Resources.SysTray_MySQL, true);
                        }
                        else
                        {
                            this.SwitchStatusLights(Resources.SysTray_MySQL, false);
                        }
                    }

                    System.Threading.Thread.Sleep(1000);
                }
            });
            threadMYSQL.Start();

            threadMAMPService = new Thread(() =>
            {
                while (true)
                {
                    if (IsServiceOriented)
                    {
                        if (ServiceHelper.IsServiceActive(Constants.serviceNameMampDNS))
                        {
                            this.SwitchStatusLights(Resources.SysTray_DynDNS, true);
                        }
                        else
                        {
                            this.SwitchStatusLights(Resources.SysTray_DynDNS, false);
                        }
                    }
                    System.Threading.Thread.Sleep(1000);
                }
            });
            threadMAMPService.Start();

            // SMTP server for Windows
            threadSMTPServer = new Thread(() =>
            {
                while (true)
                {
                    if (IsServiceOriented)
                    {
                        if (ServiceHelper.IsServiceActive(Constants.servicenameemailrelay))
                        {
                            this.SwitchStatusLights(Resources.SysTray_SMTP, true);
                        }
                        else
                        {
                            this.SwitchStatusLights(Resources.SysTray_SMTP, false);
                        }
                    }
                    System.Threading.Thread.Sleep(1000);
                }
            });
            threadSMTPServer.Start();

            // Nginx server
            threadNginxServer = new Thread(() =>
            {
                while (true)
                {
                    if (IsServiceOriented)
                    {
                        if (ServiceHelper.IsServiceActive(Constants.servicenamenginx))
                        {
                            this.SwitchStatusLights(Resources.SysTray_Nginx, true);
                        }
                        else
                        {
                            this.SwitchStatusLights(Resources.SysTray_Nginx, false);
                        }
                    }
                    System.Threading.Thread.Sleep(1000);
                }
            });
            threadNginxServer.Start();


            //// Memcached server
            threadMemcachedServer = new Thread(() =>
            {
                while (true)
                {
                    if (IsServiceOriented)
                    {
                        if (ServiceHelper.IsServiceActive(Constants.serviceNameMemcached))
                        {
                            this.SwitchStatusLights(Resources.SysTray_Memcache, true);
                        }
                        else
                        {
                            this.SwitchStatusLights(Resources.SysTray_Memcache, false);
                        }
                    }
                    System.Threading.Thread.Sleep(1000);
                }
            });
            threadMemcachedServer.Start();
        }

        /// <summary>
        /// Runs synchronously through Invoke, so the Apache polling thread waits for the UI thread
        /// on each pass; nothing happens before Display has set the dispatcher.
        /// </summary>
        private void ChangeStartButton()
        {
            ToolStripMenuItem item = this.GetMenuItemBasedOnName(Resources.SysTray_WebStart);
            if (dispatcher != null)
            {
            dispatcher.Invoke(() =>
              {
                  // Both services must be active for the "running" state; for example, Apache
                  // active with MySQL stopped gives a disabled web-start item, the Start label and
                  // the inactive tray icon.
                  if (ServiceHelper.IsServiceActive(Constants.apacheservicename) && ServiceHelper.IsServiceActive(Constants.mysqlservicename))
                  {
                      item.Enabled = true;
                      item.Image = Resources.StatusMenuIconActiveImg;

                      // The start/stop item is looked up under either label, because its text
                      // flips between the two in these branches.
                      ToolStripMenuItem item2 = this.GetStartOrStopMenuItem();

                      item2.Text = Resources.SysTray_StopServers;
                      ni.Icon = (MAMPROSysTray.Properties.Resources.StatusMenuIconActive);
                  }
                  else
                  {
                      item.Enabled = false;
                      item.Image = Resources.StatusMenuIconInactiveImg;

                      ToolStripMenuItem item2 = this.GetStartOrStopMenuItem();

                      item2.Text = Resources.SysTray_StartServers;
                      ni.Icon = (MAMPROSysTray.Properties.Resources.StatusMenuIconInactive);
                  }

              });
            }
        }

        /// <summary>
        /// Searches for the Start label first and falls back to the Stop label; returns null when
        /// neither text is present or the search throws.
        /// </summary>
        private ToolStripMenuItem GetStartOrStopMenuItem()
        {
            try
            {
                ToolStripMenuItem item = this.GetMenuItemBasedOnName(Resources.SysTray_StartServers);
                if (item == null)
                {
                    item = this.GetMenuItemBasedOnName(Resources.SysTray_StopServers);
                }
                return (item);
            }
            catch (System.Exception exc)
            {
                exc.Message.ToString();
            }

            return (null);
        }

        /// <summary>
        /// Runs on the dispatcher thread; an app name with no matching menu item is ignored, and
        /// exceptions raised during the update are caught there.
        /// </summary>
        private void SwitchStatusLights(string app, bool activity)
        {
            if (dispatcher != null)
            {
                dispatcher.Invoke(() =>
              {
                  try
                  {
                      ToolStripMenuItem item = this.GetMenuItemBasedOnName(app);

                      if (item == null)
                      {
                          return;
                      }

                      // Green for an active service, gray otherwise; the image is assigned only
                      // when the current Image object is not already that resource object.
                      if (activity)
                      {
                          if (item.Image != MAMPROSysTray.Properties.Resources.light_green)
                              item.Image = MAMPROSysTray.Properties.Resources.light_green;
                      }
                      else
                      {
                          if (item.Image != MAMPROSysTray.Properties.Resources.light_gray)
                              item.Image =  MAMPROSysTray.Properties.Resources.light_gray;
                      }
                  }
                  catch (System.Exception exc)
                  {
                      exc.Message.ToString();
                  }
              });
            }
        }

        /// <summary>
        /// Searches only the top-level menu entries and skips any entry that is not a
        /// ToolStripMenuItem. An item matches when its ToString(), which for a ToolStripItem is its
        /// Text, equals name exactly and case-sensitively. Labels must therefore match the resource
        /// strings used to build the menu; returns null when nothing matches.
        /// </summary>
        private ToolStripMenuItem GetMenuItemBasedOnName(string name)
        {

            foreach (object item in ni.ContextMenuStrip.Items)
            {
                if (item is ToolStripMenuItem)
                {
                    ToolStripMenuItem curitem = (ToolStripMenuItem)item;
                    if (curitem.ToString() == name)
                    {
                        return (curitem);
                    }
                }
            }

            return (null);
        }
    }
}
