/*
 * Scales a float signal's samples in place by index position. One block of entries after index 0
 * is doubled and the upper block is set to zero, and the resulting array becomes this buffer's
 * cached values.
 */
using Lanteno.Security;

namespace AudioProcessing
{
    public class AlternatingSignTransform : CachedBufferBase<float, float>, ISignal<float>, IBufferDescriptor, IChangeNotifier
    {
        private readonly WindowType windowType;
        public AlternatingSignTransform(ISignal<float> source, WindowType windowType)
            : base(source)
        {
            this.windowType = windowType;
        }
        static AlternatingSignTransform()
        {
            SignatureVerification.VerifyCaller();
        }
        protected override float[] BuildValues(ISignal<float> source)
        {
            var samples = source.GetSamples();
            ScaleAlternateSamples(samples, this.windowType);
            return samples;
        }
        public static unsafe void ScaleAlternateSamples(float[] samples, WindowType windowType)
        {
            fixed (float* pointer = samples)
            {
                // For length 8, indices 1 to 3 are doubled and indices 5 to 7 are zeroed, leaving
                // 0 and 4 unchanged. For length 7, indices 1 to 3 are doubled and 4 to 6 are
                // zeroed.
                IppLibrary.MulConstInPlace(2.0f, pointer + 1, (samples.Length + 1) / 2 - 1);
                IppLibrary.Set(0.0f, pointer + samples.Length / 2 + 1, (samples.Length - 1) / 2);
            }
        }
    }
}
