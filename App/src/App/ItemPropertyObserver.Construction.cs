namespace App
{
   using System;
   using System.Collections.Generic;
   using System.Collections.ObjectModel;
   using System.ComponentModel;

   /// <summary>
   /// The construction half of ItemPropertyObserver: each item's value is read from its source
   /// object, and every source is watched for the named property.
   /// </summary>
   public partial class ItemPropertyObserver<BindingType, TWeakEventType, TValueType>
   {
      /// <summary>
      /// The watched items, in the order of the values in Array.
      /// </summary>
      private readonly IEnumerable<BindingType> collection;

      public ItemPropertyObserver(IEnumerable<BindingType> collection, Func<BindingType, TWeakEventType> getPropertySourceAction, Func<TWeakEventType, TValueType> getPropertyAction, string propertyName)
         : base(collection, item => ReadValue(item, getPropertySourceAction, getPropertyAction))
      {
         this.collection = collection;
         this.getPropertySourceAction = getPropertySourceAction;
         this.getPropertyAction = getPropertyAction;
         this.propertyName = propertyName;
         this.propertyDependencyObjectDictionary = new Dictionary<INotifyPropertyChanged, HashSet<BindingType>>();

         foreach (BindingType item in collection)
         {
            AddSingle(item);
         }
      }

      /// <summary>
      /// The values, one per item at the item's position.
      /// </summary>
      private ObservableCollection<TValueType> Array
      {
         get { return items; }
      }

      private static TValueType ReadValue(BindingType item, Func<BindingType, TWeakEventType> getPropertySourceAction, Func<TWeakEventType, TValueType> getPropertyAction)
      {
         TWeakEventType source = getPropertySourceAction(item);
         return source == null ? default(TValueType) : getPropertyAction(source);
      }
   }
}
