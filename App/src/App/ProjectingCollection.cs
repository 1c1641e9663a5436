/*
 * Keeps a list holding the projection of each source element at the same index as that element.
 * The constructor checks its arguments, subscribes through the weak event manager when the source
 * raises collection changes, and projects the current contents. ReceiveWeakEvent then replays each
 * change on the projected list: rebuild on Reset, overwrite on Replace, and otherwise remove the
 * old entries and insert the new ones. Fields are protected and the handler is virtual so
 * subclasses can build on this.
 */
using System;
using System.Windows;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace App
{
    public class ProjectingCollection<TSource, TResult> : TrackedCollectionBase<TResult>, IWeakEventListener
    {
        protected readonly ObservableCollection<TResult> items;
        protected readonly IEnumerable<TSource> source;
        protected readonly Func<TSource, TResult> projection;

        public ProjectingCollection(IEnumerable<TSource> source, Func<TSource, TResult> projection) : this(new ObservableCollection<TResult>(), source, projection) { }
        private ProjectingCollection(ObservableCollection<TResult> items, IEnumerable<TSource> source, Func<TSource, TResult> projection)
            : base(items)
        {
            if (source == null) throw new ArgumentNullException(StringTable.GetString(2936));
            if (projection == null) throw new ArgumentNullException(StringTable.GetString(2336));
            var notifier = source as INotifyCollectionChanged;
            // A source without change notifications is still projected once but never updated; a
            // trace message records this.
            Trace.WriteLineIf(notifier == null, StringTable.GetString(2949));
            this.items = items;
            this.source = source;
            this.projection = projection;
            if (notifier != null)
            {
                CollectionChangedEventManager.AddListener(notifier, this);
            }
            InsertItems(this.source, 0);
        }
        public virtual bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            var args = e as NotifyCollectionChangedEventArgs;
            if (managerType.Equals(typeof(CollectionChangedEventManager)) && sender == source)
            {
                if (args != null)
                {
                    if (args.Action == NotifyCollectionChangedAction.Reset)
                    {
                        items.Clear();
                        InsertItems(source, 0);
                    }
                    if (args.Action == NotifyCollectionChangedAction.Replace && args.NewItems != null)
                    {
                        for (int index = 0; index < args.NewItems.Count; index++)
                            items[args.NewStartingIndex + index] = projection((TSource) args.NewItems[index]);
                        return true;
                    }
                    if (args.OldItems != null)
                    {
                        for (int i = 0; i < args.OldItems.Count; i++)
                            items.RemoveAt(args.OldStartingIndex);
                    }
                    if (args.NewItems != null)
                    {
                        // For a Move of one item from 0 to 2 in [a,b,c], removal gives [b,c] and
                        // inserting at 2 gives [b,c,a]. OfType skips elements that are not
                        // TSource.
                        InsertItems(args.NewItems.OfType<TSource>(), args.NewStartingIndex);
                    }
                    return true;
                }
            }
            // Events from other senders or managers report false.
            return false;
        }
        private void InsertItems(System.Collections.IEnumerable newItems, int index)
        {
            foreach (TSource item in newItems)
            {
                // Incrementing the index after each insert keeps the projected items in source
                // order.
                items.Insert(index, projection(item));
                index++;
            }
        }
    }
}
