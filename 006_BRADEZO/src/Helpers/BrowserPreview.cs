namespace MAMPCore.Helpers
{
    /// <summary>
    /// The web browsers found on the system, offered for opening a host.
    /// </summary>
    public class BrowserPreview
    {
    }
}
