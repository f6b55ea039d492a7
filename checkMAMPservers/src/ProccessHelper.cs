/*
 * Finds, checks and ends server processes on Windows by comparing running processes, matched by
 * name, with ids read from pid files under the MAMP base path. GetLatestProcessID supplies the
 * expected id. The IsProcessActive* methods compare that id with the results of
 * Process.GetProcessesByName, and can look up each process's parent through a WMI Win32_Process
 * query in GetParentProcessById. Several methods catch exceptions, write the message to debug
 * output and fall back to false or -1, so a failure looks the same as a process that is not
 * running. No state is kept between calls: every check reads the pid files and the process table
 * afresh.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.ServiceProcess;

namespace checkMAMPservers
{
    public class ProccessHelper
    {
        public ProccessHelper()
        {
        }



        /// <summary>
        /// Returns the process id read from a pid file, or -1 when the name matches none of the
        /// handled constants, the file is missing, or its content does not convert to an int.
        /// Apache and nginx each read one file under Settings.GetBaseMampPath(). For apache, child
        /// true and child false resolve to the same file.
        /// </summary>
        public static long GetLatestProcessID(string name, bool child = false, string mysqldatadir = null)
        {
            if(name == Constants.PROC_APACHE && child == true)
            {
                string path = Settings.GetBaseMampPath() + Constants.apacheprocesspidpath;
                if (FileManager.FileExists(path))
                {
                    int id = 0;
                    if (FileManager.ReadFileAndConvertToInt(path, out id))
                    {
                        return id;
                    }
                }
            } else
            if (name == Constants.PROC_APACHE)
            {
                string path = Settings.GetBaseMampPath() + Constants.apacheprocesspidpath;
                if (FileManager.FileExists(path))
                {
                    int id = 0;
                    if (FileManager.ReadFileAndConvertToInt(path, out id))
                    {
                        return id;
                    }
                }
            } else
            if (name == Constants.PROC_NGINX)
            {
                string path = Settings.GetBaseMampPath() + Constants.NginxProcessPidPath;
                if (FileManager.FileExists(path))
                {
                    int id = 0;
                    if (FileManager.ReadFileAndConvertToInt(path, out id))
                    {
                        return id;
                    }
                }
            } else
            if (name == Constants.PROC_MYSQL)
            {
                // The MySQL pid file is looked up inside a directory rather than at a fixed path.
                // A non-null mysqldatadir replaces the default directory, after its slashes are
                // changed to backslashes.
                string path = Settings.GetBaseMampPath() + Constants.mysqlprocesspidpath;
                if (mysqldatadir != null) path = FileManager.ChangeSlashToBackSlash(mysqldatadir);

                List<string> files = FileManager.GetAllFileNamesFromDirectoryWithFileMask(path, "*.pid");
                foreach (string f in files)
                {
                }

                // Only a file named after this machine counts, compared case-insensitively: on a
                // machine named WEBHOST the match is webhost.pid. The name is joined to path by
                // plain concatenation, so path must already end with a separator.
                foreach (string f in files)
                {
                    string pidfileMachineName = System.Environment.MachineName.ToLower() + ".pid";
                    if (f.ToLower() == System.Environment.MachineName.ToLower() + ".pid")
                    {
                        string mysqlpath = path + f;
                        if(FileManager.FileExists(mysqlpath))
                        {
                            int id = 0;
                            if (FileManager.ReadFileAndConvertToInt(mysqlpath, out id))
                            {
                                 return id;
                            }
                        }
                    }
                }
            } else
            if(name == Constants.PROC_PHP_CGI)
            {
                if(IsProcessActiveByNameInMemory(name))
                {

                }
            }

            // -1 is the not-found signal; callers treat any value below 1 as no running process.
            return -1;
        }

        /// <summary>
        /// Returns true only when, among processes with the given name, one has the id ParentId and
        /// a different one has a parent named as Constants.PROC_APACHE. Each process costs one WMI
        /// query. If that query throws, for example because a process exited during the loop, the
        /// whole check returns false.
        /// </summary>
        public static bool IsChildProcessActiveInMemory(string name, int ParentId)
        {
            Process[] processlist = Process.GetProcessesByName(name);

            bool apacheprocfound = false;
            try
            {
                if (processlist != null &&
                    !(processlist.Length < 1))
                {
                    bool foundParent = false;
                    foreach (Process process in processlist)
                    {
                        Process parent = GetParentProcessById(process.Id);
                        if (parent != null)
                        {
                            // The ParentId process itself is never counted as the apache child,
                            // even when its own parent is apache.
                            if (process.Id == ParentId)
                            {
                                foundParent = true;
                            }
                            else
                                if (parent.ProcessName == Constants.PROC_APACHE)
                            {
                                apacheprocfound = true;
                            }
                        }
                        else
                        {
                            if (process.Id == ParentId)
                            {
                                foundParent = true;
                            }
                        }
                    }

                    if (apacheprocfound == true && foundParent == true)
                        apacheprocfound = true;
                    else
                        apacheprocfound = false;

                    return apacheprocfound;
                }

                // Reached when no process of that name is running, so the result is false.
                return apacheprocfound;
            }
            catch (Exception ex)
            {
                Debug.Write(ex.Message.ToString());
                return false;
            }
        }

        /// <summary>
        /// Returns the id of the last process, in the order Process.GetProcessesByName lists them,
        /// whose parent is named as Constants.PROC_APACHE. It returns -1 when there is none. If a
        /// parent lookup throws partway through, the id found so far, or -1, is returned.
        /// </summary>
        public static int GetChildProcessFromActiveMemory(string name, int ParentId)
        {
            Process[] processlist = Process.GetProcessesByName(name);

            int apacheprocid = -1;
            bool apacheprocfound = false;
            try
            {
                if (processlist != null &&
                    !(processlist.Length < 1))
                {
                    foreach (Process process in processlist)
                    {
                        Process parent = GetParentProcessById(process.Id);
                        if (parent != null)
                        {
                            if(parent.ProcessName == Constants.PROC_APACHE)
                            {

                                apacheprocfound = true;
                                apacheprocid = process.Id;
                            }
                        }
                    }

                    if (apacheprocfound)
                    {
                        return apacheprocid;
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.Write(ex.Message.ToString());
            }

            return apacheprocid;
        }

        /// <summary>
        /// Only checks that at least one process of that name exists, with no pid-file or parent
        /// lookup.
        /// </summary>
        public static bool IsProcessActiveByNameInMemory(string name)
        {
            Process[] processlist = Process.GetProcessesByName(name);
            if (processlist != null)
            {
                if (!(processlist.Length < 1))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Decides whether the named server runs by matching live process ids against pid-file ids.
        /// With checkLatestProcID false, latestProcessID stays 0. For MySQL no real process then
        /// matches; for other names only the child pid-file id can match.
        /// </summary>
        public static bool IsProcessActiveByName(string name, bool checkParent = false, bool checkLatestProcID = true, string mysqldatadir = null)
        {
            try
            {
                long latestProcessID = 0;
                if (checkLatestProcID)
                {
                    latestProcessID = GetLatestProcessID(name, false, mysqldatadir);

                    // A missing or unreadable pid file ends the check early, without reading the
                    // process list.
                    if (latestProcessID < 1)
                        return false;
                }

                Process[] processlist = Process.GetProcessesByName(name);

                bool result = false;
                if (processlist != null)
                {
                    if (!(processlist.Length < 1))
                    {
                        // For MySQL the server counts as running only when a process of that name
                        // carries exactly the id from the machine-named pid file. For example, a
                        // pid file holding 4120 and a live process of that name with id 4120 give
                        // true.
                        if (name == Constants.PROC_MYSQL)
                        {
                            foreach (Process process in processlist)
                            {
                                if (process.Id == latestProcessID)
                                    result = true;
                            }
                        }
                        else
                        {
                            // result1 records a match on the main pid-file id and result2 a match
                            // on the child pid-file id; either one is enough for true.
                            bool result1 = false;
                            bool result2 = false;
                            foreach (Process process in processlist)
                            {
                                Process parent = null;
                                // The parent lookup runs only when checkParent is set, because
                                // each call is a WMI query. Without it, parent stays null and the
                                // else branch compares ids alone.
                                if (checkParent)
                                {
                                    parent = GetParentProcessById(process.Id);
                                }

                                // Re-read inside the loop, so the child pid file is read once for
                                // every process of that name.
                                long latestChildProcessID = GetLatestProcessID(name, true);
                                
                                if (parent != null)
                                {
                                    // A process whose parent is apache or nginx and whose id
                                    // matches the child pid-file id counts as the child. Any other
                                    // process can still match the main id below.
                                    if ((parent.ProcessName == Constants.PROC_APACHE || parent.ProcessName == Constants.PROC_NGINX) && process.Id == latestChildProcessID)
                                    {
                                        result2 = true;
                                    } else
                                    if (process.Id == latestProcessID)
                                    {
                                        result1 = true;
                                    }
                                } else
                                {
                                    if (process.Id == latestChildProcessID)
                                    {
                                        result2 = true;
                                    } else
                                    if (process.Id == latestProcessID)
                                    {
                                        result1 = true;
                                    }
                                }
                                    
                            }

                            if (result2 || result1 == true)
                                result = true;
                        }
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                Debug.Write(ex.Message.ToString());
            }

            return false;
        }

        /// <summary>
        /// Reads the parent id through WMI (root\\CIMV2, Win32_Process), then opens that id with
        /// Process.GetProcessById. Throws when WMI returns no row for id, as after the process has
        /// exited. Returns null when the parent id maps to no running process, because
        /// GetProcessById then throws and the exception is caught here.
        /// </summary>
        public static Process GetParentProcessById(int id)
        {

            string qry = string.Format("SELECT ParentProcessId FROM Win32_Process WHERE ProcessId = {0}", id);
            ManagementObjectSearcher search = new ManagementObjectSearcher("root\\CIMV2", qry);
            var results = search.Get().GetEnumerator();

            if (!results.MoveNext())
                throw new Exception("Problem with getting process parent.");

            ManagementBaseObject queryObj = results.Current;
            // WMI returns ParentProcessId as an unsigned 32-bit value, so it is unboxed as uint
            // and then cast to int for GetProcessById.
            uint parentId = (uint)queryObj["ParentProcessId"];
            try
            {
                var parent = Process.GetProcessById((int)parentId);
                return parent;
            }
            catch (Exception ex)
            {
                Debug.Write(ex.Message.ToString());
            }

            return null;
        }

        /// <summary>
        /// True only when a process of the given name has the pid-file id and
        /// NetworkHelper.CheckIfLocalPortIsOpen also returns true for port. A matching process
        /// whose port check fails yields false.
        /// </summary>
        public static bool IsProcessActiveByNameAndPort(string name, int port, string mysqldatadir)
        {
            try
            {
                long latestProcessID = GetLatestProcessID(name, false, mysqldatadir);

                if (latestProcessID < 1)
                    return false;

                Process[] processlist = Process.GetProcessesByName(name);

                bool result = false;
                if (processlist != null)
                {
                    if (!(processlist.Length < 1))
                    {
                        foreach (Process process in processlist)
                        {
                            if (process.Id == latestProcessID)
                            {
                                if (NetworkHelper.CheckIfLocalPortIsOpen(port))
                                {
                                    result = true;
                                }
                            }
                        }
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                Debug.Write(ex.Message.ToString());
            }

            return false;
        }

    

        private static int GetProccessID(string proccess)
        {
            return 0;
        }

        /// <summary>
        /// Returns the ids of all processes with that name; the collection is empty, not null, when
        /// none run.
        /// </summary>
        public static ICollection<int> GetProccessIDsByName(string name)
        {
            ICollection<int> collection = new List<int>();
            Process[] processlist = Process.GetProcessesByName(name);
            if (processlist != null)
            {
                if (!(processlist.Length < 1))
                {
                    foreach (Process process in processlist)
                    {
                        collection.Add(process.Id);
                    }
                }
            }

            return collection;
        }

        /// <summary>
        /// Process.GetProcessById throws when no process has that id; the exception is caught here
        /// and turned into false.
        /// </summary>
        public static bool IsProcessActive(long pid)
        {
            try
            {
                Process proc = Process.GetProcessById((int)pid);
                if (proc != null)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Debug.Write(ex.Message.ToString());
            }

            return false;
        }

        /// <summary>
        /// Kills every process of that name whose id equals pid. It returns true even when no
        /// process matched, so true means no exception occurred, not that something was killed.
        /// False means listing or killing threw.
        /// </summary>
        public static bool KillProcess(string name, long pid)
        {
            try
            {
                Process[] processlist = Process.GetProcessesByName(name);

                if (processlist != null)
                {
                    if (!(processlist.Length < 1))
                    {
                        foreach (Process process in processlist)
                        {
                            if (process.Id == pid)
                            {
                                process.Kill();
                            }
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Debug.Write(ex.Message.ToString());
            }

            return false;
        }

        /// <summary>
        /// Ends a process tree depth first. The WMI query finds the processes whose ParentProcessID
        /// is pid, each is handled recursively, and only then is pid itself killed, so children end
        /// before their parent. For example, if 100 has child 200 and 200 has child 300, the kill
        /// order is 300, 200, 100.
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
                // Other failures, such as Kill being refused, are only written to debug output, so
                // the recursion in the calling frame goes on to the next sibling.
                Process proc = Process.GetProcessById(pid);
                proc.Kill();
            }
            catch (ArgumentException)
            {
                // Process already exited.
            }
            catch(Exception ex)
            {
                Debug.WriteLine(ex.Message.ToString());
            }
        }
    }
}
