/*
 * Wraps an observable list of change-notifying items so that consumers get collection-change,
 * count-change and per-item value-change notifications from one object. Weak-event managers
 * connect the backing list and each item to the wrapper, and their callbacks arrive through
 * ReceiveWeakEvent, which routes them to the collection or item handlers. The read-only subclass
 * shares another collection's backing list and refuses cloning.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Collections.Specialized;
using System.Runtime.Serialization;
using System.Timers;
using Lanteno.Core;
using Support;

using App;
namespace Lanteno.HardwareApi
{
  [DataContract]
  public abstract class ValueCollectionBase : NotifyPropertyChangedBase, INotifyCollectionChanged, IDataChangeNotifier, IEnumerable<IDataChangeNotifier>, System.Collections.IEnumerable, IRefreshable, IDeepCloneable, ICloneable, IWeakEventListener
  {
    /// <summary>
    /// Serialized under this name; after deserialization the listeners are re-attached in
    /// OnDeserialized.
    /// </summary>
    [DataMember(Name = "BackingCollection")]
    ObservableCollection<IDataChangeNotifier> _backingCollection;

    /// <summary>
    /// Last count announced through PropertyChanged, kept separately so the Count setter only
    /// notifies when the size actually differs.
    /// </summary>
    int _count;

    NotifyCollectionChangedEventHandler _collectionChanged;

    /// <summary>
    /// Backing delegate for the DataChanged event, passed to RaiseValueChanged.
    /// </summary>
    EventHandler<ValueChangedEventArgs> _previewValueChanged;

    #region Initialization

    protected ValueCollectionBase()
      : this(new ObservableCollection<IDataChangeNotifier>()) { }
    protected ValueCollectionBase(ObservableCollection<IDataChangeNotifier> backingCollection)
    {
      _backingCollection = backingCollection;
      // The weak subscription lets the backing list keep no strong reference to this wrapper.
      CollectionChangedEventManager.AddListener(_backingCollection, this);
      foreach (IDataChangeNotifier x in _backingCollection)
        BlockEventListener.AddListener(x, this);
      _count = _backingCollection.Count;
    }

    /// <summary>
    /// Reuses the other collection's backing list itself, so both wrappers see the same items and
    /// changes.
    /// </summary>
    internal ValueCollectionBase(ValueCollectionBase backingCollection)
      : this(backingCollection.BackingCollection)
    { }

    #endregion
    #region IWeakEventListener Members

    /// <summary>
    /// Dispatches on the manager type; returning true reports every delivered event as handled.
    /// </summary>
    public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
    {
      if (managerType.Equals(typeof(CollectionChangedEventManager)))
      {
        if (sender == _backingCollection)
          OnBackingCollectionChanged(sender, (NotifyCollectionChangedEventArgs)e);
      }
      else if (managerType.Equals(typeof(BlockEventListener)))
      {
        OnItemValueChanged(sender, (ValueChangedEventArgs)e);
      }
      return true;
    }

    protected virtual void OnBackingCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // Only added items are subscribed; removed items get no call here.
      if (e.NewItems != null)
        foreach (IDataChangeNotifier x in e.NewItems)
          BlockEventListener.AddListener(x, this);
      // Updating Count before forwarding means handlers of the forwarded event already see the new
      // size.
      Count = _backingCollection.Count;
      if (_collectionChanged != null)
        _collectionChanged(this, e);
    }
    protected virtual void OnItemValueChanged(object sender, ValueChangedEventArgs eventArgs)
    {
      RaiseValueChanged(sender, eventArgs);
    }

    #endregion

    /// <summary>
    /// Passes this collection along with the originating item, so DataChanged subscribers receive
    /// both.
    /// </summary>
    protected void RaiseValueChanged(object source, ValueChangedEventArgs eventArgs)
    {
      NotifyValueChangedImpl.RaiseValueChanged(this, _previewValueChanged, source, eventArgs);
    }

    protected ObservableCollection<IDataChangeNotifier> BackingCollection
    {
      get { return _backingCollection; }
    }

    public void  CopyItemsTo(Array array, int index)
    {
      ((System.Collections.ICollection)_backingCollection).CopyTo(array, index);
    }

    public int Count
    {
      get { return _backingCollection.Count; }
      // Compares with the cached _count rather than the getter, which always returns the live
      // size; for example, going from 2 to 3 items raises PropertyChanged once, and a second call
      // with 3 raises nothing.
      protected set
      {
        if (value != _count)
        {
          _count = value;
          OnPropertyChanged<int>(() => Count);
        }
      }
    }

    public bool IsSynchronized
    {
      get { return ((System.Collections.ICollection)_backingCollection).IsSynchronized; }
    }

    public object SyncRoot
    {
      get { return ((System.Collections.ICollection)_backingCollection).SyncRoot; }
    }

    public System.Collections.IEnumerator GetEnumerator()
    {
      return _backingCollection.GetEnumerator();
    }

    public object this[int index]
    {
      // Walks the items with the generic enumerator up to the index, so each access costs time
      // proportional to the index.
      get { return this.ElementAt(index); }
    }
    IEnumerator<IDataChangeNotifier> System.Collections.Generic.IEnumerable<IDataChangeNotifier>.GetEnumerator()
    {
      // Unlike the non-generic enumerator above, this one stops working once the list changes
      // during enumeration.
      return new WeakCollectionEnumerator<ObservableCollection<IDataChangeNotifier>, IDataChangeNotifier>(_backingCollection);
    }

    public event NotifyCollectionChangedEventHandler CollectionChanged { add { _collectionChanged += value; } remove { _collectionChanged -= value; } }
    public event EventHandler<ValueChangedEventArgs> DataChanged { add { _previewValueChanged += value; } remove { _previewValueChanged -= value; } }

    /// When deserialized, adjust the event handlers.
    #region Deserialization
            
    [OnDeserialized]
    void OnDeserialized (StreamingContext sc) 
    {
      foreach (var v in _backingCollection)
        BlockEventListener.AddListener(v, this);
      CollectionChangedEventManager.AddListener(_backingCollection, this);
      _count = _backingCollection.Count;
    }
    #endregion

    #region IRefreshable Members

    public virtual void Refresh()
    {
      // Items that do not implement IRefreshable are skipped.
      foreach (var x in _backingCollection.OfType<IRefreshable>())
        x.Refresh();
    }

    #endregion
    #region ICloneable Members

    public abstract object Clone();
    public abstract bool CanClone { get; }
    #endregion

    protected class WeakCollectionEnumerator<TCollection, TItem> : IEnumerator<TItem>, IDisposable, System.Collections.IEnumerator, IWeakEventListener
      where TCollection : INotifyCollectionChanged, IEnumerable<IDataChangeNotifier>
    {
      /// <summary>
      /// Set by any change notification and never cleared, so one change disables the enumerator
      /// for good.
      /// </summary>
      bool _collectionModified;

      TCollection _collection;

      int _index = -1;

      public WeakCollectionEnumerator(TCollection collection)
      {
        _collection = collection;
        CollectionChangedEventManager.AddListener(_collection, this);
      }

      void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
        _collectionModified = true;
      }

      public void Dispose()
      {
        _collection = default(TCollection);
      }

      object System.Collections.IEnumerator.Current
      {
        get { return Current; }
      }

      public bool MoveNext()
      {
        if (_collectionModified)
          throw new InvalidOperationException(ResourceStrings.GetString(1));
        // With three items, successive calls return true for indexes 0, 1 and 2, then false at 3.
        _index++;
        return _index < _collection.Count();
      }

      public void Reset()
      {
        if (_collectionModified)
          throw new InvalidOperationException(ResourceStrings.GetString(1));
        _index = -1;
      }

      public TItem Current
      {
        get
        {
          if (_index < 0 || _index >= _collection.Count())
            throw new InvalidOperationException();
          // Reads the element again on each access, and goes through object because TItem has no
          // constraint linking it to IDataChangeNotifier.
          return (TItem)(object)_collection.ElementAt(_index);
        }
      }

      public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
      {
        if (managerType.Equals(typeof(CollectionChangedEventManager)))
        {
          if (sender == (object)_collection)
            OnCollectionChanged(sender, (NotifyCollectionChangedEventArgs)e);
        }
        return true;
      }
    }
  }
  /// <summary>
  /// A view over another collection's items that takes on its change notifications but cannot be
  /// cloned.
  /// </summary>
  [DataContract]
  public class ReadOnlyValueCollection : ValueCollectionBase
  {
    public ReadOnlyValueCollection(ValueCollectionBase backingCollection)
      : base(backingCollection)
    { }
    public override object Clone()
    {
      throw new NotSupportedException(ResourceStrings.GetString(120));
    }

    #region ICloneable Members


    public override bool CanClone
    {
      get { return false; }
    }

    #endregion
  }
}
