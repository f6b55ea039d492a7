/*
 * Shows the PHP error log named in the model as a tool pane. At construction it reads the last
 * lines of the log into LogTextOld as the lines already seen and starts a FileSystemWatcher. Each
 * Changed event for the log file starts a background task that reads the tail again, keeps the
 * lines not in LogTextOld, adds them there, and puts only those new lines into LogText. A lock
 * guards LogTextOld because watcher events and tasks can overlap.
 */
using MAMPCore.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Media;
using ZENVOFEN.ViewModels.Base;

namespace ZENVOFEN.ViewModels {
    [Export(typeof(PHPOutputViewModel))]
    public class PHPOutputViewModel : ToolViewModel {

        #region ctor

        [ImportingConstructor]
        public PHPOutputViewModel(Infrastructure.Services.IModel modeldata) : base("PHP Output") {
            ContentId = ToolContentId;

            // The static converter turns the pack URI string into an ImageSource for the pane's
            // icon.
            IconSource =
            ISC.ConvertFromInvariantString("pack://application:,,,/Images/logfile.png") as ImageSource;

            LogFileName = modeldata.logfilesPHP;

            InitilizeFileSystemWatcher();
        }

        private void InitilizeFileSystemWatcher() {
            // The watched folder is Path.GetDirectoryName of the helper's result. Subdirectories
            // are included, so changes anywhere below that folder raise events, and the handler
            // filters them by full path.
            string directory = FileManager.GetDirectoryPath(LogFileName);
            watcher = new FileSystemWatcher();
            watcher.Changed += watcher_Changed;
            watcher.Path = Path.GetDirectoryName(directory);
            watcher.IncludeSubdirectories = true;
            watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.LastAccess;
            watcher.EnableRaisingEvents = true;

            try {          
                // The initial tail fills the set of seen lines, so only lines written later are
                // reported.
                string error_log = ReadEndTokens(LogFileName, 100, Encoding.UTF8, "\n");
                using (StringReader reader = new StringReader(error_log)) {
                    string line;
                    while ((line = reader.ReadLine()) != null) {
                        LogTextOld.Add(line);
                    }
                }            
            }                  
            catch (Exception) {              
                // If this read fails, LogTextOld stays empty, and the first change reports the
                // whole tail as new.
                SimpleLogger.Add2LogDirectly($"Error - in opening read file for php error log.");
            }
        }

        FileSystemWatcher watcher;

        private readonly object _logTextOldLock = new object();
    

        void watcher_Changed(object sender, FileSystemEventArgs e) {
            // Creations, deletions and renames are ignored; only writes to an existing file
            // trigger a re-read.
            if (e.ChangeType != WatcherChangeTypes.Changed) {
                return;
            }

            // Exact, case-sensitive string comparison, so the event path must be written the same
            // way as LogFileName.
            if (e.FullPath == LogFileName) {
                try {
                    ReadFileFromBack(e.FullPath, 100, Encoding.UTF8, "\n");
                }
                catch (Exception) {                  
                    SimpleLogger.Add2LogDirectly($"Error - in opening read file for php error log.");                   
                }
            }
        }

        #endregion ctor

        #region Constants

        /// <summary>
        /// Defines the unique identifier for this tool.
        /// </summary>
        public const string ToolContentId = "PHPOutputTool";

        #endregion Constants

        #region Properties

        private static ImageSourceConverter ISC = new ImageSourceConverter();

        private string _logText;

        public string LogText {
            get { return _logText; }
            set {
                if (_logText != value) {
                    _logText = value;
                    RaisePropertyChanged("LogText");
                }
            }
        }

        private List<string> _logTextOld;

        public List<string> LogTextOld {
            get {
                if (_logTextOld == null)
                    _logTextOld = new List<string>();
                return _logTextOld;
            }
            set {
                if (_logTextOld != value) {
                    _logTextOld = value;
                    RaisePropertyChanged("LogTextOld");
                }
            }
        }

        private string _logFileName;

        public string LogFileName {
            get { return _logFileName; }
            set {
                if (_logFileName != value) {
                    _logFileName = value;
                    RaisePropertyChanged("LogFileName");
                }
            }
        }

        #endregion Properties

        #region Filewatcher PHP

        #region Read from end of file

        /// <summary>
        /// Inside the task the tail is always read as 100 lines of UTF-8 separated by "\n",
        /// whatever arguments are passed.
        /// </summary>
        private void ReadFileFromBack(string path, long numberOfTokens, Encoding encoding, string tokenSeparator) {


            Task<string> task = Task<string>.Factory.StartNew(() => {
                string result = ReadEndTokens(path, 100, Encoding.UTF8, "\n");
                List<string> tailLines = new List<string>();
                using (StringReader reader = new StringReader(result)) {
                    string line;
                    while ((line = reader.ReadLine()) != null) {
                        tailLines.Add(line);
                    }
                }
                StringBuilder builder = new StringBuilder();
                lock (_logTextOldLock) {
                    // Except yields each tail line at most once and skips any line already in the
                    // seen list. For example, seen {a, b} and tail {b, c, c} give just c, and a
                    // later line identical to an earlier one is never shown.
                    var newLines = GetListDifference(LogTextOld, tailLines).ToList();

                    foreach (var newLine in newLines) {
                        builder.AppendLine(newLine);
                        LogTextOld.Add(newLine);
                    }
                }

                return builder.ToString();
            });

            // On a faulted task LogText keeps its old value. Otherwise LogText is set on a
            // thread-pool thread, and to an empty string when no line is new.
            Task R = task.ContinueWith((obj) => {
                if (obj.Exception != null) {
                    return;
                }
                else {
                    var final = obj.Result;
                    Debug.WriteLine(final);
                    LogText = final;
                }
            });
        }

        #endregion


        /// <summary>
        /// Walks backward from the end one character width at a time, counting separators, and
        /// returns everything after the separator that reaches numberOfTokens. For "a\nb\nc\n" with
        /// 2 it returns "c\n", because the trailing separator counts as one. The first byte is
        /// never examined, and if too few separators are found the whole file is returned.
        /// </summary>
        public static string ReadEndTokens(string path, long numberOfTokens, Encoding encoding, string tokenSeparator) {

            // The step size is the byte width of "\n" in the encoding (1 for UTF-8), not the width
            // of tokenSeparator.
            int sizeOfChar = encoding.GetByteCount("\n");
            byte[] buffer = encoding.GetBytes(tokenSeparator);


            // FileShare.ReadWrite lets the log be read while another process keeps it open for
            // writing.
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
                Int64 tokenCount = 0;
                Int64 endPosition = fs.Length / sizeOfChar;
                for (Int64 position = sizeOfChar; position < endPosition; position += sizeOfChar) {
                    fs.Seek(-position, SeekOrigin.End);
                    fs.Read(buffer, 0, buffer.Length);

                    if (encoding.GetString(buffer) == tokenSeparator) {
                        tokenCount++;
                        if (tokenCount == numberOfTokens) {
                            // After the separator has been read, the stream position is just past
                            // it, so the buffer covers the rest of the file.
                            byte[] returnBuffer = new byte[fs.Length - fs.Position];
                            fs.Read(returnBuffer, 0, returnBuffer.Length);
                            return encoding.GetString(returnBuffer);
                        }
                    }
                }


                // handle case where number of tokens in file is less than numberOfTokens
                fs.Seek(0, SeekOrigin.Begin);
                // Fallback for short logs: the entire file is read into memory.
                buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);
                return encoding.GetString(buffer);
            }
        }

        #region Compare Old and new Log

        private IEnumerable<string> GetListDifference(List<string> seenLines, List<string> readLines) {
            return readLines.Except(seenLines);
        }

        /// <summary>
        /// Splits both strings on "\n" and removes duplicates. It returns the lines of the side
        /// with more distinct lines that are missing from the other side, using s1 when the counts
        /// are equal. For example, "a\nb" and "a\nb\nc" give ["c"].
        /// </summary>
        private List<string> GetStringsDifference(string s1, string s2) {
            IEnumerable<string> list1 = s1.Split('\n').Distinct();
            IEnumerable<string> list2 = s2.Split('\n').Distinct();
            List<string> output;
            if (list2.Count() > list1.Count()) {
                output = list2.Except(list1).ToList();
            }
            else {
                output = list1.Except(list2).ToList();
            }
            return (output);
        }

        #endregion Compare Old and new Log

        #endregion Filewatcher PHP
    }
}
