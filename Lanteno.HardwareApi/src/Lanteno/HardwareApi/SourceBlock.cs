using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using Lanteno.Core;
using Support;

namespace Lanteno.HardwareApi
{
    /// <summary>
    /// Processing blocks that are <see cref="Block"/>s that allow information to facilitated out of the diagram.
    /// A block that represents a <see cref="SourceConnectionPoint"/>s.
    /// </summary>
    [DataContract]
    public class SourceBlock<T> : ProcessingBlockBase<T> where T : IDataChangeNotifier
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SourceBlock"/> class.
        /// </summary>
        /// <param name="channels">The channels..</param>
        public SourceBlock(ObservableCollection<ChannelTag> channels) : this(channels, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SourceBlock"/> class.
        /// </summary>
        /// <param name="channels">The channels..</param>
        /// <param name="owner">The owner of the source(s)..</param>
        public SourceBlock(ObservableCollection<ChannelTag> channels, ConnectionPointTag owner)
        {
			if (channels == null)
			{
				throw new ArgumentNullException(SR.SourceBlockCannotBeInstantiatedWithNullChannels);
			}
            // The source sees the channels through a read-only wrapper, so later changes to the
            // caller's collection show through it. The channels are also passed to
            // AddSourceConnectionPoint.
            this.AddSourceConnectionPointAndSourceTags(new ProcessingBlockBase.ProcessingBlockSourceConnectionPoint(new ReadOnlyObservableCollectionS<ChannelTag>(channels), this.SourceMaxConnections, owner, this), channels);
        }
    } // class SourceBlock
} // namespace Lanteno.HardwareApi
