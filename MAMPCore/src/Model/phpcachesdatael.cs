using System.ComponentModel.DataAnnotations;

namespace MAMPCore.Model
{
    /// <summary>
    /// A row of cached data the app keeps (table phpcachesdatael); row 1 holds the licence text,
    /// encoded, or nothing on a new database.
    /// </summary>
    public class phpcachesdatael
    {
        [Key]
        public long id { get; set; }

        public string text { get; set; }
    }
}
