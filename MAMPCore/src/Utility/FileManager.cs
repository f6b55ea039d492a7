using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Microsoft.Win32;

namespace MAMPCore.Utility
{
    /// <summary>
    /// File and path helpers. Paths keep the Windows backslashes the callers build.
    /// </summary>
    public static class FileManager
    {
        /// <summary>
        /// Whole text of the file, or an empty string when it is missing or unreadable.
        /// </summary>
        public static string LoadTextFromFile(string path)
        {
            try
            {
                if (File.Exists(LocalPath(path)))
                {
                    return File.ReadAllText(LocalPath(path));
                }
            }
            catch (Exception ex)
            {
                SimpleLogger.Add2LogDirectly("Could not read file " + path + ": " + ex.Message);
            }
            return string.Empty;
        }

        /// <summary>
        /// Writes the text, replacing the file or appending to it. False when it fails.
        /// </summary>
        public static bool SaveTextToFile(string path, string text, bool? append = false)
        {
            try
            {
                if (append == true)
                {
                    File.AppendAllText(LocalPath(path), text);
                }
                else
                {
                    File.WriteAllText(LocalPath(path), text);
                }
                return true;
            }
            catch (Exception ex)
            {
                SimpleLogger.Add2LogDirectly("Could not save file " + path + ": " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Writes the text, replacing the file, and makes its folder first when asked; a failure
        /// is thrown to the caller.
        /// </summary>
        public static void SaveTextToFileThrowException(string path, string text, bool createFolder)
        {
            if (createFolder)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LocalPath(path)));
            }
            File.WriteAllText(LocalPath(path), text);
        }

        public static bool FileExists(string path)
        {
            return File.Exists(LocalPath(path));
        }

        /// <summary>
        /// Deletes the file; true when it is gone (also when it was not there), false when it
        /// could not be deleted.
        /// </summary>
        public static bool DeleteFile(string path)
        {
            try
            {
                File.Delete(LocalPath(path));
                return true;
            }
            catch (Exception ex)
            {
                SimpleLogger.Add2LogDirectly("Could not delete file " + path + ": " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Copies the file, replacing the target when overwrite is set. A target that is a folder
        /// (an existing one, or a path ending with a separator) gets the file under its own name.
        /// False when the copy fails.
        /// </summary>
        public static bool CopyFile(string source, string destination, bool overwrite)
        {
            try
            {
                string target = LocalPath(destination);
                if (Directory.Exists(target) || destination.EndsWith("\\") || destination.EndsWith("/"))
                {
                    target = Path.Combine(target, GetFileNameFromPath(source));
                }
                File.Copy(LocalPath(source), target, overwrite);
                return true;
            }
            catch (Exception ex)
            {
                SimpleLogger.Add2LogDirectly("Could not copy file " + source + " to " + destination + ": " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Copies the folder's files and subfolders, all the way down, into the destination,
        /// making the folders that are missing. An existing file is replaced when overwrite is
        /// set, else kept. A failure is thrown to the caller.
        /// </summary>
        public static void CopyAllFilesFromSourceToDestination(string source, string destination, bool overwrite = true)
        {
            string from = LocalPath(source);
            string to = LocalPath(destination);
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                string target = Path.Combine(to, Path.GetFileName(file));
                if (overwrite || !File.Exists(target))
                {
                    File.Copy(file, target, overwrite);
                }
            }
            foreach (string dir in Directory.GetDirectories(from))
            {
                CopyAllFilesFromSourceToDestination(dir, Path.Combine(to, Path.GetFileName(dir)), overwrite);
            }
        }

        /// <summary>
        /// Deletes the folder with all it holds; true when it is gone (also when it was not
        /// there), false when it could not be deleted.
        /// </summary>
        public static bool DeleteDirectory(string path)
        {
            try
            {
                if (Directory.Exists(LocalPath(path)))
                {
                    Directory.Delete(LocalPath(path), true);
                }
                return true;
            }
            catch (Exception ex)
            {
                SimpleLogger.Add2LogDirectly("Could not delete folder " + path + ": " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Empties the folder: deletes its files and subfolders and keeps the folder itself. True
        /// when it is empty afterwards (also when it was not there); a failure is thrown.
        /// </summary>
        public static bool DeleteAllFilesAndFoldersInDirectory(string path)
        {
            var folder = new DirectoryInfo(LocalPath(path));
            if (!folder.Exists)
            {
                return true;
            }
            foreach (FileInfo file in folder.GetFiles())
            {
                file.Attributes = FileAttributes.Normal;
                file.Delete();
            }
            foreach (DirectoryInfo dir in folder.GetDirectories())
            {
                dir.Delete(true);
            }
            return !folder.EnumerateFileSystemInfos().Any();
        }

        /// <summary>
        /// True when the file (a path relative to the install folder, such as a trigger file of
        /// Constants) lies in the install folder.
        /// </summary>
        public static bool FileExistsInMampFolder(string fileName)
        {
            return FileExists(Settings.Settings.GetBaseMampPath() + fileName);
        }

        /// <summary>
        /// True when the path names an existing file; false for a folder or a path that is not
        /// there.
        /// </summary>
        public static bool IsFile(string path)
        {
            return !string.IsNullOrEmpty(path) && File.Exists(LocalPath(path));
        }

        /// <summary>
        /// True when the file's extension is one of a picture (png, jpg, gif, bmp, ico, tif),
        /// which the editor shows as an image instead of text.
        /// </summary>
        public static bool IsImageFile(string path)
        {
            string[] images = { ".png", ".jpg", ".jpeg", ".gif", ".bmp", ".ico", ".tif", ".tiff" };
            return images.Contains(GetFileNameExtension(path).ToLowerInvariant());
        }

        /// <summary>
        /// The message of the exception and of each inner exception, outermost first.
        /// </summary>
        public static ExceptionMessages GetAllMessagesFromExceptionAndInnerException(Exception exc)
        {
            var messages = new ExceptionMessages();
            for (Exception e = exc; e != null; e = e.InnerException)
            {
                messages.Add(e.Message);
            }
            return messages;
        }

        public static bool DoesDirectoryContainFiles(string path)
        {
            return Directory.Exists(LocalPath(path)) && Directory.EnumerateFileSystemEntries(LocalPath(path)).Any();
        }

        public static bool DoesDirectoryExists(string path)
        {
            return !string.IsNullOrEmpty(path) && Directory.Exists(LocalPath(path));
        }

        /// <summary>
        /// The folders and then the files directly in the folder, each group by name, as the
        /// editor's file tree shows them; empty when the folder is missing.
        /// </summary>
        public static List<Model.FileDir> GetFilesDirsWrapped(string path)
        {
            var items = new List<Model.FileDir>();
            if (!DoesDirectoryExists(path))
            {
                return items;
            }
            foreach (string dir in Directory.GetDirectories(LocalPath(path)).OrderBy(d => d, StringComparer.OrdinalIgnoreCase))
            {
                items.Add(new Model.FileDir(Path.GetFileName(dir), dir, true));
            }
            foreach (string file in Directory.GetFiles(LocalPath(path)).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
            {
                items.Add(new Model.FileDir(Path.GetFileName(file), file, false));
            }
            return items;
        }

        /// <summary>
        /// Reads the first number in the file, as a pid file holds it.
        /// </summary>
        public static bool ReadFileAndConvertToInt(string path, out int value)
        {
            return int.TryParse(LoadTextFromFile(path).Trim(), out value);
        }

        /// <summary>
        /// Names, without their folder, of the files in the folder that match the mask.
        /// </summary>
        public static List<string> GetAllFileNamesFromDirectoryWithFileMask(string path, string mask)
        {
            if (!Directory.Exists(LocalPath(path)))
            {
                return new List<string>();
            }
            return Directory.GetFiles(LocalPath(path), mask).Select(f => Path.GetFileName(f)).ToList();
        }

        /// <summary>
        /// GetAllFileNamesFromDirectoryWithFileMask polled every half second until it finds a file
        /// (a pid file, which a server writes once it runs) or the timeout has passed; then empty.
        /// </summary>
        public static List<string> WaitForFileNamesWithFileMask(string path, string mask, TimeSpan timeout)
        {
            var wait = System.Diagnostics.Stopwatch.StartNew();
            List<string> names;
            while ((names = GetAllFileNamesFromDirectoryWithFileMask(path, mask)).Count < 1 && wait.Elapsed < timeout)
            {
                System.Threading.Thread.Sleep(500);
            }
            return names;
        }

        public static string ChangeBackSlashToSlash(string path)
        {
            return path.Replace('\\', '/');
        }

        public static string ChangeSlashToBackSlash(string path)
        {
            return path.Replace('/', '\\');
        }

        /// <summary>
        /// Joins runs of backslashes into one, as they appear where path pieces are added.
        /// </summary>
        public static string ClearExcessBackSlashes(string path)
        {
            return Regex.Replace(path, @"\\{2,}", "\\");
        }

        /// <summary>
        /// Joins runs of slashes into one, as they appear where the pieces of an address are
        /// added; the two of a scheme (http://) stay.
        /// </summary>
        public static string ClearExcessSlashes(string path)
        {
            return path == null ? null : Regex.Replace(path, @"(?<!:)/{2,}", "/");
        }

        /// <summary>
        /// The path ending with a separator (a backslash is added when it has none), so that a
        /// name appends directly.
        /// </summary>
        public static string AppendBackSlashOnEndPath(string path)
        {
            if (path == null || path.EndsWith("\\") || path.EndsWith("/"))
            {
                return path;
            }
            return path + "\\";
        }

        /// <summary>
        /// A folder path as a folder browser gives it, ending with a separator; an empty one (a
        /// cancelled dialog) stays as it is.
        /// </summary>
        public static string FixPathIfNotFinishedWithSlash(string path)
        {
            return string.IsNullOrEmpty(path) ? path : AppendBackSlashOnEndPath(path);
        }

        /// <summary>
        /// The last part of the path (the file name of a file path, empty for a path ending with a
        /// separator). Backslashes and slashes both separate.
        /// </summary>
        public static string GetFileNameFromPath(string path)
        {
            if (path == null)
            {
                return null;
            }
            return path.Substring(LastSeparator(path) + 1);
        }

        /// <summary>
        /// The extension of the file name with its dot (".php"), empty when it has none or the
        /// path is null.
        /// </summary>
        public static string GetFileNameExtension(string path)
        {
            string name = GetFileNameFromPath(path) ?? string.Empty;
            int dot = name.LastIndexOf('.');
            return dot < 0 || dot == name.Length - 1 ? string.Empty : name.Substring(dot);
        }

        /// <summary>
        /// The file name without its folder and without its extension ("host" for
        /// "cloud\host.zip").
        /// </summary>
        public static string GetFileNameWithoutExtension(string path)
        {
            string name = GetFileNameFromPath(path);
            if (name == null)
            {
                return null;
            }
            int dot = name.LastIndexOf('.');
            return dot > 0 ? name.Substring(0, dot) : name;
        }

        /// <summary>
        /// The folder of a file path, without a separator at its end; a path that names an
        /// existing folder is that folder. So a new file compares equal with the folder it was made
        /// in.
        /// </summary>
        public static string GetDirectoryPathFromFileNamePath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }
            string trimmed = TrimEndSeparators(path);
            if (Directory.Exists(LocalPath(path)))
            {
                return trimmed;
            }
            int last = LastSeparator(trimmed);
            return last > 0 ? trimmed.Substring(0, last) : string.Empty;
        }

        /// <summary>
        /// The folder of the path, ending with a backslash: a file path gives its folder, a
        /// folder path itself; a relative path is taken under basePath when one is given.
        /// </summary>
        public static string GetDirectoryPath(string path, string basePath = null)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }
            if (basePath != null)
            {
                path = CheckAndCreateRootedPath(path, basePath);
            }
            return AppendBackSlashOnEndPath(GetDirectoryPathFromFileNamePath(path));
        }

        /// <summary>
        /// The folder that holds the file or folder, without a separator at its end ("C:\a" for
        /// "C:\a\b" and for "C:\a\b\").
        /// </summary>
        public static string GetDirectoryParent(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }
            string trimmed = TrimEndSeparators(path);
            int last = LastSeparator(trimmed);
            return last > 0 ? trimmed.Substring(0, last) : string.Empty;
        }

        /// <summary>
        /// The name of the last folder of the path: "b" for "C:\a\b\" (a folder path ends with a
        /// separator), "a" for the file path "C:\a\b.txt".
        /// </summary>
        public static string GetDirectoryNameFromPath(string path)
        {
            if (path == null)
            {
                return null;
            }
            int last = LastSeparator(path);
            return last < 0 ? string.Empty : GetFileNameFromPath(path.Substring(0, last));
        }

        /// <summary>
        /// True for a rooted path (a drive letter, a UNC or a root path) as the settings keep
        /// the paths the user chose; false for a relative one, under the install folder, or an
        /// empty one.
        /// </summary>
        public static bool IsPathAbsolute(string path)
        {
            return !string.IsNullOrEmpty(path) && Regex.IsMatch(path, @"^([A-Za-z]:|[\\/])");
        }

        /// <summary>
        /// True for a path on another machine: a UNC path (\\server\share) or a drive mapped to a
        /// network share.
        /// </summary>
        public static bool IsNetworkPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            if (path.StartsWith(@"\\") || path.StartsWith("//"))
            {
                return true;
            }
            if (IsWindows && Regex.IsMatch(path, @"^[A-Za-z]:"))
            {
                try
                {
                    return new DriveInfo(path.Substring(0, 1)).DriveType == DriveType.Network;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the path lies below the base folder (letter case and the kind of separator do
        /// not count).
        /// </summary>
        public static bool IsPathChildOfBasePath(string basePath, string path)
        {
            if (string.IsNullOrEmpty(basePath) || string.IsNullOrEmpty(path))
            {
                return false;
            }
            string root = TrimEndSeparators(ChangeSlashToBackSlash(basePath)) + "\\";
            return ChangeSlashToBackSlash(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The full path of a log file of the settings: a relative one (logs\apache_error.log) is
        /// taken under the base folder. With createFolder the log's folder is made.
        /// </summary>
        public static string CreateLogFilePathFromFilePath(string basePath, string filePath, bool createFolder)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return filePath;
            }
            string path = IsPathAbsolute(filePath) ? filePath : ClearExcessBackSlashes(basePath + "\\" + filePath);
            if (createFolder)
            {
                CheckAndCreateDirectory(GetDirectoryParent(path));
            }
            return path;
        }

        /// <summary>
        /// The last numberOfTokens pieces of the file that the separator ends (the last lines of a
        /// log for "\n"), as the text they make; the whole file when it has fewer. Only the end of
        /// the file is read, and a file a server is writing can be read. A missing file throws.
        /// </summary>
        public static string ReadEndTokens(string path, int numberOfTokens, Encoding encoding, string tokenSeparator)
        {
            using (var stream = new FileStream(LocalPath(path), FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                long size = 8192;
                while (true)
                {
                    long take = Math.Min(size, stream.Length);
                    var bytes = new byte[take];
                    stream.Seek(-take, SeekOrigin.End);
                    int read = 0;
                    while (read < take)
                    {
                        int n = stream.Read(bytes, read, (int)(take - read));
                        if (n == 0)
                            break;
                        read += n;
                    }
                    string text = encoding.GetString(bytes, 0, read);
                    string[] tokens = text.Split(new[] { tokenSeparator }, StringSplitOptions.None);
                    // A separator at the very end closes the last token and starts none.
                    int count = text.EndsWith(tokenSeparator) ? tokens.Length - 1 : tokens.Length;
                    // More tokens than asked for: the first one, maybe cut by the read, is not needed.
                    if (count > numberOfTokens || take == stream.Length)
                    {
                        int skip = Math.Max(0, count - numberOfTokens);
                        return string.Join(tokenSeparator, tokens.Skip(skip));
                    }
                    size *= 2;
                }
            }
        }

        /// <summary>
        /// A configuration text as written from a template, with what the removed sections leave
        /// behind taken out: spaces at line ends, and runs of empty lines, which become one.
        /// </summary>
        public static string CleanConfigFileTextFromExccess(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            string newLine = text.Contains("\r\n") ? "\r\n" : "\n";
            var result = new StringBuilder();
            bool previousEmpty = false;
            foreach (string line in Regex.Split(text, @"\r?\n"))
            {
                string clean = line.TrimEnd();
                bool empty = clean.Length == 0;
                if (empty && previousEmpty)
                {
                    continue;
                }
                result.Append(clean).Append(newLine);
                previousEmpty = empty;
            }
            // Split gives one piece after the last line break, which added one line break too many.
            result.Length -= newLine.Length;
            return result.ToString();
        }

        /// <summary>
        /// The version a configuration template names in its line "MAMP_template_version_MAMP
        /// n" (Constants.templateVersion); -1 when it names none.
        /// </summary>
        public static int GetTemplateVersionNumberFromString(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return -1;
            }
            Match m = Regex.Match(content, Regex.Escape(Constants.templateVersion) + @"\s+(\d+)");
            int version;
            if (m.Success && int.TryParse(m.Groups[1].Value, out version))
            {
                return version;
            }
            return -1;
        }

        /// <summary>
        /// The PHP version folders (phpX.Y.Z) of the install, keyed by major.minor, from the lowest
        /// version up, or from the highest down when descending is set.
        /// </summary>
        public static Dictionary<double, string> PHPVersionsFromDirectory(bool descending)
        {
            var versions = new List<KeyValuePair<Version, string>>();
            string phpFolder = Settings.Settings.GetBaseMampPath() + Constants.phpoptionalfolder;
            if (Directory.Exists(LocalPath(phpFolder)))
            {
                foreach (string dir in Directory.GetDirectories(LocalPath(phpFolder)))
                {
                    string name = Path.GetFileName(dir);
                    Match m = Regex.Match(name, @"^php(\d+)[._](\d+)(?:[._](\d+))?$");
                    if (m.Success)
                    {
                        var version = new Version(int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value), m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : 0);
                        versions.Add(new KeyValuePair<Version, string>(version, name));
                    }
                }
            }
            var ordered = descending ? versions.OrderByDescending(v => v.Key) : versions.OrderBy(v => v.Key);
            var result = new Dictionary<double, string>();
            foreach (var v in ordered)
            {
                double key = double.Parse(v.Key.Major + "." + v.Key.Minor, System.Globalization.CultureInfo.InvariantCulture);
                if (!result.ContainsKey(key))
                {
                    result.Add(key, v.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// A value of the appSettings section of the MAMP app's config file.
        /// </summary>
        public static string GetValueFromMAMPAppConfFile(string key, string path = null)
        {
            if (path == null)
            {
                path = Settings.Settings.GetBaseMampPath() + Constants.appNameExe + ".config";
            }
            try
            {
                var doc = new XmlDocument();
                doc.LoadXml(LoadTextFromFile(path));
                foreach (XmlElement add in doc.SelectNodes("/configuration/appSettings/add"))
                {
                    if (add.GetAttribute("key") == key)
                    {
                        return add.GetAttribute("value");
                    }
                }
            }
            catch (Exception ex)
            {
                SimpleLogger.Add2LogDirectly("Could not read " + key + " from " + path + ": " + ex.Message);
            }
            return string.Empty;
        }
    
        /// <summary>
        /// The program's version as major.minor ("4.2"), from its file version (else its assembly
        /// version): the version the repositories of extras and PHP versions are kept by.
        /// </summary>
        public static string GetMAMPFileVersion(Assembly assembly)
        {
            Version version = GetFileVersion(assembly);
            return version.Major + "." + version.Minor;
        }

        /// <summary>
        /// The program's whole file version, with its build and revision ("4.2.0.1234").
        /// </summary>
        public static string GetMAMPBuildVersion(Assembly assembly)
        {
            return GetFileVersion(assembly).ToString();
        }

        /// <summary>
        /// The program's major.minor version as a number (4.2), to compare with a version the
        /// update check reads.
        /// </summary>
        public static double GetMAMPFileVersionAsDouble(Assembly assembly)
        {
            return GetDoubleFromFileVersion(GetMAMPFileVersion(assembly));
        }

        /// <summary>
        /// The major.minor part of a version text as a number ("4.2.1" gives 4.2, "5" gives 5);
        /// 0 when the text holds no version.
        /// </summary>
        public static double GetDoubleFromFileVersion(string version)
        {
            Match m = Regex.Match(version ?? string.Empty, @"\d+(\.\d+)?");
            double value;
            if (m.Success && double.TryParse(m.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return 0;
        }

        private static Version GetFileVersion(Assembly assembly)
        {
            var attribute = (AssemblyFileVersionAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyFileVersionAttribute));
            Version version;
            if (attribute != null && Version.TryParse(attribute.Version, out version))
            {
                return version;
            }
            return assembly.GetName().Version;
        }

        /// <summary>
        /// Creates the folder and its parents when missing.
        /// </summary>
        public static void CheckAndCreateDirectory(string path)
        {
            Directory.CreateDirectory(LocalPath(path));
        }

        /// <summary>
        /// Makes the folder and its parents when missing, a relative path under basePath when one
        /// is given. True when the folder is there afterwards; a failure is thrown when
        /// throwException is set, else logged and false.
        /// </summary>
        public static bool CheckAndCreateDirectory(string path, bool throwException, string basePath = null)
        {
            try
            {
                string folder = basePath == null ? path : CheckAndCreateRootedPath(path, basePath);
                Directory.CreateDirectory(LocalPath(folder));
                return Directory.Exists(LocalPath(folder));
            }
            catch (Exception ex)
            {
                if (throwException)
                {
                    throw;
                }
                SimpleLogger.Add2LogDirectly("Could not create folder " + path + ": " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// The current user's desktop folder.
        /// </summary>
        public static string GetPathToDesktop()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        }

        /// <summary>
        /// The folder of the hosts overview's page pictures, in the user's MAMP folder; ends with
        /// a backslash.
        /// </summary>
        public static string GetPathToBrowserOverview()
        {
            return Settings.Settings.GetCurrentUserMAMPFolder() + @"browseroverview\";
        }

        /// <summary>
        /// The picture file of a page of the hosts overview: the address made into a file name
        /// (every character other than a letter, digit, dot or dash becomes "_") with the
        /// extension, in the overview's folder.
        /// </summary>
        public static string GetPathToBrowserOverviewWithNameAndExtension(string url, string extension)
        {
            return GetPathToBrowserOverview() + Regex.Replace(url ?? string.Empty, @"[^A-Za-z0-9.\-]", "_") + extension;
        }

        /// <summary>
        /// The current date and time as a part of a file or folder name (2020-03-01_14-05-09).
        /// </summary>
        public static string GetCurrentDateTimeStringFileName()
        {
            return DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Where a host's generated certificate and key go, without extension: the host's name in
        /// the all-users ssl folder (made when missing), with a number added while a .cert or
        /// .key of that name is there.
        /// </summary>
        public static string CreateNewAutoSSLFileName(string servername)
        {
            string folder = Settings.Settings.GetAllUsersConfFolder() + @"ssl\";
            CheckAndCreateDirectory(folder);
            string file = folder + servername;
            for (int i = 1; FileExists(file + ".cert") || FileExists(file + ".key"); i++)
            {
                file = folder + servername + "_" + i;
            }
            return file;
        }

        /// <summary>
        /// The path as it is when rooted (a drive letter, a UNC or a root path, or empty), else
        /// the path under the base folder.
        /// </summary>
        public static string CheckAndCreateRootedPath(string path, string basePath)
        {
            if (string.IsNullOrEmpty(path) || Regex.IsMatch(path, @"^([A-Za-z]:|[\\/])"))
            {
                return path;
            }
            return basePath.TrimEnd('\\', '/') + "\\" + path;
        }

        /// <summary>
        /// The folder joined with the file name (none when empty), a relative folder taken under
        /// the base folder. With keepRelative a path under the base folder is given relative to it,
        /// as the settings keep the install's own paths.
        /// </summary>
        public static string CreateFullPath(string folder, string filename, string basePath, bool keepRelative = false)
        {
            string path = CheckAndCreateRootedPath(folder, basePath);
            if (!string.IsNullOrEmpty(filename))
            {
                path = path.TrimEnd('\\', '/') + "\\" + filename;
            }
            string baseFolder = basePath.TrimEnd('\\', '/') + "\\";
            if (keepRelative && path.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase))
            {
                return path.Substring(baseFolder.Length);
            }
            return path;
        }

        /// <summary>
        /// Opens the text file with the program the system gives its kind (the shell's open verb,
        /// xdg-open off Windows). Throws FileNotFoundException when it is missing.
        /// </summary>
        public static void ShellOpenTextFile(string path)
        {
            if (!FileExists(path))
            {
                throw new FileNotFoundException("Could not find file " + path, path);
            }
            ShellStart(new System.Diagnostics.ProcessStartInfo(LocalPath(path)) { UseShellExecute = true });
        }

        /// <summary>
        /// Starts what the start info names as the shell does: a program runs, a document or a
        /// URL opens in the program the system gives its kind. Mono's shell execute runs programs
        /// only, so off Windows a document or URL that it cannot run goes to xdg-open.
        /// </summary>
        public static System.Diagnostics.Process ShellStart(System.Diagnostics.ProcessStartInfo startInfo)
        {
            try
            {
                return System.Diagnostics.Process.Start(startInfo);
            }
            catch (System.ComponentModel.Win32Exception) when (startInfo.UseShellExecute && Path.DirectorySeparatorChar != '\\')
            {
                return System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("xdg-open", "\"" + LocalPath(startInfo.FileName) + "\"") { UseShellExecute = false });
            }
        }

        /// <summary>
        /// Shows the file selected in its folder in the Windows Explorer (a folder is opened);
        /// elsewhere the folder opens in the system's file manager. False when nothing opened.
        /// </summary>
        public static bool OpenFileInExplorerWinShell(string path)
        {
            try
            {
                if (IsWindows)
                {
                    string arguments = Directory.Exists(path) ? "\"" + path + "\"" : "/select,\"" + path + "\"";
                    ShellStart(new System.Diagnostics.ProcessStartInfo("explorer.exe", arguments) { UseShellExecute = true });
                }
                else
                {
                    string folder = Directory.Exists(LocalPath(path)) ? path : GetDirectoryPathFromFileNamePath(path);
                    ShellStart(new System.Diagnostics.ProcessStartInfo(LocalPath(folder)) { UseShellExecute = true });
                }
                return true;
            }
            catch (Exception ex)
            {
                SimpleLogger.Add2LogDirectly("Could not show " + path + " in its folder: " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Opens the shell's properties dialog of the file; where there is none (off Windows) the
        /// file is shown in its folder. False when nothing opened.
        /// </summary>
        public static bool ShowFilePropertiesShell(string path)
        {
            if (!IsWindows)
            {
                return OpenFileInExplorerWinShell(path);
            }
            try
            {
                var info = new SHELLEXECUTEINFO();
                info.cbSize = Marshal.SizeOf(info);
                info.lpVerb = "properties";
                info.lpFile = path;
                info.nShow = SW_SHOW;
                info.fMask = SEE_MASK_INVOKEIDLIST;
                return ShellExecuteEx(ref info);
            }
            catch (Exception ex)
            {
                SimpleLogger.Add2LogDirectly("Could not show the properties of " + path + ": " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// What the shell's association answers about a file extension (Windows' ASSOCSTR).
        /// </summary>
        public enum AssocStr
        {
            Command = 1,
            Executable = 2,
            FriendlyDocName = 3,
            FriendlyAppName = 4
        }

        /// <summary>
        /// Asks the shell's association of the extension (".txt") for a value: the program that
        /// opens it, its name, ... Throws when the shell has no answer (and off Windows, where
        /// there is no shell association).
        /// </summary>
        public static string AssocQueryString(AssocStr association, string extension)
        {
            uint length = 0;
            NativeAssocQueryString(ASSOCF_NONE, association, extension, null, null, ref length);
            if (length == 0)
            {
                throw new InvalidOperationException("No " + association + " is associated with " + extension + ".");
            }
            var text = new StringBuilder((int)length);
            uint result = NativeAssocQueryString(ASSOCF_NONE, association, extension, null, text, ref length);
            if (result != 0)
            {
                throw new System.ComponentModel.Win32Exception((int)result);
            }
            return text.ToString();
        }

        /// <summary>
        /// The programs the registry names to open files of the extension (".txt"): the
        /// extension's own class and its "open with" classes and applications, of the machine and
        /// of the current user. Each comes with its name and its shell open command (with "%1"
        /// for the file), once per program. Empty when the registry names none (as off Windows).
        /// </summary>
        public static List<Model.DefaultApplicationHandler> RegistryGetRegisteredApplicationExtended(string extension)
        {
            var handlers = new List<Model.DefaultApplicationHandler>();
            try
            {
                var classes = new List<string>();
                var applications = new List<string>();
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(extension))
                {
                    if (key != null)
                    {
                        AddRegistryName(classes, key.GetValue(null) as string);
                        using (RegistryKey progIds = key.OpenSubKey("OpenWithProgids"))
                        {
                            if (progIds != null)
                                foreach (string name in progIds.GetValueNames())
                                    AddRegistryName(classes, name);
                        }
                        using (RegistryKey list = key.OpenSubKey("OpenWithList"))
                        {
                            if (list != null)
                                foreach (string name in list.GetSubKeyNames())
                                    AddRegistryName(applications, name);
                        }
                    }
                }
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\" + extension))
                {
                    if (key != null)
                    {
                        using (RegistryKey progIds = key.OpenSubKey("OpenWithProgids"))
                        {
                            if (progIds != null)
                                foreach (string name in progIds.GetValueNames())
                                    AddRegistryName(classes, name);
                        }
                        using (RegistryKey list = key.OpenSubKey("OpenWithList"))
                        {
                            // Values a, b, c, ... name the programs; MRUList only orders them.
                            if (list != null)
                                foreach (string name in list.GetValueNames().Where(n => n != "MRUList"))
                                    AddRegistryName(applications, list.GetValue(name) as string);
                        }
                    }
                }
                foreach (string progId in classes)
                {
                    using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(progId))
                    {
                        AddHandler(handlers, key, key == null ? null : key.GetValue(null) as string);
                    }
                }
                foreach (string application in applications)
                {
                    using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"Applications\" + application))
                    {
                        AddHandler(handlers, key, key == null ? null : key.GetValue("FriendlyAppName") as string);
                    }
                }
            }
            catch (Exception ex)
            {
                SimpleLogger.Add2LogDirectly("Could not read the programs registered for " + extension + ": " + ex.Message);
            }
            return handlers;
        }

        /// <summary>
        /// The program of a shell open command as the registry keeps it ("C:\Program
        /// Files\App\app.exe" "%1", %SystemRoot%\notepad.exe %1): its path, unquoted, with the
        /// environment variables filled in.
        /// </summary>
        public static string GetExecutablePathFromShellRegistryOpenPath(string command)
        {
            string arguments;
            return SplitCommandLine(command, out arguments);
        }

        /// <summary>
        /// Splits a command line into its program (returned) and the arguments after it. An
        /// unquoted program path may hold spaces: it ends after ".exe".
        /// </summary>
        internal static string SplitCommandLine(string commandLine, out string arguments)
        {
            arguments = string.Empty;
            if (string.IsNullOrWhiteSpace(commandLine))
            {
                return commandLine;
            }
            string line = Environment.ExpandEnvironmentVariables(commandLine.Trim());
            if (line.StartsWith("\""))
            {
                int close = line.IndexOf('"', 1);
                if (close < 0)
                {
                    return line.Substring(1);
                }
                arguments = line.Substring(close + 1).Trim();
                return line.Substring(1, close - 1);
            }
            Match exe = Regex.Match(line, @"^.*?\.exe(?=\s|$)", RegexOptions.IgnoreCase);
            int end = exe.Success ? exe.Length : (line.IndexOf(' ') < 0 ? line.Length : line.IndexOf(' '));
            arguments = line.Substring(end).Trim();
            return line.Substring(0, end);
        }

        /// <summary>
        /// A path of a file or program as the registry gives an icon's place, made a plain path:
        /// environment variables filled in, quotes and an icon index (",0") taken off.
        /// </summary>
        public static string FixIconPathFileName(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }
            string fixedPath = Environment.ExpandEnvironmentVariables(path.Trim());
            fixedPath = Regex.Replace(fixedPath, @",\s*-?\d+$", string.Empty);
            return LocalPath(fixedPath.Trim('"'));
        }

        /// <summary>
        /// The icon the system shows for the file (a program's own icon); null when the file is
        /// missing or has none.
        /// </summary>
        public static System.Drawing.Icon IconFromFilePath(string path)
        {
            try
            {
                if (!string.IsNullOrEmpty(path) && File.Exists(LocalPath(path)))
                {
                    return System.Drawing.Icon.ExtractAssociatedIcon(LocalPath(path));
                }
            }
            catch (Exception ex)
            {
                SimpleLogger.Add2LogDirectly("Could not read the icon of " + path + ": " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// The editor's kind of a file extension (upper case, no dot): the variants of a language
        /// are taken to its main extension (HTM to HTML, PHTML to PHP, PY to PYTHON, ...).
        /// </summary>
        public static string FixWellKnowApplicationExtensions(string extension)
        {
            switch ((extension ?? string.Empty).ToUpperInvariant())
            {
                case "HTM":
                case "XHTML":
                case "SHTML":
                    return "HTML";
                case "PHTML":
                case "PHP3":
                case "PHP4":
                case "PHP5":
                case "PHP7":
                case "INC":
                    return "PHP";
                case "JSON":
                case "MJS":
                    return "JS";
                case "PL":
                case "PM":
                case "CGI":
                    return "PERL";
                case "PY":
                case "PYW":
                    return "PYTHON";
                case "RB":
                case "ERB":
                    return "RUBY";
                case "XSL":
                case "XSLT":
                case "XSD":
                case "SVG":
                case "CONFIG":
                    return "XML";
                case "CONF":
                case "CNF":
                case "INI":
                case "LOG":
                case "HTACCESS":
                    return "TXT";
                case "MARKDOWN":
                    return "MD";
                default:
                    return (extension ?? string.Empty).ToUpperInvariant();
            }
        }

        /// <summary>
        /// The name of the editor's highlighting for a file kind as FixWellKnowApplicationExtensions
        /// gives it ("JavaScript" for JS, "txt" for plain text, which turns highlighting off); a kind
        /// without a name of its own gives the kind itself.
        /// </summary>
        public static string ReturnApplicationHiglightForExtension(string extension)
        {
            switch (extension)
            {
                case "PHP":
                    return "PHP";
                case "HTML":
                    return "HTML";
                case "CSS":
                    return "CSS";
                case "JS":
                    return "JavaScript";
                case "XML":
                    return "XML";
                case "PYTHON":
                    return "Python";
                case "RUBY":
                    return "Ruby";
                case "PERL":
                    return "Perl";
                case "MD":
                    return "MarkDown";
                case "TXT":
                    return "txt";
                default:
                    return extension;
            }
        }

        /// <summary>
        /// Adds the folder's files and subfolders, all the way down, to the zip file (made when
        /// missing; an entry of the same name is replaced), their names under zipPrefixID when one
        /// is given ("Templates/httpd.conf"). progress hears each name. False when it fails.
        /// </summary>
        public static bool ZipAppendDirectory(string zipFile, string directory, Action<string> progress = null, string zipPrefixID = null)
        {
            try
            {
                string root = LocalPath(directory);
                string prefix = string.IsNullOrEmpty(zipPrefixID) ? string.Empty : zipPrefixID.Trim('/', '\\') + "/";
                using (ZipArchive archive = OpenZip(zipFile, File.Exists(LocalPath(zipFile)) ? ZipArchiveMode.Update : ZipArchiveMode.Create))
                {
                    AddFolderToZip(archive, root, prefix, progress);
                }
                return true;
            }
            catch (Exception ex)
            {
                SimpleLogger.Add2LogDirectly("Could not add " + directory + " to " + zipFile + ": " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Unpacks the zip file into the folder (made when missing), replacing files of the same
        /// name; progress hears each name. False when it fails.
        /// </summary>
        public static bool ZipExtract(string zipFile, string destination, Action<string> progress = null)
        {
            try
            {
                ExtractZip(zipFile, destination, progress);
                return true;
            }
            catch (Exception ex)
            {
                SimpleLogger.Add2LogDirectly("Could not extract " + zipFile + " to " + destination + ": " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Unpacks the zip file into the folder (made when missing), replacing files of the same
        /// name. A failure is thrown to the caller.
        /// </summary>
        public static void ZipDecompress(string zipFile, string destination)
        {
            ExtractZip(zipFile, destination, null);
        }

        private static ZipArchive OpenZip(string zipFile, ZipArchiveMode mode)
        {
            var stream = new FileStream(LocalPath(zipFile), mode == ZipArchiveMode.Read ? FileMode.Open : FileMode.OpenOrCreate, mode == ZipArchiveMode.Read ? FileAccess.Read : FileAccess.ReadWrite);
            return new ZipArchive(stream, mode, false);
        }

        private static void AddFolderToZip(ZipArchive archive, string folder, string prefix, Action<string> progress)
        {
            string[] files = Directory.GetFiles(folder);
            string[] dirs = Directory.GetDirectories(folder);
            if (files.Length == 0 && dirs.Length == 0 && prefix.Length > 0)
            {
                // An empty folder is kept as an entry of its own.
                AddZipEntry(archive, prefix, null);
            }
            foreach (string file in files)
            {
                string name = prefix + Path.GetFileName(file);
                if (progress != null)
                    progress(name);
                AddZipEntry(archive, name, file);
            }
            foreach (string dir in dirs)
            {
                AddFolderToZip(archive, dir, prefix + Path.GetFileName(dir) + "/", progress);
            }
        }

        private static void AddZipEntry(ZipArchive archive, string name, string file)
        {
            if (archive.Mode == ZipArchiveMode.Update)
            {
                ZipArchiveEntry old = archive.GetEntry(name);
                if (old != null)
                    old.Delete();
            }
            ZipArchiveEntry entry = archive.CreateEntry(name, CompressionLevel.Optimal);
            if (file == null)
            {
                return;
            }
            entry.LastWriteTime = File.GetLastWriteTime(file);
            using (Stream input = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (Stream output = entry.Open())
            {
                input.CopyTo(output);
            }
        }

        private static void ExtractZip(string zipFile, string destination, Action<string> progress)
        {
            string root = Path.GetFullPath(LocalPath(destination));
            Directory.CreateDirectory(root);
            string rootWithSeparator = root.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            using (ZipArchive archive = OpenZip(zipFile, ZipArchiveMode.Read))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string target = Path.GetFullPath(Path.Combine(root, LocalPath(entry.FullName.Replace('/', '\\'))));
                    // An entry naming a place outside the folder (..\) is not written.
                    if (!target.StartsWith(rootWithSeparator, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    if (progress != null)
                        progress(entry.FullName);
                    if (entry.FullName.EndsWith("/") || entry.FullName.EndsWith("\\"))
                    {
                        Directory.CreateDirectory(target);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    using (Stream input = entry.Open())
                    using (Stream output = new FileStream(target, FileMode.Create, FileAccess.Write))
                    {
                        input.CopyTo(output);
                    }
                }
            }
        }

        private static void AddRegistryName(List<string> names, string name)
        {
            if (!string.IsNullOrEmpty(name) && !names.Contains(name, StringComparer.OrdinalIgnoreCase))
            {
                names.Add(name);
            }
        }

        /// <summary>
        /// Adds the program of the class's or application's shell open command, named by the
        /// registry's name for it (not an indirect "@..." one), else by its file description, else
        /// by its file name; a program already in the list is not added again.
        /// </summary>
        private static void AddHandler(List<Model.DefaultApplicationHandler> handlers, RegistryKey key, string name)
        {
            if (key == null)
            {
                return;
            }
            string command;
            using (RegistryKey open = key.OpenSubKey(@"shell\open\command"))
            {
                command = open == null ? null : open.GetValue(null) as string;
            }
            if (string.IsNullOrWhiteSpace(command))
            {
                return;
            }
            string program = GetExecutablePathFromShellRegistryOpenPath(command);
            if (handlers.Any(h => string.Equals(GetExecutablePathFromShellRegistryOpenPath(h.Path), program, StringComparison.OrdinalIgnoreCase)))
            {
                return;
            }
            if (string.IsNullOrEmpty(name) || name.StartsWith("@"))
            {
                name = null;
                try
                {
                    if (File.Exists(program))
                        name = System.Diagnostics.FileVersionInfo.GetVersionInfo(program).FileDescription;
                }
                catch (Exception)
                {
                }
                if (string.IsNullOrWhiteSpace(name))
                    name = GetFileNameWithoutExtension(program);
            }
            handlers.Add(new Model.DefaultApplicationHandler { Name = name, Path = command });
        }

        private const uint ASSOCF_NONE = 0;
        private const uint SEE_MASK_INVOKEIDLIST = 0x0000000C;
        private const int SW_SHOW = 5;

        [DllImport("shlwapi.dll", EntryPoint = "AssocQueryStringW", CharSet = CharSet.Unicode)]
        private static extern uint NativeAssocQueryString(uint flags, AssocStr str, string pszAssoc, string pszExtra, [Out] StringBuilder pszOut, ref uint pcchOut);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHELLEXECUTEINFO
        {
            public int cbSize;
            public uint fMask;
            public IntPtr hwnd;
            public string lpVerb;
            public string lpFile;
            public string lpParameters;
            public string lpDirectory;
            public int nShow;
            public IntPtr hInstApp;
            public IntPtr lpIDList;
            public string lpClass;
            public IntPtr hkeyClass;
            public uint dwHotKey;
            public IntPtr hIcon;
            public IntPtr hProcess;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool ShellExecuteEx(ref SHELLEXECUTEINFO lpExecInfo);

        /// <summary>
        /// True on Windows, where the path separator is a backslash.
        /// </summary>
        private static bool IsWindows
        {
            get { return Path.DirectorySeparatorChar == '\\'; }
        }

        /// <summary>
        /// Where the last backslash or slash of the path is; -1 when it has none.
        /// </summary>
        private static int LastSeparator(string path)
        {
            return Math.Max(path.LastIndexOf('\\'), path.LastIndexOf('/'));
        }

        /// <summary>
        /// The path without separators at its end, a root ("C:\", "/") kept as it is.
        /// </summary>
        private static string TrimEndSeparators(string path)
        {
            string trimmed = path.TrimEnd('\\', '/');
            if (trimmed.Length == 0 || Regex.IsMatch(trimmed, @"^[A-Za-z]:$"))
            {
                return path.Length > trimmed.Length ? trimmed + path[trimmed.Length] : trimmed;
            }
            return trimmed;
        }

        /// <summary>
        /// The path with this system's separator, so that the backslashes the callers build also
        /// work where the separator is a slash.
        /// </summary>
        public static string LocalPath(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }
    }

    /// <summary>
    /// Messages of an exception and its inner exceptions: a list for the callers that go through
    /// them; as text, a message a line, for the callers that add it to a log line.
    /// </summary>
    public class ExceptionMessages : List<string>
    {
        public override string ToString()
        {
            return string.Join(Environment.NewLine, (IEnumerable<string>)this);
        }

        /// <summary>
        /// The text, for the callers that take the messages as a string (a log line, a message
        /// box).
        /// </summary>
        public static implicit operator string(ExceptionMessages messages)
        {
            return messages == null ? null : messages.ToString();
        }
    }
}
