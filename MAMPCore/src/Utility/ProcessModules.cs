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
        /// For each running Apache and MySQL process, a line with its name and id and then one
        /// line per module (library) it has loaded; a process whose modules can't be read (another
        /// user's, or of the other bitness) gets the reason instead.
        /// </summary>
        public string AttachToProcessAndGetModules()
        {
            var text = new StringBuilder();
            foreach (string name in new[] { Constants.PROC_APACHE, Constants.PROC_MYSQL })
            {
                foreach (Process process in Process.GetProcessesByName(name))
                {
                    text.AppendLine(name + " (" + process.Id + ")");
                    try
                    {
                        foreach (ProcessModule module in process.Modules)
                        {
                            text.AppendLine("    " + module.FileName);
                        }
                    }
                    catch (Exception e)
                    {
                        text.AppendLine("    " + e.Message);
                    }
                }
            }
            return text.ToString();
        }
    }
}
