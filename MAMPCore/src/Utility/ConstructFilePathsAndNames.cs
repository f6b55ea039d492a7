namespace MAMPCore.Utility
{
    /// <summary>
    /// A file path of the settings taken apart into its folder (a relative one taken under the
    /// base folder) and its file name; an empty path gives the base folder and the default name.
    /// </summary>
    public class ConstructFilePathsAndNames
    {
        public string path { get; private set; }

        public string filename { get; private set; }

        public ConstructFilePathsAndNames(string fullpath, string defaultfilename, string basepath)
        {
            if (string.IsNullOrEmpty(fullpath))
            {
                path = basepath;
                filename = defaultfilename;
                return;
            }
            string full = FileManager.CreateFullPath(fullpath, string.Empty, basepath);
            int separator = full.LastIndexOfAny(new[] { '\\', '/' });
            path = full.Substring(0, separator + 1);
            filename = full.Substring(separator + 1);
        }
    }
}
