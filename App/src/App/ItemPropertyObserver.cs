namespace App
{
   #region Using Directives

   using System;
   using System.Linq;
   using System.Linq.Expressions;
   using System.Collections;
   using System.Collections.Generic;
   using System.Collections.Specialized;
   using System.ComponentModel;
   using System.Windows.Markup;
   using System.Windows;

   #endregion

   /// <summary>
   /// This class represents a collection whose values are taken from a property of a source object of each item,
   /// so that they can be passed as bindable items to <see cref="MultiBinding"/>s.
   /// </summary>
   public partial class ItemPropertyObserver<BindingType, TWeakEventType, TValueType> : ProjectingCollection<BindingType, TValueType>
      where TWeakEventType : INotifyPropertyChanged
   {
      #region Private Fields

      private readonly Func<BindingType, TWeakEventType> getPropertySourceAction;
      /// <summary>
      /// Maps each source object to the items that return it, so one listener per source serves
      /// several items. The listener is added with the first item and removed with the last.
      /// </summary>
      private readonly Dictionary<INotifyPropertyChanged, HashSet<BindingType>> propertyDependencyObjectDictionary;
      private readonly string propertyName;
      private readonly Func<TWeakEventType, TValueType> getPropertyAction;

      #endregion

      #region Constructors

      /// <summary>
      /// Initializes a new instance of the <see cref="ItemPropertyObserver&lt;BindingType, TWeakEventType, TValueType&gt;"/> class.
      /// </summary>
      /// <param name="collection">The collection to whose items the parent object provides binding support.</param>
      /// <param name="getPropertySourceAction">The callback function for getting the <see cref="INotifyPropertyChanged"/> source object from an item.</param>
      /// <param name="propertyExpression">The expression to get a strongly typed property from the source object. The returned object is the target of the binding.</param>
      public ItemPropertyObserver(IEnumerable<BindingType> collection, Func<BindingType, TWeakEventType> getPropertySourceAction, Expression<Func<TWeakEventType, TValueType>> propertyExpression)
         : this(collection, getPropertySourceAction, propertyExpression.Compile(), propertyExpression.GetDynamicMemberName())
      {

      }

      #endregion

      #region Private Methods

      /// <summary>
      /// Registers an item under its source object. A null source is ignored, and an item already
      /// registered under the same source changes nothing.
      /// </summary>
      private void AddSingle(BindingType item)
      {
         INotifyPropertyChanged weakItem = getPropertySourceAction(item);

         if (weakItem != null)
         {
            if (propertyDependencyObjectDictionary.ContainsKey(weakItem))
            {
               if (propertyDependencyObjectDictionary[weakItem].Contains(item))
               {
                  return;
               }           
               else
               {
                  propertyDependencyObjectDictionary[weakItem].Add(item);
               }
            }
            else
            {
               propertyDependencyObjectDictionary.Add(weakItem, new HashSet<BindingType>(new[] { item }));
               // Only the first item for a source subscribes, so a source never gets two listeners
               // from this instance.
               PropertyChangedEventManager.AddListener(weakItem, this, propertyName);
            }
         }
      }

      /// <summary>
      /// Every entry is scanned because the item's current source may differ from the one it was
      /// registered under.
      /// </summary>
      private void RemoveSingle(BindingType item)
      {
         // ToArray takes a snapshot so entries can be removed from the dictionary inside the loop.
         foreach (var x in propertyDependencyObjectDictionary.ToArray())
         {
            if (x.Value.Contains(item))
            {
               x.Value.Remove(item);

               // The last item for this source is gone, so its listener and its entry are dropped
               // together.
               if (!x.Value.Any())
               {
                  PropertyChangedEventManager.RemoveListener(x.Key, this, propertyName);
                  propertyDependencyObjectDictionary.Remove(x.Key);
               }
            }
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
      /// true if the listener handled the event. It is considered an error by the <see cref="WeakEventManager"/> handling in WPF to register a listener for an event that the listener does not handle. Regardless, the method should return false if it receives an event that it does not recognize or handle.
      /// </returns>
      public override bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
      {         
         if (managerType.Equals(typeof(PropertyChangedEventManager)))
         {
            // i counts positions in the order of collection, so Array must be laid out in that
            // same order. Every position whose item uses the changed source gets the new value.
            int i = 0;
            var item = (TWeakEventType)sender;
            var hashSet = propertyDependencyObjectDictionary[item];

            foreach (var mi in collection)
            {
               if (hashSet.Contains(mi))
               {
                  Array[i] = getPropertyAction(item);
               }

               ++i;
            }

            return true;
         }
         else if (managerType.Equals(typeof(CollectionChangedEventManager)))
         {
            var collChangedEventArgs = e as NotifyCollectionChangedEventArgs;

            if (sender == collection)
            {
               if (collChangedEventArgs != null)
               {
                  // A Reset carries no old items, so all listeners are dropped and the map is
                  // rebuilt from the items the collection still holds.
                  if (collChangedEventArgs.Action == NotifyCollectionChangedAction.Reset)
                  {
                     foreach (var obj in propertyDependencyObjectDictionary.Keys)
                     {
                        PropertyChangedEventManager.RemoveListener(obj, this, propertyName);
                     }

                     propertyDependencyObjectDictionary.Clear();

                     foreach (var item in collection)
                     {
                        AddSingle(item);
                     }
                  }

                  if (collChangedEventArgs.Action == NotifyCollectionChangedAction.Replace)
                  {
                     // Old and new items are paired by position. Each old item is unregistered
                     // before its replacement is registered, so a shared source keeps its
                     // listener.
                     for (int i = 0; i < collChangedEventArgs.NewItems.Count; i++)
                     {
                        RemoveSingle((BindingType)collChangedEventArgs.OldItems[i]);
                        AddSingle((BindingType)collChangedEventArgs.NewItems[i]);
                     }
                  }
                  else
                  {
                     if (collChangedEventArgs.NewItems != null)
                     {
                        foreach (var item in collChangedEventArgs.NewItems.OfType<BindingType>())
                        {
                           AddSingle(item);
                        }
                     }

                     if (collChangedEventArgs.OldItems != null)
                     {
                        foreach (var item in collChangedEventArgs.OldItems.OfType<BindingType>())
                        {
                           RemoveSingle(item);
                        }
                     }
                  }              
               }
            }
         }

         // The base class still receives every event, after the source map has been updated.
         return base.ReceiveWeakEvent(managerType, sender, e);
      }

      #endregion
   }
}
