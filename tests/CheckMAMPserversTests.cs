using System;
using Xunit;

namespace MAMP.Tests
{
    /// <summary>checkMAMPservers: its exit code tells what of the stack runs.</summary>
    public class CheckMAMPserversTests
    {
        const string Exe = "checkMAMPservers.exe";

        [Fact]
        public void NothingRunningExitsZero()
        {
            using (var stack = new StackFixture())
            {
                // With nothing running the code is 0, even with the services argument.
                var (code, output) = stack.RunProgram(Exe, "services");
                Assert.Equal(0, code);
                Assert.Contains("Runnig result:0", output);
            }
        }

        [Fact]
        public void ApacheInItsPidFileExitsTwo()
        {
            using (var stack = new StackFixture())
            {
                var httpd = stack.StartFake("httpd");
                stack.Write(@"bin\apache\logs\httpd.pid", httpd.Id.ToString());
                // A live httpd whose id is in its pid file counts: code 2.
                Assert.Equal(2, stack.RunProgram(Exe, "").code);
            }
        }

        [Fact]
        public void ProcessNotInItsPidFileDoesNotCount()
        {
            using (var stack = new StackFixture())
            {
                stack.StartFake("httpd");
                // The pid file names another process, so the running httpd is not counted and the
                // code stays 0.
                stack.Write(@"bin\apache\logs\httpd.pid", "1");
                Assert.Equal(0, stack.RunProgram(Exe, "").code);
            }
        }

        /// <summary>A data folder whose path holds a space is found as written.</summary>
        [Theory]
        [InlineData("mysql")]
        [InlineData("my data")]
        public void MysqldByThePidFileOfItsDataDirExitsTwo(string folder)
        {
            using (var stack = new StackFixture())
            {
                var mysqld = stack.StartFake("mysqld");
                // The pid file sits in the datadir from my.ini, named after the lowercased machine
                // name.
                stack.Write(@"conf\mysql\my.ini", "[mysqld]\nport\t\t= 3306\ndatadir = " + stack.File("db/" + folder + "/") + "\n");
                stack.Write(@"db\" + folder + @"\" + Environment.MachineName.ToLower() + ".pid", mysqld.Id.ToString());
                Assert.Equal(2, stack.RunProgram(Exe, "").code);
            }
        }

        [Fact]
        public void NginxChosenInTheAppConfigNeedsPhpCgiToo()
        {
            using (var stack = new StackFixture())
            {
                stack.Write("MAMP.exe.config", "<configuration><appSettings><add key=\"WebServer\" value=\"nginx\" /></appSettings></configuration>");
                var nginx = stack.StartFake("nginx");
                stack.Write(@"bin\nginx\pid\nginx.pid", nginx.Id.ToString());
                // nginx alone, without php-cgi, leaves the code at 0.
                Assert.Equal(0, stack.RunProgram(Exe, "").code);
            }
        }

        [Fact]
        public void StackAppRunningExitsTwo()
        {
            using (var stack = new StackFixture())
            {
                // A running MAMPPRO process gives 2 without any pid file.
                stack.StartFake("MAMPPRO");
                Assert.Equal(2, stack.RunProgram(Exe, "").code);
            }
        }

        [Fact]
        public void RunningServiceAddsOneWithServicesArgumentOnly()
        {
            using (var stack = new StackFixture())
            {
                System.IO.File.WriteAllText(System.IO.Path.Combine(stack.Services, "MAMPPRO-MySQL"), "Running");
                System.IO.File.WriteAllText(System.IO.Path.Combine(stack.Services, "MAMPPRO-Apache"), "Stopped");
                var httpd = stack.StartFake("httpd");
                stack.Write(@"bin\apache\logs\httpd.pid", httpd.Id.ToString());
                // A Running service adds 1 to the httpd's 2, giving 3; the Stopped one adds
                // nothing.
                Assert.Equal(3, stack.RunProgram(Exe, "services").code);
                // "Services" differs only in case and gives 2, so the argument is matched
                // case-sensitively.
                Assert.Equal(2, stack.RunProgram(Exe, "Services").code);
            }
        }
    }
}
