/*
 * Finds where the direct sound arrives in a measured impulse response and reports the sign of its
 * main peak. EstimateDelay filters the samples in place with ApplyFir, removes the lead-in mean,
 * and builds a normalized short-time energy envelope. FindOnset picks the envelope peak from that
 * envelope. EstimateDelay then walks back from the peak to the 10% and 2% energy points to choose
 * the delay; in fine mode a second in-place FIR pass and a 30% amplitude threshold choose the
 * sample whose sign is reported. MaxAbs supplies peak magnitudes throughout, and FirStep shifts a
 * delay line that each ApplyFir call creates afresh.
 */
using System;
using AudioProcessing;

namespace Analysis
{
    internal static class DelayEstimator
    {
        // Estimates where the direct sound arrives in an impulse response (in samples after
        // the noise lead-in) and whether the main peak is positive. The input is filtered in place.
        internal static void EstimateDelay(
            float[] impulse,
            int noiseLength,
            SpeakerRole mode,
            out float delay,
            out bool isPositive)
        {
            // Every step below reads the filtered samples, including the mean taken over the
            // lead-in, because this call overwrites the caller's array.
            ApplyFir(impulse, FilterCoefficients.LowBandKernel, impulse);
            int length = impulse.Length;
            // A lead-in shorter than 96 samples is treated as 96, so 0 or 40 both become 96; the
            // array must then hold at least 96 samples for the mean loop to stay in range.
            noiseLength = noiseLength > 96 ? noiseLength : 96;

            // remove the DC offset measured over the noise lead-in
            float mean = 0f;
            for (int n = 0; n < noiseLength; n++)
            {
                mean += impulse[n];
            }
            // The mean is taken over the clamped lead-in length.
            mean /= noiseLength;
            for (int n = 0; n < length; n++)
            {
                impulse[n] -= mean;
            }

            // Fine mode applies only to the default SpeakerRole value (Speaker). Every other value takes
            // the coarse path.
            bool fineMode = mode == default(SpeakerRole);
            const int windowSize = 10;
            // Frames are 10 samples long and start every 3 samples in fine mode or every 6 in
            // coarse mode, so frames overlap and frame f begins at sample hop * f.
            int hop = fineMode ? 3 : 6;

            // short-time energy envelope
            int frameCount = (int)((float)(length - windowSize) / (float)hop);
            int noiseFrames = (int)((float)noiseLength / (float)hop);
            float[] energy = new float[frameCount];
            float scale = 1f / windowSize;
            for (int frame = 0; frame < frameCount; frame++)
            {
                energy[frame] = 0f;
                for (int k = 0; k < windowSize; k++)
                {
                    float sample = impulse[hop * frame + k];
                    energy[frame] += sample * sample;
                }
                energy[frame] *= scale;
            }

            // Scales the envelope so its largest value is 1; an all-zero envelope gives an
            // infinite scale and NaN values.
            scale = 1f / MaxAbs(energy, frameCount, 0);
            for (int frame = 0; frame < frameCount; frame++)
            {
                energy[frame] *= scale;
            }

            // FindOnset starts searching at the first frame after the lead-in and returns
            // noiseFrames when it finds no qualifying maximum.
            int peakFrame = FindOnset(energy, frameCount, noiseFrames);
            int tenPercentFrame = peakFrame;
            int twoPercentFrame = peakFrame;
            // The ratios below are relative to the peak frame's own energy, not to the global
            // maximum of 1.
            float peakScale = 1f / energy[peakFrame];

            // search back from the peak for the points where the energy falls to 10% and 2%
            for (int frame = peakFrame; frame > noiseFrames; frame--)
            {
                // If no frame above noiseFrames falls to 10%, tenPercentFrame stays at the peak
                // frame.
                float ratio = energy[frame] * peakScale;
                if (ratio <= 0.1)
                {
                    tenPercentFrame = frame;
                    break;
                }
            }
            // The 2% search resumes where the 10% search stopped, so twoPercentFrame is never
            // later than tenPercentFrame.
            for (int frame = tenPercentFrame; frame > noiseFrames; frame--)
            {
                float ratio = energy[frame] * peakScale;
                if (ratio <= 0.02)
                {
                    twoPercentFrame = frame;
                    break;
                }
            }

            // In coarse mode the sign is read at the first sample of the peak frame; fine mode
            // replaces this below.
            int peakSample = peakFrame * hop;
            if (fineMode)
            {
                // Fine mode backs off two frames from the 10% point: with hop 3 and
                // tenPercentFrame 40, delay = 38 * 3 = 114 before the lead-in is subtracted.
                delay = (tenPercentFrame - 2) * hop;
                // The second kernel is applied on top of the first, in place, and the threshold is
                // 30% of the peak magnitude of this twice-filtered signal.
                ApplyFir(impulse, FilterCoefficients.HighBandKernel, impulse);
                float threshold = 0.3f * MaxAbs(impulse, length, 0);
                // The scan skips the lead-in and the last 3000 samples; if no sample reaches the
                // threshold, peakSample keeps the envelope-based value.
                for (int n = noiseLength; n < length - 3000; n++)
                {
                    if (Math.Abs(impulse[n]) >= threshold)
                    {
                        peakSample = n;
                        break;
                    }
                }
            }
            else if (tenPercentFrame - twoPercentFrame <= 5)
            {
                // With the 10% and 2% points at most 5 frames apart, the 2% point is used
                // directly: 10% at frame 50 and 2% at frame 47 with hop 6 gives 282.
                delay = twoPercentFrame * hop;
            }
            else
            {
                // Otherwise the delay sits 5 frames before the 10% point: 10% at 50 and 2% at 40
                // with hop 6 gives 45 * 6 = 270.
                delay = (tenPercentFrame - 5) * hop;
            }

            // A delay at or before the end of the lead-in is pushed 5 samples past it, so the
            // reported delay is always positive and is exactly 5 in the clamped case.
            if (delay <= noiseLength)
            {
                delay = noiseLength + 5;
            }
            // Polarity comes from the filtered signal, and a zero sample counts as not positive.
            isPositive = impulse[peakSample] > 0f;
            // The delay is measured from the end of the clamped lead-in, not from the caller's
            // noiseLength when that was below 96.
            delay = delay - noiseLength;
        }

        // Finds the first local maximum of the envelope whose rise exceeds the noise estimate,
        // widening the comparison span until a plausible onset is found.
        private static int FindOnset(float[] envelope, int count, int start)
        {
            // The thresholds below are 1%, 3% and 5% of this maximum; after EstimateDelay's
            // normalization it is 1.
            float max = MaxAbs(envelope, count, 0);
            int firstAbove1 = start;
            int firstAbove5 = start;
            float sumBelow1 = 0f;
            float sumBelow5 = 0f;

            // Sums the frames that lie before the first crossing of 1% (and, in the next loop, 5%)
            // as a noise estimate; if no frame crosses, the index stays at start.
            for (int n = start; n < count; n++)
            {
                if (envelope[n] > 0.01 * max)
                {
                    firstAbove1 = n;
                    break;
                }
                sumBelow1 += envelope[n];
            }
            for (int n = start; n < count; n++)
            {
                if (envelope[n] > 0.05 * max)
                {
                    firstAbove5 = n;
                    break;
                }
                sumBelow5 += envelope[n];
            }

            // Local maxima are considered only from the first frame above 3%; if no frame exceeds
            // 3%, the search falls back to the 1% frame.
            int searchStart = firstAbove1;
            for (int n = start; n < count; n++)
            {
                if (envelope[n] > 0.03 * max)
                {
                    searchStart = n;
                    break;
                }
            }

            float riseThreshold;
            // When the first frame already exceeds 1%, or no frame does, firstAbove1 equals start
            // and half of the first frame's value becomes the threshold.
            if (firstAbove1 == start)
            {
                riseThreshold = envelope[start] / 2f;
            }
            else
            {
                // Divides each sum by its frame count to get a mean; the 5% mean is used only when
                // it exceeds twice the 1% mean, so means of 0.002 and 0.005 (ratio 2.5) give a
                // threshold of 0.005.
                sumBelow1 /= firstAbove1 - start;
                sumBelow5 /= firstAbove5 - start;
                riseThreshold = Math.Abs(sumBelow5 / sumBelow1) > 2f ? sumBelow5 : sumBelow1;
            }

            // Each attempt looks for the first frame at least as large as the span frames on
            // either side that has also risen by more than riseThreshold over span frames; the
            // spans tried are 3, 6, 12, 24 and 48.
            int span = 3;
            int onset = 0;
            for (int attempt = 0; attempt < 5; attempt++)
            {
                // Starting at no less than span keeps n - span in range, and stopping before count
                // - span keeps the window after n in range.
                for (int n = Math.Max(searchStart, span); n < count - span; n++)
                {
                    float value = Math.Abs(envelope[n]);
                    float before = MaxAbs(envelope, span, n - span);
                    float after = MaxAbs(envelope, span, n + 1);
                    if (value >= before && value >= after)
                    {
                        // The rise is measured against the single frame span steps earlier, not
                        // against the window maximum.
                        float rise = Math.Abs(envelope[n] - envelope[n - span]);
                        if (rise > riseThreshold)
                        {
                            onset = n;
                            break;
                        }
                    }
                }
                // An onset in the last 20% of the envelope is rejected and the span doubled: with
                // 165 frames, onsets at frame 132 or later are rejected. onset is not reset
                // between attempts, so a rejected onset is still returned if no later span finds
                // one.
                if (onset > 0 && onset < 0.8 * count)
                {
                    break;
                }
                span *= 2;
            }
            // Zero means no qualifying maximum was found, and start is returned instead.
            return onset > 0 ? onset : start;
        }

        private static float MaxAbs(float[] values, int count, int start)
        {
            // Covers values[start] through values[start + count - 1]; with count 0 it still
            // returns the magnitude of values[start].
            float max = Math.Abs(values[start]);
            for (int n = start + 1; n < start + count; n++)
            {
                float value = Math.Abs(values[n]);
                if (value > max)
                {
                    max = value;
                }
            }
            return max;
        }

        // FIR filter; input and output may be the same array
        private static void ApplyFir(float[] input, float[] kernel, float[] output)
        {
            // In-place use works because each output[n] is written only after input[n] has entered
            // the history, and later steps read only higher indexes.
            int inputLength = input.Length;
            int taps = kernel.Length;
            int outputLength = output.Length;
            // The delay line starts at zero on every call, so each pass begins from silence.
            float[] history = new float[taps];
            int count = inputLength;
            if (outputLength < inputLength)
            {
                count = outputLength;
            }

            int n = 0;
            for (; n < count; n++)
            {
                output[n] = FirStep(input[n], taps, kernel, history);
            }
            // When output is longer than input, the remaining samples are produced by feeding
            // zeros, which lets the filter's tail run out.
            for (; n < outputLength; n++)
            {
                output[n] = FirStep(0f, taps, kernel, history);
            }
        }

        private static float FirStep(float sample, int taps, float[] kernel, float[] history)
        {
            // history[k] holds the sample k steps back; the output is the sum of kernel[k] *
            // history[k], after which every entry moves one place older and the oldest is dropped.
            history[0] = sample;
            float sum = 0f;
            for (int k = 0; k < taps; k++)
            {
                sum += kernel[k] * history[k];
            }
            for (int k = taps - 2; k >= 0; k--)
            {
                history[k + 1] = history[k];
            }
            return sum;
        }
    }

    /// <summary>
    /// Both kernels are mutable static arrays shared by every call to EstimateDelay, so changing an
    /// element changes all later estimates; HighBandKernel's coefficients mirror around its central
    /// value 1.
    /// </summary>
    internal static class FilterCoefficients
    {
        internal static float[] LowBandKernel = new float[]
        {
            0.001594687f, 0.004553264f, 0.008656066f, 0.01369438f, 0.01947028f, 0.02579642f, 0.03249587f, 0.03940195f,
            0.04635805f, 0.0532174f, 0.05984297f, 0.06610723f, 0.07189201f, 0.07708828f, 0.08159603f, 0.08532402f,
            0.08818966f, 0.09011879f, 0.09104555f, 0.09091214f, 0.08966867f, 0.08727302f, 0.08369058f, 0.07889413f,
            0.07286366f, 0.06558616f, 0.05705545f, 0.04727202f, 0.03624285f, 0.0239812f, 0.01050647f, -0.00178536f,
            -0.01286104f, -0.02269849f, -0.03128644f, -0.03862408f, -0.04472068f, -0.04959526f, -0.05327622f, -0.05580097f,
            -0.0572156f, -0.05757449f, -0.05693996f, -0.05538196f, -0.05297762f, -0.04981097f, -0.04597257f, -0.0415591f,
            -0.03667306f, -0.0314224f, -0.02592014f, -0.02028404f, -0.0146362f, -0.009102754f, -0.003813487f, 0.001098533f,
            0.005497297f, 0.009244216f, 0.01219849f, 0.01421744f, 0.0151569f, 0.01487155f, 0.01438863f, 0.01373368f,
            0.01293229f, 0.0120099f, 0.01099162f, 0.009902083f, 0.008765217f, 0.007604103f, 0.006440784f, 0.005296084f,
            0.004189432f, 0.003138683f, 0.002159936f, 0.001267361f, 0.0004730115f, -0.0002133457f, -0.0007844153f, -0.00123555f,
            -0.001564932f, -0.001773746f, -0.001866368f, -0.001850533f, -0.001737523f, -0.001542341f, -0.001283894f, -0.0009851654f,
            -0.0006734017f, -0.000380286f, -0.0001421197f
        };

        internal static float[] HighBandKernel = new float[]
        {
            -0.0075919684f, -0.008044693f, -0.008488426f, -0.0089198435f, -0.009335513f, -0.009731907f, -0.010105419f, -0.010452377f,
            -0.010769063f, -0.011051729f, -0.011296619f, -0.011499981f, -0.011658097f, -0.011767291f, -0.011823964f, -0.011824606f,
            -0.01176582f, -0.011644346f, -0.011457084f, -0.011201112f, -0.0108737135f, -0.010472398f, -0.009994921f, -0.009439309f,
            -0.008803878f, -0.008087255f, -0.0072883987f, -0.006406617f, -0.005441585f, -0.004393365f, -0.003262416f, -0.0020496151f,
            -0.00075626606f, 0.0006158883f, 0.0020646553f, 0.003587385f, 0.0051809633f, 0.006841809f, 0.008565869f, 0.010348619f,
            0.012185067f, 0.014069752f, 0.015996756f, 0.01795971f, 0.019951804f, 0.021965796f, 0.02399404f, 0.02602849f,
            0.028060723f, 0.03008197f, 0.03208313f, 0.034054805f, 0.035987318f, 0.037870754f, 0.039694995f, 0.04144975f,
            0.04312459f, 0.04470899f, 0.04619237f, 0.04756414f, 0.04881375f, 0.049930703f, 0.050904643f, 0.051725376f,
            0.052382935f, 0.05286761f, 0.053170014f, 0.053281114f, 0.05319231f, 0.05289545f, 0.05238291f, 0.05164762f,
            0.050683126f, 0.049483635f, 0.04804405f, 0.04636003f, 0.044428032f, 0.042245336f, 0.03981011f, 0.03712142f,
            0.034179285f, 0.03098471f, 0.0275397f, 0.0238473f, 0.019911617f, 0.015737837f, 0.011332245f, 0.0067022354f,
            0.0018563294f, -0.0031958276f, -0.008443458f, -0.013874657f, -0.019476395f, -0.025234533f, -0.031133832f, -0.03715797f,
            -0.043289576f, -0.04951024f, -0.05580056f, -0.06214017f, -0.068507776f, -0.074881226f, -0.0812375f, -0.08755285f,
            -0.093802765f, -0.09996209f, -0.10600507f, -0.11190543f, -0.11763643f, -0.12317093f, -0.12848149f, -0.13354047f,
            -0.13832003f, -0.1427923f, -0.14692944f, -0.1507037f, -0.15408754f, -0.15705372f, -0.15957537f, -0.16162612f,
            -0.16318011f, -0.16421221f, -0.16469802f, -0.16461396f, -0.16393743f, -0.16264682f, -0.16072163f, -0.15814258f,
            -0.15489168f, -0.15095225f, -0.14630912f, -0.14094858f, -0.13485853f, -0.12802853f, -0.120449826f, -0.11211548f,
            -0.10302036f, -0.09316123f, -0.082536764f, -0.07114759f, -0.058996364f, -0.04608774f, -0.03242844f, -0.01802723f,
            -0.0028949587f, 0.012955446f, 0.029508984f, 0.046748593f, 0.064655155f, 0.083207525f, 0.102382556f, 0.12215515f,
            0.14249825f, 0.16338298f, 0.18477857f, 0.20665255f, 0.2289707f, 0.2516972f, 0.2747947f, 0.29822433f,
            0.32194588f, 0.34591785f, 0.37009758f, 0.39444122f, 0.41890407f, 0.44344047f, 0.46800405f, 0.49254778f,
            0.5170241f, 0.5413851f, 0.56558263f, 0.5895682f, 0.61329347f, 0.63671017f, 0.65977037f, 0.6824263f,
            0.7046308f, 0.72633743f, 0.7475003f, 0.7680746f, 0.7880164f, 0.8072828f, 0.8258325f, 0.8436252f,
            0.86062217f, 0.87678635f, 0.8920824f, 0.9064765f, 0.919937f, 0.93243414f, 0.94394016f, 0.95442945f,
            0.9638787f, 0.97226673f, 0.9795748f, 0.9857865f, 0.990888f, 0.99486774f, 0.99771684f, 0.99942887f,
            1f, 0.99942887f, 0.99771684f, 0.99486774f, 0.990888f, 0.9857865f, 0.9795748f, 0.97226673f,
            0.9638787f, 0.95442945f, 0.94394016f, 0.93243414f, 0.919937f, 0.9064765f, 0.8920824f, 0.87678635f,
            0.86062217f, 0.8436252f, 0.8258325f, 0.8072828f, 0.7880164f, 0.7680746f, 0.7475003f, 0.72633743f,
            0.7046308f, 0.6824263f, 0.65977037f, 0.63671017f, 0.61329347f, 0.5895682f, 0.56558263f, 0.5413851f,
            0.5170241f, 0.49254778f, 0.46800405f, 0.44344047f, 0.41890407f, 0.39444122f, 0.37009758f, 0.34591785f,
            0.32194588f, 0.29822433f, 0.2747947f, 0.2516972f, 0.2289707f, 0.20665255f, 0.18477857f, 0.16338298f,
            0.14249825f, 0.12215515f, 0.102382556f, 0.083207525f, 0.064655155f, 0.046748593f, 0.029508984f, 0.012955446f,
            -0.0028949587f, -0.01802723f, -0.03242844f, -0.04608774f, -0.058996364f, -0.07114759f, -0.082536764f, -0.09316123f,
            -0.10302036f, -0.11211548f, -0.120449826f, -0.12802853f, -0.13485853f, -0.14094858f, -0.14630912f, -0.15095225f,
            -0.15489168f, -0.15814258f, -0.16072163f, -0.16264682f, -0.16393743f, -0.16461396f, -0.16469802f, -0.16421221f,
            -0.16318011f, -0.16162612f, -0.15957537f, -0.15705372f, -0.15408754f, -0.1507037f, -0.14692944f, -0.1427923f,
            -0.13832003f, -0.13354047f, -0.12848149f, -0.12317093f, -0.11763643f, -0.11190543f, -0.10600507f, -0.09996209f,
            -0.093802765f, -0.08755285f, -0.0812375f, -0.074881226f, -0.068507776f, -0.06214017f, -0.05580056f, -0.04951024f,
            -0.043289576f, -0.03715797f, -0.031133832f, -0.025234533f, -0.019476395f, -0.013874657f, -0.008443458f, -0.0031958276f,
            0.0018563294f, 0.0067022354f, 0.011332245f, 0.015737837f, 0.019911617f, 0.0238473f, 0.0275397f, 0.03098471f,
            0.034179285f, 0.03712142f, 0.03981011f, 0.042245336f, 0.044428032f, 0.04636003f, 0.04804405f, 0.049483635f,
            0.050683126f, 0.05164762f, 0.05238291f, 0.05289545f, 0.05319231f, 0.053281114f, 0.053170014f, 0.05286761f,
            0.052382935f, 0.051725376f, 0.050904643f, 0.049930703f, 0.04881375f, 0.04756414f, 0.04619237f, 0.04470899f,
            0.04312459f, 0.04144975f, 0.039694995f, 0.037870754f, 0.035987318f, 0.034054805f, 0.03208313f, 0.03008197f,
            0.028060723f, 0.02602849f, 0.02399404f, 0.021965796f, 0.019951804f, 0.01795971f, 0.015996756f, 0.014069752f,
            0.012185067f, 0.010348619f, 0.008565869f, 0.006841809f, 0.0051809633f, 0.003587385f, 0.0020646553f, 0.0006158883f,
            -0.00075626606f, -0.0020496151f, -0.003262416f, -0.004393365f, -0.005441585f, -0.006406617f, -0.0072883987f, -0.008087255f,
            -0.008803878f, -0.009439309f, -0.009994921f, -0.010472398f, -0.0108737135f, -0.011201112f, -0.011457084f, -0.011644346f,
            -0.01176582f, -0.011824606f, -0.011823964f, -0.011767291f, -0.011658097f, -0.011499981f, -0.011296619f, -0.011051729f,
            -0.010769063f, -0.010452377f, -0.010105419f, -0.009731907f, -0.009335513f, -0.0089198435f, -0.008488426f, -0.008044693f,
            -0.0075919684f
        };
    }
}
