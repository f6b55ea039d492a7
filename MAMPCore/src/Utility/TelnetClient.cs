using System.IO;
using System.Net.Sockets;
using System.Text;

namespace MAMPCore.Utility
{
    /// <summary>
    /// A plain text-protocol client, as a telnet session would be: sends one command to a server
    /// (Memcached) and returns what it answers. Connection failures throw to the caller.
    /// </summary>
    public class TelnetClient
    {
        private readonly string host;
        private readonly int port;

        public TelnetClient(string host, int port)
        {
            this.host = host;
            this.port = port;
        }

        /// <summary>
        /// Sends the command as it is and reads the answer until the server goes quiet: it gets two
        /// seconds to begin and then a short pause ends the answer, as the server keeps the
        /// connection open.
        /// </summary>
        public string SendCommand(string command)
        {
            using (var client = new TcpClient(host, port))
            {
                var stream = client.GetStream();
                var bytes = Encoding.ASCII.GetBytes(command);
                stream.Write(bytes, 0, bytes.Length);

                var answer = new StringBuilder();
                var buffer = new byte[4096];
                stream.ReadTimeout = 2000;
                try
                {
                    int read;
                    while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        answer.Append(Encoding.ASCII.GetString(buffer, 0, read));
                        stream.ReadTimeout = 300;
                    }
                }
                catch (IOException)
                {
                    // The server went quiet: the answer is complete.
                }
                return answer.ToString();
            }
        }
    }
}
