namespace MAMPCore.Model
{
    /// <summary>
    /// A host's file on the cloud to be renamed after its server name changed.
    /// </summary>
    public class CloudOldNameNewName
    {
        public string cloudFileId { get; set; }

        public string oldName { get; set; }

        public string newName { get; set; }

        public string GUID { get; set; }
    }
}
