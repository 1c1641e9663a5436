using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System;

namespace App
{
    /// <summary>
    /// Common part of the live views that ObservableExtensions builds: the view is recomputed from
    /// its sources whenever one of them reports a change, through a weak listener, so the view
    /// does not keep its sources alive. Only items that differ from the last result are replaced.
    /// </summary>
    public abstract class LiveCollectionBase<T> : TrackedCollectionBase<T>, IWeakEventListener
    {
        private readonly ObservableCollection<T> items;

        protected LiveCollectionBase() : this(new ObservableCollection<T>()) { }
        private LiveCollectionBase(ObservableCollection<T> items)
            : base(items)
        {
            this.items = items;
        }

        /// <summary>
        /// The items the view should hold now.
        /// </summary>
        protected abstract IEnumerable<T> Compute();

        protected void Follow(object source)
        {
            var notifier = source as INotifyCollectionChanged;
            if (notifier != null)
            {
                CollectionChangedEventManager.AddListener(notifier, this);
            }
        }

        protected void Unfollow(object source)
        {
            var notifier = source as INotifyCollectionChanged;
            if (notifier != null)
            {
                CollectionChangedEventManager.RemoveListener(notifier, this);
            }
        }

        protected void Refresh()
        {
            List<T> wanted = new List<T>(Compute());
            EqualityComparer<T> comparer = EqualityComparer<T>.Default;
            for (int i = 0; i < wanted.Count; i++)
            {
                if (i < items.Count)
                {
                    if (!comparer.Equals(items[i], wanted[i])) items[i] = wanted[i];
                }
                else
                {
                    items.Add(wanted[i]);
                }
            }
            while (items.Count > wanted.Count)
            {
                items.RemoveAt(items.Count - 1);
            }
        }

        public virtual bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            Refresh();
            return true;
        }
    }
}
