/*
 * Turns an nginx template into the final configuration text through a single call to
 * GenerateHostsSection. The constructor captures the settings, the host list, the install folder
 * and the map from versions to ports. GenerateHostsSection first fills the fixed placeholders,
 * then builds one server block per nginx host and puts the joined blocks in place of the hosts
 * marker. PhpPort and Path serve both stages, so the default server and every host block resolve
 * FastCGI ports and file paths the same way.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MAMPCore.Model;

namespace MAMPCore.Utility
{
    /// <summary>
    /// Fills the nginx template: the port, pid file and error log of the settings, the default
    /// server on the localhost document root with the default PHP version, and one server block
    /// for each nginx host, whose PHP goes to the FastCGI port of its version (portsDictionary).
    /// </summary>
    public class NginxConfigurator
    {
        /// <summary>
        /// The marker is replaced last; if the template lacks it, Replace changes nothing and the
        /// built host blocks are discarded.
        /// </summary>
        public const string HostsSectionMarker = "MAMP_VirtualHosts_begin_MAMP";

        private AppSettings appSettings;
        private VirtualHostController hostController;
        private string basePath;
        private string activephpver;
        private string localHostDocumentRoot;
        /// <summary>
        /// Only the keys are read here: the outer key is a FastCGI port, and an inner key equal to
        /// a PHP version string selects that port.
        /// </summary>
        private Dictionary<int, Dictionary<string, ICollection<VirtualHosts>>> portsDictionary;

        /// <summary>
        /// FastCGI caching and the PHP modules list are not part of the configuration written.
        /// </summary>
        public NginxConfigurator(AppSettings appSettings, VirtualHostController hostController, string basePath, bool fastCgiCaching, bool FastCgiCachingSSL,
            List<string> phpmoduleslist, string activephpver, string localHostDocumentRoot, Dictionary<int, Dictionary<string, ICollection<VirtualHosts>>> portsDictionary)
        {
            this.appSettings = appSettings;
            this.hostController = hostController;
            this.basePath = basePath;
            // A blank version falls back to the one PHPSettings reads from the settings, which
            // then serves the default server and every host without its own version.
            this.activephpver = string.IsNullOrWhiteSpace(activephpver) ? PHPSettings.GetActivePHPVersion(appSettings) : activephpver;
            this.localHostDocumentRoot = localHostDocumentRoot;
            this.portsDictionary = portsDictionary;
        }

        public string GenerateHostsSection(string template)
        {
            // Each Replace swaps every occurrence of its placeholder; a null log file or document
            // root falls back to a relative default that Path roots under basePath.
            string text = template
                .Replace("MAMP_nginx_pid_MAMP", Path(Constants.NginxProcessPidPath))
                .Replace("MAMP_ErrorLog_MAMP", Path(appSettings.NginxLogFile ?? @"logs\nginx_error.log"))
                .Replace("MAMP_Port_MAMP", appSettings.NginxPort.ToString())
                .Replace("MAMP_DocumentRoot_MAMP", Path(localHostDocumentRoot ?? "htdocs"))
                .Replace("MAMP_FastCgiPort_MAMP", PhpPort(activephpver).ToString());

            var blocks = new StringBuilder();
            // With no nginx hosts the builder stays empty and the marker is replaced by an empty
            // string.
            foreach (VirtualHosts host in hostController.virtualHosts.Where(h => h.nginxserver))
            {
                int port;
                // A port parsed from hostip wins; otherwise SSL hosts take NginxSSLport and the
                // others NginxPort.
                if (!NetworkHelper.GetPortNumberFromText(host.hostip, out port))
                {
                    port = host.sslenabled ? appSettings.NginxSSLport : appSettings.NginxPort;
                }
                string listen = (string.IsNullOrWhiteSpace(host.hostname) ? "" : host.hostname + ":") + port + (host.sslenabled ? " ssl" : "");
                // servername comes first, then each alias separated by spaces; a host with no
                // aliases gets only its servername.
                string names = string.Join(" ", new[] { host.servername }.Concat(host.VirtualHostServerAliases.Select(a => a.serveralias)));
                string version = string.IsNullOrWhiteSpace(host.phpversion) ? activephpver : host.phpversion;

                blocks.AppendLine("\tserver {");
                blocks.AppendLine(Constants.NginxPortListen + listen + ";");
                blocks.AppendLine("\t\tserver_name          " + names + ";");
                blocks.AppendLine(Constants.NginxDocRootText + "\"" + Path(host.documentroot) + "\";");
                blocks.AppendLine("\t\tindex                " + (string.IsNullOrWhiteSpace(host.NginxDirectoryIndex) ? "index.php index.html" : host.NginxDirectoryIndex) + ";");
                if (host.NginxAutoIndex)
                {
                    blocks.AppendLine("\t\tautoindex            on;");
                }
                if (host.sslenabled)
                {
                    blocks.AppendLine("\t\tssl_certificate      \"" + Path(host.certificatefilename) + "\";");
                    blocks.AppendLine("\t\tssl_certificate_key  \"" + Path(host.certificatekeyfilename) + "\";");
                }
                blocks.AppendLine("\t\tlocation ~ \\.php$ {");
                // Each host forwards PHP to the port of its own version, or to the active
                // version's port when the host names none.
                blocks.AppendLine(Constants.NginxPHPCGIPath + PhpPort(version) + ";");
                blocks.AppendLine("\t\t\tfastcgi_param    SCRIPT_FILENAME $document_root$fastcgi_script_name;");
                blocks.AppendLine("\t\t\tfastcgi_param    QUERY_STRING $query_string;");
                blocks.AppendLine("\t\t\tfastcgi_param    REQUEST_METHOD $request_method;");
                blocks.AppendLine("\t\t}");
                blocks.AppendLine("\t}");
            }
            return text.Replace(HostsSectionMarker, blocks.ToString());
        }

        /// <summary>
        /// The FastCGI port of the version; the first port when the map lacks it.
        /// </summary>
        private int PhpPort(string version)
        {
            // Scans in the dictionary's enumeration order and returns the first port whose inner
            // map has the version as a key.
            foreach (var port in portsDictionary)
            {
                if (port.Value.ContainsKey(version))
                    return port.Key;
            }
            // An unknown version gets the first port; an empty map yields 0 from FirstOrDefault.
            return portsDictionary.Keys.FirstOrDefault();
        }

        /// <summary>
        /// A path of the settings (relative ones under the install folder) as nginx reads it.
        /// </summary>
        private string Path(string path)
        {
            // Null or empty returns basePath unchanged, without the slash conversion applied to
            // other paths.
            if (string.IsNullOrEmpty(path))
                return basePath;
            return FileManager.ChangeBackSlashToSlash(FileManager.CheckAndCreateRootedPath(path, basePath));
        }
    }
}
