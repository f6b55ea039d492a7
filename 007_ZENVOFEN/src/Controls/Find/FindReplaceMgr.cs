namespace ZENVOFEN.Controls.Find
{
    /// <summary>
    /// Finds and replaces text in the editor's documents for the find and replace window.
    /// </summary>
    public class FindReplaceMgr
    {
    }
}
