using System.ComponentModel.DataAnnotations;

namespace MAMPCore.Model
{
    /// <summary>
    /// A log level Memcached can run with (table memcacheLogTypes; AppSettings.memcacheLogType).
    /// </summary>
    public class memcacheLogTypes
    {
        [Key]
        public long id { get; set; }

        public string name { get; set; }
    }
}
