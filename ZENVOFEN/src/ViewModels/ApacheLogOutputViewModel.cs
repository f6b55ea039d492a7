using Infrastructure.Services;
using ZENVOFEN.ViewModels.Base;

namespace ZENVOFEN.ViewModels
{
    /// <summary>
    /// The editor's pane with the web server's error log.
    /// </summary>
    public class ApacheLogOutputViewModel : LogFileToolViewModel
    {
        public const string ToolContentId = "ApacheLogOutputTool";

        public ApacheLogOutputViewModel(IModel modeldata) : base("Apache Output", modeldata.logfilesdir)
        {
            ContentId = ToolContentId;
        }
    }
}
