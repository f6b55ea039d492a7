namespace MAMPCore.Model
{
    /// <summary>
    /// A host in the list of recently chosen hosts: its GUID and its place in the list (higher
    /// is more recent).
    /// </summary>
    public class RecentVirtualHost
    {
        public string Guid { get; set; }

        public long Sort { get; set; }

        /// <summary>
        /// The host's server name, which the recent hosts list shows.
        /// </summary>
        public string Name { get; set; }
    }
}
