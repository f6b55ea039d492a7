namespace MAMPCore.Utility
{
    /// <summary>
    /// Levels of a log line, as LoggerToFile.Add2Log takes them.
    /// </summary>
    public static class LogLevels
    {
        /// <summary>
        /// Information.
        /// </summary>
        public const string info = "I";

        /// <summary>
        /// Error.
        /// </summary>
        public const string error = "E";

        /// <summary>
        /// The program finishes.
        /// </summary>
        public const string finalized = "F";
    }
}
