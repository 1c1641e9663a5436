/*
 * Exposes at most one element, the current first element of the source, and keeps it current on
 * every collection-change event the source raises. The source must not be null, since the
 * constructor calls Any on it.
 */
using System;
using System.Windows;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;

namespace App
{
    public class FirstItemCollection<T> : TrackedCollectionBase<T>, IWeakEventListener
    {
        private readonly ObservableCollection<T> items;
        private readonly IEnumerable<T> source;

        public FirstItemCollection(IEnumerable<T> source) : this(new ObservableCollection<T>(), source) { }
        private FirstItemCollection(ObservableCollection<T> items, IEnumerable<T> source)
            : base(items)
        {
            this.items = items;
            this.source = source;

            // An empty source leaves the list empty.
            if (source.Any()) this.items.Add(source.First());

            var notifier = source as INotifyCollectionChanged;
            if (notifier != null)
            {
                CollectionChangedEventManager.AddListener(notifier, this);
            }
        }
        /// <summary>
        /// Neither the sender nor the manager type is checked; any event re-reads the source. When
        /// the held element equals the source's first, nothing changes; otherwise it is replaced,
        /// or cleared if the source is empty.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (source.Any())
            {
                if (items.Any())
                {
                    var current = items.First();
                    var first = source.First();
                    if (current.Equals(first)) return true;
                    items.Clear();
                }
                items.Add(source.First());
            }
            else
            {
                items.Clear();
            }
            return true;
        }
    }
}
