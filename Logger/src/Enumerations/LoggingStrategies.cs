namespace Logger.Enumerations
{
    /// <summary>
    /// Levels of a log line. The name of the member is what the line shows.
    /// </summary>
    public enum LoggingStrategies
    {
        /// <summary>
        /// Information.
        /// </summary>
        I,

        /// <summary>
        /// Error.
        /// </summary>
        E
    }
}
