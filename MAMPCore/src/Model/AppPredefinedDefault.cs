using System.ComponentModel.DataAnnotations;

namespace MAMPCore.Model
{
    /// <summary>
    /// A predefined default of the app (table AppPredefinedDefault); no caller reads its columns yet.
    /// </summary>
    public class AppPredefinedDefault
    {
        [Key]
        public long id { get; set; }
    }
}
