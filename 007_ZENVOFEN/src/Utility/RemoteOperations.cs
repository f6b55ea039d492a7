namespace ZENVOFEN.Utility
{
    /// <summary>
    /// Publishes a host to a remote server and imports one from it.
    /// </summary>
    public class RemoteOperations
    {
    }
}
