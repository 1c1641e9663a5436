/*
 * Computes the mean of a float signal's samples between two positions given as times, and exposes
 * it as Value. A varying signal is averaged afresh on each read, and its changes are forwarded as
 * a property change through a weak event subscription. A constant signal is averaged once, after
 * which the cached mean is returned and the signal reference is released.
 */
using System;
using System.Windows;
using Lanteno.Core;

namespace AudioProcessing
{
    public class WindowedAverage : Lanteno.Core.NotifyPropertyChangedBase, System.Windows.IWeakEventListener
    {
        private ISignal<float> source;
        private float startTime;
        private float endTime;
        private float cachedValue;

        public WindowedAverage(ISignal<float> sig, float startTime, float endTime)
        {
            if (sig == null)
            {
                throw new ArgumentNullException("sig");
            }

            this.source = sig;

            if (!this.source.IsConstant)
            {
                WeakEventRelay.AddListener(sig, this);
            }

            this.startTime = startTime;

            // An end of zero is replaced by half the sampling rate, so a rate of 48000 gives
            // 24000.
            if (endTime == 0.0f)
            {
                this.endTime = sig.SamplingRate / 2.0f;
            }
            else
            {
                this.endTime = endTime;
            }
        }

        public WindowedAverage(ISignal<float> sig)
            : this(sig, 0.0f, 0.0f)
        {
        }

        static WindowedAverage()
        {
            // ensure signed code calling
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }

        /// <summary>
        /// Raises PropertyChanged for the name stored at byte offset 304 of StringResources, and
        /// returns true to keep receiving events.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // notify value changes, which are time dependant
            RaisePropertyChanged(StringResources.GetString(304));
            return true;
        }

        public float Value
        {
            get
            {
                // Null only after a constant signal's mean has been cached.
                if (source == null)
                {
                    return cachedValue;
                }

                // Both indices are inclusive bounds passed to AverageRange, which throws if either
                // falls outside the sample array.
                int startIndex = ArrayMath.ConvertTimeToSampleCount(startTime, source.Length, source.SamplingRate);
                int endIndex = ArrayMath.ConvertTimeToSampleCount(endTime, source.Length, source.SamplingRate);

                // Use cached value and break link with input if constant
                if (source != null)
                {
                    if (source.IsConstant)
                    {
                        cachedValue = AverageRange(source.GetSamples(), startIndex, endIndex);
                        source = null;
                        return cachedValue;
                    }
                }

                // Calculate for each data
                return AverageRange(source.GetSamples(), startIndex, endIndex);
            }
        }

        /// <summary>
        /// Averages values from start to end inclusive, so start 10 and end 19 give a count of 10.
        /// Both bounds must lie within the array and end must be at least start, otherwise
        /// ArgumentOutOfRangeException is thrown.
        /// </summary>
        public static unsafe float AverageRange(float[] values, int start, int end)
        {
            if (start < 0 || start >= values.Length)
            {
                throw new ArgumentOutOfRangeException("start");
            }

            if (end < start || end >= values.Length)
            {
                throw new ArgumentOutOfRangeException("end");
            }

            float mean = 0.0f;
            int count = end - start + 1;

            // Pinning the element at start makes the native pointer begin there, so
            // IppLibrary.Mean reads only count elements from that point.
            fixed (float* pValues = &values[start])
            {
                ErrorCode status = IppLibrary.Mean(pValues, count, &mean, IppHintAlgorithm.ippAlgHintAccurate);
            }

            // return computed value
            return mean;
        }
    }    
}
