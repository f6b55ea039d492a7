namespace ZENVOFEN.Model
{
    /// <summary>
    /// A file or folder of the editor's file tree was renamed: its old and new path and name.
    /// </summary>
    public class NotifyFileObjectRename
    {
        public string OldFullPath { get; set; }

        public string OldName { get; set; }

        public string FullPath { get; set; }

        public string Name { get; set; }
    }
}
