/*
 * Starts external programs, mostly with a path built by joining a base folder and a file name, and
 * reports what they did in three ways: by blocking the caller and returning output, a process id
 * or an exit code, by running on a new worker thread and calling back, or by throwing. The
 * threaded methods return as soon as the worker thread starts, and their callbacks run on that
 * worker thread or on the process's event threads, never on the caller's thread. Most variants
 * hide the window and redirect some streams, and differ in whether they wait for exit, which
 * stream they read and which callback gets the result. Two private helpers turn a Windows-style
 * argument string into POSIX shell quoting and escape values placed inside double quotes, and
 * RunMySql uses the second to build a mysql client command line.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using MAMPCore.Model;

// ReSharper disable once CheckNamespace
namespace  MAMPCore.Utility
{
    public class ProcessStartHelper
    {
        public ProcessStartHelper(string pathMamp)
        {
        }

        /// <summary>
        /// Blocks the caller until standard output reaches its end and returns that text; standard
        /// error is not redirected, and any failure is logged and thrown again.
        /// </summary>
        public static string DoShellExecuteCommandWithResultNonThread(string pathMamp, string filename,
          string arguments)
        {

            try
            {
                var info = new ProcessStartInfo
                {
                    FileName = FileManager.LocalPath(pathMamp + filename),
                    Arguments = arguments,

                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    Verb = "runas",
                    WindowStyle = ProcessWindowStyle.Hidden
                };

                var process = Process.Start(info);
                var output = string.Empty;

                // ReadToEnd only returns once the child closes its output, so normally a single
                // pass collects everything and the loop ends when the exit is seen.
                while (!process.HasExited)
                {
                    output += process.StandardOutput.ReadToEnd();
                }

                return output;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message.ToString());
                throw ex;
            }

        }

        public static void DoShellExecuteCommandWithHandler(string pathMamp, string filename, string arguments,
            ServiceHelper.HandleRequest request)
        {
            // The caller returns at once; the program runs and is awaited on this new thread, and
            // a failure to start is only written to the debug output, with no callback.
            var t = new Thread(() =>
            {
                try
                {
                    var info = new ProcessStartInfo
                    {
                        FileName = pathMamp + filename,
                        Arguments = arguments,
                        CreateNoWindow = true,
                        UseShellExecute = false,
                        Verb = "runas",
                        WindowStyle = ProcessWindowStyle.Hidden
                    };

                    var process = Process.Start(info);

                    process.WaitForExit();
                    // The callback runs two seconds after the process has exited, not at the
                    // moment of exit.
                    Thread.Sleep(2000);

                    request?.Invoke();
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message.ToString());
                }
            });

            t.Start();
        }

        /// <summary>
        /// As DoShellExecuteCommandWithHandler, for a program of the install folder: filename is
        /// taken under the install path of the settings (a leading backslash or a trailing space
        /// of it does not count). The callback runs on the worker thread after the program exits;
        /// a program that cannot start is only logged.
        /// </summary>
        public static void DoShellExecuteCommandWithHandlerExt(string filename, string arguments,
            ServiceHelper.HandleRequest request)
        {
            string program = FileManager.LocalPath(FileManager.ClearExcessBackSlashes(Settings.Settings.GetBaseMampPath() + "\\" + filename.Trim()));
            // The path is already complete, so an empty base path is passed; a failure runs the
            // logging lambda as the error callback instead of raising.
            DoShellExecuteCommandWithErrorHandlerOkHandler(string.Empty, program, arguments, request,
                () => SimpleLogger.Add2LogDirectly("Could not run " + filename + " " + arguments + "."));
        }

        public static void DoShellExecuteCommandWithErrorHandler(string pathMamp, string filename, string arguments,
           ServiceHelper.HandleRequest request, ServiceHelper.HandleRequest errorquest)
        {
            // Same flow as DoShellExecuteCommandWithHandler, but a start failure runs errorquest,
            // and request runs five seconds after the exit.
            var t = new Thread(() =>
            {
                try
                {
                    var info = new ProcessStartInfo
                    {
                        FileName = FileManager.LocalPath(pathMamp + filename),
                        Arguments = arguments,
                        CreateNoWindow = true,
                        UseShellExecute = false,
                        Verb = "runas",
                        WindowStyle = ProcessWindowStyle.Hidden
                    };

                    var process = Process.Start(info);

                    // WaitForExit blocks until the process ends, so HasExited is already true when
                    // the loop below is checked.
                    process.WaitForExit();

                    var count = 0;
                    while (!process.HasExited)
                    {
                        //wait for process to finish!
                        count += 500;
                        Thread.Sleep(count);

                        if (count > 10000)
                            throw new Exception("Could not stop mysql in requested time");

                    }
                    // This fixed five-second pause delays the success callback after the exit.
                    Thread.Sleep(5000);

                    request?.Invoke();

                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message.ToString());
                    errorquest?.Invoke();
                }
            });

            t.Start();
        }

        /// <summary>
        /// Runs on the calling thread through the shell with the runas verb, which on Windows can
        /// ask for elevation and shows the program's window; nothing can be redirected here because
        /// shell execute is on.
        /// </summary>
        public static void DoShellExecuteCommandWithErrorHandlerBlockUIShowWindow(string pathMamp, string filename, string arguments,
          ServiceHelper.HandleRequest request, ServiceHelper.HandleRequest errorquest)
        {
            try
            {
                var info = new ProcessStartInfo
                {
                    FileName = pathMamp + filename,
                    Arguments = arguments,
                    CreateNoWindow = false,
                    UseShellExecute = true,
                    Verb = "runas",
                };

                var process = Process.Start(info);

                // The caller stays blocked until the program exits, then request runs; failures go
                // to errorquest and are not thrown.
                process.WaitForExit();

                request?.Invoke();

            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message.ToString());
                errorquest?.Invoke();
            }
        }



        public static void DoShellExecuteCommandWithErrorHandlerOkHandler(string pathMamp, string filename,
      string arguments, ServiceHelper.HandleRequest request, ServiceHelper.HandleRequest errorquest)
        {
            // Worker-thread variant with no extra delay: request runs as soon as the process exits
            // and errorquest runs when it cannot be started.
            var t = new Thread(() =>
            {
                try
                {
                    var info = new ProcessStartInfo
                    {
                        FileName = FileManager.LocalPath(pathMamp + filename),
                        Arguments = arguments,
                        CreateNoWindow = true,
                        UseShellExecute = false,
                        Verb = "runas",
                        WindowStyle = ProcessWindowStyle.Hidden
                    };

                    var process = Process.Start(info);

                    process.WaitForExit();

                    request?.Invoke();

                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message.ToString());
                    errorquest?.Invoke();
                }
            });

            t.Start();
        }


        /// <summary>
        /// Blocking counterpart of DoShellExecuteCommandWithErrorHandler: it waits for exit, pauses
        /// five seconds, runs request, and throws any failure back to the caller after logging it.
        /// </summary>
        public static void DoShellExecuteCommandExceptionRaiseBlockUI(string pathMamp, string filename,
          string arguments, ServiceHelper.HandleRequest request)
        {
            try
            {
                var info = new ProcessStartInfo
                {
                    FileName = pathMamp + filename,
                    Arguments = arguments,
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    Verb = "runas",
                    WindowStyle = ProcessWindowStyle.Hidden
                };

                var process = Process.Start(info);

                process.WaitForExit();

                var count = 0;
                while (!process.HasExited)
                {
                    //wait for process to finish!

                    count += 500;
                    Thread.Sleep(count);

                    if (count > 10000)
                        throw new Exception("Could not stop mysql in requested time");


                }
                // The five-second pause holds the calling thread before request runs.
                Thread.Sleep(5000);

                request?.Invoke();
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message.ToString());
                throw ex;
            }
        }

        public static void DoShellExecuteCommandErrorResultHandler(string pathMamp, string filename, string arguments,
            ServiceHelper.HandleRequestWithResult resultquest, ServiceHelper.HandleErrorRequest errorquest)
        {

            // Reads both streams on the worker thread and hands the text to resultquest; an
            // exception while starting or reading goes to errorquest.
            var t = new Thread(() =>
            {

                try
                {

                    var info = new ProcessStartInfo
                    {
                        FileName = FileManager.LocalPath(pathMamp + filename),
                        Arguments = arguments,

                        CreateNoWindow = true,
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        Verb = "runas",
                        WindowStyle = ProcessWindowStyle.Hidden
                    };

                    var process = Process.Start(info);

                    var output = string.Empty;
                    var error = string.Empty;

                    // ReadToEnd returns only when the stream is closed, so normally one pass
                    // collects all output; standard error is read in the background meanwhile, so
                    // neither pipe can fill up unread.
                    do
                    {
                        var errorRead = process.StandardError.ReadToEndAsync();
                        output += process.StandardOutput.ReadToEnd();
                        error += errorRead.Result;
                    } while (!process.HasExited);

                    // Output that is empty or only whitespace is replaced by the error text, so a
                    // program that writes only to standard error still returns a message; for
                    // example, output "\r\n" with error "denied" gives "denied".
                    if (string.IsNullOrEmpty(output) || string.IsNullOrWhiteSpace(output))
                    {
                        output = error;
                    }

                    resultquest?.Invoke(output);

                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message.ToString());
                    errorquest?.Invoke(ex);
                }

            });

            t.Start();
        }



        /// <summary>
        /// Reports only the process id: resultquest gets it right after the start, while the
        /// program keeps running, and nothing waits for its exit.
        /// </summary>
        public static void DoShellExecuteCommandProcessIDErrorResultHandler(string pathMamp, string filename, string arguments,
            ServiceHelper.HandleRequestWithProcessID resultquest, ServiceHelper.HandleErrorRequest errorquest)
        {
            var t = new Thread(() =>
            {
                try
                {

                    var info = new ProcessStartInfo
                    {
                        FileName = FileManager.LocalPath(pathMamp + filename),
                        Arguments = arguments,
                        CreateNoWindow = true,
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        Verb = "runas",
                        WindowStyle = ProcessWindowStyle.Hidden
                    };

                    var process = Process.Start(info);
                    // The output is drained in the background, so a child that writes a lot
                    // never blocks on a full pipe; the text itself is discarded.
                    process.BeginOutputReadLine();
                    // Starting the program is what fails, so a failure here goes to errorquest and
                    // resultquest is not called.
                    var procId = 0;
                    procId = process.Id;

                    resultquest?.Invoke(procId);

                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message.ToString());
                    errorquest?.Invoke(ex);
                }
            });

            t.Start();
        }

        /// <summary>
        /// Returns the new process id on the calling thread without waiting; nothing is caught, so
        /// a start failure reaches the caller as an exception.
        /// </summary>
        public static int DoShellExecuteCommandProcessIDBlockUI(string pathMamp, string filename, string arguments, string workingDirectory = null)
        {

            var info = new ProcessStartInfo
            {
                FileName = FileManager.LocalPath(pathMamp + filename),
                Arguments = arguments,
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardOutput = false,
                Verb = "runas",
                WindowStyle = ProcessWindowStyle.Hidden
            };
            // Without a working directory the child inherits the current one of this process.
            if (workingDirectory != null)
                info.WorkingDirectory = FileManager.LocalPath(workingDirectory);

            var process = Process.Start(info);
            var procId = 0;

            procId = process.Id;

            return procId;
        }



        /// <summary>
        /// Starts the program on a worker thread with its window visible and nothing redirected,
        /// and does not wait for it; only a start failure is reported, to errorquest.
        /// </summary>
        public static void DoShellExecuteCommandErrorResultHandlerVisible(string pathMamp, string filename, string arguments,
         ServiceHelper.HandleRequestWithResult resultquest, ServiceHelper.HandleErrorRequest errorquest)
        {

            var t = new Thread(() =>
            {

                try
                {

                    var info = new ProcessStartInfo
                    {
                        FileName = pathMamp + filename,
                        Arguments = arguments,

                        UseShellExecute = false,
                        Verb = "runas",
                    };

                    var process = Process.Start(info);

                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message.ToString());
                    errorquest?.Invoke(ex);
                }

            });

            t.Start();
        }

        public static void DoShellExecuteCommandErrorResultGetOutput(string pathMamp, string filename, string arguments,
            ServiceHelper.HandleRequestWithResult resultquest, ServiceHelper.HandleErrorRequest errorquest)
        {

            // Collects standard output through events until exit and passes it to resultquest;
            // errors go to errorquest.
            var t = new Thread(() =>
            {

                try
                {

                    var output = new StringBuilder();

                    var info = new ProcessStartInfo
                    {
                        FileName = pathMamp + filename,
                        Arguments = arguments,

                        CreateNoWindow = true,
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardInput = true,
                        Verb = "runas",
                        WindowStyle = ProcessWindowStyle.Hidden
                    };

                    var process = new Process { StartInfo = info, EnableRaisingEvents = true };
                    // Each line is appended without a line break, so the lines "a" and "b" arrive
                    // as "ab"; the final null event appends nothing.
                    process.OutputDataReceived += (sender, e) => output.Append(e.Data);

                    process.Start();
                    process.BeginOutputReadLine();
                    // Waiting before CancelOutputRead lets the asynchronous reader deliver the
                    // lines before the builder is read.
                    process.WaitForExit();
                    process.CancelOutputRead();

                    string outString = string.Empty;
                    outString = output.ToString();

                    resultquest?.Invoke(outString);

                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message.ToString());
                    errorquest?.Invoke(ex);
                }

            });

            t.Start();
        }

        /// <summary>
        /// Like DoShellExecuteCommandWaitForOutput, but the wait is bounded and the
        /// IsApacheStopping flag can skip the run.
        /// </summary>
        public static void DoShellExecuteCommandRequestErrorOrGetOutput(string pathMamp, string filename,
            string arguments, bool IsApacheStopping, ServiceHelper.HandleRequestWithProcessID resultWithProcID,
            ServiceHelper.HandleRequestWithResult resultquest, ServiceHelper.HandleErrorRequest errorquest)
        {
            var t = new Thread(() =>
            {
                try
                {
                    var output = new StringBuilder();
                    var errorBuilder = new StringBuilder();
                    // When IsApacheStopping is true the thread ends here: nothing is started and
                    // none of the three callbacks runs.
                    if (IsApacheStopping)
                        return;


                    var info = new ProcessStartInfo
                    {
                        FileName = pathMamp + filename,
                        Arguments = arguments,
                        CreateNoWindow = true,
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardInput = true,
                        RedirectStandardError = true,
                        WindowStyle = ProcessWindowStyle.Hidden
                    };

                    var process = new Process { StartInfo = info, EnableRaisingEvents = true };
                    // AppendLine keeps the line structure; the null that ends each stream adds an
                    // empty line, which is why only non-blank error text counts below.
                    process.OutputDataReceived += (sender, e) => output.AppendLine(e.Data);
                    process.ErrorDataReceived += (sender, e) => errorBuilder.AppendLine(e.Data);

                    process.Start();
                    // The id is reported before reading begins, so the caller can track or end the
                    // process while it still runs.
                    resultWithProcID?.Invoke(process.Id);

                    process.BeginOutputReadLine();
                    process.BeginErrorReadLine();

                    // Waits at most 10 seconds. After that, whatever output has arrived so far is
                    // read and the process is left running; of one that ended, all its output.
                    if (process.WaitForExit(10000))
                        process.WaitForExit();

                    var outputString = output.ToString();

                    var error = errorBuilder.ToString();

                    // Error text is raised as an exception so it reaches the error callback; the
                    // line breaks that the ends of the streams add are no error. Else the output
                    // goes to the result callback.
                    if (!string.IsNullOrEmpty(error) && !string.IsNullOrWhiteSpace(error))
                    {

                        //just return the error
                        throw new Exception(error);
                    }

                    resultquest?.Invoke(outputString);
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message.ToString());
                    errorquest?.Invoke(ex);
                }

            });

            t.Start();
        }

        /// <summary>
        /// Same as DoShellExecuteCommandRequestErrorOrGetOutput without the stop flag, and with an
        /// unbounded wait for exit, so the callbacks run only after the program ends.
        /// </summary>
        public static void DoShellExecuteCommandWaitForOutput(string pathMamp, string filename, string arguments,
    ServiceHelper.HandleRequestWithProcessID resultWithProcID, ServiceHelper.HandleRequestWithResult resultquest,
        ServiceHelper.HandleErrorRequest errorquest)
        {
            var t = new Thread(() =>
            {
                try
                {
                    var output = new StringBuilder();
                    var errorBuilder = new StringBuilder();


                    var info = new ProcessStartInfo
                    {
                        FileName = pathMamp + filename,
                        Arguments = arguments,
                        CreateNoWindow = true,
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardInput = true,
                        RedirectStandardError = true,
                        WindowStyle = ProcessWindowStyle.Hidden
                    };

                    var process = new Process { StartInfo = info, EnableRaisingEvents = true };
                    process.OutputDataReceived += (sender, e) => output.AppendLine(e.Data);
                    process.ErrorDataReceived += (sender, e) => errorBuilder.AppendLine(e.Data);

                    int processId = 0;

                    process.Start();

                    processId = process.Id;
                    // The id callback runs on the worker thread right after the start, before any
                    // output is read.
                    if (resultWithProcID != null)
                        resultWithProcID(processId);

                    process.BeginOutputReadLine();
                    process.BeginErrorReadLine();

                    process.WaitForExit();

                    var outputString = output.ToString();

                    var error = errorBuilder.ToString();

                    // Error output takes precedence. When stderr has any text (not only the line
                    // breaks that the ends of the streams add), the output callback is skipped
                    // and only the error callback runs.
                    if (!string.IsNullOrEmpty(error) && !string.IsNullOrWhiteSpace(error))
                    {

                        //just return the error
                        throw new Exception(error);
                    }


                    if (resultquest != null)
                        resultquest(outputString);

                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message.ToString());
                    errorquest?.Invoke(ex);
                }

            });

            t.Start();
        }

        public static void DoShellExecuteCommandErrorResultEventOutput(string pathMamp, string filename, string arguments,
          ServiceHelper.HandleRequestWithResult resultquest, ServiceHelper.HandleErrorRequest errorquest, EventHandler<ProcessEventArgs> ChunckOfData)
        {

            // Like DoShellExecuteCommandErrorResultGetOutput, but each line is also raised to
            // ChunckOfData as it arrives, so a caller can show progress before the final text
            // comes.
            var t = new Thread(() =>
            {

                try
                {

                    var output = new StringBuilder();

                    var info = new ProcessStartInfo
                    {
                        FileName = FileManager.LocalPath(pathMamp + filename),
                        Arguments = arguments,

                        CreateNoWindow = true,
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardInput = true,
                        Verb = "runas",
                        WindowStyle = ProcessWindowStyle.Hidden
                    };

                    var process = new Process { StartInfo = info, EnableRaisingEvents = true };

                    process.OutputDataReceived += delegate (object sender, DataReceivedEventArgs ev)
                    {
                        // The accumulated text joins lines without breaks; the chunk events carry
                        // each line separately.
                        output.Append(ev.Data);

                        if (ChunckOfData != null)
                        {
                            // The null that ends the stream is not forwarded as a chunk.
                            if (ev.Data != null)
                            {
                                var evArgs = new ProcessEventArgs(ev.Data.ToString());
                                // The sender passed to listeners is the method name as a string,
                                // not the process.
                                ChunckOfData("DoShellExecuteCommandErrorResultEventOutput", evArgs);
                            }
                        }
                    };

                    process.Start();
                    process.BeginOutputReadLine();
                    process.WaitForExit();
                    process.CancelOutputRead();

                    string outString = string.Empty;
                    outString = output.ToString();

                    resultquest?.Invoke(outString);

                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message.ToString());
                    errorquest?.Invoke(ex);
                }

            });

            t.Start();
        }

        public static void DoStartProcessShowWindowFromBackground(string pathMamp, string filename, string arguments,
          ServiceHelper.HandleRequest resultquest = null, ServiceHelper.HandleErrorRequest errorquest = null)
        {

            // Starts the program with a normal, visible window from a worker thread, without
            // redirection, and does not wait for it.
            var t = new Thread(() =>
            {

                try
                {

                    var info = new ProcessStartInfo
                    {
                        FileName = pathMamp + filename,
                        Arguments = arguments,
                        CreateNoWindow = false,
                        UseShellExecute = false,
                        WindowStyle = ProcessWindowStyle.Normal
                    };

                    Process.Start(info);
                    // resultquest runs right after a successful start, not when the program exits.
                    resultquest?.Invoke();

                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message.ToString());
                    errorquest?.Invoke(ex);
                }

            });

            t.Start();

        }

        /// <summary>
        /// Runs the program on the calling thread until it exits, hands each line of its output
        /// to ChunckOfData as it comes and then the whole output to resultquest, and returns its
        /// process id. A failure goes to errorquest and gives -1.
        /// </summary>
        public static int DoShellExecuteCommandErrorResultEventOutputBlockUI(string pathMamp, string filename, string arguments,
          ServiceHelper.HandleRequestWithResult resultquest, ServiceHelper.HandleErrorRequest errorquest, EventHandler<ProcessEventArgs> ChunckOfData)
        {
            try
            {
                var output = new StringBuilder();

                var info = new ProcessStartInfo
                {
                    FileName = FileManager.LocalPath(pathMamp + filename),
                    Arguments = arguments,
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    Verb = "runas",
                    WindowStyle = ProcessWindowStyle.Hidden
                };

                var process = new Process { StartInfo = info, EnableRaisingEvents = true };

                process.OutputDataReceived += delegate (object sender, DataReceivedEventArgs ev)
                {
                    // A null line marks the end of the stream; skipping it keeps a trailing empty
                    // line out of the result and null out of the chunk events.
                    if (ev.Data == null)
                        return;
                    output.AppendLine(ev.Data);
                    ChunckOfData?.Invoke("DoShellExecuteCommandErrorResultEventOutputBlockUI", new ProcessEventArgs(ev.Data));
                };

                process.Start();
                // The id is read right after the start, while the process is certainly still
                // available.
                int pid = process.Id;
                process.BeginOutputReadLine();
                // The parameterless wait also waits for the end of the redirected output.
                process.WaitForExit();

                resultquest?.Invoke(output.ToString());

                return pid;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message.ToString());
                errorquest?.Invoke(ex);
            }

            // Reached only after a failure, so -1 means the program could not be run or read.
            return -1;
        }

        /// <summary>
        /// Runs the program on the calling thread and returns what it wrote: its standard output,
        /// or its standard error when the output is empty. A failure is thrown to the caller.
        /// </summary>
        public static string DoShellExecuteCommandWithCommandOutputResultNonThread(string pathMamp, string filename, string arguments)
        {
            // The file path goes through FileManager.LocalPath before starting; the system-command
            // variant below passes the command name unchanged.
            return RunAndReadOutput(FileManager.LocalPath(pathMamp + filename), arguments);
        }

        /// <summary>
        /// As DoShellExecuteCommandWithCommandOutputResultNonThread, for a command of the system
        /// (netstat, ...) found on the PATH.
        /// </summary>
        public static string DoShellExecuteSystemCommandWaitForOutputUIBlocking(string command, string arguments)
        {
            return RunAndReadOutput(command, arguments);
        }

        /// <summary>
        /// Starts the program with both streams redirected, reads them to their end (error on a
        /// task of its own, so neither pipe fills up) and waits for its exit.
        /// </summary>
        private static string RunAndReadOutput(string program, string arguments)
        {
            var info = new ProcessStartInfo
            {
                FileName = program,
                Arguments = arguments,
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WindowStyle = ProcessWindowStyle.Hidden
            };

            // Disposing the process releases its handle and streams once the output has been
            // taken.
            using (var process = Process.Start(info))
            {
                var error = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                // The streams are read to their end before waiting, so the wait cannot block on a
                // full pipe.
                process.WaitForExit();

                if (string.IsNullOrWhiteSpace(output))
                {
                    // Result waits for the error reader to finish; it is used only when the output
                    // is empty or whitespace.
                    output = error.Result;
                }
                return output;
            }
        }

        /// <summary>
        /// Runs the program with a visible window and standard input redirected, and holds the
        /// calling thread until the process has exited; failures are logged and thrown.
        /// </summary>
        public static void DoShellExecuteCommandNonThreadRedirInput(string pathMamp, string filename, string arguments)
        {
            try
            {
                var info = new ProcessStartInfo
                {
                    FileName = pathMamp + filename,
                    Arguments = arguments,

                    CreateNoWindow = false,
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    WindowStyle = ProcessWindowStyle.Normal
                };

                var process = Process.Start(info);

                // The loop polls without sleeping until the exit is seen.
                while (!process.HasExited)
                {
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message.ToString());
                throw ex;
            }

        }

        /// <summary>
        /// Starts the program hidden, with no redirection, and returns its id at once without
        /// waiting; a failure goes to errorquest and gives -1.
        /// </summary>
        public static int DoShellExecuteCommandErrorResultEventOutputBlockUIForSimpleNoWait(string pathMamp, string filename, string arguments,
          ServiceHelper.HandleRequestWithResult resultquest, ServiceHelper.HandleErrorRequest errorquest, EventHandler<ProcessEventArgs> ChunckOfData)
        {
            try
            {
                int pid;

                var info = new ProcessStartInfo();
                info.FileName = pathMamp + filename;
                info.Arguments = arguments;
                info.CreateNoWindow = true;
                info.UseShellExecute = false;
                info.RedirectStandardOutput = false;
                info.RedirectStandardInput = false;
                info.Verb = "runas";
                info.WindowStyle = ProcessWindowStyle.Hidden;

                var process = new Process();
                process.StartInfo = info;

                process.Start();
                pid = process.Id;

                return pid;

            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message.ToString());
                errorquest?.Invoke(ex);

            }

            return -1;
        }

        /// <summary>
        /// Blocking variant of DoShellExecuteCommandErrorResultHandler that returns the text, with
        /// arguments first requoted for the current system; failures are logged and thrown.
        /// </summary>
        public static string DoShellExecuteCommandBlockingUIAsString(string pathMamp, string filename, string arguments)
        {
            try
            {
                var info = new ProcessStartInfo
                {
                    FileName = FileManager.LocalPath(pathMamp + filename),
                    Arguments = ArgumentsForThisSystem(arguments),

                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    Verb = "runas",
                    WindowStyle = ProcessWindowStyle.Hidden
                };

                var process = Process.Start(info);

                string output = string.Empty;
                string error = string.Empty;

                do
                {
                    var errorRead = process.StandardError.ReadToEndAsync();
                    output += process.StandardOutput.ReadToEnd();
                    error += errorRead.Result;

                } while (!process.HasExited);

                // As in the threaded variant, blank output falls back to the error text.
                if (string.IsNullOrEmpty(output) || string.IsNullOrWhiteSpace(output))
                {
                    output = error;
                }

                return output;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// The arguments as the program gets them on Windows, where a program splits its command
        /// line itself ("" inside quotes stands for a quote). Mono splits the line as a POSIX shell
        /// does, so there each argument, split as Windows splits it, is handed on in single quotes.
        /// </summary>
        private static string ArgumentsForThisSystem(string arguments)
        {
            // A backslash directory separator means Windows, where the string is passed unchanged.
            if (System.IO.Path.DirectorySeparatorChar == '\\' || arguments == null)
                return arguments;

            // result collects the quoted arguments, each preceded by a space, current builds the
            // one being read, and any records that a token has begun, so that a quoted empty
            // argument "" still becomes ''.
            var result = new StringBuilder();
            var current = new StringBuilder();
            bool inQuotes = false;
            bool any = false;
            int i = 0;
            // Running one step past the end, with a virtual space there, flushes the last argument
            // through the same separator branch.
            while (i <= arguments.Length)
            {
                char c = i < arguments.Length ? arguments[i] : ' ';
                if (i == arguments.Length || (!inQuotes && (c == ' ' || c == '\t')))
                {
                    // A single quote cannot appear inside single quotes, so it is closed, escaped
                    // and reopened: it's becomes 'it'\''s'.
                    if (any)
                        result.Append(" '").Append(current.ToString().Replace("'", "'\\''")).Append('\'');
                    current.Clear();
                    any = false;
                    i++;
                    continue;
                }
                any = true;
                // Example: a\\"b c" has two backslashes before a quote, so it gives one backslash,
                // the quote opens, the space stays inside, and the argument is a\b c.
                if (c == '\\')
                {
                    // Backslashes are literal unless a quote follows: 2n of them then give n and
                    // the quote opens or closes, 2n+1 give n and a quote.
                    int n = 0;
                    while (i < arguments.Length && arguments[i] == '\\') { n++; i++; }
                    bool quoteFollows = i < arguments.Length && arguments[i] == '"';
                    current.Append('\\', quoteFollows ? n / 2 : n);
                    if (quoteFollows && n % 2 == 1) { current.Append('"'); i++; }
                    continue;
                }
                if (c == '"')
                {
                    // A doubled quote inside quotes yields one literal quote and keeps the quoting
                    // open.
                    if (inQuotes && i + 1 < arguments.Length && arguments[i + 1] == '"') { current.Append('"'); i += 2; continue; }
                    inQuotes = !inQuotes;
                    i++;
                    continue;
                }
                // Any other character, including a space inside quotes, belongs to the current
                // argument.
                current.Append(c);
                i++;
            }
            return result.ToString();
        }

        /// <summary>
        /// Runs the mysql client at executable against the given server, port and user, has it
        /// execute the statements in filename through its \. command, echoes its output to the
        /// console and returns its exit code.
        /// </summary>
        public static Int32 RunMySql(
               string server, Int32 port,
               string user, string password,
               string database,
               string filename, string executable)
        {
            // Each value sits inside double quotes, so EscapeQuoted keeps a quote or a trailing
            // backslash in it from ending the value early.
            var p = new ProcessStartInfo
            {
                FileName = executable,
                Arguments = string.Format(
                @" -C -B --host=""{0}"" -P{1} --user=""{2}"" --password=""{3}"" -e ""\. {4}""",
                                       EscapeQuoted(server), port, EscapeQuoted(user), EscapeQuoted(password), EscapeQuoted(filename)),

                ErrorDialog = false,
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                WorkingDirectory = Environment.CurrentDirectory,
            };

            var process = new Process { StartInfo = p };

            // The final null event of each stream writes an empty line to the console.
            process.OutputDataReceived += (o, e) => Console.Out.WriteLine(e.Data);
            process.ErrorDataReceived += (o, e) => Console.Error.WriteLine(e.Data);

            process.Start();

            process.BeginErrorReadLine();
            process.BeginOutputReadLine();

            // Closing standard input at once means the client never waits for typed input and ends
            // once the file has run.
            process.StandardInput.Close();
            process.WaitForExit();
            return process.ExitCode;
        }

        /// <summary>
        /// Prepares a value to be placed between double quotes in a Windows command line; null
        /// becomes an empty value.
        /// </summary>
        private static string EscapeQuoted(string value)
        {
            if (value == null)
                return string.Empty;

            var builder = new StringBuilder();
            var backslashes = 0;
            foreach (var c in value)
            {
                if (c == '\\')
                {
                    // Backslashes are counted rather than written, because their meaning depends
                    // on the character after them.
                    backslashes++;
                    continue;
                }

                // Before a quote the run is doubled plus one, so a\"b becomes a\\\"b; before any
                // other character the backslashes stay as they were.
                builder.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                backslashes = 0;
                builder.Append(c);
            }
            // Trailing backslashes are doubled because the closing quote follows them: c:\dir\
            // becomes c:\dir\\.
            builder.Append('\\', backslashes * 2);
            return builder.ToString();
        }

    }
}
