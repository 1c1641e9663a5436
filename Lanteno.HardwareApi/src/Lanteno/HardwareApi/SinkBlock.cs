using System.Runtime.Serialization;
using Lanteno.Core;
using Support;

namespace Lanteno.HardwareApi
{
    /// <summary>
    /// Processing blocks that are <see cref="Block"/>s that allow information to enter the diagram.
    /// </summary>
    [DataContract]
    public class SinkBlock<T> : ProcessingBlockBase<T> where T : IDataChangeNotifier
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:SinkBlock"/> class.
        /// </summary>
        public SinkBlock()
        {
            // The default sink is created with a null first argument and this block as its owner.
            SinkConnectionPoint defaultSink = new ProcessingBlockBase.ProcessingBlockSinkConnectionPoint(null, this);
            defaultSink.ConnectionPointTag = ConnectionPointTag.DefaultInputConnectionPointTag;
            // Every SinkBlock starts with exactly one input, tagged as the default input.
            this.AddSinkConnectionPoint(defaultSink);
        }
    } // class SinkBlock
} // namespace
