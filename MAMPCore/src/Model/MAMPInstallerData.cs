namespace MAMPCore.Model
{
    /// <summary>
    /// What the extras installer is handed for one install.
    /// </summary>
    public class MAMPInstallerData
    {
    }
}
