using System;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;

namespace MAMPCore.Settings
{
    /// <summary>
    /// Where the stack is installed and the settings the programs read about it.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// The install folder from the registry, always ending with a backslash so that
        /// relative paths such as Constants.apacheconfpath append directly.
        /// </summary>
        public static string GetBaseMampPath()
        {
            string path = GetRegistryKey(Constants.RegistryKey_MAMPInstallPath, Constants.RegistryValue_MAMPInstallPath);
            if (string.IsNullOrEmpty(path))
            {
                throw new Exception("MAMP install path is not set in the registry.");
            }
            if (!path.EndsWith("\\") && !path.EndsWith("/"))
            {
                path = path + "\\";
            }
            return path;
        }

        /// <summary>
        /// The extras repository server, ending with '/': the registry value ExtrasRepositoryServer
        /// beside the install path when it is set (a server of this machine, as in the tests), else
        /// one of the vendor's package servers (Constants.mamprepository_server).
        /// </summary>
        public static string GetMAMPRepositoryServer()
        {
            string server = GetRegistryKey(Constants.RegistryKey_MAMPInstallPath, Constants.RegistryValue_ExtrasRepositoryServer);
            if (string.IsNullOrEmpty(server))
            {
                return string.Format(Constants.mamprepository_server, Utility.NetworkHelper.RandomizeMAMPRepositoryServerName());
            }
            return server.EndsWith("/") ? server : server + "/";
        }

        /// <summary>
        /// The folder of MAMP PRO's own programs (MAMPPRO.exe, MAMPROSysTray.exe,
        /// servprocManagment.exe, MAMPPROService.exe), which lie in the install folder; ends with a
        /// backslash.
        /// </summary>
        public static string GetBaseMAMPPROFolder()
        {
            return GetBaseMampPath();
        }

        /// <summary>
        /// True when the PRO edition is in use: the PRO control panel writes isPro = "1" under
        /// HKEY_CURRENT_USER\Software\Calmero\MAMP\ at its start. An edition flag, no licence.
        /// </summary>
        public static bool IsProVersion()
        {
            string key = Constants.registryCurrentUser + "\\" + Constants.registrySoftwareBranch + "\\" + Constants.companyName + "\\" + Constants.appName;
            return GetRegistryKey(key, Constants.registryIsPro) == "1";
        }

        /// <summary>
        /// Reads a value of a key given by its full path with the hive name; null when the key or
        /// the value is missing.
        /// </summary>
        public static string GetRegistryKey(string keyName, string valueName)
        {
            object value = Registry.GetValue(keyName, valueName, null);
            return value == null ? null : value.ToString();
        }

        /// <summary>
        /// A value of the appSettings section of the running program's config file, or null.
        /// </summary>
        public static string ReadAppSetting(string appsetting)
        {
            Utility.SimpleLogger.Add2LogDirectly("Trying to load value from config: " + appsetting);
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            KeyValueConfigurationElement kv = config.AppSettings.Settings[appsetting];
            if (kv != null)
            {
                return kv.Value;
            }
            return null;
        }

        /// <summary>
        /// The MySQL data folder that MAMP PRO keeps for all users of the machine.
        /// </summary>
        public static string GetAllUsersDBFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + Constants.appNamePRO + @"\db\mysql\";
        }

        /// <summary>
        /// The MySQL 5.6 data folder for all users, which the databases move to when they are
        /// upgraded to 5.6.
        /// </summary>
        public static string GetAllUsersDB56Folder()
        {
            return GetAllUsersMAMPFolder() + @"db\" + Constants.APP_MYSQL56 + @"\";
        }

        /// <summary>
        /// The MySQL 5.7 data folder for all users, which the databases move to from the 5.6 one.
        /// </summary>
        public static string GetAllUsersDB57Folder()
        {
            return GetAllUsersMAMPFolder() + @"db\" + Constants.APP_MYSQL57 + @"\";
        }

        /// <summary>
        /// Where the MySQL data folder is backed up before an upgrade: a name prefix
        /// (db\mysql_backup_) that the backup's date and time complete.
        /// </summary>
        public static string GetAllUsersDBBackupFolder()
        {
            return GetAllUsersMAMPFolder() + Constants.mysqlDbBackup;
        }

        /// <summary>
        /// The folder for all users where the registered edition's web app is copied from the
        /// install (bin\bridatia\) and configured; ends with a backslash.
        /// </summary>
        public static string GetAllUsersBridatiaWebAppFolder()
        {
            return GetAllUsersMAMPFolder() + @"webapp\";
        }

        /// <summary>
        /// MAMP PRO's folder for all users of the machine (its MySQL data lies below it); ends with
        /// a backslash.
        /// </summary>
        public static string GetAllUsersMAMPFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + Constants.appNamePRO + "\\";
        }

        /// <summary>
        /// The configuration files MAMP PRO writes for all users beside the install's own (an
        /// installer's php.ini, the SSL request).
        /// </summary>
        public static string GetAllUsersConfFolder()
        {
            return GetAllUsersMAMPFolder() + @"conf\";
        }

        /// <summary>
        /// The bin folder of a MySQL version of the install (bin\mysql\bin\ for "mysql").
        /// </summary>
        public static string GetPathMySQLBinFolder(string mysqlapp)
        {
            return GetBaseMampPath() + @"bin\" + mysqlapp + @"\bin\";
        }

        /// <summary>
        /// The user's own copies of the configuration templates, which take the place of the
        /// built-in ones while they exist.
        /// </summary>
        public static string GetCurrentUserTemplatesFolder()
        {
            return GetCurrentUserMAMPFolder() + @"templates\";
        }

        /// <summary>
        /// The editor's saved window layouts of the current user; ends with a backslash.
        /// </summary>
        public static string GetCurrentUserEditorLayoutsFolder()
        {
            return GetCurrentUserMAMPFolder() + @"layouts\";
        }

        /// <summary>
        /// The folder of the scrap pad's text, made when missing (the scrap pad saves into it
        /// without making it); ends with a backslash.
        /// </summary>
        public static string GetCurrentUserScrapPadWindowFolder()
        {
            string folder = GetCurrentUserMAMPFolder() + @"scrappad\";
            Utility.FileManager.CheckAndCreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// The current user's desktop folder, ending with a backslash so that a file is copied
        /// into it under its own name.
        /// </summary>
        public static string GetCurrentUserDesktopFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\";
        }

        public static string GetTemplateApacheConfPath()
        {
            return GetCurrentUserTemplatesFolder() + "httpd.conf";
        }

        public static string GetTemplateApacheSSLConfPath()
        {
            return GetCurrentUserTemplatesFolder() + "httpd-ssl.conf";
        }

        public static string GetTemplateMySQLConfPath()
        {
            return GetCurrentUserTemplatesFolder() + "my.ini";
        }

        public static string GetTemplateNginxConfPath()
        {
            return GetCurrentUserTemplatesFolder() + "nginx.conf";
        }

        /// <summary>
        /// The user's template of a PHP version's php.ini, named as the version's folder
        /// (php7.4.1.ini); the version is given with or without "php".
        /// </summary>
        public static string GetTemplatePHPConfPath(string phpversion)
        {
            if (!phpversion.StartsWith("php"))
            {
                phpversion = "php" + phpversion;
            }
            return GetCurrentUserTemplatesFolder() + phpversion + ".ini";
        }

        /// <summary>
        /// Writes a value of the current user's key (a path below HKEY_CURRENT_USER), making the
        /// key when it is missing.
        /// </summary>
        public static void SetRegistryKey(string keyName, string valueName, string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyName.Trim('\\')))
            {
                key.SetValue(valueName, value);
            }
        }

        /// <summary>
        /// The start page's address as the control panel opens it: in the language the program
        /// shows.
        /// </summary>
        public static string StartPageUpdateUrl(string url)
        {
            return url + (url.Contains("?") ? "&" : "?") + "language=" + GetCurrentLanguageCode();
        }

        /// <summary>
        /// True when the install's servers are 64-bit programs (its Apache is).
        /// </summary>
        public static bool IsThis64BitBinariesDistro()
        {
            return Helpers.SytemInformation.CheckIfExeIs64bit(GetBaseMampPath() + Constants.ApacheExePath);
        }

        /// <summary>
        /// Where the PHP versions of the repository are downloaded from (the version's zip file,
        /// php7.4.1.zip, appends): the 64-bit builds for a 64-bit install.
        /// </summary>
        public static string GetRepositoryForMAMPPROPHPVersions()
        {
            return UpdateServerUrl(IsThis64BitBinariesDistro() ? Constants.phpRepositoryDownload64 : Constants.phpRepositoryDownload);
        }

        /// <summary>
        /// An address of the vendor's download and update server (PHP versions, latest version) as
        /// the program fetches it: unchanged, unless the environment variable MAMP_UPDATE_SERVER
        /// names another server (http://127.0.0.1:8080/, a stand-in), which then takes the place
        /// of the address's scheme, host and port; the path stays.
        /// </summary>
        public static string UpdateServerUrl(string url)
        {
            string server = Environment.GetEnvironmentVariable("MAMP_UPDATE_SERVER");
            if (string.IsNullOrEmpty(server))
            {
                return url;
            }
            return server.TrimEnd('/') + new Uri(url).PathAndQuery;
        }

        /// <summary>
        /// The program's version as its windows show it (major.minor, "4.2").
        /// </summary>
        public static string GetAppVersionFormated()
        {
            return Utility.FileManager.GetMAMPFileVersion(ProgramAssembly());
        }

        /// <summary>
        /// The pre-release label of the program's version ("(beta2)" for 4.2.0-beta2), empty for
        /// a release.
        /// </summary>
        public static string GetPROBetaVersionWithCaption()
        {
            var attribute = (AssemblyInformationalVersionAttribute)Attribute.GetCustomAttribute(ProgramAssembly(), typeof(AssemblyInformationalVersionAttribute));
            if (attribute == null)
            {
                return string.Empty;
            }
            // Build metadata (+...) is no part of the label.
            string version = attribute.InformationalVersion.Split('+')[0];
            int dash = version.IndexOf('-');
            return dash < 0 ? string.Empty : "(" + version.Substring(dash + 1) + ")";
        }

        /// <summary>
        /// True when one of the program's command line arguments is the option (case does not
        /// count).
        /// </summary>
        public static bool DoesCommandLineContains(string option)
        {
            return Environment.GetCommandLineArgs().Skip(1).Any(a => string.Equals(a, option, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The running program (the one that started the process), or the core when there is none.
        /// </summary>
        private static Assembly ProgramAssembly()
        {
            return Assembly.GetEntryAssembly() ?? typeof(Settings).Assembly;
        }

        public static string GetPathToPythonFolder()
        {
            return GetBaseMampPath() + @"bin\python\";
        }

        public static string GetPathToPythonLibFolder()
        {
            return GetPathToPythonFolder() + @"Lib\";
        }

        /// <summary>
        /// The current user's MAMP folder (application data + Calmero\MAMP\), ending with a
        /// backslash. The programs point DataDirectory at it; the settings database lies below it.
        /// </summary>
        public static string GetCurrentUserMAMPFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + Constants.MAMPCurrentUserFolder;
        }

        /// <summary>
        /// The current user's folder for the PHP files that the programs write and run
        /// (php-temp\ in the user's MAMP folder), made when missing; ends with a backslash.
        /// </summary>
        public static string GetCurrentUserExecutePHPFolder()
        {
            string folder = GetCurrentUserMAMPFolder() + "php-temp\\";
            Utility.FileManager.CheckAndCreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// The current user's settings database file (userdb\mamp.db in the user's MAMP folder).
        /// </summary>
        public static string GetCurrentUserSqliteDBSettingsFile()
        {
            return Utility.FileManager.ClearExcessBackSlashes(GetCurrentUserMAMPFolder() + Constants.pathtoCurrentUserSqlLiteDb);
        }

        /// <summary>
        /// Same as <see cref="GetCurrentUserSqliteDBSettingsFile"/>.
        /// </summary>
        public static string GetPathToCurrentUserDb()
        {
            return GetCurrentUserSqliteDBSettingsFile();
        }

        /// <summary>
        /// The version of the settings database this build needs.
        /// </summary>
        public static int GetDbVersion()
        {
            return Utility.DBVersionUpgrader.SchemaVersion;
        }

        /// <summary>
        /// Makes the current user's settings database from the schema when it is missing, with
        /// its folder; an existing file is opened and its version read, so a file that is not a
        /// database throws here. Upgrading it is DBVersionUpgrader's job.
        /// </summary>
        public static void CurrentUserSqlLiteSettingsDBCheckAndCreate()
        {
            string file = GetCurrentUserSqliteDBSettingsFile();
            if (Utility.FileManager.FileExists(file))
            {
                new Utility.DBVersionUpgrader(GetDbVersion()).DoesNeedUpdate(file);
                return;
            }
            Utility.SimpleLogger.Add2LogDirectly("Creating user settings database " + file);
            Utility.FileManager.CheckAndCreateDirectory(file.Substring(0, file.LastIndexOf('\\') + 1));
            Utility.DBVersionUpgrader.CreateDb(file, GetDbVersion());
        }

        /// <summary>
        /// The id of the configuration in use (AppSettings.id): the one ActiveConfiguration names,
        /// else the first configuration, else 0.
        /// </summary>
        public static int GetActiveConfigurationId()
        {
            using (var model = new Model.Model())
            {
                Model.ActiveConfiguration active = model.ActiveConfigurationData.OrderBy(a => a.id).FirstOrDefault();
                if (active != null)
                {
                    return (int)active.appsettingsid;
                }
                return (int)model.AppSettingsData.OrderBy(a => a.id).Select(a => a.id).FirstOrDefault();
            }
        }

        /// <summary>
        /// True when a host or a server alias names a dynamic DNS provider, which the DNS service
        /// updates.
        /// </summary>
        public static bool IsDNSServiceNeeded()
        {
            using (var model = new Model.Model())
            {
                return model.VirtualHostsData.Any(h => h.dnsprovider > 0) || model.VirtualHostServerAliases.Any(a => a.dnsprovider > 0);
            }
        }

        /// <summary>
        /// Two letter code of the language the program shows.
        /// </summary>
        public static string GetCurrentLanguageCode()
        {
            return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        }

        /// <summary>
        /// The language code for the vendor's pages: the one the program shows, "en" (the
        /// default) when the program shows the invariant language.
        /// </summary>
        public static string GetCurrentLanguageCodeGetDefault()
        {
            string code = GetCurrentLanguageCode();
            return string.IsNullOrEmpty(code) || code == CultureInfo.InvariantCulture.TwoLetterISOLanguageName ? "en" : code;
        }
    }
}
