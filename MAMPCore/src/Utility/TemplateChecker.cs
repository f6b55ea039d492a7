using System.Collections.Generic;

namespace MAMPCore.Utility
{
    /// <summary>
    /// Tells whether the user's configuration templates need a backup.
    /// </summary>
    public class TemplateChecker
    {
        /// <summary>
        /// True when one of the user's templates names a template version older than the built-in
        /// template of the same name: the user's copy then predates the program and should be
        /// backed up before the built-in one takes its place. A template without a version, or
        /// without a built-in namesake, does not count.
        /// </summary>
        public bool Needsbackup()
        {
            string folder = Settings.Settings.GetCurrentUserTemplatesFolder();
            foreach (string name in FileManager.GetAllFileNamesFromDirectoryWithFileMask(folder, "*.*"))
            {
                int userVersion = FileManager.GetTemplateVersionNumberFromString(FileManager.LoadTextFromFile(folder + name));
                int builtInVersion = FileManager.GetTemplateVersionNumberFromString(ResourceManager.GetResourceText("MAMPCore.Resources.Templates." + name));
                if (userVersion > -1 && builtInVersion > userVersion)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
