namespace Infrastructure.Utility
{
    /// <summary>
    /// Watches whether the stack's servers run and reports their states to the control panel.
    /// </summary>
    public class MonitorServerActivity
    {
    }
}
