using System.Windows.Media;

namespace Infrastructure.Model
{
    /// <summary>
    /// An app theme (light, dark) of the theme menu: its name, border and fill brushes.
    /// </summary>
    public class AppThemeMenuData
    {
        public string Name { get; set; }

        public Brush BorderColorBrush { get; set; }

        public Brush ColorBrush { get; set; }
    }
}
