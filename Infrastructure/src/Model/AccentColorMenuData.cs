using System.Windows.Media;

namespace Infrastructure.Model
{
    /// <summary>
    /// An accent colour of the theme menu: its name and its brush.
    /// </summary>
    public class AccentColorMenuData
    {
        public string Name { get; set; }

        public Brush ColorBrush { get; set; }
    }
}
