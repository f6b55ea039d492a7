/*
 * Follows a log file by tracking readLength, the byte offset already consumed. The constructor
 * shows the tail of the file and sets the offset to the file's length. The watcher then calls
 * ReadNewText, which reads only the bytes past that offset and replaces LogText with them.
 */
using System;
using System.IO;
using System.Text;
using MAMPCore.Utility;

namespace ZENVOFEN.ViewModels.Base
{
    /// <summary>
    /// A tool pane that follows a server's log: LogText is first the log's last 100 lines, then,
    /// each time the log grows, the text it gained (a log that shrank is read again from its start).
    /// A missing log shows nothing until it is written.
    /// </summary>
    public class LogFileToolViewModel : ToolViewModel
    {
        private readonly FileSystemWatcher watcher;
        private long readLength;
        private string logText;

        /// <summary>
        /// A relative log path is taken under the install folder.
        /// </summary>
        public LogFileToolViewModel(string name, string logFileName) : base(name)
        {
            // The base path and the relative name are concatenated, then duplicate backslashes are
            // cleaned.
            if (!string.IsNullOrEmpty(logFileName) && !FileManager.IsPathAbsolute(logFileName))
                logFileName = FileManager.ClearExcessBackSlashes(MAMPCore.Settings.Settings.GetBaseMampPath() + logFileName);
            LogFileName = logFileName;
            // With no file name, no watcher is made and LogText stays null.
            if (string.IsNullOrEmpty(LogFileName)) return;

            string path = FileManager.LocalPath(LogFileName);
            try
            {
                if (File.Exists(path))
                {
                    LogText = FileManager.ReadEndTokens(LogFileName, 100, Encoding.UTF8, "\n");
                    readLength = new FileInfo(path).Length;
                }
                string folder = Path.GetDirectoryName(path);
                // If the folder is missing, no watcher is made, and the pane never updates.
                if (Directory.Exists(folder))
                {
                    watcher = new FileSystemWatcher(folder, Path.GetFileName(path));
                    watcher.Changed += (s, e) => ReadNewText(path);
                    // Created covers a log that appears after the pane was opened.
                    watcher.Created += (s, e) => ReadNewText(path);
                    watcher.EnableRaisingEvents = true;
                }
            }
            catch (Exception ex)
            {
                SimpleLogger.Add2LogDirectly("Error - in opening log " + LogFileName + ": " + ex.Message);
            }
        }

        public string LogFileName { get; private set; }

        public string LogText
        {
            get { return logText; }
            set
            {
                if (logText != value)
                {
                    logText = value;
                    RaisePropertyChanged("LogText");
                }
            }
        }

        private void ReadNewText(string path)
        {
            try
            {
                // ReadWrite sharing lets the server keep writing while the pane reads.
                using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // For example, with an offset of 1000 and a file truncated to 500 bytes, the
                    // offset resets to 0 and all 500 bytes are read.
                    if (stream.Length < readLength) readLength = 0;
                    if (stream.Length == readLength) return;
                    stream.Seek(readLength, SeekOrigin.Begin);
                    var buffer = new byte[stream.Length - readLength];
                    int read = stream.Read(buffer, 0, buffer.Length);
                    // The offset advances by the bytes actually read, which can be fewer than the
                    // buffer size.
                    readLength += read;
                    // LogText is replaced with only the new text, not appended to.
                    LogText = Encoding.UTF8.GetString(buffer, 0, read);
                }
            }
            catch (IOException ex)
            {
                SimpleLogger.Add2LogDirectly("Error - in reading log " + LogFileName + ": " + ex.Message);
            }
        }
    }
}
