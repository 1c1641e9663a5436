using System;
using AudioProcessing;

namespace Calibration
{
    internal static class FilterOrderHelper
    {
        /// <summary>
        /// The magnitudes of a 48 kHz spectrum (its bins spread from 0 Hz to half the rate) at the
        /// given frequencies, each taken from the nearest bin.
        /// </summary>
        internal static float[] ToMagnitudes(ComplexValue[] spectrum, float[] frequencies)
        {
            float binWidth = ArrayMath.GetBinSpacing(spectrum.Length, 48000f);
            float[] magnitudes = new float[frequencies.Length];
            for (int i = 0; i < frequencies.Length; i++)
            {
                int bin = Math.Min(spectrum.Length - 1, (int)Math.Round(frequencies[i] / binWidth));
                ComplexValue value = spectrum[bin];
                magnitudes[i] = (float)Math.Sqrt(value._real * value._real + value._imag * value._imag);
            }
            return magnitudes;
        }
    }
}
