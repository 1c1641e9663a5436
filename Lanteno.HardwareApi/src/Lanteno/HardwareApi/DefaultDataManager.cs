/*
 * Keeps a list of owned IDataChangeNotifier objects and makes new ones in three ways: Load builds
 * a fresh instance through the DataFactory if one was given, otherwise through the managed type's
 * parameterless constructor; Convert deep-clones an item already owned; Transform copies an
 * outside object through a copy constructor. Each of these routes ends in RegisterItem, which adds
 * the result to the owned list and, for IDataManagerHost objects, points them back at this
 * manager. The constructor works out the concrete type, the create flag and the copy constructor
 * once, and the other methods only read those cached values. Apply ends ownership of an item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Support;

using App;
namespace Lanteno.HardwareApi
{
    /// <summary>
    /// A default data manager for use with cloneable classes.
    /// </summary>
    [DataContract]
    public class DefaultDataManager<T> : IDataManager
        where T : IDataChangeNotifier
    {
        public virtual bool IsReady
        {
            // This is only the flag set in the constructor (a factory is present or a
            // parameterless constructor was found); it is never recomputed.
            get { return _canCreateNew; }
        }

        public virtual IDataChangeNotifier Load()
        {
            if (!IsReady)
            {
                throw new NotSupportedException("This object cannot create new instances of the managed data.");
            }
            if (_dataFactory != null)
            {
                try
                {
                    T newInstance = (T)_dataFactory.CreateNewDataObject();
                    RegisterItem(newInstance);
                    return newInstance;
                }
                catch (Exception ex)
                {
                    // Exceptions from the factory and from the cast to T both land here and are
                    // wrapped, with the original kept as the inner exception.
                    throw new Exception("Failed creating a new managed data instance.", ex);
                }
            }
            else
            {
                // Without a factory, _newDataType is typeof(T), and IsReady has already confirmed
                // that its parameterless constructor exists.
                T newInstance = (T)_newDataType.GetConstructor(new Type[0]).Invoke(new object[0]);
                RegisterItem(newInstance);
                return newInstance;
            }
        }

        /// <summary>
        /// Only items this manager owns can be cloned; IDeepCloneable decides when present,
        /// otherwise implementing ICloneable is enough.
        /// </summary>
        public virtual bool Validate(IDataChangeNotifier original)
        {
            if (!ContainsItem(original))
            {
                return false;
            }
            // An item that is not IDeepCloneable counts as cloneable as long as it implements
            // ICloneable.
            if (original as IDeepCloneable == null)
            {
                return (original is ICloneable);
            }
            else
            {
                return ((IDeepCloneable)original).CanClone;
            }
        }

        public virtual IDataChangeNotifier Convert(IDataChangeNotifier original)
        {
            if (!Validate(original))
            {
                throw new NotSupportedException("Cannot clone the given original managed data.");
            }
            T newClone;
            ICloneable asCloneable = ((ICloneable)(T)original);
            // The copy is registered as well, so it is owned alongside the original and can itself
            // be cloned or applied later.
            newClone = (T)CloneExtensions.DeepClone(asCloneable);
            RegisterItem(newClone);
            return newClone;
        }

        public virtual bool IsSupported(IDataChangeNotifier obj)
        {
            return ContainsItem(obj);
        }

        public virtual void Apply(IDataChangeNotifier obj)
        {
            if (!IsSupported(obj))
            {
                throw new NotSupportedException("The instance is not an instance owned by this Data Manager.");
            }
            // Removal only drops ownership: the DataManager reference set by RegisterItem stays on
            // a host object, and Evaluate may now accept the item for Transform.
            _myDataSets.Remove((T)obj);
        }

        public virtual bool? Evaluate(IDataChangeNotifier original)
        {
            // This never returns null, even though the return type is bool?. The original itself
            // is not registered, only its copy, so calling Transform twice on the same outside
            // object gives two separate owned copies.
            return _copyConstructor != null &&
                    _newDataType.IsAssignableFrom(original.GetType()) &&
                    !ContainsItem(original);
        }

        public virtual IDataChangeNotifier Transform(IDataChangeNotifier original)
        {
            if (!Evaluate(original).GetValueOrDefault())
            {
                throw new NotSupportedException("The given instance is not assignable to managed type, already containted, or does not support cloning through a quick copy constructor.");
            }
            // The copy constructor takes the original as its only argument, and Evaluate has
            // already checked that its runtime type fits _newDataType.
            T newClone = (T)_copyConstructor.Invoke(new object[] { original });
            RegisterItem(newClone);
            return newClone;
        }

        protected void RegisterItem(T data)
        {
            _myDataSets.Add(data);
            // The cast goes through object because T has no class constraint, so a direct 'as' on
            // T would not compile.
            IDataManagerHost host = (object)data as IDataManagerHost;
            if (host != null)
            {
                host.DataManager = this;
            }
        }

        protected bool ContainsItem(IDataChangeNotifier data)
        {
            // List.Contains uses Equals; for Parameter<T> items that means reference identity, so
            // an equal-valued copy is not counted as owned.
            return _myDataSets.Contains(data);
        }

        /// <summary>
        /// The data factory we're using.
        /// </summary>
        [DataMember(Name = "DataFactory")]
        protected DataFactory _dataFactory;
        [DataMember(Name = "CanCreateNew")]
        protected bool _canCreateNew;
        [DataMember(Name = "CopyConstructor")]
        protected ConstructorInfo _copyConstructor;
        [DataMember(Name = "NewDataType")]
        protected Type _newDataType;
        /// <summary>
        /// Our list of data sets.
        /// </summary>
        [DataMember(Name = "MyDataSets")]
        private List<IDataChangeNotifier> _myDataSets = new List<IDataChangeNotifier>();

        #region constructors
        /// <summary>
        /// Create a default data manager.
        /// </summary>
        public DefaultDataManager()
            : this(null)
        {
        }

        /// <summary>
        /// Create a default data manager that uses a given data factory for creating and cloning new objects.
        /// </summary>
        /// <param name="dataFactory">The data factory defining how new items should be created and cloned.</param>
        public DefaultDataManager(DataFactory dataFactory)
        {
            _dataFactory = dataFactory;
            // The factory check runs before anything is cached, so an incompatible factory throws
            // before the manager is usable.
            CheckFactoryType();
            _newDataType = (_dataFactory != null ? _dataFactory.ObjectType : typeof(T));
            _canCreateNew = (_dataFactory != null || _newDataType.GetConstructor(new Type[0]) != null);
            // The copy constructor must take exactly the concrete type, for example
            // Parameter<int>(Parameter<int>); if none exists, Evaluate always returns false.
            _copyConstructor = _newDataType.GetConstructor(new Type[] { _newDataType });
        }
        #endregion constructors

        private void CheckFactoryType()
        {
            if (_dataFactory != null)
            {
                // A factory producing a subtype of T is accepted; a factory producing an unrelated
                // type makes the constructor throw.
                if (!typeof(T).IsAssignableFrom(_dataFactory.ObjectType))
                {
                    throw new ArgumentException(string.Format("The created type of the data factory is not assignable to the managed type: {0}", typeof(T).Name));
                }
            }
        }
    }
}
