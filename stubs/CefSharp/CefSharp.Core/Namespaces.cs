// Stand-in for the namespace CefSharp.Core, which the code imports but takes nothing from.
namespace CefSharp.Core
{
    internal static class NamespaceMarker
    {
    }
}
