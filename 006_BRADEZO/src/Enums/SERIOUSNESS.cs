namespace MAMPCore.Enums
{
    /// <summary>
    /// Level of a log line: information or error.
    /// </summary>
    public enum SERIOUSNESS
    {
        I,
        E
    }
}
