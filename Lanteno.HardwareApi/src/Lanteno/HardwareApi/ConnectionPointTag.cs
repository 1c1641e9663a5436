using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using Support;

using App;
namespace Lanteno.HardwareApi
{
    /// <summary>
    /// A class used for category connection points.
    /// </summary>
    [DataContract()]
    public class ConnectionPointTag : NotifyPropertyChangingImpl, IEquatable<ConnectionPointTag>, INamedItem
    {
        #region - Default property values -

        private const string DEFAULT = "Default";

        private const string INPUT_PRIVATE = "Input";

        private const string OUTPUT_PRIVATE = "Output";

        private const string PRESET_ALL_PRIVATE = "All";

        #endregion - Default property values -

        /// <summary>
        /// Internal constructor to prevent user code from instantiating
        /// an instance of this class.
        /// </summary>
        /// <param name="name">The name of the connection point tag.</param>
        /// <param name="clientType">The type of the client that will own an instance
        /// of a bus bearing this connection point tag.</param>
        /// <param name="isHidden">Pass true for connection point tags such as the
        /// <see cref="DefaultConnectionPointTag"/> that are not added directly 
        /// to the <see cref="ChannelManager"/>.</param>
        /// <exception cref="System.ArgumentNullException">If any of the pararmeters are null.</exception>
        internal ConnectionPointTag(string name, Type clientType, Boolean isHidden)
            : this(name, clientType, isHidden, false)
        {
            //I don't want to expose the constructor with an isPredefined parameter in the ctor so I am exposing
            //this in this manner to protect users from creating predefined connection points of their own.
        }

        /// <summary>
        /// Private constructor to prevent user code from instantiating
        /// an instance of this class.
        /// </summary>
        /// <param name="name">The name of the connection point tag.</param>
        /// <param name="clientType">The type of the client that will own an instance
        /// of a bus bearing this connection point tag.</param>
        /// <param name="isHidden">Pass true for connection point tags such as the
        /// <see cref="DefaultConnectionPointTag"/> that are not added directly 
        /// to the <see cref="ChannelManager"/>.</param>
        /// <param name="isPredefined">Pass true for the connection point tags that are
        /// system defined; otherwise, false.</param>
        /// <exception cref="System.ArgumentNullException">If any of the pararmeters are null.</exception>
        private ConnectionPointTag(string name, Type clientType, Boolean isHidden, Boolean isPredefined)
        {
            // The name is later compared with _name.Equals in the Name setter, so it must never be
            // null.
            if (name == null || clientType == null)
            {
                throw new ArgumentNullException();
            }

            //using the _backingFields will prevent us from
            //unnecessarily raising NPC events
            _name = name;
            // Set through the fields so construction raises no change events.
            _clientType = clientType;
            _isHidden = isHidden;
            _isPredefined = isPredefined;
        }

        /// <summary>
        /// static constructor to initialize predefined properties and value
        /// </summary>
        static ConnectionPointTag()
        {
            // Create the default connection point tag.
            DefaultConnectionPointTag = new ConnectionPointTag(DEFAULT,
                                                               typeof(ConnectionPointTag),
                                                               true,
                                                               true);

            // Create the default input connection point tag.
            DefaultInputConnectionPointTag = new ConnectionPointTag(Localizer.Localize(INPUT_PRIVATE),
                                                                    typeof(ConnectionPointTag),
                                                                    true,
                                                                    true);

            // Create the default output connection point tag.
            DefaultOutputConnectionPointTag = new ConnectionPointTag(Localizer.Localize(OUTPUT_PRIVATE),
                                                                     typeof(ConnectionPointTag),
                                                                     true,
                                                                     true);

            // Create the all connection point tag.
            AllConnectionPointsTag = new ConnectionPointTag(Localizer.Localize(PRESET_ALL_PRIVATE),
                                                            typeof(ConnectionPointTag),
                                                            true,
                                                            true);

            // Must run after the four tags above exist; the collection and name list read them,
            // and a null entry would fail when Name is read.
            InitializePredefinedTags();
        }

        /// <summary>
        /// Initializes the list of predefined connection point tags and
        /// the list of reserved names.
        /// </summary>
        protected static void InitializePredefinedTags()
        {
            // The list of all predefined connection point tags
            PredefinedConnectionPointTags = new ReadOnlyCollection<ConnectionPointTag>(
                new ConnectionPointTag[]
                {
                    DefaultConnectionPointTag,
                    DefaultInputConnectionPointTag,
                    DefaultOutputConnectionPointTag,
                    AllConnectionPointsTag
                });

            //This is the List/ReadOnly version of the PredefinedConnectionPointTags collection
            ReservedNames = new ReadOnlyCollection<string>(PredefinedConnectionPointTags.Select(cpt => cpt.Name).ToList());
        }

        #region - Private fields -

        /// <summary>
        /// The backing fields are serialized directly as data members.
        /// </summary>
        [DataMember(Name = "Name")]
        protected string _name = null;

        /// <summary>
        /// The client type is serialized with the tag.
        /// </summary>
        [DataMember(Name = "ClientType")]
        protected Type _clientType = null;

        [DataMember(Name = "IsHidden")]
        protected bool _isHidden = false;

        [DataMember(Name = "IsPredefined")]
        protected bool _isPredefined = false;

        #endregion

        #region - Properties -

        /// <summary>
        /// The user friendly name of the connection point tag.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                // Setting the same name raises no events.
                if (!_name.Equals(value))
                {
                    // The changing notification is raised before the field changes; a handler that
                    // throws here leaves the name untouched.
                    OnPropertyChanging(() => Name, value);

                    var oldValue = _name;
                    _name = value;

                    // If a changed handler throws, the old name is restored with a full
                    // changing/changed pair so listeners see the rollback, then the exception is
                    // rethrown.
                    try
                    {
                        OnPropertyChanged(() => Name);
                    }
                    catch (Exception e)
                    {
                        OnPropertyChanging(() => Name, oldValue);

                        _name = oldValue;

                        OnPropertyChanged(() => Name);

                        // Rethrowing the caught variable resets the exception's stack trace to
                        // this line.
                        throw e;
                    }
                }
            }
        }

        public Type ClientType
        {
            get
            {
                return _clientType;
            }
            protected set
            {
                // Reference comparison on Type; assigning the same type raises no events.
                if (value != _clientType)
                {
                    OnPropertyChanging(() => ClientType, value);

                    _clientType = value;

                    OnPropertyChanged(() => ClientType);
                }
            }
        }

        /// <summary>
        /// Gets a value that determines whether this instance is hidden.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is hidden; otherwise, <c>false</c>.
        /// </value>
        public Boolean IsHidden
        {
            get
            {
                return _isHidden;
            }
        }

        /// <summary>
        /// Gets a value that determines whether this instance is a predefined
        /// part of the API (<see cref="IsPredefined"/> = true)
        /// or user defined (<see cref="IsPredefined"/> = false)
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is predefined; otherwise, <c>false</c>.
        /// </value>
        public Boolean IsPredefined
        {
            get
            {
                return _isPredefined;
            }
        }
        #endregion - Properties -

        #region - Object method overrides -

        /// <summary>
        /// Equality compares by name and the tag comparer, and the hash is taken from the name, so
        /// equal tags hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return _name == null ? 0 : _name.GetHashCode();
        }

        #endregion

        #region - IEquatable<ConnectionPointTag> implementation

        /// <summary>
        /// Two ConnectionPointTags are equal when their <see cref="Name"/>s
        /// are equal and the tag comparer considers them equivalent.
        /// </summary>
        /// <param name="other">The <see cref="ConnectionPointTag"/> to compare against.</param>
        /// <returns>True if the tags are equal; otherwise, false.</returns>
        public bool Equals(ConnectionPointTag other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (((object)other) == null)
            {
                return false;
            }

            // Ordinal string comparison; names differing only in case are different tags.
            if (this.Name != other.Name)
            {
                return false;
            }

            return TagComparer.AreEquivalent(this, other);
        }
        #endregion

        #region - AnyType methods -

        /// <summary>
        /// Determines if this connection point tag matches <paramref name="other"/>.
        /// </summary>
        /// <param name="other">
        /// The <see cref="ConnectionPointTag"/> to compare against.
        /// </param>
        /// <returns>True if these connection point tags are compatible; otherwise, false.</returns>
        public bool Matches(ConnectionPointTag other)
        {
            // The all connection point tag only matches itself as far as
            // equality is concerned. However, when checking for compatibility,
            // we must respect its origin as an *all* connection point.

            if (Equals(AllConnectionPointsTag) || other.Equals(AllConnectionPointsTag))
            {
                // Either side being the all tag makes them compatible, regardless of the other
                // side; other must not be null or this throws.
                return true;
            }

            // Otherwise compatibility is plain equality.
            return Equals(other);
        }

        #endregion

        #region - Static UtilityConnectionPoints -

        /// <summary>
        /// Gets the default <see cref="ConnectionPointTag"/>
        /// </summary>
        /// <value>The default.</value>
        [NamedValue("DefaultConnectionPointTag")]
        public static ConnectionPointTag DefaultConnectionPointTag { get; protected set; }

        /// <summary>
        /// Gets the default input <see cref="ConnectionPointTag"/>
        /// </summary>
        /// <value>The default input.</value>
        [NamedValue("DefaultInputConnectionPointTag")]
        public static ConnectionPointTag DefaultInputConnectionPointTag { get; protected set; }

        /// <summary>
        /// Gets the default output <see cref="ConnectionPointTag"/>
        /// </summary>
        /// <value>The default output.</value>
        [NamedValue("DefaultOutputConnectionPointTag")]
        public static ConnectionPointTag DefaultOutputConnectionPointTag { get; protected set; }

        /// <summary>
        /// Gets the all <see cref="ConnectionPointTag"/>
        /// </summary>
        /// <value>The all.</value>
        [NamedValue("AllConnectionPointsTag")]
        public static ConnectionPointTag AllConnectionPointsTag { get; protected set; }

        /// <summary>
        /// Readonly list of predefined connection point tags that are used in
        /// the system.
        /// </summary>
        [NamedValue("PredefinedConnectionPointTags")]
        public static ReadOnlyCollection<ConnectionPointTag> PredefinedConnectionPointTags { get; protected set; }

        /// <summary>
        /// Readonly list of reserved values/strings that are used in the API for validation
        /// </summary>
        [NamedValue("ReservedNames")]
        public static IEnumerable<string> ReservedNames { get; protected set; }

        #endregion

        #region - Serialization -
        /// <summary>
        /// A callback method that is invoked after the object has been deserialized.
        /// </summary>
        /// <param name="context">The context of the serialized structure.</param>
        [OnDeserialized()]
        private void onDeserialized(StreamingContext context)
        {
            // Each deserialized tag, including copies of predefined ones, is reported to the
            // channel manager.
            ChannelManager.InformChannelManagerOfUserCreatedConnectionPoint(this);
        }
        #endregion
    }
}
