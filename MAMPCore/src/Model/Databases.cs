using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace MAMPCore.Model
{
    /// <summary>
    /// A MySQL database the app knows, and the host it belongs to (table Databases). Two entries
    /// are equal when their stored values are.
    /// </summary>
    public class Databases : IEquatable<Databases>
    {
        [Key]
        public long id { get; set; }

        public string GUID { get; set; }

        public string name { get; set; }

        /// <summary>
        /// Made by an installed web app (extras) rather than by the user.
        /// </summary>
        public bool extras { get; set; }

        public string virtualhostguid { get; set; }

        public long virtualhostid { get; set; }

        /// <summary>
        /// Added with a host that is not saved yet.
        /// </summary>
        [NotMapped]
        public bool IsNewHost { get; set; }

        /// <summary>
        /// The database's tables as the app last read them from the server.
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public ObservableCollection<VirtualHostTables> Tables { get; set; } = new ObservableCollection<VirtualHostTables>();

        public bool Equals(Databases other)
        {
            return !ReferenceEquals(other, null) && id == other.id && GUID == other.GUID && name == other.name
                && extras == other.extras && virtualhostguid == other.virtualhostguid && virtualhostid == other.virtualhostid;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Databases);
        }

        public override int GetHashCode()
        {
            return GUID == null ? 0 : GUID.GetHashCode();
        }
    }
}
