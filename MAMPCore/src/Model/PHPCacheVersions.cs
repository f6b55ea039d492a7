using System.ComponentModel.DataAnnotations;

namespace MAMPCore.Model
{
    /// <summary>
    /// A PHP cache the configuration can choose (table PHPCacheVersions; AppSettings.PHPCacheID).
    /// </summary>
    public class PHPCacheVersions
    {
        [Key]
        public long id { get; set; }

        public string name { get; set; }
    }
}
