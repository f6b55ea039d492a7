namespace MAMPCore.Model
{
    /// <summary>
    /// A file or folder of a folder's listing: its name, full path and whether it is a folder.
    /// </summary>
    public class FileDir
    {
        public FileDir(string name, string path, bool isDir)
        {
            Name = name;
            Path = path;
            IsDir = isDir;
        }

        public string Name { get; set; }

        public string Path { get; set; }

        public bool IsDir { get; set; }
    }
}
