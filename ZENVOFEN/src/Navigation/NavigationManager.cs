/*
 * A static, app-wide navigator that swaps what one registered ContentControl shows.
 * RegisterMainRegion must run first to store the control. NavigateTo shows any element, and
 * NavigateToPage shows one of the page instances held in the public static fields. Those fields
 * are shared state that other code must assign beforehand. IsMainRegionValid reports whether
 * registration has happened.
 */
using Infrastructure.Services;
using Logger;
using ZENVOFEN;
using ZENVOFEN.Pages;
using System.Windows;
using System.Windows.Controls;

namespace ZENVOFEN.Navigation
{
    public static class NavigationManager
    {
        /// <summary>
        /// Null until RegisterMainRegion runs; the navigation methods dereference it without
        /// checking.
        /// </summary>
        private static ContentControl _mainRegion;

        /// <summary>
        /// Page instances NavigateToPage shows; any still null makes the region show nothing when
        /// selected.
        /// </summary>
        public static Ports pagePorts;
        public static ZENVOFEN.Views.Editor pageEditor;
        public static HostsPage pageHosts;
        public static ApachePage pageApache;
        public static NginxPage pageNginx;
        public static MySQLPage pageMySQL;
        public static DynDNSPage pageDynDNS;
        public static SMTPPage pageSMTP;
        public static PHPPage pagePHP;
        public static PerlPage pagePerl;
        public static PythonPage pagePython;
        public static RubyPage pageRuby;

        public static EditorSettingsPage pageEditorSettings;

        /// <summary>
        /// Logs before storing the control, so a null log throws and leaves the region
        /// unregistered; the data argument is not read here.
        /// </summary>
        public static void RegisterMainRegion(ContentControl control, Infrastructure.Services.Model data, LoggerToFile log)
        {
            log.Add2Log("I", "Starting registering main region.");
            _mainRegion = control;
        }

        /// <summary>
        /// Replaces whatever the region showed; throws NullReferenceException if no region was
        /// registered.
        /// </summary>
        public static void NavigateTo(UIElement content)
        {
            _mainRegion.Content = content;
        }

        /// <summary>
        /// Lets callers check registration before navigating, since the navigation methods do not
        /// guard against a missing region.
        /// </summary>
        public static bool IsMainRegionValid()
        {
            if (_mainRegion != null) { return true; }
            return false;
        }

        /// <summary>
        /// Maps each handled PageSelect value to its static page field; any other value leaves the
        /// current content unchanged and never touches the region. For example, PageSelect.MySQL
        /// shows pageMySQL, and it shows nothing if that field was never assigned.
        /// </summary>
        public static void NavigateToPage(PageSelect pageType)
        {
            if(pageType == PageSelect.Ports)
            {
                _mainRegion.Content = pagePorts;
            }
            else if (pageType == PageSelect.Hosts)
            {
                _mainRegion.Content = pageHosts;
            }
            else if (pageType == PageSelect.Editor)
            {
                _mainRegion.Content = pageEditor;
            }
            else if (pageType == PageSelect.EditorSettings)
            {
                _mainRegion.Content = pageEditorSettings;
            }
            else if (pageType == PageSelect.Apache)
            {
                _mainRegion.Content = pageApache;
            }
            else if (pageType == PageSelect.Nginx)
            {
                _mainRegion.Content = pageNginx;
            }
            else if (pageType == PageSelect.MySQL)
            {
                _mainRegion.Content = pageMySQL;
            }
            else if (pageType == PageSelect.PHPLang)
            {
                _mainRegion.Content = pagePHP;
            }
            else if (pageType == PageSelect.DynDNS)
            {
                _mainRegion.Content = pageDynDNS;
            }
            else if (pageType == PageSelect.SMTP)
            {
                _mainRegion.Content = pageSMTP;
            }
            else if (pageType == PageSelect.PythonLang)
            {
                _mainRegion.Content = pagePython;
            }
            else if (pageType == PageSelect.PerlLang)
            {
                _mainRegion.Content = pagePerl;
            }
            else if (pageType == PageSelect.RubyLang)
            {
                _mainRegion.Content = pageRuby;
            }
        }
    }
}
