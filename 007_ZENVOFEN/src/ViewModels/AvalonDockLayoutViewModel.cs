namespace ZENVOFEN.ViewModels
{
    /// <summary>
    /// Saves and restores the editor's docking layout for a host.
    /// </summary>
    public class AvalonDockLayoutViewModel
    {
    }
}
