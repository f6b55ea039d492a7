using System.ComponentModel.DataAnnotations;

namespace MAMPCore.Model
{
    /// <summary>
    /// A PHP version the configuration can choose (table PHPVersion; AppSettings.PHPVersionID).
    /// </summary>
    public class PHPVersion
    {
        [Key]
        public long id { get; set; }

        public string name { get; set; }
    }
}
