// Stand-in for CefSharp.OffScreen.ChromiumWebBrowser and PopupBlending: an off-screen browser that renders nothing; its screenshots are blank.
using System;
using System.Drawing;
using System.Threading.Tasks;
using CefSharp.StandIn;

namespace CefSharp.OffScreen
{
    public enum PopupBlending
    {
        Main,
        Popup,
        Blend
    }

    /// <summary>
    /// With automaticallyCreateBrowser, the address given loads by itself shortly after the browser is
    /// made (50 ms, so that handlers attached right after the constructor see it), as a created browser
    /// does; Load loads at once. See PageLoad for the events.
    /// </summary>
    public class ChromiumWebBrowser : IWebBrowser, IDisposable
    {
        private const int CreationDelayMilliseconds = 50;

        private readonly PageLoad pageLoad;

        public ChromiumWebBrowser(Size size, string address = "", BrowserSettings browserSettings = null, RequestContext requestContext = null, bool automaticallyCreateBrowser = true)
        {
            Size = size;
            pageLoad = new PageLoad(this, () => LoadingStateChanged, () => FrameLoadStart, () => FrameLoadEnd);
            if (automaticallyCreateBrowser && !string.IsNullOrEmpty(address)) pageLoad.Start(address, CreationDelayMilliseconds);
        }

        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;

        public event EventHandler<FrameLoadStartEventArgs> FrameLoadStart;

        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;

        public Size Size { get; private set; }

        public void Load(string url)
        {
            pageLoad.Start(url, 0);
        }

        public IBrowser GetBrowser()
        {
            return pageLoad;
        }

        /// <summary>Nothing is rendered, so the zoom changes nothing.</summary>
        public void SetZoomLevel(double zoomLevel)
        {
        }

        /// <summary>A white bitmap of the browser's size.</summary>
        public Task<Bitmap> ScreenshotAsync(bool ignoreExistingScreenshot = false, PopupBlending blend = PopupBlending.Main)
        {
            var bitmap = new Bitmap(Math.Max(1, Size.Width), Math.Max(1, Size.Height));
            using (Graphics graphics = Graphics.FromImage(bitmap)) graphics.Clear(Color.White);
            return Task.FromResult(bitmap);
        }

        public void Dispose()
        {
        }
    }
}
