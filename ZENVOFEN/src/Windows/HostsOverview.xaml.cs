/*
 * Shows the virtual hosts as tiles with screenshots of their sites, filtered by name prefix,
 * sorted by server name, with buttons that publish Prism events. On render the window copies the
 * model's hosts into OverViewHostsCollection and builds each host's URL. It shows any PNG left
 * from an earlier run, then renders each page in turn in an off-screen CefSharp browser and saves
 * it as a PNG named from the URL. The model flag BrowserScreenShotImagesStartedRendering stays
 * true from the start of a reload until the last page is done, and blocks reloads meanwhile.
 */
using MahApps.Metro.Controls;
using MAMPCore.Model;
using MAMPCore.Utility;
using Infrastructure.Aggregators;
using Prism.Events;
using Prism.Regions;
using System;
using System.Linq;
using System.Diagnostics;
using System.IO;
using CefSharp;
using System.Threading.Tasks;
using Logger;
using CefSharp.BrowserEmbedded;
using System.ComponentModel;
using Infrastructure.Services;
using System.Drawing;
using CefSharp.OffScreen;
using System.Windows;
using MahApps.Metro.Controls.Dialogs;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ZENVOFEN.Windows
{
    /// <summary>
    /// Interaction logic for HostsOverview.xaml
    /// </summary>
    public partial class HostsOverview : Window
    {
        #region Constructs and Destructs

        private IModel data;
        /// <summary>
        /// Holds the URL of the page being captured. DisplayBitmap reads it to name the file,
        /// because its continuation receives only the screenshot task. The two stay matched because
        /// openbrowserpage awaits each page before it sets the next URL.
        /// </summary>
        private static string screenUrl;
        private static ILogger log;
        private IEventAggregator eventAggregator;

        /// <summary>
        /// Initializes a new instance of the HostsOverview class.
        /// </summary>
        public HostsOverview(IModel data, ILogger logIn, IEventAggregator eventAggr)
        {
            InitializeComponent();
            this.data = data;
            // Cleared so the reload button is not blocked by a value left in the shared model.
            this.data.BrowserScreenShotImagesStartedRendering = false;
            this.eventAggregator = eventAggr;
            log = logIn;
            this.Closing += HostsOverview_Closing;
        }

        private void HostsOverview_Closing(object sender, CancelEventArgs e)
        {
            // While the window is shown, closing is cancelled and the window is hidden instead, so
            // this instance and its tiles are kept; once hidden, the event no longer cancels.
            if (this.IsVisible)
            {
                this.Hide();
                e.Cancel = true;
            }
        }

        #endregion

        #region Members

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            // Screenshots are written into this folder, so it is created when missing; a failure
            // is only logged and loading continues.
            if (!MAMPCore.Utility.FileManager.DoesDirectoryExists(FileManager.GetPathToBrowserOverview()))
            {
                log.AddToLog("I", "Browser overview folder does not exist. Creating folder.");
                if (FileManager.CheckAndCreateDirectory(FileManager.GetPathToBrowserOverview(), false, null))
                    log.AddToLog("I", "Browser image cache folder created.");
                else
                    log.AddToLog("E", "Failed creating browser image cache.");
            }
            data.BrowserWidth = 250;
            this.DataContext = data;
            ReloadOverViewEnteries();
        }

        /// <summary>
        /// Filter for the tile view. An empty box passes every host; otherwise a host passes only
        /// if its server name starts with the text, ignoring case. For example, "dev" keeps
        /// "Dev.local" but not "mydev.local". Items must be VirtualHosts.
        /// </summary>
        public bool UserFilter(object item)
        {
            if (string.IsNullOrEmpty(txtFilter.Text))
            {
                return true;
            }
            else
            {
                return ((item as VirtualHosts).servername.ToLower().StartsWith(txtFilter.Text.ToLower()));
            }
        }

        #region Screenshots of hosts


        /// <summary>
        /// Captures one host at a time, and a failure for one host is logged before the loop moves
        /// on. As async void, it keeps running after ReloadOverViewEnteries returns, and it clears
        /// the rendering flag only at the end.
        /// </summary>
        private async void openbrowserpage()
        {
            foreach (VirtualHosts host in data.OverViewHostsCollection)
            {
                try
                {
                    screenUrl = host.OverviewUrl;
                    string t = await LoadSinglePageAndSave("cachePath1", 1.00, host.OverviewUrl);
                    VirtualHosts prod = data.OverViewHostsCollection.SingleOrDefault(x => x.Equals(host));
                    // The path comes from the same URL that DisplayBitmap used, so the tile points
                    // at the file just written.
                    prod.OverviewImageFromWebPage = FileManager.GetPathToBrowserOverviewWithNameAndExtension(screenUrl, ".png");
                }
                catch (Exception er)
                {
                    log.AddToLog("E", "There was an error in creating browser image.");
                    log.AddToLog("E", FileManager.GetAllMessagesFromExceptionAndInnerException(er));
                }
            }
            data.BrowserScreenShotImagesStartedRendering = false;
        }

        /// <summary>
        /// Returns a task that completes the first time LoadingStateChanged reports the browser is
        /// no longer loading. The handler is attached before any Load call, so a fast load is not
        /// missed, and it removes itself so it fires only once. With no address it only waits on a
        /// load that has already started, as in LoadSinglePageAndSave, where the URL goes to the
        /// constructor.
        /// </summary>
        public static Task LoadPageAsync(IWebBrowser browser, string address = null)
        {
            var tcs = new TaskCompletionSource<bool>();

            EventHandler<LoadingStateChangedEventArgs> handler = null;
            handler = (sender, args) =>
            {
                //Wait for while page to finish loading not just the first frame
                if (!args.IsLoading)
                {
                    browser.LoadingStateChanged -= handler;
                    tcs.TrySetResultAsync(true);
                }
            };

            browser.LoadingStateChanged += handler;

            if (!string.IsNullOrEmpty(address))
            {
                browser.Load(address);
            }

            return tcs.Task;
        }

        /// <summary>
        /// Writes the screenshot to the PNG named from screenUrl, replacing any earlier file.
        /// task.Result sits outside the try, so a failed screenshot throws back through
        /// LoadSinglePageAndSave into openbrowserpage's catch. Save errors are only logged, and the
        /// bitmap is still disposed.
        /// </summary>
        private static void DisplayBitmap(Task<System.Drawing.Bitmap> task)
        {
            log.AddToLog("I", "Screenshot url :" + screenUrl);
            string filenameWithPath = FileManager.GetPathToBrowserOverviewWithNameAndExtension(screenUrl, ".png");
            log.AddToLog("I", "Screenshot ready. Saving to :" + filenameWithPath);
            var bitmap = task.Result;
            try
            {
                string buildPath = filenameWithPath;
                using (var stream = new MemoryStream())
                {
                    using (var fs = new FileStream(buildPath, FileMode.Create, FileAccess.ReadWrite))
                    {
                        // The image is encoded to memory first, then its bytes go to the file in
                        // one write.
                        bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);

                        byte[] buffer = stream.ToArray();
                        fs.Write(buffer, 0, buffer.Length);
                    }
                }
            }
            catch (Exception er)
            {
                log.AddToLog("E", "There was an error in creating browser image.");
                log.AddToLog("E", FileManager.GetAllMessagesFromExceptionAndInnerException(er));
            }

            bitmap.Dispose();
            log.AddToLog("I", "Screenshot saved.");
        }

        /// <summary>
        /// Loads one URL in a windowless 1024 by 768 browser with its own request context and
        /// returns only after the screenshot is saved. Both objects are disposed on return, so the
        /// save is awaited inside the using blocks. Certificate errors are ignored, so HTTPS hosts
        /// whose certificates fail checks still render.
        /// </summary>
        private static async Task<string> LoadSinglePageAndSave(string cachePath, double zoomLevel, string TestUrl)
        {
            var browserSettings = new BrowserSettings();
            browserSettings.WindowlessFrameRate = 1;//To get 1 frame per second

            var requestContextSettings = new RequestContextSettings { CachePath = cachePath, IgnoreCertificateErrors = true };

            System.Drawing.Size size = new System.Drawing.Size(1024, 768);
            using (var requestContext = new RequestContext(requestContextSettings))
            {

                using (var browser = new CefSharp.OffScreen.ChromiumWebBrowser(size, TestUrl, browserSettings, requestContext, true))
                {
                    // The zoom handler is attached only above 1; openbrowserpage passes 1.00, so
                    // pages render at default zoom.
                    if (zoomLevel > 1)
                    {
                        //Set the ZoomLevel from the loading url till 100% complete
                        browser.FrameLoadStart += (s, args) =>
                        {
                            var b = ((ChromiumWebBrowser)s);
                            if (args.Frame.IsMain)
                            {
                                b.SetZoomLevel(zoomLevel);
                            }
                        };
                    }

                    await LoadPageAsync(browser);

                    // Runs on CEF's UI thread and only logs the do-not-track preference of the
                    // request context.
                    await Cef.UIThreadTaskFactory.StartNew(delegate
                    {
                        var rc = requestContext;
                        var preferences = rc.GetAllPreferences(true);
                        var doNotTrack = (bool)preferences["enable_do_not_track"];
                        log.AddToLog("I", "DoNotTrack:" + doNotTrack);
                    });

                    bool onUi = Cef.CurrentlyOnThread(CefThreadIds.TID_UI);
                    BitmapUrlData data = new BitmapUrlData();
                    // The true argument makes the capture wait for a newly painted frame instead
                    // of returning the last one.
                    var task = browser.ScreenshotAsync(true, PopupBlending.Popup);
                    await task;
                    await task.ContinueWith(DisplayBitmap);
                    return "finished";
                }

            }
        }

        #endregion

        #endregion

        #region Command

        private void SwithSort_Click(Object sender, RoutedEventArgs e)
        {
            // Replaces any sort with server name ascending on the same default view that carries
            // the filter, so filtering is kept.
            CollectionView cv = (CollectionView)CollectionViewSource.GetDefaultView(lstWrapGrid.ItemsSource);
            cv.SortDescriptions.Clear();
            cv.SortDescriptions.Add(new SortDescription("servername", ListSortDirection.Ascending));
        }

        private void SwithSort2_Click(Object sender, RoutedEventArgs e)
        {
            CollectionView cv = (CollectionView)CollectionViewSource.GetDefaultView(lstWrapGrid.ItemsSource);
            cv.SortDescriptions.Clear();
            cv.SortDescriptions.Add(new SortDescription("servername", ListSortDirection.Descending));
        }

        /// <summary>
        /// Refresh runs UserFilter again on every host against the new text.
        /// </summary>
        private void txtFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            CollectionViewSource.GetDefaultView(lstWrapGrid.ItemsSource).Refresh();
        }

        private void ReloadOverview_Click(Object sender, RoutedEventArgs e)
        {
            // Ignored while screenshots are rendering, so the collection is not cleared under the
            // running capture loop.
            if (!data.BrowserScreenShotImagesStartedRendering)
                ReloadOverViewEnteries();
        }

        private void ReloadOverViewEnteries()
        {
            // Set first, so reload clicks are ignored from here until openbrowserpage finishes.
            data.BrowserScreenShotImagesStartedRendering = true;

            data.OverViewHostsCollection.Clear();
            foreach (var host in data.HostsCollection)
            {
                data.OverViewHostsCollection.Add(host);
            }

            foreach (VirtualHosts host in data.OverViewHostsCollection)
            {
                string urlToOpen = NetworkHelper.CreateLinkToOpenSite(data.apacheport, data.sslport, host.servername,
                    host.sslenabled, host.hostip, host.nginxserver, data.NginxPort, data.NginxSSLport);
                log.AddToLog("I", "Chromium browser fetching virtual host: " + urlToOpen);
                VirtualHosts hostToModify = data.OverViewHostsCollection.SingleOrDefault(x => x.Equals(host));
                hostToModify.OverviewUrl = urlToOpen;

                string pathOfOverviewImage = FileManager.GetPathToBrowserOverviewWithNameAndExtension(hostToModify.OverviewUrl, ".png");
                // A PNG from an earlier capture of the same URL is shown at once, before the new
                // capture overwrites it.
                if (File.Exists(pathOfOverviewImage))
                {
                    hostToModify.OverviewImageFromWebPage = pathOfOverviewImage;
                }
            }
            CollectionView cv = (CollectionView)CollectionViewSource.GetDefaultView(lstWrapGrid.ItemsSource);
            if (cv.CanFilter)
            {
                cv.Filter = new Predicate<object>(UserFilter);
            }
            // Not awaited: this method returns while the pages are captured one by one.
            openbrowserpage();
        }

        #endregion

        /// <summary>
        /// The button's Tag holds the host. The model's selection is set even without an event
        /// aggregator, and the event is published only when one was given.
        /// </summary>
        private void OpenInHosts_Click(Object sender, RoutedEventArgs e)
        {
            Button t = sender as Button;
            System.Diagnostics.Debug.WriteLine(t.Tag.ToString());
            data.SelectedVirtualHost = t.Tag as VirtualHosts;
            if (eventAggregator != null)
            {
                VirtualHosts host = t.Tag as VirtualHosts;

                eventAggregator.GetEvent<SelectVirtualHostAggregator>().Publish(host);
            }
        }

        /// <summary>
        /// Unlike OpenInHosts_Click, this only publishes the event and leaves the model's selection
        /// unchanged.
        /// </summary>
        private void OpenInEditor_Click(Object sender, RoutedEventArgs e)
        {
            Button t = sender as Button;
            System.Diagnostics.Debug.WriteLine(t.Tag.ToString());
            if (eventAggregator != null)
            {
                VirtualHosts host = t.Tag as VirtualHosts;

                eventAggregator.GetEvent<OverviewOpenHostInEditorAggregator>().Publish(host);
            }
        }

        /// <summary>
        /// Both casts are checked, so a double click on anything other than a host item does
        /// nothing.
        /// </summary>
        private void listViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ListViewItem t = sender as ListViewItem;
            if (t != null)
            {
                VirtualHosts host = t.Content as VirtualHosts;
                if (host != null)
                {
                    if (eventAggregator != null) eventAggregator.GetEvent<OpenHostInWebBrowserAgreggator>().Publish(host);
                }
            }
        }
    }
}
