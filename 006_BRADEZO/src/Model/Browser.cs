namespace MAMPCore.Model
{
    /// <summary>
    /// A web browser found on the system, offered for opening a host.
    /// </summary>
    public class Browser
    {
    }
}
