/*
 * Checks for Visual C++ runtimes by running one small test executable per version from the
 * bin\vctests folder under MAMPPath, and records which tests exit with the expected code.
 * CheckIfAllRuntimesAreOk resets every flag and always runs the 2008 and 2010 tests. It runs the
 * 2012 and 2015 tests only when IsVistaOrNewer is set, then sets IsSuccess when every test that
 * ran passed. startProcess launches each test hidden and blocks until it exits.
 */
using System.Diagnostics;
using System.Text;

namespace ZENVOFEN.Utility
{
    public class CheckVisualCppRuntimes
    {
        private string MAMPPath { get; set; }
        public bool IsVC2008 { get; set; }
        public bool IsVC2010 { get; set; }
        public bool IsVC2012 { get; set; }
        public bool IsVC2015 { get; set; }
        public bool IsSuccess { get; set; }
        public bool IsVistaOrNewer { get; set; }

        public CheckVisualCppRuntimes(string MAMPPath, bool IsVistaOrNewer)
        {
            this.MAMPPath = MAMPPath;
            this.IsVistaOrNewer = IsVistaOrNewer;
        }

        /// <summary>
        /// Flags are reset first so a repeated call keeps nothing from an earlier run. The method
        /// returns true in every case, so callers must read IsSuccess and the version flags for the
        /// outcome.
        /// </summary>
        public bool CheckIfAllRuntimesAreOk()
        {
            IsVC2008 = false;
            IsVC2010 = false;
            IsVC2012 = false;
            IsVC2015 = false;
            IsSuccess = false;
            var output = new StringBuilder();

            output.AppendLine("************ TESTING VC 2008 RUNTIMES ************");
            var exitCode = this.startProcess(this.MAMPPath + "\\bin\\vctests\\testvc8.exe");
            // Only exit code 789 marks a runtime as present; any other code, including the -5 from
            // a failed start, leaves the flag false.
            if (exitCode == 789)
            {
                IsVC2008 = true;
            }

            output.AppendLine(exitCode.ToString());

            output.AppendLine("************ TESTING VC 2010 RUNTIMES ************");
            exitCode = this.startProcess(this.MAMPPath + "\\bin\\vctests\\testvc10.exe");
            if (exitCode == 789)
            {
                IsVC2010 = true;
            }

            output.AppendLine(exitCode.ToString());

            // On older systems the 2012 and 2015 tests are skipped and their flags stay false, so
            // IsSuccess depends only on the 2008 and 2010 results.
            if (IsVistaOrNewer)
            {
                output.AppendLine("************ TESTING VC 2012 RUNTIMES ************");
                exitCode = this.startProcess(this.MAMPPath + "\\bin\\vctests\\testvc11.exe");
                if (exitCode == 789)
                {
                    IsVC2012 = true;
                }

                output.AppendLine(exitCode.ToString());

                output.AppendLine("************ TESTING VC 2015 RUNTIMES ************");
                exitCode = this.startProcess(this.MAMPPath + "\\bin\\vctests\\testvc14.exe");
                if (exitCode == 789)
                {
                    IsVC2015 = true;
                }

                output.AppendLine(exitCode.ToString());

                if (IsVC2008 && IsVC2010 && IsVC2012 && IsVC2015)
                {
                    IsSuccess = true;
                }
            }
            else
            {
                if (IsVC2008 && IsVC2010)
                {
                    IsSuccess = true;
                }
            }


            return true;
        }


        /// <summary>
        /// Starts the executable with no arguments and no window and waits for it with no timeout,
        /// so a test that hangs blocks the caller.
        /// </summary>
        private int startProcess(string pathexe)
        {
            try
            {
                var process = new Process();

                var startInfo = new ProcessStartInfo {FileName = pathexe, Arguments = "", CreateNoWindow = true};

                startInfo.UseShellExecute = false;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process = Process.Start(startInfo);
                process.WaitForExit();
                int ExitCode = process.ExitCode;
                return ExitCode;
            }
            catch (System.Exception ex)
            {
                Debug.WriteLine(ex.Message.ToString());
            }

            return -5;
        }
    }
}
