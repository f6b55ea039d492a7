using Logger.Enumerations;

namespace Logger
{
    /// <summary>
    /// A log that takes one line at a time, each with a level such as "I" (information) or
    /// "E" (error).
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Adds a line with the given level, written as it is given.
        /// </summary>
        void AddToLog(string level, string text);

        /// <summary>
        /// Adds a line whose level is the name of the strategy ("I" or "E").
        /// </summary>
        void AddToLog(LoggingStrategies level, string text);
    }
}
