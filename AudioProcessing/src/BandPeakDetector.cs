/*
 * Reports the largest decibel value of a uniformly-sampled signal between two frequencies,
 * computed lazily and cached. The signal is wrapped in a DecibelFilter. Its SamplesChanged event,
 * like any change to either frequency bound, clears the cache and raises a change notice for
 * Value, so the next read of Value recomputes the maximum.
 */
using System;
using System.Linq;
using Lanteno.Security;
using Lanteno.Core;
using System.Linq.Expressions;

namespace AudioProcessing
{
    public class BandPeakDetector : NotifyPropertyChangedBase
    {
        private readonly DecibelFilter decibelFilter;
        private float? cachedValue;
        /// <summary>
        /// These initial values are always replaced by the constructor's arguments.
        /// </summary>
        private float lowFrequency = 40;
        private float highFrequency = 500;

        public BandPeakDetector(ISignal<float> signal, float lowFrequency, float highFrequency)
        {
            if (signal.BufferType != BufferKind.Dynamic)
            {
                throw new ArgumentException("Expected a uniformly-sampled signal.");
            }
            this.lowFrequency = lowFrequency;
            this.highFrequency = highFrequency;
            this.decibelFilter = new DecibelFilter(signal);
            this.decibelFilter.SamplesChanged += new EventHandler(OnSourceChanged);
        }

        /// <summary>
        /// The static constructor runs the caller check once, before the first instance is built or
        /// any static member is used.
        /// </summary>
        static BandPeakDetector()
        {
            SignatureVerification.VerifyCaller();
        }

        private void OnSourceChanged(object sender, EventArgs e) => Invalidate();

        public float LowFrequency
        {
            get => this.lowFrequency;
            set
            {
                Expression<Func<float>> property = () => LowFrequency;
                // Setting the same value again raises nothing and keeps the cached peak.
                if (value != this.lowFrequency)
                {
                    this.lowFrequency = value;
                    RaisePropertyChangedFor(property);
                    Invalidate();
                }
            }
        }
        public float HighFrequency
        {
            get => this.highFrequency;
            set
            {
                Expression<Func<float>> property = () => HighFrequency;
                if (value != this.highFrequency)
                {
                    this.highFrequency = value;
                    RaisePropertyChangedFor(property);
                    Invalidate();
                }
            }
        }
        private unsafe float ComputeValue()
        {
            var samples = this.decibelFilter.GetSamples();
            var startIndex = ArrayMath.FrequencyToIndex(this.lowFrequency,
                this.decibelFilter.Length, this.decibelFilter.SamplingRate);
            var endIndex = ArrayMath.FrequencyToIndex(this.highFrequency,
                this.decibelFilter.Length, this.decibelFilter.SamplingRate);
            // Both end indices are included, so a start of 3 and an end of 10 scan 8 values, 3
            // through 10.
            var count = endIndex - startIndex + 1;
            float result;
            fixed (float* pointer = samples)
            {
                IppLibrary.Max(pointer + startIndex, count, &result, IppHintAlgorithm.ippAlgHintAccurate);
            }
            return result;
        }

        /// <summary>
        /// The cache is cleared before the Value notice is raised, so a listener that reads Value
        /// in its handler gets a freshly computed peak.
        /// </summary>
        private void Invalidate()
        {
            cachedValue = null;
            Expression<Func<float>> property = () => Value;
            RaisePropertyChangedFor(property);
        }

        public float Value
        {
            get
            {
                if (cachedValue == null)
                {
                    cachedValue = ComputeValue();
                }
                return cachedValue.Value;
            }
        }
    }
}
