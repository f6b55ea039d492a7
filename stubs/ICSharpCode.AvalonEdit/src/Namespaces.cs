// Stand-in for AvalonEdit namespaces the code imports but takes nothing from: Search, Highlighting.Xshd, and Printing (which no AvalonEdit release has).
namespace ICSharpCode.AvalonEdit.Search
{
    internal static class NamespaceMarker
    {
    }
}

namespace ICSharpCode.AvalonEdit.Highlighting.Xshd
{
    internal static class NamespaceMarker
    {
    }
}

namespace ICSharpCode.AvalonEdit.Printing
{
    internal static class NamespaceMarker
    {
    }
}
