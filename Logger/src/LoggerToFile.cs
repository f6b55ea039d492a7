using System;
using System.Globalization;
using System.IO;
using System.Text;
using Logger.Enumerations;

namespace Logger
{
    /// <summary>
    /// Appends lines to one log file, each as "yyyy-MM-dd HH:mm:ss LEVEL text". It writes
    /// nothing until IsEnabled is set (the programs set it for the "/logenable" argument).
    /// </summary>
    public class LoggerToFile : ILogger
    {
        /// <summary>
        /// One lock for every instance, since several loggers of a program may share one file.
        /// </summary>
        private static readonly object fileLock = new object();

        private readonly string logFilePath;

        /// <summary>
        /// A logger without a file: it writes nothing, enabled or not.
        /// </summary>
        public LoggerToFile()
        {
        }

        /// <summary>
        /// A logger for the given file. The file and its folder are created on the first line
        /// written. Backslashes in the path stand for the folder separator of the system.
        /// </summary>
        public LoggerToFile(string logFilePath)
        {
            if (!string.IsNullOrEmpty(logFilePath) && Path.DirectorySeparatorChar != '\\')
            {
                logFilePath = logFilePath.Replace('\\', Path.DirectorySeparatorChar);
            }
            this.logFilePath = logFilePath;
        }

        /// <summary>
        /// Whether lines are written. False until a caller sets it.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Appends a line with the given level, such as "I", "E", "S" (start) or "F" (finish).
        /// </summary>
        public void Add2Log(string level, string text)
        {
            if (!IsEnabled || string.IsNullOrEmpty(logFilePath))
            {
                return;
            }

            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
                + " " + level + " " + text + Environment.NewLine;

            // A log that cannot be written (locked file, no rights) must not stop the program,
            // so the line is dropped.
            try
            {
                lock (fileLock)
                {
                    string folder = Path.GetDirectoryName(Path.GetFullPath(logFilePath));
                    if (!string.IsNullOrEmpty(folder))
                    {
                        Directory.CreateDirectory(folder);
                    }
                    using (var stream = new FileStream(logFilePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                    using (var writer = new StreamWriter(stream, new UTF8Encoding(false)))
                    {
                        writer.Write(line);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (ArgumentException)
            {
            }
            catch (NotSupportedException)
            {
            }
        }

        /// <summary>
        /// Same as <see cref="Add2Log"/>.
        /// </summary>
        public void AddToLog(string level, string text)
        {
            Add2Log(level, text);
        }

        /// <summary>
        /// Appends a line whose level is the name of the strategy ("I" or "E").
        /// </summary>
        public void AddToLog(LoggingStrategies level, string text)
        {
            Add2Log(level.ToString(), text);
        }
    }
}
