namespace MAMPCore.Utility
{
    /// <summary>
    /// Checks and makes the PRO edition's folders and services.
    /// </summary>
    public class ProVersionFileStructureManager
    {
    }
}
