/*
 * Multiplies two float signals sample by sample; either operand may instead be a curve, sampled to
 * the other signal's length and rate. BuildValues hands both sample arrays to CopyPairedSegments,
 * which writes the products into the second signal's array.
 */
using System;

using Lanteno.Security;

namespace AudioProcessing
{
    /// <summary>
    /// A buffer which combines two float buffers element by element.
    /// Samples past the end of the shorter buffer are zeroed.
    /// </summary>
    public class BinaryFloatFilter : BinaryBufferBase<float, float, float>, ISignal<float>, IBufferDescriptor, IChangeNotifier
    {

        public BinaryFloatFilter(ISignal<float> s1, ISignal<float> s2) : base(s1, s2) { }
        /// <summary>
        /// The curve is sampled at s1's length and sampling rate, so the two operands line up index
        /// by index.
        /// </summary>
        public BinaryFloatFilter(ISignal<float> s1, ICurveFilter s2) : base(s1, new SampledFunction(s2, s1.Length, s1.SamplingRate)) { }
        public BinaryFloatFilter(ICurveFilter s1, ISignal<float> s2) : base(new SampledFunction(s1, s2.Length, s2.SamplingRate), s2) { }

        static BinaryFloatFilter()
        {
            SignatureVerification.VerifyCaller();
        }

        protected override float[] BuildValues(ISignal<float> s1, ISignal<float> s2)
        {
            float[] source = s1.GetSamples();
            float[] target = s2.GetSamples();
            CopyPairedSegments(target, source);

            return target;
        }

        public static unsafe void CopyPairedSegments(float[] dest, float[] source)
        {
            int length = Math.Min(dest.Length, source.Length);
            fixed (float* destData = dest, sourceData = source)
            {
                // dest[i] becomes dest[i] * source[i] for the shared length; with dest of 5 and
                // source of 3 entries, dest[3] and dest[4] are then zeroed.
                IppLibrary.ippsMul_32f_I(sourceData, destData, length);
                if (source.Length < dest.Length)
                    IppLibrary.ippsZero_32f(destData + length, dest.Length - length);
            }
        }
    }
}
