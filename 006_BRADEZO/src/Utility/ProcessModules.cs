using System;
using System.Diagnostics;
using System.Text;

namespace MAMPCore.Utility
{
    /// <summary>
    /// Lists the modules that the stack's servers have loaded.
    /// </summary>
    public class ProcessModules
    {
        /// <summary>
        /// One block per running httpd and mysqld: its name and id, then the file of each module
        /// it has loaded; a process whose modules can't be read gets the reason instead.
        /// </summary>
        public string AttachToProcessAndGetModules()
        {
            StringBuilder list = new StringBuilder();
            foreach (string name in new[] { Constants.PROC_APACHE, Constants.PROC_MYSQL })
            {
                foreach (Process process in Process.GetProcessesByName(name))
                {
                    list.AppendLine(name + " (" + process.Id + "):");
                    try
                    {
                        foreach (ProcessModule module in process.Modules)
                        {
                            list.AppendLine("    " + module.FileName);
                        }
                    }
                    catch (Exception e)
                    {
                        list.AppendLine("    " + e.Message);
                    }
                }
            }
            return list.ToString();
        }
    }
}
