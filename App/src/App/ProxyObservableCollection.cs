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
   /// Represents a collection that exposes the items of an exchangeable source collection and forwards its change notifications.
   /// </summary>
   public class ProxyObservableCollection<TElementType> : ObservableCollectionBase<TElementType>, IEnumerable<TElementType>, INotifyCollectionChanged, IWeakEventListener
   {
      #region Static Fields

      /// <summary>
      /// Static, so one empty list is shared per element type and enumerating without a source
      /// allocates nothing.
      /// </summary>
      private static List<TElementType> emptyList = new List<TElementType>();

      #endregion

      #region Private Properties

      private IEnumerable<TElementType> collection;

      #endregion

      #region Constructors

      /// <summary>
      /// Initializes a new instance of the <see cref="ProxyObservableCollection&lt;TElementType&gt;"/> class.
      /// </summary>
      public ProxyObservableCollection()
      {
      }

      #endregion

      #region Public Properties

      /// <summary>
      /// Gets or sets the source collection whose items are exposed.
      /// </summary>
      public IEnumerable<TElementType> Source
      {
         get
         {
            return collection;
         }
         set
         {
            // Assigning the same instance again raises no notices.
            if (value != collection)
            {
               if (collection != null)
               {
                  // The old listener is removed before the Remove notice, so no later change from
                  // the old source is forwarded.
                  var oldNotifier = collection as INotifyCollectionChanged;

                  if (oldNotifier != null)
                  {
                     CollectionChangedEventManager.RemoveListener(oldNotifier, this);
                  }

                  // Listeners see all old items removed and then all new items added, not a Reset.
                  // ToArray snapshots the items at the moment of the switch.
                  OnItemsRemoved(collection.ToArray());
               }

               collection = value;

               if (collection != null)
               {
                  var newNotifier = collection as INotifyCollectionChanged;

                  if (newNotifier != null)
                  {
                     CollectionChangedEventManager.AddListener(newNotifier, this);
                  }

                  OnItemsAdded(collection.ToArray());
               }
            }
         }
      }

      #endregion

      #region IEnumerable Members

      /// <summary>
      /// Provides common enumerator functionality that supports structured iteration over an item collection.
      /// </summary>
      public IEnumerator<TElementType> GetEnumerator()
      {
         // A null source enumerates as empty.
         if (collection != null)
         {
            return collection.GetEnumerator();
         }

         return emptyList.GetEnumerator();
      }

      /// <summary>
      /// Provides common enumerator functionality that supports structured iteration over an item collection.
      /// </summary>
      IEnumerator IEnumerable.GetEnumerator()
      {
         if (collection != null)
         {
            return collection.GetEnumerator();
         }

         return emptyList.GetEnumerator();
      }

      #endregion

      #region INotifyCollectionChanged Members

      /// <summary>
      /// Occurs when an item is added, removed, or the whole list is refreshed.
      /// </summary>
      public event NotifyCollectionChangedEventHandler CollectionChanged;

      protected void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
      {
         var handler = CollectionChanged;

         if (handler != null)
         {
            handler(this, e);
         }
      }

      protected void OnItemsAdded(IList list)
      {
         if (CollectionChanged != null)
         {
            // The whole block is reported as starting at index 0.
            CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, list, 0));
         }
      }

      protected void OnItemsRemoved(IList list)
      {
         if (CollectionChanged != null)
         {
            CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, list, 0));
         }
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
      /// true if the listener handled the event.
      /// </returns>
      public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
      {
         // The notice is forwarded unchanged with this object as sender. An event that is not a
         // collection change is passed on as null.
         OnCollectionChanged(e as NotifyCollectionChangedEventArgs);
         return true;
      }

      #endregion
   }
}
