using System.ComponentModel.DataAnnotations;

namespace MAMPCore.Model
{
    /// <summary>
    /// A network address of the machine (table IPNetworkAddress); no caller reads its columns yet.
    /// </summary>
    public class IPNetworkAddress
    {
        [Key]
        public long id { get; set; }
    }
}
