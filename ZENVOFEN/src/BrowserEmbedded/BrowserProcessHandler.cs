namespace CefSharp.BrowserEmbedded
{
    /// <summary>
    /// The browser process handler the app gives CEF; the app needs nothing done when the
    /// browser context is ready.
    /// </summary>
    public class BrowserProcessHandler : IBrowserProcessHandler
    {
        public void OnContextInitialized()
        {
        }

        public void Dispose()
        {
        }
    }
}
