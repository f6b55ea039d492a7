/*
 * Each test runs core helpers on files in a temporary folder of its own: the constructor makes the
 * folder, Write puts inputs in it, and Dispose deletes it with everything inside. Most tests call
 * a static helper once and compare the result with fixed strings or file contents. The command
 * test sends three helpers through Run, which waits for their callbacks. The service test points
 * an environment variable at a folder of state files for one call, then restores the variable.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using MAMPCore.Utility;
using Xunit;

namespace MAMP.Tests
{
    /// <summary>
    /// Core helpers the main app's jobs stand on: the copy of a database folder, the path helpers
    /// of the file tree and the log choosers, the log tail, the templates' version, the stored
    /// secrets' encoding and the stop of all services before a backup. All on files in a
    /// temporary folder.
    /// </summary>
    public sealed class CoreUtilityTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder, named by a
        /// 32-digit hex Guid with no hyphens.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "coreutil-" + Guid.NewGuid().ToString("N"));

        public CoreUtilityTests()
        {
            Directory.CreateDirectory(root);
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Creating the parent folders first lets a test write nested paths such as
        /// db/mysql/site/t.frm in one call; the full path is returned for use in asserts.
        /// </summary>
        string Write(string relative, string text)
        {
            string path = Path.Combine(root, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void CopyAllFilesCopiesSubfoldersAndKeepsFilesWithoutOverwrite()
        {
            Write("db/mysql/ibdata1", "data");
            Write("db/mysql/site/t.frm", "table");
            // The destination already holds ibdata1 with other text, so reading "kept" after a
            // copy with false as the last argument shows that existing files are not overwritten;
            // t.frm shows that subfolders are copied too.
            Write("db56/ibdata1", "kept");

            FileManager.CopyAllFilesFromSourceToDestination(Path.Combine(root, "db", "mysql"), Path.Combine(root, "db56"), false);

            Assert.Equal("kept", File.ReadAllText(Path.Combine(root, "db56", "ibdata1")));
            Assert.Equal("table", File.ReadAllText(Path.Combine(root, "db56", "site", "t.frm")));
        }

        [Fact]
        public void FolderOfAPathIsTheFolderItselfOrTheFilesFolder()
        {
            string file = Write("site/sub/index.php", "");
            string folder = Path.Combine(root, "site", "sub");

            Assert.Equal(folder, FileManager.GetDirectoryPathFromFileNamePath(file));
            Assert.Equal(folder, FileManager.GetDirectoryPathFromFileNamePath(folder));
            // With a trailing separator the parent of site/sub/ is still site, so the separator
            // does not count as an empty last part of the path.
            Assert.Equal(Path.Combine(root, "site"), FileManager.GetDirectoryParent(folder + "/"));
            Assert.Equal(@"C:\a", FileManager.GetDirectoryParent(@"C:\a\b.txt"));
            Assert.Equal("b", FileManager.GetDirectoryNameFromPath(@"C:\a\b\"));
            Assert.Equal("host", FileManager.GetFileNameWithoutExtension(@"cloud\host.zip"));
            Assert.Equal(".php", FileManager.GetFileNameExtension("/srv/index.php"));
        }

        [Fact]
        public void CreateFullPathJoinsTheChosenFolderAndTheLogsName()
        {
            // An absolute folder is used as it is and the install folder is ignored; a relative
            // one such as logs is joined under the install folder, C:\MAMP\ plus logs plus
            // nginx_error.log.
            Assert.Equal(@"D:\logs\nginx_error.log", FileManager.CreateFullPath(@"D:\logs\", "nginx_error.log", @"C:\MAMP\", false));
            Assert.Equal(@"C:\MAMP\logs\nginx_error.log", FileManager.CreateFullPath("logs", "nginx_error.log", @"C:\MAMP\"));
            // An empty name gives the folder alone, with no trailing separator.
            Assert.Equal(@"C:\MAMP\backup", FileManager.CreateFullPath("backup", string.Empty, @"C:\MAMP\"));
            // With true, a path inside the install folder is made relative to it: C:\MAMP\logs
            // minus C:\MAMP\ leaves logs, and a.log is joined to that.
            Assert.Equal(@"logs\a.log", FileManager.CreateFullPath(@"C:\MAMP\logs", "a.log", @"C:\MAMP\", true));
            Assert.True(FileManager.IsPathAbsolute(@"C:\MAMP\logs"));
            Assert.False(FileManager.IsPathAbsolute(@"logs\php_error.log"));
        }

        [Fact]
        public void ReadEndTokensGivesTheLastLinesOfALog()
        {
            // Each of the 5000 lines ends in a newline, the last one included.
            string log = Write("logs/error.log", string.Concat(Enumerable.Range(1, 5000).Select(i => "line " + i + "\n")));

            Assert.Equal("line 4999\nline 5000\n", FileManager.ReadEndTokens(log, 2, Encoding.UTF8, "\n"));
            // The file has fewer lines than the 20 asked for, so its whole text comes back,
            // unchanged and with no newline added.
            Assert.Equal("a\nb", FileManager.ReadEndTokens(Write("short.log", "a\nb"), 20, Encoding.ASCII, "\n"));
        }

        [Fact]
        public void TemplateVersionIsReadFromTheBuiltInTemplates()
        {
            Assert.True(FileManager.GetTemplateVersionNumberFromString(ResourceManager.GetResourceText("MAMPCore.Resources.Templates.httpd.conf")) >= 1);
            // The number after the marker text is the version; text with no marker gives -1.
            Assert.Equal(7, FileManager.GetTemplateVersionNumberFromString("# MAMP_template_version_MAMP 7\nListen 80"));
            Assert.Equal(-1, FileManager.GetTemplateVersionNumberFromString("Listen 80"));
        }

        [Fact]
        public void StoredSecretsDecodeToWhatWasEncoded()
        {
            // The text holds a non-ASCII letter and a space, so the round trip checks both.
            string stored = "pässword 1".basicconverttoenc();

            Assert.NotEqual("pässword 1", stored);
            Assert.Equal("pässword 1", Conversions.basicconverttodec(stored));
            // Text that is not an encoding gives null, not an exception.
            Assert.Null(Conversions.basicconverttodec("not an encoding!"));
            // No key here: the MySQL scheme fails as on a wrong key, like its counterpart.
            Assert.Null(Conversions.basicconverttoencMySQL("root|3306"));
        }

        /// <summary>
        /// A command that writes nothing to standard error hands its output (and its id) to the
        /// callbacks, in the core's helpers and checkMAMPservers' own copy.
        /// </summary>
        [Fact]
        public void ACommandsOutputReachesItsCallbacks()
        {
            // Each helper runs "echo hi" from /bin/; the lambdas pass the helper's callbacks
            // through to the three that Run supplies.
            Run((id, result, error) => ProcessStartHelper.DoShellExecuteCommandRequestErrorOrGetOutput("/bin/", "echo", "hi", false, p => id(p), r => result(r), e => error(e)));
            Run((id, result, error) => ProcessStartHelper.DoShellExecuteCommandWaitForOutput("/bin/", "echo", "hi", p => id(p), r => result(r), e => error(e)));
            Run((id, result, error) => checkMAMPservers.ProcessStartHelper.DoShellExecuteCommandRequestErrorOrGetOutput("/bin/", "echo", "hi", false, p => id(p), r => result(r), e => error(e)));
        }

        /// <summary>
        /// The output callback and the error callback both set done, so the 10-second wait fails
        /// only if neither is called. Any error fails the test. Trim drops the newline that echo
        /// adds, and a process id of 0 or less fails the test.
        /// </summary>
        static void Run(Action<Action<int>, Action<string>, Action<Exception>> start)
        {
            int id = 0;
            string output = null;
            Exception failure = null;
            var done = new System.Threading.ManualResetEventSlim();
            start(p => id = p, r => { output = r; done.Set(); }, e => { failure = e; done.Set(); });
            Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
            Assert.Null(failure);
            Assert.Equal("hi", output.Trim());
            Assert.True(id > 0);
        }

        [Fact]
        public void StopAllServicesBlockUIStopsTheRunningServices()
        {
            // The variable is process-wide, so its old value is kept and put back in finally, even
            // when the stop throws.
            string old = Environment.GetEnvironmentVariable("SERVICES_STATE_FOLDER");
            string services = Path.Combine(root, "services");
            Directory.CreateDirectory(services);
            // Every name gets a state file reading "Running"; after the call each file must read
            // "Stopped".
            string[] names = { "MAMPPRO-Apache", "MAMPPRO-Nginx", "MAMPPRO-MySQL", "MAMPPRO", "MAMPDNS", "emailrelay", "MAMPPRO-Memcached" };
            foreach (string name in names)
                File.WriteAllText(Path.Combine(services, name), "Running");
            try
            {
                Environment.SetEnvironmentVariable("SERVICES_STATE_FOLDER", services);
                ServicesStartManager.StopAllServicesBlockUI();
            }
            finally
            {
                Environment.SetEnvironmentVariable("SERVICES_STATE_FOLDER", old);
            }
            Assert.All(names, name => Assert.Equal("Stopped", File.ReadAllText(Path.Combine(services, name)).Trim()));
        }
    }
}
