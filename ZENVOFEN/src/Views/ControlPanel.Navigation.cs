namespace ZENVOFEN.Views
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Infrastructure;
    using Infrastructure.Aggregators;
    using Infrastructure.Model;
    using MAMPCore.Model;
    using MAMPCore.Settings;
    using MAMPCore.Utility;
    using Prism.Regions;
    using ZENVOFEN.Navigation;
    using ZENVOFEN.Pages;
    using ZENVOFEN.Windows;

    /// <summary>
    /// The server jobs' pages and windows: the page or window each SelectViewType names, and the
    /// pages of NavigationManager.
    /// </summary>
    public partial class ControlPanel : WindowBase
    {
        /// <summary>
        /// The module view of the content region that shows each settings page.
        /// </summary>
        private static readonly Dictionary<SelectViewType, Type> regionViews = new Dictionary<SelectViewType, Type>
        {
            { SelectViewType.Apache, typeof(ModuleApache.Views.ViewApache) },
            { SelectViewType.Nginx, typeof(ModuleNginx.Views.ViewNginx) },
            { SelectViewType.MySQL, typeof(ModuleMySQL.Views.ViewMySQL) },
            { SelectViewType.DynDNS, typeof(ModuleDynDNS.Views.ViewDynDNS) },
            { SelectViewType.SMTP, typeof(ModulesSMTP.Views.ViewSMTP) },
            { SelectViewType.Hosts, typeof(ModuleHosts.Views.ViewHosts) },
            { SelectViewType.Ports, typeof(ModulePorts.Views.ViewPorts) },
            { SelectViewType.EditorSettings, typeof(ModuleEditorSettings.Views.ViewEditorSettings) },
            { SelectViewType.PHPetc, typeof(ModulePHP.Views.ViewPHP) },
            { SelectViewType.Perl, typeof(ModulePerl.Views.ViewPerl) },
            { SelectViewType.Python, typeof(ModulePython.Views.ViewPython) },
            { SelectViewType.Ruby, typeof(ModuleRuby.Views.ViewRuby) },
            { SelectViewType.Memcached, typeof(ModuleMemcached.Views.ViewMemcached) },
            { SelectViewType.Cloud, typeof(ModuleCloud.Views.ViewCloud) },
        };

        /// <summary>
        /// SelectViewAggregator (the model's select commands), the page radio buttons and the
        /// extras menu: a settings page is the content region's module view of that page; the other
        /// types run their job or open their window.
        /// </summary>
        private void SelectPageBasedOnType(SelectViewType? type)
        {
            if (type == null)
                return;
            Type viewType;
            if (regionViews.TryGetValue(type.Value, out viewType))
            {
                IRegion region = regionManager.Regions[RegionNames.ContentRegion];
                object view = region.Views.FirstOrDefault(x => x.GetType() == viewType);
                if (view != null)
                    region.Activate(view);
                else
                    log.Add2Log("E", "No view " + viewType.Name + " in the content region.");
                return;
            }

            VirtualHosts host = data.SelectedVirtualHost;
            switch (type.Value)
            {
                case SelectViewType.Extras:
                    eventAggregator.GetEvent<AddExtraAggregator>().Publish(host);
                    break;
                case SelectViewType.StartOrStopServers:
                    StartOrStopServers();
                    break;
                case SelectViewType.WebStart:
                    OpenMAMPStartPage();
                    break;
                case SelectViewType.Editor:
                    btnEditorOpen_Click(null, null);
                    break;
                case SelectViewType.OpenHostInBrowser:
                    eventAggregator.GetEvent<OpenHostInWebBrowserAgreggator>().Publish(host);
                    break;
                case SelectViewType.SSLCertificate:
                    if (host != null) host.certificatefilename = ChooseFile(host.certificatefilename) ?? host.certificatefilename;
                    break;
                case SelectViewType.SSLKey:
                    if (host != null) host.certificatekeyfilename = ChooseFile(host.certificatekeyfilename) ?? host.certificatekeyfilename;
                    break;
                case SelectViewType.SSLChainCertificate:
                    if (host != null) host.SSLCertificateChainFile = ChooseFile(host.SSLCertificateChainFile) ?? host.SSLCertificateChainFile;
                    break;
                case SelectViewType.SSLCreateCertificate:
                    if (host != null) new SSLCreateCertificateWindow(host).ShowDialog();
                    break;
                case SelectViewType.MAMPPorts:
                    // The ports of the development settings (MenuItem_Develeopment_Settings).
                    data.apacheport = 8888;
                    data.sslport = 8890;
                    data.mysqlport = 8889;
                    break;
                case SelectViewType.StandardPorts:
                    data.apacheport = 80;
                    data.sslport = 443;
                    data.mysqlport = 3306;
                    break;
                case SelectViewType.ExchangePorts:
                    // Apache takes Nginx's ports and Nginx Apache's.
                    int apacheport = data.apacheport, sslport = data.sslport;
                    data.apacheport = data.NginxPort;
                    data.sslport = data.NginxSSLport;
                    data.NginxPort = apacheport;
                    data.NginxSSLport = sslport;
                    break;
                case SelectViewType.FindFreePorts:
                    new FindFreePorts(data).Show();
                    break;
                case SelectViewType.DBDirectory:
                    FileManager.OpenFileInExplorerWinShell(Settings.GetAllUsersDBFolder());
                    break;
                case SelectViewType.ChangeMySQLPassword:
                    // The window sets the stored settings' password; the next save sends it to the
                    // server in place of the one cached at the start (UpdateMySQLPassword).
                    using (var context = new Infrastructure.Services.Model())
                    {
                        int id = Settings.GetActiveConfigurationId();
                        AppSettings stored = context.AppSettingsData.SingleOrDefault(x => x.id == id);
                        if (stored == null)
                            break;
                        var passwordWindow = new ChangeMySQLPassword(stored);
                        passwordWindow.ShowDialog();
                        if (passwordWindow.changePassword)
                        {
                            context.SaveChanges();
                            data.mysqlpassword = stored.mysqlpassword;
                        }
                    }
                    break;
                case SelectViewType.PHPMyAdmin:
                    OpenDocumentOnSystem("http://localhost:" + data.apacheport + "/phpMyAdmin/");
                    break;
                case SelectViewType.AddPHPVersions:
                    // A version added from the repository is taken in at the restart its download
                    // window offers.
                    new PHPRepository(data, RestartMAMPPROApplication) { Owner = this }.ShowDialog();
                    break;
                case SelectViewType.EditPHPIniTemplate:
                    // The path of the templates menu's php.ini items, which name the version as
                    // CheckAndHideMenuPHPItems does ("php7x4x1").
                    MenuItem_Template_Click(new MenuItem { Name = ("php" + data.PhpVersionSelectedText).Replace(".", "x") }, null);
                    break;
                case SelectViewType.Overview:
                    btnOpenOverview_Click(null, null);
                    break;
            }
        }

        /// <summary>
        /// A file the user picks, starting beside the current one; null when cancelled.
        /// </summary>
        private string ChooseFile(string current)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog();
            if (!string.IsNullOrEmpty(current))
                dialog.FileName = current;
            return dialog.ShowDialog(this) == true ? dialog.FileName : null;
        }

        /// <summary>
        /// NavigationManager's pages in the window's content region, where the menu's and the
        /// command bindings' page clicks show them; they bind to the window's model.
        /// </summary>
        private void InitNavigationPages()
        {
            NavigationManager.RegisterMainRegion(ContentRegion, data as Infrastructure.Services.Model, log);
            NavigationManager.pagePorts = new Ports();
            NavigationManager.pageHosts = new HostsPage();
            NavigationManager.pageApache = new ApachePage();
            NavigationManager.pageNginx = new NginxPage();
            NavigationManager.pageMySQL = new MySQLPage();
            NavigationManager.pageDynDNS = new DynDNSPage();
            NavigationManager.pageSMTP = new SMTPPage();
            NavigationManager.pagePHP = new PHPPage();
            NavigationManager.pagePerl = new PerlPage();
            NavigationManager.pagePython = new PythonPage();
            NavigationManager.pageRuby = new RubyPage();
            NavigationManager.pageEditorSettings = new EditorSettingsPage();
            NavigationManager.pageEditor = new Editor();
        }
    }
}
