/*
 * Installs WordPress into the selected virtual host through a chain of asynchronous callbacks,
 * each calling the next on success. The chain fetches the repository JSON, picks the WordPress
 * package and icon, downloads and unzips the installer app into the document root, and writes a
 * manifest. It then downloads or copies the package archive, generates installer configuration and
 * a PHP ini, and runs the installer with PHP. Steps share state through instance fields such as
 * repositoryServer and packWord, so the chain must begin at StartWordpressInstall. The result is
 * recorded on the host and published as events; most failures surface as thrown exceptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Media.Imaging;
using Infrastructure.Aggregators;
using Infrastructure.Services;
using Logger;
using MAMPCore;
using MAMPCore.Model;
using MAMPCore.Settings;
using MAMPCore.Utility;
using ZENVOFEN.Helper;
using ZENVOFEN.Model;
using Newtonsoft.Json;
using Prism.Events;
using System.Diagnostics;
using System.Reflection;
using System.Collections;
using Xceed.Wpf.AvalonDock.Themes;

namespace ZENVOFEN.Utility
{
    public class ExtrasGeneral
    {

        /// <summary>
        /// Only stores its collaborators; the three delegates are invoked, when not null, after the
        /// PHP installer reports success.
        /// </summary>
        public ExtrasGeneral(IModel data, ILogger logIn, IEventAggregator eventAggr, MySQLDatabaseQueueWatcher mysqlWatcher,
            NetworkHelper.HandleRequest closeWindow, AppHelper.HandleParamStringAndSaveInstaller PostInstallActions, NetworkHelper.HandleRequestApplyChangesAndRestartServers saverestartRequest) {
            this.data = data;
            this.log = logIn;
            this.eventAggregator = eventAggr;
            this.mysqlWatcher = mysqlWatcher;
            this.closeWindow = closeWindow;
            this.PostInstallActions = PostInstallActions;
            this.saverestartRequest = saverestartRequest;
        }

        /// <summary>
        /// Entry point of the chain: the download completes into CompletedJSONRepository, or on
        /// failure into the fallback handler that retries with a fixed version.
        /// </summary>
        public void StartWordpressInstall() {
            var downloader = new FileDownloader();
            repositoryServer = Settings.GetMAMPRepositoryServer();
            var url = repositoryServer + string.Format(Constants.mamprepository_url, FileManager.GetMAMPFileVersion(Assembly.GetExecutingAssembly()));
            
            double MAMPVersion = FileManager.GetMAMPFileVersionAsDouble(Assembly.GetExecutingAssembly());
            string MAMPVersionString = FileManager.GetMAMPFileVersion(Assembly.GetExecutingAssembly());
            url = repositoryServer + string.Format(Constants.mamprepository_url, MAMPVersionString);
            // When testExtras is true, the test-extras repository URL replaces the normal one
            // built just above, using the same version string.
            if (testExtras) {
                url = repositoryServer + string.Format(Constants.mamprepositoryTestExtras_url, MAMPVersionString);
            }

            log.AddToLog(Logger.Enumerations.LoggingStrategies.I, "Url to fetch repository: " + url);

            // Returns immediately; all further work happens in the callbacks passed here.
            downloader.DownloadAsString(url, CompletedJSONRepository, NotCompletedJSONRepositoryTryFallbackVersion);
        }


        /// <summary>
        /// Deserializes the repository as a list of packages, selects the WordPress entry, makes
        /// sure its icon is available as a BitmapImage, and then starts the installer download. Any
        /// failure in these steps is thrown rather than passed to a handler.
        /// </summary>
        private void CompletedJSONRepository(object text, object args) {
            var jsonText = (string)text;
            var repository = JsonConvert.DeserializeObject<List<SinglePackage>>(jsonText);
            if (repository == null) {
                log.AddToLog(Logger.Enumerations.LoggingStrategies.E, "Not valid json repository.");
                throw new Exception("Not valid json repository.");
            }

            log.AddToLog(Logger.Enumerations.LoggingStrategies.I, "Fetched package repository information.");
          

            // Lower-casing before matching "ordpress" accepts both "WordPress" and "wordpress";
            // when several packages match, the first in repository order is taken.
            var listWordpress = repository.Where(m => m.name.ToLower().Contains("ordpress")).ToList();
            if (listWordpress.Count > 0) {
                packWord = listWordpress.ElementAt(0);
            }

            // packWord is assigned only when a match exists, so the exception is thrown when the
            // repository contains no WordPress entry and no earlier call has set a package.
            if (packWord == null) {
                throw new Exception("Could not download wordpress package metadata.");
            }
            // The icon URL combines the repository server with the package's icon name, while the
            // local cache file is named by the base64 encoding of that icon name, which avoids
            // path separators in the file name.
            var iconpath = String.Format(Constants.mamprepository_resources_icons, repositoryServer, packWord.icon);
            var iconpathEncoded = Conversions.EncodeBase64(packWord.icon);
            
           
            var iconStorePath = Settings.GetBaseMampPath() + "\\" + Constants.mampinstaller_app + "\\" + Constants.cachefolder + "\\images\\" + iconpathEncoded;
            iconStorePath = FileManager.ClearExcessBackSlashes(iconStorePath);
            log.AddToLog(Logger.Enumerations.LoggingStrategies.I, "Package icon path: " + iconStorePath);

            // A missing cached icon is downloaded to the cache path and decoded from the returned
            // stream; an existing one is read from disk instead.
            if (!System.IO.File.Exists(iconStorePath)) {
                log.AddToLog(Logger.Enumerations.LoggingStrategies.I, "Fetching package icon: " + iconStorePath);
                Stream source = null;
                try {
                    source = WebHelper.DownloadImage(new Uri(iconpath), iconStorePath);
                    log.AddToLog(Logger.Enumerations.LoggingStrategies.I, "Fetching package icon.");
                    var image2 = new BitmapImage();
                    image2.BeginInit();
                    image2.StreamSource = source;
                    image2.EndInit();
                    packWord.Image = image2;
                    log.AddToLog(Logger.Enumerations.LoggingStrategies.I, "Package icon fetched ok.");
                } catch (Exception exc) {
                    log.AddToLog(Logger.Enumerations.LoggingStrategies.E, "There was an error in fethcing Extras icon: " + iconpath);
                    log.AddToLog(Logger.Enumerations.LoggingStrategies.E, FileManager.GetAllMessagesFromExceptionAndInnerException(exc));
                    throw exc;

                }
            } else {
              
                try {
                    log.AddToLog(Logger.Enumerations.LoggingStrategies.I, "Icon file exists, loading bitmap icon.");
                    FileStream fs = new FileStream(iconStorePath, FileMode.Open, FileAccess.Read);
                    BitmapImage bi = new BitmapImage();
                    bi.BeginInit();
                    bi.StreamSource = fs;
                    // OnLoad makes the bitmap read all image data during EndInit, so it no longer
                    // needs the stream afterwards.
                    bi.CacheOption = BitmapCacheOption.OnLoad;
                    bi.EndInit();
                    packWord.Image = bi;
                    log.AddToLog(Logger.Enumerations.LoggingStrategies.I, "Bitmap icon loaded.");
                } catch (Exception exc) {

                    log.AddToLog(Logger.Enumerations.LoggingStrategies.E, "There was an error in decoding Extras icon. ");
                    log.AddToLog(Logger.Enumerations.LoggingStrategies.E, FileManager.GetAllMessagesFromExceptionAndInnerException(exc));
                    throw exc;
                }

            }
                


          // Runs whichever branch supplied the icon; a decoding or download failure has already
          // thrown above and never reaches this call.
          ExecuteMAMPInstallerDownload();
        }

        // local data stores
        IModel data;
        /// <summary>
        /// Its monitoring is switched off before PHP runs the installer and switched back on in the
        /// PHP error handler.
        /// </summary>
        MySQLDatabaseQueueWatcher mysqlWatcher;
        string repositoryServer { get; set; }
        bool testExtras { get; set; }
        ILogger log { get; set; }
        /// <summary>
        /// The selected WordPress package; later steps read its manifestPath, packagePath, icon,
        /// name, version and info.
        /// </summary>
        SinglePackage packWord { get; set; }
        string mampinstallerpackagefilename { get; set; }
        string mampextrasfile { get; set; }
        /// <summary>
        /// Installer settings keyed by MAMP_EXTRA_* names; rebuilt by PopulateMampExtrasDictionary
        /// and read by GetMampExtrasDictinoaryItem.
        /// </summary>
        Dictionary<string, string> mampExtrasDictionary { get; set; }
        NetworkHelper.HandleRequest closeWindow { get; set; }
        string mampinstallerfile { get; set; }

        AppHelper.HandleParamStringAndSaveInstaller PostInstallActions { get; set; }
        NetworkHelper.HandleRequestApplyChangesAndRestartServers saverestartRequest { get; set; }
        /// <summary>
        /// Suffix for the generated PHP ini; the ini path built in InstallExtraAfterPackageDownload
        /// spells the same "-instl.ini" ending literally, so both must change together.
        /// </summary>
        const string inisuffix = "-instl";

        

        // end of local data stores
        IEventAggregator eventAggregator;
        /// <summary>
        /// Restarted when the package archive download begins and stopped when it completes.
        /// </summary>
        Stopwatch sw = new Stopwatch();
        long bytesToDownload = 0;

        /// <summary>
        /// Downloads the installer application archive from the repository server to a fixed path
        /// under the base MAMP folder, then continues in CompletedInstallerDownload.
        /// </summary>
        private void ExecuteMAMPInstallerDownload() {
            var downloader = new FileDownloader();
            var mampinstallerurl = repositoryServer + Constants.mamppackinstaller_path_toinstallerfile;
            mampinstallerfile = Settings.GetBaseMampPath() + Constants.mamppackinstaller_file_path;

            downloader.DoDownload(mampinstallerurl, mampinstallerfile, CompletedInstallerDownload, InstallerDownloadProgressChanged);
        
        }

        private void InstallerDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e) {
            Debug.WriteLine("Installer download: " + e.ProgressPercentage.ToString());
        }

        /// <summary>
        /// Unzips the installer application into a mampinstaller_app folder inside the host's
        /// document root and then requests the package manifest.
        /// </summary>
        private void CompletedInstallerDownload(Object sender, AsyncCompletedEventArgs e) {
            // A missing archive means the download failed; the error helper throws here.
            if (!System.IO.File.Exists(mampinstallerfile)) {
                ShowMAMPInstallerErrorInformation();
                return;
            }
            string documentroot = data.SelectedVirtualHost.documentroot;


            // CreateDirectory does nothing if the folder already exists, so repeated installs into
            // the same host reuse it.
            documentroot = documentroot + "\\" + Constants.mampinstaller_app;
            System.IO.Directory.CreateDirectory(documentroot);
            try {
                FileManager.ZipDecompress(mampinstallerfile, documentroot);
            } catch (Exception exc) {
                Debug.WriteLine(exc.Message.ToString());
                ShowMAMPInstallerErrorInformation();
                System.IO.File.Delete(mampinstallerfile);
                return;
            }

            // Called directly rather than as an event handler, so its sender and event-args
            // parameters are null and unused.
            GetPackageManifestJson(null, null);

        }

        /// <summary>
        /// Downloads the selected package's manifest JSON from the repository and continues in
        /// CompletedJSONPackage.
        /// </summary>
        private void GetPackageManifestJson(object sender, AsyncCompletedEventArgs e) {
            if (packWord != null) {
                var downloader = new FileDownloader();

                var localUrlToDownload = String.Format(Constants.mamprepository_resources_packages, repositoryServer, packWord.manifestPath); ;
                downloader.DownloadAsString(localUrlToDownload, CompletedJSONPackage, NotCompletedJSONPackage);
            } else {
                throw new Exception("Package to be installed is null.");
            }
        }
        
        /// <summary>
        /// Converts the downloaded package manifest into an InstallerManifest, writes it as JSON
        /// into the installer folder in the document root, and moves on to fetching the package
        /// itself.
        /// </summary>
        private void CompletedJSONPackage(object text, object args) {
            var jsonText = (String)text;
            var manifestFilePath = data.SelectedVirtualHost.documentroot + "\\" + Constants.mampinstaller_app + "\\" + Constants.mamppackagemanifestfile;
            var manifestObject = JsonConvert.DeserializeObject<PackageManifest>(jsonText);
            var c = new InstallerManifest();
            c.name = manifestObject.name;
            c.version = manifestObject.version;
            c.author = manifestObject.author;
            c.packager = manifestObject.packager;
            c.contents = manifestObject.contents;
            c.parameters = new List<InstallParameter>();
            // Each parameter's name, default, editable and show values are copied one by one; a
            // manifest without a parameters list makes this loop throw NullReferenceException.
            foreach (var p in manifestObject.parameters) {
                var newParam = new InstallParameter();
                newParam.name = p.name;
                newParam.@default = p.@default;
                newParam.editable = p.editable;
                newParam.show = p.show;
                c.parameters.Add(newParam);

            }
            var jsonInstallerText = JsonConvert.SerializeObject(c);
            FileManager.SaveTextToFile(manifestFilePath, jsonInstallerText);
            
            ExecuteAddingWordpressPackage();
        }

        private void NotCompletedJSONPackage(object text) {

        }

        /// <summary>
        /// Retries the repository download once using Constants.versionFallbackTo instead of the
        /// running version. Its failure handler is NotCompletedJSONRepository, not this method, so
        /// there is no second retry.
        /// </summary>
        private void NotCompletedJSONRepositoryTryFallbackVersion(object sender) {
            var downloader = new FileDownloader();
            repositoryServer = Settings.GetMAMPRepositoryServer();
            var url = repositoryServer + string.Format(Constants.mamprepository_url, Constants.versionFallbackTo);
            downloader.DownloadAsString(url, CompletedJSONRepository, NotCompletedJSONRepository);
        }

        /// <summary>
        /// Last failure handler for the repository download; it writes an error to the log.
        /// </summary>
        private void NotCompletedJSONRepository(object sender) {
            string resultText = null;
            log.AddToLog(Logger.Enumerations.LoggingStrategies.E, "There was an error in downloading JSON repository information.");
            if (!string.IsNullOrEmpty(resultText)) {
                CompletedJSONRepository(resultText, null);
            }
            else {

            }
            
        }

        /// <summary>
        /// Returns false whenever the file-cache marker file exists in the MAMP folder, even if a
        /// connection is up; otherwise returns the result of the connection check.
        /// </summary>
        private bool InternetAvailable() {
            if (FileManager.FileExistsInMampFolder(Constants.fileServicesUseFileCache)) {
                return false;
            }
            else if (NetworkHelper.CheckIfInternetConnectionIsOn())
                return true;

            return false;
        }
       

        


        /// <summary>
        /// Gets the package archive into the installer folder, either through a fresh download or
        /// by copying the cached copy, and then continues to the install step.
        /// </summary>
        private void ExecuteAddingWordpressPackage() {
            // Destination inside the document root where the installer expects the package.
            mampinstallerpackagefilename = data.SelectedVirtualHost.documentroot + "\\" + Constants.mampinstaller_app + "\\" + Constants.mamppackagefilename;
            // Cache location under the base MAMP path, named after the last part of the package
            // URL, so one cached copy exists per package file name.
            mampextrasfile =  Settings.GetBaseMampPath() + Constants.mampinstaller_file_cache_path + FileDownloader.GetFileNameFromURL(packWord.packagePath);

            var mampInstallerDirectory = data.SelectedVirtualHost.documentroot + "\\" + Constants.mampinstaller_app + "\\";
            if (!FileManager.DoesDirectoryExists(mampInstallerDirectory)) {

                FileManager.CheckAndCreateDirectory(mampInstallerDirectory, false);
            }

            if (packWord != null) {
                try {
                    // Downloads when the internet check passes or no cached copy exists; only with
                    // the cache marker set or no connection, and a cached file present, is the
                    // cache used. The download path first asks for the file size, then downloads
                    // in CompletedFileSizeExtra.
                    if (InternetAvailable() || !System.IO.File.Exists(mampextrasfile)) {
                        var downloader = new FileDownloader();
                        var localUrlToDownload = String.Format(Constants.mamprepository_resources_packages, repositoryServer, packWord.packagePath); ;
                        log.AddToLog(Logger.Enumerations.LoggingStrategies.I, "Downloading mampextras file from url:" + localUrlToDownload);
                        downloader.GetFileSizeAsync(localUrlToDownload, mampextrasfile, CompletedFileSizeExtra, NotCompletedFileSizeExtra);
                    }
                    else {
                        if (!System.IO.File.Exists(mampextrasfile)) {
                            throw new Exception("Extras installer does not exist.");

                        }
                        log.AddToLog(Logger.Enumerations.LoggingStrategies.I, "Copying file from cache:" + mampextrasfile);
                        log.AddToLog(Logger.Enumerations.LoggingStrategies.I, "Copying file from cache:" + mampinstallerpackagefilename);
                        // Overwrites any package file left in the document root by an earlier
                        // install.
                        System.IO.File.Copy(mampextrasfile, mampinstallerpackagefilename, true);
                        InstallExtraAfterPackageDownload();
                    }

                   
                }
                catch (Exception exc) {
                    // Any exception from either branch is replaced by the generic exception thrown
                    // from ShowMAMPInstallerErrorInformation.
                    ShowMAMPInstallerErrorInformation();
                }


            }

        }

        /// <summary>
        /// Always throws, so each caller's control flow ends here.
        /// </summary>
        private void ShowMAMPInstallerErrorInformation() {
            throw new Exception("Extras installer infomrations is not valid.");
        }

        /// <summary>
        /// Receives the size reported by GetFileSizeAsync together with the target path and URL
        /// passed to it, then starts the real download to that cache path.
        /// </summary>
        private void CompletedFileSizeExtra(long bytesTotal, string mampextrasfile, string packageUrl) {
            log.AddToLog(Logger.Enumerations.LoggingStrategies.I, "Get file size for extra." + bytesTotal.ToString() + " with package url: " + packageUrl);
            var downloader = new FileDownloader();
            bytesToDownload = bytesTotal;
            downloader.DoDownload(packageUrl, mampextrasfile, CompletedExtrasDownloadHandler, Progresspackage);
            sw.Restart();
        }

        private void Progresspackage(object sender, DownloadProgressChangedEventArgs e) {
            Debug.WriteLine("Downloading: " + e.ProgressPercentage.ToString());
        }

        private void NotCompletedFileSizeExtra() {
            ShowMAMPInstallerErrorInformation();
        }

        /// <summary>
        /// On success, copies the cached archive into the document root and continues the install;
        /// on cancellation or error it only logs, and the chain stops.
        /// </summary>
        private void CompletedExtrasDownloadHandler(Object sender, AsyncCompletedEventArgs e) {
            sw.Stop();
            if (!e.Cancelled && e.Error == null) {
                log.AddToLog(Logger.Enumerations.LoggingStrategies.I, "Download completed:" + mampinstallerpackagefilename);
                System.IO.File.Copy(mampextrasfile, mampinstallerpackagefilename, true);
                InstallExtraAfterPackageDownload();
            } else {
                log.AddToLog(Logger.Enumerations.LoggingStrategies.E, "Download was not successful:" + mampinstallerpackagefilename);
            }
        }

        /// <summary>
        /// Builds the installer configuration, prepares a PHP 5.4 ini, and launches the installer
        /// script with PHP. Completion arrives in phpinstallerFinished, failure in
        /// phperrorFinished.
        /// </summary>
        private void InstallExtraAfterPackageDownload() {
            log.AddToLog(Logger.Enumerations.LoggingStrategies.I, "Started configuration for installing extra.");
            var port = data.mysqlport.ToString();
            // The stored password passes through Conversions.basicconverttodec before use.
            var password = Conversions.basicconverttodec(data.mysqlpassword);
            log.AddToLog(Logger.Enumerations.LoggingStrategies.I, "Start of creating configuration for mampinstaller configuration.");
            var confiFilePath = FileManager.ClearExcessBackSlashes(data.SelectedVirtualHost.documentroot + "\\" + Constants.mampinstaller_app + "\\" + Constants.mampinstallerconf);
            // The URL is first built from the Apache and SSL ports and passed to the extras
            // dictionary in that form.
            var createdUrl = NetworkHelper.CreateLinkToOpenSite(data.apacheport, data.sslport, data.SelectedVirtualHost.servername, data.SelectedVirtualHost.sslenabled, data.SelectedVirtualHost.hostip, data.SelectedVirtualHost.nginxserver, data.NginxPort, data.NginxSSLport);
            PopulateMampExtrasDictionary(createdUrl, data.SelectedVirtualHost.documentroot);
            // For nginx hosts the URL is rebuilt with the nginx ports, and only the configuration
            // file receives that version; the dictionary keeps the Apache-based one.
            if (data.SelectedVirtualHost.nginxserver) {
                createdUrl = NetworkHelper.CreateLinkToOpenSite(data.NginxPort, data.NginxSSLport, data.SelectedVirtualHost.servername, data.SelectedVirtualHost.sslenabled, data.SelectedVirtualHost.hostip, data.SelectedVirtualHost.nginxserver, data.NginxPort, data.NginxSSLport);
            }

            MAMPInstaller.CreateConfigForMAMPInstaller(createdUrl, Settings.GetBaseMampPath(), data.SelectedVirtualHost.documentroot, confiFilePath, data.SelectedVirtualHost.servername, mampExtrasDictionary, "127.0.0.1", password, port);
            log.AddToLog(Logger.Enumerations.LoggingStrategies.I, "Created configuration for mampinstaller configuration.");
            var configText = FileManager.LoadTextFromFile(confiFilePath);
            log.AddToLog(Logger.Enumerations.LoggingStrategies.I, "Configuration file for extra:" + confiFilePath);

            List<String> phpVersions = PHPSettings.InitPhpSettings();
            string usedVersion = string.Empty;
            try {
                // Any failure while finding the PHP version or writing its ini is logged and
                // rethrown, stopping the install before PHP runs.
                var latest54 = PHPSettings.GetLatest54PHPVersion();

                var configuratorFour = new ConfiguratorFour(Settings.GetAllUsersMAMPFolder(), true);

                // Strips the "php" prefix from the version name, e.g. "php5.4.45" becomes
                // "5.4.45"; this form names the ini and the php.exe folder below.
                var simpleVersion = latest54.Value.Replace("php", string.Empty);
                configuratorFour.UpdatePHPConfigFileForSinglePHPVersion(Constants.APP_PHP, simpleVersion, latest54, latest54.Value, inisuffix);
                usedVersion = simpleVersion;

            }
            catch (Exception exc) {
                log.AddToLog(Logger.Enumerations.LoggingStrategies.E, "Error in creating and setting max 5.4 php version for Extras Install.");
                log.AddToLog(Logger.Enumerations.LoggingStrategies.E, "Exception is: " + FileManager.GetAllMessagesFromExceptionAndInnerException(exc));

                throw (exc);
            }

             

            log.AddToLog(Logger.Enumerations.LoggingStrategies.I, "Used php version for Extras Installer:"  + usedVersion);
            // Path to the installer script that was unzipped into the document root.
            var binphppath = FileManager.ClearExcessBackSlashes(data.SelectedVirtualHost.documentroot + "\\" + Constants.mampinstaller_app + "\\" + Constants.mamp_installer);
			//should be from all users
			var extphppath = FileManager.ClearExcessBackSlashes(Settings.GetAllUsersConfFolder() + "php" + usedVersion + "-instl.ini");
            log.AddToLog(Logger.Enumerations.LoggingStrategies.I, "Executing php command handler for installing extra, start of installing.");

            // Relative to the base MAMP path, which is passed as the working folder when the
            // command runs; e.g. version 5.4.45 gives bin\php\php5.4.45\php.exe.
            var phpbinpath = "bin\\php\\php"+ usedVersion + "\\php.exe";
            // Arguments: -f runs the installer script and -c points PHP at the generated ini; both
            // paths are quoted so spaces in them survive.
            var installerapppath = " -f \"" + binphppath + "\" -c \"" + extphppath + "\"";
            log.AddToLog(Logger.Enumerations.LoggingStrategies.I, "phpbinpath:" + phpbinpath);
            log.AddToLog(Logger.Enumerations.LoggingStrategies.I, "installerapppath:" + installerapppath);


            // Database queue monitoring stays off while the installer runs; in this class only the
            // error handler turns it back on.
            this.mysqlWatcher.DisableMonitoring();

            ProcessStartHelper.DoShellExecuteCommandErrorResultHandler(Settings.GetBaseMampPath(), phpbinpath, installerapppath, phpinstallerFinished, phperrorFinished);
        }

        /// <summary>
        /// Fills the MAMP_EXTRA_* settings the installer reads, combining fixed defaults with the
        /// MySQL port and password from the model, the database and account values entered for the
        /// new host, and the site URL and document root.
        /// </summary>
        private void PopulateMampExtrasDictionary(string url, string documentroot) {

            // Creating a new dictionary on each call prevents Add from throwing on duplicate keys
            // when the install runs again.
            this.mampExtrasDictionary = new Dictionary<string, string>();
            this.mampExtrasDictionary.Add("MAMP_EXTRA_SITE_NAME", "My Great Blog");
            this.mampExtrasDictionary.Add("MAMP_EXTRA_ADMIN_EMAIL", "test@example.com");
            this.mampExtrasDictionary.Add("MAMP_EXTRA_DB_HOST", "127.0.0.1");
            this.mampExtrasDictionary.Add("MAMP_EXTRA_DB_PORT", data.mysqlport.ToString());
            this.mampExtrasDictionary.Add("MAMP_EXTRA_DB_USERNAME", "root");
            this.mampExtrasDictionary.Add("MAMP_EXTRA_DB_PASSWORD", Conversions.basicconverttodec(data.mysqlpassword));
            this.mampExtrasDictionary.Add("MAMP_EXTRA_DB_CHARSET", "utf8");
            this.mampExtrasDictionary.Add("MAMP_EXTRA_SITE_START_PAGE", "index.php");
            this.mampExtrasDictionary.Add("MAMP_EXTRA_SITE_ADMIN_PAGE", "wp-login.php");
            // An empty site path means the site sits at the host root; SavePackageInstalledData
            // relies on this when building the admin and start URLs.
            this.mampExtrasDictionary.Add("MAMP_EXTRA_SITE_PATH", "");
            this.mampExtrasDictionary.Add("MAMP_EXTRA_DB_PREFIX", "wp_");
			//ACCOUNT
			this.mampExtrasDictionary.Add("MAMP_EXTRA_DB_NAME", this.data.AddHostDatabaseName);
			this.mampExtrasDictionary.Add("MAMP_EXTRA_ACCOUNT_USERNAME", this.data.AddHostWordpressAdmin);
			this.mampExtrasDictionary.Add("MAMP_EXTRA_ACCOUNT_PASSWORD", this.data.AddHostWordpressPassword);
			this.mampExtrasDictionary.Add("MAMP_EXTRA_SITE_ADDRESS", url);
            this.mampExtrasDictionary.Add("MAMP_EXTRA_DOCUMENT_ROOT", documentroot);
            this.mampExtrasDictionary.Add("MAMP_EXTRA_INSTALLATION_HOST", url);
            this.mampExtrasDictionary.Add("MAMP_EXTRA_DB_CONF_PORT", data.mysqlport.ToString());
        }
        

        /// <summary>
        /// On success, passes the installer output and SavePackageInstalledData to
        /// PostInstallActions, then closes the window, then requests saving changes and restarting
        /// servers, each only if its delegate is set.
        /// </summary>
        private void phpinstallerFinished(string result) {
            if (PostInstallActions != null) {
                PostInstallActions(result, this.SavePackageInstalledData);
            }

            if (closeWindow != null)
                closeWindow();

            
            if (saverestartRequest != null) {
                saverestartRequest(null, null, false, null);
            }
        }

        /// <summary>
        /// Restores queue monitoring before throwing, so a failed install does not leave it
        /// switched off.
        /// </summary>
        private void phperrorFinished(Exception exc) {
            log.AddToLog(Logger.Enumerations.LoggingStrategies.E, "There was an error in installing extra.");
            this.mysqlWatcher.EnableMonitoring();
            throw new Exception("Error during installation of extra. Please check logs for additional information.");
        }

        /// <summary>
        /// Returns an empty string for a missing key; the dictionary must already have been built
        /// by PopulateMampExtrasDictionary.
        /// </summary>
        private string GetMampExtrasDictinoaryItem(string item) {
            if (mampExtrasDictionary.ContainsKey(item)) {
                return mampExtrasDictionary[item].ToString();
            }
            return string.Empty;
        }


        /// <summary>
        /// Records the finished install on the virtual host with the given id. Single throws unless
        /// exactly one host has that id.
        /// </summary>
        private void SavePackageInstalledData(int virtualHostID, InstallerResult iresult) {
            //get virtual host
            var host = data.HostsCollection.Single(b => b.id == virtualHostID);

            var description = Conversions.GetPackageDescriptionBasedOnLanguage(this.packWord.info);
            // The admin URL is the host's base web URL plus the admin page, e.g. base plus
            // "wp-login.php" when the site path is empty, or base plus path, "/" and admin page
            // otherwise, with extra slashes removed.
            var appPath = NetworkHelper.GetWebUrlForSingleVirtualHost(host, data.apacheport, data.NginxPort, data.sslport, data.NginxSSLport);
            
            if ( (string.IsNullOrEmpty(GetMampExtrasDictinoaryItem("MAMP_EXTRA_SITE_PATH"))
                || (string.IsNullOrWhiteSpace(GetMampExtrasDictinoaryItem("MAMP_EXTRA_SITE_PATH")) ) ) ) {
                appPath += FileManager.ClearExcessSlashes(GetMampExtrasDictinoaryItem("MAMP_EXTRA_SITE_ADMIN_PAGE"));
                }
            else {
                appPath += FileManager.ClearExcessSlashes(GetMampExtrasDictinoaryItem("MAMP_EXTRA_SITE_PATH") + "/" + GetMampExtrasDictinoaryItem("MAMP_EXTRA_SITE_ADMIN_PAGE"));
            }


            // Same pattern for the start page, except that the empty-path case appends the page
            // without slash clean-up.
            var openUrl = NetworkHelper.GetWebUrlForSingleVirtualHost(host, data.apacheport, data.NginxPort, data.sslport, data.NginxSSLport);
            if ((string.IsNullOrEmpty(GetMampExtrasDictinoaryItem("MAMP_EXTRA_SITE_PATH"))
                || (string.IsNullOrWhiteSpace(GetMampExtrasDictinoaryItem("MAMP_EXTRA_SITE_PATH"))))) {
                openUrl += GetMampExtrasDictinoaryItem("MAMP_EXTRA_SITE_START_PAGE");
            }
            else {
                openUrl += FileManager.ClearExcessSlashes(GetMampExtrasDictinoaryItem("MAMP_EXTRA_SITE_PATH") + "/" + GetMampExtrasDictinoaryItem("MAMP_EXTRA_SITE_START_PAGE"));
            }
            var manifestUrlString = String.Format(Constants.mamprepository_resources_packages, repositoryServer, packWord.manifestPath);
            
            // Uninstall paths reported by the installer are stored as one quoted, comma-separated
            // string.
            host.installedPackages.Add(new PackageInstalled() { virtualhostid = virtualHostID, packagename= packWord.name, version= packWord.version, 
                    sitename = GetMampExtrasDictinoaryItem("MAMP_EXTRA_SITE_NAME"), sitepath = GetMampExtrasDictinoaryItem("MAMP_EXTRA_SITE_PATH"), 
                    unistallPaths = this.CreateUninstallStringFromArray(iresult.path), 
                    startpage= GetMampExtrasDictinoaryItem("MAMP_EXTRA_SITE_START_PAGE"), 
                    sitepathadmin = GetMampExtrasDictinoaryItem("MAMP_EXTRA_SITE_ADMIN_PAGE"), 
                    dbname = iresult.database,
                     active=true,
                    logourl = packWord.icon,
                    description = description,
                    manifestUrlString = manifestUrlString,
                    adminUrlString = appPath ,
                    openInBrowserUrlString = openUrl,
                    tablePrefix_A = GetMampExtrasDictinoaryItem("MAMP_EXTRA_DB_PREFIX")
            } );
            
            // Database record attached to the host's database list and published through
            // DatabaseAddAggregator.
            var oDb = new MAMPCore.Model.Databases();
                oDb.extras = true;
                oDb.name = iresult.database;
                oDb.virtualhostguid = host.GUID;
                oDb.virtualhostid = virtualHostID;
                oDb.GUID = Guid.NewGuid().ToString();
            host.VirtualHostDatabases.Add(oDb);
            this.eventAggregator.GetEvent<DatabaseAddAggregator>().Publish(oDb);
            // A second record with the same GUID, name and host links is published separately
            // through DatabaseAddMapperAggregator; it is not added to the host.
            var oDbGroup = new MAMPCore.Model.Databases();
            oDbGroup.name =  iresult.database;
            oDbGroup.virtualhostguid = host.GUID;
            oDbGroup.virtualhostid = host.id;
            oDbGroup.GUID = oDb.GUID;
            oDbGroup.extras = true;

            this.eventAggregator.GetEvent<DatabaseAddMapperAggregator>().Publish(oDbGroup);

            //end of adding extras
         }


        /// <summary>
        /// Wraps each entry in double quotes and joins the entries with commas, e.g. a and b become
        /// "a","b"; an empty collection gives an empty string and a null one throws.
        /// </summary>
        private string CreateUninstallStringFromArray(ICollection<string> data) {
            var result = string.Empty;
            var x = 0;
            foreach (var d in data) {
                if (x == 0) {
                    result = result + "\"" + d + "\"";
                }else {
                    result = result + ",\"" + d + "\"";
                }
                x++;
            }
            return result;
               
        }
    }
}
