// Stand-in for Xceed.Wpf.AvalonDock.Layout: one pane or document of a docking manager's layout.
namespace Xceed.Wpf.AvalonDock.Layout
{
    public abstract class LayoutContent
    {
        public string Title { get; set; }
        public string ContentId { get; set; }
        public object Content { get; set; }
        public bool IsSelected { get; set; }
        public bool IsActive { get; set; }
    }

    // A document (a tab of the main area).
    public class LayoutDocument : LayoutContent
    {
    }

    // A tool pane.
    public class LayoutAnchorable : LayoutContent
    {
    }
}
