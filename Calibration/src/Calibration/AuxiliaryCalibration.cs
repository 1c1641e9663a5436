/*
 * Searches for the crossover frequency and protection cutoff settings that give the lowest score
 * for a response built from two paths, one low-passed and one high-passed. FindBestCrossovers
 * builds a single CrossoverEvaluator from measured responses and filters. For each candidate
 * crossover frequency it sets the evaluator's CrossoverFrequency, then sweeps the order and
 * frequency of a ConfigurableIir that is also attached to the evaluator's filter. It reads Score
 * after each change and keeps the lowest result in a CrossoverCandidate array. CreateCandidates
 * instead gives preset scores from the existing cutoff frequency alone.
 */
using System;
using AudioProcessing;
using System.ComponentModel;
using System.Linq;
using Lanteno.AudioServer.Technologies.Measurement;
using Lanteno.Core;
using Lanteno.Dsp2;
using Lanteno.MultEQ4;
namespace Calibration
{
    /// <summary>
    /// Holds one crossover frequency under test and the best protection cutoff found for it.
    /// FindBestCrossovers and CreateCandidates write the Best fields through the array element, so
    /// the struct is never copied out before it is updated.
    /// </summary>
    public struct CrossoverCandidate
    {
        public readonly float Frequency;
        internal float BestFrequency;
        internal float BestOrder;
        internal float BestScore;

        public CrossoverCandidate(float frequency)
        {
            this.Frequency = frequency;
            this.BestFrequency = frequency;
            this.BestOrder = 2;
            // Set far above any expected score so that the first evaluated setting replaces it; a
            // candidate that is never evaluated keeps this value.
            this.BestScore = 1E8f;
        }

        static CrossoverCandidate()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }

    public static class CrossoverOptimizer
    {
        private const float maxStubFreq = 20.0f;
        private const float maxNonLinearFreq = 250.0f;
        private const int minStubOrd = 2;
        private const int maxStubOrd = 5;

        /// <summary>
        /// Returns one candidate per entry of crossoverCandidates. On cancellation it returns early
        /// with whatever bests were found so far, and in that case the final UpdateStatus(1.0f) is
        /// not sent.
        /// </summary>
        internal static CrossoverCandidate[] FindBestCrossovers(BoostCutFilter cutoffFinal, float dCl, float refCl, BoostCutFilter crossoverLs, float dCr, float refCr, BoostCutFilter crossoverRs, float dRs, float refRs, int[] crossoverCandidates, StatusService statusService)
        {
            AcousticMeasurement cutoffCs = cutoffFinal.FirstPositionMeasurement;
            AcousticMeasurement crossoverCs = crossoverRs.FirstPositionMeasurement;
            float firstStubFreq;
            float lastStubFreq;
            int firstStubOrd;
            int lastStubOrd;
            GetOrderRange(crossoverRs.Cutoff.Order, out firstStubOrd, out lastStubOrd);
            GetFrequencyRange(crossoverRs.Cutoff.Frequency, crossoverCandidates.Max(), out firstStubFreq, out lastStubFreq);
            CrossoverEvaluator vectorScoreCalculator;
            // Copies the sub filter and attaches protectionCutoff to the copy. Changing
            // protectionCutoff's Order or Frequency inside the loops then changes the filter the
            // evaluator scores.
            BoostCutFilter cutoff = new BoostCutFilter(crossoverRs);
            ConfigurableIir protectionCutoff = new ConfigurableIir();
            cutoff.ProtectionCutoff = protectionCutoff;
            if (crossoverLs != null)
            {
                AcousticMeasurement crossoverLc = crossoverLs.FirstPositionMeasurement;
                // Aligns the two measured responses by delaying only the earlier one by the delay
                // difference. For example, with dCl = 3 and dCr = 1, the main response is delayed
                // by 2 and the other by 0.
                DelayBuffer delayedMain = new DelayBuffer(cutoffCs.Combined, Math.Max(0.0f, dCl - dCr));
                DelayBuffer delayedExt = new DelayBuffer(crossoverLc.Combined, Math.Max(0.0f, dCr - dCl));
                ScalarBuffer scaledMain = new ScalarBuffer(delayedMain, refCl);
                ScalarBuffer scaledExt = new ScalarBuffer(delayedExt, refCr);
                SummedBuffer responseSum = new SummedBuffer(new ScalarBuffer[] { scaledMain, scaledExt });
                SummedBuffer filterSet = new SummedBuffer(new ISignal<float>[] { cutoffFinal, crossoverLs });
                // The levels are already applied to the summed responses, so this path passes
                // level 1.0 and the smaller of the two delays.
                vectorScoreCalculator = new CrossoverEvaluator(new RealSpectrumTransform(responseSum), filterSet, Math.Min(dCl, dCr), 1.0f, crossoverCs.CombinedSignal, cutoff, dRs, refRs);
            }
            else
            {
                vectorScoreCalculator = new CrossoverEvaluator(new RealSpectrumTransform(cutoffCs.Combined), cutoffFinal, dCl, refCl, crossoverCs.CombinedSignal, cutoff, dRs, refRs);
            }
            CrossoverCandidate[] candidates = crossoverCandidates.Select(f => new CrossoverCandidate(f)).ToArray();
            for (int c = 0; c < candidates.Length; c++)
            {
                vectorScoreCalculator.CrossoverFrequency = candidates[c].Frequency;
                int ordRange = lastStubOrd - firstStubOrd;
                // Tests orders from firstStubOrd up to but not including lastStubOrd. If ordRange
                // is zero or negative, the loop does not run and the candidate keeps its initial
                // values.
                for (int i = firstStubOrd; i < lastStubOrd; i++)
                {
                    protectionCutoff.Order = i;
                    // Reports overall progress as a fraction. For example, with 3 candidates,
                    // firstStubOrd 2 and lastStubOrd 5, candidate 1 at order 3 gives (1 + 1/3) / 3
                    // ≈ 0.444.
                    statusService.UpdateStatus((c + (i - firstStubOrd) / (float)ordRange) / candidates.Length);
                    // Steps in 10 Hz increments. The 0.5 margin keeps the last step despite float
                    // rounding and can go slightly past lastStubFreq: with 20 to 169.7, the sweep
                    // tests 20, 30, … 170.
                    for (float f = firstStubFreq; f <= lastStubFreq + 0.5f; f += 10.0f)
                    {
                        if (statusService.IsCancelled())
                        {
                            return candidates;
                        }
                        protectionCutoff.Frequency = f;
                        float score = vectorScoreCalculator.Score;
                        // The strict comparison means a tie keeps the earlier setting, which has
                        // the lower order and lower frequency.
                        if (score < candidates[c].BestScore)
                        {
                            candidates[c].BestScore = score;
                            candidates[c].BestFrequency = f;
                            candidates[c].BestOrder = i;
                        }
                    }
                }
            }
            statusService.UpdateStatus(1.0f);
            return candidates;
        }

        private static void GetOrderRange(int order, out int firstStubOrd, out int lastStubOrd)
        {
            // Starts one order below the current cutoff but never below 2. For example, order 4
            // gives 3 and order 1 gives 2.
            firstStubOrd = Math.Max(minStubOrd, order - 1);
            lastStubOrd = maxStubOrd;
        }

        private static void GetFrequencyRange(float crossoverFreq, float maxCrossoverFreq, out float firstStubFreq, out float lastStubFreq)
        {
            // The start frequency is capped at 20 and then rounded to a multiple of 5. For
            // example, a 30 Hz cutoff gives 26.7, which is capped to 20. An 18 Hz cutoff gives
            // 16.04, which rounds to 15. Math.Round rounds halves to even, so 12.5 gives 10.
            firstStubFreq = Math.Min(crossoverFreq / 1.122462f, maxStubFreq);
            firstStubFreq = (float)(Math.Round(firstStubFreq / 5.0f) * 5.0);
            // Uses the larger of the highest candidate and the cutoff, times √2, capped at 250.
            // For example, a highest candidate of 120 gives 169.7, and 200 gives 282.8, which is
            // capped to 250.
            lastStubFreq = Math.Min(Math.Max(maxCrossoverFreq, crossoverFreq) * 1.4142135f, maxNonLinearFreq);
        }

        /// <summary>
        /// Builds candidates without measurement. Only frequencies strictly between contrVal and
        /// bestChoice get a low score, and lower frequencies in that window score lower. For
        /// example, a 60 Hz cutoff gives a window of 60 to 90, so of 40, 60, 80 and 100 only 80 is
        /// scored, at 8. The rest keep 1E8.
        /// </summary>
        internal static CrossoverCandidate[] CreateCandidates(BoostCutFilter crossoverRs, int[] crossoverCandidates)
        {
            CrossoverCandidate[] candidates = crossoverCandidates.Select(f => new CrossoverCandidate(f)).ToArray();
            float contrVal = Math.Max(crossoverRs.Cutoff.Frequency, 40f);
            float bestChoice = Math.Max(1.5f * contrVal, 80f);
            for (int c = 0; c < candidates.Length; c++)
            {
                if (candidates[c].Frequency > contrVal && candidates[c].Frequency < bestChoice)
                {
                    candidates[c].BestScore = 0.1f * candidates[c].Frequency;
                }
            }
            return candidates;
        }
    }

    /// <summary>
    /// Builds a fixed signal graph whose Score is a value over 17–250 Hz of the combined main and
    /// sub paths. Only the biquad frequencies and the filter objects passed in change it
    /// afterwards.
    /// </summary>
    public class CrossoverEvaluator : NotifyPropertyChangedBase
    {
        private const float DEFTCROSFREQ = 80.0f;
        private readonly Biquad bqdLeft;
        private readonly Biquad bqdRight;
        private readonly FrequencyBandValue scoreTracker;
        private readonly PairedBuffer mainChain;
        private readonly PairedBuffer subChain;
        private readonly ISignal<ComplexValue> lowPassResponse;
        private readonly ISignal<ComplexValue> highPassResponse;
        private readonly ISignal<ComplexValue> mainPath;
        private readonly ISignal<ComplexValue> subPath;
        private readonly ISignal<float> combinedCurve;
        private readonly ISignal<float> mainFilter;
        private readonly ISignal<float> subFilter;
        private readonly ISignal<ComplexValue> mainResponse;
        private readonly ISignal<ComplexValue> subResponse;
        /// <summary>
        /// Starts false, so no Score notifications are forwarded until CrossoverFrequency first
        /// changes to a value other than 80.
        /// </summary>
        private bool notifyScore;
        private float crossoverFrequency = DEFTCROSFREQ;

        public CrossoverEvaluator(ISignal<ComplexValue> mainResponse, ISignal<float> mainFilter, float mainDelay, float mainLevel, ISignal<ComplexValue> subResponse, ISignal<float> subFilter, float subDelay, float subLevel)
        {
            this.mainFilter = mainFilter;
            this.subFilter = subFilter;
            this.mainResponse = mainResponse;
            this.subResponse = subResponse;
            // Both biquads take the main response's sampling rate, and each starts at the default
            // crossover frequency.
            bqdLeft = new Biquad((Glyph)MPEQ_TYPE.BUTTER_LOW_2, DEFTCROSFREQ, 0f, 1.0f, mainResponse.SamplingRate);
            bqdRight = new Biquad((Glyph)MPEQ_TYPE.BUTTER_HIGH_2, DEFTCROSFREQ, 0f, 1.0f, mainResponse.SamplingRate);
            mainChain = new PairedBuffer(mainResponse, new ScalarBuffer(new DelayBuffer(mainFilter, mainDelay), mainLevel));
            subChain = new PairedBuffer(subResponse, new ScalarBuffer(new DelayBuffer(subFilter, subDelay), subLevel));
            lowPassResponse = new RealSpectrumTransform(new IirImpulseBuffer(bqdLeft, ComplexToRealTransform.GetRealLength(mainResponse.Length, mainResponse.IsEven)));
            highPassResponse = new RealSpectrumTransform(new IirImpulseBuffer(bqdRight, ComplexToRealTransform.GetRealLength(subResponse.Length, subResponse.IsEven)));
            // The main path uses the low-pass response twice, while the sub path below uses the
            // high-pass response once.
            mainPath = new PairedBuffer(mainChain, new PairedBuffer(lowPassResponse, lowPassResponse));
            subPath = new PairedBuffer(subChain, highPassResponse);
            combinedCurve = new ComplexToRealTransform(new SameLengthCombiner(mainPath, subPath));
            scoreTracker = new FrequencyBandValue(combinedCurve, 17f, 250f);
            scoreTracker.PropertyChanged += new PropertyChangedEventHandler(OnScoreTrackerPropertyChanged);
        }

        static CrossoverEvaluator()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }

        private void OnScoreTrackerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Score changes are forwarded only while notifyScore is true, and only when the
            // tracker reports a change to its Value property.
            if (notifyScore)
            {
                if (e.PropertyName.Equals(nameof(scoreTracker.Value)))
                {
                    OnPropertyChanged(() => Score);
                }
            }
        }

        public float CrossoverFrequency
        {
            get { return crossoverFrequency; }
            set
            {
                if (value != crossoverFrequency)
                {
                    crossoverFrequency = value;
                    OnPropertyChanged(() => CrossoverFrequency);
                    // Notifications are held off while only the low-pass frequency has moved. They
                    // are turned back on before the high-pass update, so the Score change that the
                    // tracker reports after both filters match is the one that gets forwarded.
                    notifyScore = false;
                    bqdLeft.Frequency = crossoverFrequency;
                    notifyScore = true;
                    bqdRight.Frequency = crossoverFrequency;
                }
            }
        }

        public float Score
        {
            get { return scoreTracker.Value; }
        }
    }
}
