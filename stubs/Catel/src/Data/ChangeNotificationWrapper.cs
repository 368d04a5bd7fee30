// Stand-in for Catel's ChangeNotificationWrapper (Catel.Data), written for this project; holds only the
// members the project calls. Watches a collection and forwards the property changes of its items,
// following items as they are added and removed.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Catel.Data
{
    public class ChangeNotificationWrapper
    {
        private readonly INotifyCollectionChanged _collection;
        private readonly List<INotifyPropertyChanged> _items = new List<INotifyPropertyChanged>();

        public ChangeNotificationWrapper(object value)
        {
            Argument.IsNotNull(nameof(value), value);

            _collection = value as INotifyCollectionChanged;
            if (_collection is not null)
            {
                // Subscriptions here are ordinary strong event handlers, so the collection and its
                // items keep this wrapper alive until UnsubscribeFromAllEvents runs; Catel's own
                // wrapper subscribes through weak event listeners.
                _collection.CollectionChanged += OnCollectionChanged;
            }

            if (value is IEnumerable items)
            {
                Subscribe(items);
            }
        }

        public event PropertyChangedEventHandler CollectionItemPropertyChanged;

        public void UnsubscribeFromAllEvents()
        {
            if (_collection is not null)
            {
                _collection.CollectionChanged -= OnCollectionChanged;
            }

            UnsubscribeItems(_items.ToList());
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                UnsubscribeItems(_items.ToList());
                Subscribe((IEnumerable)sender);
                return;
            }

            if (e.OldItems is not null)
            {
                UnsubscribeItems(e.OldItems.OfType<INotifyPropertyChanged>().ToList());
            }

            if (e.NewItems is not null)
            {
                Subscribe(e.NewItems);
            }
        }

        private void Subscribe(IEnumerable items)
        {
            foreach (var item in items.OfType<INotifyPropertyChanged>())
            {
                item.PropertyChanged += OnItemPropertyChanged;
                _items.Add(item);
            }
        }

        private void UnsubscribeItems(List<INotifyPropertyChanged> items)
        {
            foreach (var item in items)
            {
                item.PropertyChanged -= OnItemPropertyChanged;
                _items.Remove(item);
            }
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e) => CollectionItemPropertyChanged?.Invoke(sender, e);
    }
}
