/*
 * Abstract base holding PHP version, config path, host and CGI port for web servers.
 */
using System.Management;

namespace checkMAMPservers
{
    public abstract class BaseWebServer
    {
        protected string PhpVersion { get; set; }
        protected string PhpConf { get; set; }
        protected string PhpHost { get; set; }
        protected int PhpCGIPort { get; set; }
    }
}
