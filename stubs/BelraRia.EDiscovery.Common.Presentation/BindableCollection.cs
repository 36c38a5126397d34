// Stand-in for the platform's WPF controls library (Common.Presentation): its observable collection
// whose whole content can be replaced with one change notification.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace BelraRia.EDiscovery.Common.Presentation
{
    public class BindableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Replaces all items and raises a single Reset, so bound lists rebuild once.
        /// </summary>
        public void SetItems(IEnumerable<T> items)
        {
            CheckReentrancy();
            Items.Clear();
            foreach (var item in items)
            {
                Items.Add(item);
            }

            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
