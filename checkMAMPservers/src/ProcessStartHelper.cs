/*
 * Starts external programs whose path is a base folder joined directly to a file name, in variants
 * that differ in whether they block the caller or run on a new thread, whether they capture
 * standard output and error, and how they report back. Background variants report through the
 * delegate types declared in ServiceHelper: a plain completion callback, a callback given the
 * captured text or the child's process id, and an error callback given the caught exception.
 * Blocking variants either return the captured text or process id, or rethrow failures to the
 * caller. No state is shared between calls; each method builds its own ProcessStartInfo and
 * Process.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Security.AccessControl;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using System.Threading;

namespace checkMAMPservers
{
    public class ProcessStartHelper
    {
        /// <summary>
        /// The argument is ignored and no instance state exists; every helper is static and takes
        /// the base path directly.
        /// </summary>
        public ProcessStartHelper(string pathMamp)
        { }

        /// <summary>
        /// Blocks the caller until the child's standard output reaches end of stream, then returns
        /// all of it; exceptions from starting or reading are written to the debug output and
        /// thrown again to the caller.
        /// </summary>
        public static string DoShellExecuteCommandWithResultNonThread(string pathMamp, string filename, string arguments)
        {
            try
            {
                ProcessStartInfo p = new ProcessStartInfo();
                // The path is built by plain concatenation, so pathMamp must already end with a
                // separator: a base of C:\x\ and a file name of y.exe give C:\x\y.exe, while C:\x
                // gives C:\xy.exe.
                p.FileName = pathMamp + filename;
                p.Arguments = arguments;
                p.CreateNoWindow = true;
                p.UseShellExecute = false;
                p.RedirectStandardOutput = true;
                p.Verb = "runas";
                p.WindowStyle = ProcessWindowStyle.Hidden;

                Process exep;
                exep = Process.Start(p);

                string result = String.Empty;

                do
                {
                    // ReadToEnd returns only when the child closes its output, which normally
                    // happens as it exits, so the loop usually runs once; any further pass appends
                    // whatever arrives before HasExited turns true.
                    result += exep.StandardOutput.ReadToEnd(); //Read the output
                }
                while (!exep.HasExited);
                return result;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message.ToString());
                throw e;
            }
        }
        /// <summary>
        /// Runs the command on a new thread and returns at once. After the child exits the thread
        /// waits two more seconds before calling request; a failure is only written to the debug
        /// output, so request is then not called and the caller is told nothing.
        /// </summary>
        public static void DoShellExecuteCommandWithHandler(string pathMamp, string filename, string arguments, ServiceHelper.HandleRequest request)
        {

            Thread t = new Thread(() =>
            {
                try
                {
                    ProcessStartInfo p = new ProcessStartInfo();
                    p.FileName = pathMamp + filename;
                    p.Arguments = arguments;
                    p.CreateNoWindow = true;
                    p.UseShellExecute = false;
                    p.Verb = "runas";
                    p.WindowStyle = ProcessWindowStyle.Hidden;

                    Process exep;
                    exep = Process.Start(p);
                    exep.WaitForExit();

                    // The pause runs after the exit, so request fires no sooner than two seconds
                    // after the child ends.
                    Thread.Sleep(2000);
                    if (request != null)
                    {
                        request();
                    }

                }
                catch (Exception e)
                {
                    Debug.WriteLine(e.Message.ToString());
                    
                }
            });
            t.Start();
        }
        /// <summary>
        /// Like DoShellExecuteCommandWithHandler, but waits five seconds after exit before calling
        /// request, and calls errorquest instead when starting the child, waiting, or request
        /// itself throws.
        /// </summary>
        public static void DoShellExecuteCommandWithErrorHandler(string pathMamp, string filename, string arguments, ServiceHelper.HandleRequest request, ServiceHelper.HandleRequest errorquest)
        {

            Thread t = new Thread(() =>
            {
                try
                {
                    ProcessStartInfo p = new ProcessStartInfo();
                    p.FileName = pathMamp + filename;
                    p.Arguments = arguments;
                    p.CreateNoWindow = true;
                    p.UseShellExecute = false;
                    p.Verb = "runas";
                    p.WindowStyle = ProcessWindowStyle.Hidden;

                    Process exep;
                    exep = Process.Start(p);
                    exep.WaitForExit();

                    // Each pass sleeps 500 ms longer than the last (500, 1000, 1500 and so on) and
                    // the exception is thrown once the step passes 10000, that is after the 10500
                    // ms pass, about 115.5 seconds of sleeping in total.
                    int i = 0;
                    while (!exep.HasExited)
                    {
                        i = i + 500;
                        Thread.Sleep(i);
                        if (i > 10000)
                        {
                            throw new Exception("Could not stop mysql in requested time");
                        }
                    }

                    // The five-second pause delays request after the exit has been seen.
                    Thread.Sleep(5000);
                    if (request != null)
                    {
                        request();
                    }

                }
                catch (Exception e)
                {
                    Debug.WriteLine(e.Message.ToString());
                    if (errorquest != null)
                    {
                        errorquest();
                    }
                }                
            });
            t.Start();
        }
        /// <summary>
        /// Same background pattern with no pause: request is called as soon as the child exits, and
        /// errorquest when the start, the wait or request itself throws.
        /// </summary>
        public static void DoShellExecuteCommandWithErrorHandlerOkHandler(string pathMamp, string filename, string arguments, ServiceHelper.HandleRequest request, ServiceHelper.HandleRequest errorquest)
        {

            Thread t = new Thread(() =>
            {
                try
                {
                    ProcessStartInfo p = new ProcessStartInfo();
                    p.FileName = pathMamp + filename;
                    p.Arguments = arguments;
                    p.CreateNoWindow = true;
                    p.UseShellExecute = false;
                    p.Verb = "runas";
                    p.WindowStyle = ProcessWindowStyle.Hidden;

                    Process exep;
                    exep = Process.Start(p);
                    exep.WaitForExit();
                   if (request != null)
                    {
                        request();
                    }

                }
                catch (Exception e)
                {
                    Debug.WriteLine(e.Message.ToString());
                    if (errorquest != null)
                    {
                        errorquest();
                    }
                }
            });
            t.Start();
        }
        /// <summary>
        /// Runs on the caller's thread: blocks through the child's exit and a further five-second
        /// pause, then calls request; any exception, including one from request, is written to the
        /// debug output and rethrown.
        /// </summary>
        public static void DoShellExecuteCommandExceptionRaiseBlockUI(string pathMamp, string filename, string arguments, ServiceHelper.HandleRequest request)
        {
            try
            {
                ProcessStartInfo p = new ProcessStartInfo();
                p.FileName = pathMamp + filename;
                p.Arguments = arguments;
                p.CreateNoWindow = true;
                p.UseShellExecute = false;
                p.Verb = "runas";
                p.WindowStyle = ProcessWindowStyle.Hidden;

                Process exep;
                exep = Process.Start(p);
                exep.WaitForExit();

                int i = 0;
                while (!exep.HasExited)
                {
                    i = i + 500;
                    Thread.Sleep(i);
                    if (i > 10000)
                    {
                        throw new Exception("Could not stop mysql in requested time");
                    }
                }

                Thread.Sleep(5000);
                if (request != null)
                {
                    request();
                }

            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message.ToString());
                throw e;
            }
        }

        /// <summary>
        /// Background variant that captures both streams and passes standard output to resultquest,
        /// falling back to standard error when standard output is empty or only whitespace;
        /// errorquest gets any exception thrown on the way, including one from resultquest.
        /// </summary>
        public static void DoShellExecuteCommandErrorResultHandler(string pathMamp, string filename, string arguments, ServiceHelper.HandleRequestWithResult resultquest, ServiceHelper.HandleErrorRequest errorquest)
        {

            Thread t = new Thread(() =>
            {
                try
                {
                    ProcessStartInfo p = new ProcessStartInfo();
                    p.FileName = pathMamp + filename;
                    p.Arguments = arguments;
                    p.CreateNoWindow = true;
                    p.UseShellExecute = false;
                    p.RedirectStandardOutput = true;
                    p.RedirectStandardError = true;
                    p.Verb = "runas";
                    p.WindowStyle = ProcessWindowStyle.Hidden;

                    Process exep;
                    exep = Process.Start(p);
                    
                    string result = String.Empty;
                    string errOut = String.Empty;

                    do
                    {
                        // Standard error is read in the background while standard output is read to
                        // the end, so neither pipe can fill up unread.
                        var errRead = exep.StandardError.ReadToEndAsync();
                        result += exep.StandardOutput.ReadToEnd(); 
                        // Result blocks until standard error has also reached end of stream, so
                        // both texts are complete before the exit check.
                        errOut += errRead.Result;
                    }
                    while (!exep.HasExited);
                    // For example, standard output of only a line break with error text "denied"
                    // passes "denied" on to resultquest.
                    if( string.IsNullOrEmpty(result)  || string.IsNullOrWhiteSpace(result) )
                    {
                        result = errOut;
                    }
                    if (resultquest != null)
                    {
                        resultquest(result);
                    }
                }
                catch (Exception e)
                {
                    Debug.WriteLine(e.Message.ToString());
                    if (errorquest != null)
                    {
                        errorquest(e);
                    }
                }
            });
            t.Start();
        }
        /// <summary>
        /// Starts the child in the background and reports its process id to resultquest right after
        /// start, without waiting for it to finish.
        /// </summary>
        public static void DoShellExecuteCommandProcessIDErrorResultHandler(string pathMamp, string filename, string arguments, ServiceHelper.HandleRequestWithProcessID resultquest, ServiceHelper.HandleErrorRequest errorquest)
        {

            Thread t = new Thread(() =>
            {
                try
                {
                    ProcessStartInfo p = new ProcessStartInfo();
                    p.FileName = pathMamp + filename;
                    p.Arguments = arguments;
                    p.CreateNoWindow = true;
                    p.UseShellExecute = false;
                    
                    // Output is redirected and drained in the background after start; the text
                    // itself is discarded.
                    p.RedirectStandardOutput = true;
                    p.Verb = "runas";
                    p.WindowStyle = ProcessWindowStyle.Hidden;

                    Process exep;
                    exep = Process.Start(p);
                    exep.BeginOutputReadLine();

                    int id = 0;
                    id = exep.Id;

                    if (resultquest != null)
                    {
                        // The id is reported while the child may still be running; nothing here
                        // waits for or watches it afterward.
                        resultquest(id);
                    }
                }
                catch (Exception e)
                {
                    Debug.WriteLine(e.Message.ToString());
                    if (errorquest != null)
                    {
                        errorquest(e);
                    }
                }
            });
            t.Start();
        }

        /// <summary>
        /// Blocking variant that starts the child, optionally in workingDirectory, and returns its
        /// process id at once; no stream is redirected and exceptions reach the caller unchanged.
        /// </summary>
        public static int DoShellExecuteCommandProcessIDBlockUI(string pathMamp, string filename, string arguments, string workingDirectory)
        {
            ProcessStartInfo p = new ProcessStartInfo();

            p.FileName = pathMamp + filename;
            p.Arguments = arguments;
            p.CreateNoWindow = true;
            p.UseShellExecute = false;
            p.RedirectStandardOutput = false;
            p.Verb = "runas";
            // A null workingDirectory leaves the ProcessStartInfo default in place.
            if (workingDirectory != null)            p.WorkingDirectory = workingDirectory;
            p.WindowStyle = ProcessWindowStyle.Hidden;

            Process exep;
            exep = Process.Start(p);

            int id = 0;
            id = exep.Id;

            return id;
        }
       /// <summary>
       /// Starts the child on a new thread without the hidden-window settings the other variants
       /// use, so its window may show; only a failure to start is reported, through errorquest.
       /// </summary>
       public static void DoShellExecuteCommandErrorResultHandlerVisible(string pathMamp, string filename, string arguments, ServiceHelper.HandleRequestWithResult resultquest, ServiceHelper.HandleErrorRequest errorquest)
        {

            Thread t = new Thread(() =>
            {
                try
                {
                    ProcessStartInfo p = new ProcessStartInfo();
                    p.FileName = pathMamp + filename;
                    p.Arguments = arguments;
                    
                    p.UseShellExecute = false;
                    p.Verb = "runas";
                    
                    Process exep;
                    exep = Process.Start(p);
                }
                catch (Exception e)
                {
                    Debug.WriteLine(e.Message.ToString());
                    if (errorquest != null)
                    {
                        errorquest(e);
                    }
                }
            });
            t.Start();
        }

        /// <summary>
        /// Background variant that gathers standard output line by line through events and passes
        /// the joined text to resultquest after the child exits.
        /// </summary>
        public static void DoShellExecuteCommandErrorResultGetOutput(string pathMamp, string filename, string arguments, ServiceHelper.HandleRequestWithResult resultquest, ServiceHelper.HandleErrorRequest errorquest)
        {

            Thread t = new Thread(() =>
            {
                try
                {
                    StringBuilder outputBuilder = new StringBuilder();

                    ProcessStartInfo p = new ProcessStartInfo();
                    p.FileName = pathMamp + filename;
                    p.Arguments = arguments;
                    p.CreateNoWindow = true;
                    p.UseShellExecute = false;
                    p.RedirectStandardOutput = true;
                    p.RedirectStandardInput = true;
                    p.Verb = "runas";
                    p.WindowStyle = ProcessWindowStyle.Hidden;
                    Process exep;
                    exep = new Process();
                    exep.StartInfo = p;
                    exep.EnableRaisingEvents = true;
                    exep.OutputDataReceived += (sender, e) =>
                                                {
                                                    // Append adds no line break, so lines are joined end
                                                    // to end: "a" and "b" become "ab"; the final event
                                                    // carries null Data, which Append treats as nothing.
                                                    outputBuilder.Append(e.Data);  
                                                };
                    exep.Start();
                    exep.BeginOutputReadLine();

                    // WaitForExit without a timeout also waits for the asynchronous output to
                    // reach end of stream, so outputBuilder is complete when it is read below.
                    exep.WaitForExit();
                    exep.CancelOutputRead();

                    string result = string.Empty;
                    result = outputBuilder.ToString();

                    if (resultquest != null)
                    {
                        resultquest(result);
                    }
                }
                catch (Exception e)
                {
                    Debug.WriteLine(e.Message.ToString());
                    if (errorquest != null)
                    {
                        errorquest(e);
                    }
                }
            });
            t.Start();
        }

        /// <summary>
        /// Background variant that reports the process id right after start, collects both streams
        /// by events, and treats any non-whitespace standard error text as a failure, passed to
        /// errorquest as an exception whose message is that text.
        /// </summary>
        public static void DoShellExecuteCommandRequestErrorOrGetOutput(string pathMamp, string filename, string arguments, bool IsApacheStopping, ServiceHelper.HandleRequestWithProcessID resultWithProcID, ServiceHelper.HandleRequestWithResult resultquest, ServiceHelper.HandleErrorRequest errorquest)
        {

            Thread t = new Thread(() =>
            {
                try
                {
                    StringBuilder outputBuilder = new StringBuilder();
                    StringBuilder errorBuilder = new StringBuilder();
                    // When IsApacheStopping is true the thread returns before anything starts and
                    // none of the callbacks is called.
                    if (IsApacheStopping)
                    {
                        return; // if start/stop Step called exit from this path, that cannot be handled in httpd.exe -k command
                    }
                    ProcessStartInfo p = new ProcessStartInfo();
                    p.FileName = pathMamp + filename;
                    p.Arguments = arguments;
                    p.CreateNoWindow = true;
                    p.UseShellExecute = false;
                    p.RedirectStandardOutput = true;
                    p.RedirectStandardInput = true;
                    p.RedirectStandardError = true;
                    p.WindowStyle = ProcessWindowStyle.Hidden;


                    Process exep;
                    exep = new Process();
                    exep.StartInfo = p;
                    exep.EnableRaisingEvents = true;
                    exep.OutputDataReceived += (sender, e) =>
                    {
                       // AppendLine ends every line with a newline, including the null Data of the
                       // final event, which adds a lone newline.
                       outputBuilder.AppendLine(e.Data);
 
                    };
                    exep.ErrorDataReceived += (sender, e) =>
                    {
                        errorBuilder.AppendLine(e.Data);
 
                    };
                    exep.Start();
                    // The id is reported before reading starts, so the callback can act on the
                    // child while its output is still being collected.
                    if (resultWithProcID != null) resultWithProcID(exep.Id);
                    exep.BeginOutputReadLine();
                    exep.BeginErrorReadLine();

                    // The wait is limited to 10 seconds. If the child is still running, the output
                    // read so far is used and the child is left running; of one that ended, all
                    // its output.
                    if (exep.WaitForExit(10000))
                        exep.WaitForExit();
                    
                    string result = outputBuilder.ToString();
                    string ErrOutput = errorBuilder.ToString();
                    // Standard error decides the outcome even when standard output has text; the
                    // lone newline from the end-of-stream event is whitespace and so does not
                    // count as an error.
                    if (! string.IsNullOrEmpty(ErrOutput) && !string.IsNullOrWhiteSpace(ErrOutput)  )
                    {
                        throw new Exception(ErrOutput);
                    }
                    if (resultquest != null)
                    {
                        resultquest(result);
                    }
                }
                catch (Exception e)
                {
                    Debug.WriteLine(e.Message.ToString());
                    if (errorquest != null)
                    {
                        errorquest(e);
                    }
                }
            });
            t.Start();
        }

        /// <summary>
        /// Same as DoShellExecuteCommandRequestErrorOrGetOutput without the stop flag and with an
        /// unlimited wait, so resultquest or errorquest is reached only after the child exits.
        /// </summary>
        public static void DoShellExecuteCommandWaitForOutput(string pathMamp, string filename, string arguments, ServiceHelper.HandleRequestWithProcessID resultWithProcID, ServiceHelper.HandleRequestWithResult resultquest, ServiceHelper.HandleErrorRequest errorquest)
        {

            Thread t = new Thread(() =>
            {
                try
                {
                    StringBuilder outputBuilder = new StringBuilder();
                    StringBuilder errorBuilder = new StringBuilder(); 
                    ProcessStartInfo p = new ProcessStartInfo();
                    p.FileName = pathMamp + filename;
                    p.Arguments = arguments;
                    p.CreateNoWindow = true;
                    p.UseShellExecute = false;
                    p.RedirectStandardOutput = true;
                    p.RedirectStandardInput = true;
                    p.RedirectStandardError = true;
                    p.WindowStyle = ProcessWindowStyle.Hidden;


                    Process exep;
                    exep = new Process();
                    exep.StartInfo = p;
                    exep.EnableRaisingEvents = true;
                    exep.OutputDataReceived += (sender, e) =>
                    {
                        outputBuilder.AppendLine(e.Data); 
                    };
                    exep.ErrorDataReceived += (sender, e) =>
                    {
                        errorBuilder.AppendLine(e.Data);

                    };
                    exep.Start();

                    int id = exep.Id;
                    if (resultWithProcID != null) resultWithProcID(id);

                    exep.BeginOutputReadLine();
                    exep.BeginErrorReadLine();
                    // The wait has no timeout; this thread stays blocked for as long as the child
                    // runs.
                    exep.WaitForExit();

                    string result = outputBuilder.ToString();
                    string ErrOutput = errorBuilder.ToString();
                    if (! string.IsNullOrEmpty(ErrOutput) && !string.IsNullOrWhiteSpace(ErrOutput)  )
                    {
                        throw new Exception(ErrOutput);
                    }
                    if (resultquest != null)
                    {
                        resultquest(result);
                    }
                }
                catch (Exception e)
                {
                    Debug.WriteLine(e.Message.ToString());
                    if (errorquest != null)
                    {
                        errorquest(e);
                    }
                }
            });
            t.Start();
        }

        /// <summary>
        /// Background variant that, besides collecting standard output for resultquest, forwards
        /// each non-null line to ChunckOfData as it arrives, with this method's name as the sender.
        /// </summary>
        public static void DoShellExecuteCommandErrorResultEventOutput(string pathMamp, string filename, string arguments, ServiceHelper.HandleRequestWithResult resultquest, ServiceHelper.HandleErrorRequest errorquest, EventHandler<ProcessEventArgs> ChunckOfData)
        {

            Thread t = new Thread(() =>
            {
                try
                {
                    StringBuilder outputBuilder = new StringBuilder();

                    ProcessStartInfo p = new ProcessStartInfo();
                    p.FileName = pathMamp + filename;
                    p.Arguments = arguments;
                    p.CreateNoWindow = true;
                    p.UseShellExecute = false;
                    p.RedirectStandardOutput = true;
                    p.RedirectStandardInput = true;
                    p.Verb = "runas";
                    p.WindowStyle = ProcessWindowStyle.Hidden;
                    Process exep;
                    exep = new Process();
                    exep.StartInfo = p;
                    exep.EnableRaisingEvents = true;
                    exep.OutputDataReceived += (sender, e) =>
                    {
                        // Lines are appended without line breaks, as in
                        // DoShellExecuteCommandErrorResultGetOutput.
                        outputBuilder.Append(e.Data);

                        if (ChunckOfData != null)
                        {
                            // The null Data that marks end of stream is not forwarded, so
                            // subscribers see only real lines.
                            if (e.Data != null)
                            {
                                ProcessEventArgs pe = new ProcessEventArgs(e.Data.ToString());
                                // The handler runs on the thread that raises the output event, not
                                // on the thread that called this method.
                                ChunckOfData("DoShellExecuteCommandErrorResultEventOutput",pe );
                            }
                        }

                    };
                    exep.Start();
                    exep.BeginOutputReadLine();

                    exep.WaitForExit();
                    exep.CancelOutputRead();

                    string result = string.Empty;
                    result = outputBuilder.ToString();

                    if (resultquest != null)
                    {
                        resultquest(result);
                    }
                }
                catch (Exception e)
                {
                    Debug.WriteLine(e.Message.ToString());
                    if (errorquest != null)
                    {
                        errorquest(e);
                    }
                }
            });
            t.Start();
        }

        /// <summary>
        /// Starts the child with a normal visible window from a background thread and calls
        /// resultquest as soon as it has started, without waiting for it; errorquest receives a
        /// start failure.
        /// </summary>
        public static void DoStartProcessShowWindowFromBackground(string pathMamp, string filename, string arguments, ServiceHelper.HandleRequest resultquest, ServiceHelper.HandleErrorRequest errorquest)
        {

            Thread t = new Thread(() =>
            {
                try
                {
                    ProcessStartInfo p = new ProcessStartInfo();
                    p.FileName = pathMamp + filename;
                    p.Arguments = arguments;                    
                    p.CreateNoWindow = false;
                    p.UseShellExecute = false;

                    p.WindowStyle = ProcessWindowStyle.Normal;
                    Process exep;
                    exep = new Process();
                    exep.StartInfo = p;
                    exep.Start();


                    if (resultquest != null)
                    {
                        resultquest();
                    }
                }
                catch (Exception e)
                {
                    Debug.WriteLine(e.Message.ToString());
                    if (errorquest != null)
                    {
                        errorquest(e);
                    }
                }
            });
            t.Start();
        }


    }

} 
