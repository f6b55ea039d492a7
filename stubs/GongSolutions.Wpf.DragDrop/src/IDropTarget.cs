// Stand-in for GongSolutions.Wpf.DragDrop: a drop handler and what it is told about a drag over it.
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    // Implemented by a view model that accepts drops.
    public interface IDropTarget
    {
        // Called while something is dragged over the target; sets Effects to allow or refuse the drop.
        void DragOver(IDropInfo dropInfo);

        void Drop(IDropInfo dropInfo);
    }

    public interface IDropInfo
    {
        // The dragged items, or the DataObject of a drag from outside the program (files).
        object Data { get; }

        DragDropEffects Effects { get; set; }
    }
}
