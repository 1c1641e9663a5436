/*
 * Reshapes a signal with per-sample exponents taken from a curve signal. The curve's samples are
 * converted to decibels unless the curve streams, then shifted so their minimum is zero and
 * divided by Unity. The exponents are applied around that minimum, linearly for a streaming source
 * or as a power law for a dynamic one.
 */
using System;
using System.Linq;
using Lanteno.Security;

namespace AudioProcessing
{
    public class PowerCurveTransform : BinaryBufferBase<float, float, float>, ISignal<float>, IBufferDescriptor, IChangeNotifier
    {
        /// <summary>
        /// Every constructor sets this to 10, and a larger Unity gives smaller exponents.
        /// </summary>
        private float unity;
        public PowerCurveTransform(ISignal<float> source, ICurveFilter curve)
            : this(source, new SampledFunction(curve, source), true)
        {
        }
        protected PowerCurveTransform(ISignal<float> source, ISignal<float> curve, bool ownsCurve)
            : this(source, curve)
        {
        }
        public PowerCurveTransform(ISignal<float> source, ISignal<float> curve)
            : base(source, curve)
        {
            unity = 10;
        }
        static PowerCurveTransform()
        {
            SignatureVerification.VerifyCaller();
        }
        protected override float[] BuildValues(ISignal<float> source, ISignal<float> curve)
        {
            float[] sourceSamples = source.GetSamples();
            float[] exponents = curve.GetSamples();
            if (curve.BufferType != BufferKind.Streaming)
            {
                DecibelFilter.ConvertToDecibels(exponents);
            }
            float minimum = exponents.Min();
            // The loop runs over the source's length, so the curve must have at least that many
            // samples.
            for (int i = 0; i < source.Length; i++)
            {
                // With Unity at 10 and curve values of 20, 30 and 40, the minimum is 20 and the
                // exponents become 0, 1 and 2.
                exponents[i] = (exponents[i] - minimum) / Unity;
            }
            var result = new float[source.Length];
            // A source of any other buffer kind returns an array of zeros.
            if (source.BufferType == BufferKind.Streaming)
            {
                for (int i = 0; i < source.Length; ++i)
                {
                    // With those exponents and a source value of 25 at each index, index 0 gives
                    // 20, index 1 gives 25 and index 2 gives 30.
                    result[i] = (sourceSamples[i] - minimum) * exponents[i] + minimum;
                }
            }
            else if (source.BufferType == BufferKind.Dynamic)
            {
                var reference = ArrayMath.DecibelsToLinear(minimum);
                for (int i = 0; i < source.Length; ++i)
                {
                    result[i] = (float)Math.Pow(sourceSamples[i] / reference, exponents[i]) * reference;
                }
            }
            return result;
        }
        public float Unity { get => this.unity; set => this.unity = value; }
    }
}
