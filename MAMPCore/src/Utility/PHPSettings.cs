/*
 * Loads one PHP version's php.ini from conf\<version> and edits it, and adds static helpers that
 * list installed PHP versions and group virtual hosts by version and by nginx FastCGI port. The
 * constructor reads the ini text into phpConfText. The Write...ToConf methods rewrite error_log,
 * extension_dir and session.save_path in that text in memory. WriteAllConfigs runs them, then
 * saves, so the edits reach disk only through SaveIniToPHPFile.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace MAMPCore.Utility
{
    public class PHPSettings
    {
        /// <summary>
        /// The in-memory php.ini text that every Write...ToConf edits and that SaveIniToPHPFile
        /// writes back to the phpConf path.
        /// </summary>
        private string phpConfText { get; set; }
        private string phpConf { get; set; }
        // MAMP pro - it's separate file (ini)
        private string phpConfIni { get; set; }

        private string phpverMain { get; set; }        

        /// <summary>
        /// Uses the value, the version folder string, of the newest pair below the 5.6 key.
        /// GetLatest54PHPVersion throws when there is none, so this constructor throws too.
        /// </summary>
        public PHPSettings() : this(GetLatest54PHPVersion().Value) { }

        public PHPSettings(string phpversion)
        {
            phpverMain = phpversion;            

            // init class data vars
            phpConf = Settings.Settings.GetBaseMampPath() + "conf\\" + phpversion + "\\php.ini";
            SimpleLogger.Add2LogDirectly("php version ini: " + phpConf);            

            // load txt files with configurations - here we will perform
            // modifications to php.ini
            SimpleLogger.Add2LogDirectly("LoadTextFromFile from phpConf.");
            phpConfText = FileManager.LoadTextFromFile(phpConf); 
        }

        public string GetExecPHPVersionPath()
        {
            // The full php.exe path of this version under bin\php.
            string phpver = FileManager.ClearExcessBackSlashes(
                Settings.Settings.GetBaseMampPath() + "bin\\php\\" + phpverMain + "\\php.exe");
            return phpver;
        }

        public string GetExecPHPVersion()
        {
            return phpverMain;            
        }

        public string GetExecPHPIni()
        {
            return phpConf;
        }

        /// <summary>
        /// The PHP versions of the install, one folder phpX.Y.Z each under bin\php, as "X.Y.Z",
        /// from the lowest up.
        /// </summary>
        public static List<string> InitPhpSettings()
        {
            var versions = new List<string>();
            string phpFolder = FileManager.LocalPath(Settings.Settings.GetBaseMampPath() + Constants.phpoptionalfolder);
            if (Directory.Exists(phpFolder))
            {
                foreach (string dir in Directory.GetDirectories(phpFolder, "php*"))
                {
                    // Strips the leading php from each matching folder name; only names made of
                    // digits and dots with at least one dot are kept. For example, php7.4.1 gives
                    // 7.4.1, while phpmyadmin gives myadmin and is dropped.
                    string version = Path.GetFileName(dir).Substring("php".Length);
                    if (Regex.IsMatch(version, @"^\d+(\.\d+)+$"))
                    {
                        versions.Add(version);
                    }
                }
            }
            // Sorts by System.Version rather than as text, so 7.10.0 comes after 7.9.0. A missing
            // folder gives an empty list.
            return versions.OrderBy(v => new Version(v)).ToList();
        }

        /// <summary>
        /// The PHP version the settings make the default, without "php" (7.4.1); when they name
        /// none, the newest version of the install.
        /// </summary>
        internal static string GetActivePHPVersion(Model.AppSettings appSettings)
        {
            if (appSettings != null && !string.IsNullOrWhiteSpace(appSettings.phpversion))
            {
                // php7.4.1 and 7.4.1 both give 7.4.1. With no settings or a blank version, the
                // last, that is highest, installed version is used, or null when none is
                // installed.
                return appSettings.phpversion.StartsWith("php") ? appSettings.phpversion.Substring(3) : appSettings.phpversion;
            }
            return InitPhpSettings().LastOrDefault();
        }

        /// <summary>
        /// The hosts by the PHP version they run, the default version first; a host that names no
        /// version runs the default one.
        /// </summary>
        public static Dictionary<string, ICollection<Model.VirtualHosts>> GetAllHostsPerPhpVersion(Model.VirtualHostController hostController, Model.AppSettings appSettings)
        {
            string active = GetActivePHPVersion(appSettings);
            var result = new Dictionary<string, ICollection<Model.VirtualHosts>>();
            // The default version is added first, even with no hosts, so
            // GetNginxPortConfigurations can give it the base port.
            result.Add(active, new List<Model.VirtualHosts>());
            foreach (Model.VirtualHosts host in hostController.virtualHosts)
            {
                // Example: default 7.4.1, host A naming no version, B naming 8.0.0 and C naming
                // 7.4.1 give 7.4.1 with A and C, and 8.0.0 with B.
                string version = string.IsNullOrWhiteSpace(host.phpversion) ? active : host.phpversion;
                if (!result.ContainsKey(version))
                {
                    result.Add(version, new List<Model.VirtualHosts>());
                }
                result[version].Add(host);
            }
            return result;
        }

        /// <summary>
        /// The FastCGI port of each PHP version that nginx serves (the default version, for its
        /// default server, and each version of its hosts), counted up from basePort, with the
        /// nginx hosts running that version.
        /// </summary>
        public static Dictionary<int, Dictionary<string, ICollection<Model.VirtualHosts>>> GetNginxPortConfigurations(int basePort, Model.VirtualHostController hostController, Model.AppSettings appSettings)
        {
            var result = new Dictionary<int, Dictionary<string, ICollection<Model.VirtualHosts>>>();
            int port = basePort;
            foreach (var hostsPerVersion in GetAllHostsPerPhpVersion(hostController, appSettings))
            {
                List<Model.VirtualHosts> nginxHosts = hostsPerVersion.Value.Where(h => h.nginxserver).ToList();
                // The first entry, the default version, always takes basePort for nginx's default
                // server. Each later version gets the next port only when it has nginx hosts.
                // Example with basePort 9000: default 7.4.1 with no nginx hosts gets 9000, 8.0.0
                // with one nginx host gets 9001, and 8.1.0 with only non-nginx hosts gets none.
                if (port == basePort || nginxHosts.Count > 0)
                {
                    var versionHosts = new Dictionary<string, ICollection<Model.VirtualHosts>>();
                    versionHosts.Add(hostsPerVersion.Key, nginxHosts);
                    result.Add(port, versionHosts);
                    port++;
                }
            }
            return result;
        }

        /// <summary>
        /// The highest PHP version folder of the install below 5.6 (the 5.5 branch), by its
        /// major.minor key; throws when the install has none.
        /// </summary>
        public static KeyValuePair<double, string> GetLatest54PHPVersion()
        {
            SimpleLogger.Add2LogDirectly("Checking Final phpversion in branch 55...");
            Dictionary<double, string> allVersions = FileManager.PHPVersionsFromDirectory(false);

            double maxKey = 000000d;
            string maxVal = string.Empty;
            KeyValuePair<double, string> maxPair = new KeyValuePair<double, string>();
            foreach (KeyValuePair<double, string> pair in allVersions)
            {
                // Keeps the largest key below 56. For example, keys 54, 55 and 74 yield the pair
                // keyed 55. Keys of 0 or less are never picked because maxKey starts at 0 and the
                // comparison is strict.
                if(pair.Key < 56)
                {
                    if (maxKey < pair.Key)
                    {
                        maxKey = pair.Key;
                        maxVal = pair.Value;
                        maxPair = pair; //store it
                    }
                }
            }
            if (maxVal != string.Empty)
            {                
                SimpleLogger.Add2LogDirectly("Final phpversion in branch 55 is: " + maxVal);
            }else
            {
                throw new Exception("Error - phpversion 5.5 does not exist in branch 5.5!");
            }
            return maxPair;
        }

        private bool WritePHPErrorLogToConf()
        {
            string fnamewrite = FileManager.ClearExcessBackSlashes(Settings.Settings.GetBaseMampPath() + Constants.mainlogsPath + "php_error.log");

            //change backslash to regular slash
            fnamewrite = FileManager.ChangeBackSlashToSlash(fnamewrite);

            string result = string.Empty;
            // Matches only an error_log line that follows a line break and has a non-empty
            // double-quoted value with single spaces around the equals sign. A line commented with
            // ; or with an empty value is left alone, and the method returns false.
            string pattern = @"[\r\n]+error_log = \""([^\""]+)\""";
            Match m = Regex.Match(phpConfText, pattern);

            if (m.Success)
            {
                Debug.WriteLine(m.Value);
                string pattern2 = @"\""[^\""]*\""";
                string value2read = string.Empty;
                Match m2 = Regex.Match(m.Value.ToString(), pattern2);
                if (m2.Success)
                {
                    value2read = m2.Value.Replace("\"", "");
                    // The whole match, including any blank lines before it, is replaced by one
                    // CRLF and the new line. string.Replace changes every identical occurrence in
                    // the text.
                    phpConfText = phpConfText.Replace(m.Value, "\r\nerror_log = \"" + fnamewrite + "\"");
                }
                return true;
            }
            return false;            
        }
        
        private bool WritePHPExtensionDirToConf()
        {
            string fnamewrite = FileManager.ClearExcessBackSlashes(Settings.Settings.GetBaseMampPath() + "bin\\php\\" + phpverMain + "\\ext\\");

            //change backslash to regular slash
            fnamewrite = FileManager.ChangeBackSlashToSlash(fnamewrite);

            string result = string.Empty;
            string pattern = @"[\r\n]+extension_dir = \""([^\""]+)\""";
            Match m = Regex.Match(phpConfText, pattern);

            if (m.Success)
            {
                Debug.WriteLine(m.Value);
                string pattern2 = @"\""[^\""]*\""";
                string value2read = string.Empty;
                Match m2 = Regex.Match(m.Value.ToString(), pattern2);
                if (m2.Success)
                {
                    value2read = m2.Value.Replace("\"", "");
                    phpConfText = phpConfText.Replace(m.Value, "\r\nextension_dir = \"" + fnamewrite + "\"");
                }
                return true;
            }
            return false;          

        }

        private bool WritePHPSessionSavePathToConf()
        {
            string fnamewrite = Settings.Settings.GetBaseMampPath()
                + "bin\\php\\sessions\\";

            string result = string.Empty;
            // Unlike the other two patterns, this one wants no spaces around the equals sign. The
            // new path is written with backslashes, as built.
            string pattern = @"[\r\n]+session.save_path=\""([^\""]+)\""";
            Match m = Regex.Match(phpConfText, pattern);

            if (m.Success)
            {
                Debug.WriteLine(m.Value);
                string pattern2 = @"\""[^\""]*\""";
                string value2read = string.Empty;
                Match m2 = Regex.Match(m.Value.ToString(), pattern2);
                if (m2.Success)
                {
                    value2read = m2.Value.Replace("\"", "");
                    phpConfText = phpConfText.Replace(m.Value, "\r\nsession.save_path=\"" + fnamewrite + "\"");
                }
                return true;
            }
            return false;          
        }        

        private void SaveIniToPHPFile()
        {
            FileManager.SaveTextToFile(phpConf, phpConfText);
        }

        public void WriteAllConfigs() {
            SimpleLogger.Add2LogDirectly("PHP command interface: Write All Configs.");
            //call all config write processing functions one by one
            WritePHPErrorLogToConf();            
            WritePHPExtensionDirToConf();
            WritePHPSessionSavePathToConf();            
            // Saves even when no pattern matched, writing the loaded text back unchanged. The
            // three edits touch different keys, so their order does not matter.
            SaveIniToPHPFile();
            SimpleLogger.Add2LogDirectly("PHP command interface: Finished Writing All Configs.");
        }
    }
}
