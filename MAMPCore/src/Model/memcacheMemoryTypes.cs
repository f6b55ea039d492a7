using System.ComponentModel.DataAnnotations;

namespace MAMPCore.Model
{
    /// <summary>
    /// A memory size Memcached can run with (table memcacheMemoryTypes;
    /// AppSettings.memcacheMemoryType).
    /// </summary>
    public class memcacheMemoryTypes
    {
        [Key]
        public long id { get; set; }

        public string name { get; set; }
    }
}
