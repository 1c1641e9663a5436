using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Lanteno.HardwareApi
{
    /// <summary>
    /// A live read-only view of an observable collection whose change events are public, so that
    /// callers can subscribe without casting to INotifyCollectionChanged. Serializable like its
    /// base, so that data contracts holding one can be saved.
    /// </summary>
    [Serializable]
    public class ReadOnlyObservableCollectionS<T> : ReadOnlyObservableCollection<T>
    {
        public ReadOnlyObservableCollectionS(ObservableCollection<T> list)
            : base(list)
        {
        }

        public new event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add { base.CollectionChanged += value; }
            remove { base.CollectionChanged -= value; }
        }

        public new event PropertyChangedEventHandler PropertyChanged
        {
            add { base.PropertyChanged += value; }
            remove { base.PropertyChanged -= value; }
        }
    }
}
