/*
 * Finds out which runtimes work by running small test programs under bin\vctests of the install
 * path and reading their exit codes. CheckIfAllRuntimesAreOk resets the flags, runs the tests one
 * after another and sets the IsVC flag of each test that exits with 789. The last two tests run
 * only when IsVistaOrNewer is set. It returns true and sets IsSuccess in every case, so the flags
 * alone tell which runtimes are present.
 */
using System;
using System.Windows;
using System.Text;
using System.Windows.Controls;
using System.ServiceProcess;
using System.Diagnostics;

namespace MAMPCore.Helpers
{
    class CheckVisualCppRuntimes
    {
        private string MAMPPath { get; set; }
        public bool IsVC2008 { get; set; }
        public bool IsVC2010 { get; set; }
        public bool IsVC2012 { get; set; }
        public bool IsVC2015 { get; set; }
        public bool IsSuccess { get; set; }
        public bool IsVistaOrNewer { get; set; }

        public CheckVisualCppRuntimes(string MAMPPath,  bool IsVistaOrNewer)
        {
            this.MAMPPath = MAMPPath;
            this.IsVistaOrNewer = IsVistaOrNewer;
        }
        //code 789 = ok
        public bool CheckIfAllRuntimesAreOk()
        {
            // Reset first, so a repeated call reports only this run and a skipped test leaves its
            // flag false.
            IsVC2008 = false;
            IsVC2010 = false;
            IsVC2012 = false;
            IsVC2015 = false;
            IsSuccess = false;

            StringBuilder sb = new StringBuilder();

            sb.AppendLine("************ TESTING VC 2008 RUNTIMES ************");
            // MAMPPath is joined with a path that starts with a backslash, e.g. C:\app gives
            // C:\app\bin\vctests\testvc8.exe.
            int result = startProcess(MAMPPath + @"\bin\vctests\testvc8.exe");
            if (result == 789)
            {
                IsVC2008 = true;
            }
            sb.AppendLine(result.ToString());
            sb.AppendLine("************ TESTING VC 2010 RUNTIMES ************");
            result = startProcess(MAMPPath + @"\bin\vctests\testvc10.exe");
            if (result == 789)
            {
                IsVC2010 = true;
            }
            sb.AppendLine(result.ToString());
            if (IsVistaOrNewer)
            {
                sb.AppendLine("************ TESTING VC 2012 RUNTIMES ************");
                result = startProcess(MAMPPath + @"\bin\vctests\testvc11.exe");
                if (result == 789)
                {
                    IsVC2012 = true;
                }
                sb.AppendLine(result.ToString());
                sb.AppendLine("************ TESTING VC 2015 RUNTIMES ************");
                result = startProcess(MAMPPath + @"\bin\vctests\testvc14.exe");
                if (result == 789)
                {
                    IsVC2015 = true;
                }
                sb.AppendLine(result.ToString());
            }

            IsSuccess = true;
            return true;
        }

        /// <summary>
        /// Runs the program hidden, without the shell, and blocks with no timeout until it exits;
        /// if starting or waiting throws, the message goes to debug output and -5 is returned,
        /// which never equals 789.
        /// </summary>
        private int startProcess(string pathexe)
        {
            try
            {
                Process process = Process.Start(new ProcessStartInfo
                {
                    FileName = @pathexe,
                    Arguments = "",
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    WindowStyle = ProcessWindowStyle.Hidden
                });
                process.WaitForExit();
                int result = process.ExitCode;

                return result;
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine(e.Message.ToString());
            }
            return -5;
        }
        
    }
}
