using System;
using Lanteno.Dsp2;
using Lanteno.Security;

namespace AudioProcessing
{

    /// <summary>
    /// Implementation of a vector addition operation.
    /// </summary>
    public class PairwiseOperation : BinaryBufferBase<ComplexValue, ComplexValue, ComplexValue>,
        ISignal<ComplexValue>, IBufferDescriptor, IChangeNotifier
    {

        #region ctor
        public PairwiseOperation(ISignal<ComplexValue> left, ISignal<ComplexValue> right)
            : base(left, right)
        {        
        }
        #endregion


        static PairwiseOperation()
        {
            SignatureVerification.VerifyCaller();
        }


        /// <summary>
        /// Perform the operation in the derived class, between two constants.
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        protected override ComplexValue[] BuildValues(ISignal<ComplexValue> left, ISignal<ComplexValue> right)
        {
            ComplexValue[] leftValues, rightValues, shorter, longer;
            leftValues = left.GetSamples();
            rightValues = right.GetSamples();
            // When the lengths are equal, shorter is the right array and longer is the left one,
            // so the two are never the same array.
            shorter = leftValues.Length < rightValues.Length ? leftValues : rightValues;
            longer = leftValues.Length >= rightValues.Length ? leftValues : rightValues;
            // The sum is written into the longer array over the shorter one's length, and the
            // longer array is what gets returned.
            ApplyInPlace(longer, shorter);
            return longer;
        }


        /// <summary>
        /// Add the two arrays in-place.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        public static unsafe void ApplyInPlace(ComplexValue[] target, ComplexValue[] source)
        {
            // The source must not be longer than the target, because exactly source.Length
            // elements are added in place.
            if (target.Length < source.Length)
                throw new ArgumentException(StringResources.GetString(831));
            fixed(ComplexValue* sourcePtr= source,targetPtr=target)
            {
                // ComplexValue is reinterpreted as FloatPair, so the two types must share the same
                // memory layout of two floats.
                ErrorCode status = IppLibrary.AddInPlace((FloatPair*)targetPtr, (FloatPair*)sourcePtr, source.Length);
            }
        }


        /// <summary>
        /// Create a new array as the sum of two others.
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        public static unsafe ComplexValue[] Apply(ComplexValue[] first, ComplexValue[] second)
        {
            // The result is as long as the shorter input, e.g. lengths 5 and 8 give 5 sums and the
            // rest of the longer array is ignored.
            ComplexValue[] result = new ComplexValue[Math.Min(first.Length, second.Length)];
            fixed (ComplexValue* secondPtr = second, firstPtr = first, resultPtr = result)
            {
                ErrorCode status = IppLibrary.Add((FloatPair*)firstPtr, (FloatPair*)secondPtr, (FloatPair*)resultPtr, result.Length);
            }
            return result;
        }
    }
}
