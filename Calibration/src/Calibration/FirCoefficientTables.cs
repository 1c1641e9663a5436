using System;

namespace Calibration
{
    /// <summary>
    /// Low-pass FIR tables for the factor-4 multirate (Mrate3) stages: each passes up to about an
    /// eighth of the stage's input rate, so the following decimation by 4 does not alias. They are
    /// windowed-sinc designs (Blackman window) with unit gain at 0 Hz; the names tell the length
    /// (Short, Narrow, Mid, Sharp, Wide) of the table.
    /// </summary>
    internal static class FirCoefficientTables
    {
        internal static readonly float[] ShortSmoothingTaps = DesignLowPass(31, 0.11f);
        internal static readonly float[] ShortResampleTaps = DesignLowPass(47, 0.11f);
        internal static readonly float[] NarrowResampleTaps = DesignLowPass(63, 0.11f);
        internal static readonly float[] NarrowLowPassTaps = DesignLowPass(63, 0.1f);
        internal static readonly float[] MidResampleTaps = DesignLowPass(79, 0.11f);
        internal static readonly float[] MidLowPassTaps = DesignLowPass(79, 0.1f);
        internal static readonly float[] SharpLowPassTaps = DesignLowPass(101, 0.11f);
        internal static readonly float[] WideLowPassTaps = DesignLowPass(101, 0.12f);

        /// <summary>
        /// cutoff is a fraction of the sample rate (0.125 is an eighth of it).
        /// </summary>
        private static float[] DesignLowPass(int length, float cutoff)
        {
            float[] taps = new float[length];
            double middle = (length - 1) / 2.0;
            double sum = 0.0;
            for (int n = 0; n < length; n++)
            {
                double x = n - middle;
                double sinc = (x == 0.0) ? 2.0 * cutoff : Math.Sin(2.0 * Math.PI * cutoff * x) / (Math.PI * x);
                double window = 0.42 - 0.5 * Math.Cos(2.0 * Math.PI * n / (length - 1)) + 0.08 * Math.Cos(4.0 * Math.PI * n / (length - 1));
                taps[n] = (float)(sinc * window);
                sum += taps[n];
            }
            for (int n = 0; n < length; n++)
            {
                taps[n] = (float)(taps[n] / sum);
            }
            return taps;
        }
    }
}
