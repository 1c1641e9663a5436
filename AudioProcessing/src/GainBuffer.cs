/*
 * Scales every value of a complex source signal by a fixed gain when the cached buffer is built,
 * changing both float parts of each value.
 */
namespace AudioProcessing
{
    public class GainBuffer : CachedBufferBase<ComplexValue, ComplexValue>, ISignal<ComplexValue>, IBufferDescriptor, IChangeNotifier
    {
        private float mGain;

        public GainBuffer(ISignal<ComplexValue> source, float gain)
            : base(source)
        {
            mGain = gain;
        }

        static GainBuffer()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();

        }

        protected override ComplexValue[] BuildValues(ISignal<ComplexValue> source)
        {
            ComplexValue[] values = source.GetSamples();
            ApplyGain(values, mGain);
            return values;
        }

        public static unsafe void ApplyGain(ComplexValue[] values, float gain)
        {
            fixed (ComplexValue* pValues = values)
            {
                // The pinned array is handed over as raw floats, two per ComplexValue, so 3 values
                // become 6 floats, all scaled in place.
                IppLibrary.MultiplyConstantInPlace(gain, (float*)pValues, 2 * values.Length);
            }
        }
    }
}
