namespace MAMPCore.Model
{
    /// <summary>
    /// One entry of the editor's list of open items: the file of an editor page's tab.
    /// </summary>
    public class EditorMetaData
    {
        public string FilePath { get; set; }
    }
}
