using System;
using System.ComponentModel.DataAnnotations;

namespace MAMPCore.Model
{
    /// <summary>
    /// An Apache module of a configuration, on or off (table ApacheModule). Two entries are equal
    /// when their stored values are.
    /// </summary>
    public class ApacheModule : IEquatable<ApacheModule>
    {
        [Key]
        public long id { get; set; }

        /// <summary>
        /// The configuration it belongs to (AppSettings.id).
        /// </summary>
        public long appsettingsid { get; set; }

        /// <summary>
        /// The module's name as LoadModule names it.
        /// </summary>
        public string name { get; set; }

        public bool IsEnabled { get; set; }

        public bool Equals(ApacheModule other)
        {
            return !ReferenceEquals(other, null) && id == other.id && appsettingsid == other.appsettingsid && name == other.name && IsEnabled == other.IsEnabled;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ApacheModule);
        }

        public override int GetHashCode()
        {
            return id.GetHashCode();
        }
    }
}
