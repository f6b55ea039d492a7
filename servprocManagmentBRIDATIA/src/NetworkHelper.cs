using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using servprocManagmentMAMP;

namespace servprocManagmentBRIDATIA
{
    /// <summary>
    /// Static helpers for local address, port and host name checks and for building site links; no
    /// state is kept between calls.
    /// </summary>
    public class NetworkHelper
    {
        /// <summary>
        /// Gets local ip addresses which are IPV4
        /// Source: https://stackoverflow.com/questions/6803073/get-local-ip-address
        /// </summary>
        /// <returns>List with local ip addresses.</returns>
        public static List<string> GetInterNetworkIPAddress()
        {
            IPHostEntry host;
           var ipAdresses= new List<string>();
            // Resolves this machine's own name, so the list can hold several addresses when more
            // than one adapter is up, and is empty when none has an IPv4 address.
            host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (IPAddress ip in host.AddressList)
            {
                // Only IPv4 entries are kept; IPv6 addresses from the same host entry are skipped.
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    ipAdresses.Add(ip.ToString());
                }
            }
            return ipAdresses;
        }

        /// <summary>
        /// Test if port is available
        /// </summary>
        /// <param name="port">TCP Port to test</param>
        /// <returns>True if port is available.</returns>
        public static bool IsPortAvailable(int port)
        {
            try
            {
                // Binds to the first address localhost resolves to, which may be an IPv6 loopback;
                // the test then covers that address only.
                var ipadress = Dns.GetHostEntry("localhost").AddressList[0];

                var listener = new TcpListener(ipadress, port);
                // Starting the listener is the test itself: if another socket holds the port,
                // Start throws and the port is reported as taken.
                listener.Start();
                listener.Stop();
            }
            catch (SocketException e)
            {
                Debug.WriteLine(e.Message.ToString());
                return false;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Test if localhost port is open
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        public static bool CheckIfLocalPortIsOpen(int port)
        {
            var client = new TcpClient();
            try
            {
                // Connect blocks until the connection is made or refused; any failure, including a
                // refused connection, counts as closed.
                client.Connect("127.0.0.1", port);
                client.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Tries to parse out the Host name. If the
        /// entered text is a valid Host name
        /// it will return true.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="hostname"></param>
        /// <returns></returns>
        public static bool GetVirtualHostNameFromText(string text, out string hostname)
        {
            hostname = null;
            // IsNullOrWhiteSpace already covers null and empty, so text made only of spaces
            // returns false with hostname left null.
            if (string.IsNullOrEmpty(text) == false && string.IsNullOrWhiteSpace(text) == false)
            {
                var gethostname = Uri.CheckHostName(text);
                if (gethostname != UriHostNameType.Unknown)
                {
                    hostname = text;
                    return true;
                }
            }
            return false;
        }

        public static string CreateLinkToOpenSite(int defapacheport,int defsslport, string servername, bool isSsl, string hostport)
        {
            var aLink="http://";

            if(isSsl==true)
            {
                aLink = "https://";
            }
            aLink += servername;

            // An explicit host port always wins over the default ports, even when it equals 80 or
            // 443.
            if (string.IsNullOrEmpty(hostport) == false && string.IsNullOrWhiteSpace(hostport)==false)
            {
                aLink += ":" + hostport;
            }
            else
            {
                //has the user changed the BRIDATIA origin ports 
                //for Apache HTTP and/or SSL, we also have to open 
                //the link in browser with the right ports
                if (isSsl == true)
                {
                    if (defsslport != 443)
                    {
                        aLink += ":" + defsslport.ToString();
                    }
                }
                else
                {
                     if (defapacheport != 80)
                    {
                        aLink += ":" + defapacheport.ToString();
                    }
                }
            }

            return aLink;
        }

        /// <summary>
        /// Sends a very simple ping to a little website outside and waits for reply.
        /// </summary>
        public static bool CheckIfInternetConnectionIsOn()
        {
            Ping pingSender = new Ping();

            PingOptions options = new PingOptions();
            // Use the default Ttl value which is 128,
            // but change the fragmentation behavior.
            options.DontFragment = true;

            // Create a buffer of 32 bytes of data to be transmitted.
            string data = string.Empty;
            for (int i = 0; i < 32; i++)
            {
                data += "a";
            }
            byte[] buffer = Encoding.ASCII.GetBytes(data);
            // The timeout is in milliseconds.
            int timeout = 120;

            PingReply reply;
            try
            {
                reply = pingSender.Send(Constants.mampdownloadsite, timeout, buffer, options);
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

        public static string RandomizeBRIDATIARepositoryServerName()
        {
            //for request on the Infomaniak cloud service it is important
            //to randomize the server which is called
            //otherwise every bridatia user could get disabled

            var random = new Random();
            // Next excludes its upper bound, so the name is one of "packages1" to "packages10".
            int num = random.Next(1, 11);
            return "packages" + num;
        }

        /// <summary>
        /// Delegate used for signaling Sql start failure.
        /// </summary>
        /// <param name="app">One of Apache, Mysql.</param>
        /// <param name="port">The port in conflict.</param>
        public delegate void HandleError(string app, int port);

        public delegate void HandleRequest();
        public delegate void HandleRequestInIntOutVoid(int type);
        public delegate void HandleRequestInBoolOutVoid(Boolean type);
        public delegate void HandleChangeWithNumberId(int id);
    }
}
