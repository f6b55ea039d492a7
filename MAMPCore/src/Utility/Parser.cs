/*
 * Loads the Apache, MySQL, PHP, Nginx and config.inc.php configuration files into strings when the
 * object is built, then reads and edits those strings with regular expressions. The getter methods
 * find a directive, usually take its first quoted value or digit run, and return an empty string
 * when nothing matches. The write methods change only the in-memory text, and nothing reaches disk
 * until SaveChanges writes all five texts back to the paths fixed at construction. The
 * two-argument constructor picks a php.ini by comparing the PHP version named in Apache's module
 * line with the lowest and highest PHP folders found on disk. The three-argument constructor takes
 * the php.ini path from the caller instead.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MAMPCore.Helpers;

namespace MAMPCore.Utility
{
    using Settings = MAMPCore.Settings.Settings;
    /// <summary>
    /// Utility parser class for extracting and writing settings/text from/to text files.
    /// </summary>
    public class Parser
    {
        string ConfigurationText { get; set; }

        /// <summary>
        /// Apache configuration file.
        /// </summary>
        string apacheConf { get; set; }

        /// <summary>
        /// MySQL configuration file.
        /// </summary>
        string mysqlConf { get; set; }

        /// <summary>
        /// Path of the php.ini whose text is read and edited. The two-argument constructor builds
        /// it as conf\&lt;version folder&gt;\php.ini, and the three-argument constructor copies it
        /// from the caller.
        /// </summary>
        string phpConf { get; set; }
        string phpConfMax { get; set; }

        /// <summary>
        /// Nginx config
        /// </summary>
        string NginxConf { get; set; }

        string phpmyAdminConf { get; set; }

        /// <summary>
        /// Apache configuration text.
        /// </summary>
        string apacheConfText { get; set; }

        /// <summary>
        /// MySQL configuraton text.
        /// </summary>
        string mysqlConfText { get; set; }
        /// <summary>
        /// These strings are the working copies of the loaded files. Every Write method replaces
        /// text inside them, and SaveChanges writes each one back to its matching path.
        /// </summary>
        string phpConfText { get; set; }
        string phpConfTextMax { get; set; }
        string NginxConfText { get; set; }
        string phpmyAdminConfText { get; set; }

        /// <summary>
        /// The Apache part of the module file name written by writePHPVersion comes from this
        /// value when the old module line does not name one.
        /// </summary>
        private static string apacheversion = "2_2";

        /// <summary>
        /// Parser class constructor.
        /// Apache and MySQL configuration file path should be provided.
        /// </summary>
        /// <param name="apachefile"></param>
        /// <param name="mysqlfile"></param>

        // for parsing menu in MAMP without php.ini
        public Parser(string apachefile, string mysqlfile)
        {
            // Copy settings.
            this.apacheConf = apachefile;
            this.mysqlConf = mysqlfile;
            // The Nginx path is not a parameter in either constructor; it is always the base path
            // plus a constant.
            NginxConf = Settings.GetBaseMampPath() + Constants.nginxConfPath;

            // Load conf files.
            SimpleLogger.Add2LogDirectly("Loading conf files.");
            // The Apache text must be loaded before GetPHPversion below, which reads
            // apacheConfText. The MySQL text must likewise be loaded before
            // GetMySQLDataDirFromConf at the end of the constructor.
            this.apacheConfText = FileManager.LoadTextFromFile(this.apacheConf);
            this.mysqlConfText = FileManager.LoadTextFromFile(this.mysqlConf);
            this.NginxConfText = FileManager.LoadTextFromFile(NginxConf);

            SimpleLogger.Add2LogDirectly("apacheConfText: " + TextHelper.GetTextIfAvailable(apacheConfText, 20));
            SimpleLogger.Add2LogDirectly("mysqlConfText: " + TextHelper.GetTextIfAvailable(mysqlConfText, 20));
            SimpleLogger.Add2LogDirectly("mysqlConfText: " + TextHelper.GetTextIfAvailable(NginxConfText, 20));
            SimpleLogger.Add2LogDirectly("GetPHPversion.");
            SimpleLogger.Add2LogDirectly("Apache version set is: " + apacheversion);
            // Taken from the php LoadModule line of the Apache text, e.g. "php7.4.33". The result
            // is empty when no such line matches.
            string phpverFromApache = GetPHPversion();
            SimpleLogger.Add2LogDirectly("phpverFromApache is:" + phpverFromApache);
            // Each GetPhpMin or GetPhpMax call scans the PHP version directories again, so the
            // logging and the comparisons below repeat that scan.
            SimpleLogger.Add2LogDirectly("GetPhpMin." + GetPhpMin());
            SimpleLogger.Add2LogDirectly("GetPhpMax." + GetPhpMax());
            
            // Picks the php.ini folder. When the value equals the minimum exactly (a
            // case-sensitive string comparison), conf\<min>\php.ini is used. Any other value,
            // including an empty one, points to the maximum version's folder.
            if (phpverFromApache == GetPhpMin())
            {
                this.phpConf = Settings.GetBaseMampPath() + "conf\\" + GetPhpMin() + @"\php.ini";
                this.phpConfText = FileManager.LoadTextFromFile(this.phpConf);
            }
            else if (phpverFromApache == GetPhpMax())
            {
                SimpleLogger.Add2LogDirectly("GetPhpMax check.");
                this.phpConf = Settings.GetBaseMampPath() + "conf\\" + GetPhpMax() + @"\php.ini";
            }
            else
            {
                SimpleLogger.Add2LogDirectly("PHP else check.");
                this.phpConf = Settings.GetBaseMampPath() + "conf\\" + GetPhpMax() + @"\php.ini";
            }

            SimpleLogger.Add2LogDirectly("LoadTextFromFile from phpConf.");
            // Loaded after the branch so that the text always belongs to the path that was finally
            // chosen.
            this.phpConfText = FileManager.LoadTextFromFile(this.phpConf);

            // The config.inc.php text is also loaded here so that port edits to it can be saved by
            // SaveChanges.
            this.phpmyAdminConf = Settings.GetBaseMampPath() + Constants.phpMyAdminFolder + @"config.inc.php";
            this.phpmyAdminConfText = FileManager.LoadTextFromFile(this.phpmyAdminConf);

            SimpleLogger.Add2LogDirectly("apacheConf: " + apacheConf);
            SimpleLogger.Add2LogDirectly("mysqlConf: " + mysqlConf);
            SimpleLogger.Add2LogDirectly("phpConf: " + phpConf);
            SimpleLogger.Add2LogDirectly("phpmyAdminConf: " + phpmyAdminConf);
            SimpleLogger.Add2LogDirectly("NginxConfText: " + NginxConf);

            SimpleLogger.Add2LogDirectly("apacheConfText: " + TextHelper.GetTextIfAvailable(apacheConfText, 20));
            SimpleLogger.Add2LogDirectly("mysqlConfText: " + TextHelper.GetTextIfAvailable(mysqlConfText, 20));
            SimpleLogger.Add2LogDirectly("phpConfText: " + TextHelper.GetTextIfAvailable(phpConfText, 20));
            SimpleLogger.Add2LogDirectly("phpmyAdminConfText: " + TextHelper.GetTextIfAvailable(phpmyAdminConfText, 20));
            SimpleLogger.Add2LogDirectly("NginxConfText: " + TextHelper.GetTextIfAvailable(NginxConfText, 20));

            // Reads mysqlConfText, so this call must stay after the MySQL text has been loaded.
            SimpleLogger.Add2LogDirectly("MySQLDataDir is: " + GetMySQLDataDirFromConf());
        }

        // for parsing menu in MAMP
        public Parser(string apachefile, string mysqlfile, string phpinifile)
        {
            // Copy settings.
            this.apacheConf = apachefile;
            this.mysqlConf = mysqlfile;
            // No version lookup happens here. The php.ini path is used as given.
            this.phpConf = phpinifile;
            NginxConf = Settings.GetBaseMampPath() + Constants.nginxConfPath;

            // Load conf files.
            this.apacheConfText = FileManager.LoadTextFromFile(this.apacheConf);
            this.mysqlConfText = FileManager.LoadTextFromFile(this.mysqlConf);
            this.phpConfText = FileManager.LoadTextFromFile(this.phpConf);
            this.NginxConfText = FileManager.LoadTextFromFile(NginxConf);

            this.phpmyAdminConf = Settings.GetBaseMampPath() + Constants.phpMyAdminFolder + @"config.inc.php";
            this.phpmyAdminConfText = FileManager.LoadTextFromFile(this.phpmyAdminConf);
        }

        /// <summary>
        /// Saves the changes that were made to apache config, mysql config,
        ///  php config and nginx config
        /// </summary>
        public void SaveChanges()
        {
            // Rewrites all five files, changed or not. Each text goes to the path captured by the
            // constructor.
            FileManager.SaveTextToFile(apacheConf, apacheConfText, null);
            FileManager.SaveTextToFile(mysqlConf, mysqlConfText, null);
            FileManager.SaveTextToFile(phpConf, phpConfText, null);
            FileManager.SaveTextToFile(NginxConf, NginxConfText, null);
            FileManager.SaveTextToFile(phpmyAdminConf, phpmyAdminConfText, null);
        }

        /// <summary>
        /// GetPhpMin - minimal supported php version
        /// </summary>
        /// <returns></returns>
        public string GetPhpMin()
        {
            // The dictionary maps a numeric version key to its folder name. First and Last follow
            // the dictionary's enumeration order as returned by PHPVersionsFromDirectory. An empty
            // dictionary makes First throw InvalidOperationException.
            Dictionary<double, string> list = FileManager.PHPVersionsFromDirectory(false);
            KeyValuePair<double, string> lowestversion = list.First();
            // On Vista or newer, the default is replaced by the newest version whose key is below
            // the newest major version.
            bool isWindows7orNewerAndNot8 = SytemInformation.GetOSDetails().VistaOrNewer;
            if (isWindows7orNewerAndNot8)
            {
                KeyValuePair<double, string> maximumversion = list.Last();
                // The cast truncates the key, so 7.4 becomes 7.
                int maximumversionint = (int) maximumversion.Key;

                // Example: with keys 5.6, 7.0 and 7.4 in that order, the truncated maximum is 7.
                // The reverse walk skips 7.4 and 7.0, because neither is below 7, and stops at
                // 5.6.
                foreach (KeyValuePair<double, string> kv in list.Reverse())
                {
                    if (kv.Key < maximumversionint)
                    {
                        lowestversion = kv;
                        break;
                    }
                }
            }

            // When the OS check is false, or when no key is below the truncated major, the first
            // entry is returned.
            return lowestversion.Value; // expects string like this: php5_6_30
        }

        /// <summary>
        /// Get maximum version php.
        /// </summary>
        /// <returns></returns>
        public string GetPhpMax()
        {
            // Takes the first entry of the list returned for the true argument. Which entry comes
            // first is decided by PHPVersionsFromDirectory.
            Dictionary<double, string> list = FileManager.PHPVersionsFromDirectory(true);

            return list.First().Value; //// expects string like this: php5_6_30
        }

        /// <summary>
        /// ConfirmPHPDirectoriesAndConfigurationsExist - first we get php folder as directory,
        /// we verify if configuration file in conf/php/$(phpversionfolder) exists and if not
        /// we replace it with template - other directories are ignored.
        /// </summary>
        public bool ConfirmPHPDirectoriesAndConfigurationsExist()
        {
            // Visits every PHP version folder returned for the false argument.
            Dictionary<double, string> list = FileManager.PHPVersionsFromDirectory(false);
            string basemamppath = Settings.GetBaseMampPath();
            bool phpiniJustCreated = false;

            foreach (KeyValuePair<double, string> kv in list)
            {
                // for each: "conf/php/*PHP version*/php.ini 
                var phpIniFile = basemamppath + "conf\\" + kv.Value + @"\php.ini";
                // and check if file exists
                // if not add new file php.ini from template
                if (!FileManager.FileExists(phpIniFile))
                {
                    phpiniJustCreated = true;
                    // Only missing files get the embedded template. An existing php.ini is left
                    // untouched.
                    var phpinittemplate = ResourceManager.GetResourceText("MAMPCore.Resources.Templates.php.default.ini");
                    FileManager.SaveTextToFileThrowException(phpIniFile, phpinittemplate, true);
                }
            }

            // True when at least one php.ini was created during this call, and false when every
            // file was already present.
            if (phpiniJustCreated)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Extracts php version from long version for example: php4.4.9
        /// </summary>
        /// <param name="phpName"></param>
        /// <returns></returns>
        public string GetPHPShortName(string phpName)
        {
            // Example: "php7.4.33" gives "7.4.33", and "php" alone gives an empty string. The
            // prefix test is case-sensitive, so "PHP7.4.33" throws.
            if (phpName.StartsWith("php"))
            {
                string extractednumbers = phpName.Substring(3, phpName.Length - 3);
                return extractednumbers;
            }
            else
            {
                throw new Exception("Php file name could not be extracted from provided name.");
            }
        }

        /// <summary>
        /// Verifies if the user rights have changed -> when new user instance is spawned it forces
        /// user to make changes and save it - to generate needed paths, users etc. in configurations
        /// </summary>
        /// <returns></returns>
        public bool IsCurrentMAMPPathValid()
        {
            var serverRoot = GetServerRootFromConf();
            // Both sides are upper-cased, so the prefix test ignores case. Any ServerRoot at or
            // below the base path counts as valid.
            if (serverRoot.ToUpper().StartsWith(Settings.GetBaseMampPath().ToUpper()))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the current listen port, from apache configuration.
        /// </summary>
        /// <returns></returns>
        public string getApachePortFromConf()
        {
            // The match needs a line break directly before "Listen", so commented-out or indented
            // Listen lines are skipped. The first matching line wins.
            string f1 = @"[\r\n]Listen +([0-9]+)";
            Match ma = Regex.Match(apacheConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                string f2 = @"(\d+)";
                // Takes the first run of digits from the matched line, which is the port.
                Match m = Regex.Match(ma.Value.ToString(), f2);
                if (m.Success)
                {
                    try
                    {
                        // Parsing and formatting normalise the value, so "08080" becomes "8080". A
                        // number too large for int throws OverflowException, which is caught, and
                        // the method then returns an empty string.
                        int convertedport = Int32.Parse(m.Value);
                    
                    return convertedport.ToString();
                }
                    catch (Exception ex)
                {
                    ex.Message.ToString();
                }
            }
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the current port, from MySQL configuration.
        /// </summary>
        /// <returns></returns>
        public string GetMySQLPortFromConf()
        {
            // The whitespace between "port" and "=" must be exactly as written in this pattern.
            // writeMySQLPortToConf uses the same pattern, so both methods find the same line.
            string f1 = @"[\r\n]port		= +([0-9]+)";
            Match ma = Regex.Match(mysqlConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                string f2 = @"(\d+)";
                Match m = Regex.Match(ma.Value.ToString(), f2);
                if (m.Success)
                {
                    try
                    {
                        int convertedport = Int32.Parse(m.Value);

                        return convertedport.ToString();
                    }
                    catch (Exception ex)
                    {
                        ex.Message.ToString();
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets location/path of MySQL's database files, as configured in MySQL configuration file.
        /// </summary>
        /// <returns></returns>
        public string GetMySQLDataDirFromConf()
        {
            // The prefix is matched literally, with one space on each side of "=". The first
            // occurrence anywhere in the text is used, even one on a commented line.
            string prefix = "datadir = ";
            string regexMatch = prefix + @".*";
            Match ma = Regex.Match(mysqlConfText, regexMatch);

            if (ma.Success)
            {
                var res = ma.Value;
                res = res.Replace(prefix, string.Empty);
                // Spaces around the path are removed; spaces inside the path itself stay.
                res = res.Trim();

                // In .NET regular expressions "." excludes only "\n", so the match can end with
                // the "\r" of a CRLF line ending. These two lines strip it, e.g. "datadir =
                // D:/db\r" becomes "D:/db".
                res = res.Replace("\r", string.Empty);
                res = res.Replace("\n", string.Empty);

                return res;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Parsing error.log
        /// </summary>
        /// <param name="root"></param>
        public void WriteErrorLogPathToConf(string root)
        {
            // Backslashes become forward slashes before the path is written.
            root = FileManager.ChangeBackSlashToSlash(root);
            string f1 = "ErrorLog \\\"([^\\\"]+)\\\"";
            Match ma = Regex.Match(apacheConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                string f2 = "\\\"[^\\\"]*\\\"";
                Match m = Regex.Match(ma.Value.ToString(), f2);
                if (m.Success)
                {
                    string oldpath = m.Value.Replace("\"", "");
                    // string.Replace changes every occurrence of the old path in the whole Apache
                    // text, not only inside ErrorLog. Any other directive containing the same path
                    // text changes with it.
                    apacheConfText = apacheConfText.Replace(oldpath, root);
                }
            }
        }

        /// <summary>
        /// Parsing error.log
        /// </summary>
        /// <param name="root"></param>
        public void WriteCustomLogPathToConf(string root)
        {
            // The pattern has no line-start requirement, so the first CustomLog anywhere in the
            // text is used. The new root is written as given, without slash conversion.
            string f1 = "CustomLog \\\"([^\\\"]+)\\\"";
            Match ma = Regex.Match(apacheConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                string f2 = "\\\"[^\\\"]*\\\"";
                Match m = Regex.Match(ma.Value.ToString(), f2);
                if (m.Success)
                {
                    string oldpath = m.Value.Replace("\"", "");
                    // As with ErrorLog, every occurrence of the old path text in the Apache text
                    // is replaced.
                    apacheConfText = apacheConfText.Replace(oldpath, root);
                }
            }
        }

        public string GetPHPversion()
        {
            // Matches the first LoadModule line for a php module whose quoted file name contains
            // "php", then "apache", and ends in ".dll".
            string f1 = @"LoadModule php.*_module.*php.*apache.*.dll\""";
            Match ma = Regex.Match(apacheConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                // Each dot in this pattern matches any character, so both "php7.4.33" and
                // "php5_6_30" fit. In a line such as LoadModule php7_module
                // "x/php7.4.33/php7apache2_4.dll", "php7_module" fails at "_m", and the scan
                // returns "php7.4.33".
                string f2 = @"php[56789].[0123456789].[0123456789]+";
                Match m = Regex.Match(ma.Value.ToString(), f2);
                if (m.Success)
                {
                    Debug.WriteLine(m.Value);
                    return m.Value;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Extracts path to php.ini configuration folder from apache configuration.
        /// </summary>
        /// <returns></returns>
        public string GetPHPIniDirFromConf()
        {
            // The directive must start its own line with no indentation, so a commented-out
            // PHPIniDir is not matched.
            string f1 = "[\\r\\n]+PHPIniDir \\\"([^\\\"]+)\\\"";
            Match ma = Regex.Match(apacheConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                string f2 = "\\\"[^\\\"]*\\\"";
                Match m = Regex.Match(ma.Value.ToString(), f2);
                if (m.Success)
                {
                    // The quotes are stripped, and the text between them is returned unchanged.
                    string phpIniDir = m.Value.Replace("\"", "");
                    return phpIniDir;
                }
            }

            return string.Empty;
        }

        public string getDocumentRootFromConf()
        {
            // Same method as PHPIniDir: a line-start DocumentRoot, then its first quoted value
            // without quotes.
            string f1 = "[\\r\\n]+DocumentRoot \\\"([^\\\"]+)\\\"";
            Match ma = Regex.Match(apacheConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                string f2 = "\\\"[^\\\"]*\\\"";
                Match m = Regex.Match(ma.Value.ToString(), f2);
                if (m.Success)
                {
                    string root = m.Value.Replace("\"", "");
                    return root;
                }
            }

            return string.Empty;
        }

        public string GetServerRootFromConf()
        {
            // Read by IsCurrentMAMPPathValid. An empty result makes that prefix check depend only
            // on the base path.
            string f1 = "[\\r\\n]+ServerRoot \\\"([^\\\"]+)\\\"";
            Match ma = Regex.Match(apacheConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                string f2 = "\\\"[^\\\"]*\\\"";
                Match m = Regex.Match(ma.Value.ToString(), f2);
                if (m.Success)
                {
                    string serverroot = m.Value.Replace("\"", "");
                    return serverroot;
                }
            }
            return string.Empty;
        }

        public string GetCustomLogFromConf()
        {
            // Unlike the line-start getters, this one also matches a CustomLog that follows "#" or
            // indentation.
            string f1 = "CustomLog \\\"([^\\\"]+)\\\"";
            Match ma = Regex.Match(apacheConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                string f2 = "\\\"[^\\\"]*\\\"";
                Match m = Regex.Match(ma.Value.ToString(), f2);
                if (m.Success)
                {
                    string customlog = m.Value.Replace("\"", "");
                    return customlog;
                }
            }
            return string.Empty;
        }

        public string GetScriptAliasFromConf()
        {
            // Matches only the exact "/cgi-bin/ " alias with a single space before the quoted
            // path.
            string f1 = "ScriptAlias /cgi-bin/ \\\"([^\\\"]+)\\\"";
            Match ma = Regex.Match(apacheConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                string f2 = "\\\"[^\\\"]*\\\"";
                Match m = Regex.Match(ma.Value.ToString(), f2);
                if (m.Success)
                {
                    string scriptAlias = m.Value.Replace("\"", "");
                    return scriptAlias;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the cache version that php is using.
        /// </summary>
        /// <returns>Emum value of caches supported by php</returns>
        public phpCaches GetCacheversion()
        {
            // The lookbehind requires a line break directly before "extension=php_", so lines
            // commented out with ";" are ignored. The checks run in the order apc, apcu,
            // eaccelerator, xcache, opcache, and the first active one wins.
            string f1 = @"(?<=[\r\n]extension=php_)apc(?=.dll)";
            Match ma = Regex.Match(phpConfText, f1);
            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                return phpCaches.apc;
            }

            // The apc check above cannot match an apcu line. The lookahead needs one character
            // followed by "dll", but after "apc" in "apcu.dll" comes "u.dl".
            f1 = @"(?<=[\r\n]extension=php_)apcu(?=.dll)";
            ma = Regex.Match(phpConfText, f1);
            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                return phpCaches.apcu;
            }

            f1 = @"(?<=[\r\n]extension=php_)eaccelerator(?=.dll)";
            ma = Regex.Match(phpConfText, f1);
            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                return phpCaches.eaccelerator;
            }

            f1 = @"(?<=[\r\n]extension=php_)xcache(?=.dll)";
            ma = Regex.Match(phpConfText, f1);
            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                return phpCaches.xcache;
            }

            // opcache is detected only in its zend_extension form.
            f1 = @"(?<=[\r\n]zend_extension=php_)opcache(?=.dll)";
            ma = Regex.Match(phpConfText, f1);
            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                return phpCaches.opcache;
            }

            return phpCaches.nocache;
        }

        public string GetCacheName()
        {
            // Uses the same checks and order as GetCacheversion but returns a name. The names
            // match those that writeCacheToPHPIni accepts.
            string f1 = @"(?<=[\r\n]extension=php_)apc(?=.dll)";
            Match ma = Regex.Match(phpConfText, f1);
            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                return "apc";
            }

            f1 = @"(?<=[\r\n]extension=php_)apcu(?=.dll)";
            ma = Regex.Match(phpConfText, f1);
            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                return "apcu";
            }

            f1 = @"(?<=[\r\n]extension=php_)eaccelerator(?=.dll)";
            ma = Regex.Match(phpConfText, f1);
            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                return "eaccelerator";
            }

            f1 = @"(?<=[\r\n]extension=php_)xcache(?=.dll)";
            ma = Regex.Match(phpConfText, f1);
            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                return "xcache";
            }

            f1 = @"(?<=[\r\n]zend_extension=php_)opcache(?=.dll)";
            ma = Regex.Match(phpConfText, f1);
            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                return "opcache";
            }

            return string.Empty;
        }

        public string GetPythonLibPath()
        {
            // The lookarounds leave only the text between the quotes. The greedy ".*" runs to the
            // last quote on that line.
            string f1 = @"(?<=WSGIPythonPath \"").*(?=\"")";
            Match ma = Regex.Match(apacheConfText, f1);

            if (ma.Success)
            {
                return ma.Value;
            }

            return string.Empty;
        }

        public string GetPythonHomePath()
        {
            string f1 = @"(?<=WSGIPythonHome \"").*(?=\"")";
            Match ma = Regex.Match(apacheConfText, f1);

            if (ma.Success)
            {
                return ma.Value;
            }

            return string.Empty;
        }

        /// <summary>
        /// Extracting Nginx document root from config file
        /// </summary>
        /// <returns>Extracted path from Nginx configuration</returns>
        public string getNginxDocumentRoot()
        {
            // "[^\"]+" matches any character except a quote, so the match ends at the first
            // closing quote-semicolon after the root text.
            string f1 = $"{Constants.NginxDocRootText}" + "\"([^\"]+)\";";
            Match ma = Regex.Match(NginxConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                // "[^]]" excludes only "]", and the match is greedy. It therefore runs from the
                // first quote to the last quote of the match, which is the quoted root.
                string f2 = @"""[^]]*""";
                Match m = Regex.Match(ma.Value.ToString(), f2);
                if (m.Success)
                {
                    string root = m.Value.Replace("\"", string.Empty);
                    return root;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Extracting port from Nginx conf file (extracting from listen).
        /// </summary>
        /// <returns>Extracted int value of a port Nginx is using</returns>
        public int getNginxListenPort()
        {
            // "[^]]+" excludes only "]", so it can cross line breaks. Being greedy, it reaches the
            // last "default_server;" that is not preceded by a "]".
            string f1 = $"{Constants.NginxPortListen}([^]]+)default_server;";
            Match ma = Regex.Match(NginxConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                // => remove listen and default_server;
                string changed = ma.Value.Replace($"{Constants.NginxPortListen}", string.Empty);
                changed = changed.Replace("default_server;", string.Empty);
                // Example: if the text left after removing the constant and the marker is " 8080
                // ", removing the spaces gives "8080". int.Parse then returns 8080, and any other
                // leftover text makes it throw.
                changed = changed.Replace(" ", string.Empty);
                int listenPort = int.Parse(changed);
                return listenPort;
            }

            // A missing listen directive is reported by an exception rather than by a default
            // port.
            throw new Exception("Port number was not correct in config file.");
        }

        /// <summary>
        /// Get pid path of Nginx (where Nginx pid file is generated)
        /// </summary>
        /// <returns>Extracted Nginx pid file location</returns>
        public string getNginxPIDPath()
        {
            // Returns the whole match, including the constant prefix and the trailing ".pid;", not
            // just the path.
            string f1 = $"{Constants.NginxPidPath}" + "([^]]+).pid;";
            Match ma = Regex.Match(NginxConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);

                return ma.Value;
            }

            return string.Empty;
        }

        /// <summary>
        /// Get Nginx access log path from conf (usually conf/nginx/conf/logs/nginx_access.log)
        /// </summary>
        /// <returns>Access log location</returns>
        public string getNginxAccessLog()
        {
            // As with the PID path, the returned text includes the constant prefix and the
            // trailing "nginx_access.log;".
            string f1 = $"{Constants.NginxAccessLogPath}" + "([^]]+)nginx_access.log;";
            Match ma = Regex.Match(NginxConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);

                return ma.Value;
            }

            return string.Empty;
        }

        /// <summary>
        /// Extract Nginx error log location from configuration
        /// </summary>
        /// <returns>Error log location as a string</returns>
        public string getNginxErrorLog()
        {
            // The returned text includes the constant prefix and the trailing "nginx_error.log;".
            string f1 = $"{Constants.NginxErrorLogPath}" + "([^]]+)nginx_error.log;";
            Match ma = Regex.Match(NginxConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);

                return ma.Value;
            }

            return string.Empty;
        }

        /// <summary>
        /// Extract Nginx aliases from config
        /// </summary>
        /// <returns>Alias virtual document roots</returns>
        public ICollection<string> getNginxAliasDocRoots()
        {
            ICollection<string> aliaspaths = new List<string>();

            // The bracket class excludes only the semicolon. Each match therefore stays within one
            // directive and must end with "bin;".
            string f1 = $"{Constants.NginxAliasDocRootPath}" + "[^;]*bin;";
            // Each entry is the full matched directive, constant included, in file order.
            MatchCollection maCollection = Regex.Matches(NginxConfText, f1);

            foreach (Match m in maCollection)
            {
                try
                {
                    Debug.WriteLine(m.Value);
                    aliaspaths.Add(m.Value);
                }
                catch (Exception)
                {
                }
            }

            return aliaspaths;
        }

        /// <summary>
        /// Extract cgi-bin locations out of nginx config - for posting to nginx backend
        /// </summary>
        /// <returns>All CGI paths</returns>
        public ICollection<string> getNginxPHPCGIPaths()
        {
            ICollection<string> cgipaths = new List<string>();

            // Each match runs from the constant to the next semicolon, inclusive, so each entry is
            // one whole directive.
            string f1 = $"{Constants.NginxPHPCGIPath}" + @"[^;]*;";
            MatchCollection maCollection = Regex.Matches(NginxConfText, f1);

            foreach (Match m in maCollection)
            {
                try
                {
                    Debug.WriteLine(m.Value);
                    cgipaths.Add(m.Value);
                }
                catch (Exception)
                {
                }
            }

            return cgipaths;
        }

        /// <summary>
        /// Writes new document root (and its Directory section) to apache configuration.
        /// </summary>
        /// <param name="newdocroot"></param>
        /// <returns></returns>
        public bool writeDocumentRootToConf(string newdocroot)
        {
            // Uses the same line-start DocumentRoot pattern as getDocumentRootFromConf.
            string f1 = "[\\r\\n]+DocumentRoot \\\"([^\\\"]+)\\\"";
            Match ma = Regex.Match(apacheConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                string oldpath = string.Empty;

                string f2 = "\\\"[^\\\"]*\\\"";
                Match m = Regex.Match(ma.Value.ToString(), f2);
                if (m.Success)
                {
                    oldpath = m.Value.Replace("\"", "");
                    // The match includes every line break before the directive, and the
                    // replacement starts with a single CRLF. Example: "\r\n\r\nDocumentRoot \"a\""
                    // becomes "\r\nDocumentRoot \"b\"".
                    apacheConfText = apacheConfText.Replace(ma.Value, "\r\nDocumentRoot \"" + newdocroot + "\"");
                    // The Directory header is renamed only where its text is exactly <Directory
                    // "old path">, so the section stays tied to the new root.
                    apacheConfText = apacheConfText.Replace("<Directory \"" + oldpath + "\">", "<Directory \"" + newdocroot + "\">");
                }

                // True whenever the DocumentRoot directive was found.
                return true;
            }

            return false;
        }

        public bool WriteServerRootToConf(string root)
        {
            string f1 = "[\\r\\n]+ServerRoot \\\"([^\\\"]+)\\\"";
            Match ma = Regex.Match(apacheConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                string oldpath = string.Empty;

                string f2 = "\\\"[^\\\"]*\\\"";
                Match m = Regex.Match(ma.Value.ToString(), f2);
                if (m.Success)
                {
                    oldpath = m.Value.Replace("\"", "");
                }
                // The leading line breaks of the match collapse to one CRLF, as in
                // writeDocumentRootToConf. The new root is written as given.
                apacheConfText = apacheConfText.Replace(ma.Value, "\r\nServerRoot \"" + root + "\"");
                return true;
            }

            return false;
        }

        public bool writeApachePortToConf(int port)
        {
            // Uses the same pattern as getApachePortFromConf.
            string f1 = @"[\r\n]Listen +([0-9]+)";
            Match ma = Regex.Match(apacheConfText, f1);
            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                // The pattern consumes one break character. With CRLF text, the match begins at
                // "\n" because "\r" is not followed by "Listen". Replacing it with "\nListen
                // <port>" therefore keeps the "\r" in place.
                apacheConfText = apacheConfText.Replace(ma.Value, "\nListen " + port.ToString());
                return true;
            }

            return false;
        }

        public bool writeApachePortToConf(string newport)
        {
            string f1 = "[\\r\\n]+DocumentRoot \\\"([^\\\"]+)\\\"";
            Match ma = Regex.Match(apacheConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                apacheConfText = apacheConfText.Replace(ma.Value, "\r\nDocumentRoot \"" + "testdata" + "\"");
                return true;
            }

            return false;
        }

        public bool WritePHPErrorLogToConf(string root)
        {
            root = FileManager.ChangeBackSlashToSlash(root);
            // Spacing must be exactly "error_log = " followed by a quoted value. An unquoted
            // error_log line is not found, and the method then returns false.
            string f1 = "[\\r\\n]+error_log = \\\"([^\\\"]+)\\\"";
            Match ma = Regex.Match(phpConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                string oldpath = string.Empty;

                string f2 = "\\\"[^\\\"]*\\\"";
                Match m = Regex.Match(ma.Value.ToString(), f2);
                if (m.Success)
                {
                    oldpath = m.Value.Replace("\"", "");
                    // The leading line breaks of the match are replaced by a single
                    // Environment.NewLine.
                    phpConfText = phpConfText.Replace(ma.Value, Environment.NewLine + "error_log = \"" + root + "\"");
                }
                return true;
            }

            return false;
        }

        public bool WritePHPExtensionDirToConf(string root)
        {
            // Needs "extension_dir = " followed by a quoted value. The root is written as given,
            // without slash conversion.
            string f1 = "[\\r\\n]+extension_dir = \\\"([^\\\"]+)\\\"";
            Match ma = Regex.Match(phpConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                string oldpath = string.Empty;

                string f2 = "\\\"[^\\\"]*\\\"";
                Match m = Regex.Match(ma.Value.ToString(), f2);
                if (m.Success)
                {
                    oldpath = m.Value.Replace("\"", "");
                    phpConfText = phpConfText.Replace(ma.Value, Environment.NewLine + "extension_dir = \"" + root + "\"");
                }
                return true;
            }

            return false;
        }

        public bool WritePHPSessionSavePathToConf(string root)
        {
            // This directive is matched with no spaces around "=", unlike the error_log and
            // extension_dir patterns.
            string f1 = "[\\r\\n]+session.save_path=\\\"([^\\\"]+)\\\"";
            Match ma = Regex.Match(phpConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                string oldpath = string.Empty;

                string f2 = "\\\"[^\\\"]*\\\"";
                Match m = Regex.Match(ma.Value.ToString(), f2);
                if (m.Success)
                {
                    oldpath = m.Value.Replace("\"", "");
                    phpConfText = phpConfText.Replace(ma.Value, Environment.NewLine + "session.save_path=\"" + root + "\"");
                }
                return true;
            }

            return false;
        }

        public bool WriteMySQLBaseDirToConf(string root)
        {
            root = FileManager.ChangeBackSlashToSlash(root);
            // ".*" runs to the end of the line, so everything after the prefix is taken as the old
            // value. The first occurrence is used, even one on a commented line.
            string f1 = @"basedir = .*";
            Match ma = Regex.Match(mysqlConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                // Replaces every line identical to the matched one.
                mysqlConfText = mysqlConfText.Replace(ma.Value, "basedir = " + root);

                return true;
            }

            return false;
        }

        public bool WriteMySQLDataDirToConf(string root)
        {
            root = FileManager.ChangeBackSlashToSlash(root);
            string f1 = @"datadir = .*";
            Match ma = Regex.Match(mysqlConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                mysqlConfText = mysqlConfText.Replace(ma.Value, "datadir = " + root);

                return true;
            }

            return false;
        }

        public bool WriteMySQLLogErrorToConf(string root)
        {
            root = FileManager.ChangeBackSlashToSlash(root);
            // The first "log-error=" anywhere in the text is used, and everything after it on that
            // line is replaced.
            string f1 = @"log-error=.*";
            Match ma = Regex.Match(mysqlConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                // The new directive is written with Environment.NewLine in front of it.
                mysqlConfText = mysqlConfText.Replace(ma.Value, Environment.NewLine + "log-error=" + root);
                return true;
            }

            return false;
        }

        public void writeMySQLPortToConf(int port)
        {
            // Same pattern as GetMySQLPortFromConf. When no line matches, nothing changes and
            // nothing is reported.
            string f1 = @"[\r\n]port		= +([0-9]+)";
            Match ma = Regex.Match(mysqlConfText, f1);
            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                // Starts with "\n" for the same reason as the Apache Listen rewrite: only one
                // break character was consumed by the match.
                mysqlConfText = mysqlConfText.Replace(ma.Value, "\nport		= " + port.ToString());
            }
        }

        public void writePHPVersion(string phpver)
        {
            // Same pattern as GetPHPversion, so the reader and this writer find the same module
            // line.
            string f1 = "LoadModule php.*_module.*php.*apache.*.dll\"";
            Match ma = Regex.Match(apacheConfText, f1);
            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                var oldphpline = ma.Value;
                var phpShortVersion = "5";
                try
                {
                    // Example: "php7.4.33" gives "7". An empty or null version throws inside the
                    // try block, and the major version stays "5".
                    phpShortVersion = phpver.Replace("php", string.Empty).Substring(0, 1);
                }
                catch (Exception ex)
                {
                    SimpleLogger.Add2LogDirectly("Error - in parsing php major version. Phpversion is: <start>" + phpver + "<end>");
                }

                // The result looks like LoadModule php7_module
                // "<base>bin\php\php7.4.33\php7apache2_2.dll". The Apache part of the file name
                // comes from the old line, or from the static apacheversion field when absent.
                var apacheMatch = Regex.Match(oldphpline, @"apache(\d+_\d+)\.dll");
                var apacheModuleVersion = apacheMatch.Success ? apacheMatch.Groups[1].Value : apacheversion;
                var phpmoduleline = "LoadModule php" + phpShortVersion + "_module \"" + Settings.GetBaseMampPath() + "bin\\php\\" + phpver + @"\php" + phpShortVersion + @"apache" + apacheModuleVersion + @".dll""";

                SimpleLogger.Add2LogDirectly("Old php module line is: " + oldphpline);
                SimpleLogger.Add2LogDirectly("New php module line is: " + phpmoduleline);

                // The old line is replaced only when it holds a version string; otherwise the miss
                // is logged and the text is left as it was.
                string f2 = @"php[56789].[0123456789].[0123456789]+";
                Match m = Regex.Match(ma.Value.ToString(), f2);
                if (m.Success)
                {
                    SimpleLogger.Add2LogDirectly("Replacing following php version: " + m.Value);
                    Debug.WriteLine(m.Value);
                    // Every copy of the old module line in the text is replaced with the new one.
                    apacheConfText = apacheConfText.Replace(oldphpline, phpmoduleline);
                }
                else
                {
                    SimpleLogger.Add2LogDirectly("Could not locate old php version.");
                }
            }
            else
            {
                SimpleLogger.Add2LogDirectly("Could not find php module line.");
            }
        }

        public void writePHPIniDir(string phpver)
        {
            // Finds a PHPIniDir directive at the start of a line.
            string f1 = "[\\r\\n]+PHPIniDir \\\"([^\\\"]+)\\\"";
            Match ma = Regex.Match(apacheConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);

                // Points to conf\<phpver>\php.ini, the same layout the constructor and
                // ConfirmPHPDirectoriesAndConfigurationsExist use.
                var phpiniline = "PHPIniDir \"" + Settings.GetBaseMampPath() + "conf\\" + phpver + @"\php.ini""";

                string f2 = "\\\"[^\\\"]*\\\"";
                Match m = Regex.Match(ma.Value.ToString(), f2);
                if (m.Success)
                {
                    string extractedphpiniline = "PHPIniDir " + m.Value;
                    // Only "PHPIniDir" plus the quoted value is replaced, so the line breaks
                    // before the directive stay as they were.
                    apacheConfText = apacheConfText.Replace(extractedphpiniline, phpiniline);
                }
            }
        }

        /// <summary>
        /// php7.1 offical installation needs additional *.dll files to work properly
        /// </summary>
        /// <param name="phpver"></param>
        public void writeAdditionalLibrariesToPHP(string phpver)
        {
            SimpleLogger.Add2LogDirectly("Started Additional libraries method. PHP Version:" + phpver);
            // Finds the three-line example header and requires CRLF endings. "modules*" is
            // "module" followed by any number of "s", and each "." matches any character, so
            // "modules/mod_foo.so" fits.
            string f1 = "# Example:\\r\\n# LoadModule foo_module modules*.mod_foo.so\\r\\n#\\r\\n";
            var phpShortVersion = "5";
            int phpver2 = 5;
            try
            {
                // for e.g. string is: "php7.2.15".replace("php", string.Empty).Substring(0, 1) -> 7
                phpShortVersion = phpver.Replace("php", string.Empty).Substring(0, 1);
                SimpleLogger.Add2LogDirectly("Additional libraries, supplied version - " + phpver);
                // A failed TryParse sets the value to 0, so an unreadable version adds no
                // libraries.
                int.TryParse(phpShortVersion, out phpver2);
            }
            catch (Exception ex)
            {
                SimpleLogger.Add2LogDirectly("Error - in parsing php major version. Phpversion is: " + phpver);
            }

            // Forward-slash form of the PHP folder, used inside the LoadFile lines. The existence
            // check below uses the backslash path.
            string phpenginelib = Settings.GetBaseMampPath() + "bin\\php\\" + phpver;
            phpenginelib = FileManager.ClearExcessBackSlashes(phpenginelib);
            phpenginelib = FileManager.ChangeBackSlashToSlash(phpenginelib);
            Match ma = Regex.Match(apacheConfText, f1);
            if (ma.Success)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("# Example:");
                sb.AppendLine("# LoadModule foo_module modules/mod_foo.so");
                sb.AppendLine("#");

                // Example: "php7.4.33" gives 7, so the library block is added. "php5.6.30" gives
                // 5, so only the header is written, which removes a block written earlier.
                if (phpver2 > 5)
                {
                    SimpleLogger.Add2LogDirectly("Active PHP version 7 or later, adding additional libraries.");
                    List<string> alldlls = new List<string>();

                    // The two lists differ only in the names of the crypto and SSL libraries.
                    if (Settings.IsThis64BitBinariesDistro())
                    {
                        //ammendment -> next libraries have x64 suffix
                        alldlls.Add("libeay32.dll");
                        alldlls.Add("ssleay32.dll");
                        alldlls.Add("libssh2.dll");
                        alldlls.Add("libcrypto-1_1-x64.dll");
                        alldlls.Add("libssl-1_1-x64.dll");
                        alldlls.Add("nghttp2.dll");
                    }
                    else
                    {
                        alldlls.Add("libeay32.dll");
                        alldlls.Add("ssleay32.dll");
                        alldlls.Add("libssh2.dll");
                        alldlls.Add("libcrypto-1_1.dll");
                        alldlls.Add("libssl-1_1.dll");
                        alldlls.Add("nghttp2.dll");
                    }

                    sb.AppendLine("#");
                    sb.AppendLine("# Additional libraries");
                    sb.AppendLine("#");

                    foreach (string dll in alldlls)
                    {
                        string dllfullpath = Settings.GetBaseMampPath() + "bin\\php\\" + phpver + "\\" + dll;
                        dllfullpath = FileManager.ClearExcessBackSlashes(dllfullpath);

                        // A LoadFile line is written only for libraries that exist in the chosen
                        // PHP folder. The number of Load lines in the block therefore depends on
                        // the installation, and the block pattern below accepts any number.
                        if (FileManager.FileExists(dllfullpath))
                        {
                            sb.AppendLine("LoadFile \"" + phpenginelib + "/" + dll + "\"");
                        }
                    }

                    sb.AppendLine("# End Additional libraries");
                    sb.AppendLine("#");
                }
                else
                {
                    SimpleLogger.Add2LogDirectly("Apaceh conf - Not using additional libraries.");
                }

                // Recognizes a block this method wrote earlier: the example header, three comment
                // lines, any number of lines starting with Load, then the end marker and a closing
                // comment line. When it matches, the whole old block is swapped for the new one,
                // so running the method again does not stack a second block. When no such block
                // is found, the new text replaces only the example header.
                var apachephpconf = @"# Example:\r\n# LoadModule foo_module modules.*\r\n#.*\r\n#.*\r\n#.*\r\n#.*\r\n(?:Load.*\r\n)*# End.*\r\n#.*\r\n";
                var ma2 = Regex.Match(apacheConfText, apachephpconf);
                var newapachephpconf = string.Empty;
                if (ma2.Success)
                {
                    SimpleLogger.Add2LogDirectly("Apache conf already has additional libraries set.");
                    newapachephpconf = apacheConfText.Replace(ma2.Value, sb.ToString());
                }
                else
                {
                    // When no earlier block exists, the new text takes the place of the bare
                    // example header found above.
                    newapachephpconf = apacheConfText.Replace(ma.Value, sb.ToString());
                }

                apacheConfText = newapachephpconf;
            }
            else
            {
                SimpleLogger.Add2LogDirectly("Error - could not locate example modules section.");
            }
        }

        public void writeCacheToPHPIni(string caheName)
        {
            phpCaches phpcacheVersion = phpCaches.nocache;

            // The name is compared in lower case, so "APCu" selects apcu. An unknown or empty name
            // keeps nocache, which comments out all five caches.
            if (caheName.ToLower() == "apc")
            {
                phpcacheVersion = phpCaches.apc;
            }
            else if (caheName.ToLower() == "apcu")
            {
                phpcacheVersion = phpCaches.apcu;
            }
            else if (caheName.ToLower() == "eaccelerator")
            {
                phpcacheVersion = phpCaches.eaccelerator;
            }
            else if (caheName.ToLower() == "xcache")
            {
                phpcacheVersion = phpCaches.xcache;
            }
            else if (caheName.ToLower() == "opcache")
            {
                phpcacheVersion = phpCaches.opcache;
            }

            if (phpcacheVersion == phpCaches.apc)
            {
                // Turns on the chosen cache by removing the leading ";" from its commented line.
                phpConfText = phpConfText.Replace(";extension=php_apc.dll", @"extension=php_apc.dll");

                // The guard is needed because "extension=php_apcu.dll" also occurs inside
                // ";extension=php_apcu.dll". Replacing it while a commented copy exists would
                // produce ";;". An active line is commented out only when no commented copy exists
                // anywhere in the text.
                if (!phpConfText.Contains(";extension=php_apcu.dll"))
                {
                    phpConfText = phpConfText.Replace(@"extension=php_apcu.dll", @";extension=php_apcu.dll");
                }

                if (!phpConfText.Contains(";extension=php_eaccelerator.dll"))
                {
                    phpConfText = phpConfText.Replace(@"extension=php_eaccelerator.dll", @";extension=php_eaccelerator.dll");
                }

                if (!phpConfText.Contains(";extension=php_xcache.dll"))
                {
                    phpConfText = phpConfText.Replace(@"extension=php_xcache.dll", @";extension=php_xcache.dll");
                }

                if (!phpConfText.Contains(";zend_extension=php_opcache.dll"))
                {
                    phpConfText = phpConfText.Replace(@"zend_extension=php_opcache.dll", @";zend_extension=php_opcache.dll");
                }
            }
            else if (phpcacheVersion == phpCaches.apcu)
            {
                phpConfText = phpConfText.Replace(";extension=php_apcu.dll", @"extension=php_apcu.dll");

                if (!phpConfText.Contains(";extension=php_apc.dll"))
                {
                    phpConfText = phpConfText.Replace(@"extension=php_apc.dll", @";extension=php_apc.dll");
                }

                if (!phpConfText.Contains(";extension=php_eaccelerator.dll"))
                {
                    phpConfText = phpConfText.Replace(@"extension=php_eaccelerator.dll", @";extension=php_eaccelerator.dll");
                }

                if (!phpConfText.Contains(";extension=php_xcache.dll"))
                {
                    phpConfText = phpConfText.Replace(@"extension=php_xcache.dll", @";extension=php_xcache.dll");
                }

                if (!phpConfText.Contains(";zend_extension=php_opcache.dll"))
                {
                    phpConfText = phpConfText.Replace(@"zend_extension=php_opcache.dll", @";zend_extension=php_opcache.dll");
                }
            }
            else if (phpcacheVersion == phpCaches.eaccelerator)
            {
                phpConfText = phpConfText.Replace(";extension=php_eaccelerator.dll", @"extension=php_eaccelerator.dll");

                if (!phpConfText.Contains(";extension=php_apc.dll"))
                {
                    phpConfText = phpConfText.Replace(@"extension=php_apc.dll", @";extension=php_apc.dll");
                }

                if (!phpConfText.Contains(";extension=php_apcu.dll"))
                {
                    phpConfText = phpConfText.Replace(@"extension=php_apcu.dll", @";extension=php_apcu.dll");
                }

                if (!phpConfText.Contains(";extension=php_xcache.dll"))
                {
                    phpConfText = phpConfText.Replace(@"extension=php_xcache.dll", @";extension=php_xcache.dll");
                }

                if (!phpConfText.Contains(";zend_extension=php_opcache.dll"))
                {
                    phpConfText = phpConfText.Replace(@"zend_extension=php_opcache.dll", @";zend_extension=php_opcache.dll");
                }
            }
            else if (phpcacheVersion == phpCaches.xcache)
            {
                phpConfText = phpConfText.Replace(";extension=php_xcache.dll", @"extension=php_xcache.dll");

                if (!phpConfText.Contains(";extension=php_apc.dll"))
                {
                    phpConfText = phpConfText.Replace(@"extension=php_apc.dll", @";extension=php_apc.dll");
                }

                if (!phpConfText.Contains(";extension=php_apcu.dll"))
                {
                    phpConfText = phpConfText.Replace(@"extension=php_apcu.dll", @";extension=php_apcu.dll");
                }

                if (!phpConfText.Contains(";extension=php_eaccelerator.dll"))
                {
                    phpConfText = phpConfText.Replace(@"extension=php_eaccelerator.dll", @";extension=php_eaccelerator.dll");
                }

                if (!phpConfText.Contains(";zend_extension=php_opcache.dll"))
                {
                    phpConfText = phpConfText.Replace(@"zend_extension=php_opcache.dll", @";zend_extension=php_opcache.dll");
                }
            }
            else if (phpcacheVersion == phpCaches.opcache)
            {
                // opcache is switched on through its zend_extension line, while the other four use
                // plain extension lines.
                phpConfText = phpConfText.Replace(@";zend_extension=php_opcache.dll", @"zend_extension=php_opcache.dll");

                if (!phpConfText.Contains(";extension=php_apc.dll"))
                {
                    phpConfText = phpConfText.Replace(@"extension=php_apc.dll", @";extension=php_apc.dll");
                }

                if (!phpConfText.Contains(";extension=php_apcu.dll"))
                {
                    phpConfText = phpConfText.Replace(@"extension=php_apcu.dll", @";extension=php_apcu.dll");
                }

                if (!phpConfText.Contains(";extension=php_eaccelerator.dll"))
                {
                    phpConfText = phpConfText.Replace(@"extension=php_eaccelerator.dll", @";extension=php_eaccelerator.dll");
                }

                if (!phpConfText.Contains(";extension=php_xcache.dll"))
                {
                    phpConfText = phpConfText.Replace(@"extension=php_xcache.dll", @";extension=php_xcache.dll");
                }
            }
            else
            {
                // The nocache branch applies the same guarded commenting to all five caches and
                // activates none.
                if (!phpConfText.Contains(";extension=php_apc.dll"))
                {
                    phpConfText = phpConfText.Replace(@"extension=php_apc.dll", @";extension=php_apc.dll");
                }

                if (!phpConfText.Contains(";extension=php_apcu.dll"))
                {
                    phpConfText = phpConfText.Replace(@"extension=php_apcu.dll", @";extension=php_apcu.dll");
                }

                if (!phpConfText.Contains(";extension=php_eaccelerator.dll"))
                {
                    phpConfText = phpConfText.Replace(@"extension=php_eaccelerator.dll", @";extension=php_eaccelerator.dll");
                }

                if (!phpConfText.Contains(";extension=php_xcache.dll"))
                {
                    phpConfText = phpConfText.Replace(@"extension=php_xcache.dll", @";extension=php_xcache.dll");
                }

                if (!phpConfText.Contains(";zend_extension=php_opcache.dll"))
                {
                    phpConfText = phpConfText.Replace(@"zend_extension=php_opcache.dll", @";zend_extension=php_opcache.dll");
                }
            }
        }

        public void WriteMAMPAliasToConf(string root)
        {
            root = FileManager.ChangeBackSlashToSlash(root);
            // Every occurrence of the old alias path in the Apache text is replaced, so a
            // Directory section using the same path follows along.
            string f1 = "Alias /MAMP \\\"([^\\\"]+)\\\"";
            Match ma = Regex.Match(apacheConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                string oldpath = string.Empty;

                string f2 = "\\\"[^\\\"]*\\\"";
                Match m = Regex.Match(ma.Value.ToString(), f2);
                if (m.Success)
                {
                    oldpath = m.Value.Replace("\"", "");
                    apacheConfText = apacheConfText.Replace(oldpath, root);
                    apacheConfText = apacheConfText.Replace(oldpath, root);
                }
            }
        }

        public void WritePHPMyAdminPathToConf(string root)
        {
            root = FileManager.ChangeBackSlashToSlash(root);

            // The same approach as the other alias writes: the quoted path of the first matching
            // Alias line is replaced everywhere in the Apache text.
            string f1 = "Alias /phpMyAdmin \\\"([^\\\"]+)\\\"";
            Match ma = Regex.Match(apacheConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                string oldpath = string.Empty;

                string f2 = "\\\"[^\\\"]*\\\"";
                Match m = Regex.Match(ma.Value.ToString(), f2);
                if (m.Success)
                {
                    oldpath = m.Value.Replace("\"", "");
                    apacheConfText = apacheConfText.Replace(oldpath, root);
                    apacheConfText = apacheConfText.Replace(oldpath, root);
                }
            }
        }

        public void WriteSQLiteManagerPathToConf(string root)
        {
            root = FileManager.ChangeBackSlashToSlash(root);

            // The slash-converted root replaces every occurrence of this alias's old path.
            string f1 = "Alias /SQLiteManager \\\"([^\\\"]+)\\\"";
            Match ma = Regex.Match(apacheConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                string oldpath = string.Empty;

                string f2 = "\\\"[^\\\"]*\\\"";
                Match m = Regex.Match(ma.Value.ToString(), f2);
                if (m.Success)
                {
                    oldpath = m.Value.Replace("\"", "");
                    apacheConfText = apacheConfText.Replace(oldpath, root);
                    apacheConfText = apacheConfText.Replace(oldpath, root);
                }
            }
        }

        public void WritephpLiteAdminPathToConf(string root)
        {
            root = FileManager.ChangeBackSlashToSlash(root);

            // The old path is taken from the first matching Alias line and replaced throughout the
            // Apache text.
            string f1 = "Alias /phpLiteAdmin \\\"([^\\\"]+)\\\"";
            Match ma = Regex.Match(apacheConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                string oldpath = string.Empty;

                string f2 = "\\\"[^\\\"]*\\\"";
                Match m = Regex.Match(ma.Value.ToString(), f2);
                if (m.Success)
                {
                    oldpath = m.Value.Replace("\"", "");
                    apacheConfText = apacheConfText.Replace(oldpath, root);
                    apacheConfText = apacheConfText.Replace(oldpath, root);
                }
            }
        }

        /// <summary>
        /// use $1['port'] = ''; // MySQL port from config.inc.php
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        public bool WritemySQLPortToPhpMyAdminConf(string port)
        {
            // Matches only a port line that ends with the "// MySQL port" comment, and ".*?" stops
            // at the first closing quote.
            string f1 = @"\$cfg\['Servers']\[\$i]\['port'\] = '.*?'; // MySQL port";
            Match ma = Regex.Match(phpmyAdminConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);
                // string.Replace does not treat "$" specially, so "$cfg" and "$i" are written
                // literally. The port string is inserted as given.
                phpmyAdminConfText = phpmyAdminConfText.Replace(ma.Value, "$cfg['Servers'][$i]['port'] = '" + port + "'; // MySQL port");
                return true;
            }

            return false;
        }

        public void writePythonHomePath()
        {
            var pathtopythonfolder = Settings.GetPathToPythonFolder();
            pathtopythonfolder = FileManager.ChangeBackSlashToSlash(pathtopythonfolder);

            // The lookarounds yield only the quoted path.
            string f1 = @"(?<=WSGIPythonHome \"").*(?=\"")";
            Match ma = Regex.Match(apacheConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);

                // Rebuilding the full directive limits the replacement to this directive rather
                // than to every occurrence of the bare path.
                var oldpath = "WSGIPythonHome \"" + ma.Value + "\"";
                var newpath = "WSGIPythonHome \"" + pathtopythonfolder + "\"";

                apacheConfText = apacheConfText.Replace(oldpath, newpath);
            }
            else
            {
                SimpleLogger.Add2LogDirectly("Could not find python home path line.");
            }
        }

        public void writePythonLibPath()
        {
            var pathtopythonlibfolder = Settings.GetPathToPythonLibFolder();
            pathtopythonlibfolder = FileManager.ChangeBackSlashToSlash(pathtopythonlibfolder);

            // As with the home path, only the text between the quotes is matched, and the
            // directive is rebuilt for the replacement.
            string f1 = @"(?<=WSGIPythonPath \"").*(?=\"")";
            Match ma = Regex.Match(apacheConfText, f1);

            if (ma.Success)
            {
                Debug.WriteLine(ma.Value);

                var oldpath = "WSGIPythonPath \"" + ma.Value + "\"";
                var newpath = "WSGIPythonPath \"" + pathtopythonlibfolder + "\"";

                apacheConfText = apacheConfText.Replace(oldpath, newpath);
            }
            else
            {
                SimpleLogger.Add2LogDirectly("Could not find python lib path line.");
            }
        }

        /// <summary>
        /// Checks if directory where php for active configuration resides, does this directory contains php.exe.
        /// </summary>
        /// <returns></returns>
        public bool DoesPHPVersionSetInConfigExists()
        {
            // Builds bin\php\<version> from the Apache module line. When no module line is found,
            // the check runs on the bin\php folder itself.
            var pathtophp = Settings.GetBaseMampPath() + "bin\\php\\" + GetPHPversion();

            if (FileManager.DoesDirectoryContainFiles(pathtophp))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Change Nginx port in configuration file. Parameter is new Nginx port number
        /// </summary>
        /// <param name="nginxport">New Nginx port number</param>
        /// <returns></returns>
        public bool writeNginxPortToConf(int nginxport)
        {
            // Same pattern as getNginxListenPort, so both methods work on the same span of text.
            string f1 = $"{Constants.NginxPortListen}([^]]+)default_server;";
            Match ma = Regex.Match(NginxConfText, f1);

            if (ma.Success)
            {
                SimpleLogger.Add2LogDirectly("Nginx port from configuration: " + ma.Value);
                Debug.WriteLine(ma.Value);

                // => replace whole string - easier
                string newport = $"{Constants.NginxPortListen}" + $"{nginxport} default_server;";

                NginxConfText = NginxConfText.Replace(ma.Value, newport);
                return true;
            }
            else
            {
                SimpleLogger.Add2LogDirectly("Error - there was an error in reading Nginx port from configuration!");
                return false;
            }
        }

        /// <summary>
        /// nocache comes first, so it is the default value that writeCacheToPHPIni starts from.
        /// </summary>
        public enum phpCaches
        {
            nocache,
            apc,
            apcu,
            eaccelerator,
            xcache,
            opcache
        }
    }
}
