using System.ComponentModel.DataAnnotations;

namespace MAMPCore.Model
{
    /// <summary>
    /// Links a database to a host that uses it (table DatabasesMapper).
    /// </summary>
    public class DatabasesMapper
    {
        [Key]
        public long id { get; set; }

        public string guid_database { get; set; }

        public string guid_virtualhost { get; set; }

        /// <summary>
        /// The id of the database (Databases.id).
        /// </summary>
        public long id_database { get; set; }
    }
}
