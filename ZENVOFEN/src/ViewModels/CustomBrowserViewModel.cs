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
            ContentId = ToolContentId;
        }

        public const string ToolContentId = "CustomBrowserTool";

        private bool isBrowserLoading;

        /// <summary>
        /// Set by the view from the browser's loading state.
        /// </summary>
        public bool IsBrowserLoading
        {
            get { return isBrowserLoading; }
            set
            {
                if (isBrowserLoading != value)
                {
                    isBrowserLoading = value;
                    RaisePropertyChanged("IsBrowserLoading");
                }
            }
        }
    }
}
