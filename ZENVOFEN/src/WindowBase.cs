/*
 * Serves as a shared base window with helpers for the local web-server stack. The helpers start,
 * stop, install and remove the Apache, MySQL and related Windows services, create SSL certificates
 * with the bundled openssl, save settings to disk and check for a newer release. The constructor
 * creates the static logger and the ConfiguratorFour instance only when they are still null, so
 * the first window built in the process creates them and later windows reuse them. Slow work runs
 * on threads, tasks or a BackgroundWorker, and anything that touches controls is sent back through
 * the window's Dispatcher. Several jobs are callback chains: each external command is handed the
 * next method as its handler, and progress is carried in instance fields.
 */
using System;
using Logger;
using System.Linq;
using System.Xml;
using MahApps.Metro.Controls;
using System.Collections.Generic;
using System.IO;
using System.ServiceProcess;
using MAMPCore;
using System.Windows.Controls;
using System.Windows;
using System.Diagnostics;
using System.Threading;

using System.ComponentModel;
using MAMPCore.Utility;
using Settings = MAMPCore.Settings.Settings;
using System.Security.AccessControl;
using Infrastructure.Services;
using System.Threading.Tasks; 
using System.Reflection;
using ZENVOFEN.Views;
using Newtonsoft.Json;
using System.Windows.Threading;
using AutoMapper;
using MAMPCore.Settings;
using MAMPCore.Model;
using ZENVOFEN.Windows;
using System.Management;
using ZENVOFEN.Model;

namespace ZENVOFEN
{

	public class WindowBase : MetroWindow
	{
		#region Variables
		/// <summary>
		/// These flags are static, so every window derived from this class in the process reads and
		/// writes the same values.
		/// </summary>
		protected static bool boolSystemStartApacheMySQL = true;
		protected static bool boolStopWhenMAMPStop = false;
		protected static bool boolOpenStartPageOnMAMPStart = false;
		protected static bool boolLocalmysqlonly = false;
		#region threads
		protected Thread threadApacheStart;
		protected Thread threadMYSQLStart;
		protected Thread threadConfigStart;
		protected Thread threadOpenStartPage;
		#endregion
		#region processes
		protected Process procApache;
		protected Process procMysql;
		#endregion
		/// <summary>
		/// Shared by all windows; the constructor creates it only while it is still null.
		/// </summary>
		protected static ConfiguratorFour mampcore;
		/// <summary>
		/// sslpassword, sslservername and ssloutdir hold the state of one certificate chain.
		/// SSLCreateSignRequest sets them, and SSLCreateKey and SSLCreateCertificate read them
		/// later. Starting a second chain before the first finishes replaces them.
		/// </summary>
		protected string sslpassword;
		protected string sslservername;
		protected string ssloutdir;
		protected ControlPanel panelToMainWindow;
		protected static AppSettings appDataSettings;
		protected ICollection<AppPredefinedDefault> appDataPredefinedDefault;
		protected System.Collections.Generic.List<string> phpErrorsList;
		protected System.Collections.Generic.List<string> usersList;
		protected BackgroundWorker workerLatestVersion { get; set; }
		/// <summary>
		/// Stored so that the last step of the SSL chain, SSLCreateCertificate, can report success
		/// or failure to the handlers the caller originally passed in.
		/// </summary>
		protected ServiceHelper.HandleRequest resultSSLokHandler;
		protected ServiceHelper.HandleRequest resultSSLExceptionHandler;
		protected ServiceHelper.HandleRequestWithIntArgument changeStartStopButtonState { get; set; }
		protected static int intPHPVersionSelected = 0;
		protected static string pathToSSLCertificate { get; set; }
		protected static string pathtosslcert { get; set; }
		protected static string pathToSSLKey { get; set; }
		public static string MessageForSerialBox { get; set; }
		protected string ServicesAccountName { get; set; }
		/// <summary>
		/// Static, so a single file logger is shared by every window once the first constructor has
		/// created it.
		/// </summary>
		protected static LoggerToFile log { get; set; }
		protected static bool AppFirstStart = true;
		protected NetworkHelper.HandleRequest portCheckOKHandler { get; set; }
		protected NetworkHelper.HandleError portCheckFailedHandler { get; set; }
		protected static int selectedHostID { get; set; }
		protected static string selectedServerName { get; set; }
		protected static VirtualHosts selectedVirtualHostData { get; set; }
		#endregion

		/// <summary>
		/// The order matters: the logger must exist before anything logs, and the command line is
		/// checked before mampcore is created, so a "/logenable" switch already applies to the
		/// logging done during that setup.
		/// </summary>
		public WindowBase()
		{
			if (log == null)
			{
				log = new LoggerToFile(FileManager.ClearExcessBackSlashes(Settings.GetBaseMampPath() + "\\logs\\" + Constants.mampProLogFile));
			}
			log.Add2Log("S", "MAMP PRO wb start.");
			string[] commandLineArgs = Environment.GetCommandLineArgs();
			// The switch is compared in lower case, so "/LogEnable" and "/LOGENABLE" also turn on
			// both the file logger and SimpleLogger.
			foreach (string commandLineArg in commandLineArgs)
			{
				if (commandLineArg.ToLower() == "/logenable")
				{
					if (log != null)
					{
						log.IsEnabled = true;
					}
					SimpleLogger.IsEnabled = true;
				}
			}
			if (mampcore == null)
			{
				log.Add2Log("I", "Init mampcore.");
				var pathMamp = GetBaseMampPath();
				mampcore = new ConfiguratorFour(pathMamp, true);
				log.Add2Log("I", "Finished Init mampcore.");
			}
			// A new worker is created for each window, but its handlers are the instance methods
			// below. Callers start it with a VersionArgumentComplex argument.
			workerLatestVersion = new BackgroundWorker();
			workerLatestVersion.DoWork += workerLatestVersion_DoWork;
			workerLatestVersion.RunWorkerCompleted += workerLatestVersion_RunWorkerCompleted;
		}

		/// <summary>
		/// Rewrites the application's own .config file in place. For each top-level element named
		/// connectionStrings, it overwrites the third attribute, by position, of that element's
		/// first child with con. The attribute order in the file therefore decides which value is
		/// replaced.
		/// </summary>
		public void updateConfigFile(string con)

		{
			XmlDocument doc = new XmlDocument();
			doc.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);

			foreach (XmlElement elem in doc.DocumentElement)
			{
				if (elem.Name == "connectionStrings")
				{
					elem.FirstChild.Attributes[2].Value = con;
				}
			}

			doc.Save(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);

		}
		#region Process_Checks
		/// <summary>
		/// Takes a process name without the ".exe" extension, as Process.GetProcessesByName
		/// expects. Any exception is written to debug output and reported as false, the same as
		/// when no process is found.
		/// </summary>
		protected bool IsProcessActiveByName(string name)
		{
			try
			{
				Process[] pname = Process.GetProcessesByName(name);
				if (pname != null && pname.Length > 0)
				{
					return true;
				}
			}
			catch (Exception e) { Debug.Write(e.Message.ToString()); }
			return false;
		}
		#endregion

		/// <summary>
		/// Determines the Base path of Mamp
		/// </summary>
		/// <returns></returns>
		protected string GetBaseMampPath()
		{
			return Settings.GetBaseMampPath();
		}

		protected System.Collections.Generic.List<string> repositoryUrls { get; set; }


		#region Services
		/// <summary>
		/// Returns true unconditionally.
		/// </summary>
		protected bool ServiceOriented()
		{
			return true;
		}

		/// <summary>
		/// The check and the shutdown run on a new thread, so the caller returns at once and cannot
		/// tell when MySQL has stopped. The started mysqladmin process is kept in procMysql.
		/// </summary>
		protected void CloseMYSQLProcess()
		{
			var pathMamp = GetBaseMampPath();
			// Ensures a trailing backslash before the relative tool path is appended.
			if (!pathMamp.EndsWith("\\")) pathMamp += "\\";
			Thread threadCloseProcess = new Thread(() => {
				if (this.IsProcessActiveByName(Constants.PROC_MYSQL))
				{
					ProcessStartInfo myProcessStartInfo = new ProcessStartInfo();
					myProcessStartInfo.FileName = pathMamp + @"\bin\mysql\bin\mysqladmin.exe";
					var myargs = " -u root shutdown";
					
					myProcessStartInfo.Arguments = myargs;
					myProcessStartInfo.CreateNoWindow = true;
					myProcessStartInfo.UseShellExecute = false;
					myProcessStartInfo.Verb = "runas";
					myProcessStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
					procMysql = Process.Start(myProcessStartInfo);
					
				}
			}
			);
			threadCloseProcess.Start();
		}

		/// <summary>
		/// The service is registered with a --defaults-file that points at the my.ini under
		/// ConfiguratorFour.pathToPublicDir. The path is quoted so that an install path with spaces
		/// stays a single argument.
		/// </summary>
		protected void InstallMYSQLService(ServiceHelper.HandleRequest request)
		{
			var pathMamp = GetBaseMampPath();
			if (!pathMamp.EndsWith("\\")) pathMamp += "\\";
			string args = " --install " + Constants.mysqlservicename + " --defaults-file=\"" + pathMamp + ConfiguratorFour.pathToPublicDir + "\\conf\\mysql\\my.ini\"";
			ProcessStartHelper.DoShellExecuteCommandWithHandlerExt(@"\bin\mysql\bin\mysqld.exe", args,request);
		}

		protected void InstallMAMPPROService(ServiceHelper.HandleRequest request)
		{
			
			string args = " -install";
			ProcessStartHelper.DoShellExecuteCommandWithHandlerExt(@"MAMPPROService.exe", args,request);
		}

		protected void InstallEmailrelayService(ServiceHelper.HandleRequest request)
		{

			string args = "  --install";
			ProcessStartHelper.DoShellExecuteCommandWithHandlerExt(@"\bin\emailrelay\emailrelay-service.exe", args,request);
		}

		protected void DeInstallMYSQLService(ServiceHelper.HandleRequest request)
		{

			string args = " --remove " + Constants.mysqlservicename;
			ProcessStartHelper.DoShellExecuteCommandWithHandlerExt(@"\bin\mysql\bin\mysqld.exe", args,request);
		}
		protected void InstallApacheService(ServiceHelper.HandleRequest request)
		{
			var pathMamp = GetBaseMampPath();
			if (!pathMamp.EndsWith("\\")) pathMamp += "\\";
			// Registers httpd under the service name in Constants.apacheservicename, with the
			// httpd.conf under the public directory passed by -f. Both the name and the path are
			// quoted.
			string args = " -k install -n \"" + Constants.apacheservicename + "\" -f \"" + pathMamp + ConfiguratorFour.pathToPublicDir +
						  "\\conf\\apache\\httpd.conf\"";
			ProcessStartHelper.DoShellExecuteCommandWithHandlerExt(@"\bin\apache\bin\httpd.exe", args,request);
		}
		protected void DeinstallApacheService(ServiceHelper.HandleRequest request)
		{
			string args = "-k uninstall -n \"" + Constants.apacheservicename + "\"";
			ProcessStartHelper.DoShellExecuteCommandWithHandlerExt(@"\bin\apache\bin\httpd.exe", args,request);
		}

		/// <summary>
		/// Installs only when the service is missing or in neither the Running nor the Stopped
		/// state. ServiceController.Status throws InvalidOperationException for a service that does
		/// not exist, and that case falls through to installation. Only the Apache and MySQL
		/// service names are recognised; any other name does nothing. No handler is passed, so no
		/// callback follows the install.
		/// </summary>
		protected void InstallServices(string servicename)
		{
			ServiceController sc = new ServiceController();
			try
			{
				sc.ServiceName = servicename;
				string status = sc.Status.ToString();
				if (status == "Running" || status == "Stopped")
				{
					return;
				}
			}
			catch (InvalidOperationException ioe)
			{
				Debug.WriteLine(ioe.Message.ToString());
			}

			if (servicename == Constants.apacheservicename)
			{
				InstallApacheService(null);
			}

			if (servicename == Constants.mysqlservicename)
			{
				InstallMYSQLService(null);
			}
				
		}
		#endregion Services

		#region DB Helper_Methods
		/// <summary>
		/// Opens a fresh database context on each call. The comparison is exact string equality on
		/// servername.
		/// </summary>
		protected bool DoesVirtualHostExist(string nameVirtualHost)
		{
			using (var context = new Infrastructure.Services.Model())
			{
				var query = context.VirtualHostsData.Where(a => a.servername == nameVirtualHost);
				if (query.Count() > 0)
				{
					return true;
				}

			}
			return false;
		}
		#endregion DB Helper_Methods



		#region NewHostHelper
		/// <summary>
		/// Step one of the SSL chain. It saves the password, name, output folder and result
		/// handlers into fields, then runs "openssl req" to write
		/// &lt;outdir&gt;&lt;servername&gt;.csr. On success the helper calls SSLCreateKey, which in
		/// turn calls SSLCreateCertificate. outdir is joined directly to the name, so it must
		/// already end with a separator. The password is masked as "***" before the arguments are
		/// logged.
		/// </summary>
		protected void SSLCreateSignRequest(string password, string servername, string outdir, string countryCode, string state, string location, string orgnization, string organizationunit, string emailAddress,ServiceHelper.HandleRequest resultok,
			ServiceHelper.HandleRequest exceptionquest)
		{
			var filepath = outdir + servername + ".csr";
			this.sslpassword = password;
			this.sslservername = servername;
			this.ssloutdir = outdir;
			this.resultSSLokHandler = resultok;
			this.resultSSLExceptionHandler = exceptionquest;
			string myargs = " req -passout pass:" + password + " -config " + Settings.GetBaseMampPath() + "bin\\apache\\conf\\openssl.cnf" +
				" -subj \"/C=" + countryCode + "/ST=" + state + "/L=" + location + "/O=" + orgnization + "/OU=" + organizationunit +
				"/CN=MAMP PRO Test CA/emailAddress="+ organizationunit + "\" -new -out " + filepath;
			log.Add2Log("I", "Creating csr with arguments:" + myargs.Replace("pass:" + password, "pass:***"));
			ProcessStartHelper.DoShellExecuteCommandWithErrorHandlerOkHandler(Settings.GetBaseMampPath(), @"\bin\apache\bin\openssl.exe", myargs, SSLCreateKey, resultSSLExceptionHandler);
		}
		/// <summary>
		/// Same chain as the overload above. The only difference is that the subject CN is taken
		/// from hostservername instead of being fixed.
		/// </summary>
		protected void SSLCreateSignRequest(string password, string servername, string outdir, string countryCode, string state, string location, string orgnization, string organizationunit, string emailAddress, ServiceHelper.HandleRequest resultok,
	ServiceHelper.HandleRequest exceptionquest, string hostservername)
		{
			var filepath = outdir + servername + ".csr";
			this.sslpassword = password;
			this.sslservername = servername;
			this.ssloutdir = outdir;
			this.resultSSLokHandler = resultok;
			this.resultSSLExceptionHandler = exceptionquest;
			string myargs = " req -passout pass:" + password + " -config " + Settings.GetBaseMampPath() + "bin\\apache\\conf\\openssl.cnf" +
				" -subj \"/C=" + countryCode + "/ST=" + state + "/L=" + location + "/O=" + orgnization + "/OU=" + organizationunit + "/CN="+hostservername+ "/emailAddress=" +
				organizationunit +  "\" -new -out " + filepath;
			log.Add2Log("I", "Creating csr with arguments:" + myargs.Replace("pass:" + password, "pass:***"));
			ProcessStartHelper.DoShellExecuteCommandWithErrorHandlerOkHandler(Settings.GetBaseMampPath(), @"\bin\apache\bin\openssl.exe", myargs, SSLCreateKey, resultSSLExceptionHandler);
		}
		/// <summary>
		/// Fills the sslrequest template by replacing its placeholder tokens, writes it to the
		/// all-users conf folder, and then runs a single openssl command. That command creates a
		/// self-signed SHA-256 certificate and an unencrypted 2048-bit key (-nodes), valid for 365
		/// days.
		/// </summary>
		protected void CreateSSLRequestWithV3Data(VirtualHosts host, string country, string state, string city, string organisation, string emailAddress, string CommonName, 
			string certificatepath, string keypath,
			 ServiceHelper.HandleRequest resultok,
			ServiceHelper.HandleRequest exceptionquest)
		{
			var original = ResourceManager.GetResourceText("MAMPCore.Resources.Templates.sslrequest.txt");
			original = original.Replace("MAMPPRO_country_MAMPPRO", country);
			original = original.Replace("MAMPPRO_state_MAMPPRO", state);
			original = original.Replace("MAMPPRO_city_MAMPPRO", city);
			original = original.Replace("MAMPPRO_organisation_MAMPPRO", organisation);
			original = original.Replace("MAMPPRO_emailAddress_MAMPPRO", emailAddress);
			original = original.Replace("MAMPPRO_CN_MAMPPRO", host.servername);
			var sb = new System.Text.StringBuilder();
			int count = 1;

			sb.AppendLine(string.Empty);
			sb.AppendLine(string.Format("DNS.{0} = {1}", count.ToString(), host.servername));
			count++;
			sb.AppendLine(string.Format("DNS.{0} = {1}At{2}.local", count.ToString(), host.servername, MAMPCore.Helpers.BonjourHelper.GetDnsName()));
			foreach (var serveralias in host.VirtualHostServerAliases)
			{
				count++;
				// Aliases that parse as IPv4 addresses go in as IP entries, because a
				// subjectAltName DNS entry cannot match an address.
				if (NetworkHelper.ValidateIPv4(serveralias.serveralias))
					sb.AppendLine(string.Format("IP.{0} = {1}", count.ToString(), serveralias.serveralias));
				else
					sb.AppendLine(string.Format("DNS.{0} = {1}", count.ToString(), serveralias.serveralias));
			}
			sb.AppendLine(string.Empty);
			original = original.Replace("MAMPPRO_DNSList_MAMPPRO", sb.ToString());
			var path = Settings.GetAllUsersConfFolder() + Constants.sslrequest;
			FileManager.SaveTextToFile(path, original);
			var myargs = string.Format(" req -config \"{0}\" -new -x509 -sha256 -newkey rsa:2048 -nodes -keyout \"{1}\" -days 365 -out \"{2}\""
													, path, keypath, certificatepath);
			ProcessStartHelper.DoShellExecuteCommandWithErrorHandlerOkHandler(Settings.GetBaseMampPath(), @"\bin\apache\bin\openssl.exe", myargs, resultok, exceptionquest);
		}

		/// <summary>
		/// Step two of the SSL chain. It runs "openssl rsa" with the stored password and writes
		/// &lt;outdir&gt;&lt;servername&gt;.key. On success it hands over to SSLCreateCertificate,
		/// and it keeps the caller's exception handler.
		/// </summary>
		protected void SSLCreateKey()
		{
			var keyfilepath = this.ssloutdir + this.sslservername + ".key";
			string myargs = " rsa -passin pass:" + this.sslpassword + " -in privkey.pem -out " + keyfilepath;
			log.Add2Log("I", "Creating key file with arguments:" + myargs.Replace("pass:" + this.sslpassword, "pass:***"));
			ProcessStartHelper.DoShellExecuteCommandWithErrorHandlerOkHandler(Settings.GetBaseMampPath(), @"\bin\apache\bin\openssl.exe", myargs, SSLCreateCertificate, resultSSLExceptionHandler);
		}

		/// <summary>
		/// Last step of the SSL chain. It self-signs the .csr from step one with the .key from step
		/// two, producing &lt;outdir&gt;&lt;servername&gt;.crt valid for 3660 days. Only this step
		/// calls the caller's success handler.
		/// </summary>
		protected void SSLCreateCertificate()
		{
			var signfilepath = this.ssloutdir + this.sslservername + ".csr";
			var keyfilepath = this.ssloutdir + this.sslservername + ".key";
			var pemfilepath = this.ssloutdir + this.sslservername + ".crt";
			string myargs = " x509 -passin pass:" + this.sslpassword + " -in " + signfilepath + " -out " + pemfilepath + " -req -signkey " + keyfilepath + @" -days 3660 ";
			log.Add2Log("I", "Creating certification with arguments:" + myargs.Replace("pass:" + this.sslpassword, "pass:***"));
			ProcessStartHelper.DoShellExecuteCommandWithErrorHandlerOkHandler(Settings.GetBaseMampPath(), @"\bin\apache\bin\openssl.exe", myargs, resultSSLokHandler, resultSSLExceptionHandler);
		}
		#endregion NewHostHelper


		#region Accountright changes
		/// <summary>
		/// Changes a Windows service's logon account through the WMI Win32_Service "Change" method.
		/// The eleven arguments follow that method's parameter order; the nulls leave those
		/// settings unpassed, and only StartName and StartPassword are supplied. The method returns
		/// whatever InvokeMethod returns, or null if any exception was caught and logged.
		/// </summary>
		protected object ChangeServiceUser(string servicename, string user, string password)
		{
			SimpleLogger.Add2LogDirectly("Entered change service user:" + servicename);
			object returnval = null;
			string objptah = string.Format("Win32_Service.Name='{0}'", servicename);
			try
			{
				SimpleLogger.Add2LogDirectly("Objptah is: " + objptah);
				using (ManagementObject mo = new ManagementObject(new ManagementPath(objptah)))
				{
					object[] methodargs =
					{
						null,    /*DisplayName*/
						null,    /*PathName*/
						null,    /*ServiceType*/
						null,    /*ErrorControl*/
						null,    /*StartMode*/
						null,    /*DesktopInteract*/
						user,    /*StartName user*/
						password,    /*StartPassword password*/
						null,    /*LoadOrderGroup*/
						null,    /*LoadOrderGroupDependencies*/
						null     /*ServiceDependencies*/
					};
					returnval = mo.InvokeMethod("Change", methodargs);
				}

			}
			catch (Exception ex)
			{
				SimpleLogger.Add2LogDirectly("Error: " + FileManager.GetAllMessagesFromExceptionAndInnerException(ex));
				Debug.WriteLine(ex.Message.ToString());
			}
			return returnval;
		}

		/// <summary>
		/// Runs on a thread-pool task so that the UI is not blocked by the WMI calls. Inside the
		/// task, accountName is replaced with "LocalSystem", and each listed service is given that
		/// account with an empty password. This happens only on Vista or newer. The continuation
		/// only logs the outcome, so the caller gets no signal.
		/// </summary>
		protected void UpdateUserOnApacheAndMySQL(string accountName, int serviceUserId)
		{
			var task = Task.Factory.StartNew(() =>
			{
				accountName = "LocalSystem";
				var osdetails = MAMPCore.Helpers.SytemInformation.GetOSDetails();
				if (osdetails.VistaOrNewer)
				{
					log.Add2Log("I", "Checking and if needed updating network service accounts for Apache, MySQL, EMailRelay and MAMPPRO service");
					log.Add2Log("I", "Account is:" + accountName);
					var ret = ChangeServiceUser(Constants.apacheservicename, accountName, string.Empty);
					ret = ChangeServiceUser(Constants.mysqlservicename, accountName, string.Empty);
					ret = ChangeServiceUser(Constants.servicenamenginx, accountName, string.Empty);
					ret = ChangeServiceUser(Constants.servicenamemamppro, accountName, string.Empty);
					ret = ChangeServiceUser(Constants.serviceNameMampDNS, accountName, string.Empty);
					ret = ChangeServiceUser(Constants.servicenameemailrelay, accountName, string.Empty);
					ret = ChangeServiceUser(Constants.serviceNameMemcached, accountName, string.Empty);

					log.Add2Log("I", "Finished updating network service accounts for Apache, MySQL, EMailRelay and MAMPPRO service");
				}
			});
			Task c = task.ContinueWith((continuation) =>
				{
					// ChangeServiceUser catches its own exceptions, so a fault here comes from the
					// code around it, such as the OS detection.
					if (continuation.Exception != null)
					{
						log.Add2Log("E", "There was an error in changing user rights.");
					}
					else
					{
						log.Add2Log("I", "Rights updated ok.");
					}
				}
			);


		}
		#endregion Accountrigt changes

		#region loading indicator
		/// <summary>
		/// Derived windows assign these delegates so that shared code can show or hide a busy
		/// indicator without knowing which control is used.
		/// </summary>
		public delegate void ShowLoadingIndicator();
		public delegate void HideLoadingIndicator();
		protected ShowLoadingIndicator showLoadingIndicator;
		protected HideLoadingIndicator hideLoadingIndicator;
		#endregion

		public int amper = 10;





		#region protected Helper_Methods

		/// <summary>
		/// Linear scan that returns the first host whose servername matches exactly, or null when
		/// none does.
		/// </summary>
		protected MAMPCore.Model.VirtualHosts GetDataForHostServerName(VirtualHostController hostController, string serverName)
		{
			foreach (VirtualHosts host in hostController.virtualHosts)
			{
				if (host.servername == serverName)
				{
					return host;
				}
			}
			return null;
		}

		protected ServiceHelper.HandleRequest finishedrequest;

        protected static string MAMPPathPredefined
        {
            get
            {
                valueMAMPPathPredefined = Constants.MAMPDefaultpath;
                return valueMAMPPathPredefined;
            }
            set
            {
                valueMAMPPathPredefined = value;
            }
        }
		private static string valueMAMPPathPredefined;

		protected void ShowMainWindow()
		{
		
			// Invoke is synchronous and runs on the window's UI thread, so this method may be
			// called from worker threads. The new ControlPanel is shown before this window closes.
			this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
			{
				
					panelToMainWindow = new ControlPanel();
					panelToMainWindow.Show();
					this.Close();
			}

			));

		}
		/// <summary>
		/// Starts the removal chain. Each step passes the next step as the handler of its command,
		/// so the steps run in this order: Apache, then MySQL, then the service host, then the
		/// email relay, and finally DeinstallFinished.
		/// </summary>
		protected void DeinstallApache()
		{

			DeinstallApacheService(DeinstallMySQL);
						
		}
		protected void DeinstallMySQL()
		{
			DeInstallMYSQLService(DeinstallMAMPService);
		}
		protected void DeinstallMAMPService()
		{

			ProcessStartHelper.DoShellExecuteCommandWithHandlerExt(@"\MAMPPROService.exe", " -uninstall ", DeinstallEMailRelay);
		}
		protected void DeinstallEMailRelay()
		{

			ProcessStartHelper.DoShellExecuteCommandWithHandlerExt(@"\bin\emailrelay\emailrelay-service ", " --remove ", DeinstallFinished);
		}
		#endregion
		#region Exception_Helpers
		/// <summary>
		/// Logs the message and stack trace of the exception and of its first inner exception only;
		/// deeper inner exceptions are not logged. If reading the exception throws, a single
		/// generic error line is logged instead.
		/// </summary>
		protected void SaveExceptionMessagesAndTrace(Exception exc)
		{
			try
			{
				if (exc != null)

				{
					if (exc.Message != null)
					{
						log.Add2Log("E", "Exception Message:");
						log.Add2Log("E", exc.Message.ToString());
						if (exc.StackTrace != null)
						{
							log.Add2Log("E", "Stack Trace:");
							log.Add2Log("E", exc.StackTrace.ToString());
						}

					}
					if (exc.InnerException != null)
					{
						if (exc.InnerException.Message != null)
						{
							log.Add2Log("E", "InnerException Message:");
							log.Add2Log("E", exc.InnerException.Message.ToString());
						}
						if (exc.InnerException.StackTrace != null)
						{
							log.Add2Log("E", "Stack Trace:");
							log.Add2Log("E", exc.InnerException.StackTrace.ToString());
						}
					}
				}
			}

			catch (Exception)
			{
				log.Add2Log("E", "There was an error in evaluating exception or inner exception.");
			}
		}

		#endregion Exception Helpers

		protected void DeinstallFinished()
		{
			Debug.WriteLine("All deinstallled");

		}

		/// <summary>
		/// Nothing is written unless dbcontext is non-null; its changes are saved first. When
		/// dataContext is also given, three files are written. Each one is serialised as indented
		/// JSON and passed through Conversions.basicconverttoencfile before writing. The three are
		/// the settings, the hosts collection and the DNS providers.
		/// </summary>
		protected void SaveContext(Infrastructure.Services.Model dbcontext, IModel dataContext)
		{
			if (dbcontext != null)
			{
				dbcontext.SaveChanges();
				if (dataContext != null)
				{
					var appSettings = new AppSettings();
					// The static AutoMapper configuration is reset and rebuilt on every call,
					// replacing any maps configured elsewhere in the process.
					Mapper.Reset(); Mapper.Initialize(cfg => cfg.CreateMap<IModel, AppSettings>());
					appSettings = Mapper.Map<IModel, AppSettings>(dataContext);
					// These three values are assigned by hand after mapping. phpversion in
					// particular comes from PhpVersionSelectedText, which has a different name
					// from the field it fills.
					appSettings.dnsservicelogfile = dataContext.dnsservicelogfile;
					appSettings.DnsUpdateInterval = dataContext.DnsUpdateInterval;
					appSettings.phpversion = dataContext.PhpVersionSelectedText;
					var jsonstring = JsonConvert.SerializeObject(appSettings, Newtonsoft.Json.Formatting.Indented);
					var content = Conversions.basicconverttoencfile(jsonstring);
					var writepath = Settings.GetBaseMampPath() + Constants.servicesbindataAppSettings;
					FileManager.SaveTextToFile(writepath, content);

					//write hosts
					jsonstring = JsonConvert.SerializeObject(dataContext.HostsCollection, Newtonsoft.Json.Formatting.Indented);
					content = Conversions.basicconverttoencfile(jsonstring);
					writepath = Settings.GetBaseMampPath() + Constants.servicesbindataHostsCollection;
					FileManager.SaveTextToFile(writepath, content);

					//write dns providers
					jsonstring = JsonConvert.SerializeObject(dataContext.DNSProvidersData, Newtonsoft.Json.Formatting.Indented);
					content = Conversions.basicconverttoencfile(jsonstring);
					writepath = Settings.GetBaseMampPath() + Constants.servicesbindataDNSProviders;
					FileManager.SaveTextToFile(writepath, content);

				}

			}
		}

		/// <summary>
		/// Uses a synchronous Invoke, so the caller waits until the label text has been set on the
		/// UI thread.
		/// </summary>
		protected void PostDataOnUIThread(ContentControl control, string text)
		{
			this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
			{
				control.Content = text;
			}));
		}

		#region WorkerLatestVersion
		/// <summary>
		/// Runs on the worker thread. The cast of e.Argument happens outside the try, so the
		/// argument must be a VersionArgumentComplex. If download or parsing fails, e.Result stays
		/// null, and the completed handler then does nothing.
		/// </summary>
		protected void workerLatestVersion_DoWork(object sender, DoWorkEventArgs e)
		{
			FileDownloader fileDownloader = new FileDownloader();
			var url = Settings.UpdateServerUrl(Constants.mamp_latest);
			var arg = (VersionArgumentComplex)e.Argument;

			try
			{
				// The second argument, 20, is passed to the downloader unchanged.
				string jsonstring = fileDownloader.DownloadAsStringNonThread(url, 20);
				LatestBridatiaVersion latest = JsonConvert.DeserializeObject<LatestBridatiaVersion>(jsonstring);
				// The download gives an empty text when the server can't be reached: no version.
				if (latest == null || latest.latestVersion == null) return;
				VersionResultComplex versionResult = new VersionResultComplex();
				versionResult.argument = arg.argument;
				versionResult.dataContext = arg.dataContext;
				versionResult.version = latest;
				e.Result = versionResult;
			}
			catch (System.Exception exa)
			{
				Debug.WriteLine(exa.Message.ToString());
			}

		}
		/// <summary>
		/// Reacts only when DoWork produced a VersionResultComplex. The remote version string and
		/// the running assembly's file version are both converted to doubles, and a dialog is shown
		/// only when the remote number is strictly greater.
		/// </summary>
		protected void workerLatestVersion_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Result is VersionResultComplex)
			{
				var version = (VersionResultComplex)e.Result;
				if (version == null || version.version == null || version.version.latestVersion == null) {
					log.Add2Log("I", "Version is Nullable from internet!");
					return;
				}
				if (version.dataContext == null)
				{
					log.Add2Log("I", "Version.dataContext is Nullable from internet!");
					return;
				}
				var versionstring = version.version.latestVersion.Trim();
				log.Add2Log("I", "Setup version from internet:" + versionstring);
				var newNumber = FileManager.GetDoubleFromFileVersion(versionstring);
				log.Add2Log("I", "Converted version from internet:" + newNumber.ToString());
				var oldnumber = FileManager.GetMAMPFileVersionAsDouble(Assembly.GetExecutingAssembly());
				
				if (newNumber > FileManager.GetMAMPFileVersionAsDouble(Assembly.GetExecutingAssembly()))
				{
					// The dialog is opened through the Dispatcher so it runs on the UI thread. If
					// the user confirms, the localized downloads page is opened in the default
					// browser.
					this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
					{
						
						log.Add2Log("I", "Version from Internet is newer then version locally.");
						var msg = string.Format(Properties.Resources.WindowBase_detectednewversion, version.version.latestVersion);
						var msgWindow = new MessageBoxWithCheckBox(version.dataContext, msg,
						Properties.Resources.WindowBase_Checknewversion,
						Properties.Resources.WindowBase_ChecknewversionTitle, true, version.dataContext.AskToUpdate);
						var result = msgWindow.ShowDialog();
						var answer = msgWindow.DialogResult;
						if (answer == true)
						{
							OpenDocumentOnSystem("http://www.vendor-site.example/" + Settings.GetCurrentLanguageCodeGetDefault() + "/downloads/index.html");
						}
					}));

				}
				else
				{
					// An argument of 1 also shows a dialog when no newer version exists. In that
					// case the state of the dialog's checkbox is written back to AskToUpdate.
					if (version.argument == 1)
					{
						this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
						{
							var msgWindow = new MessageBoxWithCheckBox(version.dataContext, Properties.Resources.WindowBase_latestversion,
							Properties.Resources.WindowBase_Checknewversion,
							Properties.Resources.WindowBase_ChecknewversionTitle, false, version.dataContext.AskToUpdate);
							var result = msgWindow.ShowDialog();
							version.dataContext.AskToUpdate = msgWindow.OptionChecked;
						}));

					}

				}
			}

		}
		#endregion

		/// <summary>
		/// Runs on a new thread and calls request when it finishes, whether or not any files were
		/// deleted.
		/// </summary>
		protected void ClearLogsOnStartup(ServiceHelper.HandleRequest request)
		{
			Thread thread = new Thread(() =>
			{
				{
					AppSettings appSettings = null;
					using (var context = new Infrastructure.Services.Model())
					{
						var settingsRows = context.AppSettingsData.Select(a => a);
						// Each row is mapped in turn, so with several rows the last one read is
						// the one used.
						foreach (var settingsRow in settingsRows)
						{
							Mapper.Reset(); Mapper.Initialize(cfg => cfg.CreateMap<AppSettings, AppSettings>());
							appSettings = Mapper.Map<AppSettings, AppSettings>(settingsRow);
						}
					}

					if (appSettings != null)
					{
						if (appSettings.ClearLogsOnStartup == true)
						{
							//clear logs
							log.Add2Log("I", "Clearing logs directory.");
							// Deletion happens only when neither the Apache nor the MySQL service
							// is active, so files those services may hold open are left alone. The
							// log message above is written either way.
							if (!ServiceHelper.IsServiceActive(Constants.apacheservicename)
								&& !ServiceHelper.IsServiceActive(Constants.mysqlservicename))
							{
								var info = new DirectoryInfo(Settings.GetBaseMampPath() + @"logs\");
								foreach (var fi in info.GetFiles())
								{
									var filep = Settings.GetBaseMampPath() + @"\logs\" + fi.Name;
									Debug.WriteLine(filep);
									var success = FileManager.DeleteFile(filep);

								}
								// Besides everything in the logs folder, the log paths configured
								// in the settings are resolved against the base path and deleted
								// as well.
								var errorlogfromsettings = FileManager.CreateLogFilePathFromFilePath(Settings.GetBaseMampPath(), appSettings.logfilesdir, false);
								FileManager.DeleteFile(errorlogfromsettings);
								errorlogfromsettings = FileManager.CreateLogFilePathFromFilePath(Settings.GetBaseMampPath(), appSettings.mysqlerrorloglocation, false);
								FileManager.DeleteFile(errorlogfromsettings);
								errorlogfromsettings = FileManager.CreateLogFilePathFromFilePath(Settings.GetBaseMampPath(), appSettings.dnsservicelogfile, false);
								FileManager.DeleteFile(errorlogfromsettings);
								errorlogfromsettings = FileManager.CreateLogFilePathFromFilePath(Settings.GetBaseMampPath(), appSettings.logfilesPHP, false);
								FileManager.DeleteFile(errorlogfromsettings);
							}

						}
					}
					log.Add2Log("I", "Handling delegate after Logs clear method.");
					if (request!=null) request();
				}
			});
			thread.Start();

		}
		/// <summary>
		/// Returns false at the first virtual host whose document root fails the check. The user
		/// therefore sees a message only for that one folder. With no hosts, it returns true.
		/// </summary>
		protected bool CheckForAllMAMPPROFolders()
		{
			using (var context = new Infrastructure.Services.Model())
			{
				var virtualHosts = context.VirtualHostsData.Select(a => a);
				foreach (var v in virtualHosts)
				{
					if (!CheckIfWriteableFolder(v.documentroot, ServicesAccountName))
					{
						return false;
					}
				}
			}

			return true;
		}
		/// <summary>
		/// Passes only if the account has Write or WriteData and also Read or ReadData. A missing
		/// right is thrown as an Exception, which the last catch turns into a message box before
		/// returning false. For example, a folder granting only ReadData fails the write test and
		/// shows MAMPPRO_ErrorWritableAccessFolder.
		/// </summary>
		protected bool CheckIfWriteableFolder(string dir, string account)
		{
			try
			{
				var folderpersmissions = ServiceHelper.GetAllRulesForDirAndUser(dir, account);
				if (!folderpersmissions.HasFlag(FileSystemRights.Write) && !folderpersmissions.HasFlag(FileSystemRights.WriteData))
				{
					throw new Exception(string.Format(Properties.Resources.MAMPPRO_ErrorWritableAccessFolder, dir, account));
				}
				if (!folderpersmissions.HasFlag(FileSystemRights.Read) && !folderpersmissions.HasFlag(FileSystemRights.ReadData))
				{
					throw new Exception(string.Format(Properties.Resources.MAMPPRO_ErrorWritableAccessFolder, dir, account));
				}


				return true;
			}

			catch (ArgumentException)
			{

				System.Windows.MessageBox.Show(Properties.Resources.MAMPPRO_ErrorInPathDirective,
					Properties.Resources.MAMPPRO_ErrorConfigurationCaption, System.Windows.MessageBoxButton.OK, MessageBoxImage.Warning);
			}
			catch (IOException io)
			{
				// An empty exception message is replaced by a formatted text naming the folder and
				// the account.
				if (String.IsNullOrEmpty(io.Message))
				{
					System.Windows.MessageBox.Show(string.Format(Properties.Resources.MAMPPRO_ErrorFolderNotAccessable, dir, account),
					Properties.Resources.MAMPPRO_ErrorConfigurationCaption, System.Windows.MessageBoxButton.OK, MessageBoxImage.Warning);
				}
				else
				{ 
					System.Windows.MessageBox.Show(io.Message.ToString(),
					Properties.Resources.MAMPPRO_ErrorConfigurationCaption, System.Windows.MessageBoxButton.OK, MessageBoxImage.Warning);
				}

			}
			catch (Exception ea)
			{
				if (String.IsNullOrEmpty(ea.Message))
				{
					System.Windows.MessageBox.Show(string.Format(Properties.Resources.MAMPPRO_ErrorFolderNotAccessable, dir, account),
					Properties.Resources.MAMPPRO_ErrorConfigurationCaption, System.Windows.MessageBoxButton.OK, MessageBoxImage.Warning);
				}
				else
				{
					System.Windows.MessageBox.Show(ea.Message.ToString(),
				Properties.Resources.MAMPPRO_ErrorConfigurationCaption, System.Windows.MessageBoxButton.OK, MessageBoxImage.Warning);
				}
			}
			return false;
		}

		/// <summary>
		/// Process.Start with a bare string opens the page with the shell's default handler, such
		/// as a browser for a URL. On failure it shows a warning naming the page and returns false.
		/// </summary>
		protected bool OpenDocumentOnSystem(string page)
		{
			try
			{
				Process.Start(page);
				return true;
			}
			catch (Exception)
			{

				System.Windows.MessageBox.Show(Properties.Resources.WindowBase_Couldnotopen + " " + page,
								Properties.Resources.WindowBase_CouldnotopenTitle, System.Windows.MessageBoxButton.OK, MessageBoxImage.Warning);
			}
			return false;
		}
		protected static bool isMySQLFirstStart { get; set; }
		protected static bool isAppStart { get; set; }
		public static bool isDebugActive = false;
		protected AppSettings appData;

	}
}
