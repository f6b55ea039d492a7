/*
 * Wraps Windows service control: querying, starting and stopping a service by name through
 * ServiceController, changing a service's start type through native service-manager calls, and
 * reading the access rule a named account holds on a directory. It also declares the callback
 * delegate types that ProcessStartHelper and callers use to receive completion, results, process
 * ids and errors. The only shared state is exceptionStopHandler, which ServiceStop calls when
 * stopping fails. Status checks compare the status text with values from Constants.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.ServiceProcess;



namespace checkMAMPservers
{
    public static class ServiceHelper
    {
        #region

        public delegate void HandleRequest();
        public delegate void HandleErrorRequest(Exception e);
        public delegate void HandleRequestWithResult(string result);
        public delegate void HandleRequestWithObject(object sender);
        public delegate void HandleRequestWithDelegateArgument(HandleRequest arg);
        public delegate void HandleRequestWithBool(bool condition);
        public delegate void HandleRequestWithIntArgument(int id);
        public delegate void HandleRequestWithProcessID(int ProcID);

        /// <summary>
        /// Set by callers to learn of failures in ServiceStop; when null those failures are dropped
        /// and ServiceStop just returns false.
        /// </summary>
        public static HandleErrorRequest exceptionStopHandler;

        /// <summary>
        /// Passed for the type and error-control settings so that ChangeServiceConfig leaves them
        /// as they are.
        /// </summary>
        private const UInt32 SERVICE_NO_CHANGE = 0xFFFFFFFF;
        private const UInt32 SERVICE_QUERY_CONFIG = 0x00000001;
        private const UInt32 SERVICE_CHANGE_CONFIG = 0x00000002;
        private const uint SC_MANAGER_ALL_ACCESS = 983103;
        
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool ChangeServiceConfig(
            IntPtr hService,
            UInt32 nServiceType,
            UInt32 nStartType,
            UInt32 nErrorControl,
            string lpBinaryPathName,
            string lpLoadOrderGroup,
            IntPtr lpdwTagId,
            [In] char[] lpDependencies,
            string lpServiceStartName,
            string lpPassword,
            string lpDisplayName);
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern IntPtr OpenService(IntPtr hSCManager, string lpServiceName, uint dwDesiredAccess);
        [DllImport("advapi32.dll", EntryPoint = "OpenSCManagerW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr OpenSCManager(string machineName, string databaseName, uint dwAccess);

        /// <summary>
        /// Opens the local service control manager, opens the service with query and change rights,
        /// and sets only its start type, passing every other setting as no-change or null. A
        /// failure at any of the three steps raises ExternalException, the last one carrying the
        /// Windows error text.
        /// </summary>
        public static void ChangeStartMode(ServiceController svc, ServiceStartMode mode)
        {
            var scManagerHandle = OpenSCManager(null, null, SC_MANAGER_ALL_ACCESS);
            if (scManagerHandle == IntPtr.Zero)
                throw new ExternalException("Open Service Manager Error");

            var serviceHandle = OpenService(
                scManagerHandle,
                svc.ServiceName,
                SERVICE_QUERY_CONFIG |
                SERVICE_CHANGE_CONFIG);
            if (serviceHandle == IntPtr.Zero)
                throw new ExternalException("Open Service Error");

            var result = ChangeServiceConfig(
                serviceHandle,
                SERVICE_NO_CHANGE,
                (uint)mode,
                SERVICE_NO_CHANGE,
                null,
                null,
                IntPtr.Zero,
                null,
                null,
                null,
                null);

            if (result == false)
            {
                // GetLastWin32Error gives the real code because the import sets SetLastError, and
                // it is read before any other native call could overwrite it.
                int nError = Marshal.GetLastWin32Error();
                var win32Exception = new Win32Exception(nError);
                throw new ExternalException("Could not change service start type: "
                                            + win32Exception.Message);
            }
        }
        /// <summary>
        /// Returns true only for the running status text; stopped, any other status such as a
        /// pending one, and a service that cannot be queried all give false.
        /// </summary>
        public static bool IsServiceActive(string serviceName)
        {
            try
            {
                ServiceController sc = new ServiceController();
                sc.ServiceName = serviceName;
                
                string status = sc.Status.ToString();
                if (status == Constants.serviceStatusRunning) // serviceStatusRunning
                {
                    return true;
                }
                else if (status == Constants.serviceStatusStopped) // serviceStatusstopped
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message.ToString());                
            }
            return false;
        }

        /// <summary>
        /// Starts a stopped service and waits up to Constants.serviceruntimeout seconds for it to
        /// run, then calls request and returns true; a service in any other status is left alone
        /// and gives false. Any failure, including the wait timing out, is rethrown as an exception
        /// whose message begins with ServiceStartFailed, unless its message already begins that
        /// way.
        /// </summary>
        public static bool ServiceRun(string serviceName, HandleRequest request)
        {
            try
            {
                ServiceController sc = new ServiceController();
                sc.ServiceName = serviceName;
                string status = sc.Status.ToString();
                if (status == Constants.serviceStatusStopped)
                {
                    sc.Start();
                    TimeSpan timeout = new TimeSpan(0, 0, Constants.serviceruntimeout);
                    sc.WaitForStatus(ServiceControllerStatus.Running, timeout);
                    if (request != null) request();
                    return true;
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message.ToString());
                Exception ex = e;
                if (!e.Message.StartsWith("ServiceStartFailed"))
                {
                    // For a service named x the message reads ServiceStartFailed:<x>.
                    ex = new Exception("ServiceStartFailed:<" + serviceName + ">");
                }
                throw ex;
            }
            return false;
        }

        /// <summary>
        /// Stops a running service and waits with no time limit until it reports stopped, then
        /// calls request and returns true; other statuses give false. Failures are not thrown but
        /// passed to exceptionStopHandler when one is set.
        /// </summary>
        public static bool ServiceStop(string serviceName, HandleRequest request)
        {
            try
            {
                ServiceController sc = new ServiceController();
                sc.ServiceName = serviceName;
                string status = sc.Status.ToString();
                if (status == Constants.serviceStatusRunning)
                {
                    sc.Stop();
                    sc.WaitForStatus(ServiceControllerStatus.Stopped);
                    if (request != null) request();
                    return true;
                }
            }
            catch (Exception e)
            {
                if (exceptionStopHandler != null) exceptionStopHandler(e);
               
            }
            return false;
        }
        /// <summary>
        /// Treats the service as installed only when it can be queried and is running or stopped; a
        /// paused or pending service also gives false, as does a missing one, whose status query
        /// throws.
        /// </summary>
        public static bool CheckServiceInstalled(string servicename)
        {
            ServiceController sc = new ServiceController();
            try
            {
                sc.ServiceName = servicename;
                string status = sc.Status.ToString();
                if (status == "Running"  || status == "Stopped" )
                {
                    return true;
                }
            }
            catch (InvalidOperationException e)
            {
                Debug.WriteLine(e.Message.ToString());
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message.ToString());                
            }
            return false;
        }
        /// <summary>
        /// Finds the first explicit or inherited access rule whose account name equals
        /// NtAccountName, ignoring case, logs whether it grants write, read-data and read rights,
        /// and returns its rights. A missing directory raises ArgumentException and an account with
        /// no rule raises IOException, both with empty messages.
        /// </summary>
        public static FileSystemRights GetAllRulesForDirAndUser(string path, string NtAccountName)
        {
            if (!Directory.Exists(path))
            {
                throw new ArgumentException(string.Empty);
            }
            var dInfo = new DirectoryInfo(path);
            DirectorySecurity dSecurity = dInfo.GetAccessControl(AccessControlSections.All);
            AuthorizationRuleCollection accountRules =
              dSecurity.GetAccessRules(true, true,
                  typeof(NTAccount));
            AuthorizationRuleCollection sidRules =
              dSecurity.GetAccessRules(true, true,
                  typeof(SecurityIdentifier));

            // The security-identifier rules are only written to debug output; the match is made on
            // the account-name rules below.
            foreach (AuthorizationRule r in sidRules)
            {
                Debug.WriteLine(r.IdentityReference.Value);
            }
            Debug.WriteLine("For NTAccount:");
            foreach (AuthorizationRule r in accountRules)
            {
                Debug.WriteLine(r.IdentityReference.Value);
                // Only the first matching rule is used; any later rule for the same account, such
                // as a deny rule, is not looked at.
                if (r.IdentityReference.Value.Equals(NtAccountName, StringComparison.CurrentCultureIgnoreCase))
                {
                    var rights = ((FileSystemAccessRule)r).FileSystemRights;
                    // Each test is a bitwise AND with one flag, so for rights of ReadAndExecute
                    // the ReadData and Read tests pass and the write test fails.
                    if ((((FileSystemAccessRule)r).FileSystemRights & FileSystemRights.WriteData) > 0)
                        Debug.WriteLine(string.Format("{0} has write access to {1}", NtAccountName, path));
                    else
                        Debug.WriteLine(string.Format("{0} does not have write access to {1}", NtAccountName, path));

                    if ((((FileSystemAccessRule)r).FileSystemRights & FileSystemRights.ReadData) > 0) // ReadData
                        Debug.WriteLine(string.Format("{0} has ReadData access to {1}", NtAccountName, path));
                    else
                        Debug.WriteLine(string.Format("{0} does not have ReadData access to {1}", NtAccountName, path));
                    if ((((FileSystemAccessRule)r).FileSystemRights & FileSystemRights.Read) > 0) // Read
                        Debug.WriteLine(string.Format("{0} has Read access to {1}", NtAccountName, path));
                    else
                        Debug.WriteLine(string.Format("{0} does not have Read access to {1}", NtAccountName, path));
                    return rights;
                }                
            }
            throw new IOException(string.Empty);
        }



        #endregion
    }
}
