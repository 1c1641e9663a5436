using System;
using AudioProcessing;

namespace Calibration
{
    /// <summary>
    /// Frequency axes of the curves the engine shows and stores. Level conversions are ArrayMath's.
    /// </summary>
    internal static class DecibelConversion
    {
        /// <summary>
        /// count frequencies from start to end, evenly spaced on a logarithmic scale (both ends
        /// included; a single point is the start frequency).
        /// </summary>
        internal static float[] GetFrequencies(float startFrequency, float endFrequency, int count)
        {
            float[] frequencies = new float[count];
            double ratio = count > 1 ? Math.Log(endFrequency / startFrequency) / (count - 1) : 0.0;
            for (int i = 0; i < count; i++)
            {
                frequencies[i] = (float)(startFrequency * Math.Exp(ratio * i));
            }
            return frequencies;
        }

        internal static float[] CreateFrequencyAxis(float minFrequency, float maxFrequency, int count)
        {
            return GetFrequencies(minFrequency, maxFrequency, count);
        }

        /// <summary>
        /// The frequencies of the bins of the spectrum of a 48 kHz filter of the given length.
        /// </summary>
        internal static float[] GetBinFrequencies(int filterLength)
        {
            return ArrayMath.CreateFrequencyAxis(RealSpectrumTransform.GetSpectrumLength(filterLength), 48000f);
        }
    }
}
