/*
 * Keeps a processing block's outgoing tags in step with its input and its channel list. The
 * constructor builds a default sink and one source point, copies the sink's tag onto that source,
 * and subscribes to changes in the backing channel list. Each later change removes the tags of
 * dropped channels from the first source point's offered tags and inserts missing ones in
 * channel-list order. Source points added while no propagation is running are marked as specially
 * tagged, and PropagateTag skips them until RemoveSpeciallyTagged clears the mark. Two serialized
 * flags can switch off either kind of propagation.
 */
namespace Lanteno.HardwareApi
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.Serialization;
    using Lanteno.Core;
    using Support;

    #endregion


    [DataContract]
    public class ProcessingBlock<T> : ProcessingBlockBase<T> where T : IDataChangeNotifier
    {
        #region Constructors

        public ProcessingBlock()
        {
            // The sink is created with a null first argument and this block as its owner.
            SetDefaultSinkConnectionPoint(new ProcessingBlockBase.ProcessingBlockSinkConnectionPoint(null, this));

            // The source point sees this collection only through a read-only wrapper. The writable
            // collection is registered alongside the point.
            ObservableCollection<ChannelTag> availablePropagatedTags = new ObservableCollection<ChannelTag>();
            SourceConnectionPoint scp = new ProcessingBlockBase.ProcessingBlockSourceConnectionPoint(
                new ReadOnlyObservableCollectionS<ChannelTag>(availablePropagatedTags), SourceMaxConnections, null, this);
            AddSourceConnectionPointAndSourceTags(scp, availablePropagatedTags);

            // This must follow registration, because PropagateTag throws ArgumentException for a
            // point not yet in SourceConnectionPoints.
            PropagateTag(scp);

            // Every later add, remove or reset of the channel list runs PropagateChannelTags
            // through this handler.
            BackingAvailableChannels.CollectionChanged +=
                new NotifyCollectionChangedEventHandler(BackingAvailableChannels_CollectionChanged);
        }

        #endregion


        #region Protected Properties

        /// <summary>
        /// When true, changes to the sink's tag are no longer copied onto the first source point.
        /// The setter raises a notification only when the value actually changes.
        /// </summary>
        protected bool RefuseConnectionPointTagPropagation
        {
            get { return _refuseConnectionPointTagPropagation; }
            set
            {
                if(value != _refuseConnectionPointTagPropagation)
                {
                    _refuseConnectionPointTagPropagation = value;
                    OnPropertyChanged(() => RefuseConnectionPointTagPropagation);
                }                
            }            
        }

        #endregion


        #region Protected Methods

        protected override void OnSinkConnectionPointTagChanged(SinkConnectionPoint source,
                                                                string oldTag)
        {
            // The base handler runs before the tag is copied, so its effects are already in place.
            base.OnSinkConnectionPointTagChanged(source, oldTag);

            if(!_refuseConnectionPointTagPropagation)
            {
                PropagateTag(SourceConnectionPoints[0]);
            }
        }

        #endregion


        #region Private Fields

        /// <summary>
        /// Persisted, so a deserialized block keeps the same setting.
        /// </summary>
        [DataMember(Name="RefuseConnectionPointTagPropagation")]
        private bool _refuseConnectionPointTagPropagation;

        #endregion


        #region Protected Properties

        /// <summary>
        /// When true, changes to the channel list leave the offered tags untouched.
        /// </summary>
        protected bool RefuseChannelTagPropagation
        {
            get { return _refuseChannelTagPropagation; }
            set
            {
                if(value != _refuseChannelTagPropagation)
                {
                    _refuseChannelTagPropagation = value;
                    OnPropertyChanged(() => RefuseChannelTagPropagation);
                }
            }
        }

        #endregion


        #region Private Methods

        private void BackingAvailableChannels_CollectionChanged(object sender,
                                                                NotifyCollectionChangedEventArgs e)
        {
            // A null NewItems or OldItems, as on a Reset, becomes an empty array. OfType skips any
            // item that is not a Channel.
            Channel[] newItems = e.NewItems == null ? new Channel[] {} : e.NewItems.OfType<Channel>().ToArray();
            Channel[] oldItems = e.OldItems == null ? new Channel[] {} : e.OldItems.OfType<Channel>().ToArray();

            PropagateChannelTags(newItems, oldItems);
        }

        #endregion


        #region Protected Methods

        /// <summary>
        /// Old tags are removed first. The whole current channel list is then walked, so any
        /// missing tag is restored, not just those of new channels. Example: offered [A,B,C], B
        /// removed and D appended, gives [A,C], then D goes in at IndexOf(C)+1 = 2, giving [A,C,D].
        /// </summary>
        protected virtual void PropagateChannelTags(IEnumerable<Channel> newChannels,
                                                    IEnumerable<Channel> oldChannels)
        {
            if(!_refuseChannelTagPropagation)
            {
                ObservableCollection<ChannelTag> propagatedChannelTags =
                    AvailablePropagatedTags(SourceConnectionPoints[0]);

                foreach(Channel c in oldChannels)
                {
                    Channel channel = c;

                    // The Contains check keeps removal of a tag that is already absent from
                    // failing.
                    if (propagatedChannelTags.Contains(channel.ChannelTag))
                    {
                        bool removed = propagatedChannelTags.Remove(channel.ChannelTag);
                        // Only checked in debug builds.
                        Debug.Assert(removed);
                    }
                }

                // Advanced for every channel, whether its tag was inserted or already present, so
                // insert positions follow list order.
                Channel previousChannel = null;

                foreach(Channel newChannel in BackingAvailableChannels)
                {
                    if(!propagatedChannelTags.Contains(newChannel.ChannelTag))
                    {
                        // Find the index at which to insert the new channel tag, based upon the 
                        // previous non-redundant channel.

                        int insertIndex = previousChannel == null
                                              ? 0
                                              : propagatedChannelTags.IndexOf(previousChannel.ChannelTag) + 1;

                        // The insert position is one past the previous channel's tag in the
                        // offered tags. With channels A, B, C where only A's tag is
                        // offered, B goes in at 1 and then C at 2.
                        propagatedChannelTags.Insert(insertIndex, newChannel.ChannelTag);
                    }

                    previousChannel = newChannel;
                }
            }
        }

        #endregion


        #region ConnectionPoints

        #region Protected Methods

        protected override void OnSourceConnectionPointAdded(SourceConnectionPoint scp)
        {
            base.OnSourceConnectionPointAdded(scp);

            // Points added during PropagateTag are treated as ordinary. Points added at any other
            // time are marked and keep whatever tag they are given.
            if(!IsPropagatingTag)
            {
                SetSpeciallyTagged(scp, true);
            }
        }

        /// <summary>
        /// Throws for a point that does not belong to this block, so a stale reference surfaces as
        /// an error instead of returning false.
        /// </summary>
        protected virtual bool IsSpeciallyTagged(SourceConnectionPoint scp)
        {
            if(!SourceConnectionPoints.Contains(scp))
            {
                throw new ArgumentException(ExceptionMessages.InvalidSourceConnectionPoint(), "scp");
            }

            return _speciallyTaggedConnectionPoints.Contains(scp);
        }

        /// <summary>
        /// A true value marks the point and a false value clears the mark. Repeating either call
        /// has no further effect.
        /// </summary>
        protected virtual void SetSpeciallyTagged(SourceConnectionPoint scp,
                                                  bool refuse)
        {
            if(!SourceConnectionPoints.Contains(scp))
            {
                throw new ArgumentException(ExceptionMessages.InvalidSourceConnectionPoint(), "scp");
            }

            if(refuse)
            {
                // Specially tag.

                if(!IsSpeciallyTagged(scp))
                {
                    _speciallyTaggedConnectionPoints.Add(scp);
                }
            }
            else
            {
                // Remove special tag.

                if(IsSpeciallyTagged(scp))
                {
                    _speciallyTaggedConnectionPoints.Remove(scp);
                }
            }
        }

        public virtual void RemoveSpeciallyTagged(SourceConnectionPoint scp)
        {
            if(!SourceConnectionPoints.Contains(scp))
            {
                throw new ArgumentException(ExceptionMessages.InvalidSourceConnectionPoint(), "scp");
            }

            if(IsSpeciallyTagged(scp))
            {
                // Once the mark is cleared, the point at once receives the sink's tag or a
                // generated one.
                SetSpeciallyTagged(scp, false);
                PropagateTag(scp);
            }
        }

        protected virtual void PropagateTag(SourceConnectionPoint scp)
        {
            if(!SourceConnectionPoints.Contains(scp))
            {
                throw new ArgumentException(ExceptionMessages.InvalidSourceConnectionPoint(), "scp");
            }

            if(!IsSpeciallyTagged(scp))
            {
                // Raised while the tag is assigned, so that any point added meanwhile is not
                // marked by OnSourceConnectionPointAdded.
                IsPropagatingTag = true;

                // The first source point mirrors the sink. Every other point gets a tag generated
                // from its index.
                if(SourceConnectionPoints.IndexOf(scp) == 0)
                {
                    PropagateSinkTag();
                }
                else
                {
                    AssignGeneratedTag(scp);
                }

                IsPropagatingTag = false;
            }
        }

        protected virtual void PropagateSinkTag()
        {
            // The first sink's SourceConnectionPointTag is copied onto the first source point.
            SourceConnectionPoints[0].ConnectionPointTag = SinkConnectionPoints[0].SourceConnectionPointTag;
        }

        protected virtual void AssignGeneratedTag(SourceConnectionPoint scp)
        {
            int scpIndex = SourceConnectionPoints.IndexOf(scp);

            // For example, the point at index 2 passes "ConnectionPoint2" together with the
            // block's runtime type.
            scp.ConnectionPointTag = ChannelManager.DefaultSourceTag(GetType(),
                                                                     @"ConnectionPoint" + scpIndex.ToString());
        }

        #endregion


        #region Serialization

        /// <summary>
        /// DataContractSerializer does not run constructors, so the subscription made in the
        /// constructor has to be made again here.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext sc)
        {
            // Hook into collection changes again.

            BackingAvailableChannels.CollectionChanged +=
                new NotifyCollectionChangedEventHandler(BackingAvailableChannels_CollectionChanged);
        }

        #endregion


        #region Private Fields

        /// <summary>
        /// Holds the points that PropagateTag must leave alone. Persisted, so the marks survive
        /// deserialization.
        /// </summary>
        [DataMember(Name="SpeciallyTaggedConnectionPoints")]
        private List<SourceConnectionPoint> _speciallyTaggedConnectionPoints = new List<SourceConnectionPoint>();

        /// <summary>
        /// True only while PropagateTag is assigning a tag.
        /// </summary>
        protected bool IsPropagatingTag;

        #endregion

        #endregion


        #region Private Fields

        /// <summary>
        /// Persisted alongside the connection-point flag.
        /// </summary>
        [DataMember(Name="RefuseChannelTagPropagation")]
        private bool _refuseChannelTagPropagation;

        #endregion
    }
}
