using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace MAMPCore.Helpers
{
    /// <summary>
    /// An ObservableCollection that also reports a change of any property of an item as a
    /// Replace of that item, so a view bound to the list sees edits inside its rows.
    /// </summary>
    public class ObservableCollectionEx<T> : ObservableCollection<T>
    {
        public ObservableCollectionEx()
        {
        }

        /// <summary>
        /// The base constructor copies the items without InsertItem, so they are hooked here.
        /// </summary>
        public ObservableCollectionEx(IEnumerable<T> items)
            : base(items)
        {
            foreach (T item in this)
            {
                Hook(item);
            }
        }

        protected override void InsertItem(int index, T item)
        {
            Hook(item);
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, T item)
        {
            // The old item is unhooked first, so its later edits no longer report a Replace.
            Unhook(this[index]);
            Hook(item);
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            Unhook(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            // The items are unhooked before the base clears the list, while they are still
            // reachable.
            foreach (T item in this)
            {
                Unhook(item);
            }
            base.ClearItems();
        }

        private void Hook(T item)
        {
            // Items that do not raise PropertyChanged are kept but not watched.
            if (item is INotifyPropertyChanged notifying)
            {
                notifying.PropertyChanged += Item_PropertyChanged;
            }
        }

        private void Unhook(T item)
        {
            if (item is INotifyPropertyChanged notifying)
            {
                notifying.PropertyChanged -= Item_PropertyChanged;
            }
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // IndexOf finds the first equal item. An item held twice is hooked twice, so it
            // reports twice at that index. An item no longer in the list reports nothing.
            int index = IndexOf((T)sender);
            if (index >= 0)
            {
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, sender, sender, index));
            }
        }
    }
}
