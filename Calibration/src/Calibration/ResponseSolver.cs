using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Calibration
{
    /// <summary>
    /// Resample throws NotImplementedException (nothing calls it). The two-argument Resample passes
    /// channel 0.
    /// </summary>
    public static class ResponseSolver
    {
        public static void Resample(float[] samples, SpeakerSettings[] speakers)
        {
            Resample(samples, speakers, 0);
        }

        public static void Resample(float[] samples, SpeakerSettings[] speakers, int channel)
        {
            throw new NotImplementedException(StringTable.LookupString(19197));
        }

        /// <summary>
        /// The biquad of one parametric band: response gets its numerator b0..b2, smoothed its
        /// denominator a0..a2 (a0 = 1), built as the target curve builds the band (Distance is the
        /// frequency, Level the Q, Gain in dB). A first-order kind leaves the third terms as they were.
        /// </summary>
        internal static void SmoothResponse(double[] response, double[] smoothed, SpeakerSettings speaker, int sampleRate)
        {
            Lanteno.Dsp2.Biquad biquad = new Lanteno.Dsp2.Biquad((AudioProcessing.Glyph)speaker.SpeakerType, speaker.Distance, speaker.Level,
                AudioProcessing.ArrayMath.DecibelsToLinear(speaker.Gain), sampleRate);
            biquad.Coefficients.Numerator.CopyTo(response, 0);
            biquad.Coefficients.Denominator.CopyTo(smoothed, 0);
        }
    }
}
