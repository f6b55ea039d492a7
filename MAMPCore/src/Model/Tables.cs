using System.ComponentModel.DataAnnotations;

namespace MAMPCore.Model
{
    /// <summary>
    /// Whether a database is ticked for a host (table Tables).
    /// </summary>
    public class Tables
    {
        [Key]
        public long id { get; set; }

        public string name { get; set; }

        public string databaseGUID { get; set; }

        public string hostGUID { get; set; }

        public bool IsChecked { get; set; }
    }
}
