using System;
using System.IO;

namespace MAMPCore.Utility
{
    /// <summary>
    /// Checks and makes the PRO edition's folders and services.
    /// </summary>
    public class ProVersionFileStructureManager
    {
        /// <summary>
        /// The folders for all users that the PRO edition works in: its own folder, its
        /// configuration folder and MySQL's data folder.
        /// </summary>
        private static string[] MAMPPROFolders()
        {
            return new string[]
            {
                Settings.Settings.GetAllUsersMAMPFolder(),
                Settings.Settings.GetAllUsersConfFolder(),
                Settings.Settings.GetAllUsersDBFolder()
            };
        }

        /// <summary>
        /// True when every folder of the PRO edition is there; MySQL's data folder counts only
        /// when it holds data.
        /// </summary>
        public bool AreAllMAMPPROFoldersPresent()
        {
            foreach (string folder in MAMPPROFolders())
            {
                if (!FileManager.DoesDirectoryExists(folder))
                {
                    return false;
                }
            }
            return FileManager.DoesDirectoryContainFiles(Settings.Settings.GetAllUsersDBFolder());
        }

        /// <summary>
        /// Makes the missing folders of the PRO edition; an empty MySQL data folder gets the
        /// install's first data (db\mysql\ of the install folder) when the install has it. A
        /// failure is thrown to the caller.
        /// </summary>
        public void CreateMAMPPROFolderStructure()
        {
            foreach (string folder in MAMPPROFolders())
            {
                SimpleLogger.Add2LogDirectly("Checking folder " + folder);
                FileManager.CheckAndCreateDirectory(folder, true);
            }

            string dataFolder = Settings.Settings.GetAllUsersDBFolder();
            string installData = Settings.Settings.GetBaseMampPath() + @"db\mysql\";
            if (!FileManager.DoesDirectoryContainFiles(dataFolder) && FileManager.DoesDirectoryExists(installData))
            {
                SimpleLogger.Add2LogDirectly("Copying the first MySQL data from " + installData + " to " + dataFolder);
                FileManager.CopyAllFilesFromSourceToDestination(installData, dataFolder, false);
            }
        }

        /// <summary>
        /// Brings the registered edition's web app (the folder for all users that EnterSerial
        /// fills from the install's bin\bridatia\) up to the install's version: each file of the
        /// install that the folder lacks or holds older is copied in. A folder that holds nothing
        /// is left alone. Then, on the caller's thread, request runs; a failed copy is logged and
        /// does not stop it.
        /// </summary>
        public void CheckWebAppsVersions(NetworkHelper.HandleRequest request)
        {
            string appFolder = Settings.Settings.GetAllUsersBridatiaWebAppFolder();
            string installApp = Settings.Settings.GetBaseMampPath() + @"bin\bridatia\";
            try
            {
                if (FileManager.DoesDirectoryContainFiles(appFolder) && FileManager.DoesDirectoryExists(installApp))
                {
                    CopyNewerFiles(FileManager.LocalPath(installApp), FileManager.LocalPath(appFolder));
                }
            }
            catch (Exception e)
            {
                SimpleLogger.Add2LogDirectly("Could not update the web app folder " + appFolder + ": " + e.Message);
            }

            if (request != null)
            {
                request();
            }
        }

        private static void CopyNewerFiles(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                string target = Path.Combine(to, Path.GetFileName(file));
                if (!File.Exists(target) || File.GetLastWriteTimeUtc(file) > File.GetLastWriteTimeUtc(target))
                {
                    File.Copy(file, target, true);
                }
            }
            foreach (string dir in Directory.GetDirectories(from))
            {
                CopyNewerFiles(dir, Path.Combine(to, Path.GetFileName(dir)));
            }
        }

        /// <summary>
        /// True when the services that the PRO edition installs (ServicesStartManagerFour:
        /// Apache's and MySQL's) are installed.
        /// </summary>
        public bool AreAllMAMPPROServicesInstalledExt()
        {
            return ServiceHelper.IsServiceInstalled(Constants.apacheservicename) && ServiceHelper.IsServiceInstalled(Constants.mysqlservicename);
        }
    }
}
