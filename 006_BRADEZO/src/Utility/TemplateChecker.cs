using System.Collections.Generic;

namespace MAMPCore.Utility
{
    /// <summary>
    /// Tells whether the user's configuration templates need a backup.
    /// </summary>
    public class TemplateChecker
    {
        /// <summary>
        /// True when one of the user's templates (Apache, Apache SSL, MySQL, nginx) carries a
        /// version older than the embedded template of its name, which is to replace it; a user
        /// template without a version, or missing, needs none.
        /// </summary>
        public bool Needsbackup()
        {
            var templates = new Dictionary<string, string>
            {
                { Settings.Settings.GetTemplateApacheConfPath(), "httpd.conf" },
                { Settings.Settings.GetTemplateApacheSSLConfPath(), "httpd-ssl.conf" },
                { Settings.Settings.GetTemplateMySQLConfPath(), "my.ini" },
                { Settings.Settings.GetTemplateNginxConfPath(), "nginx.conf" },
            };
            foreach (KeyValuePair<string, string> template in templates)
            {
                string content = FileManager.LoadTextFromFile(template.Key);
                if (string.IsNullOrEmpty(content))
                    continue;
                int userVersion = FileManager.GetTemplateVersionNumberFromString(content);
                string embedded = ResourceManager.GetResourceText("MAMPCore.Resources.Templates." + template.Value);
                if (userVersion > -1 && !string.IsNullOrEmpty(embedded) && FileManager.GetTemplateVersionNumberFromString(embedded) > userVersion)
                    return true;
            }
            return false;
        }
    }
}
