/*
 * Designs a first- or second-order filter from a Glyph kind, frequency, Q and gain, and computes a
 * response value for each frequency in an input array. Create picks prototype numerator and
 * denominator arrays by kind. FreqencyScale maps them with k = tan(π·Frequency/SamplingRate) and
 * then divides through so a[0] is 1. UpdateCoefficients runs these two steps and stores the result
 * in Coefficients. The Type, Frequency, Q and Gain setters rerun that chain and raise a change
 * notification. Evaluate reads Coefficients and returns, per input value x, the square root of a
 * ratio of polynomials in sin²(π·x/SamplingRate), using IPP vector calls.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Lanteno.Security;
using Lanteno.Core;
using AudioProcessing;

namespace Lanteno.Dsp2
{
	/// <summary>
	/// 2nd-Order infinite impulse response filter using biquadratic transfer function.
	/// </summary>
	[DataContract]
	public class Biquad : IIR, ICloneable
	{
		#region Fields

		[DataMember(Name = "Type")]
		Glyph _type;
		[DataMember(Name = "Frequency")]
		float _frequency;
		[DataMember(Name = "Q")]
		float _q;
		[DataMember(Name = "Gain")]
		float _gain;
		[DataMember(Name = "UseAnalogRange")]
		bool _useAnalogRange;

		#endregion // Fields

		#region Constructors

		/// <summary>
		/// Defaults to kind Glyph19 at 1000 Hz, Q 0.707, gain 1 and a 48000 sampling rate.
		/// </summary>
		public Biquad()
			: this(Glyph.Glyph19, 1000f, 0.707f, 1f, 48000f)
		{
		}

		public Biquad(Glyph type, float frequency, float q, float gain, float samplingRate)
			: base(samplingRate)
		{
			// All design fields are assigned before UpdateCoefficients, because Create and
			// FreqencyScale read them.
			_type = type;
			_frequency = frequency;
			_q = q;
			_gain = gain;
			UpdateCoefficients();
		}

		static Biquad()
		{
			SignatureVerification.VerifyCaller();
		}

		#endregion // Constructors

		public object Clone()
		{
			// Going through the constructor recomputes the coefficients for the copy. The
			// analog-range flag is copied separately because the constructor does not take it.
			var result = new Biquad(Type, Frequency, Q, Gain, SamplingRate);
			result._useAnalogRange = UseAnalogRange;
			return result;
		}

		public Glyph Type
		{
			get { return _type; }
			set 
			{
				// An unchanged kind skips the coefficient rebuild and the notification. Frequency
				// and Gain have no such check and always recompute.
				if (_type != value)
				{
					_type = value;
					UpdateCoefficients();
					RaisePropertyChangedFor(() => Type);
				}
			}
		}

		public float Frequency
		{
			get { return _frequency; }
			set
			{
				_frequency = value;
				UpdateCoefficients();
				RaisePropertyChangedFor(() => Frequency);
			}
		}

		public float Q
		{
			get { return _q; }
			set
			{
				if (_q != value)
				{
					_q = value;
					UpdateCoefficients();
					RaisePropertyChangedFor(() => Q);
				}
			}
		}

		public float Gain
		{
			get { return _gain; }
			set
			{
				_gain = value;
				UpdateCoefficients();
				RaisePropertyChangedFor(() => Gain);
			}
		}

		/// <summary>
		/// When set, evaluation throws not implemented.
		/// </summary>
		public bool UseAnalogRange
		{
			get { return _useAnalogRange; }
			set 
			{
				// Only the flag changes here and the coefficients are left as they are; the flag
				// is read in Evaluate.
				_useAnalogRange = value;
				RaisePropertyChangedFor(() => UseAnalogRange);
			}
		}

        #region Public functions

		public override unsafe float[] Evaluate(float[] input, float level)
		{
			if (_useAnalogRange)
			{
				throw new NotImplementedException();
			}

			int length = input.Length;

			// Local copies are taken so the sums and products below work on plain arrays whose
			// lengths can be checked.
			double[] b = Coefficients.Numerator.ToArray();
			double[] a = Coefficients.Denominator.ToArray();

			// For three-term b, the numerator is bSSum + bSquare·φ + bCross·φ², where φ =
			// sin²(π·x/SamplingRate). bSSum is (b0+b1+b2)², bSquare is −4·b0·b1 − 4·(4·b0·b2 +
			// b1·b2), and bCross is 16·b0·b2.
			double bLinear = b[0] + b[1];
			float bSquare = (float)(-4.0 * b[0] * b[1]);
			float bCross = 0;
			if (b.Length > 2)
			{
				bLinear += b[2];
				bSquare += -4.0f * (float)(4.0 * b[0] * b[2] + b[1] * b[2]);
				bCross = (float)(16.0 * b[0] * b[2]);
			}
			float bSSum = (float)(bLinear * bLinear);

			// The same double variable is reused to hold the sum of the a coefficients for the
			// denominator terms.
			bLinear = a[0] + a[1];
			float aSquare = (float)(-4.0 * a[0] * a[1]);
			float aCross = 0;
			if (a.Length > 2)
			{
				bLinear += a[2];
				aSquare += -4.0f * (float)(4.0 * a[0] * a[2] + a[1] * a[2]);
				aCross = (float)(16.0 * a[0] * a[2]);
			}
			float aSSum = (float)(bLinear * bLinear);

			float[] fArray1 = new float[length];
			float[] fArray2 = new float[length];
			float[] fArray3 = new float[length];
			// The arrays are pinned so their raw pointers stay valid for the native IPP calls.
			fixed (
				float*
					pSrc = input,
					pDst1 = fArray1,
					pDst2 = fArray2,
					pDst3 = fArray3
			)
			{
				/*
				 * Squared sine of the normalized angle
				 */
				ErrorCode result =
					IppLibrary.ippsMulC_32f(pSrc, (float)Math.PI / SamplingRate, pDst2, length);
				// The scaled input in pDst2 goes through sine into pDst1 and is then squared in
				// place, giving φ for each sample.
				IppvmNative.ippsSin_32f_A11(pDst2, pDst1, length);
				result = IppLibrary.ippsSqr_32f_I(pDst1, length);

				/*
				 * Calculate the numerator and the denominator
				 */
				IppLibrary.ippsMulC_32f(pDst1, bSquare, pDst2, length);
				IppLibrary.ippsMulC_32f(pDst1, aSquare, pDst3, length);
				// pDst1 is squared again only when a φ² term exists. This must come after both
				// linear products, since it overwrites φ with φ².
				if (bCross != 0 || aCross != 0)
				{
					result = IppLibrary.ippsSqr_32f_I(pDst1, length);
					if (bCross != 0) IppLibrary.ippsAddProductC_32f(pDst1, bCross, pDst2, length);
					if (aCross != 0) result = IppLibrary.ippsAddProductC_32f(pDst1, aCross, pDst3, length);
				}
				result = IppLibrary.ippsAddC_32f_I(bSSum, pDst2, length);
				result = IppLibrary.ippsAddC_32f_I(aSSum, pDst3, length);

				/*
				 * Divide the numerator by the denominator
				 */
				result = IppvmNative.ippsDiv_32f_A11(pDst2, pDst3, pDst1, length);
				// Ratios below zero are set to zero so the square root gets no negative input. At
				// x = 0, φ is 0 and the result is |Σb / Σa|.
				result = IppLibrary.ippsThreshold_32f_I(pDst1, length, 0f, IppCmpOp.ippCmpLess);
				IppvmNative.ippsSqrt_32f_A11(pDst1, pDst2, length);
			}
			// fArray2 receives the square roots, so it is the output array.
			return fArray2;
		}

        #endregion // Public functions

		#region Private methods

		private void UpdateCoefficients()
		{
			double[] b;
			double[] a;
			// Prototype arrays come back from Create and are changed in place by FreqencyScale
			// before being wrapped with the sampling rate.
			Create(out b, out a);
			FreqencyScale(b, a);
			Coefficients = new Coefficients<double>(b, a, SamplingRate);
		}

        /// <summary>
        /// 
        /// </summary>
        /// <param name="b"></param>
        /// <param name="a"></param>
		private void FreqencyScale(double[] b, double[] a)
		{
			// Example: Glyph13 with tmp 0.707 gives b = {0,0,1} and a = {1,1.414,1}. With k = 1
			// this yields b = {1,2,1} and a = {3.414,0,0.586}, normalized to b ≈
			// {0.293,0.586,0.293} and a ≈ {1,0,0.172}.
			var k = Math.Tan(Math.PI * Frequency / SamplingRate);

			switch (b.Length)
			{
				case 3:
					{
						// New b[0] = b0 + b1·k + b2·k², b[1] = 2·(b2·k² − b0), b[2] = b0 − b1·k +
						// b2·k². The old b[0] is kept in locals until all three are computed.
						var sum = b[0] + (b[1] * k) + (b[2] * k * k);
						var coefficient = (2f * ((b[2] * k * k) - b[0]));
						b[2] = b[0] - (b[1] * k) + (b[2] * k * k);
						b[0] = sum;
						b[1] = coefficient;
						sum = a[0] + (a[1] * k) + (a[2] * k * k);
						coefficient = (2f * ((a[2] * k * k) - a[0]));
						a[2] = a[0] - (a[1] * k) + (a[2] * k * k);
						a[0] = sum;
						a[1] = coefficient;
					}
					break;
				case 2:
					{
						// First-order case: b[0] becomes b0 + b1·k and b[1] becomes b1·k − b0. For
						// example, b = {1,2} with k = 1 gives {3,1}.
						var sum = b[0] + (b[1] * k); ;
						b[1] = (b[1] * k) - b[0];
						b[0] = sum;
						sum = a[0] + (a[1] * k); ;
						a[1] = (a[1] * k) - a[0];
						a[0] = sum;
					}
					break;
				// Single-element arrays from Create's default case pass through unscaled.
				default:
					break;
			}
			AscendingDivType_B0(b, a);
		}

        /// <summary>
        /// 
        /// </summary>
        /// <param name="b"></param>
        /// <param name="a"></param>
		private void AscendingDivType_B0(double[] b, double[] a)
		{
			switch (b.Length)
			{
				default:
					break;
				case 3:
					{
						// All entries are divided by the original a[0], so a[0] is set to 1 last
						// and its value is used until then.
						b[0] /= a[0];
						b[1] /= a[0];
						b[2] /= a[0];
						a[2] /= a[0];
						a[1] /= a[0];
						a[0] = 1f;
					}
					break;
				case 2:
					{
						b[0] /= a[0];
						b[1] /= a[0];
						a[1] /= a[0];
						a[0] = 1f;
					}
					break;
			}
		}

        /// <summary>
        /// 
        /// </summary>
        /// <param name="b"></param>
        /// <param name="a"></param>
		private void Create(out double[] b, out double[] a)
		{
			// root is √gain. Kinds whose formulas use root·root get the gain itself back, and
			// Glyph3 and Glyph4 also use √root.
			var root = Math.Sqrt(_gain);
			double tmp;
			Glyph type;
			// The first switch maps some kinds onto another kind with a fixed tmp value (1/√2, 0.5
			// or 0.707). Kinds it does not name keep _q as tmp.
			switch (_type)
			{
				case Glyph.Glyph7:
					tmp = 1.0 / Math.Sqrt(2);
					type = Glyph.Glyph13;
					break;
				case Glyph.Glyph5:
					tmp = 1.0 / Math.Sqrt(2);
					type = Glyph.Glyph12;
					break;
				case Glyph.Glyph6:
					tmp = 1.0 / Math.Sqrt(2);
					type = Glyph.Glyph12;
					break;
				case Glyph.Glyph9:
					tmp = 0.5;
					type = Glyph.Glyph13;
					break;
				case Glyph.Glyph8:
					tmp = 0.5;
					type = Glyph.Glyph12;
					break;
				case Glyph.Glyph2:
					tmp = 0.707f;
					type = Glyph.Glyph4;
					break;
				case Glyph.Glyph1:
					tmp = 0.707f;
					type = Glyph.Glyph3;
					break;
				case Glyph.Glyph0:
					tmp = _q;
					type = Glyph.Glyph19;
					break;
				default:
					tmp = _q;
					type = _type;
					break;
			}
			switch (type)
			{
				case Glyph.Glyph18:
					b = new[] { 1d, root / tmp, 1d };
					a = new[] { 1d, 1d / (root * tmp), 1d };
					break;
				case Glyph.Glyph19:
					// For gain 4 and Q q, b = {1,4/q,1} and a = {1,1/q,1}. For gain 0.25 the same
					// terms swap sides, giving b = {1,1/q,1} and a = {1,4/q,1}.
					if (root >= 1)
					{
						b = new[] { 1d, root * root / tmp, 1d };
						a = new[] { 1d, 1d / tmp, 1d };
					}
					else
					{
						b = new[] { 1d, 1d / tmp, 1d };
						a = new[] { 1d, 1d / (root * root * tmp), 1d };
					}
					break;
				case Glyph.Glyph17:
					b = new[] { 1d, root * root / tmp, 1d };
					a = new[] { 1d, 1d / tmp, 1d };
					break;
				case Glyph.Glyph11:
					b = new[] { 0d, 0d, 3d };
					a = new[] { 1d, 3d, 3d };
					break;
				case Glyph.Glyph10:
					b = new[] { 3d, 0d, 0d };
					a = new[] { 3d, 3d, 1d };
					break;
				case Glyph.Glyph21:
					b = new[] { 1d, 1d / tmp, 1d };
					a = new[] { 0d, 0d, 1d };
					break;
				case Glyph.Glyph13:
					b = new[] { 0d, 0d, 1d };
					a = new[] { 1d, 1d / tmp, 1d };
					break;
				case Glyph.Glyph20:
					b = new[] { 1d, 1d / tmp, 1d };
					a = new[] { 1d, 0d, 0d };
					break;
				case Glyph.Glyph12:
					b = new[] { 1d, 0d, 0d };
					a = new[] { 1d, 1d / tmp, 1d };
					break;
				case Glyph.Glyph22:
					b = new[] { 1d, 0d, 0d };
					a = new[] { 1d, 1d, 0d };
					break;
				case Glyph.Glyph23:
					b = new[] { 0d, 1d, 0d };
					a = new[] { 1d, 1d, 0d };
					break;
				case Glyph.Glyph14:
					b = new[] { 0d, 1d, 0d };
					a = new[] { 1d, 1d / tmp, 1d };
					break;
				case Glyph.Glyph15:
					b = new[] { 0d, 1d / tmp, 0d };
					a = new[] { 1d, 1d / tmp, 1d };
					break;
				case Glyph.Glyph16:
					b = new[] { 1d, 0d, 1d };
					a = new[] { 1d, 1d / tmp, 1d };
					break;
				case Glyph.Glyph3:
					b = new[] { root, root * Math.Sqrt(root) / tmp, root * root };
					a = new[] { root, Math.Sqrt(root) / tmp, 1d };
					break;
				case Glyph.Glyph4:
					b = new[] { root * root, root * Math.Sqrt(root) / tmp, root };
					a = new[] { 1d, Math.Sqrt(root) / tmp, root };
					break;
				case Glyph.Glyph24:
					// These two-element arrays make FreqencyScale and AscendingDivType_B0 take
					// their first-order branches. The gain sits in b when it is above 1, and
					// 1/gain sits in a otherwise.
					if (_gain > 1)
					{
						b = new[] { 1d, _gain };
						a = new[] { 1d, 1d };
					}
					else
					{
						b = new[] { 1d, 1d };
						a = new[] { 1d, 1f / _gain };
					}
					break;
				case Glyph.Glyph25:
					if (_gain > 1)
					{
						b = new[] { _gain, 1d };
						a = new[] { 1d, 1d };
					}
					else
					{
						b = new[] { 1d, 1d };
						a = new[] { 1f / _gain, 1d };
					}
					break;
				default:
					// Unknown kinds give {1} over {1}, which neither scaling step changes.
					b = new[] { 1d };
					a = new[] { 1d };
					break;
			}
		}


		#endregion // Private methods
	}
}
