using System.Linq;
using MAMPCore.Interfaces;
using MAMPCore.Model;

namespace MAMPCore.Utility
{
    /// <summary>
    /// The parser of the install's configuration files as the control panel reads them, and the
    /// web server to run: Apache, or nginx with its PHP FastCGI processes.
    /// </summary>
    public class ParserMAMPConfFiles : Parser
    {
        public ParserMAMPConfFiles(string apachefile, string mysqlfile) : base(apachefile, mysqlfile)
        {
        }

        /// <summary>
        /// The web server the configuration files describe: nginx (its listen port and the PHP
        /// version of Apache's module, FastCGI on 9100) when the type names it, else Apache on
        /// the port.
        /// </summary>
        public static IWebServer ChooseWebServer(string serverType, ParserMAMPConfFiles parser, int port)
        {
            if (serverType == Constants.nginx_app)
            {
                string phpversion = parser.GetPHPversion();
                return new NginxWebServer("127.0.0.1", parser.getNginxListenPort(), 9100, phpversion,
                    "\"" + FileManager.ChangeBackSlashToSlash(ConfManager.GetConfSavePathForApp(Constants.APP_PHP, phpversion)) + "\"");
            }
            return new ApacheWebServer(port);
        }

        /// <summary>
        /// The web server of the settings (process mode): Apache on the port, or nginx with a
        /// FastCGI process for each PHP version its hosts use, phpversion being the default one.
        /// </summary>
        public static IWebServer ChooseWebServerCustom(string serverType, int port, string phpversion)
        {
            if (serverType == Constants.nginx_app)
            {
                AppSettings settings;
                using (var model = new Model.Model())
                {
                    long id = Settings.Settings.GetActiveConfigurationId();
                    settings = model.AppSettingsData.SingleOrDefault(a => a.id == id) ?? model.AppSettingsData.First();
                }
                if (!string.IsNullOrWhiteSpace(phpversion))
                {
                    settings.phpversion = phpversion;
                }
                return new NginxWebServerPRO("127.0.0.1", PHPSettings.GetNginxPortConfigurations(9100, new VirtualHostController(), settings));
            }
            return new ApacheWebServer(port);
        }
    }
}
