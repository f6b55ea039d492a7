using System.IO;
using System.Threading;
using System.Xml;
using Xunit;

namespace MAMP.Tests
{
    /// <summary>
    /// stopProcesses (stop, syspath) and stopProcessesMAMP (stop), run under Mono on a copy of the
    /// stand-in install folder.
    /// </summary>
    public class StopProcessesTests
    {
        const string Exe = "stopProcesses.exe";
        const string ExeMAMP = "stopProcessesMAMP.exe";
        /// <summary>
        /// Stands for a registry key, stored as folders under the stack's registry root with a
        /// values.xml file.
        /// </summary>
        const string EnvironmentKey = "LocalMachine/system/currentcontrolset/control/session manager/environment";

        [Fact]
        public void StopEndsTheAppsWithTheirChildrenAndTheServers()
        {
            using (var stack = new StackFixture())
            {
                // The shell backgrounds a sleep and waits, which gives MAMPPRO a child. The test
                // checks that stop ends the child too.
                var mamppro = stack.StartFake("MAMPPRO", "/bin/sh", "-c \"sleep 60 & wait\"");
                int child = ChildOf(mamppro.Id);
                var httpd = stack.StartFake("httpd");
                var mysqld = stack.StartFake("mysqld");
                // Written in the tab form, the only port line GetMySQLPortFromConf reads.
                stack.Write(@"conf\mysql\my.ini", "[mysqld]\nport\t\t= 3310\n");

                Assert.Equal(0, stack.RunProgram(Exe, "stop").code);

                Assert.True(mamppro.WaitForExit(5000) && httpd.WaitForExit(5000) && mysqld.WaitForExit(5000));
                Assert.True(Gone(child));
                Assert.Contains("killing mampPRO: " + mamppro.Id, Log(stack));
                Assert.Equal("--user=root --password=root --port=3310 shutdown\n", File.ReadAllText(stack.File(@"logs\mysqladmin.log")));
            }
        }

        [Fact]
        public void StopMAMPWithoutMySQLConfigStopsOnTheDefaultPort()
        {
            using (var stack = new StackFixture())
            {
                var mamp = stack.StartFake("MAMP");
                var tray = stack.StartFake("MAMPROSysTray");
                var httpd = stack.StartFake("httpd");
                stack.Write(@"bin\apache\logs\httpd.pid", httpd.Id.ToString());
                // Without my.ini, the stop logs that and falls back to port 3306.
                File.Delete(stack.File(@"conf\mysql\my.ini"));

                Assert.Equal(0, stack.RunProgram(ExeMAMP, "stop").code);

                Assert.True(mamp.WaitForExit(5000) && tray.WaitForExit(5000) && httpd.WaitForExit(5000));
                Assert.Contains("Mysqlport is empty. Set to default 3306.", Log(stack));
                Assert.Contains("--port=3306 shutdown", File.ReadAllText(stack.File(@"logs\mysqladmin.log")));
            }
        }

        [Fact]
        public void WithoutMysqladminTheFailureIsLoggedAndTheServersStay()
        {
            using (var stack = new StackFixture())
            {
                var mamp = stack.StartFake("MAMP");
                var httpd = stack.StartFake("httpd");
                // Without mysqladmin, the exit code is still 0. The apps are ended but httpd keeps
                // running.
                File.Delete(stack.File(@"bin\mysql\bin\mysqladmin.exe"));

                Assert.Equal(0, stack.RunProgram(Exe, "stop").code);

                Assert.True(mamp.WaitForExit(5000));
                Assert.False(httpd.HasExited);
                Assert.Contains("Error - could not stop services in stopproceses.", Log(stack));
            }
        }

        [Fact]
        public void NoArgumentOnlyLogs()
        {
            using (var stack = new StackFixture())
            {
                var mamp = stack.StartFake("MAMP");

                // With no argument, nothing is stopped. MAMP is still alive 500 ms later.
                Assert.Equal(0, stack.RunProgram(Exe, "").code);

                Assert.False(mamp.WaitForExit(500));
                string log = Log(stack);
                Assert.Contains("stopProcess process is started.", log);
                Assert.Contains("stopProcess process is finished.", log);
                Assert.DoesNotContain("argument is stop", log);
            }
        }

        [Fact]
        public void SyspathRemovesTheInstallFromPathAndDeletesPhpIni()
        {
            using (var stack = new StackFixture())
            {
                // The install's entries are mixed with others, and the value is of the expand
                // type.
                stack.SetRegistry(EnvironmentKey, "Path", @"%SystemRoot%\system32;" + stack.Install + "bin/php/php7.4.1;/usr/bin;"
                    + stack.Install + "bin/mysql/bin", "expand");

                Assert.Equal(0, stack.RunProgram(Exe, "syspath").code);

                var values = new XmlDocument();
                values.Load(Path.Combine(stack.Registry, EnvironmentKey, "values.xml"));
                var path = (XmlElement)values.SelectSingleNode("/values/value[@name='Path']");
                // Only the install's entries go. The rest keep their order, and the value keeps
                // its type.
                Assert.Equal(@"%SystemRoot%\system32;/usr/bin", path.InnerText);
                Assert.Equal("expand", path.GetAttribute("type"));
                // php.ini is removed from every version under bin, while the copy under conf
                // stays.
                Assert.False(File.Exists(stack.File(@"bin\php\php7.4.1\php.ini")));
                Assert.False(File.Exists(stack.File(@"bin\php\php8.1.0\php.ini")));
                Assert.True(File.Exists(stack.File(@"conf\php7.4.1\php.ini")));
            }
        }

        [Fact]
        public void MySQLPortIsReadOnlyFromTheTabbedPortLine()
        {
            Assert.Equal("3310", stopProcesses.Stopper.GetMySQLPortFromConf("[mysqld]\nport\t\t= 3310\n"));
            // Spaces instead of tabs, or a number too large for a port, both give an empty string.
            Assert.Equal("", stopProcesses.Stopper.GetMySQLPortFromConf("[mysqld]\nport = 3310\n"));
            Assert.Equal("", stopProcesses.Stopper.GetMySQLPortFromConf("[mysqld]\nport\t\t= 99999999999\n"));
        }

        static string Log(StackFixture stack) => File.ReadAllText(stack.File(@"logs\mamppro.log"));

        /// <summary>The first child of the process, once it has started one.</summary>
        static int ChildOf(int pid)
        {
            for (int i = 0; i < 50; i++)
            {
                // Polls for up to 50 × 100 ms, that is 5 s, until the process has started a child.
                string children = File.ReadAllText("/proc/" + pid + "/task/" + pid + "/children").Trim();
                if (children.Length > 0)
                    return int.Parse(children.Split(' ')[0]);
                Thread.Sleep(100);
            }
            throw new System.Exception("no child of " + pid);
        }

        /// <summary>True once the process has ended (gone, or a zombie that nobody reaps yet).</summary>
        static bool Gone(int pid)
        {
            for (int i = 0; i < 50; i++)
            {
                try
                {
                    string stat = File.ReadAllText("/proc/" + pid + "/stat");
                    // The state letter follows the last ")". LastIndexOf is used because a process
                    // name may itself contain parentheses.
                    if (stat.Substring(stat.LastIndexOf(')') + 2, 1) == "Z")
                        return true;
                }
                catch (IOException)
                {
                    // An unreadable stat file means the process no longer exists.
                    return true;
                }
                Thread.Sleep(100);
            }
            return false;
        }
    }
}
