namespace MAMPCore.Utility
{
    /// <summary>
    /// Checks a serial number that the user enters.
    /// </summary>
    public class TextUIValidator
    {
    }
}
