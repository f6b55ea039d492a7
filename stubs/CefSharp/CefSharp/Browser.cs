// Stand-in for CefSharp.dll's browser interfaces: IWebBrowser, IBrowser, IBrowserHost, IFrame, IBrowserProcessHandler.
using System;
using System.Threading.Tasks;

namespace CefSharp
{
    /// <summary>What both ChromiumWebBrowser controls offer.</summary>
    public interface IWebBrowser
    {
        event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;

        void Load(string url);

        IBrowser GetBrowser();
    }

    public interface IBrowser
    {
        IBrowserHost GetHost();
    }

    /// <summary>The host of a browser; the stand-in's has nothing to drive.</summary>
    public interface IBrowserHost
    {
    }

    public interface IFrame
    {
        bool IsMain { get; }

        long Identifier { get; }

        Task<string> GetSourceAsync();
    }

    /// <summary>Told by Cef.Initialize when its context is ready.</summary>
    public interface IBrowserProcessHandler : IDisposable
    {
        void OnContextInitialized();
    }

    public enum CefThreadIds
    {
        TID_UI
    }
}
