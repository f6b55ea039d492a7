// Stand-in for a CEF browser's page loads, shared by CefSharp.Wpf and CefSharp.OffScreen: a load fetches and renders nothing, it only reports its stages.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CefSharp.StandIn
{
    /// <summary>
    /// Each load raises, on the CEF UI thread: LoadingStateChanged (loading), FrameLoadStart and
    /// FrameLoadEnd of a main frame, LoadingStateChanged (not loading). The frame's source is an empty page.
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
            var frame = new Frame();
            Task.Delay(delayMilliseconds).ContinueWith(_ => Cef.UIThreadTaskFactory.StartNew(() =>
            {
                Raise(loadingStateChanged(), new LoadingStateChangedEventArgs(true));
                Raise(frameLoadStart(), new FrameLoadStartEventArgs(frame));
                Raise(frameLoadEnd(), new FrameLoadEndEventArgs(frame));
                Raise(loadingStateChanged(), new LoadingStateChangedEventArgs(false));
            }));
        }

        private void Raise<TArgs>(EventHandler<TArgs> handler, TArgs args)
        {
            if (handler != null) handler(sender, args);
        }

        private sealed class Frame : IFrame
        {
            private const string EmptyPage = "<html><head></head><body></body></html>";
            private static long lastIdentifier;

            public Frame()
            {
                Identifier = Interlocked.Increment(ref lastIdentifier);
            }

            public bool IsMain
            {
                get { return true; }
            }

            public long Identifier { get; private set; }

            public Task<string> GetSourceAsync()
            {
                return Task.FromResult(EmptyPage);
            }
        }
    }
}
