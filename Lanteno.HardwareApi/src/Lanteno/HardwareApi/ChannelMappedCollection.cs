/*
 * Wraps values of T in channel-mapped items held in an inherited backing collection, and checks
 * how those items' channel sets may coexist under the current mapping mode. Items enter through
 * CreateMappedObject, CopyItem or CopyItems, and all three end in AddItem. AddItem stores the item
 * first, runs UpdateChannels, and takes the item back out if that check throws. Later edits to an
 * item's channels arrive in OnItemValueChanged, which turns the change into an update kind and
 * reruns the same check. CanClone is recomputed on every read, so the add and remove paths compare
 * it before and after to decide whether to raise its property change.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using Lanteno.Core;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Support;

using App;
namespace Lanteno.HardwareApi
{
    [DataContract]
    public class ChannelMappedCollection<T> : ChannelMappedCollectionBase, IChannelCollectionView<T>, IEnumerable<IValueItem<T>>
        where T : IDataChangeNotifier
    {
        /// <summary>
        /// Serialized under an explicit name. When it is null, CreateItem falls back to T's public
        /// parameterless constructor.
        /// </summary>
        [DataMember(Name = "NewItemFactory")]
        private DataFactory _newItemFactory;
        /// <summary>
        /// Opt-out switch for cloning; CanClone can still be false while this is true.
        /// </summary>
        [DataMember(Name = "AllowCloneCollection")]
        private bool _allowCloneCollection = true;

        /// <summary>
        /// Tells UpdateChannels what triggered the check. In this class only Remove changes the
        /// outcome; the other kinds are passed through unchanged.
        /// </summary>
        protected enum ChannelUpdateKind
        {
            None,
            Add,
            Remove,
            ReplaceAll,
            MatchedChannelTags,
            MatchedConnectionPointTags
        }

        #region Constructors

        public ChannelMappedCollection() { }
        /// <summary>
        /// Copies the source's mapping mode and copies each item value through its copy
        /// constructor. It throws if any value's type lacks one.
        /// </summary>
        public ChannelMappedCollection(ChannelMappedCollection<T> source) : this()
        {
            CopyItems(source, this);
        }

        #endregion

        #region Properties

        public DataFactory NewItemFactory
        {
            get { return _newItemFactory; }
            set
            {
                if (_newItemFactory != value)
                {
                    // Accepts a factory only if its object type is T or assignable to T, so the
                    // cast in CreateItem holds. Null is allowed and restores the constructor
                    // fallback.
                    if (value != null && !typeof(T).IsAssignableFrom(value.ObjectType))
                        throw new ArgumentException("NewItemFactory DataFactory.ObjectType is not compatible with T");

                    _newItemFactory = value;
                    OnPropertyChanged(() => this.NewItemFactory);
                }
            }
        }

        public override bool CanCreateNew
        { 
            get
            {
                if (!IsEditable)
                    return false;

                // Mirrors CreateItem's order: a set factory is enough, otherwise T needs a public
                // parameterless constructor. For example, a T with only a (string) constructor and
                // no factory gives false.
                if (NewItemFactory == null)
                    return (typeof(T).GetConstructor(Type.EmptyTypes) != null);

                return true;
            }
        }

        #endregion

        /// <summary>
        /// Creates a new item value using the NewItemFactory or, if none is set, the default constructor of T
        /// </summary>
        protected T CreateItem()
        {
            if (NewItemFactory != null)
                return (T)NewItemFactory.CreateNewDataObject();

            // Reflection lookup for a public parameterless constructor. If none exists this
            // returns null and the method throws below.
            ConstructorInfo ctorInfo = typeof(T).GetConstructor(Type.EmptyTypes);
            if (ctorInfo != null)
                return (T)ctorInfo.Invoke(null);

            throw new InvalidOperationException("ChannelMappedCollection: To add new items the NewItemFactory property" +
                    " must be assigned or the child type is required to have a default constructor. Type: " + typeof(T).Name);
        }


        IValueItem<T> IChannelCollectionView<T>.CreateNew()
        {
            // This guard belongs to the parameterless path; the overload taking a channel set goes
            // straight to CreateMappedObject.
            if (!CanCreateNew)
                throw new NotSupportedException(string.Format("ChannelMappedCollection: Creating new items is not wnabled. Type: {0}", typeof(T).Name));

            // A null channel set skips the channel copy, so the new item keeps whatever channels
            // ChannelMappedObject starts with.
            return CreateMappedObject((ChannelCollection)null);
        }

        IValueItem<T> IChannelCollectionView<T>.CreateNew(ChannelCollection channels)
        {
            return CreateMappedObject(channels);
        }

        /// <summary>
        /// Creates a new ChannelMappedObject holding a new item value, copies the specified channels (if any)
        /// and adds it to the collection.
        /// </summary>
        protected virtual IValueItem<T> CreateMappedObject(ChannelCollection channels)
        {
            // The value is built before anything is added, so a failing factory or a missing
            // constructor throws with the collection unchanged.
            IValueItem<T> newCompObjToReturn = new ChannelMappedObject<T>(CreateItem());
            if (channels != null)
                newCompObjToReturn.Channels.CloneChannelCollection(channels);

            // If UpdateChannels rejects the item, AddItem removes it again and rethrows, so the
            // caller never receives a half-added item.
            AddItem(newCompObjToReturn);

            return newCompObjToReturn;
        }

        /// <summary>
        /// Creates a new item (see NewItemFactory property) and adds it to the collection.
        /// </summary>
        public override IChannelHolder CreateNew()
        {
            return (this as IChannelCollectionView<T>).CreateNew();
        }

        public override IChannelHolder CreateNew(ChannelCollection channels)
        {
            return null;
        }

        IValueItem<T> IChannelCollectionView<T>.Get(object item)
        {
            if (!Contains(item))
                throw new NotSupportedException("ChannelMappedCollection: Cloning is not enabled");

            // Contains has already confirmed membership and, for a non-null value, a copy
            // constructor, so the cast and the copy below rely on that.
            return CopyItem((IValueItem<T>)item);
        }

        /// <summary>
        /// Creates a clone of the specified item and adds it to the collection
        /// </summary>
        protected virtual IValueItem<T> CopyItem(IValueItem<T> item)
        {
            // A null value is carried over as default(T) rather than copied.
            T originalValue = item.Value;
            T clonedValue =
                  originalValue != null
                  ?
                    (T)(CloneExtensions.GetCopyConstructor(originalValue)
                                                .Invoke(new object[] { originalValue }))
                  :
                    default(T);

            var newChannelCompObjToReturn = new ChannelMappedObject<T>(clonedValue);
            // The copy is added before its channels are set, so the add-time check sees the
            // wrapper's initial channels. The source's channels are copied afterwards only in Off
            // and Auto modes; in any other mode the copy keeps its initial channels.
            AddItem(newChannelCompObjToReturn);

            if (ChannelMappingMode == MappingMode.Off 
                || ChannelMappingMode == MappingMode.Auto)
                newChannelCompObjToReturn.Channels.CloneChannelCollection(item.Channels);

            return newChannelCompObjToReturn;
        }

        public override bool Contains(object item)
        {
            // A non-editable collection reports false for every item. A member with a non-null
            // value counts only if a copy constructor is found for it.
            if (!IsEditable)
                return false;

            IChannelHolder asMember = item as IChannelHolder;
            if (asMember != null && this.BackingCollection.Contains((IDataChangeNotifier)asMember))
            {
                if (asMember.Value != null)
                    return CloneExtensions.GetCopyConstructor(asMember.Value) != null;
                else
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Clones the item if the type supports cloning, a copy constructor is required
        /// </summary>
        public override IChannelHolder Get(object item)
        {
            return (this as IChannelCollectionView<T>).Get(item);
        }

        public override bool Remove(object item)
        {
            if (!IsEditable)
                return false;

            IChannelHolder collectionMember = item as IChannelHolder;
            if (collectionMember != null)
                return this.BackingCollection.Contains((IDataChangeNotifier)collectionMember);

            return false;
        }

        protected virtual bool RemoveItem(IValueItem<T> itemToRemove)
        {
            if (!Remove(itemToRemove))
                throw new NotSupportedException(string.Format("ChannelMappedCollection: Removing " + "unmanaged or locked item of the child type '{0}' is not permitted", typeof(T).Name));

            // CanClone is recomputed from the current items, so removing the only uncopyable item
            // can flip it to true. Comparing before and after raises the notification only on a
            // real flip.
            bool previousCloneState = this.CanClone;

            this.BackingCollection.Remove((IDataChangeNotifier)itemToRemove);
            RaiseValueChanged(this, new BlockChangeArgs(itemToRemove, this, BlockChangeArgs.ChangeKind.Removed));

            if (previousCloneState != CanClone)
                OnPropertyChanged(() => this.CanClone);
            return true;
        }

        public override void Add(object item)
        {
            if (!Remove(item))
                throw new NotSupportedException("ChannelMappedCollection: Removing an unmanaged item is not permitted");

            bool b = RemoveItem((IValueItem<T>)item);
            return;
        }

        protected virtual void AddItem(IValueItem<T> itemToAdd)
        {
            if (itemToAdd == null)
                throw new ArgumentNullException();

            // Captured before the add, because adding a value without a copy constructor, or a
            // null value, can turn CanClone false.
            bool previousCloneState = this.CanClone;
            // The item is stored before validation because UpdateChannels finds conflicts by
            // walking this collection. Its reference test skips the item's own channel set.
            this.BackingCollection.Add((IDataChangeNotifier)itemToAdd);
            try
            {
                UpdateChannels(itemToAdd.Channels, Enumerable.Empty<Channel>(), Enumerable.Empty<Channel>(), ChannelUpdateKind.None);
            }
            catch (Exception e)
            {
                // Rolling back keeps the collection as it was when the channel check rejects the
                // item. No Added event is raised in that case.
                this.BackingCollection.Remove((IDataChangeNotifier)itemToAdd);
                throw e;
            }
            RaiseValueChanged(this, new BlockChangeArgs(itemToAdd, this, BlockChangeArgs.ChangeKind.Added));

            if (previousCloneState != CanClone)
                OnPropertyChanged(() => this.CanClone);
        }

        protected override void OnItemValueChanged(object sender, ValueChangedEventArgs args)
        {
            IChannelHolder valueObject = (IChannelHolder)sender;
            // The original source shows which part of the item changed, such as the AllChannels
            // flag, the channel list or a tag set. Without one, the sender itself is used.
            object currentItem = args.GetOriginalSource() ?? sender;
            CollectionChangeInfo changeInfo = args.GetChangeInfo() as CollectionChangeInfo;

            // Reference equality with the AllChannels flag sends the change down the ReplaceAll
            // path, which has no channel deltas.
            if ((object)valueObject.Channels.AllChannels == currentItem)
            {
                UpdateChannels(valueObject.Channels, Enumerable.Empty<Channel>(), Enumerable.Empty<Channel>(), ChannelUpdateKind.ReplaceAll);
                RaiseValueChanged(this, new BlockChangeArgs(valueObject, this, BlockChangeArgs.ChangeKind.Changed));
            }
            else
            {
                if (changeInfo != null)
                {
                    // Add is the default, so a collection change from any source other than the
                    // channel list or tag sets is still validated.
                    ChannelUpdateKind action = ChannelUpdateKind.Add;
                    IEnumerable<Channel> newChannels = Enumerable.Empty<Channel>();
                    IEnumerable<Channel> oldChannels = Enumerable.Empty<Channel>();

                    if (currentItem == valueObject.Channels)
                    {
                        NotifyCollectionChangedEventArgs notifyChanged = changeInfo.CollectionChangedArgs;
                        // Only a Remove action is mapped to Remove; any other action, such as
                        // Replace or Reset, is validated as Add.
                        action = (notifyChanged.Action == NotifyCollectionChangedAction.Remove) ? ChannelUpdateKind.Remove : ChannelUpdateKind.Add;

                        if (notifyChanged.NewItems != null)
                            newChannels = notifyChanged.NewItems.OfType<Channel>(); // Using this as an item filter

                        if (notifyChanged.OldItems != null)
                            oldChannels = notifyChanged.OldItems.OfType<Channel>(); // Using this as an item filter
                    }

                    // A tag-set change overrides the kind chosen above. Because the source is then
                    // not the channel list, both channel sequences stay empty.
                    if (currentItem == valueObject.Channels.MatchedChannelTags)
                        action = ChannelUpdateKind.MatchedChannelTags;
                    else if (currentItem == valueObject.Channels.MatchedConnectionPointTags)
                        action = ChannelUpdateKind.MatchedConnectionPointTags;


                    UpdateChannels(valueObject.Channels, newChannels, oldChannels, action);

                    this.RaiseValueChanged(this, new BlockChangeArgs(valueObject, this, BlockChangeArgs.ChangeKind.Changed));
                }
                else
                {
                    // Changes without collection change info go to the base handling and raise no
                    // channel check here.
                    base.OnItemValueChanged(sender, args);
                }
            }
            
        }

        /// <summary>
        /// Checks an item's channel set against the mapping mode. It does nothing for a null set,
        /// for Remove updates, or when the mode is MappingMode.Off, because taking channels away
        /// cannot create a conflict.
        /// </summary>
        protected virtual void UpdateChannels(ChannelCollection channelsForItem,
                                            IEnumerable<Channel> newChannels,
                                            IEnumerable<Channel> oldChannels,
                                            ChannelUpdateKind action)
        {

            if (channelsForItem == null || action == ChannelUpdateKind.Remove || ChannelMappingMode == MappingMode.Off)
                return;

            // Auto and Custom reject a set that matches multiple channels outright. In Auto this
            // is the only check, because the overlap loop below is skipped there.
            if ((ChannelMappingMode == MappingMode.Auto
                || ChannelMappingMode == MappingMode.Custom)
                && channelsForItem.MatchesMultipleChannels)
                        throw new NotSupportedException("ChannelMappedCollection: Adding multiple All Channels or None Channels is not supported");

            if (ChannelMappingMode != MappingMode.Auto)
            {
                // Every item is visited, including the one being validated, whose own set is
                // excluded by the reference test. Any tag overlap with another item's set throws.
                foreach (IValueItem<T> item in this)
                {
                    if ((object)item.Channels != (object)channelsForItem
                        && item.Channels.IsChannelTagOverlap(channelsForItem))
                        throw new NotSupportedException("ChannelMappedCollection: Cannot add items that match all or none channels" +
                                            "with items that match some subset of Channels");
                }
            }

        }

        /// <summary>
        /// Prevents CloneCollection from getting set to True, even if all the underlying types are cloneable
        /// </summary>
        public void DisableCloning()
        {
            // Goes through the property setter, so AllowCloneCollection and, if it flips, CanClone
            // raise change notifications.
            this.AllowCloneCollection = false;
        }

        /// <summary>
        /// Gets/Sets when the collection can be cloned, 
        /// The default value is True but will evaluate False if the items type is not cloneable
        /// </summary>
        public bool AllowCloneCollection
        {
            get { return _allowCloneCollection; }
            protected set
            {
                if (_allowCloneCollection != value) 
                {
                    // Read before the change so CanClone's notification fires only if the result
                    // differs. For example, it goes from true to false when all items are
                    // copyable.
                    bool oldValue = this.CanClone;
                    _allowCloneCollection = value;
                    OnPropertyChanged(() => this.AllowCloneCollection);

                    if(oldValue != this.CanClone)
                        OnPropertyChanged(() => this.CanClone);
                }
            }
        }
        /// <summary>
        /// Gets when the collection can be cloned, 
        /// The default value is True but will evaluate False if the items type is not cloneable
        /// </summary>
        public override bool CanClone
        {
            get
            {
                // The runtime type, not ChannelMappedCollection<T>, needs the parameterless
                // constructor because Clone instantiates this.GetType(). A derived type with only
                // parameterized constructors therefore cannot be cloned.
                if (!this.AllowCloneCollection || this.GetType().GetConstructor(Type.EmptyTypes) == null)
                    return false;

                // Check all items for a copy constructor (override this to change Cloning behavior)
                foreach (IValueItem<T> itemToClone in this)
                {
                    // An item with a null value cannot be copied by CopyItems.
                    if (itemToClone.Value == null)
                        return false;
                    Type itemType = itemToClone.Value.GetType();
                    // Searches for a constructor taking the value's own runtime type, the same
                    // lookup that CopyItems performs before invoking it.
                    ConstructorInfo itemCtorInfo = itemType.GetConstructor(new Type[] { itemType });
                    if (itemCtorInfo == null)
                        return false;
                }

                return true;
            }
        }
        /// <summary>
        /// Clones the collection
        /// </summary>
        public override object Clone()
        {            
            if (!CanClone)
                throw new NotSupportedException(string.Format("ChannelMappedCollection: Cannot clone type " +
                                                "'{0}'. This type may not support cloning or our CanClone checks have failed.", typeof(T).Name));

            // Instantiates the runtime type so derived collections clone into their own type.
            // CanClone has already confirmed that this constructor exists.
            ChannelMappedCollection<T> cloneToReturn = (ChannelMappedCollection<T>)this.GetType().GetConstructor(Type.EmptyTypes).Invoke(null);
            CopyItems(this, cloneToReturn);

            return cloneToReturn;
        }

        protected static void CopyItems(ChannelMappedCollection<T> source, ChannelMappedCollection<T> dest)
        {
            // The mode is copied first so that each AddItem below validates channels under the
            // source's rules.
            dest.ChannelMappingMode = source.ChannelMappingMode;
            
            IValueItem<T> newCompObj = null;
            foreach (IValueItem<T> item in source)
            {
                T item_value = item.Value;
                Type itemType = item_value.GetType();
                // Uses the value's runtime type, so a value of a type derived from T is copied by
                // its own copy constructor and stays that derived type.
                ConstructorInfo itemCtorInfo = itemType.GetConstructor(new Type[] { itemType });
                if (itemCtorInfo == null)
                    throw new NotSupportedException("ChannelMappedCollection: Cloning requires a copy constructor on the item type");

                newCompObj = new ChannelMappedObject<T>((T)itemCtorInfo.Invoke(new object[] { item.Value }));
                // Channels are copied before AddItem, so each copy is validated against the copies
                // already added, with its real channel set.
                newCompObj.Channels.CloneChannelCollection(item.Channels);

                dest.AddItem(newCompObj);
            }
        }

        #region public static methods

        /// <summary>
        /// DataManager factory function 
        /// </summary>
        [FactoryMethod]
        public static IDataManager CreateDataManager(DataFactory factory)
        {
            // Unlike the all-channels variant, a null factory is passed through unchanged.
            return new DefaultDataManager<ChannelMappedCollection<T>>(factory);
        }

        public static DataFactory CreateFactory(bool dispatchEventViaProtogenx)
        {
            // Describes a parameterless construction of exactly ChannelMappedCollection<T>, with
            // the dispatch flag handed to DataFactory as given.
            return new DataFactory(typeof(ChannelMappedCollection<T>), new object[] { }, dispatchEventViaProtogenx);
        }

        #endregion

        #region IEnumerable<IValueItem<T>> Members

        IEnumerator<IValueItem<T>> IEnumerable<IValueItem<T>>.GetEnumerator()
        {
            // Typed enumeration over the inherited backing collection, yielding its entries as
            // IValueItem<T>.
            return new ValueCollectionBase.WeakCollectionEnumerator<ObservableCollection<IDataChangeNotifier>, IValueItem<T>>(BackingCollection);
        }

        #endregion

    }
}
