namespace MAMPCore.Enums
{
    /// <summary>
    /// Levels of a log line, as LoggerToFile.Add2Log takes them.
    /// </summary>
    public static class SERIOUSNESS
    {
        /// <summary>
        /// Information.
        /// </summary>
        public const string I = "I";

        /// <summary>
        /// Error.
        /// </summary>
        public const string E = "E";
    }
}
