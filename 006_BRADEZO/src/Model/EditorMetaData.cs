namespace MAMPCore.Model
{
    /// <summary>
    /// One entry of the editor's list of open items.
    /// </summary>
    public class EditorMetaData
    {
    }
}
