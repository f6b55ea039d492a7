using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Utils;
using MAMPCore.Utility;
using ZENVOFEN.Edit.Helper;
using Xunit;

namespace MAMP.Tests
{
    /// <summary>
    /// The code editor's jobs. Its workspace, file and pane view models name WPF types (their base
    /// PaneViewModel holds an ImageSource) and do not load under Mono: the workspace test runs the
    /// calls they make on a host's folder (core and the AvalonEdit stand-in's document); PHP runs on
    /// a host's file through the install folder's php.exe, whose stand-in hands on to Debian's php;
    /// the editor's brace folding (BraceFoldingStrategy, compiled in from 007) runs as it is.
    /// </summary>
    [Collection("settings database")]
    public sealed class EditorJobsTests : IDisposable
    {
        readonly StackFixture stack = new StackFixture();
        readonly string oldRegistry = Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH");
        readonly string host;

        public EditorJobsTests()
        {
            host = Path.Combine(stack.Root, "www", "one");
            Directory.CreateDirectory(Path.Combine(host, "css"));
            File.WriteAllText(Path.Combine(host, "index.php"), "<?php\necho 'Hello';\n");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", oldRegistry);
            stack.Dispose();
        }

        [Fact]
        public void TheWorkspaceOpensEditsSavesAndListsAFileOfTheHostsFolder()
        {
            // A new PHP file as Workspace.CreateNewFile makes it: the template, in the folder chosen.
            string newFile = host + "\\untitled.php";
            Assert.True(FileManager.SaveTextToFile(newFile, ResourceManager.GetResourceText("MAMPCore.Resources.Templates.editor.new.php.txt"), false));

            // The file manager's tree of the editor root (RecentFilesViewModel): folders, then files.
            Assert.Equal(new[] { "css", "index.php", "untitled.php" }, FileManager.GetFilesDirsWrapped(host).Select(f => f.Name));
            Assert.True(FileManager.GetFilesDirsWrapped(host)[0].IsDir);

            // Opened as text with PHP highlighting (Workspace.Open, FileViewModel.SetFilePathOut).
            string path = FileManager.LocalPath(newFile);
            Assert.False(FileManager.IsImageFile(path));
            Assert.Equal("PHP", FileManager.ReturnApplicationHiglightForExtension(FileManager.FixWellKnowApplicationExtensions(
                FileManager.GetFileNameExtension(path).Replace(".", string.Empty).ToUpper())));
            TextDocument document;
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (StreamReader reader = FileReader.OpenStream(stream, Encoding.UTF8))
                document = new TextDocument(reader.ReadToEnd());
            Assert.StartsWith("<?php", document.Text);

            // Edited in the editor, saved as Workspace.Save does.
            document.Replace(document.TextLength, 0, "\necho 'edited';\n");
            File.WriteAllText(path, document.Text);
            Assert.EndsWith("echo 'edited';\n", File.ReadAllText(path));

            // The preview shows files of the document root only (FileStatsViewModel).
            Assert.True(FileManager.IsPathChildOfBasePath(host, path));
            Assert.False(FileManager.IsPathChildOfBasePath(host, host + "2/index.php"));
        }

        [Fact]
        public void PHPRunsOnAHostsFileThroughTheInstallFoldersPhpExe()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "mamp-tests-registry"));
            using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\calmero\MAMP"))
                key.SetValue("MAMPInstallPath", stack.Install);
            var php = new PHPSettings("php7.4.1");
            string exe = FileManager.LocalPath(php.GetExecPHPVersionPath());
            Assert.StartsWith(stack.Install, exe);
            if (!File.Exists(exe))
            {
                // The stand-in install of this branch has no php.exe yet: one that hands on to Debian's php.
                File.WriteAllText(exe, "#!/bin/sh\nexec php \"$@\"\n");
                using (var chmod = System.Diagnostics.Process.Start("chmod", "+x " + exe)) chmod.WaitForExit();
            }
            File.WriteAllText(Path.Combine(host, "run.php"), "<?php\nfile_put_contents(__DIR__ . '/ran.txt', 'ran ' . PHP_VERSION);\necho $missing;\n");
            string log = Path.Combine(stack.Install, "logs", "php_error.log");
            Directory.CreateDirectory(Path.GetDirectoryName(log));

            ProcessStartHelper.DoShellExecuteCommandWithResultNonThread(string.Empty, php.GetExecPHPVersionPath(),
                "-c \"" + FileManager.LocalPath(php.GetExecPHPIni()) + "\" -d log_errors=1 -d display_errors=0 -d error_log=\"" + log + "\" -f \"" + Path.Combine(host, "run.php") + "\"");

            Assert.StartsWith("ran ", File.ReadAllText(Path.Combine(host, "ran.txt")));
            // The PHP output pane follows this log (the settings' logfilesPHP).
            Assert.Contains("Undefined variable $missing", FileManager.ReadEndTokens(log, 100, Encoding.UTF8, "\n"));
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
