/*
 * Extension methods that wrap a sequence in a live collection view, so calls can be chained, for
 * example filtering and then sorting a source. Each method except AsEnumerableOf constructs a new
 * view over its arguments and returns it, typed as the shared base class. ConcatObservable instead
 * returns its concrete type. How each view tracks its source is handled by the constructed class,
 * not here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace App
{
    public static class ObservableExtensions
    {
        public static IEnumerable<T> AsEnumerableOf<T>(this object source)
        {
            // A direct cast, so an object that is not an IEnumerable of T throws
            // InvalidCastException rather than returning null.
            return (IEnumerable<T>) source;
        }

        public static TrackedCollectionBase<U> ProjectObservable<T, U>(this IEnumerable<T> source, Func<T, U> projection)
        {
            return new ProjectingCollection<T, U>(source, projection);
        }

        public static TrackedCollectionBase<U> FlattenObservable<T, U>(this IEnumerable<T> source, Func<T, IEnumerable<U>> projection)
        {
            return new FlatteningCollection<T, U>(source, projection);
        }

        public static TrackedCollectionBase<T> FilterObservable<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            return new FilterCollection<T>(source, predicate);
        }

        /// <summary>
        /// The selector maps each element to an object that raises property changes; the property
        /// expression and predicate are passed along with it to the watching view.
        /// </summary>
        public static TrackedCollectionBase<T> FilterObservable<U, T>(this IEnumerable<T> source, Func<T, U> selector, Expression<Func<U, object>> property, Func<object, bool> predicate) where U : INotifyPropertyChanged
        {
            return new PropertyWatchCollection<U, T>(source, selector, property, predicate);
        }

        public static TrackedCollectionBase<T> DistinctObservable<T>(this IEnumerable<T> source)
        {
            return new DistinctCollection<T>(source);
        }

        public static TrackedCollectionBase<T> SelectObservable<T, U>(this IEnumerable<T> source, Func<T, U> keySelector)
        {
            return new SelectCollection<T, U>(source, keySelector);
        }

        public static TrackedCollectionBase<T> WeakItemsObservable<T>(this IEnumerable<T> source, IEnumerable<T> other)
        {
            return new WeakItemCollection<T>(source, other);
        }

        public static TrackedCollectionBase<T> SortObservable<T>(this IEnumerable<T> source, IComparerSource<T> comparerSource)
        {
            return new SortedCollection<T>(source, comparerSource);
        }

        /// <summary>
        /// Returns the concrete type, so callers keep any members that type adds beyond the base
        /// class.
        /// </summary>
        public static ConcatCollection<T> ConcatObservable<T>(this IEnumerable<T> first, IEnumerable<T> second)
        {
            return new ConcatCollection<T>(first, second);
        }

        public static TrackedCollectionBase<T> CastObservable<T>(this IEnumerable<object> source) where T : class
        {
            return new CastCollection<T>(source);
        }
    }
}
