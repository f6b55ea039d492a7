/*
 * Finds, checks and ends local server processes on Windows using three sources: PID files under
 * the MAMP base path, the live list from Process.GetProcessesByName, and parent-process data
 * queried from WMI. GetLatestProcessID turns a process name into one PID, or -1. The active-checks
 * compare that PID with the running processes of the same name. Parent lookups go through
 * GetParentProcessById, which can throw, so each of its callers here wraps it in try. Kills walk a
 * process tree through WMI, and CreateProcess launches a program from a full command line. Every
 * method except the empty constructor is static, and none keeps state.
 */
using MAMPCore;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.Threading;
using static System.Diagnostics.Debug;
using Timer = System.Timers.Timer;

namespace MAMPCore.Utility
{
    /// <summary>    
    ///  Useful class for checking and managing all processes.    
    /// </summary>    
    public class ProccessHelper
    {
        public ProccessHelper() { }

        /// <summary>
        /// Maps a process name to one PID. Apache and Nginx read their pid file, MySQL scans *.pid
        /// files in its data folder, and PHP CGI takes a running process. Any other name, a missing
        /// or unparsable file, or no match gives -1. The active-checks below treat any value under
        /// 1 as not running.
        /// </summary>
        public static long GetLatestProcessID(string name, bool child = false, string mysqldatadir = null)
        {
            // Apache
            if (name == Constants.PROC_APACHE && child)
            {
                // The child flag does not change the source: this branch and the next read the
                // same Apache pid file, so both return the same PID.
                string filePath = Settings.Settings.GetBaseMampPath() + Constants.apacheprocesspidpath;
                if (FileManager.FileExists(filePath))
                {
                    int pid = 0;
                    // A file that exists but does not parse as an int falls through to -1 instead
                    // of returning the out value.
                    if (FileManager.ReadFileAndConvertToInt(filePath, out pid))
                    {
                        return pid;
                    }
                }
            }               
            else if (name == Constants.PROC_APACHE)
            {
                string filePath = Settings.Settings.GetBaseMampPath() + Constants.apacheprocesspidpath;
                if (FileManager.FileExists(filePath))
                {
                    int pid = 0;
                    if (FileManager.ReadFileAndConvertToInt(filePath, out pid))
                    {
                        return pid;
                    }
                }                  
            }
            // Nginx
            else if (name == Constants.PROC_NGINX)
            {
                // Same pattern for Nginx with its own pid file path; a missing or unreadable file
                // gives -1.
                string filePath = Settings.Settings.GetBaseMampPath() + Constants.NginxProcessPidPath;
                if (FileManager.FileExists(filePath))
                {
                    int pid = 0;
                    if (FileManager.ReadFileAndConvertToInt(filePath, out pid))
                    {
                        return pid;
                    }
                }              
            }
            // MySQL,MariaDB
            else if (name == Constants.PROC_MYSQL)
            {
                // The default folder comes from the base path. A caller-supplied data directory
                // replaces it after its forward slashes become backslashes.
                string dirWithPid = Settings.Settings.GetBaseMampPath() + Constants.mysqlprocesspidpath;
                if (mysqldatadir != null)
                    dirWithPid = FileManager.ChangeSlashToBackSlash(mysqldatadir);

                // Each entry is joined to dirWithPid by plain concatenation, so the directory
                // string must end in a separator. The first entry whose file parses as an int
                // wins, in the order the helper returns them, and later pid files are not read.
                var pidfiles = FileManager.GetAllFileNamesFromDirectoryWithFileMask(dirWithPid, "*.pid");

                string filePid = null;

                foreach (string file in pidfiles)
                {
                    filePid = file;
                    string filePath = dirWithPid + filePid;

                    if (FileManager.FileExists(filePath))
                    {
                        int pid = 0;
                        if (FileManager.ReadFileAndConvertToInt(filePath, out pid))
                        {
                            return pid;
                        }
                    }
                }
            }
            else if(name == Constants.PROC_PHP_CGI)
            {
                // PHP CGI has no pid file here. The first running process in GetProcessesByName
                // order is returned, or -1 when none runs.
                var lastPHPCGI_Procs = GetProccessIDsByName(name);
                foreach (var pid in lastPHPCGI_Procs)
                    return pid;
            }

            return -1;
        }

        /// <summary>
        /// This method is used to detect procecess of child process which is created from parent process id in memory of operating system
        /// </summary>
        /// <param name="name">name of process</param>
        /// <param name="ParentId">process id of parent process</param>        
        /// <returns>PID of child process</returns>
        public static bool IsChildProcessActiveInMemory(string name, int ParentId)
        {
            // check if process is launched and it is brother of another process
            Process[] processesResult = Process.GetProcessesByName(name);
            // True only when both of these hold among the processes named name: one has exactly
            // ParentId, and another has a parent process named Apache. Example: ParentId 100, with
            // process 100 and process 204 whose parent is Apache, gives true; process 100 alone
            // gives false.
            bool isBrotherProc = false;
            try
            {
                if (processesResult != null)
                {
                    if (processesResult.Length >= 1)
                    {                        
                        bool FoundChildInProccessor = false;
                        bool FoundParentInProccessor = false;
                        foreach (var p in processesResult)
                        {
                            // child process is new process actual - found by name
                            // now look for parent
                            Process parent = GetParentProcessById(p.Id);
                            if (parent != null)
                            {
                                // The id check comes first, so the ParentId process never counts
                                // as the Apache-parented one, even when its own parent is Apache.
                                if (p.Id == ParentId)
                                {
                                    FoundChildInProccessor = true;
                                }
                                else if (parent.ProcessName == Constants.PROC_APACHE)
                                {
                                    FoundParentInProccessor = true;
                                }
                            }
                            else
                            {
                                // A process whose parent is gone or could not be opened still
                                // counts when its id matches.
                                if (p.Id == ParentId)
                                {
                                    FoundChildInProccessor = true;
                                }
                            }
                        }
                        if (FoundParentInProccessor && FoundChildInProccessor)
                            isBrotherProc = true;
                    }
                }
                return isBrotherProc;
            }
            catch (Exception exc)
            {
                // GetParentProcessById throws when WMI has no row, for instance when a listed
                // process has exited before the query; the whole check then reports false.
                System.Diagnostics.Debug.Write(exc.Message.ToString());
            }
            return false;
        }

        public static int GetChildProcessFromActiveMemory(string name, int ParentId)
        {
            // check if process is launched and it is brother of another process
            Process[] processesResult = Process.GetProcessesByName(name);
            // Returns the id of the last process, in GetProcessesByName order, whose parent is
            // named Apache; ParentId is not compared. Gives -1 when none matches.
            int childid = -1;
            bool childpresent = false;
            try
            {
                if (processesResult != null)
                {
                    if (processesResult.Length >= 1)
                    {
                        foreach (var p in processesResult)
                        {
                            // child process is new process actual - found by name
                            // now look for parent
                            Process parent = GetParentProcessById(p.Id);
                            if (parent != null)
                            {
                                if (parent.ProcessName == Constants.PROC_APACHE)
                                {
                                    childpresent = true;
                                    childid = p.Id;
                                }
                            }
                        }
                    }
                }

                if (childpresent)
                {
                    return childid;
                }
            }
            catch (Exception exc)
            {
                // After an exception, the id found so far is returned, or -1.
                System.Diagnostics.Debug.Write(exc.Message.ToString());
            }
            return childid;
        }

        public static bool IsProcessActiveByNameInMemory(string name)
        {
            // True as soon as any process with this exact name exists, without looking at pid
            // files or parents.
            Process[] processesResult = Process.GetProcessesByName(name);
            if (processesResult != null)
            {
                if (processesResult.Length >= 1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// checks if PID belongs to process by name - different method - based on memory and system actual process being in memory
        /// </summary>
        /// <param name="name">name of process</param>        
        /// <param name="checkParent">if rule to check if we have right process controlled by parent check required</param>
        /// <returns></returns>
        public static bool IsProcessActiveByName(string name, bool checkParent = false, bool checkLatestProcID = true, string mysqldatadir = null)
        {
            try
            {
                // Get latest PID of process
                long pidPrev = 0;
                // With checkLatestProcID, the pid file must yield a PID of at least 1 or the
                // answer is false at once. Without it, pidPrev stays 0 and the comparisons below
                // run against 0.
                if(checkLatestProcID)
                {
                    pidPrev = GetLatestProcessID(name,false,mysqldatadir);
                    if (pidPrev < 1)
                        return false;
                }

                // Check all processes if name matches
                Process[] processesResult = Process.GetProcessesByName(name);
                bool isProcOK = false;
                if (processesResult != null)
                {
                    if (processesResult.Length >= 1)
                    {
                        // MySQL is accepted only when a running process of this name has the PID
                        // read from the pid file in mysqldatadir, or in the default folder when
                        // that is null.
                        if (name == Constants.PROC_MYSQL)
                        {
                            foreach (var p in processesResult)
                            {
                                // now check actual id of proccess
                                if (p.Id == pidPrev)
                                    isProcOK = true;
                            }
                        }
                        else
                        {
                            bool isOurParentProc = false;
                            bool isOurChildProc = false;

                            // Other servers pass when any running process matches either the
                            // pid-file PID or the child PID. With checkParent, a process whose
                            // parent is known counts through the child PID only if that parent is
                            // Apache or Nginx; the pid-file PID counts either way.
                            foreach (var p in processesResult)
                            {
                                Process currentparentProc = null;
                                if(checkParent)
                                {
                                    currentparentProc = GetParentProcessById(p.Id);
                                }

                                // get child process PID with new method
                                long pidchild = GetLatestProcessID(name,true);

                                // now check actual id of proccess
                                if (currentparentProc != null)
                                {
                                    if ((currentparentProc.ProcessName == Constants.PROC_APACHE || currentparentProc.ProcessName == Constants.PROC_NGINX)
                                        && p.Id == pidchild)
                                        isOurChildProc = true;
                                    else if (p.Id == pidPrev)
                                        isOurParentProc = true;
                                }
                                else
                                {
                                    // no parent
                                    if (p.Id == pidchild) // get child proccess pid from method
                                        isOurChildProc = true;
                                    else if (p.Id == pidPrev)
                                        isOurParentProc = true;
                                }
                            }
                            if (isOurChildProc || isOurParentProc)
                                isProcOK = true;
                        }
                    }
                }
                return isProcOK;
            }
            catch (Exception exc)
            {
                // Errors, such as a WMI parent lookup throwing, are logged together with every
                // inner exception message, and the answer is false.
                System.Diagnostics.Debug.Write(exc.Message.ToString());
                SimpleLogger.Add2LogDirectly("Error in IsProcessActiveByName.");
                var listofmessages = FileManager.GetAllMessagesFromExceptionAndInnerException(exc);
                foreach (var excmsg in listofmessages)
                {
                    SimpleLogger.Add2LogDirectly(excmsg);
                }
            }
            return false;
        }

        /// <summary>
        /// Asks WMI (root\CIMV2, Win32_Process) for the parent PID and then opens that process.
        /// Throws when WMI has no row for p. Returns null when the parent PID no longer belongs to
        /// a running process, because GetProcessById throws for it.
        /// </summary>
        public static Process GetParentProcessById(int p)
        {
            int processId = p;

            string query = string.Format("SELECT ParentProcessId FROM Win32_Process WHERE ProcessId = {0}", processId);
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"root\CIMV2", query);

            ManagementObjectCollection.ManagementObjectEnumerator results = searcher.Get().GetEnumerator();

            if (!results.MoveNext())
                throw new Exception("Problem with getting process parent.");

            ManagementBaseObject mo = results.Current;
            uint parentProcessId = (uint)mo["ParentProcessId"];

            try
            {
                return Process.GetProcessById((int)parentProcessId);
            }
            catch (Exception exc)
            {
                System.Diagnostics.Debug.Write(exc.Message.ToString());
            }
            return null;
        }

        /// <summary>
        /// True only when the pid-file PID belongs to a running process of this name and the port
        /// is open locally. The port test runs only for that matching process.
        /// </summary>
        public static bool IsProcessActiveByNameAndPort(string name, int port, string mysqldatadir)
        {
            try
            {
                // Get latest PID of process
                long pidPrev = GetLatestProcessID(name,false,mysqldatadir);
                if (pidPrev < 1)
                    return false;

                // Check all processes if name matches
                Process[] processesResult = Process.GetProcessesByName(name);
                bool isProcOK = false;
                if (processesResult != null)
                {
                    if (processesResult.Length >= 1)
                    {
                        foreach (var p in processesResult)
                        {
                            // now check actual id of proccess
                            if (p.Id == pidPrev)
                            {
                                if (NetworkHelper.CheckIfLocalPortIsOpen(port))
                                {
                                    isProcOK = true;
                                }
                            }
                        }
                    }
                }
                return isProcOK;
            }
            catch (Exception exc)
            {
                System.Diagnostics.Debug.Write(exc.Message.ToString());
            }
            return false;
        }

        private static int GetProccessID(string proccess)
        {
            return 0;
        }

        /// <summary>
        /// Get list of all running process id
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static ICollection<int> GetProccessIDsByName(string name)
        {
            // Never null: the list is empty when no process has the name.
            ICollection<int> psIDList = new List<int>();

            Process[] processesResult = Process.GetProcessesByName(name);
            if (processesResult != null)
            {
                if (processesResult.Length >= 1)
                {
                    foreach (var p in processesResult)
                    {
                        psIDList.Add(p.Id);
                    }
                }
            }

            return psIDList;
        }

        /// <summary>
        /// check if process is alive only by ID, old method, may be used if utility check fails
        /// </summary>
        /// <param name="pid"></param>
        /// <returns></returns>
        public static bool IsProcessActive(long pid)
        {
            try
            {
                // GetProcessById throws for a PID with no running process, which lands in the
                // catch and gives false. The long is narrowed to int first.
                Process p = Process.GetProcessById((int)pid);
                if (p != null)
                {
                    return true;
                }
            }
            catch (Exception exc)
            {
                System.Diagnostics.Debug.Write(exc.Message.ToString());
            }
            return false;
        }

        /// <summary>
        /// Ends only the process of this name whose id equals pid, without its children. Returns
        /// true even when nothing matched, and false only if listing or Kill throws.
        /// </summary>
        public static bool KillProcess(string name, long pid)
        {
            try
            {
                Process[] processesResult = Process.GetProcessesByName(name);
                if (processesResult != null)
                {
                    if (processesResult.Length >= 1)
                    {
                        foreach (var p in processesResult)
                        {
                            if (p.Id == pid)
                            {
                                p.Kill();// kill directly
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception exc)
            {
                System.Diagnostics.Debug.Write(exc.Message.ToString());
            }
            return false;
        }

        /// <summary>
        /// Works depth first: descendants found through WMI by ParentProcessID are killed before
        /// the process itself. Example: 10 with child 11 and grandchild 12 ends 12, then 11, then
        /// 10. An id with no running process makes GetProcessById throw ArgumentException, which is
        /// ignored. Errors from the WMI query are not caught here and reach the caller.
        /// </summary>
        public static void KillProcessAndChildren(int pid)
        {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher
              ("Select * From Win32_Process Where ParentProcessID=" + pid);
            ManagementObjectCollection moc = searcher.Get();
            foreach (ManagementObject mo in moc)
            {
                KillProcessAndChildren(Convert.ToInt32(mo["ProcessID"]));
            }
            try
            {
                Process proc = Process.GetProcessById(pid);
                proc.Kill();
            }
            catch (ArgumentException)
            {
                // Process already exited.
            }
            catch(Exception exc)
            {
                System.Diagnostics.Debug.WriteLine(exc.Message.ToString());
            }
        }

        /// <summary>
        /// Starts a process from a whole command line, as a program's shell open command gives it
        /// with the file filled in ("C:\Program Files\App\app.exe" "C:\a.pdf"): its program, quoted
        /// or not, then its arguments. False when it cannot start, which is logged.
        /// </summary>
        public static bool CreateProcess(string commandLine)
        {
            try
            {
                string arguments;
                string program = FileManager.SplitCommandLine(commandLine, out arguments);
                // UseShellExecute false starts the executable itself rather than going through the
                // shell, so program must name a runnable file.
                Process.Start(new ProcessStartInfo(FileManager.LocalPath(program), arguments) { UseShellExecute = false });
                return true;
            }
            catch (Exception exc)
            {
                WriteLine(exc.Message.ToString());
                SimpleLogger.Add2LogDirectly("Could not start " + commandLine + ": " + exc.Message);
            }
            return false;
        }
    }
}
