/*
 * Splits a long FIR filter into a chain of stages, each running at a quarter of the rate of the
 * stage before it, and merges such a chain back into one full-rate filter. DesignStageFilters
 * calls SplitStage repeatedly. SplitStage keeps a tapered head of the current filter, then filters
 * the remainder and decimates it by 4, and that remainder becomes the input of the next split.
 * ReverseFilterChain walks back from the last stage, and CombineStages upsamples each merged tail
 * by 4 and adds the preceding head. SplitStage and CombineStages are each called twice per stage:
 * first with null buffers and a zero length to learn the output size, then with allocated buffers.
 */
using System;
using Lanteno.MultEQ4;

namespace Calibration
{
    /// <summary>
    /// Designs and merges variable-rate FIR filter stages.
    /// </summary>
    public static class FirDesigner
    {
        /// <summary>
        /// Default coefficient set for SplitStage and CombineStages whenever no window array is
        /// passed. Its 101 entries give CombineStages a phaseLength of (101 - 1) / 4 + 1 = 26 and
        /// SplitStage a reverse-mode overlap of 100 * 3 / 2 = 150.
        /// </summary>
        private static float[] s_DefaultMinwindow = new float[]
        {
            2.3671348e-06f, 2.5579218e-05f, 5.4112083e-05f, 6.3850326e-05f, 2.8211321e-05f,
            -6.0350285e-05f, -0.00017173095f, -0.00023875358f, -0.00018626929f, 1.8828146e-05f,
            0.00032286465f, 0.0005796796f, 0.00060477114f, 0.00027797814f, -0.00035319032f,
            -0.0010358108f, -0.0013875728f, -0.0010799322f, -5.3033236e-05f, 0.0013570134f,
            0.0024827425f, 0.0026035723f, 0.0013399149f, -0.0010303649f, -0.0035360863f,
            -0.0048554875f, -0.0039473684f, -0.00069558085f, 0.0037848933f, 0.0074322573f,
            0.008103112f, 0.004692865f, -0.0020258536f, -0.009355183f, -0.013619496f,
            -0.011839848f, -0.0034357905f, 0.008904472f, 0.019802151f, 0.023237444f,
            0.015383682f, -0.0029609327f, -0.025549335f, -0.042134475f, -0.04193547f,
            -0.017940892f, 0.029641416f, 0.092305884f, 0.15522088f, 0.2017382f,
            0.21887451f, 0.2017382f, 0.15522088f, 0.092305884f, 0.029641418f,
            -0.017940892f, -0.04193547f, -0.042134475f, -0.025549335f, -0.0029609331f,
            0.01538368f, 0.023237444f, 0.019802151f, 0.008904473f, -0.00343579f,
            -0.011839848f, -0.013619496f, -0.009355183f, -0.0020258538f, 0.0046928646f,
            0.008103112f, 0.0074322578f, 0.0037848935f, -0.0006955805f, -0.0039473684f,
            -0.0048554875f, -0.0035360868f, -0.0010303651f, 0.0013399147f, 0.0026035723f,
            0.0024827425f, 0.0013570135f, -5.3033124e-05f, -0.0010799321f, -0.0013875728f,
            -0.0010358109f, -0.0003531904f, 0.00027797802f, 0.0006047711f, 0.0005796796f,
            0.00032286468f, 1.8828188e-05f, -0.00018626924f, -0.00023875355f, -0.00017173094f,
            -6.0350278e-05f, 2.8211314e-05f, 6.385031e-05f, 5.411207e-05f, 2.5579213e-05f,
            2.3671328e-06f
        };

        /// <summary>
        /// Splits the filter into a chain of variable-rate FIR stages, one per output length.
        /// The first stage is applied first. If reverse is null, every stage is reversed.
        /// </summary>
        public static float[][] DesignStageFilters(FIRFilter filter, int[] outLengths, float[][] vrfilters, bool[] reverse, int[] approxTransition)
        {
            int chorder;
            int i;

            int j;

            int l;
            // A null reverse is replaced by an all-true array sized from vrfilters, so vrfilters
            // must hold at least one entry per split, that is outLengths.Length - 1.
            if ((reverse == null))
            {
                reverse = new bool[vrfilters.Length];
                for (j = 0; j < reverse.Length; j++)
                {
                    reverse[j] = true;
                }
            }

            // m stages need m - 1 splits; the last pass also stores the final remainder. With m =
            // 1 the loop does not run and filterSet[0] stays null.
            int m = outLengths.Length;
            float[][] filterSet = new float[m][];
            float[] eqr = filter.taps;
            // eqr and eqr_len track the signal still to be split. They start as the whole design
            // and are replaced by each pass's decimated remainder.
            int eqr_len = filter.designLength;
            // Process all filters except the last one.
            for (i = 0; (i < (m - 1)); i++)
            {
                // maxOut must start at 0 so the first SplitStage call only computes the decimated
                // length and returns without touching buffers. For example, 1000 samples with the
                // default window in reverse mode give (1000 - 150 + 100) / 4 = 237.
                int maxOut = (0);
                int rev_len = (0);
                // Enumerate the outputs.
                SplitStage(null, eqr_len,
                    null, ref maxOut, null, outLengths[i], vrfilters[i], (vrfilters[i] == null) ? 0 : vrfilters[i].Length,
                    reverse[i], ref rev_len);
                // A non-positive size means the signal is too short to split, and the whole design
                // returns null.
                if ((maxOut <= (0)))
                {
                    return (null);
                }
                float[] impulseResponse = new float[outLengths[i]];
                float[] transitionHost = new float[maxOut];
                // The second call runs with maxOut now positive, filling impulseResponse with the
                // tapered head and transitionHost with the decimated remainder.
                SplitStage(eqr, eqr_len,
                    transitionHost.Length > 0 ? transitionHost : null, ref maxOut, impulseResponse.Length > 0 ? impulseResponse : null, impulseResponse.Length,
                    vrfilters[i], (vrfilters[i] == null) ? 0 : vrfilters[i].Length, reverse[i], ref rev_len);
                // Reversed stages store a zero offset. Otherwise rev_len holds the overlap delay
                // that ReverseFilterChain later uses to shift this head when merging.
                if (approxTransition != null)
                {
                    approxTransition[i] = reverse[i] ? (0) : rev_len;
                }
                filterSet[i] = impulseResponse;

                // On the last split the remainder itself becomes stage m - 1 instead of being
                // split again.
                if ((i == (m - 2)))
                {
                    // Pad the last filter if necessary.
                    chorder = outLengths[i + 1];
                    // The remainder is truncated or zero-padded to outLengths[m - 1]. A negative
                    // requested length keeps its natural size maxOut.
                    if ((maxOut != chorder && (chorder > -1)))
                    {
                        float[] paddedhost = new float[chorder];
                        l = Math.Min(chorder, maxOut);
                        Array.Copy(transitionHost, 0, paddedhost, 0, l);
                        transitionHost = paddedhost;
                    }
                    filterSet[i + 1] = transitionHost;
                    continue;
                }

                // Otherwise the remainder feeds the next pass as the new signal to split.
                eqr = transitionHost;
                eqr_len = maxOut;
            }
            return (filterSet);
        }

        /// <summary>
        /// Merges a set of variable-rate FIR filters into one FIR filter.
        /// </summary>
        /// <param name="filters"></param>
        /// <param name="vrfilters"></param>
        /// <returns></returns>
        public static float[] ReverseFilterChain(float[][] filters, float[][] vrfilters, int[] approxTransition)
        {
            // The merge starts from the last two stages, so filters must hold at least two
            // entries. vrfilters and approxTransition are indexed by the lower stage of each pair.
            int numVRFilters = filters.Length;
            // Merge the filters in sequence.
            float[] eq = filters[numVRFilters - 1];
            float[] eqr = filters[numVRFilters - 2];
            int i;
            // Each pass merges the running result eq, which is at the lower rate, with the head of
            // stage i. The result becomes eq for stage i - 1, and the pass for stage 0 returns the
            // full-rate filter.
            for (i = numVRFilters - 2; (i >= 0); i--)
            {
                int eq_len = 0;
                // This CombineStages call, with a null output and eq_len 0, only reports the
                // required length.
                CombineStages(null, eqr.Length, (approxTransition == null) ? 0 : approxTransition[i],
                    null, eq.Length, 0, null, ref eq_len, vrfilters[i]);
                float[] hr_dt = new float[eq_len];
                CombineStages(eqr.Length > 0 ? eqr : null, eqr.Length, (approxTransition == null) ? 0 : approxTransition[i],
                    eq.Length > 0 ? eq : null, eq.Length, 0, hr_dt, ref eq_len, vrfilters[i]);
                if ((i == (0)))
                {
                    return (hr_dt);
                }
                eqr = filters[i - 1];
                eq = hr_dt;
            }
            return (null);
        }

        /// <summary>
        /// Computes the full-rate length of a filter chain from its last stage length.
        /// </summary>
        public static int ComputeFilterLength(int length, int[] stageLengths, bool[] reverse)
        {
            // Stages are walked from last to first, each step scaling the length by 4 and
            // adjusting it by the stage length. For example, length 100 and one reversed 101-tap
            // stage give 4 * 100 - 3 - 101 + 1 = 297, plus 100 * 3 / 2 = 150, so 447.
            for (int i = stageLengths.Length - 1; i >= 0; i--)
            {
                length = 4 * length - 3 - stageLengths[i] + 1;
                // A null reverse counts every stage as reversed, matching the default in
                // DesignStageFilters.
                if (reverse == null || reverse[i])
                {
                    length += (stageLengths[i] - 1) * 3 / 2;
                }
            }
            return length;
        }

        /// <summary>
        /// Spreads the first length / 4 samples over the buffer with factor - 1 zeros between them,
        /// scaling each moved sample and sample 0 by factor. Working from the top down moves each
        /// sample before its slot can be overwritten. With factor 4 and length 4q + 1, sample k
        /// lands at 4k.
        /// </summary>
        private static void Expand(float[] data, int length, int factor)
        {
            for (int src = length / 4, dst = length - 1; src > 0 && dst >= 0; src--, dst -= factor)
            {
                data[dst] = factor * data[src];
                data[src] = 0f;
            }
            data[0] *= factor;
        }

        /// <summary>
        /// Compacts every factor-th sample to the front in place and zeros the rest; this works
        /// because the write index never passes the read index. Length 10 with factor 4 keeps
        /// samples 0, 4 and 8 as entries 0 to 2.
        /// </summary>
        private static void Decimate(float[] data, int length, int factor)
        {
            int dst = 0;
            for (int src = 0; src < length; src += factor)
            {
                data[dst] = data[src];
                dst++;
            }
            for (; dst < length; dst++)
            {
                data[dst] = 0f;
            }
        }

        /// <summary>
        /// With outputLength below the required size, only that size is reported and output is left
        /// alone; otherwise output must have at least that many elements. Example with the default
        /// window, 237 decimated samples and no offsets: (26 + 237 - 1) * 4 - 3 + 100 = 1145,
        /// unless the shifted direct part ends later.
        /// </summary>
        private static void CombineStages(float[] direct, int directLength, int directOffset, float[] decimated, int decimatedLength, int decimatedOffset, float[] output, ref int outputLength, float[] window)
        {
            float[] coefs;
            int coefLength;
            if (window == null)
            {
                coefs = s_DefaultMinwindow;
                coefLength = s_DefaultMinwindow.Length;
            }
            else
            {
                coefs = window;
                coefLength = window.Length;
            }
            int phaseLength = (coefLength - 1) / 4 + 1;
            int directEnd = directOffset + directLength;
            int length = phaseLength + decimatedLength - 1;
            length += decimatedOffset;
            length = length * 4 - 3;
            length += coefLength - 1;
            int required = Math.Max(length, directEnd);
            if (outputLength < required)
            {
                outputLength = required;
                return;
            }
            Array.Clear(output, 0, output.Length);
            outputLength = required;
            // phase keeps every fourth window coefficient, packed at the front, and filters the
            // low-rate signal before it is upsampled.
            float[] phase = new float[coefLength];
            Array.Copy(coefs, phase, coefLength);
            Decimate(phase, coefLength, 4);
            // Samples past decimatedLength are fed as zeros, so the filter tail runs out into the
            // buffer.
            FilterBlock(decimated, 0, decimatedLength, phase, phaseLength, output, decimatedOffset, outputLength - decimatedOffset);
            // Upsampling by 4 in place and then filtering with the full window brings the tail up
            // to the rate of the direct head.
            Expand(output, outputLength, 4);
            FilterInPlace(output, outputLength, coefs, coefLength);
            // The direct head is added last, shifted by directOffset. ReverseFilterChain passes
            // the stage's overlap delay for unreversed stages and 0 otherwise.
            for (int k = 0; k < directLength; k++)
            {
                output[k + directOffset] += direct[k];
            }
        }

        /// <summary>
        /// As in CombineStages, a decimatedLength below 1 only computes the size and returns. In
        /// reverse mode the first overlap samples of the head stay unweighted and delay is 0.
        /// Otherwise overlap becomes 0 for tapering and filtering, and its value is reported
        /// through delay instead.
        /// </summary>
        private static void SplitStage(float[] input, int inputLength, float[] decimated, ref int decimatedLength, float[] head, int headLength, float[] window, int windowLength, bool reverse, ref int delay)
        {
            float[] coefs;
            int coefLength;
            if (window == null)
            {
                coefs = s_DefaultMinwindow;
                coefLength = s_DefaultMinwindow.Length;
            }
            else
            {
                coefs = window;
                coefLength = windowLength;
            }
            // Integer division: 101 coefficients give 150.
            int overlap = (coefLength - 1) * 3 / 2;
            if (reverse)
            {
                delay = 0;
                if (decimatedLength < 1)
                {
                    // The filtered part starts at sample overlap, and the convolution adds
                    // coefLength - 1 samples before the division by 4 rounds down.
                    decimatedLength = (inputLength - overlap + coefLength - 1) / 4;
                    return;
                }
            }
            else
            {
                delay = overlap;
                overlap = 0;
                if (decimatedLength < 1)
                {
                    decimatedLength = (inputLength + coefLength - 1) / 4;
                    return;
                }
            }
            // The head copies the first headLength input samples, so input must hold at least that
            // many.
            Array.Copy(input, head, headLength);
            Array.Clear(decimated, 0, decimatedLength);
            // The taper is the falling half of a Hann window. For k from overlap to headLength -
            // 1, the index k + offset runs from just past the peak to one before the final zero.
            // With headLength 10 and overlap 0, taperLength is 23 and the indices run from 12 to
            // 21.
            int taperLength = 2 * (headLength - overlap) + 3;
            float[] taper = new float[taperLength];
            MakeWindow(taperLength, 1, taper);
            int offset = headLength - 2 * overlap + 2;
            for (int k = overlap; k < headLength; k++)
            {
                head[k] *= taper[k + offset];
            }
            // Subtracting the tapered head leaves the residual holding whatever the head gave up,
            // so head plus residual equals the input.
            float[] residual = new float[inputLength];
            Array.Copy(input, residual, inputLength);
            for (int k = 0; k < headLength; k++)
            {
                residual[k] -= head[k];
            }
            // Filtering into 4 * decimatedLength samples zero-pads past the input. Keeping every
            // fourth sample and scaling by 4 then gives the stored low-rate remainder.
            float[] filtered = new float[decimatedLength * 4];
            FilterBlock(residual, overlap, inputLength - overlap, coefs, coefLength, filtered, 0, decimatedLength * 4);
            Decimate(filtered, decimatedLength * 4, 4);
            Array.Copy(filtered, decimated, decimatedLength);
            for (int k = 0; k < decimatedLength; k++)
            {
                decimated[k] *= 4f;
            }
        }

        /// <summary>
        /// Direct-form FIR step: the newest sample sits at delayLine[0], the sum covers tapCount
        /// entries, then the history shifts by one and drops the oldest. delayLine must hold at
        /// least tapCount entries.
        /// </summary>
        private static float FirStep(float sample, int tapCount, float[] taps, float[] delayLine)
        {
            delayLine[0] = sample;
            int k;
            float sum = 0f;
            for (k = 0; k < tapCount; k++)
            {
                sum += taps[k] * delayLine[k];
            }
            for (k = tapCount - 2; k >= 0; k--)
            {
                delayLine[k + 1] = delayLine[k];
            }
            return sum;
        }

        /// <summary>
        /// In-place filtering works because each sample is read before it is overwritten, and its
        /// history lives in the delay line. The output keeps the same length, so the filter tail
        /// past length is dropped.
        /// </summary>
        private static void FilterInPlace(float[] data, int length, float[] taps, int tapCount)
        {
            float[] delayLine = new float[tapCount];
            for (int k = 0; k < length; k++)
            {
                data[k] = FirStep(data[k], tapCount, taps, delayLine);
            }
        }

        /// <summary>
        /// Processes min(inputLength, outputLength) input samples, then feeds zeros until
        /// outputLength samples are written, so a longer output holds the filter's decay.
        /// </summary>
        private static void FilterBlock(float[] input, int inputOffset, int inputLength, float[] taps, int tapCount, float[] output, int outputOffset, int outputLength)
        {
            int k;
            float[] delayLine = new float[tapCount];
            int count = inputLength;
            if (outputLength < inputLength)
            {
                count = outputLength;
            }
            for (k = 0; k < count; k++)
            {
                output[k + outputOffset] = FirStep(input[k + inputOffset], tapCount, taps, delayLine);
            }
            for (; k < outputLength; k++)
            {
                output[k + outputOffset] = FirStep(0f, tapCount, taps, delayLine);
            }
        }

        /// <summary>
        /// Cosine-sum window over x from 0 to 1 inclusive: type 1 is Hann, 2 Blackman, 8
        /// rectangular and any other value Hamming; a3 and a4 stay zero.
        /// </summary>
        private static void MakeWindow(int length, int windowType, float[] output)
        {
            float a0, a1, a2, a3, a4;
            switch (windowType)
            {
                case 1:
                    a0 = 0.5f;
                    a1 = 0.5f;
                    a2 = 0f;
                    break;
                case 2:
                    a0 = 0.42f;
                    a1 = 0.5f;
                    a2 = 0.08f;
                    break;
                case 8:
                    a0 = 1f;
                    a1 = 0f;
                    a2 = 0f;
                    break;
                default:
                    a0 = 0.54f;
                    a1 = 0.46f;
                    a2 = 0f;
                    break;
            }
            a3 = 0f;
            a4 = 0f;
            for (int k = 0; k < length; k++)
            {
                float x = (float)k / (float)(length - 1);
                output[k] = (float)(a0 - a1 * Math.Cos(2.0 * Math.PI * x) + a2 * Math.Cos(4.0 * Math.PI * x)
                    - a3 * Math.Cos(6.0 * Math.PI * x) + a4 * Math.Cos(8.0 * Math.PI * x));
            }
        }
    }
}
