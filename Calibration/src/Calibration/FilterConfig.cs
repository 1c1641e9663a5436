using System;
using AudioProcessing;

namespace Calibration
{
    /// <summary>
    /// The limits of a correction. The source is what the correction has to undo (the response over
    /// the wanted response, normalized to 1 in the speaker's band); the correction (its inverse) is
    /// kept between the cut limit and the boost limit, and the boost allowed falls from the boost
    /// limit at 2.83 times the cutoff to none (0 dB) at half the cutoff and below, evenly in dB over
    /// log frequency, so that what the speaker cannot play is not boosted. Limits are in dB (the cut
    /// limit negative), as the device gives them.
    /// </summary>
    internal class FilterConfig : CachedBufferBase<float, float>, ISignal<float>, IBufferDescriptor, IChangeNotifier
    {
        private float boostLimit;

        private float cutLimit;

        private float cutoffFrequency;

        public FilterConfig(ISignal<float> source, float boostLimit, float cutLimit, float cutoffFrequency)
            : base(source)
        {
            this.boostLimit = boostLimit;
            this.cutLimit = cutLimit;
            this.cutoffFrequency = cutoffFrequency;
        }

        public float BoostLimit
        {
            get { return boostLimit; }
            set { boostLimit = value; Invalidate(); }
        }

        public float CutLimit
        {
            get { return cutLimit; }
            set { cutLimit = value; Invalidate(); }
        }

        public float CutoffFrequency
        {
            get { return cutoffFrequency; }
            set { cutoffFrequency = value; Invalidate(); }
        }

        private void Invalidate()
        {
            ClearCache();
            RaiseBufferChanged();
        }

        protected override float[] BuildValues(ISignal<float> source)
        {
            float[] values = source.GetSamples();
            float binWidth = ArrayMath.GetBinSpacing(values.Length, source.SamplingRate);
            float start = cutoffFrequency / 2f;
            float end = cutoffFrequency * 2.828427f;
            for (int i = 0; i < values.Length; i++)
            {
                float frequency = i * binWidth;
                float boost;
                if (frequency <= start)
                {
                    boost = 0f;
                }
                else if (frequency >= end)
                {
                    boost = boostLimit;
                }
                else
                {
                    boost = boostLimit * (float)(Math.Log(frequency / start) / Math.Log(end / start));
                }
                values[i] = Math.Min(Math.Max(values[i], ArrayMath.DecibelsToLinear(-boost)), ArrayMath.DecibelsToLinear(-cutLimit));
            }
            return values;
        }
    }
}
