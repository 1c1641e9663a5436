#pragma warning disable 1591

namespace Support
{
    using System;
    using Lanteno.Core;
    using App;
    using Lanteno.HardwareApi;

    public interface IRefreshable
    {
        
        void Refresh();
    }

    public interface IChannelCollectionHandler
    {
        
        void AddChannels(ReadOnlyObservableCollectionS<Channel> channels);
        
        void RemoveChannels(ReadOnlyObservableCollectionS<Channel> channels);
    }

    /// <summary>
    /// Adds a switchable MappingMode, a reset of the mapping and a read-only lock flag on top of
    /// the keyed channel collection it extends.
    /// </summary>
    public interface IChannelMappingSource : IChannelCollection, IChannelCollectionHandler, IItemCollection<IChannelHolder>, System.Collections.Generic.IEnumerable<IChannelHolder>, System.Collections.IEnumerable, System.Collections.Specialized.INotifyCollectionChanged, IDataChangeNotifier, System.ComponentModel.INotifyPropertyChanged
    {
        
        MappingMode ChannelMappingMode
        {
            get; set;
        }
        
        void ResetMapping();

        bool IsChannelMappingModeLocked
        {
            get;
        }
    }

    /// <summary>
    /// Items are reached by an untyped object key through Contains, Get, Remove and Add, so the key
    /// type is fixed only by whatever implements this contract.
    /// </summary>
    public interface IChannelCollection : IChannelCollectionHandler, IItemCollection<IChannelHolder>, System.Collections.Generic.IEnumerable<IChannelHolder>, System.Collections.IEnumerable, System.Collections.Specialized.INotifyCollectionChanged, IDataChangeNotifier, System.ComponentModel.INotifyPropertyChanged
    {
        
        bool CanCreateNew
        {
            get;
        }
        
        IChannelHolder CreateNew();
        
        /// <summary>
        /// This overload takes the same ChannelCollection type that IChannelHolder.Channels
        /// exposes.
        /// </summary>
        IChannelHolder CreateNew(ChannelCollection channels);
        
        bool Contains(object key);
        
        IChannelHolder Get(object key);
        
        bool Remove(object key);
        
        void Add(object key);

        ReadOnlyObservableCollectionS<Channel> AvailableChannels
        {
            get;
        }

        bool IsEditable
        {
            get;
        }
    }

    /// <summary>
    /// Off is 0, so default(ToggleState) is Off.
    /// </summary>
    public enum ToggleState
    {
        
        Off = 0,
        
        On = 1,
    }

    public enum ChannelOrder
    {
        
        Default = 0,
        
        Custom = 1,
        
        Auto = 2,
    }

    /// <summary>
    /// Off is 0, so a field of this type that is never assigned reads as Off.
    /// </summary>
    public enum MappingMode
    {
        
        Off = 0,
        
        Auto = 1,
        
        Manual = 2,
        
        Custom = 3,
    }

    public interface IChannelHolder : IDataChangeNotifier, System.ComponentModel.INotifyPropertyChanged
    {
        
        ChannelCollection Channels
        {
            get;
        }
        
        /// <summary>
        /// Typed as IDataChangeNotifier so a consumer can subscribe to the held value without
        /// knowing its concrete type.
        /// </summary>
        IDataChangeNotifier Value
        {
            get;
        }
    }

    /// <summary>
    /// The struct constraint on TUnit lets enums such as NoUnit serve as the unit type.
    /// </summary>
    public interface IUnitSelector<TValue, TUnit> : System.ComponentModel.INotifyPropertyChanged where TUnit : struct
    {
        
        System.Collections.Generic.IEnumerable<TUnit> AllUnits
        {
            get;
        }
        
        TUnit SelectedUnit
        {
            get; set;
        }
        
        TValue Resolve(TValue value, TUnit unit);
        
        /// <summary>
        /// Unlike the two-argument overload, this one names both the unit the value is in and the
        /// unit to convert it to.
        /// </summary>
        TValue Resolve(TValue value, TUnit fromUnit, TUnit toUnit);
    }

    public interface IDataManagerHost
    {
        
        IDataManager DataManager
        {
            get; set;
        }
    }

    public interface IDataManager
    {
        
        bool IsReady
        {
            get;
        }
        
        IDataChangeNotifier Load();
        
        bool Validate(IDataChangeNotifier data);
        
        IDataChangeNotifier Convert(IDataChangeNotifier data);
        
        bool IsSupported(IDataChangeNotifier data);
        
        void Apply(IDataChangeNotifier data);
        
        /// <summary>
        /// The nullable result allows a third answer besides true and false.
        /// </summary>
        bool? Evaluate(IDataChangeNotifier data);
        
        IDataChangeNotifier Transform(IDataChangeNotifier data);
    }

    public interface IConnectionModel : IDataChangeNotifier, System.ComponentModel.INotifyPropertyChanged
    {
        
        ReadOnlyObservableCollectionS<SinkConnectionPoint> SinkConnectionPoints
        {
            get;
        }
        
        ReadOnlyObservableCollectionS<SourceConnectionPoint> SourceConnectionPoints
        {
            get;
        }
        
        void Refresh();
        
        void Reset();
        
        IDataChangeNotifier Data
        {
            get; set;
        }
        
        IDataChangeNotifier PersistentData
        {
            get;
        }
        
        System.Collections.ObjectModel.ReadOnlyObservableCollection<IDataManager> SupportedDataManagers
        {
            get;
        }
        
        bool CanApplyData(IDataChangeNotifier data);

        bool IsDataPropertyLocked
        {
            get;
        }

        bool IsCurrentDataLocked
        {
            get;
        }
        
        ReadOnlyObservableCollectionS<Channel> AllSinkConnectionPointAvailableChannels
        {
            get;
        }

        INamedItem BlockNameHolder
        {
            get;
        }
    }

    /// <summary>
    /// Handlers receive ValueChangedEventArgs through the standard EventHandler&lt;T&gt; delegate.
    /// </summary>
    public interface IDataChangeNotifier
    {
        
        event System.EventHandler<ValueChangedEventArgs> DataChanged;
    }

    /// <summary>
    /// T is covariant, so a view of IValueItem&lt;Derived&gt; can be used as a view of
    /// IValueItem&lt;Base&gt;.
    /// </summary>
    public interface IChannelCollectionView<out T> : IChannelCollection, IChannelCollectionHandler, IItemCollection<IChannelHolder>, System.Collections.Generic.IEnumerable<IChannelHolder>, IDataChangeNotifier, System.ComponentModel.INotifyPropertyChanged, IItemCollection<IValueItem<T>>, System.Collections.Generic.IEnumerable<IValueItem<T>>, System.Collections.IEnumerable, System.Collections.Specialized.INotifyCollectionChanged where T : IDataChangeNotifier
    {
        
        IValueItem<T> CreateNew();
        
        IValueItem<T> CreateNew(ChannelCollection channels);

        /// <summary>
        /// Hides IChannelCollection.Get; a caller holding the reference as IChannelCollection gets
        /// the IChannelHolder-typed member instead.
        /// </summary>
        new IValueItem<T> Get(object key);
    }

    public interface IDeviceHolder
    {
        
        string DisplayName
        {
            get;
        }

        IConnectionModel GetConnections();
    }

    /// <summary>
    /// The IComparable constraint on T allows values to be ordered against the bounds of the Range.
    /// </summary>
    public interface IRangeParameter<T, TUnit> : IParameter<T>, System.ComponentModel.INotifyPropertyChanged, IDataChangeNotifier where T : struct, System.IComparable where TUnit : struct
    {
        
        Range<T, TUnit> Range
        {
            get;
        }
    }

    public interface IEnumParameter<T> : IParameter<T>, System.ComponentModel.INotifyPropertyChanged, IDataChangeNotifier where T : struct
    {
        
        /// <summary>
        /// The selectable entries; SelectedItem is expected to name one of them.
        /// </summary>
        System.Collections.ObjectModel.ReadOnlyObservableCollection<EnumParameterItem<T>> ValueList
        {
            get;
        }
        
        EnumParameterItem<T> SelectedItem
        {
            get; set;
        }
    }

    /// <summary>
    /// Off is 0, so default(SwitchState) is Off.
    /// </summary>
    public enum SwitchState
    {
        
        Off = 0,
        
        On = 1,
    }

    public interface IParameter<T> : System.ComponentModel.INotifyPropertyChanged, IDataChangeNotifier where T : struct
    {
        
        T Value
        {
            get; set;
        }

        /// <summary>
        /// IsEnabled is read-only while IsEditable can be set through this interface.
        /// </summary>
        bool IsEnabled
        {
            get;
        }

        bool IsEditable
        {
            get; set;
        }
    }

    /// <summary>
    /// The only member is 0, so default(NoUnit) is Unset.
    /// </summary>
    public enum NoUnit
    {
        
        Unset = 0,
    }

    /// <summary>
    /// Covariance in T is allowed because Value has only a getter.
    /// </summary>
    public interface IValueItem<out T> : IChannelHolder, IDataChangeNotifier, System.ComponentModel.INotifyPropertyChanged where T : IDataChangeNotifier
    {
        
        T Value
        {
            get;
        }
    }

    public interface IResourceProvider
    {
        
        /// <summary>
        /// Exposes a WPF ResourceDictionary from System.Windows.
        /// </summary>
        System.Windows.ResourceDictionary Resources
        {
            get;
        }
    }
}
#pragma warning restore 1591
