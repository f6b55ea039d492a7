// Stand-in for Xceed.Wpf.AvalonDock.Themes: the base of a docking manager's look (the stand-in draws plain tabs only).
namespace Xceed.Wpf.AvalonDock.Themes
{
    public abstract class Theme
    {
    }
}
