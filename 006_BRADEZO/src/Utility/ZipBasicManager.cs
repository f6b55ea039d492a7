namespace MAMPCore.Utility
{
    /// <summary>
    /// Packs a folder into a zip file and unpacks one into a folder.
    /// </summary>
    public static class ZipBasicManager
    {
    }
}
