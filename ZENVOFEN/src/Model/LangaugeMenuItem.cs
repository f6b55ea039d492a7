using ZENVOFEN.ViewModels;

namespace ZENVOFEN.Model
{
    /// <summary>
    /// A highlighting language in the editor's language menu.
    /// </summary>
    public class LangaugeMenuItem : IMenuItemEx
    {
        public string Header { get; set; }

        public bool IsSeparator { get; set; }

        public FileViewModel fmv { get; set; }
    }
}
