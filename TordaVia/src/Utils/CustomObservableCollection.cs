using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace TordaVia.Utils
{
    /// <summary>
    /// An ObservableCollection that can tell its list that one item changed, so that row is drawn
    /// again.
    /// </summary>
    public class CustomObservableCollection<T> : ObservableCollection<T>
    {
        public CustomObservableCollection(IEnumerable<T> items) : base(items)
        {
        }

        public void ReportItemChange(T item)
        {
            var index = IndexOf(item);
            if (index < 0)
                return;
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, item, index));
        }
    }
}
