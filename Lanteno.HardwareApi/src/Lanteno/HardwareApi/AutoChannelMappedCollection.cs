/*
 * Keeps a minimum number of items mapped to each available channel, creating new items whenever
 * channels are added or the minimum changes. Channel additions reach ApplyChannelChange through a
 * handler on AvailableChannels, and changing the minimum re-runs the same top-up over every
 * current channel. Items are only ever created here, never removed. The handler must be attached
 * again after deserialization, and a minimum above one rules out Manual and Custom mapping modes.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization;
using Support;


#endregion

namespace Lanteno.HardwareApi
{
    /// <summary>
    ///     Represents a collection of elements that are mapped to a channel, while the physical channels aren't physically bound by the element collection.
    /// </summary>
    /// <typeparam name="T">
    ///     Elements being stored in the collection
    /// </typeparam>
    [DataContract]
    public class AutoChannelMappedCollection<T> : ChannelMappedCollection<T> where T : IDataChangeNotifier
    {
        /// <summary>
        ///     Initializes a new instance of this class.
        /// </summary>
        public AutoChannelMappedCollection() : this(1) { }

        /// <summary>
        /// Starts at -1 so that the constructor's assignment of any other value differs from it and
        /// runs the initial top-up.
        /// </summary>
        [DataMember(Name = "MinimumNumberOfItemsPerChannel")]
        private int _minimumNumberOfItemsPerChannel = -1;

        /// <summary>
        ///     Initializes a new instance of this class.
        /// </summary>
        public AutoChannelMappedCollection(int minimumNumberOfItemsPerChannel)
        {
            // Runs the top-up before the handler below is attached, so channels already present
            // get their items once.
            MinimumNumberOfItemsPerChannel = minimumNumberOfItemsPerChannel;
            AvailableChannels.CollectionChanged += ChannelsCollectionChanged;
        }

        /// <summary>
        ///     Initializes a new instance of this class.
        /// </summary>
        public AutoChannelMappedCollection(AutoChannelMappedCollection<T> autoChannelMappedCollection)
            : base(autoChannelMappedCollection)
        {
            // The base copy runs first, so this top-up only adds items for channels that the
            // copied items leave below the minimum.
            MinimumNumberOfItemsPerChannel = autoChannelMappedCollection.MinimumNumberOfItemsPerChannel;
            AvailableChannels.CollectionChanged += ChannelsCollectionChanged;
        }

        /// <summary>
        /// Only Add is handled: Remove, Replace, Move and Reset all become Remove, which
        /// ApplyChannelChange ignores. A null NewItems or OldItems is treated as an empty array.
        /// </summary>
        private void ChannelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var newItems = e.NewItems == null ? new Channel[0] : e.NewItems.OfType<Channel>().ToArray();
            var oldItems = e.OldItems == null ? new Channel[0] : e.OldItems.OfType<Channel>().ToArray();
            var eventAction = e.Action == NotifyCollectionChangedAction.Add
                                  ? ChannelUpdateKind.Add
                                  : ChannelUpdateKind.Remove;

            ApplyChannelChange(newItems, oldItems, eventAction);
        }

        /// <summary>
        ///     Represents the minimum number of items to be mapped to the number of available channels.
        /// </summary>
        public int MinimumNumberOfItemsPerChannel
        {
            get { return _minimumNumberOfItemsPerChannel; }
            set
            {
                if (_minimumNumberOfItemsPerChannel != value)
                {
                    _minimumNumberOfItemsPerChannel = value;
                    // None is passed so that ApplyChannelChange treats every current channel as
                    // new and adds what each one lacks.
                    ApplyChannelChange(AvailableChannels, new Channel[0], ChannelUpdateKind.None);
                    OnPropertyChanged(() => MinimumNumberOfItemsPerChannel);
                }
            }
        }

        /// <summary>
        /// Does nothing for Remove; for any other kind, each new channel is topped up to the
        /// minimum.
        /// </summary>
        protected virtual void ApplyChannelChange(IEnumerable<Channel> newItems, IEnumerable<Channel> oldItems,
                                       ChannelUpdateKind eventAction)
        {
            if (eventAction != ChannelUpdateKind.Remove)
            {
                foreach (var newChannel in newItems)
                {
                    var targetChannel = newChannel;
                    var minimumItemsPerChannel = _minimumNumberOfItemsPerChannel;
                    var sum = this.GetChannelOwners()
                        .Where(channelMappable => channelMappable.Channels.Matches(targetChannel))
                        .Count();

                    // With a minimum of 3 and one owner whose channels match, two items are
                    // created. A negative or zero result creates nothing, so lowering the minimum
                    // leaves extra items in place.
                    var amountToMap = minimumItemsPerChannel - sum;
                    for (var i = 0; i < amountToMap; i++)
                    {
                        // Each created item is bound to this one channel only.
                        CreateMappedObject(new ChannelCollection(new[] { targetChannel }));
                    }
                }
            }
        }

        public override MappingMode ChannelMappingMode
        {
            get { return base.ChannelMappingMode; }
            set
            {
                if (value == MappingMode.Manual || value == MappingMode.Custom)
                {
                    // Only a minimum above one is rejected; setting the minimum after the mode is
                    // not checked here.
                    if (_minimumNumberOfItemsPerChannel > 1)
                    {
                        throw new ArgumentException(ResourceStrings.GetString(2076));
                    }
                }

                base.ChannelMappingMode = value;
            }
        }

        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            // DataContract deserialization does not run constructors, so the subscription they
            // make has to be restored here.
            AvailableChannels.CollectionChanged += ChannelsCollectionChanged;
        }

        public static DataFactory CreateFactory(int minimumNumberOfItemsPerChannel, bool option)
        {
            // The minimum is added as the only constructor argument; option is passed through
            // unchanged.
            var factory = new DataFactory(typeof(AutoChannelMappedCollection<T>), new object[0], option);
            factory.AddArgument(minimumNumberOfItemsPerChannel);
            return factory;
        }

        [FactoryMethod]
        public static IDataManager CreateDataManager3(DataFactory factory)
        {
            // With a null factory, falls back to a minimum of 1 and option false.
            return new DefaultDataManager<AutoChannelMappedCollection<T>>(factory ?? CreateFactory(1, false));
        }
    }
}
