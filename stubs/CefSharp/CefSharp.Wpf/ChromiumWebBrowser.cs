// Stand-in for CefSharp.Wpf.ChromiumWebBrowser: a WPF control that renders nothing and reports its page loads.
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using CefSharp.StandIn;

namespace CefSharp.Wpf
{
    /// <summary>
    /// Setting Address loads it. As a real browser is made only once its control is shown, loads
    /// asked for before the control is loaded wait for Loaded (the last one counts). See PageLoad
    /// for the events. Scripts do not run: EvaluateScriptAsync answers unsuccessful.
    /// </summary>
    public class ChromiumWebBrowser : ContentControl, IWebBrowser
    {
        public static readonly DependencyProperty AddressProperty = DependencyProperty.Register("Address", typeof(string), typeof(ChromiumWebBrowser),
            new FrameworkPropertyMetadata(null, (d, e) =>
            {
                var address = (string)e.NewValue;
                if (!string.IsNullOrEmpty(address)) ((ChromiumWebBrowser)d).Load(address);
            }));

        private readonly PageLoad pageLoad;
        private readonly object gate = new object();
        private bool created;
        private string waitingUrl;

        public ChromiumWebBrowser()
        {
            pageLoad = new PageLoad(this, () => LoadingStateChanged, () => FrameLoadStart, () => FrameLoadEnd);
            Loaded += (sender, e) =>
            {
                string url;
                lock (gate)
                {
                    created = true;
                    url = waitingUrl;
                    waitingUrl = null;
                }
                if (url != null) pageLoad.Start(url, 0);
            };
        }

        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;

        public event EventHandler<FrameLoadStartEventArgs> FrameLoadStart;

        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;

        public string Address
        {
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }

        public IWebBrowser WebBrowser
        {
            get { return this; }
        }

        /// <summary>May be called from any thread.</summary>
        public void Load(string url)
        {
            lock (gate)
            {
                if (!created)
                {
                    waitingUrl = url;
                    return;
                }
            }
            pageLoad.Start(url, 0);
        }

        public IBrowser GetBrowser()
        {
            return pageLoad;
        }

        public Task<JavascriptResponse> EvaluateScriptAsync(string script)
        {
            return Task.FromResult(new JavascriptResponse { Success = false, Message = "The stand-in browser runs no scripts." });
        }
    }
}
