using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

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
        /// Creates the folder and its parents when missing.
        /// </summary>
        public static void CheckAndCreateDirectory(string path)
        {
            Directory.CreateDirectory(LocalPath(path));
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
            return string.Join(Environment.NewLine, this);
        }
    }
}
