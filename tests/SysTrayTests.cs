using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using MAMPCore.Model;
using MAMPCore.Utility;
using Xunit;

namespace MAMP.Tests
{
    /// <summary>
    /// The tray (MAMPROSysTray) under Mono and Xvfb, for a user whose home, settings database and PRO flag
    /// are in a temporary folder. Its icon and menu run in TrayDriver (tests/TrayDriver), which
    /// sets them up as the tray's Program does and reads the menu; the single-instance check runs
    /// the tray's exe itself. The service helper is the install folder's stand-in, which logs its
    /// arguments to logs/servprocManagment.log; the system's opener (xdg-open on PATH) is a script
    /// that records its arguments.
    /// </summary>
    [Collection("settings database")]
    public sealed class SysTrayTests : IDisposable
    {
        readonly StackFixture stack = new StackFixture();
        readonly string oldConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        readonly List<Process> started = new List<Process>();

        string Home => Path.Combine(stack.Root, "home");
        string ConfigHome => Path.Combine(Home, ".config");
        string Bin => Path.Combine(stack.Root, "bin");
        string Opened => Path.Combine(stack.Root, "xdg-open.args");
        string HelperLog => stack.File(@"logs\servprocManagment.log");

        /// <summary>The driver's output folder, where the tray's exe and the WindowsBase stand-in lie.</summary>
        static string TrayFolder => AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/')
            .Replace(Path.Combine("tests", "bin"), Path.Combine("tests", "TrayDriver", "bin"));

        public SysTrayTests()
        {
            // The settings database of the temporary user, made through the project's Settings.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", ConfigHome);
            AppDomain.CurrentDomain.SetData("DataDirectory", MAMPCore.Settings.Settings.GetCurrentUserMAMPFolder());
            MAMPCore.Settings.Settings.CurrentUserSqlLiteSettingsDBCheckAndCreate();
            // The edition flag the PRO control panel writes, in Mono's registry of that user.
            string key = Path.Combine(Home, ".mono/registry/CurrentUser/software/calmero/mamp");
            Directory.CreateDirectory(key);
            File.WriteAllText(Path.Combine(key, "values.xml"), "<values>\n<value name=\"isPro\"\ntype=\"string\">1</value>\n</values>\n");

            Recorder(Path.Combine(Bin, "xdg-open"), Opened);
        }

        static void Recorder(string file, string record)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "#!/bin/sh\necho \"args: $*\" >> '" + record + "'\n");
            using (var p = Process.Start(new ProcessStartInfo("chmod", "+x " + file) { UseShellExecute = false })) p.WaitForExit();
        }

        void SetService(string name, string state) => File.WriteAllText(Path.Combine(stack.Services, name), state);

        ProcessStartInfo UnderXvfb(string program, string args)
        {
            var psi = new ProcessStartInfo("xvfb-run", "-a " + program + " " + args)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = stack.Root,
            };
            psi.EnvironmentVariables["HOME"] = Home;
            psi.EnvironmentVariables["XDG_CONFIG_HOME"] = ConfigHome;
            psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = stack.Registry;
            psi.EnvironmentVariables["SERVICES_STATE_FOLDER"] = stack.Services;
            psi.EnvironmentVariables["PATH"] = Bin + ":" + Environment.GetEnvironmentVariable("PATH");
            return psi;
        }

        /// <summary>The tray's icon and menu in TrayDriver; its first line says it is up.</summary>
        Process StartTray()
        {
            var p = Process.Start(UnderXvfb("mono", Path.Combine(TrayFolder, "TrayDriver.exe")));
            started.Add(p);
            Assert.Equal("ready", ReadLine(p));
            return p;
        }

        static string ReadLine(Process p)
        {
            var read = p.StandardOutput.ReadLineAsync();
            Assert.True(read.Wait(TimeSpan.FromSeconds(30)), "the tray did not answer");
            return read.Result;
        }

        /// <summary>The menu's items as "text|enabled|light", by text.</summary>
        static Dictionary<string, string> Menu(Process p)
        {
            p.StandardInput.WriteLine("menu");
            var items = new Dictionary<string, string>();
            for (string line = ReadLine(p); line != "."; line = ReadLine(p))
                items[line.Split('|')[0]] = line;
            return items;
        }

        static void Click(Process p, string text)
        {
            p.StandardInput.WriteLine("click " + text);
            Assert.Equal("ok", ReadLine(p));
        }

        /// <summary>Waits (the tray polls each second) until the menu shows the item so.</summary>
        static void WaitForItem(Process p, string expected)
        {
            string text = expected.Split('|')[0];
            string shown = null;
            for (int i = 0; i < 50 && shown != expected; i++)
            {
                Menu(p).TryGetValue(text, out shown);
                if (shown != expected) Thread.Sleep(100);
            }
            Assert.Equal(expected, shown);
        }

        /// <summary>The text of a file that a started program writes, once it is there.</summary>
        static string WaitForFile(string file)
        {
            for (int i = 0; i < 50 && !File.Exists(file); i++) Thread.Sleep(100);
            Thread.Sleep(100);
            return File.Exists(file) ? File.ReadAllText(file) : null;
        }

        [Fact]
        public void LightTurnsGreenWhileItsServiceRunsAndGreyWhenItStops()
        {
            SetService("MAMPPRO-Apache", "Running");
            SetService("MAMPPRO-MySQL", "Running");
            Process tray = StartTray();
            WaitForItem(tray, "Apache|True|green");
            WaitForItem(tray, "Stop Servers|True|-");
            Assert.Equal("Web Start|True|-", Menu(tray)["Web Start"]);
            Assert.Equal("Nginx|True|gray", Menu(tray)["Nginx"]);
            // Web Start, enabled once Apache and MySQL run, opens the start page on Apache's port.
            Click(tray, "Web Start");
            Assert.Equal("args: http://localhost:80/MAMP/\n", WaitForFile(Opened));

            SetService("MAMPPRO-Apache", "Stopped");
            WaitForItem(tray, "Apache|True|gray");
            WaitForItem(tray, "Start Servers|True|-");
            Assert.Equal("Web Start|False|-", Menu(tray)["Web Start"]);
            Assert.Equal("MySQL|True|green", Menu(tray)["MySQL"]);
        }

        [Fact]
        public void StartOrStopServersStartsTheServiceHelperWithTheCodesArgument()
        {
            SetService("MAMPPRO-Apache", "Stopped");
            SetService("MAMPPRO-MySQL", "Stopped");
            Process tray = StartTray();
            WaitForItem(tray, "Start Servers|True|-");
            Click(tray, "Start Servers");
            Assert.Equal("\n", WaitForFile(HelperLog));

            File.Delete(HelperLog);
            SetService("MAMPPRO-Apache", "Running");
            SetService("MAMPPRO-MySQL", "Running");
            WaitForItem(tray, "Stop Servers|True|-");
            Click(tray, "Stop Servers");
            Assert.Equal("stop\n", WaitForFile(HelperLog));
        }

        [Fact]
        public void LogItemOpensTheLogPathFromTheSettingsDatabase()
        {
            using (var model = new Model())
            {
                model.AppSettingsData.Single().logfilesdir = @"logs\apache_custom.log";
                model.SaveChanges();
            }
            stack.Write(@"logs\apache_custom.log", "error\n");
            Process tray = StartTray();

            // The MySQL log of the database (logs\mysql_error_log.err) is not there: nothing opens.
            Click(tray, "MySQL Log");
            Click(tray, "Apache Log");
            Assert.Equal("args: " + stack.File(@"logs\apache_custom.log") + "\n", WaitForFile(Opened));
        }

        [Fact]
        public void SecondInstanceExitsAtOnce()
        {
            // Both under one display, started by a shell whose own command line names the tray:
            // the first runs for good, the second finds it and ends.
            string tray = Path.Combine(TrayFolder, "MAMPROSysTray.exe");
            string script = "mono " + tray + " & first=$!; sleep 3; timeout 20 mono " + tray + "; echo second=$?; "
                + "kill -0 $first && echo first=running; kill $first; wait $first";
            var watch = Stopwatch.StartNew();
            var p = Process.Start(UnderXvfb("sh", "-c '" + script + "'"));
            started.Add(p);
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            Assert.Contains("second=0", output);
            Assert.Contains("first=running", output);
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(15), "the second instance did not exit at once");
        }

        [Fact]
        public void DNSServiceIsNeededOnlyWhenAHostOrAliasNamesAProvider()
        {
            Assert.False(MAMPCore.Settings.Settings.IsDNSServiceNeeded());
            using (var model = new Model())
            {
                model.VirtualHostServerAliases.Add(new VirtualHostServerAlias { hostid = 1, serveralias = "www.example.test", dnsprovider = 2 });
                model.SaveChanges();
            }
            Assert.True(MAMPCore.Settings.Settings.IsDNSServiceNeeded());
        }

        public void Dispose()
        {
            foreach (var p in started)
            {
                try
                {
                    if (!p.HasExited)
                    {
                        p.StandardInput.WriteLine("exit");
                        if (!p.WaitForExit(10000)) p.Kill();
                    }
                }
                catch (Exception) { }
            }
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfigHome);
            stack.Dispose();
        }
    }
}
