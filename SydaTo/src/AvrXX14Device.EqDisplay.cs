using System;

namespace SydaTo
{
    /// <summary>
    /// The EQ display the receiver shows for a committed filter: its magnitude (dB) at 61 bands
    /// (sixth-octaves from 20 Hz to 20.5 kHz) and at 9 octave bands (62.5 Hz to 16 kHz), read from
    /// the filter's spectrum at 48 kHz.
    /// </summary>
    public partial class AvrXX14Device
    {
        /// <summary>
        /// The spectrum of the first length taps of src, zero-padded to fftLength (a power of two)
        /// bins, into fres.
        /// </summary>
        private void FourierTransformF(float[] src, int length, Complex_tag[] fres, int fftLength)
        {
            double[] re = new double[fftLength];
            double[] im = new double[fftLength];
            for (int n = 0; n < Math.Min(length, fftLength); n++)
            {
                re[n] = src[n];
            }
            // Radix-2 in place: bit-reversed order, then butterflies.
            for (int i = 1, j = 0; i < fftLength; i++)
            {
                int bit = fftLength >> 1;
                for (; (j & bit) != 0; bit >>= 1)
                {
                    j ^= bit;
                }
                j ^= bit;
                if (i < j)
                {
                    double t = re[i]; re[i] = re[j]; re[j] = t;
                    t = im[i]; im[i] = im[j]; im[j] = t;
                }
            }
            for (int size = 2; size <= fftLength; size <<= 1)
            {
                double angle = -2.0 * Math.PI / size;
                for (int start = 0; start < fftLength; start += size)
                {
                    for (int k = 0; k < size / 2; k++)
                    {
                        double wr = Math.Cos(angle * k), wi = Math.Sin(angle * k);
                        int a = start + k, b = a + size / 2;
                        double br = re[b] * wr - im[b] * wi;
                        double bi = re[b] * wi + im[b] * wr;
                        re[b] = re[a] - br;
                        im[b] = im[a] - bi;
                        re[a] += br;
                        im[a] += bi;
                    }
                }
            }
            for (int k = 0; k < fftLength; k++)
            {
                fres[k].re = (float)re[k];
                fres[k].im = (float)im[k];
            }
        }

        private void meq_eqdisplay(ref Complex_tag[] fres, ref float[] eqDisplay)
        {
            for (int p = 0; p < eqDisplay.Length; p++)
            {
                eqDisplay[p] = MagnitudeDb(fres, 20.0 * Math.Pow(2.0, p / 6.0));
            }
        }

        private void meq_eqdisplayEQ9BAND(ref Complex_tag[] fres, ref float[] eqDisplay)
        {
            for (int p = 0; p < eqDisplay.Length; p++)
            {
                eqDisplay[p] = MagnitudeDb(fres, 62.5 * Math.Pow(2.0, p));
            }
        }

        /// <summary>
        /// The level (dB) of the bin nearest to frequency.
        /// </summary>
        private static float MagnitudeDb(Complex_tag[] fres, double frequency)
        {
            int bin = (int)Math.Round(frequency * fres.Length / SAMPLE_RATE);
            double magnitude = Math.Sqrt(fres[bin].re * fres[bin].re + fres[bin].im * fres[bin].im);
            return (float)(20.0 * Math.Log10(Math.Max(magnitude, 1e-10)));
        }
    }
}
