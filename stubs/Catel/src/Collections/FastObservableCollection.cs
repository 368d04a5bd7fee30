// Stand-in for Catel's FastObservableCollection (Catel.Collections), written for this project; holds
// only the members the project calls. While change notifications are suspended, changes raise no
// events; resuming raises one reset when anything changed.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Catel.Collections
{
    public class FastObservableCollection<T> : ObservableCollection<T>
    {
        private int _suspendCount;
        private bool _changedWhileSuspended;

        public IDisposable SuspendChangeNotifications()
        {
            _suspendCount++;
            return new DisposableToken<FastObservableCollection<T>>(this, null, x => x.Instance.ResumeChangeNotifications());
        }

        /// <summary>
        /// In this stub, events are raised on the thread that makes the change. Catel's collection
        /// dispatches them to the UI thread by default, through
        /// AutomaticallyDispatchChangeNotifications.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (_suspendCount > 0)
            {
                _changedWhileSuspended = true;
                return;
            }

            base.OnCollectionChanged(e);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (_suspendCount > 0)
            {
                return;
            }

            base.OnPropertyChanged(e);
        }

        private void ResumeChangeNotifications()
        {
            if (--_suspendCount > 0 || !_changedWhileSuspended)
            {
                return;
            }

            _changedWhileSuspended = false;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
