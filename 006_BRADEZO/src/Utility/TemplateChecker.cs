namespace MAMPCore.Utility
{
    /// <summary>
    /// Tells whether the user's configuration templates need a backup.
    /// </summary>
    public class TemplateChecker
    {
    }
}
