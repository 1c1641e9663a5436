/*
 * Keeps the state a channel-mapped value collection shares with its mapping source: the mapping
 * mode and its lock, an editable flag, and the channels items may be mapped to. Callers feed
 * available channels through AddChannels and RemoveChannels, and the items themselves come from
 * BackingCollection, seen only as IChannelHolder. Subclasses supply creation, lookup, add and
 * remove by key. ResetMapping empties every holder's ChannelCollection through
 * CloneChannelCollection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using Support;

namespace Lanteno.HardwareApi
{
    /// <summary>
    /// A value collection whose items are mapped to channels: it keeps the channels available for
    /// mapping (given to it through AddChannels/RemoveChannels) and the mapping mode.
    /// </summary>
    [DataContract]
    public abstract class ChannelMappedCollectionBase : ValueCollectionBase, IChannelMappingSource
    {
        [DataMember(Name = "ChannelMappingMode")]
        private MappingMode _channelMappingMode;

        [DataMember(Name = "IsChannelMappingModeLocked")]
        private bool _isChannelMappingModeLocked;

        [DataMember(Name = "IsEditable")]
        private bool _isEditable = true;

        /// <summary>
        /// Serialized with the collection. AddChannels keeps each channel in it at most once.
        /// </summary>
        [DataMember(Name = "AvailableChannels")]
        private ObservableCollection<Channel> _availableChannels = new ObservableCollection<Channel>();

        /// <summary>
        /// Not serialized; the read-only wrapper is created on the first read of AvailableChannels.
        /// </summary>
        private ReadOnlyObservableCollectionS<Channel> _availableChannelsReadOnly;

        protected ChannelMappedCollectionBase()
        {
        }

        /// <summary>
        /// How items are mapped to channels. Cannot be changed while the mode is locked.
        /// </summary>
        public virtual MappingMode ChannelMappingMode
        {
            get { return _channelMappingMode; }
            set
            {
                // The lock is checked before the value is compared, so while locked even setting
                // the current mode throws.
                if (_isChannelMappingModeLocked)
                {
                    throw new InvalidOperationException("The channel mapping mode is locked.");
                }
                // Only a real change raises the property change.
                if (value != _channelMappingMode)
                {
                    _channelMappingMode = value;
                    OnPropertyChanged(() => ChannelMappingMode);
                }
            }
        }

        public bool IsChannelMappingModeLocked
        {
            get { return _isChannelMappingModeLocked; }
            protected set
            {
                if (value != _isChannelMappingModeLocked)
                {
                    _isChannelMappingModeLocked = value;
                    OnPropertyChanged(() => IsChannelMappingModeLocked);
                }
            }
        }

        public bool IsEditable
        {
            get { return _isEditable; }
            protected set
            {
                if (value != _isEditable)
                {
                    _isEditable = value;
                    OnPropertyChanged(() => IsEditable);
                }
            }
        }

        /// <summary>
        /// The channels the items can be mapped to.
        /// </summary>
        public ReadOnlyObservableCollectionS<Channel> AvailableChannels
        {
            get
            {
                if (_availableChannelsReadOnly == null)
                {
                    _availableChannelsReadOnly = new ReadOnlyObservableCollectionS<Channel>(_availableChannels);
                }
                return _availableChannelsReadOnly;
            }
        }

        public void AddChannels(ReadOnlyObservableCollectionS<Channel> channels)
        {
            foreach (Channel channel in channels)
            {
                // Uses Channel equality to skip channels already held: adding {A, B} while A is
                // held adds only B.
                if (!_availableChannels.Contains(channel))
                {
                    _availableChannels.Add(channel);
                }
            }
        }

        public void RemoveChannels(ReadOnlyObservableCollectionS<Channel> channels)
        {
            foreach (Channel channel in channels)
            {
                // A channel that is not held is skipped without error.
                _availableChannels.Remove(channel);
            }
        }

        /// <summary>
        /// The items, as the holders of their channels.
        /// </summary>
        public IEnumerable<IChannelHolder> GetChannelOwners()
        {
            // Items that do not implement IChannelHolder are left out, so this can yield fewer
            // owners than the collection holds.
            return BackingCollection.OfType<IChannelHolder>();
        }

        /// <summary>
        /// Takes every item's channel assignment away.
        /// </summary>
        public void ResetMapping()
        {
            // The owners are copied to a list first, so the enumeration is not running over the
            // backing collection while the channel collections change.
            foreach (IChannelHolder owner in GetChannelOwners().ToList())
            {
                // Cloning an empty collection clears the listed channels and both tag sets and
                // turns AllChannels off, so the holder matches no channel.
                owner.Channels.CloneChannelCollection(new ChannelCollection());
            }
        }

        public abstract bool CanCreateNew { get; }

        public abstract IChannelHolder CreateNew();

        public abstract IChannelHolder CreateNew(ChannelCollection channels);

        public abstract bool Contains(object key);

        public abstract IChannelHolder Get(object key);

        public abstract bool Remove(object key);

        public abstract void Add(object key);

        /// <summary>
        /// Enumerating as IChannelHolder yields the same owners as GetChannelOwners.
        /// </summary>
        IEnumerator<IChannelHolder> IEnumerable<IChannelHolder>.GetEnumerator()
        {
            return GetChannelOwners().GetEnumerator();
        }
    }
}
