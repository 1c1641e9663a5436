using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization;
using Support;

namespace Lanteno.HardwareApi
{
    /// <summary>
    /// The channels something applies to: the channels listed, every channel whose tags are among
    /// the matched channel and connection point tags, or, with AllChannels on, every channel.
    /// Changes of any part are raised as data changes whose original source is the part that
    /// changed (this collection for its channels).
    /// </summary>
    [DataContract]
    public class ChannelCollection : NotifyValueChangedImpl, IEnumerable<Channel>, INotifyCollectionChanged, IRefreshable
    {
        [DataMember(Name = "Channels")]
        private ObservableCollection<Channel> _channels;

        [DataMember(Name = "MatchedChannelTags")]
        private ObservableCollection<ChannelTag> _matchedChannelTags;

        [DataMember(Name = "MatchedConnectionPointTags")]
        private ObservableCollection<ConnectionPointTag> _matchedConnectionPointTags;

        [DataMember(Name = "AllChannels")]
        private Parameter<bool> _allChannels;

        public ChannelCollection()
            : this(Enumerable.Empty<Channel>())
        {
        }

        public ChannelCollection(IEnumerable<Channel> channels)
        {
            _channels = new ObservableCollection<Channel>(channels);
            _matchedChannelTags = new ObservableCollection<ChannelTag>();
            _matchedConnectionPointTags = new ObservableCollection<ConnectionPointTag>();
            _allChannels = new Parameter<bool>(false);
            AttachHandlers();
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// When on, the collection matches every channel.
        /// </summary>
        public Parameter<bool> AllChannels
        {
            get { return _allChannels; }
        }

        /// <summary>
        /// A channel whose channel tag matches one of these (and whose connection point matches
        /// one of <see cref="MatchedConnectionPointTags"/>, when any are given) is matched.
        /// </summary>
        public ObservableCollection<ChannelTag> MatchedChannelTags
        {
            get { return _matchedChannelTags; }
        }

        /// <summary>
        /// A channel whose connection point matches one of these (and whose channel tag matches one
        /// of <see cref="MatchedChannelTags"/>, when any are given) is matched.
        /// </summary>
        public ObservableCollection<ConnectionPointTag> MatchedConnectionPointTags
        {
            get { return _matchedConnectionPointTags; }
        }

        /// <summary>
        /// True when the collection can match more than one channel.
        /// </summary>
        public bool MatchesMultipleChannels
        {
            get
            {
                return _allChannels.Value
                    || _matchedChannelTags.Count > 0
                    || _matchedConnectionPointTags.Count > 0
                    || _channels.Count > 1;
            }
        }

        /// <summary>
        /// Determines whether <paramref name="channel"/> belongs to this collection.
        /// </summary>
        public bool Matches(Channel channel)
        {
            if (channel == null)
            {
                return false;
            }
            if (_allChannels.Value)
            {
                return true;
            }
            if (_channels.Any(c => c.Matches(channel)))
            {
                return true;
            }
            // Empty tag sets match nothing by themselves; one empty set next to a filled one
            // leaves that side unrestricted.
            if (_matchedChannelTags.Count == 0 && _matchedConnectionPointTags.Count == 0)
            {
                return false;
            }
            return (_matchedChannelTags.Count == 0 || _matchedChannelTags.Any(t => t.MatchesTag(channel.ChannelTag)))
                && (_matchedConnectionPointTags.Count == 0 || _matchedConnectionPointTags.Any(t => t.Matches(channel.ConnectionPointTag)));
        }

        /// <summary>
        /// True when the two collections share a channel tag, or either matches all channels.
        /// </summary>
        public bool IsChannelTagOverlap(ChannelCollection other)
        {
            if (other == null)
            {
                return false;
            }
            if (_allChannels.Value || other._allChannels.Value)
            {
                return true;
            }
            var theirs = other.ChannelTags().ToList();
            return ChannelTags().Any(mine => theirs.Any(tag => mine.MatchesTag(tag)));
        }

        /// <summary>
        /// Makes this collection a copy of <paramref name="source"/>: its channels, tag sets and
        /// AllChannels setting.
        /// </summary>
        public void CloneChannelCollection(ChannelCollection source)
        {
            CollectionHelper.ClearItems(_channels);
            foreach (Channel channel in source._channels)
            {
                _channels.Add(channel);
            }
            CollectionHelper.ClearItems(_matchedChannelTags);
            foreach (ChannelTag tag in source._matchedChannelTags)
            {
                _matchedChannelTags.Add(tag);
            }
            CollectionHelper.ClearItems(_matchedConnectionPointTags);
            foreach (ConnectionPointTag tag in source._matchedConnectionPointTags)
            {
                _matchedConnectionPointTags.Add(tag);
            }
            _allChannels.Value = source._allChannels.Value;
        }

        /// <summary>
        /// Tells listeners to read the collection again.
        /// </summary>
        public void Refresh()
        {
            OnChannelsChanged(_channels, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public IEnumerator<Channel> GetEnumerator()
        {
            return _channels.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private IEnumerable<ChannelTag> ChannelTags()
        {
            return _channels.Select(c => c.ChannelTag).Concat(_matchedChannelTags);
        }

        private void AttachHandlers()
        {
            _channels.CollectionChanged += OnChannelsChanged;
            _matchedChannelTags.CollectionChanged += OnTagsChanged;
            _matchedConnectionPointTags.CollectionChanged += OnTagsChanged;
            _allChannels.DataChanged += OnAllChannelsChanged;
        }

        private void OnChannelsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var handler = CollectionChanged;
            if (handler != null)
            {
                handler(this, e);
            }
            RaiseValueChanged(this, new CollectionChangeInfo(e));
        }

        /// <summary>
        /// A change of a tag set changes which channels match, so the collection is announced as
        /// reset; the data change names the tag set.
        /// </summary>
        private void OnTagsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var handler = CollectionChanged;
            if (handler != null)
            {
                handler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
            RaiseValueChanged(sender, new CollectionChangeInfo(e));
        }

        private void OnAllChannelsChanged(object sender, ValueChangedEventArgs e)
        {
            RaiseValueChanged(sender, e);
        }

        /// <summary>
        /// Deserialization runs no constructor, so the handlers are attached again here.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            AttachHandlers();
        }
    }
}
