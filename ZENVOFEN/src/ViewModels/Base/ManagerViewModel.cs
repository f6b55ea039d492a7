namespace ZENVOFEN.ViewModels.Base
{
    /// <summary>
    /// A docked pane that manages other items; the panes' style selector gives it its own style.
    /// </summary>
    public class ManagerViewModel : PaneViewModel
    {
    }
}
