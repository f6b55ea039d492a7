// Stand-in for a CEF browser's page loads, shared by CefSharp.Wpf and CefSharp.OffScreen: a load fetches its address and renders nothing; it reports its stages and the fetch's outcome.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace CefSharp.StandIn
{
    /// <summary>
    /// Each load raises, on the CEF UI thread: LoadingStateChanged (loading) and FrameLoadStart of a
    /// main frame; then, once the fetch of the address has ended, FrameLoadEnd and LoadingStateChanged
    /// (not loading). The frame's source is what the address answered (an HTTP error's page too);
    /// when nothing answered, GetSourceAsync fails with the fetch's error.
    /// </summary>
    internal sealed class PageLoad : IBrowser, IBrowserHost
    {
        private readonly object sender;
        private readonly Func<EventHandler<LoadingStateChangedEventArgs>> loadingStateChanged;
        private readonly Func<EventHandler<FrameLoadStartEventArgs>> frameLoadStart;
        private readonly Func<EventHandler<FrameLoadEndEventArgs>> frameLoadEnd;

        public PageLoad(object sender, Func<EventHandler<LoadingStateChangedEventArgs>> loadingStateChanged,
            Func<EventHandler<FrameLoadStartEventArgs>> frameLoadStart, Func<EventHandler<FrameLoadEndEventArgs>> frameLoadEnd)
        {
            this.sender = sender;
            this.loadingStateChanged = loadingStateChanged;
            this.frameLoadStart = frameLoadStart;
            this.frameLoadEnd = frameLoadEnd;
        }

        public IBrowserHost GetHost()
        {
            return this;
        }

        /// <summary>Starts a load after delayMilliseconds; the events come from the CEF UI thread.</summary>
        public void Start(string url, int delayMilliseconds)
        {
            Task.Run(async () =>
            {
                await Task.Delay(delayMilliseconds);
                var frame = new Frame(Task.Run(() => Fetch(url)));
                await Cef.UIThreadTaskFactory.StartNew(() =>
                {
                    Raise(loadingStateChanged(), new LoadingStateChangedEventArgs(true));
                    Raise(frameLoadStart(), new FrameLoadStartEventArgs(frame));
                });
                try
                {
                    await frame.GetSourceAsync();
                }
                catch (Exception)
                {
                    // The frame's source keeps the failure for those who ask for it.
                }
                await Cef.UIThreadTaskFactory.StartNew(() =>
                {
                    Raise(frameLoadEnd(), new FrameLoadEndEventArgs(frame));
                    Raise(loadingStateChanged(), new LoadingStateChangedEventArgs(false));
                });
            });
        }

        /// <summary>The page the address answers, read as UTF-8 unless it starts with another byte order mark.</summary>
        private static string Fetch(string url)
        {
            WebResponse response;
            try
            {
                response = WebRequest.Create(url).GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                response = e.Response;
            }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8, true))
                return reader.ReadToEnd();
        }

        private void Raise<TArgs>(EventHandler<TArgs> handler, TArgs args)
        {
            if (handler != null) handler(sender, args);
        }

        private sealed class Frame : IFrame
        {
            private static long lastIdentifier;
            private readonly Task<string> source;

            public Frame(Task<string> source)
            {
                this.source = source;
                Identifier = Interlocked.Increment(ref lastIdentifier);
            }

            public bool IsMain
            {
                get { return true; }
            }

            public long Identifier { get; private set; }

            public Task<string> GetSourceAsync()
            {
                return source;
            }
        }
    }
}
