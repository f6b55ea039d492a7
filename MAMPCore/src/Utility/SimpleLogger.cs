using System;
using System.IO;

namespace MAMPCore.Utility
{
    /// <summary>
    /// Appends time stamped lines to the app's log file in the install's logs folder.
    /// </summary>
    public static class SimpleLogger
    {
        public static bool IsEnabled { get; set; } = true;

        public static void Add2LogDirectly(string text)
        {
            if (!IsEnabled)
            {
                return;
            }
            try
            {
                Add2LogDirectly(FileManager.ClearExcessBackSlashes(Settings.Settings.GetBaseMampPath() + Constants.mainlogsPath + Constants.mamplogfile), text, true);
            }
            catch (Exception)
            {
                // no install path yet: nowhere to log
            }
        }

        /// <summary>
        /// Writes the text as one line into the given file, appended or replacing it.
        /// </summary>
        public static void Add2LogDirectly(string path, string text, bool append)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path.Replace('\\', Path.DirectorySeparatorChar)));
                string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + text + Environment.NewLine;
                FileManager.SaveTextToFile(path, line, append);
            }
            catch (Exception)
            {
                // logging never stops the caller
            }
        }
    }
}
