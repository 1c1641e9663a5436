/*
 * Multiplies two equal-length complex signals element by element. The constructor rejects signals
 * whose lengths differ, and the products are written into the first signal's sample array, which
 * is returned.
 */
using System;
using Lanteno.Security;

namespace AudioProcessing
{
    public class SameLengthCombiner : BinaryBufferBase<ComplexValue, ComplexValue, ComplexValue>, ISignal<ComplexValue>, IBufferDescriptor, IChangeNotifier
    {
        public SameLengthCombiner(ISignal<ComplexValue> first, ISignal<ComplexValue> second)
            : base(first, second)
        {
            // This check runs only after the base constructor has already taken both signals.
            if (first.Length != second.Length)
            {
                throw new ArgumentException("Waveforms must have the same lengths to complex multiply them.");
            }
        }

        static SameLengthCombiner()
        {
            SignatureVerification.VerifyCaller();
        }

        protected override unsafe ComplexValue[] BuildValues(ISignal<ComplexValue> first, ISignal<ComplexValue> second)
        {
            var firstSamples = first.GetSamples();
            var secondSamples = second.GetSamples();
            fixed (ComplexValue* firstPointer = firstSamples, secondPointer = secondSamples)
            {
                // The pointer casts reinterpret each ComplexValue as a FloatPair, so both types
                // must share one memory layout.
                var status = IppLibrary.ComplexMulInPlace((FloatPair*)secondPointer, (FloatPair*)firstPointer, firstSamples.Length);
            }
            return firstSamples;
        }
    }
}
