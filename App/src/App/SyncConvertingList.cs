using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Threading;


namespace App
{
    /// <summary>
    /// Wraps an IList of TSource into another IList of TDerived
    /// by converting the items using the converter function passed into the constructor.
    /// All changes to the source collection are reflected on the derived collection.
    /// </summary>
    /// <typeparam name="TSource">type of source elements</typeparam>
    /// <typeparam name="TDerived">type of derived collection elements</typeparam>
    public class SyncConvertingList<TSource, TDerived> : SyncListBase< IList<TSource> >
    {
        readonly IList<TSource> _Source;
        readonly IList<TDerived> _Derived;
        readonly Converter<TSource, TDerived> _converter;

        SyncConvertingList<TDerived, TSource> _ReverseSynchronizer;
        /// <summary>
        /// Construct this synchronized collection
        /// </summary>
        /// <param name="source">The source collection</param>
        /// <param name="derived">The derived collection</param>
        /// <param name="converter">The converter function used to convert an element of type TSource into an element of type TDerived</param>
        public SyncConvertingList(IList<TSource> source, IList<TDerived> derived, Converter<TSource, TDerived> converter, SyncConvertingList<TDerived, TSource> ReverseSynchronizer)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            if (derived == null)
            {
                throw new ArgumentNullException("derived");
            }
            if (converter == null)
            {
                throw new ArgumentNullException("converter");                
            }

            _Source = source;
            _Derived = derived ;
            _converter = converter;
            this.ReverseSynchronizer = ReverseSynchronizer;

            // Only the side built without a partner copies the whole source into the derived list;
            // when a reverse partner is passed, the derived list is left as it stands.
            if (ReverseSynchronizer == null)
                SynchronizeCollections();

            // Synchronize subscribes to the source's change notifications through SyncListBase, so
            // the derived list follows every later change without further calls.
            Synchronize();
        }
        /// <summary>
        /// Update the Derived collection from the Source collection
        /// </summary>
        private void Synchronize()
        {

            Synchronize(_Source);

        }

        private void StopSynchronizing()
        {

            StopSynchronizing(_Source);

        }

      

        public SyncConvertingList<TDerived, TSource> ReverseSynchronizer
        {
            get { return _ReverseSynchronizer; }
            set { _ReverseSynchronizer = value; }
        }


        /// <summary>
        /// Process the CollectionChange on the source collection
        /// </summary>
        /// <param name="Source">The source collection</param>
        /// <param name="args">The change arguments</param>
        protected override void OnSourceCollectionChanged(IList < TSource > Source, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            // The partner's handler is detached while this side writes to the derived list, so the
            // partner doesn't echo those writes back into the source; it is attached again
            // afterward.
            if (ReverseSynchronizer != null)
                ReverseSynchronizer.StopSynchronizing();
            switch (args.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:

                    SynchronizeCollections();
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:

                    Insert(args.NewItems.Cast<TSource>(), args.NewStartingIndex);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    Remove(args.OldItems.Count, args.OldStartingIndex);
                    break;
                // Replace and Move both remove the old range and then insert the new one at its
                // new index. For example, a Move from index 4 to index 1 removes derived[4] and
                // inserts the converted item at index 1.
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    Remove(args.OldItems.Count, args.OldStartingIndex);
                    Insert(args.NewItems.Cast<TSource>(), args.NewStartingIndex);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    Remove(args.OldItems.Count, args.OldStartingIndex);
                    Insert(args.NewItems.Cast<TSource>(), args.NewStartingIndex);
                    break;
                default:
                    break;
            }

            // This re-attaches the partner even if it was null before the switch, so a partner
            // assigned from outside starts following changes from here on.
            if (ReverseSynchronizer != null)
                ReverseSynchronizer.Synchronize();


        }

        /// <summary>
        /// Update the Derived collection by converting the source items into derived items using the converter delegate
        /// then adding them
        /// </summary>
        /// <param name="items"></param>
        /// <param name="index"></param>
        private void Insert(IEnumerable < TSource > items, int index)
        {
            // An index at or past the end appends, which also covers NewStartingIndex of -1 for an
            // add with no reported position.
            if (index < 0 || index >= _Derived.Count)
            {
                Add(items);
            }
            else
            {
                int i = index;

                foreach (TSource item in items)
                {
                    // Items go in at consecutive indexes, so a batch keeps the same order it has
                    // in the source.
                    _Derived.Insert(i, _converter(item));
                    i++;
                }
                
            }
        }

        private void Add(IEnumerable < TSource > items)
        {
            foreach (var item in items)
            {
                _Derived.Add(_converter(item));
            }
        }


        /// <summary>
        /// Remove the elements from the Derived 
        /// </summary>
        /// <param name="count"></param>
        /// <param name="index"></param>
        private void Remove(int count, int index)
        {

            // The same index is removed each time because the items after it shift down. For
            // example, removing count 3 at index 2 deletes items 2, 3 and 4 of the original list.
            for (int i = 0; i < count; i++)
                _Derived.RemoveAt(index);

        }
        /// <summary>
        /// This method is called when the source collection reset is reported.
        /// This method updattes the derived list by clearing all its elements and repopulating it by
        /// converting each source element and adding it to the derived list
        /// </summary>
        private void SynchronizeCollections()
        {

            // A Reset gives no item details, so the derived list is rebuilt completely from the
            // current source.
            _Derived.Clear();
            Add(_Source);
        }
    }
}
