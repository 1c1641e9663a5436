using AudioProcessing;

namespace Calibration
{
    /// <summary>
    /// What the correction of a channel has to undo: the channel's magnitude response divided, bin
    /// by bin, by the response wanted there (on the same bins). Where the wanted response is zero
    /// the bin is left at the response itself.
    /// </summary>
    internal class ChannelFilter : BinaryBufferBase<float, float, float>, ISignal<float>, IBufferDescriptor, IChangeNotifier
    {
        public ChannelFilter(ISignal<float> response, ISignal<float> wanted)
            : base(response, wanted)
        {
        }

        protected override float[] BuildValues(ISignal<float> response, ISignal<float> wanted)
        {
            float[] values = response.GetSamples();
            float[] divisors = wanted.GetSamples();
            for (int i = 0; i < values.Length && i < divisors.Length; i++)
            {
                if (divisors[i] != 0f)
                {
                    values[i] /= divisors[i];
                }
            }
            return values;
        }
    }
}
