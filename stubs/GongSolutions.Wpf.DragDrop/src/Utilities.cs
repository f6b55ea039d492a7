// Stand-in for GongSolutions.Wpf.DragDrop.Utilities: the namespace is imported but none of its helpers is used.
namespace GongSolutions.Wpf.DragDrop.Utilities
{
    public static class TypeUtilities
    {
    }
}
