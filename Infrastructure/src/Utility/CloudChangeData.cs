using MAMPCore.Model;

namespace Infrastructure.Utility
{
    /// <summary>
    /// A change that the cloud work hands back for a host: its file's id on the cloud, or the
    /// new name it goes by there.
    /// </summary>
    public class CloudChangeData
    {
        public VirtualHosts host { get; set; }

        public string cloudFileId { get; set; }

        public string newName { get; set; }
    }
}
