using AudioProcessing;

namespace Calibration
{
    /// <summary>
    /// The target curves that curve-based filter exports store instead of taps: the magnitude of the
    /// 48 kHz filter's response, over the whole band and in detail at the bottom of it.
    /// </summary>
    internal static class TargetCurveCalculator
    {
        /// <summary>
        /// curve receives the response at its length of evenly spaced frequencies from 0 Hz to half
        /// the rate; lowCurve receives the response at the lowest bins of a designLength-tap filter
        /// (48000 / designLength Hz apart).
        /// </summary>
        internal static void CalculateTargetCurve(float[] taps, int designLength, float[] curve, float[] lowCurve)
        {
            float[] frequencies = ArrayMath.CreateFrequencyAxis(curve.Length, 48000f);
            DftFilter.ComputeSpectrum(frequencies, taps, 48000f).CopyTo(curve, 0);

            float[] lowFrequencies = new float[lowCurve.Length];
            for (int i = 0; i < lowFrequencies.Length; i++)
            {
                lowFrequencies[i] = i * 48000f / designLength;
            }
            DftFilter.ComputeSpectrum(lowFrequencies, taps, 48000f).CopyTo(lowCurve, 0);
        }
    }
}
