using System;

namespace MAMPCore.Utility
{
    /// <summary>
    /// Where each server's configuration file lies in the install folder, and the template it is
    /// written from: the user's own copy in the templates folder while it exists, else the
    /// built-in one (MAMPCore.Resources.Templates.*).
    /// </summary>
    public static class ConfManager
    {
        /// <summary>
        /// apache (httpd.conf), apache_ssl (httpd-ssl.conf), nginx, a MySQL version (mysql,
        /// mysql56, ...: conf\mysqlXX\my.ini) or php with its version (conf\php7.4.1\php.ini).
        /// </summary>
        public static string GetConfSavePathForApp(string app, string version = "")
        {
            string conf = Settings.Settings.GetBaseMampPath() + @"conf\";
            if (app == Constants.APP_APACHE)
                return conf + @"apache\httpd.conf";
            if (app == Constants.APP_APACHE_SSL)
                return conf + @"apache\httpd-ssl.conf";
            if (app == Constants.nginx_app)
                return conf + @"nginx\nginx.conf";
            if (app.StartsWith(Constants.APP_MYSQL))
                return conf + app + @"\my.ini";
            if (app == Constants.APP_PHP)
                return conf + PHPFolderName(version) + @"\php.ini";
            throw new ArgumentException("No configuration file is known for " + app + ".");
        }

        /// <summary>
        /// The template text of the app's configuration; for a PHP version without a template of
        /// its own, the default PHP template.
        /// </summary>
        public static string GetConfigurationTextForApp(string app, string version = "")
        {
            string name = GetTemplateFileName(app, version);
            string user = Settings.Settings.GetCurrentUserTemplatesFolder() + name;
            if (FileManager.FileExists(user))
                return FileManager.LoadTextFromFile(user);
            string text = ResourceManager.GetResourceText("MAMPCore.Resources.Templates." + name);
            if (text == null && app == Constants.APP_PHP)
                text = ResourceManager.GetResourceText("MAMPCore.Resources.Templates.php.default.ini");
            if (text == null)
                throw new Exception("Template " + name + " is missing.");
            return text;
        }

        /// <summary>
        /// The template's file name, as the templates folder and the built-in names hold it.
        /// </summary>
        private static string GetTemplateFileName(string app, string version = "")
        {
            if (app == Constants.APP_APACHE)
                return "httpd.conf";
            if (app == Constants.APP_APACHE_SSL)
                return "httpd-ssl.conf";
            if (app == Constants.nginx_app)
                return "nginx.conf";
            if (app.StartsWith(Constants.APP_MYSQL))
                return "my.ini";
            if (app == Constants.APP_PHP)
                return PHPFolderName(version) + ".ini";
            throw new ArgumentException("No template is known for " + app + ".");
        }

        /// <summary>
        /// The folder name of a PHP version (php7.4.1), given with or without "php".
        /// </summary>
        internal static string PHPFolderName(string version)
        {
            return version.StartsWith("php") ? version : "php" + version;
        }
    }
}
