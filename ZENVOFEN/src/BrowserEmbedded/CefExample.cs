using System;

namespace CefSharp.BrowserEmbedded
{
    /// <summary>
    /// The app's start-up of the embedded browsers (not part of CefSharp): initialises CEF once
    /// for the whole process.
    /// </summary>
    public static class CefExample
    {
        /// <summary>
        /// Offscreen rendering lets the hosts overview take screenshots; the remote debugging port
        /// serves the browsers' developer tools. Does nothing when CEF already runs.
        /// </summary>
        public static void Init(bool osr, int remoteDebuggingPort, bool multiThreadedMessageLoop, IBrowserProcessHandler browserProcessHandler)
        {
            if (Cef.IsInitialized)
            {
                return;
            }

            var settings = new CefSettings
            {
                RemoteDebuggingPort = remoteDebuggingPort,
                MultiThreadedMessageLoop = multiThreadedMessageLoop,
                WindowlessRenderingEnabled = osr
            };

            if (!Cef.Initialize(settings, true, browserProcessHandler))
            {
                throw new InvalidOperationException("CEF could not be initialised.");
            }
        }
    }
}
