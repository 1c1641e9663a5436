using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization;
using Lanteno.Core;
using Support;

namespace Lanteno.HardwareApi
{
    /// <summary>
    /// Holds the channel tags, connection point tags and channel metadata of the system, and hands
    /// out the one <see cref="Channel"/> for each pair of tags. One instance is current for the
    /// process (<see cref="CurrentInstance"/>); the static members work on it.
    /// </summary>
    [DataContract]
    public class ChannelManager : NotifyPropertyChangedBase
    {
        [DataMember(Name = "ChannelTags")]
        private ObservableCollection<ChannelTag> _channelTags;

        [DataMember(Name = "ConnectionPointTags")]
        private ObservableCollection<ConnectionPointTag> _connectionPointTags;

        [DataMember(Name = "ChannelMetadata")]
        private ObservableCollection<ChannelMetadata> _channelMetadata;

        /// <summary>
        /// The channels handed out so far. Not serialized: channels are rebuilt from their tags.
        /// </summary>
        private List<Channel> _channels;

        private ReadOnlyObservableCollectionS<ChannelTag> _channelTagCollection;
        private ReadOnlyObservableCollectionS<ChannelMetadata> _channelMetadataCollection;

        /// <summary>
        /// Starts with the predefined channel tags and metadata. The predefined connection point
        /// tags are hidden and so are not held here.
        /// </summary>
        public ChannelManager()
        {
            _channelTags = new ObservableCollection<ChannelTag>(ChannelTag.PredefinedChannelTags);
            _connectionPointTags = new ObservableCollection<ConnectionPointTag>();
            _channelMetadata = new ObservableCollection<ChannelMetadata>(ChannelMetadata.PredefinedChannelMetadata);
            foreach (ChannelMetadata metadata in _channelMetadata)
            {
                AttachMetadataHandlers(metadata);
            }
        }

        /// <summary>
        /// The manager the static members work on.
        /// </summary>
        public static ChannelManager CurrentInstance { get; set; }

        public ReadOnlyObservableCollectionS<ChannelTag> ChannelTagCollection
        {
            get
            {
                if (_channelTagCollection == null)
                {
                    _channelTagCollection = new ReadOnlyObservableCollectionS<ChannelTag>(_channelTags);
                }
                return _channelTagCollection;
            }
        }

        public ReadOnlyObservableCollectionS<ChannelMetadata> ChannelMetadataCollection
        {
            get
            {
                if (_channelMetadataCollection == null)
                {
                    _channelMetadataCollection = new ReadOnlyObservableCollectionS<ChannelMetadata>(_channelMetadata);
                }
                return _channelMetadataCollection;
            }
        }

        #region Static members on the current instance

        /// <summary>
        /// Finds the channel tag and the connection point tag of the given names in the current
        /// manager (the first of each name; predefined connection point tags count too). A tag
        /// that is not there yet is created, with <paramref name="isHidden"/>, and added.
        /// </summary>
        public static Tuple<ChannelTag, ConnectionPointTag> GetChannelsByTags(string channelTagName, string connectionPointTagName, bool isHidden = true)
        {
            ChannelManager manager = GetCurrentInstance();
            return Tuple.Create(manager.FindOrAddChannelTag(channelTagName, isHidden),
                                manager.FindOrAddConnectionPointTag(connectionPointTagName, typeof(ConnectionPointTag), isHidden));
        }

        /// <summary>
        /// The channel of a channel tag and a connection point tag. The same pair always gives the
        /// same channel instance.
        /// </summary>
        public static Channel GetChannels(Tuple<ChannelTag, ConnectionPointTag> tags)
        {
            if (tags == null)
            {
                throw new ArgumentNullException("tags");
            }
            ChannelManager manager = GetCurrentInstance();
            if (manager._channels == null)
            {
                manager._channels = new List<Channel>();
            }
            Channel channel = manager._channels.FirstOrDefault(c => ReferenceEquals(c.ChannelTag, tags.Item1) && ReferenceEquals(c.ConnectionPointTag, tags.Item2));
            if (channel == null)
            {
                channel = new Channel(tags.Item1, tags.Item2);
                manager._channels.Add(channel);
            }
            return channel;
        }

        /// <summary>
        /// The connection point tag that a block of type <paramref name="clientType"/> gives a
        /// source connection point by default: the current manager's tag of that name and client
        /// type, created and added when missing.
        /// </summary>
        public static ConnectionPointTag DefaultSourceTag(Type clientType, string name)
        {
            ChannelManager manager = CurrentInstance;
            if (manager == null)
            {
                return new ConnectionPointTag(name, clientType, false);
            }
            return manager.FindOrAddConnectionPointTag(name, clientType, false);
        }

        /// <summary>
        /// Checks a channel tag that was read back: each value it holds for a metadata known to the
        /// system must be one of that metadata's values.
        /// </summary>
        public static void ValidateChannelMetadata(ChannelTag tag)
        {
            if (tag == null)
            {
                throw new ArgumentNullException("tag");
            }
            IEnumerable<ChannelMetadata> metadata = ChannelMetadata.PredefinedChannelMetadata;
            if (CurrentInstance != null)
            {
                metadata = metadata.Union(CurrentInstance._channelMetadata);
            }
            foreach (ChannelMetadata md in metadata)
            {
                ChannelMetadata.MetadataValue value = tag.GetMetadataValue(md);
                if (value != null && !md.Values.Contains(value))
                {
                    throw new InvalidOperationException(string.Format("Channel tag '{0}' holds a value that metadata '{1}' does not have.", tag.Name, md.Name));
                }
            }
        }

        /// <summary>
        /// Lets the current manager follow the values of a metadata that was read back, so that a
        /// value taken away is also taken from the tags that held it.
        /// </summary>
        public static void AttachHandlersToCollections(ChannelMetadata metadata)
        {
            if (CurrentInstance != null)
            {
                CurrentInstance.AttachMetadataHandlers(metadata);
            }
        }

        /// <summary>
        /// Adds a connection point tag that was read back to the current manager, unless it is
        /// hidden or predefined or the manager already holds it.
        /// </summary>
        public static void InformChannelManagerOfUserCreatedConnectionPoint(ConnectionPointTag connectionPointTag)
        {
            ChannelManager manager = CurrentInstance;
            if (manager == null || connectionPointTag.IsHidden || connectionPointTag.IsPredefined)
            {
                return;
            }
            if (!manager._connectionPointTags.Contains(connectionPointTag))
            {
                manager._connectionPointTags.Add(connectionPointTag);
            }
        }

        #endregion

        private static ChannelManager GetCurrentInstance()
        {
            if (CurrentInstance == null)
            {
                throw new InvalidOperationException("No channel manager is current.");
            }
            return CurrentInstance;
        }

        private ChannelTag FindOrAddChannelTag(string name, bool isHidden)
        {
            ChannelTag tag = _channelTags.FirstOrDefault(t => t.Name == name);
            if (tag == null)
            {
                tag = new ChannelTag(new Dictionary<ChannelMetadata, string>(), name, name, isHidden);
                _channelTags.Add(tag);
            }
            return tag;
        }

        private ConnectionPointTag FindOrAddConnectionPointTag(string name, Type clientType, bool isHidden)
        {
            ConnectionPointTag tag = _connectionPointTags.Concat(ConnectionPointTag.PredefinedConnectionPointTags)
                                                         .FirstOrDefault(t => t.Name == name && t.ClientType == clientType);
            if (tag == null)
            {
                tag = new ConnectionPointTag(name, clientType, isHidden);
                _connectionPointTags.Add(tag);
            }
            return tag;
        }

        private void AttachMetadataHandlers(ChannelMetadata metadata)
        {
            ((INotifyCollectionChanged)metadata.Values).CollectionChanged += (sender, e) => OnMetadataValuesChanged(metadata, e);
        }

        private void OnMetadataValuesChanged(ChannelMetadata metadata, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems == null)
            {
                return;
            }
            foreach (ChannelTag tag in _channelTags.Where(t => !t.IsPredefined))
            {
                ChannelMetadata.MetadataValue value = tag.GetMetadataValue(metadata);
                if (value != null && e.OldItems.Contains(value))
                {
                    tag.SetMetadataValue(metadata, null);
                }
            }
        }

        /// <summary>
        /// A manager read back is the one the tags read after it belong to, so it becomes current;
        /// the microphone flags, which are not serialized, are worked out again for its tags.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            foreach (ChannelMetadata metadata in _channelMetadata)
            {
                AttachMetadataHandlers(metadata);
            }
            CurrentInstance = this;
            AutoInvokeAttribute.InvokeAttributedMethods(typeof(ChannelTag));
        }
    }
}
