/*
 * Multiplies two complex signals element by element. BuildValues writes the products into the
 * second signal's sample array and zeroes its tail where the first signal is shorter.
 * MultiplyComplex returns them in a new array cut to the shorter input.
 */
using System;

using Lanteno.Security;

namespace AudioProcessing
{
    /// <summary>
    /// A buffer which combines two complex buffers element by element.
    /// Samples past the end of the shorter buffer are zeroed.
    /// </summary>
    public class ComplexPairFilter : BinaryBufferBase<ComplexValue, ComplexValue, ComplexValue>, ISignal<ComplexValue>, IBufferDescriptor, IChangeNotifier
    {
        public ComplexPairFilter(ISignal<ComplexValue> s1, ISignal<ComplexValue> s2) : base(s1, s2) { }

        static ComplexPairFilter()
        {
            SignatureVerification.VerifyCaller();
        }

        protected override unsafe ComplexValue[] BuildValues(ISignal<ComplexValue> s1, ISignal<ComplexValue> s2)
        {
            ComplexValue[] source = s1.GetSamples();
            ComplexValue[] target = s2.GetSamples();
            int length = Math.Min(source.Length, target.Length);

            fixed (ComplexValue* sourceData = source, targetData = target)
            {
                // ComplexValue pointers are reinterpreted as FloatPair pointers, which relies on
                // both being laid out as two consecutive floats, real then imaginary.
                IppLibrary.ippsMul_32fc_I((FloatPair*)sourceData, (FloatPair*)targetData, length);
                if (length < target.Length)
                    IppLibrary.ippsZero_32fc((FloatPair*)targetData + length, target.Length - length);
            }

            return target;
        }

        public static unsafe ComplexValue[] MultiplyComplex(ComplexValue[] first, ComplexValue[] second)
        {
            int length = Math.Min(first.Length, second.Length);
            // No zero padding here: the result has only min(first, second) entries, and for
            // example (1+2i)*(3+4i) gives -5+10i.
            ComplexValue[] result = new ComplexValue[length];

            fixed (ComplexValue* firstData = first, secondData = second, resultData = result)
            {
                IppLibrary.ippsMul_32fc((FloatPair*)firstData, (FloatPair*)secondData, (FloatPair*)resultData, length);
            }

            return result;
        }
    }
}
