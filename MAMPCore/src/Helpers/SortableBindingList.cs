using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace MAMPCore.Helpers
{
    /// <summary>
    /// A BindingList that a bound grid can sort by clicking a column: the items are reordered
    /// by the values of the chosen property.
    /// </summary>
    public class SortableBindingList<T> : BindingList<T>
    {
        private bool isSorted;
        private PropertyDescriptor sortProperty;
        private ListSortDirection sortDirection;

        protected override bool SupportsSortingCore
        {
            get { return true; }
        }

        protected override bool IsSortedCore
        {
            get { return isSorted; }
        }

        protected override PropertyDescriptor SortPropertyCore
        {
            get { return sortProperty; }
        }

        protected override ListSortDirection SortDirectionCore
        {
            get { return sortDirection; }
        }

        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            // Comparer<object>.Default needs comparable values of one type: nulls sort first, and
            // mixed types throw. OrderBy is stable, so equal values keep their order.
            List<T> sorted = direction == ListSortDirection.Ascending
                ? Items.OrderBy(x => prop.GetValue(x), Comparer<object>.Default).ToList()
                : Items.OrderByDescending(x => prop.GetValue(x), Comparer<object>.Default).ToList();

            for (int i = 0; i < sorted.Count; i++)
            {
                // Writing into Items bypasses SetItem, so no per-item ListChanged is raised; one
                // Reset follows instead.
                Items[i] = sorted[i];
            }

            sortProperty = prop;
            sortDirection = direction;
            isSorted = true;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void RemoveSortCore()
        {
            // The items keep their sorted order; only the flag and the property are cleared.
            isSorted = false;
            sortProperty = null;
        }
    }
}
