using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Infrastructure.Model;
using MAMPCore;
using MAMPCore.Model;
using MAMPCore.Settings;
using MAMPCore.Utility;
using ZENVOFEN.Windows;

namespace ZENVOFEN.Views
{
    /// <summary>
    /// Interaction logic for ControlPanel.xaml: the installed PHP versions, the logs and texts the
    /// model asks to show.
    /// </summary>
    public partial class ControlPanel : WindowBase
    {
        /// <summary>
        /// Opens the log the model asks for (OpenLogAggregator) in a log viewer, which reads it
        /// while its server still writes it; a relative path lies under the install folder, and a
        /// log that is missing gets a message instead.
        /// </summary>
        private void OpenLogWindowBasedOnType(LogOpenType type)
        {
            string app;
            string path;
            switch (type)
            {
                case LogOpenType.Apache: app = Constants.APP_APACHE; path = data.logfilesdir; break;
                case LogOpenType.Nginx: app = Constants.APP_NGINX; path = data.NginxLogFile; break;
                case LogOpenType.MySQL: app = Constants.APP_MYSQL; path = data.mysqlerrorloglocation; break;
                case LogOpenType.PHP: app = Constants.APP_PHP; path = data.logfilesPHP; break;
                case LogOpenType.DynamicDNS: app = Constants.APP_DNSSERVICE; path = data.dnsservicelogfile; break;
                case LogOpenType.Email: app = Constants.APP_SMTP; path = data.smtplogfile; break;
                case LogOpenType.Memcached: app = "Memcached"; path = data.logmemcache; break;
                // The cloud's location conflict is told in the cloud's log.
                default: app = "Cloud"; path = data.CloudLogFile; break;
            }

            if (!String.IsNullOrEmpty(path))
            {
                path = FileManager.ChangeSlashToBackSlash(path);
                if (!System.IO.Path.IsPathRooted(path))
                    path = Settings.GetBaseMampPath() + path;
            }
            log.Add2Log("I", "UI Opening log file:" + path);

            if (String.IsNullOrEmpty(path) || !FileManager.FileExists(path))
            {
                log.Add2Log("E", "UI Opening log file:" + path + " - file does not exist");
                MessageBox.Show(string.Format(Properties.Resources.ControlPanel_Logfilenotavail, app), Properties.Resources.ControlPanel_logfileTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            LogViewer logViewer = new LogViewer(data, path, true);
            logViewer.Title = Properties.Resources.ControlPanel_logfileTitle + " - " + app;
            logViewer.Show();
        }

        /// <summary>
        /// Shows a text that a view hands on (ShowTextInViewerAgreggator, such as Memcached's
        /// statistics) in a text viewer.
        /// </summary>
        private void ShowTextInTextViewer(string text)
        {
            TextViewer viewer = new TextViewer(Title, text, true);
            viewer.Owner = this;
            viewer.Show();
        }

        /// <summary>
        /// Fills the version lists with the PHP versions of the install (bin\php\phpX.Y.Z), from
        /// the lowest up: PHPVersionList, whose last entry is the default, and PHPVersionListHosts,
        /// whose first entry is the hosts' default version (its caption follows the selected
        /// version: data_PhpVersionChanged, from now on at each change of it).
        /// </summary>
        private void InitPHPVersionLists()
        {
            data.PHPVersionList.Clear();
            data.PHPVersionListHosts.Clear();
            data.PHPVersionListHosts.Add(new PHPVersionBundle { phpversion = string.Empty });
            foreach (string version in PHPSettings.InitPhpSettings())
            {
                data.PHPVersionList.Add(new PHPVersionBundle { phpversion = version });
                data.PHPVersionListHosts.Add(new PHPVersionBundle { phpversion = version });
            }
            data.PhpVersionChanged -= data_PhpVersionChanged;
            data.PhpVersionChanged += data_PhpVersionChanged;
        }
    }
}
