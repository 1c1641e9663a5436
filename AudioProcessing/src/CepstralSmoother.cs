namespace AudioProcessing
{
    using System;
    using System.Windows;
    using Lanteno.Dsp2;

    /// <summary>
    /// Evaluates a sampled spectrum at arbitrary frequencies by
    /// interpolating between neighbouring bins.
    /// </summary>
    public class CepstralSmoother : FrequencyFunctionBase, IWeakEventListener
    {
        private readonly ISignal<float> source;
        private bool logFrequencyInterpolation;
        private bool logMagnitudeInterpolation;
        private float? extrapolationValue;

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="CepstralSmoother"/> class.
        /// </summary>
        /// <param name="source">The sampled spectrum.</param>
        public CepstralSmoother(ISignal<float> source)
            : this(source, true, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="CepstralSmoother"/> class.
        /// </summary>
        /// <param name="source">The sampled spectrum.</param>
        /// <param name="logFrequencyInterpolation">
        /// True to interpolate on a logarithmic frequency scale.
        /// </param>
        /// <param name="logMagnitudeInterpolation">
        /// True to interpolate the values geometrically.
        /// </param>
        public CepstralSmoother(
            ISignal<float> source,
            bool logFrequencyInterpolation,
            bool logMagnitudeInterpolation)
        {
            if (source == null)
            {
                throw new ArgumentNullException(StringResources.GetString(1072));
            }

            // Only sources whose IsEven is true are accepted.
            if (!source.IsEven)
            {
                throw new NotImplementedException(StringResources.GetString(1085));
            }

            this.source = source;
            this.logFrequencyInterpolation = logFrequencyInterpolation;
            this.logMagnitudeInterpolation = logMagnitudeInterpolation;
            WeakEventRelay.AddListener(this.source, this);
        }

        static CepstralSmoother()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }

        /// <summary>
        /// Gets or sets the value used in place of bin positions below
        /// the first bin; null uses the first non-zero position.
        /// </summary>
        public float? ExtrapolationValue
        {
            get
            {
                return this.extrapolationValue;
            }

            set
            {
                this.extrapolationValue = value;
                this.OnChanged();
            }
        }

        /// <summary>
        /// Handles a change of the source.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            this.OnChanged();
            return true;
        }

        /// <summary>
        /// Evaluates the spectrum at the given frequencies.
        /// </summary>
        /// <param name="frequencies">The ascending frequencies.</param>
        /// <param name="argument">Not used.</param>
        /// <returns>The interpolated values.</returns>
        public override unsafe float[] Evaluate(float[] frequencies, float argument)
        {
            if (frequencies.Length == 0)
            {
                return new float[0];
            }

            int count = frequencies.Length;
            // Frequencies must be ascending. Trailing ones at or above half the sampling rate are
            // dropped here and later filled with the last sample.
            while (count > 0 && frequencies[count - 1] >= this.source.SamplingRate / 2f)
            {
                count--;
            }

            float[] result = new float[frequencies.Length];
            // This converts hertz to fractional bin positions. Example: Length 513 at 48000 Hz
            // gives 1024/48000 per hertz, so 24000 Hz maps to bin 512.
            float binsPerHertz = (this.source.Length - 1) * 2 / this.source.SamplingRate;
            float[] samples = this.source.GetSamples();
            if (count == 0)
            {
                SignalBuffer.Fill(samples[samples.Length - 1], result, 0, result.Length);
                return result;
            }

            float[] positions = new float[count];
            int[] binIndices = new int[count];

            fixed (float* frequenciesPtr = frequencies, positionsPtr = positions)
            {
                IppLibrary.MulC(frequenciesPtr, binsPerHertz, positionsPtr, count);

                fixed (int* indicesPtr = binIndices)
                {
                    // These integer bin indices are used to pick the neighbouring samples further
                    // down.
                    IppLibrary.ConvertToInt(positionsPtr, indicesPtr, count, IppRoundMode.ippRndZero, 0);
                }
            }

            float[] lower = new float[count];
            float[] upper = new float[count];
            int first = 0;

            // Zero hertz has no logarithm, so it is left out of the log-scale steps and set from
            // samples[0] at the end.
            if (this.logFrequencyInterpolation && frequencies[0] == 0f)
            {
                first = 1;
                count--;
                if (count == 0)
                {
                    result[0] = samples[0];
                    SignalBuffer.Fill(samples[samples.Length - 1], result, 1, result.Length - 1);
                    return result;
                }
            }

            // The pointers start at first, so the block operations skip a zero-hertz entry.
            fixed (float* positionPtr = &positions[first], lowerPtr = &lower[first], upperPtr = &upper[first], resultPtr = &result[first])
            {
                IppvmNative.ippsFloor_32f(positionPtr, lowerPtr, count);
                IppvmNative.ippsCeil_32f(positionPtr, upperPtr, count);

                if (this.logFrequencyInterpolation)
                {
                    if (this.ExtrapolationValue != 0f)
                    {
                        float fill = this.ExtrapolationValue.HasValue
                            ? this.ExtrapolationValue.Value
                            : (positions[0] == 0f ? positions[1] : positions[0]);

                        // Zero floors are replaced so the later divisions and logs have a nonzero
                        // lower bin.
                        for (int i = 0; i < count && lower[i] == 0f; i++)
                        {
                            lower[i] = fill;
                        }
                    }

                    // These five steps turn positions into the fraction of the way between the two
                    // neighbouring bins, measured on a log-frequency scale.
                    IppLibrary.DivV(lowerPtr, positionPtr, count);
                    IppLibrary.DivV(lowerPtr, upperPtr, count);
                    IppLibrary.LogV(positionPtr, count);
                    IppLibrary.LogV(upperPtr, count);
                    IppLibrary.DivV(upperPtr, positionPtr, count);
                }
                else
                {
                    // In the linear case the fraction is the position minus its floor. Example:
                    // 3.25 gives 0.25.
                    IppLibrary.SubV(lowerPtr, positionPtr, count);
                }

                // The result receives the value of the lower bin and
                // "lower" is reused for the value of the next bin.
                for (int i = 0; i < count + first; i++)
                {
                    // Reading binIndices[i] + 1 relies on the Nyquist trim above, which keeps
                    // every index below the last bin.
                    result[i] = samples[binIndices[i]];
                    lower[i] = samples[binIndices[i] + 1];
                }

                if (!this.logMagnitudeInterpolation)
                {
                    // Linear interpolation, lower + frac·(next − lower).
                    IppLibrary.SubV(resultPtr, lowerPtr, count);
                    IppLibrary.MulV(positionPtr, lowerPtr, count);
                    IppLibrary.AddV(lowerPtr, resultPtr, count);
                }
                else
                {
                    // Geometric interpolation, lower·(next/lower)^frac. This needs nonzero
                    // samples.
                    IppLibrary.DivV(resultPtr, lowerPtr, count);
                    IppvmNative.ippsPow_32f_A24(lowerPtr, positionPtr, upperPtr, count);
                    IppLibrary.MulV(upperPtr, resultPtr, count);
                }
            }

            if (first == 1)
            {
                result[0] = samples[0];
                count++;
            }

            // Every output position from count onward receives the last sample of the source.
            SignalBuffer.Fill(samples[samples.Length - 1], result, count, result.Length - count);
            return result;
        }
    }
}
