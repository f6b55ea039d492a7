/*
 * Downloads a JSON list of PHP versions from a repository URL on a background task, keeps only
 * versions not already in data.PHPVersionList, and copies them into the bound data.PHPRepository
 * on the UI thread. Loading starts once the window has rendered. Clicking an entry's add button
 * closes this window and opens a modal download window for that entry's zip, passing along the
 * handler given to the constructor.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZENVOFEN.UserControls;
using Newtonsoft.Json;
using MAMPCore;
using MAMPCore.Model;
using MAMPCore.Utility;
using MAMPCore.Settings;
using System.Collections.ObjectModel;
using System.Reflection;

namespace ZENVOFEN.Windows
{
    /// <summary>
    /// Interaction logic for PHPRepository.xaml
    /// </summary>
    public partial class PHPRepository : WindowBase
    {
        private Infrastructure.Services.IModel data = null;

        /// <summary>
        /// Not called here; it is passed unchanged to each DonwloadFileAsync window this window
        /// opens.
        /// </summary>
        MAMPCore.Utility.ServiceHelper.HandleRequest handlerAfterUnzip;

        public PHPRepository(Infrastructure.Services.IModel data, MAMPCore.Utility.ServiceHelper.HandleRequest handlerAfterUnzip)
        {
            this.InitializeComponent();

            this.data = data;
            this.handlerAfterUnzip = handlerAfterUnzip;

            this.DataContext = this.data;

            Title = "Additional PHP versions for MAMP PRO " + MAMPCore.Settings.Settings.GetAppVersionFormated();
        }


        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);

            //Load data on render
            LoadPHPRepositoryItems();
        }

        /// <summary>
        /// Load all php versions from the repository which are not installed yet
        /// </summary>
        private void LoadPHPRepositoryItems()
        {
            ObservableCollection<PHPVersionRepository> repoData = new ObservableCollection<PHPVersionRepository>();
            ObservableCollection<PHPVersionRepository> initData = null;

            // The URL choice, worked through: a 32-bit build uses phpRepositoryList and a 64-bit
            // build uses phpRepositoryList64. Holding Ctrl and Shift when the window renders
            // switches to the matching Test format, so 64-bit plus Ctrl+Shift gives
            // phpRepositoryList64Test. Each format gets the MAMP file version as placeholder 0.
            Boolean is64 = Settings.IsThis64BitBinariesDistro();

            string mampmajorversion = FileManager.GetMAMPFileVersion(Assembly.GetExecutingAssembly());

            String repoPHPUrl = string.Format(Constants.phpRepositoryList, mampmajorversion);

            if (is64) {
                repoPHPUrl = string.Format(Constants.phpRepositoryList64, mampmajorversion);
            }

            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
            {
                repoPHPUrl = string.Format(Constants.phpRepositoryListTest, mampmajorversion);

                if (is64)
                {
                    repoPHPUrl = string.Format(Constants.phpRepositoryList64Test, mampmajorversion);
                }
            }

            // Applied last, so it acts on whichever of the four formats was chosen.
            repoPHPUrl = Settings.UpdateServerUrl(repoPHPUrl);

            //Start repo data download
            var TaskDownload = Task.Factory.StartNew(() =>
            {

                    FileDownloader fd = new FileDownloader();
                    String PHPRepoReposnseData = fd.DownloadAsStringNonThread(repoPHPUrl, 20);

                    // repoData is filled here on the worker thread and touched again only in the
                    // continuation, which runs after this task ends.
                    initData = JsonConvert.DeserializeObject<ObservableCollection<PHPVersionRepository>>(PHPRepoReposnseData);

                    foreach (var single in initData) {

                        // SingleOrDefault throws if two installed entries share a version string;
                        // that faults the task and ends in the error log line instead of an
                        // update.
                        if (data.PHPVersionList.SingleOrDefault(x => x.phpversion == single.phpversion) == null)
                        {
                            repoData.Add(single);
                        }
                    }
                

            });

            //Try to apply
            var TaskDownloadException = TaskDownload.ContinueWith(continuation =>
            {
                // Runs on the UI thread, where the bound collection may be changed; on failure
                // data.PHPRepository and PHPRepositoryLoaded keep their previous values.
                if (continuation.Exception == null)
                {

                    // Cleared first so that a reload replaces the list instead of appending to it.
                    data.PHPRepository.Clear();
                    foreach (var item in repoData)
                    {
                        data.PHPRepository.Add(item);
                    }

                    data.PHPRepositoryLoaded = true;

                    log.Add2Log("I","Repository loaded.");
                }
                else
                {
                    log.Add2Log("E", "Error in downloading main repository metadata.");
                }

            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void lstPHPVersions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void AddVersion_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button's DataContext is the repository row it sits in.
            PHPVersionRepository currEntry = (sender as FrameworkElement).DataContext as PHPVersionRepository;

            //Prepare for download url vars
            String url = Settings.GetRepositoryForMAMPPROPHPVersions() + "php" + currEntry.phpversion + ".zip";

            String localPHPRepository = Settings.GetBaseMampPath() + "bin\\php\\php" + currEntry.phpversion + ".zip";

            log.Add2Log("I", "File url: " + url);
            log.Add2Log("I", "File local php folder: " + localPHPRepository);
            log.Add2Log("I", "File MD5: " + currEntry.md5);

            //Make download
            DonwloadFileAsync downloadWindow = new DonwloadFileAsync(
                data,
                url,
                localPHPRepository,
                currEntry.md5,
                handlerAfterUnzip);

            // This window is closed first; ShowDialog then blocks this handler until the download
            // window closes.
            this.Close();

            downloadWindow.ShowDialog();
        }


        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.Close();
        }

        private void OnMouseDown(object sender, RoutedEventArgs e)
        {
        }
    }
}
