namespace MAMPCore.Utility
{
    /// <summary>
    /// Checks e-mail addresses.
    /// </summary>
    public static class EMailHelper
    {
    }
}
