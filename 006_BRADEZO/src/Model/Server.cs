namespace MAMPCore.Model
{
    /// <summary>
    /// One server of the stack in the list the start and stop managers keep up to date; the
    /// list's order is Apache, Nginx, MySQL, DynDNS, SMTP, Memcached.
    /// </summary>
    public class Server
    {
        /// <summary>
        /// 0 not running, 2 running.
        /// </summary>
        public int serverstate { get; set; }
    }
}
