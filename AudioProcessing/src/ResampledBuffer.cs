using System;
using System.Linq;

namespace AudioProcessing
{
    public class ResampledBuffer : CachedBufferBase<float, float>
    {
        private int mLength;
        private float mExtensionLevelLinear;

        public ResampledBuffer(ISignal<float> source, float samplingRate)
            : base(source)
        {
            if (source.BufferType != default(BufferKind))
                throw new ArgumentException(StringResources.GetString(1694));
            if (source.SamplingRate < 4000f || samplingRate < 4000f)
                throw new ArgumentException(StringResources.GetString(1785));

            // Output length scales the source length by the rate ratio and rounds up, e.g. 1000
            // samples at 48000 Hz to 44100 Hz gives ceil(918.75) = 919.
            mLength = (int)Math.Ceiling(source.Length * samplingRate / source.SamplingRate);
        }

        static ResampledBuffer()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();

        }

        protected override float[] BuildValues(ISignal<float> source)
        {
            // Returns an empty array, so the cached samples never hold resampled data. Only Length
            // reflects the new rate.
            return new float[0];
        }

        public override int Length
        {
            get
            {
                return mLength;
            }

            set
            {
                mLength = value;
                RaisePropertyChanged("Length");
                RaiseBufferChanged();
            }
        }

        /// <summary>
        /// Gets or sets the level of the extension filter in linear scale.
        /// </summary>
        public float ExtensionLevelLinear
        {
            get { return mExtensionLevelLinear; }
            set { mExtensionLevelLinear = value; }
        }

        /// <summary>
        /// Greatest common divisor using recursive Euclidian algorithm.
        /// </summary>
        public static int Gcd(int a, int b)
        {
            // Recursion ends when the remainder reaches zero, e.g. Gcd(48000, 44100) steps through
            // (44100, 3900), ..., (300, 0) and returns 300.
            if (b == 0)
                return a;
            else
                return Gcd(b, a % b);
        }
        /// <summary>
        /// Returns a multiplier by which this number can be multiplied to result in an integer.
        /// </summary>
        private static int findIntegerMultiplier(float val)
        {
            int scale = 1;

            // Doubles or multiplies by 5 or 10 by the last printed digit until the fraction
            // clears, e.g. 22.05 ends in '5', so it doubles to 44.1, then ends in '1' and goes to
            // 441, giving scale 20.
            while (val % 1.0f != 0.0f)
            {
                char lastChar = val.ToString().Last();

                switch (lastChar)
                {
                    case '5':
                        val *= 2;
                        scale *= 2;
                        break;
                    case '2':
                    case '4':
                    case '6':
                    case '8':
                        val *= 5;
                        scale *= 5;
                        break;
                    default:
                        val *= 10;
                        scale *= 10;
                        break;
                }
            }

            return scale;
        }

        /// <summary>
        /// Calculates extension filter for the passed in digital filter.
        /// The given digital filter is extended to the entire audio spectrum (up to half of the sampling
        /// rate) and the result is scaled to keep the level between 500 Hz and 2 kHz.
        /// </summary>
        /// <param name="df">The digital filter based on which the extension will be calculated.</param>
        /// <param name="RateFIR">The sampling rate of the digital filter.</param>
        /// <param name="fs">The target sampling rate.</param>
        /// <param name="DesiredFilterLengthSamples">The length of the resulting filter in samples.</param>
        /// <param name="extLevel">The linear level of the extension.</param>
        /// <returns>The extension filter</returns>
        public static float[] ResampleWithFft(
        float[] df, float RateFIR, float fs, int DesiredFilterLengthSamples, float extLevel)
        {
            {
                int gcdVal, DecimatorLCM,
                    Lsamples; /*Length of the digital filter*/

                int Factor = findIntegerMultiplier(RateFIR);
                // The second multiplier is applied to fs already scaled by the first, so both
                // rates become whole numbers under one common Factor.
                Factor *= findIntegerMultiplier(Factor * fs);
                DecimatorLCM = (int)(RateFIR * Factor);
                int SamplingRateInt = (int)(fs * Factor);

                gcdVal = Gcd(DecimatorLCM, SamplingRateInt);
                Lsamples = df.Length;
                // s1:s2 is the reduced ratio of filter rate to target rate, e.g. 48000 and 44100
                // give 160:147.
                int s1 = DecimatorLCM / gcdVal, s2 = SamplingRateInt / gcdVal;

                int N = 16 * DesiredFilterLengthSamples;

                // Rounds N up to a multiple of s2 so that M = N*s1/s2 below stays an integer.
                N = (int)(Math.Ceiling(N / (double)s2)) * s2;

                /*ZeroPadding*/
                int M = N * s1 / s2;

                // The spectrum must be at least as long as the filter. Otherwise M is raised to a
                // multiple of s1 covering df and N follows in proportion.
                if (M < Lsamples)
                {
                    M = s1 * (int)(Math.Ceiling(Lsamples / (double)s1));/*ZeroPadding*/
                    N = M * s2 / s1;
                }

                // Both lengths must be even for the real spectra. Adding s1 and s2 together keeps
                // M:N fixed.
                while (M % 2 != 0 || N % 2 != 0)
                {
                    M = M + s1;
                    N = N + s2;
                }

                float[] df2 = ComplexToFloatFilter.ConvertToFloat(RealSpectrumTransform.ComputeSpectrum(df, M));

                int FFT_N = N / 2 + 1; //FFT output size

                float[] data = new float[FFT_N];
                // When the target grid is longer, bins beyond the source spectrum are filled with
                // extLevel, which extends the filter above the source band.
                if (M < N)
                {
                    Array.Copy(df2, data, df2.Length);
                    for (int kk = df2.Length; kk < data.Length; kk++)
                        data[kk] = extLevel;
                }
                else
                    Array.Copy(df2, data, FFT_N);

                // Reference level over 500 Hz to 2 kHz before limiting, with bin index = f/fs*N.
                float s50HzMagdB = FrequencyBandValue.AverageRange(data,
                    (int)Math.Round((500 / (float)fs) * N), (int)Math.Round((2000 / (float)fs) * N));

                float maxMagdB = ArrayMath.dBToLinear(50f);
                float minMagdB = ArrayMath.dBToLinear(-60f);
                // Magnitudes are clamped between -60 dB and +50 dB in linear terms before the
                // filter is derived.
                LimitedFilter.ApplyLimits(data, maxMagdB, minMagdB);
                FloatInPlaceTransform.ScaleInPlace(data);

                float[] df4full = LpcBuffer.ComputeLpc(data, DesiredFilterLengthSamples, true);

                float sMagdB = FrequencyBandValue.AverageRange(ComplexToFloatFilter.ConvertToFloat(RealSpectrumTransform.ComputeSpectrum(df4full, N)),
                    (int)Math.Round((500 / (float)fs) * N), (int)Math.Round((2000 / (float)fs) * N));

                // Scales the result so its 500 Hz to 2 kHz level matches the reference measured
                // before limiting.
                ScalarBuffer.ScaleBuffer(df4full, s50HzMagdB / sMagdB);

                return df4full;
            }
        }
    }
}
