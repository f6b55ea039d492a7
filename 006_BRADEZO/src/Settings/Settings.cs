using System;
using System.Configuration;
using System.Globalization;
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

        public static string GetPathToPythonFolder()
        {
            return GetBaseMampPath() + @"bin\python\";
        }

        public static string GetPathToPythonLibFolder()
        {
            return GetPathToPythonFolder() + @"Lib\";
        }

        /// <summary>
        /// Two letter code of the language the program shows.
        /// </summary>
        public static string GetCurrentLanguageCode()
        {
            return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        }
    }
}
