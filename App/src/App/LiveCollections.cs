using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;

namespace App
{
    /// <summary>
    /// Supplies the comparer a SortedCollection orders by.
    /// </summary>
    public interface IComparerSource<T>
    {
        IComparer<T> Comparer { get; }
    }

    /// <summary>
    /// All items of the collections that the projection gives for each source item, in order.
    /// Both the source and the inner collections are followed.
    /// </summary>
    public class FlatteningCollection<T, U> : LiveCollectionBase<U>
    {
        private readonly IEnumerable<T> source;
        private readonly Func<T, IEnumerable<U>> projection;
        private List<IEnumerable<U>> inner = new List<IEnumerable<U>>();

        public FlatteningCollection(IEnumerable<T> source, Func<T, IEnumerable<U>> projection)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (projection == null) throw new ArgumentNullException("projection");
            this.source = source;
            this.projection = projection;
            Follow(source);
            Refresh();
        }

        protected override IEnumerable<U> Compute()
        {
            // The inner collections are followed afresh, since source changes may replace them.
            foreach (var collection in inner) Unfollow(collection);
            inner = source.Select(projection).Where(c => c != null).ToList();
            foreach (var collection in inner) Follow(collection);
            return inner.SelectMany(c => c);
        }
    }

    /// <summary>
    /// The source items the predicate accepts, in source order.
    /// </summary>
    public class FilterCollection<T> : LiveCollectionBase<T>
    {
        private readonly IEnumerable<T> source;
        private readonly Func<T, bool> predicate;

        public FilterCollection(IEnumerable<T> source, Func<T, bool> predicate)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (predicate == null) throw new ArgumentNullException("predicate");
            this.source = source;
            this.predicate = predicate;
            Follow(source);
            Refresh();
        }

        protected override IEnumerable<T> Compute()
        {
            return source.Where(predicate);
        }
    }

    /// <summary>
    /// The source items for which the predicate accepts the watched property of the object the
    /// selector gives. A change of that property is followed as well as changes of the source.
    /// </summary>
    public class PropertyWatchCollection<U, T> : LiveCollectionBase<T> where U : INotifyPropertyChanged
    {
        private readonly IEnumerable<T> source;
        private readonly Func<T, U> selector;
        private readonly Func<U, object> property;
        private readonly string propertyName;
        private readonly Func<object, bool> predicate;
        private List<U> watched = new List<U>();

        public PropertyWatchCollection(IEnumerable<T> source, Func<T, U> selector, Expression<Func<U, object>> property, Func<object, bool> predicate)
        {
            if (source == null) throw new ArgumentNullException("source");
            this.source = source;
            this.selector = selector;
            this.property = property.Compile();
            this.propertyName = property.GetDynamicMemberName();
            this.predicate = predicate;
            Follow(source);
            Refresh();
        }

        protected override IEnumerable<T> Compute()
        {
            foreach (U item in watched) PropertyChangedEventManager.RemoveListener(item, this, propertyName);
            watched = source.Select(selector).Where(u => u != null).Distinct().ToList();
            foreach (U item in watched) PropertyChangedEventManager.AddListener(item, this, propertyName);
            return source.Where(item =>
            {
                U watchedItem = selector(item);
                return watchedItem != null && predicate(property(watchedItem));
            });
        }
    }

    /// <summary>
    /// One source item per key the selector gives: the first item with each key, in source order.
    /// </summary>
    public class SelectCollection<T, U> : LiveCollectionBase<T>
    {
        private readonly IEnumerable<T> source;
        private readonly Func<T, U> keySelector;

        public SelectCollection(IEnumerable<T> source, Func<T, U> keySelector)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (keySelector == null) throw new ArgumentNullException("keySelector");
            this.source = source;
            this.keySelector = keySelector;
            Follow(source);
            Refresh();
        }

        protected override IEnumerable<T> Compute()
        {
            return source.GroupBy(keySelector).Select(g => g.First());
        }
    }

    /// <summary>
    /// The source items that the other collection does not hold, in source order; both are
    /// followed.
    /// </summary>
    public class WeakItemCollection<T> : LiveCollectionBase<T>
    {
        private readonly IEnumerable<T> source;
        private readonly IEnumerable<T> other;

        public WeakItemCollection(IEnumerable<T> source, IEnumerable<T> other)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (other == null) throw new ArgumentNullException("other");
            this.source = source;
            this.other = other;
            Follow(source);
            Follow(other);
            Refresh();
        }

        protected override IEnumerable<T> Compute()
        {
            return source.Where(item => !other.Contains(item));
        }
    }

    /// <summary>
    /// The source items ordered by the comparer the comparer source supplies (a stable sort).
    /// </summary>
    public class SortedCollection<T> : LiveCollectionBase<T>
    {
        private readonly IEnumerable<T> source;
        private readonly IComparerSource<T> comparerSource;

        public SortedCollection(IEnumerable<T> source, IComparerSource<T> comparerSource)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (comparerSource == null) throw new ArgumentNullException("comparerSource");
            this.source = source;
            this.comparerSource = comparerSource;
            Follow(source);
            Refresh();
        }

        protected override IEnumerable<T> Compute()
        {
            return source.OrderBy(item => item, comparerSource.Comparer);
        }
    }

    /// <summary>
    /// The items of the first collection followed by those of the second; both are followed.
    /// </summary>
    public class ConcatCollection<T> : LiveCollectionBase<T>
    {
        private readonly IEnumerable<T> first;
        private readonly IEnumerable<T> second;

        public ConcatCollection(IEnumerable<T> first, IEnumerable<T> second)
        {
            if (first == null) throw new ArgumentNullException("first");
            if (second == null) throw new ArgumentNullException("second");
            this.first = first;
            this.second = second;
            Follow(first);
            Follow(second);
            Refresh();
        }

        protected override IEnumerable<T> Compute()
        {
            return first.Concat(second);
        }
    }

    /// <summary>
    /// The source items cast to T; an item of another type throws InvalidCastException.
    /// </summary>
    public class CastCollection<T> : LiveCollectionBase<T> where T : class
    {
        private readonly IEnumerable<object> source;

        public CastCollection(IEnumerable<object> source)
        {
            if (source == null) throw new ArgumentNullException("source");
            this.source = source;
            Follow(source);
            Refresh();
        }

        protected override IEnumerable<T> Compute()
        {
            return source.Cast<T>();
        }
    }
}
