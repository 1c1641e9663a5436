namespace App
{
   #region Using Directives

   using System;
   using System.Collections;
   using System.Collections.Generic;
   using System.Collections.Specialized;
   using System.Linq;
   using System.Windows;

   #endregion

   /// <summary>
   /// Represents a collection that exposes at most a given number of items of another collection.
   /// </summary>
   public class TruncatedObservableCollection<TElementType> : ObservableCollectionBase<TElementType>, IEnumerable<TElementType>, INotifyCollectionChanged, IWeakEventListener
   {
      #region IEnumerable Members

      /// <summary>
      /// Provides common enumerator functionality that supports structured iteration over an item collection.
      /// </summary>
      public IEnumerator<TElementType> GetEnumerator()
      {
         // Each enumeration wraps a fresh enumerator of the source, so the next enumeration sees
         // changes made to the source.
         return new TruncatedEnumerator<TElementType>(collection.GetEnumerator(), count);
      }

      /// <summary>
      /// Provides common enumerator functionality that supports structured iteration over an item collection.
      /// </summary>
      /// <returns>
      /// A struct that provides iteration support for an item collection.
      /// </returns>
      IEnumerator IEnumerable.GetEnumerator()
      {
         return new TruncatedEnumerator<TElementType>(collection.GetEnumerator(), count);
      }

      #endregion

      #region IWeakEventListener Members

      /// <summary>
      /// Receives events from the centralized event manager.
      /// </summary>
      /// <param name="managerType">The type of the <see cref="WeakEventManager"/> calling this method.</param>
      /// <param name="sender">Object that originated the event.</param>
      /// <param name="e">Event data.</param>
      /// <returns>
      /// true if the listener handled the event. It is considered an error by the <see cref="WeakEventManager"/> handling in WPF to register a listener for an event that the listener does not handle. Regardless, the method should return false if it receives an event that it does not recognize or handle.
      /// </returns>
      public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
      {
         var collChangedEventArgs = e as NotifyCollectionChangedEventArgs;

         if (collChangedEventArgs != null)
         {
            // Only Add notices are forwarded. Other actions raise nothing, but the method still
            // returns true.
            switch (collChangedEventArgs.Action)
            {
               case NotifyCollectionChangedAction.Add:
                  // An add starting before count is forwarded, trimmed to the items that
                  // fit. With count 5, three items added at index 3 give two forwarded items. An
                  // add at index 5 raises nothing.
                  if (collChangedEventArgs.NewStartingIndex < count && collChangedEventArgs.NewItems != null)
                  {
                     OnCollectionChanged(collChangedEventArgs.NewItems.OfType<TElementType>().Take(count - collChangedEventArgs.NewStartingIndex).ToArray(), collChangedEventArgs.NewStartingIndex);
                  }

                  break;
            }
         }

         return true;
      }

      #endregion

      #region INotifyCollectionChanged Members

      /// <summary>
      /// Occurs when an item is added, removed, or the whole list is refreshed.
      /// </summary>
      public event NotifyCollectionChangedEventHandler CollectionChanged;
      private void OnCollectionChanged(IList list, int startingIndex)
      {
         OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, list, startingIndex));
      }
      private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
      {
         var handler = CollectionChanged;

         if (handler != null)
         {
            handler(this, e);
         }
      }

      #endregion

      #region Nested Classes

      class TruncatedEnumerator<T> : IEnumerator<T>
      {
         internal TruncatedEnumerator(IEnumerator<T> enumerator, int count)
         {
            this.enumerator = enumerator;
            this.count = count;
         }

         public T Current
         {
            get
            {
               // Once past count, Current returns the default value instead of the source item.
               if (index < count)
               {
                  return enumerator.Current;
               }
               else
               {
                  return default(T);
               }
            }
         }

         public void Dispose()
         {
            enumerator.Dispose();
         }

         object IEnumerator.Current
         {
            get
            {
               if (index < count)
               {
                  return enumerator.Current;
               }
               else
               {
                  return default(TElementType);
               }
            }
         }

         public bool MoveNext()
         {
            // The source is advanced even after the limit has been reached.
            bool hasMore = enumerator.MoveNext();
            ++index;
            return hasMore && index < count;
         }

         public void Reset()
         {
            enumerator.Reset();
            // Counting restarts together with the source.
            index = -1;
         }

         private IEnumerator<T> enumerator;
         private readonly int count;
         private int index = -1;
      }

      #endregion

      #region Private Properties

      private readonly IEnumerable<TElementType> collection;
      private readonly int count;

      #endregion
   }
}
