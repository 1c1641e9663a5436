/*
 * Multiplies two float signals element by element over the shorter length. Each product is written
 * into the first signal's sample array, and any part of that array the second signal does not
 * cover is zeroed, so the output always has the first signal's length.
 */
using System;
using System.Linq;
using Lanteno.Security;

namespace AudioProcessing
{
    public class ElementwiseCombiner : BinaryBufferBase<float, float, float>, ISignal<float>, IBufferDescriptor, IChangeNotifier
    {
        public ElementwiseCombiner(ISignal<float> first, ISignal<float> second)
            : base(first, second)
        {
        }

        static ElementwiseCombiner()
        {
            SignatureVerification.VerifyCaller();
        }

        protected override unsafe float[] BuildValues(ISignal<float> first, ISignal<float> second)
        {
            var firstSamples = first.GetSamples();
            var secondSamples = second.GetSamples();
            var count = Math.Min(firstSamples.Length, secondSamples.Length);
            fixed (float* firstPointer = firstSamples, secondPointer = secondSamples)
            {
                var status = IppLibrary.MulInPlace(secondPointer, firstPointer, count);
                // With a first length of 5 and a second length of 3, indices 0 to 2 hold products
                // and indices 3 to 4 become zero.
                if (count < firstSamples.Length)
                {
                    var zeroStatus = IppLibrary.Zero(firstPointer + count, firstSamples.Length - count);
                }
            }
            return firstSamples;
        }
    }
}
