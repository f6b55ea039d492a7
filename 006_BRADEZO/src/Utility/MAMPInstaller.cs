namespace MAMPCore.Utility
{
    /// <summary>
    /// Writes the configuration that the installer of an extra reads.
    /// </summary>
    public static class MAMPInstaller
    {
    }
}
