/*
 * Measures and weights frequency-domain data taken from float signals. FrequencyBandValue sums
 * squared magnitudes over an inclusive index range between two frequencies, divides by the square
 * root of the bin count, and caches the result. It uses NaN to mark a value that still needs
 * computing. WeightedFunction combines a signal's samples with per-frequency weights, taken either
 * from an optional weight curve or from a constant, through ComputeWeightedValues. Both classes
 * subscribe to non-constant sources through weak listeners and react to their change events.
 */
using System;
using System.Windows;
using Lanteno.Core;
using Lanteno.Dsp2;

namespace AudioProcessing
{
    #region Class FrequencyBandValue

    /// <summary>
    /// Represents a value that measures the signal's energy between the specified frequencies.
    /// </summary>
    public class FrequencyBandValue : NotifyPropertyChangedBase, IWeakEventListener
    {
        private ISignal<float> mReadableFilter;
        private float mLowFrequency;
        private float mHighFrequency;
        /// <summary>
        /// NaN marks the cached value as not yet computed; Value fills it on demand.
        /// </summary>
        private float mValue = float.NaN;

        public FrequencyBandValue(ISignal<float> signal, float lowFrequency, float highFrequency)
        {
            if (signal == null) throw new ArgumentNullException("signal");

            mReadableFilter = signal;
            // Constant signals never notify, so no listener is registered for them.
            if (!mReadableFilter.IsConstant) WeakEventRelay.AddListener(signal, this);
            mLowFrequency = lowFrequency;

            // A NaN upper bound means up to half the sampling rate, for example 24000 Hz at 48000
            // Hz.
            if (float.IsNaN(highFrequency))
                mHighFrequency = signal.SamplingRate / 2;
            else
                mHighFrequency = highFrequency;
        }

        public FrequencyBandValue(ISignal<float> signal)
            : this(signal, 0, float.NaN)
        {
        }

        static FrequencyBandValue()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();

        }

        #region IWeakEventListener Members

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Resetting to NaN makes the next Value read recompute from the signal's current
            // samples.
            mValue = float.NaN;
            RaisePropertyChanged("Value");

            return true;
        }

        #endregion

        public float Value
        {
            get
            {
				if (float.IsNaN(mValue))
                {
                    int low = ArrayMath.ToIndex(mLowFrequency, mReadableFilter.Length, mReadableFilter.SamplingRate);
                    int high = ArrayMath.ToIndex(mHighFrequency, mReadableFilter.Length, mReadableFilter.SamplingRate);
                    // A constant signal's result can't change, so it is computed once and the
                    // signal reference is released.
                    if (mReadableFilter != null && mReadableFilter.IsConstant)
                    {
                        mValue = AverageRange(mReadableFilter.GetSamples(), low, high);
                        mReadableFilter = null;
                    }
                    else
                	    mValue = AverageRange(mReadableFilter.GetSamples(), low, high);
                }
                return mValue;
            }
        }

		public unsafe static float SumRange(float[] signal, int lowIndex, int highIndex)
		{
			if (lowIndex < 0 || lowIndex >= signal.Length)
				throw new ArgumentOutOfRangeException("lowFrequency");
			if (highIndex < lowIndex || highIndex >= signal.Length)
				throw new ArgumentOutOfRangeException("highFrequency");

			float energy = 0.0f;
			// The range is inclusive at both ends, so indices 2 to 5 give a length of 4, starting
			// at signal[2].
			int length = highIndex-lowIndex + 1;
			fixed (float* pSignal = &signal[lowIndex])
			{
				IppLibrary.kiss_fftr_squaredmagnitude(pSignal, length, &energy);
			}
			return energy;
		}

		public static float AverageRange(float[] signal, int lowIndex, int highIndex)
		{
			int length = highIndex - lowIndex + 1;
			// Divides by the square root of the bin count, so a 4-bin range is divided by 2.
			float sqrt = (float)Math.Sqrt(length);
			return SumRange(signal, lowIndex, highIndex) / sqrt;
		}
    }
    #endregion

    #region Class WeightedFunction

    public partial class WeightedFunction : FrequencyFunctionBase, IWeakEventListener
    {
        private readonly ISignal<float> mReadableFilter;
        private readonly ICurveFilter mWeightCurve;
        private float mWeight;

        public WeightedFunction(ISignal<float> signal)
            : this(signal, null)
        {
        }

        public WeightedFunction(ISignal<float> signal, ICurveFilter weightCurve)
        {
            if (!signal.IsConstant) WeakEventRelay.AddListener(signal, this);

            // Only Dynamic, Mapped and Streaming buffers are accepted; any other kind is rejected
            // with an ArgumentException.
            if (signal.BufferType != BufferKind.Dynamic &&
                signal.BufferType != BufferKind.Mapped &&
                signal.BufferType != BufferKind.Streaming)
                throw new ArgumentException(StringResources.GetString(1931), "signal");

            mReadableFilter = signal;
            mWeightCurve = weightCurve;
            // The weight curve is also watched, so changes to it raise OnChanged as well.
            if (mWeightCurve != null)
                WeakListenerManager.AddListener(mWeightCurve, this);
        }

        /// <summary>
        /// Chains through the single-signal constructor, so there is no weight curve and mWeight
        /// supplies the constant weight.
        /// </summary>
        public WeightedFunction(ISignal<float> signal, float weight)
            : this(signal)
        {
            mWeight = weight;
        }

        static WeightedFunction()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();

        }

        public float Weight
        {
            get { return mWeight; }
            set
            {
                if (value != mWeight)
                {
                    mWeight = value;
                    OnChanged();
                }
            }
        }

        public override float[] Evaluate(float[] frequencies, float weight)
        {
            float[] values = mReadableFilter.GetSamples();
            float[] weights;
            if (mWeightCurve != null)
            {
                weights = mWeightCurve.Evaluate(frequencies, 0f);
            }
            else
            {
                weights = new float[frequencies.Length];
                // A nonzero mWeight takes precedence. When it is zero, the caller's weight fills
                // the array, so with mWeight 0 and weight 0.5 every entry is 0.5.
                SignalBuffer.Fill(mWeight != 0f ? mWeight : weight, weights, frequencies.Length);
            }

            // The signal's sampling rate and IsEven flag go along with the values, so the base
            // class can match sample bins to the requested frequencies.
            return ComputeWeightedValues(values, frequencies, weights, mReadableFilter.SamplingRate, mReadableFilter.IsEven);
        }

        #region IWeakEventListener Members

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            OnChanged();
            return true;
        }

        #endregion

        public static float Interpolate(float x, float x0, float x1, float y0, float y1)
        {
            // Linear interpolation between (x0, y0) and (x1, y1). For x = 1.5 between (1, 10) and
            // (2, 20), the result is 10 + 10 × 0.5 = 15.
            return y0 + (y1 - y0) * (x - x0) / (x1 - x0);
        }
    }
    #endregion
}
