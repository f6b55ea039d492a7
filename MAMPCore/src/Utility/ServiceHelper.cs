using System;
using System.Diagnostics;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.ServiceProcess;

namespace MAMPCore.Utility
{
    /// <summary>
    /// Static wrappers around System.ServiceProcess; a service's state is compared by its status
    /// name against the strings held in Constants.
    /// </summary>
    public static class ServiceHelper
    {
        public delegate void HandleRequest();
        public delegate void HandleErrorRequest(Exception e);
        public delegate void HandleRequestWithResult(string result);
        public delegate void HandleRequestWithObject(object sender);
        public delegate void HandleRequestWithDelegateArgument(HandleRequest arg);
        public delegate void HandleRequestWithBool(bool condition);
        public delegate void HandleRequestWithIntArgument(int id);
        public delegate void HandleRequestWithProcessID(int ProcID);
        public delegate void HandleRequestWithBoolAndDelegateAsArgumentAndBool(bool condition, HandleRequestWithBool request, bool changeRights);
        public delegate void HandleRequestAfterRemovingHost(MAMPCore.Model.VirtualHosts host);

        /// <summary>
        /// How the servers run (AppSettings.ServiceProcessType): as Windows services or as
        /// processes of the install folder.
        /// </summary>
        public static class StartProgramType
        {
            public const int ServiceMode = 0;
            public const int ProcessMode = 1;
        }

        /// <summary>
        /// Observes failures in ServiceStop when the caller gives no handler of its own.
        /// </summary>
        public static HandleErrorRequest exceptionStopHandler;

        /// <summary>
        /// True only for a Running service; any other state, or a service that is not installed,
        /// counts as inactive.
        /// </summary>
        public static bool IsServiceActive(string serviceName)
        {
            try
            {
                ServiceController sc = new ServiceController();
                sc.ServiceName = serviceName;
                return sc.Status.ToString() == Constants.serviceStatusRunning;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
            return false;
        }

        /// <summary>
        /// True when the service is installed, whatever its state.
        /// </summary>
        public static bool IsServiceInstalled(string serviceName)
        {
            try
            {
                ServiceController sc = new ServiceController();
                sc.ServiceName = serviceName;
                return sc.Status > 0;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>
        /// Starts a stopped service and waits Constants.serviceruntimeout seconds for it to run.
        /// Any failure is thrown as "ServiceStartFailed:&lt;name&gt;".
        /// </summary>
        public static bool ServiceRun(string serviceName, HandleRequest request)
        {
            try
            {
                ServiceController sc = new ServiceController();
                sc.ServiceName = serviceName;
                if (sc.Status.ToString() == Constants.serviceStatusStopped)
                {
                    sc.Start();
                    sc.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, Constants.serviceruntimeout));
                    if (request != null) request();
                    return true;
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                if (e.Message.StartsWith("ServiceStartFailed"))
                {
                    throw;
                }
                throw new Exception("ServiceStartFailed:<" + serviceName + ">");
            }
            return false;
        }

        /// <summary>
        /// Stops a running service and waits for it; false when it was not running or the stop
        /// failed, which goes to the given handler, else to exceptionStopHandler.
        /// </summary>
        public static bool ServiceStop(string serviceName, HandleRequest request, HandleErrorRequest errorHandler = null)
        {
            try
            {
                ServiceController sc = new ServiceController();
                sc.ServiceName = serviceName;
                if (sc.Status.ToString() == Constants.serviceStatusRunning)
                {
                    sc.Stop();
                    sc.WaitForStatus(ServiceControllerStatus.Stopped);
                    if (request != null) request();
                    return true;
                }
            }
            catch (Exception e)
            {
                HandleErrorRequest handler = errorHandler ?? exceptionStopHandler;
                if (handler != null) handler(e);
            }
            return false;
        }

        /// <summary>
        /// The rights the folder's access rules give the account (its own rules, inherited ones
        /// too; the account as "DOMAIN\name", case not counting): what its allow rules grant less
        /// what its deny rules take away. None when no rule names it. Rules that cannot be read
        /// throw.
        /// </summary>
        public static FileSystemRights GetAllRulesForDirAndUser(string dir, string account)
        {
            FileSystemRights allowed = 0;
            FileSystemRights denied = 0;
            DirectorySecurity security = new DirectoryInfo(FileManager.LocalPath(dir)).GetAccessControl(AccessControlSections.Access);
            foreach (FileSystemAccessRule rule in security.GetAccessRules(true, true, typeof(NTAccount)))
            {
                if (!rule.IdentityReference.Value.Equals(account, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                if (rule.AccessControlType == AccessControlType.Allow)
                {
                    allowed |= rule.FileSystemRights;
                }
                else
                {
                    denied |= rule.FileSystemRights;
                }
            }
            return allowed & ~denied;
        }
    }
}
