using System;
using System.Windows;
using Lanteno.Dsp2;
using Lanteno.Security;

namespace AudioProcessing
{
    /// <summary>
    ///     Interpolates a sampled frequency response at arbitrary frequencies.
    /// </summary>
    public class FrequencyInterpolator : FrequencyFunctionBase, IWeakEventListener
    {
        /// <summary> The sampled response to interpolate. </summary>
        private readonly ISignal<float> _source;

        /// <summary> Whether the interpolation runs on a logarithmic frequency axis. </summary>
        private bool _logFrequency;

        /// <summary> Whether the interpolation runs on the logarithm of the samples. </summary>
        private bool _logMagnitude;

        private Nullable<float> _dcGain;

        private Nullable<float> _nyquistGain;

        private Nullable<float> _floorGain;

        private bool _extendToNyquist = true;

        static FrequencyInterpolator()
        {
            SignatureVerification.VerifyCaller();
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="FrequencyInterpolator"/> class.
        /// </summary>
        /// <param name="source">
        ///     The sampled response.
        /// </param>
        public FrequencyInterpolator(ISignal<float> source)
            : this(source, true, true)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="FrequencyInterpolator"/> class.
        /// </summary>
        /// <param name="source">
        ///     The sampled response.
        /// </param>
        /// <param name="logFrequency">
        ///     Indicates whether the interpolation uses a logarithmic frequency axis.
        /// </param>
        /// <param name="logMagnitude">
        ///     Indicates whether the interpolation uses the logarithm of the samples.
        /// </param>
        public FrequencyInterpolator(
            ISignal<float> source,
            bool logFrequency,
            bool logMagnitude)
        {
            if (source == null)
            {
                throw new ArgumentNullException(
                    StringResources.GetString(1072));
            }

            if (!source.IsEven)
            {
                throw new NotImplementedException(
                    StringResources.GetString(1085));
            }

            this._source = source;
            this._logFrequency = logFrequency;
            this._logMagnitude = logMagnitude;
        }

        /// <summary>
        ///     Raises the change notification when a watched source changes.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            this.OnChanged();
            return true;
        }

        /// <summary>
        ///     Gets or sets the value that replaces the slope at the first point.
        /// </summary>
        public Nullable<float> DcGain
        {
            get { return this._dcGain; }
            set
            {
                this._dcGain = value;
                this.OnChanged();
            }
        }

        /// <summary>
        ///     Gets or sets the value that replaces the slope at the last point.
        /// </summary>
        public Nullable<float> NyquistGain
        {
            get { return this._nyquistGain; }
            set
            {
                this._nyquistGain = value;
                this.OnChanged();
            }
        }

        /// <summary>
        ///     Gets or sets the value indicating whether frequencies above the nyquist
        ///     are covered by an extra point that repeats the last sample.
        /// </summary>
        public bool ExtendToNyquist
        {
            get { return this._extendToNyquist; }
            set
            {
                if (this._extendToNyquist != value)
                {
                    this._extendToNyquist = value;
                    this.OnChanged();
                }
            }
        }

        /// <summary>
        ///     Gets or sets the value that replaces a zero lower bin on the logarithmic axis.
        /// </summary>
        public Nullable<float> FloorGain
        {
            get { return this._floorGain; }
            set
            {
                this._floorGain = value;
                this.OnChanged();
            }
        }

        /// <summary>
        ///     Overridden. Interpolates the sampled response at the specified frequencies.
        /// </summary>
        /// <param name="frequencyArray">
        ///     The frequencies to evaluate.
        /// </param>
        /// <param name="value">
        ///     Not used.
        /// </param>
        /// <returns>
        ///     The interpolated response at <paramref name="frequencyArray"/>.
        /// </returns>
        public override unsafe float[] Evaluate(
            float[] frequencyArray,
            float value)
        {
            int length = frequencyArray.Length;
            if (length == 0)
            {
                return new float[0];
            }

            float[] retval = new float[length];

            // Cubic segments need at least two samples; with one the response is that sample
            // everywhere, and with none it is unity gain.
            int signalCount = this._source.Length;

            #region One Point

            // With fewer than two samples there is nothing to interpolate, so report a constant.
            if (signalCount < 2)
            {
                fixed (float* transform = retval)
                {
                    IppLibrary.Set(
                        (signalCount == 0) ?
                            1f :
                            this._source.GetSamples()[0],
                        transform,
                        length);
                }
                return retval;
            }

            #endregion

            #region Two+ Point

            // Counts back over trailing frequencies at or above half the sampling rate, so the
            // frequency array is taken to be ascending. Everything below cutoffIndex lies between
            // two real samples.
            int cutoffIndex = length;
            while (cutoffIndex > 0 &&
                frequencyArray[cutoffIndex - 1] >= this._source.SamplingRate / 2f)
            {
                cutoffIndex--;
            }

            int inBandCount = cutoffIndex;

            // An extra point is added only when the highest requested frequency is strictly above
            // half the sampling rate. Once added, every frequency, even past the band, is
            // interpolated against it, so cutoffIndex covers the whole array.
            bool extend = frequencyArray[length - 1] > this._source.SamplingRate / 2f
                && this.ExtendToNyquist;
            if (extend)
            {
                signalCount++;
                cutoffIndex = length;
            }

            int lastIndex = signalCount - 1;
            float[] positions = new float[signalCount];

            // Bin spacing comes from the real sample count, so the extra point does not change
            // where the real samples sit.
            float binSpacing = ArrayMath.GetBinSpacing(
                signalCount - (extend ? 1 : 0),
                this._source.SamplingRate);
            float binsPerHertz = 1f / binSpacing;

            #region Get the samples and their slopes

            // Pull the samples into a local copy. When extending, the extra
            // point repeats the last sample.
            float[] samples = new float[signalCount];
            this._source.CopySamplesTo(samples);
            if (extend)
            {
                // The extra point takes the last real sample's value, so the last segment starts
                // level.
                samples[lastIndex] = samples[lastIndex - 1];
            }

            float[] slopes = new float[signalCount];
            float[] scratch = new float[signalCount];

            fixed (float* positions_ptr = positions,
                    samples_ptr = samples,
                    slopes_ptr = slopes,
                    scratch_ptr = scratch)
            {
                if (this._logMagnitude)
                {
                    IppLibrary.LnInPlace(samples_ptr, signalCount);
                }

                // Differences between neighbouring samples.
                IppLibrary.Sub(samples_ptr, samples_ptr + 1, slopes_ptr, lastIndex);

                // Positions of the samples in bins.
                IppLibrary.VectorSlope(positions_ptr, signalCount, 0f, 1f);

                if (extend)
                {
                    // Places the extra point at the highest requested frequency, measured in bins.
                    // For example, with 5 real samples at 48000 Hz and a request of 30000 Hz, the
                    // position is 30000 * 4 * 2 / 48000 = 5.
                    positions[lastIndex] =
                        frequencyArray[length - 1] * (lastIndex - 1) * 2f / this._source.SamplingRate;
                }

                if (this._logFrequency)
                {
                    // The log of bin 0 is undefined, so its position is set to the lowest float.
                    // That makes the first slope close to zero.
                    positions[0] = float.MinValue;
                    IppLibrary.LnInPlace(positions_ptr + 1, signalCount - 1);
                    IppLibrary.Sub(positions_ptr, positions_ptr + 1, scratch_ptr, lastIndex);
                    // Turns the sample differences into slopes per unit of log-frequency.
                    IppLibrary.DivInPlace(scratch_ptr, slopes_ptr, lastIndex);
                }

                // DcGain replaces the raw first slope and is averaged into the tangent at point 1
                // like any other slope.
                if (this.DcGain.HasValue)
                {
                    slopes[0] = this.DcGain.Value;
                }

                // With the extra point, NyquistGain is ignored and the last slope repeats the one
                // before it.
                if (this.NyquistGain.HasValue && !extend)
                {
                    slopes[lastIndex] = this.NyquistGain.Value;
                }
                else
                {
                    // The last tangent is not averaged, because it has no right neighbour.
                    slopes[lastIndex] = slopes[lastIndex - 1];
                }

                // Average neighbouring slopes to get the tangent at each interior point.
                IppLibrary.Add(slopes_ptr, slopes_ptr + 1, scratch_ptr, lastIndex);
                IppLibrary.DivC(scratch_ptr, 2f, slopes_ptr + 1, lastIndex - 1);
            }

            #endregion

            #region Locate each frequency between two samples

            // Left sample index for each frequency inside the interpolated range.
            int[] leftIndices = new int[cutoffIndex];
            float[] binPositions = new float[length];

            fixed (float* frequency_array_ptr = frequencyArray,
                binPositions_ptr = binPositions)
            {
                IppLibrary.MulC(frequency_array_ptr, binsPerHertz, binPositions_ptr, length);

                fixed (int* leftIndices_ptr = leftIndices)
                {
                    // In-band frequencies take the floor of their bin as the left index.
                    // Frequencies past the band all fall in the final segment, which starts at
                    // lastIndex - 1.
                    IppLibrary.Convert(binPositions_ptr, leftIndices_ptr, inBandCount, IppRoundMode.ippRndZero, 0);
                    IppLibrary.SetInt(lastIndex - 1, leftIndices_ptr + inBandCount, cutoffIndex - inBandCount);
                }
            }

            float[] leftSlopes = new float[cutoffIndex];
            float[] rightSlopes = new float[cutoffIndex];
            float[] leftValues = new float[cutoffIndex];
            float[] rightValues = new float[cutoffIndex];

            for (int i = 0; i < cutoffIndex; i++)
            {
                // Reading leftIndices[i] + 1 relies on every in-band bin being below lastIndex.
                leftValues[i] = samples[leftIndices[i]];
                rightValues[i] = samples[leftIndices[i] + 1];
                leftSlopes[i] = slopes[leftIndices[i]];
                rightSlopes[i] = slopes[leftIndices[i] + 1];
            }

            float[] leftBins = new float[cutoffIndex];
            float[] rightBins = new float[cutoffIndex];

            #endregion

            #region Evaluate the cubic segments

            fixed (float* bin_ptr = binPositions,
                left_ptr = leftBins,
                right_ptr = rightBins,
                leftSlopes_ptr = leftSlopes,
                rightSlopes_ptr = rightSlopes,
                leftValues_ptr = leftValues,
                rightValues_ptr = rightValues,
                retval_ptr = retval)
            {
                IppvmNative.ippsFloor_32f(bin_ptr, left_ptr, inBandCount);
                IppvmNative.ippsCeil_32f(bin_ptr, right_ptr, inBandCount);

                for (int i = 0; i < inBandCount; i++)
                {
                    // A frequency that lands exactly on a bin would give a zero-width segment, so
                    // the upper bound is moved one bin up.
                    if (left_ptr[i] == right_ptr[i])
                    {
                        right_ptr[i] += 1f;
                    }
                }

                if (extend)
                {
                    // In log mode positions already hold logarithms, so they are turned back into
                    // bins here and logged again below.
                    if (this._logFrequency)
                    {
                        IppLibrary.Set(
                            (float)System.Math.Exp(positions[lastIndex - 1]),
                            left_ptr + inBandCount,
                            cutoffIndex - inBandCount);
                        IppLibrary.Set(
                            (float)System.Math.Exp(positions[lastIndex]),
                            right_ptr + inBandCount,
                            cutoffIndex - inBandCount);
                    }
                    else
                    {
                        IppLibrary.Set(positions[lastIndex - 1], left_ptr + inBandCount, cutoffIndex - inBandCount);
                        IppLibrary.Set(positions[lastIndex], right_ptr + inBandCount, cutoffIndex - inBandCount);
                    }
                }

                if (this._logFrequency)
                {
                    // A zero lower bound has no logarithm, so replace it.
                    if (this.FloorGain != 0f)
                    {
                        float floor = this.FloorGain.HasValue
                            ? this.FloorGain.Value
                            : (binPositions[0] == 0f && length > 1 ? binPositions[1] : binPositions[0]);

                        // Only a leading run of zero lower bounds is replaced. Frequencies are
                        // ascending, so zeros can only appear at the start.
                        for (int i = 0; i < inBandCount && leftBins[i] == 0f; i++)
                        {
                            leftBins[i] = floor;
                        }
                    }

                    // Position within each segment on the logarithmic axis.
                    IppLibrary.DivInPlace(left_ptr, bin_ptr, cutoffIndex);
                    IppLibrary.DivInPlace(left_ptr, right_ptr, cutoffIndex);
                    IppLibrary.LnInPlace(bin_ptr, cutoffIndex);
                    IppLibrary.LnInPlace(right_ptr, cutoffIndex);
                    IppLibrary.DivInPlace(right_ptr, bin_ptr, cutoffIndex);
                    // Past the interpolated range, positions become log-bins to match the
                    // log-scaled positions array used by the linear continuation.
                    IppLibrary.LnInPlace(bin_ptr + cutoffIndex, length - cutoffIndex);

                    // Scale the tangents by the segment widths.
                    IppLibrary.MulInPlace(right_ptr, leftSlopes_ptr, cutoffIndex);
                    IppLibrary.MulInPlace(right_ptr, rightSlopes_ptr, cutoffIndex);
                }
                else
                {
                    // On the linear axis, t = bin - floor(bin) for in-band frequencies. Their
                    // segments are one bin wide, so the tangents need no scaling.
                    IppLibrary.SubInPlace(left_ptr, bin_ptr, cutoffIndex);
                    // The extended segment is wider than one bin, so t is divided by its width and
                    // only the left tangent is scaled. The right tangent is the last slope already
                    // in use.
                    IppLibrary.DivCInPlace(
                        positions[lastIndex] - positions[lastIndex - 1],
                        bin_ptr + inBandCount,
                        cutoffIndex - inBandCount);
                    IppLibrary.MulCInPlace(
                        positions[lastIndex] - positions[lastIndex - 1],
                        leftSlopes_ptr + inBandCount,
                        cutoffIndex - inBandCount);
                }

                // Cubic Hermite segment in Horner form.
                IppLibrary.Add(leftSlopes_ptr, rightSlopes_ptr, retval_ptr, cutoffIndex);
                // Gives ((2a + 2b... written as h(t) = a + t(m0 + t(3(b - a) - 2m0 - m1 + t(2(a -
                // b) + m0 + m1)))), where a and b are the end values and m0 and m1 are the
                // tangents.
                IppLibrary.AddProductC(leftValues_ptr, 2f, retval_ptr, cutoffIndex);
                IppLibrary.AddProductC(rightValues_ptr, -2f, retval_ptr, cutoffIndex);
                IppLibrary.MulInPlace(bin_ptr, retval_ptr, cutoffIndex);
                IppLibrary.AddProductC(leftSlopes_ptr, -2f, retval_ptr, cutoffIndex);
                IppLibrary.SubInPlace(rightSlopes_ptr, retval_ptr, cutoffIndex);
                IppLibrary.AddProductC(leftValues_ptr, -3f, retval_ptr, cutoffIndex);
                IppLibrary.AddProductC(rightValues_ptr, 3f, retval_ptr, cutoffIndex);
                IppLibrary.MulInPlace(bin_ptr, retval_ptr, cutoffIndex);
                IppLibrary.AddInPlace(leftSlopes_ptr, retval_ptr, cutoffIndex);
                IppLibrary.MulInPlace(bin_ptr, retval_ptr, cutoffIndex);
                IppLibrary.AddInPlace(leftValues_ptr, retval_ptr, cutoffIndex);

                // Beyond the interpolated range, continue linearly from the last point.
                IppLibrary.Set(
                    samples[lastIndex] - slopes[lastIndex] * positions[lastIndex],
                    retval_ptr + cutoffIndex,
                    length - cutoffIndex);
                IppLibrary.AddProductC(
                    bin_ptr + cutoffIndex,
                    slopes[lastIndex],
                    retval_ptr + cutoffIndex,
                    length - cutoffIndex);

                if (this._logMagnitude)
                {
                    // Undoes the log taken on the samples, so the output is back in linear units.
                    IppLibrary.ExpInPlace(retval_ptr, length);
                }
            }

            #endregion

            #region Fix the DC

            if (this._logFrequency && frequencyArray[0] == 0f)
            {
                // ln(0) is not finite on the log axis, so a request at DC takes the first sample
                // directly. In log-magnitude mode this sample is still a logarithm, so it is
                // exponentiated.
                retval[0] = this._logMagnitude ? (float)System.Math.Exp(samples[0]) : samples[0];
            }

            #endregion

            return retval;

            #endregion
        }
    }
}
