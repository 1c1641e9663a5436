using AudioProcessing;

namespace Calibration
{
    /// <summary>
    /// Follows a channel's impulse response through a filter: the linear convolution of the two time
    /// signals (as long as both together less one sample), computed through their spectra.
    /// </summary>
    internal class ChannelTracker : BinaryBufferBase<float, float, float>, ISignal<float>, IBufferDescriptor, IChangeNotifier
    {
        public ChannelTracker(ISignal<float> filter, ISignal<float> impulseResponse)
            : base(filter, impulseResponse)
        {
        }

        public override int Length
        {
            get { return Source1.Length + Source2.Length - 1; }
        }

        public override bool IsEven
        {
            get { return Length % 2 == 0; }
        }

        protected override float[] BuildValues(ISignal<float> filter, ISignal<float> impulseResponse)
        {
            int length = Length;
            ComplexValue[] first = RealSpectrumTransform.ComputeSpectrum(filter.GetSamples(), length);
            ComplexValue[] second = RealSpectrumTransform.ComputeSpectrum(impulseResponse.GetSamples(), length);
            for (int i = 0; i < first.Length; i++)
            {
                first[i] = ComplexValue.Multiply(first[i], second[i]);
            }
            return ComplexToRealTransform.ToRealSamples(first, IsEven);
        }
    }
}
