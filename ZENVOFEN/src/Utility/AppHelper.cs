using System;
using System.Configuration;
using MAMPCore.Utility;
using ZENVOFEN.Model;

namespace ZENVOFEN.Utility
{
    public static class AppHelper
    {
        /// <summary>
        ///     Read a setting key
        /// </summary>
        /// <param name="appsetting">The name of the Key for which we need the value</param>
        public static string ReadAppSetting(string appsetting)
        {
            SimpleLogger.Add2LogDirectly("Trying to load value from config: " + appsetting);
            // Opens the exe's own config file on every call, so a value saved since is seen
            // without a cached copy.
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

            // Read a specific key
            var set = config.AppSettings;
            KeyValueConfigurationElement kv = config.AppSettings.Settings[appsetting];

            if (kv != null)
            {
                SimpleLogger.Add2LogDirectly("AppSetting : " + appsetting + " : " + kv.ToString());
                return kv.Value;
            }

            return null;
        }

        /// <summary>
        ///     Save a setting key.
        ///     If appsetting is not available in app.config then it will add a new setting key.
        /// </summary>
        /// <param name="appsetting">The name of the Key for which we need to change the value</param>
        /// <param name="value"></param>
        public static void SaveAppSetting(string appsetting, string value)
        {
            SimpleLogger.Add2LogDirectly("Trying to save value to list: " + appsetting + " : " + value);
            // Opens a fresh copy of the config, edits it and writes it straight back to disk.
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

            // Read all keys
            var set = config.AppSettings;
            KeyValueConfigurationElement kv = config.AppSettings.Settings[appsetting];

            // if key is avilable then change the value otherwise save a new key
            if (kv != null)
            {
                kv.Value = value;
            }
            else
            {
                config.AppSettings.Settings.Add(appsetting, value);
            }

            // Needs write access to the exe's config file; Save throws when that is denied.
            config.Save();
        }

        #region Delegates

        public delegate bool HandleParamStringAndSaveInstaller(String a, HandleSavingInstallerData saving);

        public delegate void HandleRequestMySQLDatabaseQueueWatcher(MySQLDatabaseQueueWatcher obj);

        public delegate void HandleSavingInstallerData(int id, InstallerResult result);

        #endregion
    }
}
