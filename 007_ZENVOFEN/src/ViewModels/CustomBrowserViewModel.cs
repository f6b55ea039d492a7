using Infrastructure.Services;
using ZENVOFEN.ViewModels.Base;

namespace ZENVOFEN.ViewModels
{
    /// <summary>
    /// The editor's browser pane.
    /// </summary>
    public class CustomBrowserViewModel : ToolViewModel
    {
        public CustomBrowserViewModel(IModel modeldata) : base("Browser")
        {
        }
    }
}
