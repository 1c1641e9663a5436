using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using Support;

using App;
namespace Lanteno.HardwareApi
{
    /// <summary>
    /// Channel metadata which include LeftToRight, FrontToBack, LocationModifier, and ChannelTagType
    /// </summary>
    [DataContract]
    public class ChannelMetadata : NotifyPropertyChangingImpl, INamedItem
    {
        const string CcLeftToRightMetadataName = "Left to Right";
        const string CcFrontToBackMetadataName = "Front to Back";
        const string CcLocationModifierMetadataName = "Location Modifier";
        const string CcChannelTagTypeMetadataName = "Type";
        public const string LeftChannel = "Left";
        public const string CenterChannel = "Center";
        public const string RightChannel = "Right";
        public const string FrontLocation = "Front";
        public const string SurroundLocation = "Surround";
        public const string BackLocation = "Back";
        public const string HeightLocation = "Height";
        public const string WideLocation = "Wide";
        public const string SubwooferType = "Subwoofer";
        public const string WooferType = "Woofer";
        public const string MidrangeType = "Midrange";
        public const string TweeterType = "Tweeter";
        public const string SuperTweeterType = "Super-Tweeter";
        public const string MicrophoneType = "Microphone";

        [DataMember(Name = "Name")]
        private string _name;

        //this is just going to get serialized with the data members
        [DataMember(Name = "Values")] 
        private MetadataValueCollection _values = new MetadataValueCollection();

        [DataMember(Name = "IsHidden")]
        private bool _isHidden;

        [DataMember(Name="IsPredefined")]
        private bool _isPredefined;

        //This object is only for legacy reasons.  When non-predefined meatdata is removed, we should delete this and the "Metadata" property
        internal ChannelMetadata(string name, bool isHidden)
            :this(name, isHidden, false)
        {

        }
        //This object should only be created for predefined metadata set to not hidden.
        private ChannelMetadata(string name, bool isHidden, bool isPredefined)
        {
            // predefined metadata can only be set from here.
            // all OTHER meatdata cannot be predefined

            //It should not be possible to create one of these objects with null values...
            Name = name;
            // The flags are assigned after Name because the Name setter throws once _isPredefined
            // is true; setting it first would make predefined metadata impossible to construct.
            _isHidden = isHidden;
            _isPredefined = isPredefined;

        }

        static ChannelMetadata()
        {
            #region Define Channel Left/Right metadata
            LeftToRightData = new ChannelMetadata(CcLeftToRightMetadataName, false, true);
            // Values go through _Add because AddValue rejects predefined metadata.
            LeftToRightData._Add(new MetadataValue(LeftChannel));
            LeftToRightData._Add(new MetadataValue(CenterChannel));
            LeftToRightData._Add(new MetadataValue(RightChannel));
            #endregion

            #region Define Channel Front/Back metadata
            FrontToBackData = new ChannelMetadata(CcFrontToBackMetadataName, false, true);
            FrontToBackData._Add(new MetadataValue(FrontLocation));
            FrontToBackData._Add(new MetadataValue(SurroundLocation));
            FrontToBackData._Add(new MetadataValue(BackLocation));
            #endregion

            #region Define Channel Location Modifier metadata
            LocationModifierData = new ChannelMetadata(CcLocationModifierMetadataName, false, true);
            LocationModifierData._Add(new MetadataValue(HeightLocation));
            LocationModifierData._Add(new MetadataValue(WideLocation));
            #endregion

            #region Define Channel Type metadata
            ChannelTagTypeData = new ChannelMetadata(CcChannelTagTypeMetadataName, false, true);
            ChannelTagTypeData._Add(new MetadataValue(SubwooferType));
            ChannelTagTypeData._Add(new MetadataValue(WooferType));
            ChannelTagTypeData._Add(new MetadataValue(MidrangeType));
            ChannelTagTypeData._Add(new MetadataValue(TweeterType));
            ChannelTagTypeData._Add(new MetadataValue(SuperTweeterType));
            ChannelTagTypeData._Add(new MetadataValue(MicrophoneType));
            #endregion

            // This must run after the four static properties are assigned, because it reads them;
            // run earlier, the list would hold nulls and reading md.Name would throw.
            InitializePredefined();
        }

        /// <summary>
        /// The name of this Metadata
        /// </summary>
        public string Name
        {
            get { return _name;  }
            set
            {
                if (_isPredefined)
                    throw new InvalidOperationException("Predefined metadata cannot have its name changed.");

                if (value == null)
                    throw new ArgumentNullException();

                // On the first assignment _name is null, so Equals returns false and the change is
                // raised. Assigning the current name raises nothing.
                if (!value.Equals(_name))
                {
                    // The pending value is announced before the field changes. If a
                    // PropertyChanged handler throws, the old name is restored with its own
                    // changing/changed pair, so listeners end up seeing the name they started
                    // with.
                    OnPropertyChanging("Name", value);
                    var oldValue = _name;
                    _name = value;
                    try
                    {
                        OnPropertyChanged(() => Name);
                    }
                    catch (Exception ex)
                    {
                        OnPropertyChanging("Name", oldValue);
                    
                        _name = oldValue;
                        OnPropertyChanged(() => Name);
                        throw ex;
                    }
                }
            }
        }

        /// <summary>
        /// Indicates if this metadata is to be hidden from the user in lists of available metadata
        /// </summary>
        public bool IsHidden { get { return _isHidden; } }
        /// <summary>
        /// Indicates if this is predefined Metadata (cannot be altered and will not be removed)
        /// </summary>
        public bool IsPredefined { get { return _isPredefined; } }

        private ReadOnlyObservableCollection<MetadataValue> _valuesRO;
        /// <summary>
        /// A Collection of the predefined Metadata values stored in a simple list
        /// </summary>
        public ReadOnlyObservableCollection<MetadataValue> Values
        {
            get
            {
                // The wrapper is created on first read, not in a constructor, so it also exists on
                // instances restored by DataContractSerializer, which runs no constructors or
                // field initializers. It is a live view of _values.
                if (_valuesRO == null)
                    _valuesRO = new ReadOnlyObservableCollection<MetadataValue>(_values);


                return _valuesRO;
            }
        }

        /// <summary>
        /// Gets a Value by its name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public MetadataValue FindValue(string name)
        {
            foreach (var v in Values)
            {
                // The match is exact and case-sensitive. A null name matches nothing, so null is
                // returned.
                if (v.Name.Equals(name))
                    return v;
            }
            return null;
        }

        /// <summary>
        /// The value of this metadata named <paramref name="name"/>. A name the metadata does not
        /// have yet is added as a new value, so the result is always one of <see cref="Values"/>.
        /// </summary>
        public MetadataValue ParseMetadataValue(string name)
        {
            MetadataValue value = FindValue(name);
            if (value == null)
            {
                value = new MetadataValue(name);
                _Add(value);
            }
            return value;
        }

        /// <summary>
        /// Add a new Metadata value to this Metadata.  FrontToBack and LeftToRight cannot have new values added.
        /// </summary>
        /// <param name="name">The name of the value to add</param>
        internal void AddValue(string name)
        {
            if (name == null)
                throw new ArgumentNullException("'name' cannot be null.");

            if (IsPredefined)
                throw new InvalidOperationException("Predefined metadata cannot have new values added");

            // The comparison is case-sensitive, so "Left" and "left" can both exist.
            if (_values.Any(v => v.Name.Equals(name)))
                throw new InvalidOperationException("A value by that name already exists!");

            _Add(new MetadataValue(name));
        }

        /// <summary>
        /// Remove a value from this Metadata.
        /// </summary>
        /// <param name="name">The name of the value to remove.</param>
        /// <exception cref="InvalidOperationException">Raised if trying to remove a value from a predefined Metadata object, or if the value does not exist</exception>
        internal void RemoveValue(string name)
        {
            if (name == null)
                throw new ArgumentNullException("'name' cannot be null.");

            if (IsPredefined)
                throw new InvalidOperationException("Predefined channel Metadata cannot have values removed");

            MetadataValue val = _values.FirstOrDefault(v => v.Name.Equals(name));
            // A name that isn't present throws instead of being ignored.
            if(val == null)
                throw new InvalidOperationException("Cannot remove values from a channel that doesn't exist!");
            
            _Remove(val);
        }

        void _Add(MetadataValue value)
        {
            _values.Add(value);
        }

        void _Remove(MetadataValue value)
        {
            _values.Remove(value);
        }

        public override string ToString()
        {
            return Name;
        }


        /// <summary>Property Metadata object for Left to Right</summary>
        public static ChannelMetadata LeftToRightData { get; private set; }

        /// <summary>Property Metadata object for Front to Back</summary>
        public static ChannelMetadata FrontToBackData { get; private set; }
        
        /// <summary>Property Metadata object for Location Modifiers</summary>
        public static ChannelMetadata LocationModifierData { get; private set; }
        
        /// <summary>Property Metadata object for Types</summary>
        public static ChannelMetadata ChannelTagTypeData { get; private set; }

        /// <summary>Read-only list of predefined channel Metadata</summary>
        public static ReadOnlyCollection<ChannelMetadata> PredefinedChannelMetadata { get; protected set; }

        /// <summary>Read-only collection of reserved names - which cannot be used as names for new Metadata via API</summary>
        public static IEnumerable<string> ReservedNames { get; protected set; }

        /// <summary>
        /// A pseudo constructor that needs to be called manually whenever a channel metadata object is deserialized as part of an object tree and not directly
        /// </summary>
        protected static void InitializePredefined()
        {
            PredefinedChannelMetadata = new ReadOnlyCollection<ChannelMetadata>(new ChannelMetadata[] { LeftToRightData, FrontToBackData, LocationModifierData, ChannelTagTypeData });
            // The names are copied into a new list when this runs, e.g. "Left to Right", "Front to
            // Back", "Location Modifier" and "Type" for the four predefined objects.
            ReservedNames = new ReadOnlyCollection<string>(new List<string>(PredefinedChannelMetadata.Select(md => md.Name)));

        }

        [OnDeserialized]
        void _AfterDeserialize(StreamingContext context)
        {
            ChannelManager.AttachHandlersToCollections(this);
        }


        #region Inner Classes
        [DataContract]
        public class MetadataValueCollection : ObservableCollection<MetadataValue>
        {
            static string MetadataValueName;

            static MetadataValueCollection()
            {
                // The string PropertyChanged reports for Name is built from an expression over
                // NameBase.Name, so item_PropertyChanged compares against it rather than a
                // literal.
                var def = System.Linq.Expressions.Expression.Parameter(typeof(MetadataValue), "def");

                var expr = System.Linq.Expressions.Expression.Lambda<Func<MetadataValue, string>>(System.Linq.Expressions.Expression.Property(def, typeof(NameBase).GetMethod("get_Name")), def);

                MetadataValueName = expr.GetDynamicMemberName();
            }

            protected override void InsertItem(int index, MetadataValue item)
            {
                // Both checks are needed: ContainsName skips the item itself, so only Contains
                // catches the same instance being added twice.
                if (Contains(item))
                    throw new InvalidOperationException("This value is already in the collection.  Cannot add it again.");

                if (ContainsName(item))
                    throw new InvalidOperationException("Cannot add a value with a name matching one already in this metadata.");

                base.InsertItem(index, item);

                // The handler is attached only after the insert succeeds, so a rejected item is
                // never left subscribed.
                item.PropertyChanged += item_PropertyChanged;
            }

            protected override void RemoveItem(int index)
            {
                var itvm = this[index];
                // The handler is detached so a removed value can later take any name without this
                // collection objecting.
                itvm.PropertyChanged -= item_PropertyChanged;
                base.RemoveItem(index);
            }


            void item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                // A rename to a name another value already holds is reported by throwing from
                // inside the change notification.
                if (e.PropertyName.Equals(MetadataValueName))
                    if (ContainsName((MetadataValue)sender))
                        throw new InvalidOperationException("Cannot add a value with a name matching one already in this metadata.");
            }

            protected bool ContainsName(MetadataValue v)
            {
                // The reference check stops an item from matching its own name. The comparison is
                // ordinal and case-sensitive.
                return this.Any(m => !object.ReferenceEquals(m, v) && m.Name.Equals(v.Name));
            }

            /// <summary>
            /// Event subscriptions are not part of the serialized data, so they are attached again
            /// to every restored item.
            /// </summary>
            [OnDeserialized]
            void _AfterDeserialize(StreamingContext context)
            {
                foreach (var item in this)
                {
                    item.PropertyChanged += item_PropertyChanged;
                }
            }
        }

        [DataContract]
        public class MetadataValue : NameBase
        {
            public MetadataValue(string name)
            {
                // A null name is refused so the name comparisons in MetadataValueCollection never
                // run on a null.
                if (name == null)
                    throw new ArgumentNullException();

                _name = name;
            }

            public override string ToString()
            {
                return Name;
            }

        }
        #endregion
    }
}
