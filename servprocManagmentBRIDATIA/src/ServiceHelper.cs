/*
 * Wraps System.ServiceProcess.ServiceController to check, start and stop Windows services by name.
 * It also holds P/Invoke declarations for the Service Control Manager and a helper that reads a
 * directory's access rules. Each method creates a fresh controller for the local machine and
 * compares the status text against values from Constants. Failed stops are reported through the
 * shared static exceptionStopHandler and return false. Failed starts are rethrown as an exception
 * whose message begins with ServiceStartFailed.
 */
using System;
using System.Linq;
using System.ServiceProcess;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Diagnostics;
using System.Runtime.InteropServices;
using servprocManagmentBRIDATIA.Properties;
using servprocManagmentMAMP;

namespace servprocManagmentBRIDATIA
{
    public static class ServiceHelper
    {
        #region Types
        public delegate void HandleRequest();
        public delegate void HandleRequestWithBool(bool condition);
        public delegate void HandleRequestWithObject(object sender);
        public delegate void HandleRequestWithIntArgument(int id);
        public delegate void HandleRequestWithProcessID(int ProcID);
        public delegate void HandleRequestWithResult(string result);
        public delegate void HandleRequestWithDelegateArgument(HandleRequest arg);
        public delegate void HandleRequestWithDelegateAsArgument(HandleRequestWithBool delArgument);

        public delegate void HandleErrorRequest(Exception e);
        #endregion Types

        #region Const
        const UInt32 SERVICE_NO_CHANGE = 0xffffffff;
        const UInt32 SERVICE_QUERY_CONFIG = 0x00000001;
        const UInt32 SERVICE_CHANGE_CONFIG = 0x00000002;
        const UInt32 SC_MANAGER_ALL_ACCESS = 0xF003F;
        #endregion Const

        /// <summary>
        /// A single static slot shared by every caller of ServiceStop, so the last assignment wins;
        /// Utility.ServiceController sets it just before starting a stop chain.
        /// </summary>
        public static HandleErrorRequest exceptionStopHandler;

        #region API

        #region ChangeServiceConfig
        /// <summary>
        /// SetLastError lets a false result be explained afterwards through
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "ChangeServiceConfig", SetLastError = true, CharSet = CharSet.Unicode)]
        extern public static bool ChangeServiceConfig(
            IntPtr hService, UInt32 nServiceType, UInt32 nStartType,
            UInt32 nErrorControl, String lpBinaryPathName, String lpLoadOrderGroup,
            IntPtr lpdwTagId, [In] char[] lpDependencies,
            String lpServiceStartName, String lpPassword, String lpDisplayName);
        #endregion ChangeServiceConfig			 	  
        #region OpenService
        [DllImport("advapi32.dll", EntryPoint = "OpenService", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern IntPtr OpenService(IntPtr hSCManager, string lpServiceName, uint dwDesiredAccess);

        #endregion OpenService
        #region OpenSCManager
        //http://www.pinvoke.net/default.aspx/advapi32.openscmanager
        [DllImport("advapi32.dll", EntryPoint = "OpenSCManagerW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr OpenSCManager(string machineName, string databaseName, uint dwAccess);
        #endregion OpenSCManager
        #endregion API

        /// <summary>
        /// Returns true only for the running status; paused or pending states fall through to
        /// false, as does a missing service, whose Status read throws and is caught.
        /// </summary>
        public static bool IsServiceActive(string serviceName)
        {
            try
            {
                //Created the required objects    
                var controller = new System.ServiceProcess.ServiceController();
                //sets the service name
                controller.ServiceName = serviceName;

                string status = controller.Status.ToString();

                if (status == Constants.serviceStatusRunning)
                {
                    return true;
                }
                else if (status == Constants.serviceStatusStopped)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message.ToString());
                //NO SERVICE!
            }
            return false;
        }

        /// <summary>
        /// Starts the service only when it is stopped and returns true once it is running; any
        /// other current state returns false without calling request.
        /// </summary>
        public static bool ServiceRun(string serviceName, HandleRequest request)
        {

            try
            {
                //Created the required objects    
                System.ServiceProcess.ServiceController controller = new System.ServiceProcess.ServiceController();
                //sets the service name
                controller.ServiceName = serviceName;

                string status = controller.Status.ToString();

                if (status == Constants.serviceStatusStopped)
                {
                    controller.Start();
                    TimeSpan timeout = new TimeSpan(0, 0, Constants.serviceruntimeout);
                    // If the timeout of Constants.serviceruntimeout seconds passes first,
                    // WaitForStatus throws, request is skipped, and the catch below rethrows the
                    // failure.
                    controller.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Running, timeout);
                    // The request runs on the caller's thread, so an exception thrown inside it is
                    // also caught and rethrown as a start failure for this service.
                    if (request != null)
                        request();
                    return true;
                }

            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message.ToString());
                var newex = ex;
                // An exception that already carries the marker is passed on unchanged. For
                // example, if request starts service B and B fails, the outer call rethrows
                // "ServiceStartFailed:<B>" instead of relabelling it with its own name.
                if(!ex.Message.StartsWith("ServiceStartFailed"))
                {
                    newex = new Exception("ServiceStartFailed:<" + serviceName + ">");
                }
                throw newex;
            }

            return false;
        }

        /// <summary>
        /// Returns true only when the service was running and reached Stopped; any exception,
        /// including one from request, goes to exceptionStopHandler and is not rethrown.
        /// </summary>
        public static bool ServiceStop(string serviceName, HandleRequest request)
        {
            try
            {
                //Created the required objects    
                System.ServiceProcess.ServiceController controller = new System.ServiceProcess.ServiceController();
                //sets the service name
                controller.ServiceName = serviceName;

                string status = controller.Status.ToString();

                if (status == Constants.serviceStatusRunning)
                {
                    controller.Stop();
                    // Without a timeout this blocks until the service reports Stopped.
                    controller.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Stopped);
                    if (request != null)
                        request();
                    return true;
                }
            }
            catch (Exception e)
            {
                if (ServiceHelper.exceptionStopHandler != null)
                {
                    exceptionStopHandler(e);
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the rights of the first access rule whose account name matches NtAccountName,
        /// ignoring case. Throws ArgumentException when the directory does not exist and
        /// IOException when no rule matches.
        /// </summary>
        public static FileSystemRights GetAllRulesForDirAndUser(string path, string NtAccountName)
        {
            if (!System.IO.Directory.Exists(path))
            {
                throw new ArgumentException(string.Empty);
            }

            var dirInfo = new System.IO.DirectoryInfo(path);
            var dirSecurity = dirInfo.GetAccessControl(System.Security.AccessControl.AccessControlSections.All);

            var rules = dirSecurity.GetAccessRules(true, true, typeof(NTAccount));

            // These SID-based rules are only written to debug output.
            var rules2 = dirSecurity.GetAccessRules(true, true, typeof(SecurityIdentifier));

            foreach (System.Security.AccessControl.AuthorizationRule rule in rules2)
            {
                Debug.WriteLine(rule.IdentityReference.Value);
            }

            Debug.WriteLine("For NTAccount:");
            foreach (System.Security.AccessControl.AuthorizationRule rule in rules)
            {
                Debug.WriteLine(rule.IdentityReference.Value);

                if (rule.IdentityReference.Value.Equals(NtAccountName, StringComparison.CurrentCultureIgnoreCase))
                {
                    var rights = (rule as System.Security.AccessControl.FileSystemAccessRule).FileSystemRights;

                    //
                    // Check write access.
                    //
                    if (((rule as System.Security.AccessControl.FileSystemAccessRule).FileSystemRights & FileSystemRights.WriteData) > 0)
                    {
                        Debug.WriteLine(String.Format("{0} has write access to {1}", NtAccountName, path));
                    }
                    else
                    {
                        Debug.WriteLine(String.Format("{0} does not have write access to {1}", NtAccountName, path));
                    }

                    //
                    // Check read access.
                    //
                    if (((rule as System.Security.AccessControl.FileSystemAccessRule).FileSystemRights & FileSystemRights.ReadData) > 0)
                    {
                        Debug.WriteLine(String.Format("{0} has ReadData access to {1}", NtAccountName, path));
                    }
                    else
                    {
                        Debug.WriteLine(String.Format("{0} does not have ReadData access to {1}", NtAccountName, path));
                    }

                    // Read combines several flags, so the test below passes if any one of them is
                    // set; a rule granting only ReadPermissions passes here but fails the ReadData
                    // test above.
                    const FileSystemRights read = FileSystemRights.Read;

                    if (((rule as System.Security.AccessControl.FileSystemAccessRule).FileSystemRights & read) > 0)
                    {
                        Debug.WriteLine(String.Format("{0} has Read access to {1}", NtAccountName, path));
                    }
                    else
                    {
                        Debug.WriteLine(String.Format("{0} does not have Read access to {1}", NtAccountName, path));
                    }

                    // The rule's AccessControlType is not examined, so the rights are returned
                    // whether the rule allows or denies.
                    return rights;
                }
            }

            // Reached when no rule's account name matches NtAccountName.
            throw new System.IO.IOException(string.Empty);
        }
    }
}
