namespace MAMPCore.Model
{
    /// <summary>
    /// A host whose file on the cloud changed (change) or was renamed (rename) since it was saved.
    /// </summary>
    public class HostCloudChange
    {
        public VirtualHosts host { get; set; }

        public bool change { get; set; }

        public bool rename { get; set; }
    }
}
