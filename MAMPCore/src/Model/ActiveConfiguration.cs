using System.ComponentModel.DataAnnotations;

namespace MAMPCore.Model
{
    /// <summary>
    /// Names the configuration in use (table ActiveConfiguration, one row); see
    /// Settings.GetActiveConfigurationId.
    /// </summary>
    public class ActiveConfiguration
    {
        [Key]
        public long id { get; set; }

        /// <summary>
        /// The id of the configuration in use (AppSettings.id).
        /// </summary>
        public long appsettingsid { get; set; }
    }
}
