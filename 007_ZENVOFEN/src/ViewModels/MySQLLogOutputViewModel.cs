using Infrastructure.Services;
using ZENVOFEN.ViewModels.Base;

namespace ZENVOFEN.ViewModels
{
    /// <summary>
    /// The editor's pane with MySQL's log.
    /// </summary>
    public class MySQLLogOutputViewModel : ToolViewModel
    {
        public MySQLLogOutputViewModel(IModel modeldata) : base("MySQL Output")
        {
        }
    }
}
