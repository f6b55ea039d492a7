// Stand-in for System.ServiceProcess.ServiceController: services live as files in the folder named by SERVICES_STATE_FOLDER.
using System.ComponentModel;
using System.IO;
using System.Threading;

namespace System.ServiceProcess
{
    /// <summary>
    /// A service is one file in the folder that the environment variable SERVICES_STATE_FOLDER
    /// names: the file's name is the service name, its text the status ("Running", "Stopped", ...).
    /// A service without a file is not installed. Start and Stop write the new status; Status is
    /// read once and kept until Refresh, as on Windows.
    /// </summary>
    public class ServiceController : Component
    {
        private const string StateFolderVariable = "SERVICES_STATE_FOLDER";

        private const int PollMilliseconds = 250;

        private string serviceName = string.Empty;
        private ServiceControllerStatus? status;

        public ServiceController()
        {
        }

        public string ServiceName
        {
            get { return serviceName; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                serviceName = value;
                status = null;
            }
        }

        public ServiceControllerStatus Status
        {
            get
            {
                if (status == null)
                    status = ReadStatus();
                return status.Value;
            }
        }

        public void Refresh()
        {
            status = null;
        }

        public void Start()
        {
            ServiceControllerStatus current = ReadStatus();
            if (current != ServiceControllerStatus.Stopped)
                throw new InvalidOperationException(
                    string.Format("Cannot start service {0} on computer '.': it is {1}.", serviceName, current));
            WriteStatus(ServiceControllerStatus.Running);
        }

        public void Stop()
        {
            ServiceControllerStatus current = ReadStatus();
            if (current == ServiceControllerStatus.Stopped)
                throw new InvalidOperationException(
                    string.Format("Cannot stop {0} service on computer '.': the service has not been started.", serviceName));
            WriteStatus(ServiceControllerStatus.Stopped);
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus)
        {
            WaitForStatus(desiredStatus, TimeSpan.MaxValue);
        }

        /// <summary>Polls the state file until it holds the wanted status; throws TimeoutException when the time runs out.</summary>
        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            if (!Enum.IsDefined(typeof(ServiceControllerStatus), desiredStatus))
                throw new InvalidEnumArgumentException(nameof(desiredStatus), (int)desiredStatus, typeof(ServiceControllerStatus));

            DateTime start = DateTime.UtcNow;
            Refresh();
            while (Status != desiredStatus)
            {
                if (timeout != TimeSpan.MaxValue && DateTime.UtcNow - start > timeout)
                    throw new TimeoutException(
                        string.Format("Time out has expired before service {0} reached {1}.", serviceName, desiredStatus));
                Thread.Sleep(PollMilliseconds);
                Refresh();
            }
        }

        private ServiceControllerStatus ReadStatus()
        {
            string file = FindStateFile();
            if (file == null)
                throw new InvalidOperationException(
                    string.Format("Cannot open {0} service on computer '.': the service does not exist.", serviceName));

            string text = File.ReadAllText(file).Trim();
            ServiceControllerStatus result;
            if (!Enum.TryParse(text, true, out result) || !Enum.IsDefined(typeof(ServiceControllerStatus), result))
                throw new InvalidOperationException(
                    string.Format("Service {0} has an unknown status '{1}' in {2}.", serviceName, text, file));
            return result;
        }

        private void WriteStatus(ServiceControllerStatus newStatus)
        {
            string file = FindStateFile();
            if (file == null)
                throw new InvalidOperationException(
                    string.Format("Cannot open {0} service on computer '.': the service does not exist.", serviceName));
            File.WriteAllText(file, newStatus.ToString());
        }

        /// <summary>
        /// The state file of this service, or null when it is not installed. Service names are not
        /// case-sensitive on Windows, so a file whose name differs only in case also counts.
        /// </summary>
        private string FindStateFile()
        {
            string folder = Environment.GetEnvironmentVariable(StateFolderVariable);
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                return null;
            if (serviceName.Length == 0 || serviceName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                return null;

            string exact = Path.Combine(folder, serviceName);
            if (File.Exists(exact))
                return exact;
            foreach (string candidate in Directory.GetFiles(folder))
            {
                if (string.Equals(Path.GetFileName(candidate), serviceName, StringComparison.OrdinalIgnoreCase))
                    return candidate;
            }
            return null;
        }
    }
}
