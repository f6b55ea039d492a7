using System;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace checkMAMPservers
{
    public class Parser
    {
        /// <summary>
        /// This is the suffix of the Apache PHP module file name, as in php5apache2_2.dll. Reading
        /// and writing the PHP version both depend on it.
        /// </summary>
        private static string apacheversion = "2_2";
        //apache config variables
        private String ConfigurationText { get; set; }
        private String apacheConf { get; set; }
        private String mysqlConf { get; set; }
        private String phpConf { get; set; }
        private String phpConfMax { get; set; }
        private String NginxConf { get; set; }
        private String phpmyAdminConf { get; set; }
        //Names of files
        private String apacheConfText { get; set; }
        private String mysqlConfText { get; set; }
        private String phpConfText { get; set; }
        private String phpConfTextMax { get; set; }
        private String NginxConfText { get; set; }
        private String phpmyAdminConfText { get; set; }

        
        
        /// <summary>
        /// Each value matches one cache extension that GetCacheversion detects and
        /// writeCacheToPHPIni toggles. nocache means none is active.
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
        /// <summary>
        /// Constructor method initializes the Parser with paths to the Apache and MySQL configuration files
        /// </summary>
        /// <param name="apachefile">Path to Apache configuration file</param>
        /// <param name="mysqlfile">Path to MySQL configuration file</param>
        public Parser(string apachefile, string mysqlfile)
        {
            this.apacheConf = apachefile;
            this.mysqlConf = mysqlfile;
            // The Nginx config is loaded for reading only. SaveChanges never writes NginxConfText
            // back.
            this.NginxConf = Settings.GetBaseMampPath() + Constants.nginxConfPath;


            //Loadup files and save them as string
            this.apacheConfText = FileManager.LoadTextFromFile(this.apacheConf);
            this.mysqlConfText = FileManager.LoadTextFromFile(this.mysqlConf);
            this.NginxConfText = FileManager.LoadTextFromFile(this.NginxConf);



            //find php integrations php.ini
            String minver = GetPHPversion();
            if (minver == GetPhpMin())
            {
                //apache is using currently min version
                this.phpConf = Settings.GetBaseMampPath() + @"conf\" + GetPhpMin() + @"\php.ini";
                phpConfText = FileManager.LoadTextFromFile(this.phpConf);
            }
            else if(minver == GetPhpMax())
            {
                //apache is using currently MAX version
                this.phpConf = Settings.GetBaseMampPath() + @"conf\" + GetPhpMax() + @"\php.ini";
            }
            else
            {
                //apache is using unknown version
                this.phpConf = Settings.GetBaseMampPath() + @"conf\" + GetPhpMax() + @"\php.ini";
            }

            // Every branch above ends with phpConf set, so this load always runs against the
            // chosen php.ini.
            phpConfText = FileManager.LoadTextFromFile(this.phpConf);

            this.phpmyAdminConf = Settings.GetBaseMampPath() + Constants.phpMyAdminFolder + "config.inc.php";
            this.phpmyAdminConfText = FileManager.LoadTextFromFile(this.phpmyAdminConf);
            
        }
        /// <summary>
        /// With an explicit php.ini path, no version detection runs and the Nginx text is not
        /// loaded. The Nginx getters then work on a null text.
        /// </summary>
        public Parser(string apachefile, string mysqlfile, string phpinifile)
        {
            this.apacheConf = apachefile;
            this.mysqlConf = mysqlfile;
            this.phpConf = phpinifile;
            this.NginxConf = Settings.GetBaseMampPath() + Constants.nginxConfPath;

            //LOadup files and save them as string
            this.apacheConfText = FileManager.LoadTextFromFile(this.apacheConf);
            this.mysqlConfText = FileManager.LoadTextFromFile(this.mysqlConf);
            this.phpConfText = FileManager.LoadTextFromFile(this.phpConf);
            this.phpmyAdminConf = Settings.GetBaseMampPath() + Constants.phpMyAdminFolder + "config.inc.php";
            this.phpmyAdminConfText = FileManager.LoadTextFromFile(this.phpmyAdminConf);
            
        }

        /// <summary>
        /// Writes changes to disk
        /// </summary>
        public void SaveChanges()
        {
            // Each file is rewritten from its in-memory text, even when nothing was changed. The
            // Nginx file is not among them.
            FileManager.SaveTextToFile(this.apacheConf, this.apacheConfText);
            FileManager.SaveTextToFile(this.mysqlConf, this.mysqlConfText);
            FileManager.SaveTextToFile(this.phpConf, this.phpConfText);
            FileManager.SaveTextToFile(this.phpmyAdminConf, this.phpmyAdminConfText);

        }

        /// <summary>
        /// Returns string of version number for minimum PHP version.
        /// </summary>
        public string GetPhpMin()
        {
            Dictionary<Double, String> directories = FileManager.PHPVersionsFromDirectory(false);
            // First() throws InvalidOperationException when no PHP version folders are found. The
            // same applies in GetPhpMax.
            KeyValuePair<Double, String> path = directories.First();

            if (SytemInformation.GetOSDetails().VistaOrNewer)
            {

                KeyValuePair<Double, String> last = directories.Last();
                // The cast truncates toward zero, so 5.6 becomes 5.
                int lastint = (int)last.Key;
                int firstint = lastint - 1;

                foreach (var kpair in directories)
                {

                    // This keeps the last entry, in dictionary order, whose version lies in the
                    // half-open range [lastint-1, lastint). For example, a last key of 5.4 gives
                    // lastint 5, so only keys from 4.0 up to below 5.0 replace the first entry. If
                    // none qualify, the first entry is kept.
                    if (kpair.Key >= firstint && kpair.Key < lastint)
                    {
                        path = kpair;
                    }
                }
            }

            return path.Value;
        }

        /// <summary>
        /// Returns string of version number for maximum PHP version.
        /// </summary>
        public string GetPhpMax()
        {
            // Passing true is expected to order the versions so that the first entry is the
            // highest.
            Dictionary<Double, String> directories = FileManager.PHPVersionsFromDirectory(true);
            KeyValuePair<Double, String> path = directories.First();

            return path.Value;
        }

        /// <summary>
        /// Returns short name of a PHP folder by removing prefix 
        /// </summary>
        /// <param name="phpName"></param>
        public string GetPHPShortName(string phpName)
        {
            if (phpName.StartsWith("php"))
            {
                // The fixed "php" prefix is removed, for example "php5.4.10" becomes "5.4.10". The
                // check is case-sensitive, so "PHP5.4" throws.
                String ret = phpName.Substring(3, phpName.Length - 3);
                return ret;
            }
            else
            {
                throw  new Exception("Php file name could not be extracted from provided name.");
            }
        }

        /// <summary>
        /// Checks currently select MAMP path and if is aply checks if path contains OLD MAMP path
        /// </summary>
        public bool IsCurrentMAMPPathValid()
        {
            String configPath = GetServerRootFromConf();

            // ToUpper on both sides makes this a case-insensitive prefix test, matching Windows
            // path semantics. For example, "c:/mamp/bin" starts with "C:/MAMP/".
            if (configPath.ToUpper().StartsWith(Settings.GetBaseMampPath().ToUpper()))
            {

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Gets current port which APACHE server uses.
        /// </summary>
        public String getApachePortFromConf()
        {
            
            // find line for port number
            Match result = Regex.Match(this.apacheConfText, "[\\r\\n]Listen +([0-9]+)");
            
            if (result.Success)
            {

                Debug.WriteLine(result.Value);
                
                //We have number
                Match digits = Regex.Match(result.Value.ToString(), @"(\d+)");
                String portnumber = String.Empty;
                if (digits.Success)
                {
                    try
                    {
                        int number = int.Parse(digits.Value);
                        portnumber = number.ToString();

                    }
                    catch (Exception ex)
                    {
                        ex.Message.ToString();

                        
                    }

                }
                return portnumber;
            }
            else
            {
                return String.Empty;

            }
            
        }

        /// <summary>
        /// Gets current port which MySQL Server is using
        /// </summary>
        public String GetMySQLPortFromConf()
        {

            // find line for port number
            //port		= 3306
            Match result = Regex.Match(this.mysqlConfText, "[\\r\\n]port\t\t= +([0-9]+)");

            if (result.Success)
            {
                Debug.WriteLine(result.Value);
                
                //We have number
                Match digits = Regex.Match(result.Value.ToString(), @"(\d+)");
                String portnumber = String.Empty;
                if (digits.Success)
                {
                    try
                    {
                        int number = int.Parse(digits.Value);
                        portnumber = number.ToString();

                    }
                    catch (Exception ex)
                    {
                        ex.Message.ToString();

                        
                    }

                }
                return portnumber;

            }
            else
            {
                return String.Empty;

            }

        }

        /// <summary>
        /// Return MySQL Server database storage folder path
        /// </summary>
        public String GetMySQLDataDirFromConf()
        {
            String wantedText = "datadir = ";

            // Only the first "datadir = " in the file is read. This includes one in a commented
            // line, because nothing anchors the match to the line start.
            Match result = Regex.Match(this.mysqlConfText, wantedText+".*");
            if (result.Success)
            {

                //We have dir
                String value = result.Value;
               
                value = value.Replace(wantedText, String.Empty);
                // Spaces around the path are removed; spaces inside the path itself stay.
                value = value.Trim();
                value = value.Replace("\r", String.Empty);
                value = value.Replace("\n", String.Empty);

                return value;

            }

            return String.Empty;
        }
        /// <summary>
        /// Writes data for error log of Apache server
        /// </summary>
        /// <param name="root"></param>
        public void WriteErrorLogPathToConf(String root)
        {
            // Backslashes become forward slashes before the path is written into httpd.conf.
            root = FileManager.ChangeBackSlashToSlash(root);

            //This will match the whole texts which contains paths
            string pattern = "ErrorLog \\\"([^\\\"]+)\\\"";
            Match result = Regex.Match(this.apacheConfText, pattern);
            if (result.Success)
            {

                Debug.WriteLine(result.Value);
                //this will match the data between the quotes
                Match resultInQuote = Regex.Match(result.Value.ToString(), @"\""[^\""]*\""");
                if (resultInQuote.Success)
                {

                    String old = resultInQuote.Value;
                    old = old.Replace("\"", ""); 
                    // The old path text is replaced everywhere in apacheConfText, not only on the
                    // ErrorLog line. Other directives that contain the same path change with it.
                    this.apacheConfText = this.apacheConfText.Replace(old, root);

                }

            }

        }
        /// <summary>
        /// Writes data for custom log for Apache server
        /// </summary>
        /// <param name="root"></param>
        public void WriteCustomLogPathToConf(String root)
        {

            //This will match the whole texts which contains paths
            string pattern = "CustomLog \\\"([^\\\"]+)\\\"";
            Match result = Regex.Match(this.apacheConfText, pattern);
            if (result.Success)
            {

                Debug.WriteLine(result.Value);
                //this will match the data between the quotes
                Match resultInQuote = Regex.Match(result.Value.ToString(), @"\""[^\""]*\""");
                if (resultInQuote.Success)
                {

                    String old = resultInQuote.Value;
                    old = old.Replace("\"", ""); 
                    // Unlike the ErrorLog writer, root is used exactly as given here, with no
                    // slash conversion. The replace likewise affects every occurrence of the old
                    // path.
                    this.apacheConfText = this.apacheConfText.Replace(old, root);

                }

            }

        }


        /// <summary>
        /// Return string with integer value of Apache PHP integration versionnumber 
        /// </summary>
        public String GetPHPversion()
        {

            //loadmodule to one single line
            Match result = Regex.Match(this.apacheConfText, "(?<=LoadModule php5_module \\\").*(?=\\\\php5apache"+ apacheversion+".dll\\\")");

            if (result.Success)
            {

                Debug.WriteLine(result.Value);
                //We have folder which contains the number
                Match digits = Regex.Match(result.Value.ToString(), @"php[56].[0123456789].[0123456789]+");
                if (digits.Success)
                {
                    Debug.WriteLine(digits.Value);
                    return digits.Value;
                    
                }


            }

            return String.Empty;
        }

        /// <summary>
        /// Returns string right from the path of PHPIni assign between two quotes. If operation fails EMPTY string is returned
        /// </summary>
        public String GetPHPIniDirFromConf()
        {

            //Match for override type of line in ApacheConf
            string patternOverride = "[\\r\\n]+PHPIniDir \\\"([^\\\"]+)\\\"";
            Match result = Regex.Match(this.apacheConfText, patternOverride);

            if (result.Success)
            {

                Debug.WriteLine(result.Value);

                //this will match the data between the quotes
                Match resultInQuote = Regex.Match(result.Value.ToString(), @"\""[^\""]*\""");
                if (resultInQuote.Success)
                {
                    String valueInQuote = resultInQuote.Value;
                    valueInQuote = valueInQuote.Replace("\"", ""); 

                    return valueInQuote;

                }

            }


            return String.Empty;

        }


        /// <summary>
        /// Return string which contains Document root path
        /// </summary>
        public String getDocumentRootFromConf()
        {
            //Match for override type of line in ApacheConf
            string patternOverride = "[\\r\\n]+DocumentRoot \\\"([^\\\"]+)\\\"";
            Match result = Regex.Match(this.apacheConfText, patternOverride);

            if (result.Success)
            {

                Debug.WriteLine(result.Value);
                
                //this will match the data between the quotes
                Match resultInQuote = Regex.Match(result.Value.ToString(), @"\""[^\""]*\""");
                if (resultInQuote.Success)
                {
                    String valueInQuote = resultInQuote.Value;
                    valueInQuote = valueInQuote.Replace("\"", ""); 
                    
                    return valueInQuote;

                }

            }
            
            return String.Empty;
        }

        /// <summary>
        /// Return string which contains Server root path. If operation fails EMPTY string is returned.
        /// </summary>
        public String GetServerRootFromConf()
        {
            //Match for override type of line in ApacheConf
            string patternOverride = "[\\r\\n]+ServerRoot \\\"([^\\\"]+)\\\"";
            Match result = Regex.Match(this.apacheConfText, patternOverride);

            if (result.Success)
            {

                Debug.WriteLine(result.Value);

                
                //this will match the data between the quotes
                Match resultInQuote = Regex.Match(result.Value.ToString(), @"\""[^\""]*\""");
                if (resultInQuote.Success)
                {
                    String valueInQuote = resultInQuote.Value;
                    valueInQuote = valueInQuote.Replace("\"", "");

                    return valueInQuote;

                }

            }
            
            return String.Empty;
        }

        /// <summary>
        /// Return string which contains pass of Custom Log. If operation fails EMPTY string is returned.
        /// </summary>
        public String GetCustomLogFromConf()
        {
            //Match for line
            string patternOverride = "CustomLog \\\"([^\\\"]+)\\\"";
            Match result = Regex.Match(this.apacheConfText, patternOverride);

            if (result.Success)
            {

                Debug.WriteLine(result.Value);

                //this will match the data between the quotes
                Match resultInQuote = Regex.Match(result.Value.ToString(), @"\""[^\""]*\""");
                if (resultInQuote.Success)
                {
                    String valueInQuote = resultInQuote.Value;
                    valueInQuote = valueInQuote.Replace("\"", ""); 
                    
                    return valueInQuote;

                }

            }

            return String.Empty;
        }

        /// <summary>
        /// Get the path from ScriptAlias which is beginning redidecting through cgi 
        /// </summary>
        
        public String GetScriptAliasFromConf()
        {
            //Match for override type of line in ApacheConf
            string patternOverride = "ScriptAlias /cgi-bin/ \\\"([^\\\"]+)\\\"";
            Match result = Regex.Match(this.apacheConfText, patternOverride);

            if (result.Success)
            {

                Debug.WriteLine(result.Value);
                
                //this will match the data between the quotes
                Match resultInQuote = Regex.Match(result.Value.ToString(), @"\""[^\""]*\""");
                if (resultInQuote.Success)
                {
                    String valueInQuote = resultInQuote.Value;
                    valueInQuote = valueInQuote.Replace("\"", ""); 
                    
                    return valueInQuote;

                }

            }

            return String.Empty;
        }
        /// <summary>
        /// Attemts to read the current php Cache stype in php.ini. 
        /// If none has found the enum returns nocache
        /// </summary>
        public phpCaches GetCacheversion()
        {


            //loadmodule to one single line
            Match result = Regex.Match(this.phpConfText, "(?<=[\\r\\n]extension=php_)apc(?=.dll)");

            // The checks run in a fixed order, and the first active cache wins. If several are
            // enabled, only the first one in this order is reported.
            if (result.Success)
            {
                Debug.WriteLine(result.Value);
                return phpCaches.apc;
                
            }
            else
            {
                result = Regex.Match(this.phpConfText, "(?<=[\\r\\n]extension=php_)apcu(?=.dll)");

                if (result.Success)
                {
                    Debug.WriteLine(result.Value);
                    return phpCaches.apcu;

                }
                else
                {
                    result = Regex.Match(this.phpConfText, "(?<=[\\r\\n]extension=php_)eaccelerator(?=.dll)");

                    if (result.Success)
                    {
                        Debug.WriteLine(result.Value);
                        return phpCaches.eaccelerator;

                    }
                    else
                    {
                        result = Regex.Match(this.phpConfText, "(?<=[\\r\\n]extension=php_)xcache(?=.dll)");

                        if (result.Success)
                        {
                            Debug.WriteLine(result.Value);
                            return phpCaches.xcache;

                        }
                        else
                        {
                            // Opcache is loaded as a zend_extension, so its pattern differs from
                            // the other caches.
                            result = Regex.Match(this.phpConfText, "(?<=[\\r\\n]zend_extension=php_)opcache(?=.dll)");

                            if (result.Success)
                            {
                                Debug.WriteLine(result.Value);
                                return phpCaches.opcache;

                            }

                            else
                            return phpCaches.nocache;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Attemts to read the current php Cache stype in php.ini. 
        /// If none has found returns empty
        /// </summary>
        public string GetCacheName()
        {


            //loadmodule to one single line
            Match result = Regex.Match(this.phpConfText, "(?<=[\\r\\n]extension=php_)apc(?=.dll)");

            if (result.Success)
            {
                Debug.WriteLine(result.Value);
                return "apc";

            }
            else
            {
                result = Regex.Match(this.phpConfText, "(?<=[\\r\\n]extension=php_)apcu(?=.dll)");

                if (result.Success)
                {
                    Debug.WriteLine(result.Value);
                    return "apcu";
                }
                else
                {
                    result = Regex.Match(this.phpConfText, "(?<=[\\r\\n]extension=php_)eaccelerator(?=.dll)");

                    if (result.Success)
                    {
                        Debug.WriteLine(result.Value);
                        return "eaccelerator";

                    }
                    else
                    {
                        result = Regex.Match(this.phpConfText, "(?<=[\\r\\n]extension=php_)xcache(?=.dll)");

                        if (result.Success)
                        {
                            Debug.WriteLine(result.Value);
                            return "xcache";

                        }
                        else
                        {
                            result = Regex.Match(this.phpConfText, "(?<=[\\r\\n]zend_extension=php_)opcache(?=.dll)");

                            if (result.Success)
                            {
                                Debug.WriteLine(result.Value);
                                return "opcache";

                            }
                            else
                                return String.Empty;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Returns the python libpath for mod_wsgi in httpd.conf if not found returns empty
        /// </summary>
        public string GetPythonLibPath()
        {
            //MatchWSGIPythonPath C:\MAMP\bin\python\libs
            Match WSGIPythonPath = Regex.Match(this.apacheConfText, "(?<=WSGIPythonPath \\\").*(?=\\\")");
            if (WSGIPythonPath.Success)
            {
                return WSGIPythonPath.Value;
            }
            else
                return String.Empty;
        }
        /// <summary>
        /// Returns the PYTHONHOME path for mod_wsgi in httpd.conf if not found returns empty
        /// </summary>
        public string GetPythonHomePath()
        {
            Match WSGIPythonHome = Regex.Match(this.apacheConfText, "(?<=WSGIPythonHome \\\").*(?=\\\")");
            if (WSGIPythonHome.Success)
            {
                return WSGIPythonHome.Value;
            }
            else
                return String.Empty;
        }

    
        /// <summary>
        /// Returns string with root path for NGINX
        /// </summary>
        public string getNginxDocumentRoot()
        {
            // The class [^\"] means any character except a quote, so the match ends at the first
            // closing "\";" after the root text.
            string pattern = Constants.NginxDocRootText + "\\\"([^\"]+)\\\";";
            Match matchroot = Regex.Match(this.NginxConfText, pattern);
            if (matchroot.Success)
            {
                Debug.WriteLine(matchroot.Value);
                Match valueInquotes = Regex.Match(matchroot.Value.ToString(), @"\""[^]]*\""");
                if (valueInquotes.Success)
                {
                    String valueInQuote = valueInquotes.Value;
                    valueInQuote = valueInQuote.Replace("\"", string.Empty);
                    return valueInQuote;
                }

            }

            return String.Empty;
        }

        public int getNginxListenPort()
        {
            // Everything between the listen prefix and "default_server;" is taken. After the
            // spaces are stripped it must parse as an int.
            string pattern = Constants.NginxPortListen + "([^]]+)default_server;";
            Match match = Regex.Match(this.NginxConfText, pattern);
            if (match.Success)
            {
                Debug.WriteLine(match.Value);
                string temp = match.Value.Replace(Constants.NginxPortListen, string.Empty);
                temp = temp.Replace("default_server;", string.Empty);
                temp = temp.Replace(" ", string.Empty);
                // Int32.Parse throws FormatException if the captured text still holds other
                // characters, such as a tab or an address.
                int portnumber = Int32.Parse(temp);
                return portnumber;
            }
            else
                throw new Exception("Port number was not correct in config file.");

        }

        public String getNginxPIDPath()
        {
            string pattern = Constants.NginxPidPath + "([^]]+).pid;";
            Match match = Regex.Match(this.NginxConfText, pattern);
            if (match.Success)
            {
                Debug.WriteLine(match.Value);
                // This returns the whole match, including the directive prefix, not only the path.
                return match.Value;
            }
            else
                return String.Empty;
        }
        /// <summary>
        /// Returns full Nginx access log path
        /// </summary>
        public String getNginxAccessLog()
        {
            string pattern = Constants.NginxAccessLogPath + "([^]]+)nginx_access.log;";
            Match match = Regex.Match(this.NginxConfText, pattern);
            if (match.Success)
            {
                Debug.WriteLine(match.Value);
                return match.Value;
            }
            else
                return String.Empty;
        }
        /// <summary>
        /// Returns full Nginx error log path
        /// </summary>
        public String getNginxErrorLog()
        {
            string pattern = Constants.NginxErrorLogPath + "([^]]+)nginx_error.log;";
            Match match = Regex.Match(this.NginxConfText, pattern);
            if (match.Success)
            {
                Debug.WriteLine(match.Value);
                return match.Value;
            }
            else
                return String.Empty;
        }

        /// <summary>
        /// Returns full Nginx AliasDocument Root path
        /// </summary>
        public ICollection<String> getNginxAliasDocRoots()
        {
            ICollection<String> retAliaseDocRootPath = new List<string>();
            // "[^;]" excludes only the semicolon, so each match stays within one directive and must
            // end with "bin;".
            string pattern = Constants.NginxAliasDocRootPath + "[^;]*bin;";

            MatchCollection AliasDocRootPaths = Regex.Matches(this.NginxConfText, pattern);
            foreach (Match AliasDocRootPath in AliasDocRootPaths)
            {
                try
                {


                    Debug.WriteLine(AliasDocRootPath.Value);
                    retAliaseDocRootPath.Add(AliasDocRootPath.Value);
                }
                catch (Exception)
                {

                    
                }

            }

            return retAliaseDocRootPath;
        }

        /// <summary>
        /// Return full Nginx php fastcgi path
        /// </summary>
        public ICollection<String> getNginxPHPCGIPaths()
        {
            ICollection<String> retNginxPHPCGIPaths = new List<string>();

            // Each match runs from the prefix to the next ';' and includes that ';' and the
            // prefix.
            string pattern = Constants.NginxPHPCGIPath + "[^;]*;";

            MatchCollection NginxPHPCGIPaths = Regex.Matches(this.NginxConfText, pattern);
            foreach (Match NginxPHPCGIPath in NginxPHPCGIPaths)
            {
                try
                {
                    Debug.WriteLine(NginxPHPCGIPath.Value);
                    retNginxPHPCGIPaths.Add(NginxPHPCGIPath.Value);
                }
                catch (Exception)
                {
                    
                   
                }
                
            }

            return retNginxPHPCGIPaths;
        }



        /// <summary>
        /// 
        /// 
        /// CONF WRITE METHODS
        /// 
        /// 
        /// </summary>
        
        public bool writeDocumentRootToConf(string newdocroot)
        {
            //Match for override type of line in ApacheConf
            string patternOverride = "[\\r\\n]+DocumentRoot \\\"([^\\\"]+)\\\"";
            Match result = Regex.Match(this.apacheConfText, patternOverride);

            if (result.Success)
            {

                Debug.WriteLine(result.Value);

                string oldroot = string.Empty;
                //this will match the data between the quotes
                Match resultInQuote = Regex.Match(result.Value.ToString(), @"\""[^\""]*\""");
                if (resultInQuote.Success)
                {
                    oldroot = resultInQuote.Value;
                    oldroot = oldroot.Replace("\"", "");

                    //Replace everything thta contains text to the matching line in conf file
                    this.apacheConfText = this.apacheConfText.Replace(result.Value, "\r\nDocumentRoot \"" + newdocroot + "\"");
                
                    //Replaces also the Directory tag pointing to wwwt root
                    this.apacheConfText = this.apacheConfText.Replace( "<Directory \"" + oldroot+ "\">", "<Directory \"" + newdocroot + "\">");
                }
                
                
                // This returns true whenever the DocumentRoot line was found, even if the quoted
                // value could not be extracted and nothing was written.
                return true;

            }

            return false;
        }

        public bool WriteServerRootToConf(String root)
        {
            //Match for override type of line in ApacheConf
            string patternOverride = "[\\r\\n]+ServerRoot \\\"([^\\\"]+)\\\"";
            Match result = Regex.Match(this.apacheConfText, patternOverride);

            if (result.Success)
            {

                Debug.WriteLine(result.Value);
                string newvalue= "\r\nServerRoot \"" + root + "\"";

                string oldroot = string.Empty;
                //this will match the data between the quotes
                Match resultInQuote = Regex.Match(result.Value.ToString(), @"\""[^\""]*\""");
                if (resultInQuote.Success)
                {
                    oldroot = resultInQuote.Value;
                    oldroot = oldroot.Replace("\"", "");

                   
                }
                // The whole matched text, including the leading line breaks, becomes a single CRLF
                // plus the new ServerRoot line. oldroot is extracted but not used.
                this.apacheConfText = this.apacheConfText.Replace(result.Value, newvalue);
                
                return true;

            }

            return false;
        }

        public bool writeApachePortToConf(Int32 port)
        {
            Match resultportApache = Regex.Match(this.apacheConfText, "[\\r\\n]Listen +([0-9]+)");
            if (resultportApache.Success)
            {
                Debug.WriteLine(resultportApache.Value);
                // Replace hits every occurrence of the matched text, including any other line with
                // the same "Listen n" preceded by a line break. The CR of a CRLF is consumed by
                // the match and rewritten as LF alone.
                this.apacheConfText = this.apacheConfText.Replace(resultportApache.Value, ("\nListen " + port.ToString()));
                return true;
            }
            else
                return false;

        }

        public bool writeApachePortToConf(String newport)
        {
            //Match for override type of line in ApacheConf
            string patternOverride = "[\\r\\n]+DocumentRoot \\\"([^\\\"]+)\\\"";
            Match result = Regex.Match(this.apacheConfText, patternOverride);

            if (result.Success)
            {
                Debug.WriteLine(result.Value);
                this.apacheConfText = this.apacheConfText.Replace(result.Value, "\r\nDocumentRoot \"testdata\"");
                return true;
            }
            else
                return false;

        }

        public bool WritePHPErrorLogToConf(String root)
        {

            root = FileManager.ChangeBackSlashToSlash(root);


            // The match requires a line break before the directive. A commented ";error_log" is
            // skipped because ';' sits between the break and the name.
            string patternOverride = @"[\r\n]+error_log = \""([^\""]+)\""";
            Match result = Regex.Match(this.phpConfText, patternOverride);

            if (result.Success)
            {

                Debug.WriteLine(result.Value);
                string old= string.Empty;
                //this will match the data between the quotes
                Match resultInQuote = Regex.Match(result.Value.ToString(), @"\""[^\""]*\""");
                if (resultInQuote.Success)
                {
                    old = resultInQuote.Value;
                    old = old.Replace("\"", "");

                    // The leading line breaks in the match collapse into a single CRLF.
                    this.phpConfText = this.phpConfText.Replace(result.Value, "\r\nerror_log = \"" +root + "\"");
                }

               
                
                return true;

            }

            return false;
        }

        public bool WritePHPExtensionDirToConf(String root)
        {

            string patternOverride = @"[\r\n]+extension_dir = \""([^\""]+)\""";
            Match result = Regex.Match(this.phpConfText, patternOverride);

            if (result.Success)
            {

                Debug.WriteLine(result.Value);
                string old = string.Empty;
                //this will match the data between the quotes
                Match resultInQuote = Regex.Match(result.Value.ToString(), @"\""[^\""]*\""");
                if (resultInQuote.Success)
                {
                    old = resultInQuote.Value;
                    old = old.Replace("\"", "");

                    // The path is written as given, with no slash conversion, and the leading line
                    // breaks collapse into a single CRLF.
                    this.phpConfText = this.phpConfText.Replace(result.Value, "\r\nextension_dir = \"" + root + "\"");
                }



                return true;

            }

            return false;
        }

        public bool WritePHPSessionSavePathToConf(String root)
        {

            // Here there are no spaces around '='. A line written as "session.save_path = " is not
            // matched.
            string patternOverride = @"[\r\n]+session.save_path=\""([^\""]+)\""";
            Match result = Regex.Match(this.phpConfText, patternOverride);

            if (result.Success)
            {

                Debug.WriteLine(result.Value);
                string old = string.Empty;
                //this will match the data between the quotes
                Match resultInQuote = Regex.Match(result.Value.ToString(), @"\""[^\""]*\""");
                if (resultInQuote.Success)
                {
                    old = resultInQuote.Value;
                    old = old.Replace("\"", "");

                    this.phpConfText = this.phpConfText.Replace(result.Value, "\r\nsession.save_path=\"" + root + "\"");
                }

                return true;

            }

            return false;
        }

        /// <summary>
        /// Writes BaseDir setting with new value
        /// </summary>
        /// <param name="root"></param>
        public bool WriteMySQLBaseDirToConf(String root)
        {

            root = FileManager.ChangeBackSlashToSlash(root);


            // The first "basedir = " anywhere is taken, so a commented copy earlier in the file
            // would be rewritten instead.
            string patternOverride = "basedir = .*";
            Match result = Regex.Match(this.mysqlConfText, patternOverride);

            if (result.Success)
            {

                Debug.WriteLine(result.Value);
                // ".*" stops before the line break, so only the rest of that line is replaced. Any
                // occurrence of the same text elsewhere in the file is replaced too.
                this.mysqlConfText = this.mysqlConfText.Replace(result.Value, "basedir = " + root);

                return true;

            }

            return false;
        }
        /// <summary>
        /// Writes DataDir setting with new value
        /// </summary>
        /// <param name="root"></param>
        public bool WriteMySQLDataDirToConf(String root)
        {

            root = FileManager.ChangeBackSlashToSlash(root);


            string patternOverride = "datadir = .*";
            Match result = Regex.Match(this.mysqlConfText, patternOverride);

            if (result.Success)
            {

                Debug.WriteLine(result.Value);
                this.mysqlConfText = this.mysqlConfText.Replace(result.Value, "datadir = " + root);

                return true;

            }

            return false;
        }
        /// <summary>
        /// Writes log-error setting with new value
        /// </summary>
        /// <param name="root"></param>
        public bool WriteMySQLLogErrorToConf(String root)
        {

            root = FileManager.ChangeBackSlashToSlash(root);


            // The first "log-error=" anywhere is taken, so a commented copy earlier in the file
            // would be rewritten instead.
            string patternOverride = "log-error=.*";
            Match result = Regex.Match(this.mysqlConfText, patternOverride);

            if (result.Success)
            {

                Debug.WriteLine(result.Value);

                // The match does not include the preceding line break, so this adds a CRLF before
                // "log-error=". Every rewrite inserts one more line break ahead of the setting.
                string log = "\r\nlog-error=" + root;
                this.mysqlConfText = this.mysqlConfText.Replace(result.Value, log);
                return true;

            }

            return false;
        }
        /// <summary>
        /// Replaces database port number in mysql config text
        /// </summary>
        /// <param name="port"></param>
        public void writeMySQLPortToConf(Int32 port)
        {
            //Find MySQL server port number
            Match sqlPorts = Regex.Match(this.mysqlConfText, "[\\r\\n]port\t\t= +([0-9]+)");
            if (sqlPorts.Success)
            {
                Debug.WriteLine(sqlPorts.Value);

                // The replacement keeps the two tabs but always writes a single space after "="
                // and a bare LF before "port". A later GetMySQLPortFromConf still matches this
                // form.
                this.mysqlConfText = this.mysqlConfText.Replace(sqlPorts.Value, ("\nport\t\t= " + port.ToString()));
                
            }

        }
        /// <summary>
        /// Writes php version setting for Apache server
        /// </summary>
        /// <param name="phpver"></param>
        public void writePHPVersion(String phpver)
        {

            //loadmodule to one single line
            Match result = Regex.Match(this.apacheConfText, "(?<=LoadModule php5_module \\\").*(?=\\\\php5apache"+apacheversion+".dll\\\")");
            if (result.Success)
            {

                Debug.WriteLine(result.Value);
                


                //Raw things to replace
                string loadMod = "LoadModule php5_module \""+result.Value+"\\php5apache"+apacheversion+".dll\"";
                // The new path is the base path plus bin\php\<phpver>. phpver must be the folder
                // name itself, for example "php5.4.10", not the short version.
                string loadMod2 = "LoadModule php5_module \"" + Settings.GetBaseMampPath() + @"bin\php\" + phpver + "\\php5apache" + apacheversion + ".dll\"";


                // find only the png5v.v.v from the line to replace it in replace process
                Match digits = Regex.Match(result.Value.ToString(), @"php[56].[0123456789].[0123456789]+");
                // The digits match only gates the replace. Its value is not used in the new line.
                if (digits.Success)
                {
                    Debug.WriteLine(digits.Value);

                    //Replace value in apache config file
                    this.apacheConfText = this.apacheConfText.Replace(loadMod, loadMod2);
                }



            }
            




        }
        /// <summary>
        /// Writes php.ini file path for Apache server
        /// </summary>
        /// <param name="phpver"></param>
        public void writePHPIniDir(String phpver)
        {

            string patternOverride = "[\\r\\n]+PHPIniDir \\\"([^\\\"]+)\\\"";
            Match result = Regex.Match(this.apacheConfText, patternOverride);


            if (result.Success)
            {

                Debug.WriteLine(result.Value);
                // The new value points at the php.ini file under conf\<phpver>, not at its
                // directory.
                string newphpinidir = "PHPIniDir \"" + Settings.GetBaseMampPath() + @"conf\" + phpver + "\\php.ini\"";
                
                Match all = Regex.Match(result.Value.ToString(), @"\""[^\""]*\""");
                if (all.Success)
                {
                    // This is rebuilt as "PHPIniDir " plus the quoted value, so the replace only
                    // fires if exactly one space separates the directive from the quote.
                    string pinidir = "PHPIniDir " +all.Value;

                    //Replace value in apache config file
                    this.apacheConfText = this.apacheConfText.Replace(pinidir, newphpinidir);

                }
              

            }

        }

        /// <summary>
        /// DIsables other caches besides the one wanted. IF none is selected will disable all.
        /// </summary>
        /// <param name="caheName"></param>
        public void writeCacheToPHPIni(String caheName)
        {

            //Not an option
            phpCaches cache = phpCaches.nocache;
            //parse name

            if (caheName.ToLower() == "apc")
            {
                cache = phpCaches.apc;
            }
            else if (caheName.ToLower() == "apcu")
            {
                cache = phpCaches.apcu;
            }
            else if (caheName.ToLower() == "eaccelerator")
            {
                cache = phpCaches.eaccelerator;
            }
            else if (caheName.ToLower() == "xcache")
            {
                cache = phpCaches.xcache;
            }
            else if (caheName.ToLower() == "opcache")
            {
                cache = phpCaches.opcache;
            }

            //Write data to file

            if(cache == phpCaches.apc)
            {

                //DELETE OLD
                //enable apc
                this.phpConfText = this.phpConfText.Replace(";extension=php_apc.dll", "extension=php_apc.dll");
                // Each Contains guard matters because "extension=php_x.dll" is also a substring of
                // ";extension=php_x.dll". Replacing without the guard would turn an already
                // commented line into ";;extension=...". If the file has both a commented and an
                // uncommented line for the same extension, the guard skips the replace and the
                // live line stays enabled.
                if (!phpConfText.Contains(";extension=php_apcu.dll"))
                {
                    this.phpConfText = this.phpConfText.Replace("extension=php_apcu.dll", ";extension=php_apcu.dll");
                }
                if (!phpConfText.Contains(";extension=php_eaccelerator.dll"))
                {
                    this.phpConfText = this.phpConfText.Replace("extension=php_eaccelerator.dll", ";extension=php_eaccelerator.dll");
                }
                if (!phpConfText.Contains(";extension=php_xcache.dll"))
                {
                    this.phpConfText = this.phpConfText.Replace("extension=php_xcache.dll", ";extension=php_xcache.dll");
                }
                if (!phpConfText.Contains(";zend_extension=php_opcache.dll"))
                {
                    this.phpConfText = this.phpConfText.Replace("zend_extension=php_opcache.dll", ";zend_extension=php_opcache.dll");
                }

            }
            else if (cache == phpCaches.apcu)
            {

                //DELETE OLD
                //enable apcu
                this.phpConfText = this.phpConfText.Replace(";extension=php_apcu.dll", "extension=php_apcu.dll");
                if (!phpConfText.Contains(";extension=php_apc.dll"))
                {
                    this.phpConfText = this.phpConfText.Replace("extension=php_apc.dll", ";extension=php_apc.dll");
                }

                if (!phpConfText.Contains(";extension=php_eaccelerator.dll"))
                {
                    this.phpConfText = this.phpConfText.Replace("extension=php_eaccelerator.dll", ";extension=php_eaccelerator.dll");
                }
                if (!phpConfText.Contains(";extension=php_xcache.dll"))
                {
                    this.phpConfText = this.phpConfText.Replace("extension=php_xcache.dll", ";extension=php_xcache.dll");
                }
                if (!phpConfText.Contains(";zend_extension=php_opcache.dll"))
                {
                    this.phpConfText = this.phpConfText.Replace("zend_extension=php_opcache.dll", ";zend_extension=php_opcache.dll");
                }



            }
            else if (cache == phpCaches.eaccelerator)
            {

                //DELETE OLD
                //enable eaccelerator
                this.phpConfText = this.phpConfText.Replace(";extension=php_eaccelerator.dll", "extension=php_eaccelerator.dll");
                if (!phpConfText.Contains(";extension=php_apc.dll"))
                {
                    this.phpConfText = this.phpConfText.Replace("extension=php_apc.dll", ";extension=php_apc.dll");
                }
                if (!phpConfText.Contains(";extension=php_apcu.dll"))
                {
                    this.phpConfText = this.phpConfText.Replace("extension=php_apcu.dll", ";extension=php_apcu.dll");
                }

                if (!phpConfText.Contains(";extension=php_xcache.dll"))
                {
                    this.phpConfText = this.phpConfText.Replace("extension=php_xcache.dll", ";extension=php_xcache.dll");
                }
                if (!phpConfText.Contains(";zend_extension=php_opcache.dll"))
                {
                    this.phpConfText = this.phpConfText.Replace("zend_extension=php_opcache.dll", ";zend_extension=php_opcache.dll");
                }


            }
            else if (cache == phpCaches.xcache)
            {

                //DELETE OLD
                //enable xcache
                this.phpConfText = this.phpConfText.Replace(";extension=php_xcache.dll", "extension=php_xcache.dll");
                if (!phpConfText.Contains(";extension=php_apc.dll"))
                {
                    this.phpConfText = this.phpConfText.Replace("extension=php_apc.dll", ";extension=php_apc.dll");
                }
                if (!phpConfText.Contains(";extension=php_apcu.dll"))
                {
                    this.phpConfText = this.phpConfText.Replace("extension=php_apcu.dll", ";extension=php_apcu.dll");
                }

                if (!phpConfText.Contains(";extension=php_eaccelerator.dll"))
                {
                    this.phpConfText = this.phpConfText.Replace("extension=php_eaccelerator.dll", ";extension=php_eaccelerator.dll");
                }
                if (!phpConfText.Contains(";zend_extension=php_opcache.dll"))
                {
                    this.phpConfText = this.phpConfText.Replace("zend_extension=php_opcache.dll", ";zend_extension=php_opcache.dll");
                }

            }
            else if (cache == phpCaches.opcache)
            {

                //DELETE OLD
                //enable opcache
                this.phpConfText = this.phpConfText.Replace(";zend_extension=php_opcache.dll", "zend_extension=php_opcache.dll");
                if (!phpConfText.Contains(";extension=php_apc.dll"))
                {
                    this.phpConfText = this.phpConfText.Replace("extension=php_apc.dll", ";extension=php_apc.dll");
                }
                if (!phpConfText.Contains(";extension=php_apcu.dll"))
                {
                    this.phpConfText = this.phpConfText.Replace("extension=php_apcu.dll", ";extension=php_apcu.dll");
                }

                if (!phpConfText.Contains(";extension=php_eaccelerator.dll"))
                {
                    this.phpConfText = this.phpConfText.Replace("extension=php_eaccelerator.dll", ";extension=php_eaccelerator.dll");
                }
                if (!phpConfText.Contains(";extension=php_xcache.dll"))
                {
                    this.phpConfText = this.phpConfText.Replace("extension=php_xcache.dll", ";extension=php_xcache.dll");
                }

            }
            else
            {
                //DELETE OLD
                //Disable all
                if (!phpConfText.Contains(";extension=php_apc.dll"))
                {
                    this.phpConfText = this.phpConfText.Replace("extension=php_apc.dll", ";extension=php_apc.dll");
                }
                if (!phpConfText.Contains(";extension=php_apcu.dll"))
                {
                    this.phpConfText = this.phpConfText.Replace("extension=php_apcu.dll", ";extension=php_apcu.dll");
                }

                if (!phpConfText.Contains(";extension=php_eaccelerator.dll"))
                {
                    this.phpConfText = this.phpConfText.Replace("extension=php_eaccelerator.dll", ";extension=php_eaccelerator.dll");
                }
                if (!phpConfText.Contains(";extension=php_xcache.dll"))
                {
                    this.phpConfText = this.phpConfText.Replace("extension=php_xcache.dll", ";extension=php_xcache.dll");
                }
                if (!phpConfText.Contains(";zend_extension=php_opcache.dll"))
                {
                    this.phpConfText = this.phpConfText.Replace("zend_extension=php_opcache.dll", ";zend_extension=php_opcache.dll");
                }

            }

        }
            /// <summary>
            /// Write MAMP alias path to conf file
            /// </summary>
            /// <param name="root"></param>
            public void WriteMAMPAliasToConf(String root)
        {

            root = FileManager.ChangeBackSlashToSlash(root);

            //This will match the whole texts which contains paths
            string pattern = "Alias /MAMP \\\"([^\\\"]+)\\\"";
            Match result = Regex.Match(this.apacheConfText, pattern);
            if (result.Success)
            {


                Debug.WriteLine(result.Value);
                //this will match the data between the quotes
                Match resultInQuote = Regex.Match(result.Value.ToString(), @"\""[^\""]*\""");
                if (resultInQuote.Success)
                {

                    String old = resultInQuote.Value;
                    old = old.Replace("\"", "");

                    string p1 = root;
                    // Every occurrence of the old alias path in httpd.conf is replaced, which also
                    // covers its <Directory> block. The second replace below has nothing left to
                    // match unless root itself contains the old path.
                    this.apacheConfText = this.apacheConfText.Replace(old, p1);

                    //replace duple the MAMP alias
                    p1 = root;
                    this.apacheConfText = this.apacheConfText.Replace(old, p1);
                    
                    
                }
            }



        }



        /// <summary>
        /// Write phpmyAdmin alias path to conf file
        /// </summary>
        /// <param name="root"></param>
        public void WritePHPMyAdminPathToConf(String root)
        {
            root = FileManager.ChangeBackSlashToSlash(root);

            //This will match the whole texts which contains paths
            string pattern = "Alias /phpMyAdmin \\\"([^\\\"]+)\\\"";
            Match result = Regex.Match(this.apacheConfText, pattern);
            if (result.Success)
            {

                Debug.WriteLine(result.Value);
                //this will match the data between the quotes
                Match resultInQuote = Regex.Match(result.Value.ToString(), @"\""[^\""]*\""");
                if (resultInQuote.Success)
                {

                    String old = resultInQuote.Value;
                    old = old.Replace("\"", "");

                    string p1 = root;
                    // As with the MAMP alias, all copies of the old path are replaced at once.
                    this.apacheConfText = this.apacheConfText.Replace(old, p1);

                    //replace duple the phpMyAdminAlias
                    p1 = root;
                    this.apacheConfText = this.apacheConfText.Replace(old, p1);
                    

                }
            }




        }

        /// <summary>
        /// Write SQLite Manager alias path to conf file
        /// </summary>
        /// <param name="root"></param>
        public void WriteSQLiteManagerPathToConf(String root)
        {
            root = FileManager.ChangeBackSlashToSlash(root);

            //This will match the whole texts which contains paths
            string pattern = "Alias /SQLiteManager \\\"([^\\\"]+)\\\"";
            Match result = Regex.Match(this.apacheConfText, pattern);
            if (result.Success)
            {

                Debug.WriteLine(result.Value);
                //this will match the data between the quotes
                Match resultInQuote = Regex.Match(result.Value.ToString(), @"\""[^\""]*\""");
                if (resultInQuote.Success)
                {

                    String old = resultInQuote.Value;
                    old = old.Replace("\"", "");

                    string p1 = root;
                    // As with the MAMP alias, all copies of the old path are replaced at once.
                    this.apacheConfText = this.apacheConfText.Replace(old, p1);

                    //replace duple the slite
                    p1 = root;
                    this.apacheConfText = this.apacheConfText.Replace(old, p1);
                    
                }
            }




        }

        /// <summary>
        /// Write phpLiteAdmin alias path to conf file
        /// </summary>
        /// <param name="root"></param>
        public void WritephpLiteAdminPathToConf(String root)
        {
            root = FileManager.ChangeBackSlashToSlash(root);

            //This will match the whole texts which contains paths
            string pattern = "Alias /phpLiteAdmin \\\"([^\\\"]+)\\\"";
            Match result = Regex.Match(this.apacheConfText, pattern);
            if (result.Success)
            {

                Debug.WriteLine(result.Value);
                //this will match the data between the quotes
                Match resultInQuote = Regex.Match(result.Value.ToString(), @"\""[^\""]*\""");
                if (resultInQuote.Success)
                {

                    String old = resultInQuote.Value;
                    old = old.Replace("\"", "");

                    string p1 = root;
                    // As with the MAMP alias, all copies of the old path are replaced at once.
                    this.apacheConfText = this.apacheConfText.Replace(old, p1);

                    //replace duple the phpliteAdmin
                    p1 = root;
                    this.apacheConfText = this.apacheConfText.Replace(old, p1);
                    
                   
                }
            }




        }

        /// <summary>
        /// Changes the MySQL port setting in phpmyadmin conf file.
        /// </summary>
        public bool WritemySQLPortToPhpMyAdminConf(string port)
        {
            //$cfg['Servers'][$i]['port'] = '3306'; // MySQL port
            string pattern = "\\$cfg\\['Servers']\\[\\$i]\\['port'\\] = '.*?'; // MySQL port";
            Match result = Regex.Match(this.phpmyAdminConfText, pattern);
            if (result.Success)
            {

               
                Debug.WriteLine(result.Value);
                // The port is inserted as text between single quotes, with no validation.
                this.phpmyAdminConfText = this.phpmyAdminConfText.Replace(result.Value, ("$cfg['Servers'][$i]['port'] = '" + port + "'; // MySQL port"));

                return true;

            }

            return false;

        }

        /// <summary>
        /// Method replaces Pyhtonhome path in conf (httpd.conf) file
        /// </summary>
        public void writePythonHomePath()
        {
            // Backslashes become forward slashes before the path is written into httpd.conf.
            String mypath=  FileManager.ChangeBackSlashToSlash(Settings.GetPathToPythonFolder());

            //MatchWSGIPythonPath C:\MAMP\bin\python\libs
            Match WSGIPythonhome = Regex.Match(this.apacheConfText, "(?<=WSGIPythonHome \\\").*(?=\\\")");
            if (WSGIPythonhome.Success)
            {

                Debug.WriteLine(WSGIPythonhome.Value);
                //Replace all the other occurrences of the old with new path.
                string wgsiold = "WSGIPythonHome \"" + WSGIPythonhome.Value + "\""; //some hardcodding 
                string wgsinew = "WSGIPythonHome \"" + mypath + "\"";               //some hardcodding 
                this.apacheConfText=    this.apacheConfText.Replace(wgsiold, wgsinew);
                return;

            }



        }

        /// <summary>
        /// Method replaces Python Library path in conf (httpd.conf) file
        /// </summary>
        public void writePythonLibPath()
        {
            String mypath = FileManager.ChangeBackSlashToSlash(Settings.GetPathToPythonLibFolder());

            //MatchWSGIPythonPath C:\MAMP\bin\python\libs
            Match WSGIPythonPath = Regex.Match(this.apacheConfText, "(?<=WSGIPythonPath \\\").*(?=\\\")");
            if (WSGIPythonPath.Success)
            {

                Debug.WriteLine(WSGIPythonPath.Value);

                //Replace all the other occurrences of the old with new path.
                string wgsiold = "WSGIPythonPath \"" + WSGIPythonPath.Value + "\""; //some hardcodding 
                string wgsinew = "WSGIPythonPath \"" + mypath + "\"";               //some hardcodding 
                this.apacheConfText = this.apacheConfText.Replace(wgsiold, wgsinew);

                return;

            }


        }

        /// <summary>
        /// Returns boolean if PHP version selected to be used is set in httpd.conf exists in \bin\php directory
        /// </summary>
        public bool DoesPHPVersionSetInConfigExists()
        {
            // This uses the folder name read from the LoadModule line, for example
            // bin\php\php5.4.10.
            string fullpath = Settings.GetBaseMampPath() + @"bin\php\" + this.GetPHPversion();

            // A folder that exists but holds no files counts as missing.
            if (FileManager.DoesDirectoryContainFiles(fullpath))
            {
                return true;
            }

            return false;
        }



        }

 


    

}
