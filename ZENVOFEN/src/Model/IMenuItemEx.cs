using ZENVOFEN.ViewModels;

namespace ZENVOFEN.Model
{
    /// <summary>
    /// An entry of the editor's language menu: its text, whether it is a separator line, and the
    /// file it acts on.
    /// </summary>
    public interface IMenuItemEx
    {
        string Header { get; set; }

        bool IsSeparator { get; set; }

        FileViewModel fmv { get; set; }
    }
}
