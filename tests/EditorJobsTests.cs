using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Folding;
using MAMPCore;
using MAMPCore.Utility;
using ZENVOFEN.Edit.Helper;
using Xunit;
using Settings = MAMPCore.Settings.Settings;

namespace MAMP.Tests
{
    /// <summary>
    /// The code editor's jobs. Its workspace, file and pane view models name WPF types (their base
    /// PaneViewModel holds an ImageSource) and do not load under Mono: the tests run the core's
    /// calls they make on a host's folder, and the PHP the log pane follows through the install
    /// folder's php.exe, whose stand-in hands on to Debian's php; the editor's brace folding
    /// (BraceFoldingStrategy, compiled in from ZENVOFEN) runs as it is.
    /// </summary>
    [Collection("settings database")]
    public sealed class EditorJobsTests : IDisposable
    {
        readonly StackFixture stack = new StackFixture();
        readonly object oldDataDirectory = AppDomain.CurrentDomain.GetData("DataDirectory");
        readonly string host;

        public EditorJobsTests()
        {
            host = Path.Combine(stack.Root, "www", "one");
            Directory.CreateDirectory(Path.Combine(host, "css"));
            File.WriteAllText(Path.Combine(host, "index.php"), "<?php\necho 'Hello';\n");
        }

        public void Dispose()
        {
            AppDomain.CurrentDomain.SetData("DataDirectory", oldDataDirectory);
            stack.Dispose();
        }

        [Fact]
        public void ANewFileOfTheHostsFolderIsListedHighlightedAndPreviewed()
        {
            // A new PHP file as Workspace.CreateNewFile makes it: the template, in the folder chosen.
            string newFile = host + "\\untitled.php";
            Assert.True(FileManager.SaveTextToFile(newFile, ResourceManager.GetResourceText("MAMPCore.Resources.Templates.editor.new.php.txt"), false));
            string path = FileManager.LocalPath(newFile);
            Assert.StartsWith("<?php", File.ReadAllText(path));

            // The file manager's tree of the editor root (RecentFilesViewModel): folders, then files.
            Assert.Equal(new[] { "css", "index.php", "untitled.php" }, FileManager.GetFilesDirsWrapped(host).Select(f => f.Name));
            Assert.True(FileManager.GetFilesDirsWrapped(host)[0].IsDir);

            // Opened as text with PHP highlighting (Workspace.Open, FileViewModel.SetFilePathOut).
            Assert.False(FileManager.IsImageFile(path));
            Assert.Equal("PHP", FileManager.ReturnApplicationHiglightForExtension(FileManager.FixWellKnowApplicationExtensions(
                FileManager.GetFileNameExtension(path).Replace(".", string.Empty).ToUpper())));

            // The preview shows files of the document root only (FileStatsViewModel).
            Assert.True(FileManager.IsPathChildOfBasePath(host, path));
            Assert.False(FileManager.IsPathChildOfBasePath(host, host + "2/index.php"));
        }

        [Fact]
        public void APHPErrorReachesTheLogThePHPPaneFollows()
        {
            stack.UseInThisProcess();
            AppDomain.CurrentDomain.SetData("DataDirectory", Settings.GetCurrentUserMAMPFolder());
            Settings.CurrentUserSqlLiteSettingsDBCheckAndCreate();

            // The save of the settings writes each version's php.ini with the settings' PHP log
            // (logfilesPHP), the file the PHP pane follows; the install's PHP runs a page with it.
            new ConfiguratorFour(Settings.GetAllUsersMAMPFolder(), true).LoadAppPredefineds();
            var php = new PHPSettings();
            Assert.True(new MySQLDBConnection().ExecuteSQLonPHPInlineCommand(php.GetExecPHPVersion(), "<?php\necho $missing;\n", php.GetExecPHPIni()));

            Assert.Contains("Undefined variable $missing", FileManager.ReadEndTokens(stack.File(@"logs\php_error.log"), 100, Encoding.UTF8, "\n"));
        }

        [Fact]
        public void BraceFoldingFoldsTheBlocksOfAPHPText()
        {
            var text = new TextDocument("<?php\nfunction a() {\n    if ($x) {\n        echo $x;\n    }\n}\n$b = [1, 2]; $c = function() { return 1; };\n");
            int error;
            List<NewFolding> folds = new BraceFoldingStrategy().CreateNewFoldings(text, out error).ToList();

            Assert.Equal(-1, error);
            Assert.Equal(2, folds.Count);
            Assert.Equal(text.Text.IndexOf('{'), folds[0].StartOffset);
            Assert.Equal(text.Text.IndexOf("}\n$b") + 1, folds[0].EndOffset);
            Assert.Equal(text.Text.IndexOf("{\n        echo"), folds[1].StartOffset);
        }

        [Fact]
        public void BraceFoldingSkipsOneLineAndUnmatchedBraces()
        {
            var text = new TextDocument("}\nif (a) { b(); }\nwhile (c) {\n  d();\n");
            Assert.Empty(new BraceFoldingStrategy().CreateNewFoldings(text));
        }
    }
}
