using System;
using System.Collections.Specialized;

namespace Lanteno.HardwareApi
{
    /// <summary>
    /// Tells that data changed. A change that is passed on carries the object it came from and the
    /// arguments that object raised (Inner), so the chain leads back to where the change began. A
    /// change raised where it began carries neither.
    /// </summary>
    public class ValueChangedEventArgs : EventArgs
    {
        private readonly object _source;
        private readonly ValueChangedEventArgs _inner;

        public ValueChangedEventArgs(object source, ValueChangedEventArgs inner)
        {
            _source = source;
            _inner = inner;
        }

        /// <summary>
        /// The object whose change is passed on; null where the change began.
        /// </summary>
        public object Source
        {
            get { return _source; }
        }

        /// <summary>
        /// The arguments the source raised; null where the change began.
        /// </summary>
        public ValueChangedEventArgs Inner
        {
            get { return _inner; }
        }

        /// <summary>
        /// The object the change began at: the source of the innermost link that names one.
        /// </summary>
        public object GetOriginalSource()
        {
            object source = null;
            for (ValueChangedEventArgs current = this; current != null; current = current.Inner)
            {
                if (current.Source != null)
                {
                    source = current.Source;
                }
            }
            return source;
        }

        /// <summary>
        /// The arguments raised where the change began (the innermost link), which may say more
        /// about it, e.g. a <see cref="CollectionChangeInfo"/>.
        /// </summary>
        public ValueChangedEventArgs GetChangeInfo()
        {
            ValueChangedEventArgs current = this;
            while (current.Inner != null)
            {
                current = current.Inner;
            }
            return current;
        }
    }

    /// <summary>
    /// A change of a collection's items, with the collection's own notification.
    /// </summary>
    public class CollectionChangeInfo : ValueChangedEventArgs
    {
        private readonly NotifyCollectionChangedEventArgs _collectionChangedArgs;

        public CollectionChangeInfo(NotifyCollectionChangedEventArgs collectionChangedArgs)
            : base(null, null)
        {
            _collectionChangedArgs = collectionChangedArgs;
        }

        public NotifyCollectionChangedEventArgs CollectionChangedArgs
        {
            get { return _collectionChangedArgs; }
        }
    }

    /// <summary>
    /// A block (an item of a collection of channel-mapped values) was added, removed or changed.
    /// </summary>
    public class BlockChangeArgs : ValueChangedEventArgs
    {
        public enum ChangeKind
        {
            Added,
            Removed,
            Changed
        }

        private readonly object _item;
        private readonly object _collection;
        private readonly ChangeKind _kind;

        public BlockChangeArgs(object item, object collection, ChangeKind kind)
            : base(null, null)
        {
            _item = item;
            _collection = collection;
            _kind = kind;
        }

        public object Item
        {
            get { return _item; }
        }

        public object Collection
        {
            get { return _collection; }
        }

        public ChangeKind Kind
        {
            get { return _kind; }
        }
    }
}
