using Infrastructure.Services;
using ZENVOFEN.ViewModels.Base;

namespace ZENVOFEN.ViewModels
{
    /// <summary>
    /// The editor's pane with MySQL's log.
    /// </summary>
    public class MySQLLogOutputViewModel : LogFileToolViewModel
    {
        /// <summary>
        /// Every instance shares this one ContentId, also used as the public ToolContentId.
        /// </summary>
        public const string ToolContentId = "MySQLLogOutputTool";

        public MySQLLogOutputViewModel(IModel modeldata) : base("MySQL Output", modeldata.mysqlerrorloglocation)
        {
            ContentId = ToolContentId;
        }
    }
}
