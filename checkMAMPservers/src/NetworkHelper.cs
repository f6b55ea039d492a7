using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Net.NetworkInformation;
using System.Diagnostics;
using System.Net.Sockets;

namespace checkMAMPservers
{
    public class NetworkHelper
    {
        public delegate void HandleChangeWithNumberId(int id);
        public delegate void HandleError(string app, int port);
        public delegate void HandleRequest();
        public delegate void HandleRequestInBoolOutVoid(bool type);
        public delegate void HandleRequestInIntOutVoid(int type);

        /// <summary>
        /// Only IPv4 addresses are returned, and IPv6 entries for the host are skipped. The list is
        /// empty when the host has no IPv4 address.
        /// </summary>
        public static List<string> GetInterNetworkIPAddress()
        {
            IPHostEntry host;
            List<string> IPAddresses = new List<string>();
            host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (IPAddress ip in host.AddressList)
            {
                if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    IPAddresses.Add(ip.ToString());
                }
            }
            return IPAddresses;
        }

        /// <summary>
        /// A port counts as available when a listener can briefly bind to it. Any failure,
        /// including a name lookup error, reports false.
        /// </summary>
        public static bool IsPortAvailable(int port)
        {
            // Evaluate current system tcp connections
            try
            {
                // Binds to whichever address the resolver lists first for localhost, which may be
                // IPv4 or IPv6 depending on the machine.
                IPAddress ipAddress = Dns.GetHostEntry("localhost").AddressList[0];
                TcpListener tcpListener = new TcpListener(ipAddress, port);
                tcpListener.Start();
                tcpListener.Stop();
                return true;
            }
            catch(SocketException ex)
            {
                //  All these debug things will be omited when compiled in release mode
                Debug.WriteLine(ex.Message.ToString());
            }
            catch(Exception ex)
            {
                //  All these debug things will be omited when compiled in release mode
                Debug.WriteLine(ex.Message.ToString());
            }

            return false;
        }

        /// <summary>
        /// Accepts 1 through 65535. Zero, negatives and larger values are rejected even when
        /// parsing succeeds, and port then still holds the parsed number.
        /// </summary>
        public static bool GetPortNumberFromText(string text, out int port)
        {
            if (Conversions.IntgerFromString(text, out port))
            {
                //  Check if the specified port number is in legal range
                if ((port > 0) && (port < 65536))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// hostname stays null whenever false is returned. Uri.CheckHostName accepts DNS names as
        /// well as IPv4 and IPv6 literals.
        /// </summary>
        public static bool GetVirtualHostNameFromText(string text, out string hostname)
        {
            hostname = null;
            //  Virtual host is actually the server name
            if ((!String.IsNullOrEmpty(text)) && (!String.IsNullOrWhiteSpace(text)))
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
            string _tempPort;
            string link = "http://";
            if (isSsl)
                link = "https://";
            link = link + servername;
            // Whitespace-only hostport is treated as absent, so it falls back to the default
            // ports.
            if ((!String.IsNullOrEmpty(hostport)) && (!String.IsNullOrWhiteSpace(hostport)))
            {
                _tempPort = ":" + hostport;
                link = link + _tempPort;
            }
            else
            {
                if (isSsl)
                {
                    if (defsslport != 443)
                    {
                        _tempPort = ":" + defsslport.ToString();
                        link = link + _tempPort;
                    }
                }
                else
                {
                    if (defapacheport != 80)
                    {
                        _tempPort = ":" + defapacheport.ToString();
                        link = link + _tempPort;
                    }
                }
            }
            return link;
        }

        public static bool CheckIfInternetConnectionIsOn()
        {
            //  Check if internet connection is live
            Ping pingSender = new Ping();
            try
            {
                // Create a buffer of 32 bytes of data to be transmitted.
                string data = String.Empty;
                for (int i = 0; i < 32; i++)
                {
                    data += "a";
                }
                byte[] buffer = Encoding.ASCII.GetBytes(data);
                // Setting timeout
                int timeout = 120;
                PingOptions options = new PingOptions();
                options.DontFragment = true;
                // Attempt a synchronous transmission of the ping command to an external server
                PingReply reply = pingSender.Send(Constants.mampdownloadsite, timeout, buffer, options);
                if (reply.Status == IPStatus.Success)
                {
                    return true;
                }
            }
            catch (PingException ex)
            {
                //  All these debug things will be omited when compiled in release mode
                Debug.WriteLine(ex.Message.ToString());
            }
            finally
            {
                pingSender.Dispose();
            }
            return false;
        }

        public static string RandomizeMAMPRepositoryServerName()
        {
            // These are available servers
            Random random = new Random();
            // The upper bound of Next is exclusive, so names run from packages1 to packages10. A
            // new clock-seeded Random is created on each call, so rapid calls can return the same
            // name.
            int randomNumber = random.Next(1, 11);
            return "packages" + randomNumber.ToString();
            
        }

        /// <summary>
        /// Returns true only when something accepts a TCP connection on IPv4 loopback at this port.
        /// Refusal, timeout or any other failure gives false.
        /// </summary>
        public static bool CheckIfLocalPortIsOpen(int port)
        {
            TcpClient tcpClient = new TcpClient();
            try
            {
                //  we are using local server so, we need to pass loopback ip
                tcpClient.Connect("127.0.0.1", port);
                tcpClient.Close();
                return true;
            }
            catch (Exception)
            {
                //  just cathing exception so there is no crash when server is unreachable
            }
            return false;
        }
    }
}
