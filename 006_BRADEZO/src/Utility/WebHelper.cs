namespace MAMPCore.Utility
{
    /// <summary>
    /// Fetches files from the web.
    /// </summary>
    public static class WebHelper
    {
    }
}
