namespace MAMPCore.Helpers
{
    /// <summary>
    /// The machine's name on the local network (Bonjour/zeroconf).
    /// </summary>
    public static class BonjourHelper
    {
    }
}
