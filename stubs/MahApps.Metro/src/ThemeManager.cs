// Stand-in for MahApps.Metro.ThemeManager: the accents and app themes, each with the brushes the code reads.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace MahApps.Metro
{
    // An accent colour; Resources holds "AccentColorBrush".
    public class Accent
    {
        public string Name { get; set; }
        public ResourceDictionary Resources { get; set; }
    }

    // A light or dark theme; Resources holds "BlackColorBrush" (text) and "WhiteColorBrush" (background).
    public class AppTheme
    {
        public string Name { get; set; }
        public ResourceDictionary Resources { get; set; }
    }

    public static class ThemeManager
    {
        static readonly List<Accent> accents = new List<Accent>();
        static readonly List<AppTheme> appThemes = new List<AppTheme>();

        static ThemeManager()
        {
            AddAccent("Red", Color.FromRgb(0xD3, 0x2F, 0x2F));
            AddAccent("Green", Color.FromRgb(0x38, 0x8E, 0x3C));
            AddAccent("Blue", Color.FromRgb(0x19, 0x76, 0xD2));
            AddAccent("Purple", Color.FromRgb(0x7B, 0x1F, 0xA2));
            AddAccent("Orange", Color.FromRgb(0xF5, 0x7C, 0x00));
            AddAccent("Teal", Color.FromRgb(0x00, 0x79, 0x6B));
            AddAccent("Cyan", Color.FromRgb(0x00, 0x97, 0xA7));
            AddAccent("Pink", Color.FromRgb(0xC2, 0x18, 0x5B));
            AddAccent("Brown", Color.FromRgb(0x5D, 0x40, 0x37));
            AddAccent("Steel", Color.FromRgb(0x54, 0x6E, 0x7A));
            AddAppTheme("BaseLight", Colors.Black, Colors.White);
            AddAppTheme("BaseDark", Colors.White, Color.FromRgb(0x25, 0x25, 0x25));
        }

        public static IEnumerable<Accent> Accents => accents;

        public static IEnumerable<AppTheme> AppThemes => appThemes;

        static void AddAccent(string name, Color color)
        {
            var resources = new ResourceDictionary();
            resources["AccentColorBrush"] = Frozen(color);
            accents.Add(new Accent { Name = name, Resources = resources });
        }

        static void AddAppTheme(string name, Color black, Color white)
        {
            var resources = new ResourceDictionary();
            resources["BlackColorBrush"] = Frozen(black);
            resources["WhiteColorBrush"] = Frozen(white);
            appThemes.Add(new AppTheme { Name = name, Resources = resources });
        }

        static Brush Frozen(Color color)
        {
            var brush = new SolidColorBrush(color);
            brush.Freeze();
            return brush;
        }
    }
}
