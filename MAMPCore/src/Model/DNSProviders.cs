using System.ComponentModel.DataAnnotations;

namespace MAMPCore.Model
{
    /// <summary>
    /// A dynamic DNS provider a host or alias can use (table DNSProviders; 0 stands for none).
    /// </summary>
    public class DNSProviders
    {
        [Key]
        public int id { get; set; }

        public string name { get; set; }
    }
}
