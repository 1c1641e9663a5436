using System;
using System.Windows;
using AudioProcessing;

namespace Calibration
{
    /// <summary>
    /// The high-pass that stands for a speaker's low-frequency roll-off, found from its magnitude
    /// response and followed as that response changes. The level of the speaker's own band (40-80 Hz
    /// for a subwoofer, 200-2000 Hz for other speakers) is the reference; the cutoff is the first
    /// frequency below that band where the response, averaged over a third of an octave, falls 3 dB
    /// under the reference and is still under it half an octave lower (so a dip is not taken for
    /// the roll-off); the order is the slope of the octave below the cutoff in 6 dB steps
    /// (1 to 4).
    /// </summary>
    internal class CutoffSource : ConfigurableIir, IWeakEventListener
    {
        private readonly ISignal<float> response;

        private readonly bool subwoofer;

        public CutoffSource(ISignal<float> response, bool subwoofer)
            : base(20f, 2, Polarity.Positive)
        {
            this.response = response;
            this.subwoofer = subwoofer;
            WeakEventRelay.AddListener(response, this);
            Estimate();
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            Estimate();
            return true;
        }

        private void Estimate()
        {
            float[] magnitudes = response.GetSamples();
            float binWidth = ArrayMath.GetBinSpacing(magnitudes.Length, response.SamplingRate);
            float bandLow = subwoofer ? 40f : 200f;
            float bandHigh = subwoofer ? 80f : 2000f;

            float reference = GetLevel(magnitudes, binWidth, bandLow, bandHigh);
            float lowest = 2f * binWidth;
            float frequency = lowest;
            for (float f = bandLow; f >= lowest; f /= 1.0293022f)
            {
                if (GetLevel(magnitudes, binWidth, f / 1.122462f, f * 1.122462f) < reference - 3f
                    && GetLevel(magnitudes, binWidth, f / 1.587401f, f / 1.259921f) < reference - 3f)
                {
                    frequency = f;
                    break;
                }
            }

            float slope = GetLevel(magnitudes, binWidth, frequency / 1.122462f, frequency * 1.122462f)
                - GetLevel(magnitudes, binWidth, frequency / 2.244924f, frequency / 1.781797f);
            Order = Math.Max(1, Math.Min(4, (int)Math.Round(slope / 6f)));
            Frequency = frequency;
        }

        /// <summary>
        /// The level in dB of the mean power of the bins between two frequencies (at least one bin).
        /// </summary>
        private static float GetLevel(float[] magnitudes, float binWidth, float low, float high)
        {
            int first = Math.Max(1, (int)Math.Round(low / binWidth));
            int last = Math.Min(magnitudes.Length - 1, Math.Max(first, (int)Math.Round(high / binWidth)));
            double power = 0;
            for (int i = first; i <= last; i++)
            {
                power += magnitudes[i] * magnitudes[i];
            }
            return 10f * (float)Math.Log10(power / (last - first + 1) + 1e-30);
        }
    }
}
