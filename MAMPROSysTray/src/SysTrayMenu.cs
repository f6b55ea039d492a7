using System;
using System.Windows.Forms;
using MAMPROSysTray.Properties;

namespace MAMPROSysTray
{
    /// <summary>
    /// The tray's context menu. Its items are found again by their text (the SysTray_*
    /// resources), so the status lights and the start/stop item are top-level items; each item
    /// calls a helper of SysTrayBase, whose settings (log paths, Apache port) this object reads.
    /// </summary>
    public class SysTrayMenu : SysTrayBase
    {
        /// <summary>
        /// Builds the menu: the main app, the start page, start/stop of the servers, one status
        /// light per server (grey until a poll finds it running), the logs and Exit.
        /// </summary>
        public ContextMenuStrip Create()
        {
            ContextMenuStrip menu = new ContextMenuStrip();

            menu.Items.Add(Resources.SysTray_OpenMAMPPRO, null, (s, e) => this.OpenMAMPApp());
            menu.Items.Add(new ToolStripSeparator());

            // Enabled by the status poll once Apache and MySQL run.
            ToolStripItem webstart = menu.Items.Add(Resources.SysTray_WebStart, Resources.StatusMenuIconInactiveImg, (s, e) => this.OpenMAMPStartPage());
            webstart.Enabled = false;
            menu.Items.Add(Resources.SysTray_StartServers, null, (s, e) => this.StartOrStopServers());
            menu.Items.Add(new ToolStripSeparator());

            menu.Items.Add(Resources.SysTray_Apache, Resources.light_gray);
            menu.Items.Add(Resources.SysTray_Nginx, Resources.light_gray);
            menu.Items.Add(Resources.SysTray_MySQL, Resources.light_gray);
            menu.Items.Add(Resources.SysTray_DynDNS, Resources.light_gray);
            menu.Items.Add(Resources.SysTray_SMTP, Resources.light_gray);
            menu.Items.Add(Resources.SysTray_Memcache, Resources.light_gray);
            menu.Items.Add(new ToolStripSeparator());

            menu.Items.Add(Resources.SysTray_LogApache, null, (s, e) => this.Open_Log(logfilesdir));
            menu.Items.Add(Resources.SysTray_LogNginx, null, (s, e) => this.Open_Log(nginxlogfile));
            menu.Items.Add(Resources.SysTray_LogMySQL, null, (s, e) => this.Open_Log(mysqlerrorloglocation));
            menu.Items.Add(Resources.SysTray_LogPHP, null, (s, e) => this.Open_Log(logfilesPHP));
            menu.Items.Add(Resources.SysTray_LogDynDNS, null, (s, e) => this.Open_Log(dnsservicelogfile));
            menu.Items.Add(Resources.SysTray_LogSMTP, null, (s, e) => this.Open_Log(SMTPlogfile));
            menu.Items.Add(Resources.SysTray_LogMemcache, null, (s, e) => this.Open_Log(memcachelogfile));
            menu.Items.Add(new ToolStripSeparator());

            // Ends Application.Run in Program.Main, which then disposes the icon.
            menu.Items.Add(Resources.SysTray_Exit, null, (s, e) => Application.Exit());

            return (menu);
        }
    }
}
