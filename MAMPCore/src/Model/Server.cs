using System.ComponentModel;

namespace MAMPCore.Model
{
    /// <summary>
    /// One server of the stack in the list the start and stop managers keep up to date; the
    /// list's order is Apache, Nginx, MySQL, DynDNS, SMTP, Memcached (ServerNames). A change of
    /// its state reaches the status lights bound to it.
    /// </summary>
    public class Server : INotifyPropertyChanged
    {
        private int state;

        public event PropertyChangedEventHandler PropertyChanged;

        public string servername { get; set; }

        public string servericon { get; set; }

        /// <summary>
        /// A ServerState value: 0 not running, 2 running, 4 stopping.
        /// </summary>
        public int serverstate
        {
            get { return state; }
            set
            {
                if (state == value)
                    return;
                state = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(serverstate)));
            }
        }
    }

    /// <summary>
    /// The place of each server in the servers list.
    /// </summary>
    public enum ServerNames
    {
        Apache = 0,
        Nginx = 1,
        MySQL = 2,
        DynDNS = 3,
        SMTP = 4,
        Memcached = 5
    }

    /// <summary>
    /// The states a server of the list shows.
    /// </summary>
    public static class ServerState
    {
        public const int NotRunning = 0;
        public const int Running = 2;
        public const int ServiceStopping = 4;
    }
}
