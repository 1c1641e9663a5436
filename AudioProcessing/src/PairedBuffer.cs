/*
 * Multiplies two complex spectra element by element, which corresponds to convolution of the
 * underlying signals. Real-valued operands are wrapped in RealSpectrumTransform before they reach
 * the complex-pair constructor. That constructor passes the operands to the base class and rejects
 * any pair whose lengths differ. BuildValues replaces the base class's pairwise addition with a
 * native complex multiply.
 */
using System;
using Lanteno.Dsp2;
using Lanteno.Security;

namespace AudioProcessing
{
    /// <summary>
    /// Implement convolution
    /// </summary>
	public class PairedBuffer : PairwiseOperation
    {
        #region ctor
        /// <summary>
        /// Chains with a length of left + right - 1, which is the full length of a linear
        /// convolution. For example, lengths 4 and 3 give a length of 6.
        /// </summary>
        public PairedBuffer(ISignal<float> left, ISignal<float> right)
            : this(left, right, GetConvolutionLength(left.Length, right.Length))
        {
        }

        /// <summary>
        /// Convert from "float" to our complex type.
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public PairedBuffer(ISignal<ComplexValue> left, ISignal<float> right)
            : this(left, (ISignal<ComplexValue>)new RealSpectrumTransform(right, ComplexToRealTransform.GetRealLength(left.Length, left.IsEven)))
        {
        }

        /// <summary>
        /// Convert both operands to complex types.
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="length"></param>
		public PairedBuffer(ISignal<float> left, ISignal<float> right, int length)
            : this((ISignal<ComplexValue>)new RealSpectrumTransform(left, length),
                   (ISignal<ComplexValue>)new RealSpectrumTransform(right, length))
        {	
        }

        /// <summary>
        /// Every other constructor ends here, so any operand pair that reaches the multiply has
        /// passed the length comparison.
        /// </summary>
        public PairedBuffer(ISignal<ComplexValue> left, ISignal<ComplexValue> right)
            : base(left, right)
        {
            if (left.Length != right.Length)
                throw new ArgumentException(StringResources.GetString(971));
        }
        #endregion


        /// <summary>
        /// Runs once, before the type is first used. If VerifyCaller throws, later uses of the type
        /// fail with a TypeInitializationException.
        /// </summary>
        static PairedBuffer()
        {
            SignatureVerification.VerifyCaller();
        }



        /// <summary>
        /// Convolution is the product of the two spectra.
        /// </summary>
        protected override unsafe ComplexValue[] BuildValues(ISignal<ComplexValue> left, ISignal<ComplexValue> right)
        {
            // Copying the left samples means the in-place multiply writes into a new array rather
            // than into the array that GetSamples returned.
            ComplexValue[] product = (ComplexValue[])left.GetSamples().Clone();
            fixed (ComplexValue* rightPtr = right.GetSamples(), productPtr = product)
            {
                // The pointers are cast so each ComplexValue is read as a pair of floats. The
                // right samples are read over product.Length elements, so they must be at least
                // that long.
                IppStatusException.ThrowIfError(IppLibrary.ComplexMulInPlace((FloatPair*)rightPtr, (FloatPair*)productPtr, product.Length));
            }
            return product;
        }

        private static int GetConvolutionLength(int leftLength, int rightLength)
        {
            return leftLength + rightLength - 1;
        }
    }
}
