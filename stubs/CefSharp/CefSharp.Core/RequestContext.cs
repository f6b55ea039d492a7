// Stand-in for CefSharp.Core.dll's BrowserSettings, RequestContextSettings and RequestContext (a browser's preferences).
using System;
using System.Collections.Generic;

namespace CefSharp
{
    public class BrowserSettings
    {
        public int WindowlessFrameRate { get; set; }
    }

    public class RequestContextSettings
    {
        public string CachePath { get; set; }

        public bool IgnoreCertificateErrors { get; set; }
    }

        public class RequestContext : IDisposable
    {
        private static readonly Dictionary<string, object> Defaults = new Dictionary<string, object>
        {
            { "enable_do_not_track", false },
        };

        public RequestContext()
        {
        }

        public RequestContext(RequestContextSettings settings)
        {
        }

        /// <summary>None is set, so: the defaults when includeDefaults, else nothing. Only on the CEF UI thread.</summary>
        public IDictionary<string, object> GetAllPreferences(bool includeDefaults)
        {
            if (!Cef.CurrentlyOnThread(CefThreadIds.TID_UI))
                throw new InvalidOperationException("GetAllPreferences must be called on the CEF UI thread (Cef.UIThreadTaskFactory).");
            return includeDefaults ? new Dictionary<string, object>(Defaults) : new Dictionary<string, object>();
        }

        public void Dispose()
        {
        }
    }
}
