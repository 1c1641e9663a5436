using AudioProcessing;

namespace Calibration
{
    /// <summary>
    /// Follows a channel's impulse response through a filter: the time signal of the two signals
    /// convolved (linear convolution, so the result is as long as both together less one sample).
    /// </summary>
    internal class ChannelTracker : ComplexToRealTransform
    {
        public ChannelTracker(ISignal<float> filter, ISignal<float> impulseResponse)
            : base(new PairedBuffer(filter, impulseResponse))
        {
        }
    }
}
