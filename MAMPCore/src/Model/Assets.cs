using System;
using System.ComponentModel.DataAnnotations;

namespace MAMPCore.Model
{
    /// <summary>
    /// A file or folder the user keeps at hand in the app (table Assets). Two entries are equal
    /// when their stored values are.
    /// </summary>
    public class Assets : IEquatable<Assets>
    {
        [Key]
        public long id { get; set; }

        public string Guid { get; set; }

        public string Name { get; set; }

        public string Path { get; set; }

        public bool IsFolder { get; set; }

        public bool Equals(Assets other)
        {
            return !ReferenceEquals(other, null) && Guid == other.Guid && Name == other.Name && Path == other.Path && IsFolder == other.IsFolder;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Assets);
        }

        public override int GetHashCode()
        {
            return Guid == null ? 0 : Guid.GetHashCode();
        }
    }
}
