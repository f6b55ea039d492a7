namespace MAMPCore.Utility
{
    /// <summary>
    /// Keeps the list of recently chosen hosts.
    /// </summary>
    public static class RecentHostsManager
    {
    }
}
