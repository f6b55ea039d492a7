using System.Collections.Generic;
using System.Text;

namespace MAMPCore.Utility
{
    /// <summary>
    /// Writes the configuration that the installer of an extra reads.
    /// </summary>
    public static class MAMPInstaller
    {
        /// <summary>
        /// Writes configFilePath (the installer's conf_installer.php): a PHP file returning an
        /// array of the install's values, the host's and the MySQL server's, then each of the
        /// extra's MAMP_EXTRA_* values.
        /// </summary>
        public static void CreateConfigForMAMPInstaller(string url, string mampPath, string documentroot, string configFilePath, string servername,
            Dictionary<string, string> extras, string mysqlhost, string mysqlpassword, string mysqlport)
        {
            var values = new Dictionary<string, string>
            {
                { "MAMP_PATH", mampPath },
                { "MAMP_VIRTUAL_HOST", servername },
                { "MAMP_DOCUMENT_ROOT", documentroot },
                { "MAMP_INSTALLATION_URL", url },
                { "MAMP_DB_HOST", mysqlhost },
                { "MAMP_DB_PORT", mysqlport },
                { "MAMP_DB_USERNAME", "root" },
                { "MAMP_DB_PASSWORD", mysqlpassword },
            };
            foreach (var item in extras ?? new Dictionary<string, string>())
            {
                values[item.Key] = item.Value;
            }

            var text = new StringBuilder();
            text.Append("<?php\n// The extras installer's configuration, written by MAMP PRO.\nreturn array(\n");
            foreach (var item in values)
            {
                text.Append("    ").Append(PHPText(item.Key)).Append(" => ").Append(PHPText(item.Value)).Append(",\n");
            }
            text.Append(");\n");

            if (!FileManager.SaveTextToFile(configFilePath, text.ToString()))
            {
                throw new System.Exception("Could not write the installer configuration " + configFilePath);
            }
        }

        private static string PHPText(string text)
        {
            return "'" + (text ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'") + "'";
        }
    }
}
