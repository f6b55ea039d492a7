using System.Collections.Specialized;

namespace MAMPCore.Helpers
{
    /// <summary>
    /// An ObservableCollection whose CollectionChanged also fires when a property of one of its
    /// items changes (as a Reset), for lists whose rows are edited in place.
    /// </summary>
    public class ItemsChangeObservableCollection<T> : ObservableCollectionEx<T>
    {
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Replace && ReferenceEquals(e.NewItems[0], e.OldItems[0]))
            {
                base.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                return;
            }
            base.OnCollectionChanged(e);
        }
    }
}
