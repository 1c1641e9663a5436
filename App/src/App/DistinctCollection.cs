/*
 * Keeps a live list of each element of a source sequence once, ordered by where it sits in the
 * source. The constructor fills it from the source and, when the source raises collection-change
 * notifications, subscribes through the weak event manager, which then calls ReceiveWeakEvent on
 * each change. That method rebuilds on Reset, inserts newly added elements not yet held, and drops
 * removed elements only once the source no longer contains them. Duplicates are compared with the
 * element type's default equality.
 */
using System;
using System.Windows;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;

namespace App
{
    public class DistinctCollection<T> : TrackedCollectionBase<T>, IWeakEventListener
    {
        private readonly ObservableCollection<T> items;
        private readonly IEnumerable<T> source;

        /// <summary>
        /// Creating the backing collection here lets the private constructor hand the same instance
        /// to the base and keep it in a field.
        /// </summary>
        public DistinctCollection(IEnumerable<T> source) : this(new ObservableCollection<T>(), source) { }
        private DistinctCollection(ObservableCollection<T> items, IEnumerable<T> source)
            : base(items)
        {
            if (source == null) throw new ArgumentNullException(StringTable.GetString(2936));
            var notifier = source as INotifyCollectionChanged;
            this.items = items;
            this.source = source;
            if (notifier != null)
            {
                CollectionChangedEventManager.AddListener(notifier, this);
            }
            // Distinct keeps first occurrences, so AddItems sees each element once.
            AddItems(this.source.Distinct());
        }
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            NotifyCollectionChangedEventArgs args = e as NotifyCollectionChangedEventArgs;
            if (managerType.Equals(typeof(CollectionChangedEventManager)))
            {
                if (sender == source && args != null)
                {
                    if (args.Action == NotifyCollectionChangedAction.Reset)
                    {
                        items.Clear();
                        AddItems(source.Distinct());
                    }
                    if (args.NewItems != null)
                    {
                        AddItems(args.NewItems.OfType<T>().Except(items));
                    }
                    // Removal runs for any action with old items; an element is kept while another
                    // copy of it remains in the source.
                    RemoveItems(args.OldItems);
                    return true;
                }
            }
            return true;
        }
        private void AddItems(System.Collections.IEnumerable newItems)
        {
            if (newItems != null)
            {
                foreach (T item in newItems)
                {
                    if (!items.Contains(item))
                    {
                        // The source index counts duplicates and can exceed the list size;
                        // clamping keeps Insert in range. For source [a,b,a,c] with list [a,b,c],
                        // adding d gives source index 4, clamped to 3, so d goes last.
                        items.Insert(Math.Min(EnumerableExtensions.IndexOf<T>(source, item), items.Count), item);
                    }
                }
            }
        }
        private void RemoveItems(System.Collections.IEnumerable oldItems)
        {
            if (oldItems != null)
            {
                foreach (T item in oldItems)
                {
                    if (items.Contains(item) && !source.Contains(item))
                    {
                        items.Remove(item);
                    }
                }
            }
        }
    }
}
