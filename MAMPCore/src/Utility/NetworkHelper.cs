/*
 * Gathers the app's network helpers: checks for free and open local ports, builds site addresses,
 * validates port numbers, host names and IPv4 text, lists the machine's IPv4 addresses, and pings
 * remote hosts. Port work runs through IsPortAvailable, which briefly binds a listener;
 * CheckAndProvideNewPorts calls it repeatedly to find replacement ports. Site addresses come from
 * the base CreateLinkToOpenSite, which the nginx overload and GetWebUrlForSingleVirtualHost call
 * with the ports of the serving web server. The class keeps no state, and every method is static.
 */
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;

namespace MAMPCore.Utility
{
    public class NetworkHelper
    {
        /// <summary>
        /// Callback signatures that UI and service code use to pass handlers across the core
        /// library, such as cloud status updates, progress, port errors and requests.
        /// </summary>
        public delegate void HandleChangeCloudStatuses(Boolean activeState);
        public delegate void HandleChangeWithNumberId(int id);
        public delegate void HandleCloud(object sender, RoutedEventArgs e);
        public delegate void HandleCloudLayerChangeState(Visibility state);
        public delegate void HandleCloudLayerSetMessage(string message);
        public delegate void HandleCloudProgress(int num);
        public delegate void HandleError(string app, int port);
        public delegate void HandleRequest();
        public delegate void HandleRequestInBoolOutVoid(Boolean type);
        public delegate void HandleRequestInIntOutVoid(int type);
        public delegate void HandleRequestWithStringParam(string data);
        // The main app's handlers: About's settings comparison, the add-database window's create
        // call, ControlPanel's save before an extra is added, its save-and-restart and its
        // self-signed certificate request (WindowBase.CreateSSLRequestWithV3Data).
        public delegate string HandleCompareString();
        public delegate bool HandleParamString(string param);
        public delegate void HandleSaveBeforeAddingExtra(MAMPCore.Model.VirtualHosts host);
        public delegate void HandleRequestApplyChangesAndRestartServers(object sender, RoutedEventArgs e, bool startservers, HandleRequest configurationDoneHandler);
        public delegate void HandleRequestSSLGenerate(MAMPCore.Model.VirtualHosts host, string country, string state, string city, string organisation, string emailAddress, string commonName,
            string certificatepath, string keypath, ServiceHelper.HandleRequest resultok, ServiceHelper.HandleRequest exceptionrequest);

        /// <summary>
        /// Opens a document or an address with the system's program for it; false when nothing
        /// could open it.
        /// </summary>
        public static bool OpenDocumentOnSystem(string page)
        {
            try
            {
                // Any exception from the shell start, such as an unknown file type or a missing
                // file, is turned into a false result.
                FileManager.ShellStart(new System.Diagnostics.ProcessStartInfo(page) { UseShellExecute = true });
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static List<string> GetInterNetworkIPAddress()
        {
            IPHostEntry host;
            List<string> listOfIpAddresses = new List<string>();
            // Exceptions from the DNS lookup are not caught and reach the caller.
            host = Dns.GetHostEntry(Dns.GetHostName());
            //4 = IP V4
            //6 = IP V6
            foreach (IPAddress ip in host.AddressList)
            {
                // Only IPv4 addresses are kept, so the list is empty on a machine that has only
                // IPv6 addresses.
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    listOfIpAddresses.Add(ip.ToString());
                }
            }
            return listOfIpAddresses;
        }
        public static bool IsPortAvailable(int port)
        {
            try
            {
                // The port counts as available only if a listener can bind it on the first address
                // that "localhost" resolves to. The listener is stopped straight away, so the port
                // is free again for whoever uses it next.
                IPAddress ipAddress = Dns.GetHostEntry("localhost").AddressList[0];
                TcpListener tcpListener = new TcpListener(ipAddress, port);
                tcpListener.Start();
                tcpListener.Stop();
                return true;
            }
            catch (SocketException e)
            {
                // A bind failure, usually because the port is already in use, and any other
                // failure both lead to the false result below.
                Debug.WriteLine(e.Message.ToString());
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message.ToString());
            }
            return false;
        }
        /// <summary>
        /// For each port of the list that another program holds, a free port to take its place
        /// (FindFreePorts): the next one up that is free and neither in the list nor given to
        /// another busy port.
        /// </summary>
        public static Dictionary<int, int> CheckAndProvideNewPorts(IList<int> ports)
        {
            var newPorts = new Dictionary<int, int>();
            foreach (int port in ports)
            {
                // A port that appears twice in the list is handled once. A port that is free needs
                // no replacement and gets no entry, so an empty result means every port was free.
                if (newPorts.ContainsKey(port) || IsPortAvailable(port))
                    continue;
                int candidate = port;
                do
                {
                    // The search goes upward and wraps from 65535 back to 1024. For example, with
                    // ports [80, 81], 80 busy and 82 free, 81 is skipped because it is in the
                    // list, and the result is {80: 82}.
                    candidate = candidate < 65535 ? candidate + 1 : 1024;
                }
                while (ports.Contains(candidate) || newPorts.ContainsValue(candidate) || !IsPortAvailable(candidate));
                newPorts.Add(port, candidate);
            }
            return newPorts;
        }

        public static bool GetPortNumberFromText(string text, out int port)
        {
            if (Conversions.IntgerFromString(text, out port))
            {
                // Only 1 to 65535 is accepted, so 0 and 65536 return false even when the text
                // parses.
                if (port > 0 && port < 65536)
                {
                    return true;
                }
            }
            return false;
        }
        public static bool GetVirtualHostNameFromText(string text, out string hostname)
        {
            hostname = null;
            if (!string.IsNullOrEmpty(text) && !string.IsNullOrWhiteSpace(text))
            {
                if (Uri.CheckHostName(text) != UriHostNameType.Unknown)
                {
                    hostname = text;
                    return true;
                }
            }
            return false;
        }
        public static string CreateLinkToOpenSite(int defapacheport, int defsslport, string servername, bool isSsl, string hostport)
        {
            string result = "http://";
            if (isSsl)
            {
                result = "https://";
            }
            result += servername;
            if (!string.IsNullOrEmpty(hostport) && !string.IsNullOrWhiteSpace(hostport))
            {
                result += ":" + hostport;
            }
            else
            {
                if (isSsl)
                {
                    if (defsslport != 443)
                        result += ":" + defsslport.ToString();
                }
                else
                {
                    if (defapacheport != 80)
                        result += ":" + defapacheport.ToString();
                }
            }
            return result;
        }
        /// <summary>
        /// The address of a host as CreateLinkToOpenSite gives it, with the ports of the web
        /// server that serves it: nginx's for a host of nginx, else Apache's.
        /// </summary>
        public static string CreateLinkToOpenSite(int defapacheport, int defsslport, string servername, bool isSsl, string hostport,
            bool nginxserver, int nginxport, int nginxsslport)
        {
            if (nginxserver)
            {
                return CreateLinkToOpenSite(nginxport, nginxsslport, servername, isSsl, hostport);
            }
            return CreateLinkToOpenSite(defapacheport, defsslport, servername, isSsl, hostport);
        }

        /// <summary>
        /// The address of the host's site ending with a slash, so that a page's path appends
        /// ("http://host:8888/").
        /// </summary>
        public static string GetWebUrlForSingleVirtualHost(MAMPCore.Model.VirtualHosts host, int apacheport, int nginxport, int sslport, int nginxsslport)
        {
            return CreateLinkToOpenSite(apacheport, sslport, host.servername, host.sslenabled, host.hostip,
                host.nginxserver, nginxport, nginxsslport) + "/";
        }

        /// <summary>
        /// True for an IPv4 address written as four numbers 0-255 separated by dots
        /// ("192.168.0.1"); false for a name or anything else.
        /// </summary>
        public static bool ValidateIPv4(string address)
        {
            if (string.IsNullOrWhiteSpace(address))
            {
                return false;
            }
            string[] parts = address.Split('.');
            if (parts.Length != 4)
            {
                return false;
            }
            foreach (string part in parts)
            {
                byte value;
                // Each part must be one to three digits and fit in a byte. "256" fails
                // byte.TryParse, "+1" and " 1" fail the digit check, but "01" passes.
                if (part.Length == 0 || part.Length > 3 || !part.All(char.IsDigit) || !byte.TryParse(part, out value))
                {
                    return false;
                }
            }
            return true;
        }

        public static bool CheckIfInternetConnectionIsOn()
        {
            Ping ping = new Ping();

            //Use the default Ttl value which is 128, 
            //but change the fragmentation behavior.
            PingOptions options = new PingOptions();
            // The 32-byte ASCII payload is sent with a 120 ms timeout. Only a reply with Success
            // status counts as connected.
            options.DontFragment = true;

            //Create a buffer of 32 bytes of data to be transmitted.
            string data = string.Empty;
            for (int index = 0; index < 32; index++)
            {
                data += "a";
            }

            byte[] buffer = Encoding.ASCII.GetBytes(data);
            int timeout = 120;
            PingReply reply;
            try
            {
                reply = ping.Send(Constants.mampdownloadsite, timeout, buffer, options);
            }
            catch (PingException)
            {
                return false;
            }
            if (reply.Status == IPStatus.Success)
            {
                return true;
            }
            return false;
        }
        public static string RandomizeMAMPRepositoryServerName()
        {
            Random random = new Random();
            // Random.Next's upper bound is exclusive, so the name is one of "packages1" to
            // "packages10".
            int serverNumber = random.Next(1, 11);
            string serverName = "packages" + serverNumber;
            return serverName;
        }
        public static bool CheckIfLocalPortIsOpen(int port)
        {
            var client = new System.Net.Sockets.TcpClient();
            try
            {
                client.Connect("127.0.0.1", port);
                client.Close();
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        public static bool CheckInternetPing()
        {
            try
            {
                Ping ping = new Ping();

                string byAddress = "google.com";
                byte[] buffer = new byte[32];

                int timeout = 1000;
                PingOptions options = new System.Net.NetworkInformation.PingOptions();

                PingReply reply = ping.Send(byAddress, timeout, buffer, options);
                Debug.WriteLine(reply.Status == IPStatus.Success);
                return true;
            }
            catch (System.Exception)
            {
            }
            return true;
        }
    }
}
