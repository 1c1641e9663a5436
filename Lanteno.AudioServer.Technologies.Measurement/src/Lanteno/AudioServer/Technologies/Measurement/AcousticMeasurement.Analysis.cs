/*
 * Builds cached chains of signal stages from the reference and recorded responses, adding the
 * microphone's correction curve when there is a microphone. It also classifies the measurement by
 * comparing its band levels with those of the paired noise measurement. DetectSpeaker drives that
 * classification: it reads both band levels of both measurements through the base class and picks
 * a first result from the signal-minus-noise margins. It then lets noise, loudness and margin
 * checks override that result, and adjusts a gain passed in by the caller. DetectedType,
 * AnalyzedLevel, IsAnalysisValid and LevelOffset all build on that classification or on the cached
 * stages.
 */
using System;
using System.Runtime.Serialization;
using Analysis;
using AudioProcessing;

namespace Lanteno.AudioServer.Technologies.Measurement
{
    public partial class AcousticMeasurement
    {
        #region Constants

        /// <summary>
        /// Signal-over-noise margins a speaker (low band) or subwoofer (high band) must exceed to
        /// count as detected; the 21 and 24 pair are the stricter margins a detection must also
        /// reach to be upgraded to ideal.
        /// </summary>
        private const float MinSpkLevelC2 = 15.0f;
        private const float MinSubLevelC2 = 15.0f;
        private const float MinSpkLevel = 21.0f;
        private const float MinSubLevel = 24.0f;

        /// <summary>
        /// Cross-band thresholds for the first classification, then the floor of margin above which
        /// a miss is reported as inadequate SNR.
        /// </summary>
        private const float SubNoiseBandLevelThresholdC0 = -9.0f;
        private const float SubIntensityThresholdC2 = 9.0f;
        private const float SpkInadequateLevel = 9.0f;
        private const float SubInadequateLevel = 9.0f;

        /// <summary>
        /// Both noise levels must fall below these for a NoSpeaker result to become NoMic.
        /// </summary>
        private const float HighIntenistyImprovedEqSubThreshold = -57.0f;
        private const float NoMicHighBandThreshold = -57.0f;

        /// <summary>
        /// Ceilings in DetectSpeaker: 28 and 48 for the signal's low and high bands (TooLoud), 8
        /// and 28 for the noise's low and high bands (TooMuchNoise).
        /// </summary>
        private const float SpkNoiseBandLevelThresholdC1 = 28.0f;
        private const float NoiseBandLevel = 48.0f;
        private const float MaxLowBandNoise = 8.0f;
        private const float MaxHighBandNoise = 28.0f;
        #endregion

        #region Private or protected Data Members

        /// <summary>
        /// Each stage is created on the first read of its property and reused; all of them hang off
        /// the one CombinedSignal instance.
        /// </summary>
        private ISignal<ComplexValue> _combinedSignal;
        private ISignal<float> _scaledSignal;
        private ISignal<float> _envelopeSignal;
        private ISignal<float> _squaredSignal;
        private ISignal<float> _clampedSignal;
        /// <summary>
        /// Caches LevelOffset; the other two back the serialized lineup and sensitivity properties.
        /// </summary>
        private float? _levelOffset;
        private float? _sessionLineupGain;
        private float? _sessionSensitivity;

        #endregion


        #region Properties

        public ISignal<ComplexValue> CombinedSignal
        {
            get
            {
                if (_combinedSignal == null)
                {
                    // With a microphone, the pair is wrapped again with the correction curve
                    // transformed at the recorded response's length.
                    _combinedSignal = new SignalPair(new RealSpectrumTransform(_referenceResponse), new RealSpectrumTransform(RecordedResponse));
                    if (Microphone != null)
                    {
                        _combinedSignal = new SameLengthCombiner(_combinedSignal, new RealSpectrumTransform(Microphone.CorrectionCurve, RecordedResponse.Length));
                    }
                }

                return _combinedSignal;
            }
        }

        public ISignal<float> ScaledSignal
        {
            get
            {
                if (_scaledSignal == null)
                {
                    // Scaled and envelope stages both read the same cached CombinedSignal.
                    _scaledSignal = new ComplexToRealTransform(CombinedSignal);
                }

                return _scaledSignal;
            }
        }

        public ISignal<float> EnvelopeSignal
        {
            get
            {
                if (_envelopeSignal == null)
                {
                    _envelopeSignal = new ComplexToFloatFilter(CombinedSignal);
                }

                return _envelopeSignal;
            }
        }

        public ISignal<float> SquaredSignal
        {
            get
            {
                if (_squaredSignal == null)
                {
                    _squaredSignal = new SquaredSignal(EnvelopeSignal);
                }

                return _squaredSignal;
            }
        }

        public ISignal<float> ClampedSignal
        {
            get
            {
                if (_clampedSignal == null)
                {
                    _clampedSignal = new ClampedSignal(ScaledSignal);
                }

                return _clampedSignal;
            }
        }

        /// <summary>
        /// Builds a new analyzer over the cached scaled signal on each read.
        /// </summary>
        public override ISpectralProcessor SignalSource
        {
            get
            {
                return new SpectrogramAnalyzer(ScaledSignal);
            }
        }

        public float LowBandDifference
        {
            get
            {
                // HomeTheater mode, so this compares the 4000-15000 Hz band of this measurement
                // with that of NoiseMeasurement.
                return GetLowBandLevel(DetectionMode.HomeTheater) - NoiseMeasurement.GetLowBandLevel(DetectionMode.HomeTheater);
            }
        }

        public float HighBandDifference
        {
            get
            {
                // The high band is 40-150 Hz whatever the mode.
                return GetHighBandLevel(DetectionMode.HomeTheater) - NoiseMeasurement.GetHighBandLevel(DetectionMode.HomeTheater);
            }
        }

        [DataMember(Name = "OutputLineup")]
        public float? OutputLineup
        {
            get
            {
                return _sessionLineupGain;
            }
            set
            {
                _sessionLineupGain = value;
            }
        }

        [DataMember(Name = "InputSensitivity")]
        public float? InputSensitivity
        {
            get
            {
                return _sessionSensitivity;
            }
            set
            {
                _sessionSensitivity = value;
            }
        }

        public float AnalyzedLevel
        {
            get
            {
                float level;
                bool isValid;

                // Reruns the delay estimate on every read, which also reclassifies through
                // DetectedType, and keeps only the level; IsAnalysisValid repeats the same call
                // for its flag.
                DelayEstimator.EstimateDelay(ScaledSignal.GetSamples(), 128, DetectedType, out level, out isValid);

                return level;
            }
        }

        public bool IsAnalysisValid
        {
            get
            {
                float level;
                bool isValid;

                DelayEstimator.EstimateDelay(ScaledSignal.GetSamples(), 128, DetectedType, out level, out isValid);

                return isValid;
            }
        }

        #endregion


        /// <summary>
        /// Returns a detection result and, for TooLoud or insufficient-margin outcomes, moves
        /// inOutIeqMarginGain down or up, capping any increase so the gain does not pass
        /// maxIeqBoost. Returns Unknown without touching the gain when there is no noise
        /// measurement.
        /// </summary>
        internal DetectionResult DetectSpeaker(DetectionMode currDetectionMode, ref float inOutIeqMarginGain, float maxIeqBoost)
        {
            if (_noiseMeasurement == null)
            {
                return DetectionResult.Unknown;
            }
            float signalBandIntensity = GetLowBandLevel(currDetectionMode);
            float signalHiBandIntensity = GetHighBandLevel(currDetectionMode);

            float noiseBandIntensity = _noiseMeasurement.GetLowBandLevel(currDetectionMode);
            float noiseHiBandIntensity = _noiseMeasurement.GetHighBandLevel(currDetectionMode);

            // Signal-over-noise margins per band, in the units returned by GetLowBandLevel and
            // GetHighBandLevel.
            float spireNoiseBandDiff = signalBandIntensity - noiseBandIntensity;
            float subNoiseBandDiff = signalHiBandIntensity - noiseHiBandIntensity;

            DetectionResult detResult = DetectionResult.Unknown;
            // Example: signal low 20, noise low -10, signal high 10, noise high -20 gives margins
            // of 30 and 30, so SpeakerDetectedMinimum; no ceiling is crossed and 30 ≥ 21, so it
            // ends as SpeakerDetectedIdeal.
            if (spireNoiseBandDiff > MinSpkLevelC2 && subNoiseBandDiff > MinSubLevelC2)
            {
                detResult = DetectionResult.SpeakerDetectedMinimum;
            }
            else if (spireNoiseBandDiff > MinSpkLevelC2 && signalBandIntensity - noiseHiBandIntensity > SubNoiseBandLevelThresholdC0)
            {
                detResult = DetectionResult.SpeakerDetectedMinimum;
            }
            else if (subNoiseBandDiff > MinSubLevelC2 && signalHiBandIntensity - noiseBandIntensity > SubIntensityThresholdC2)
            {
                // Subwoofer also needs its high band more than 9 above the noise's low band.
                detResult = DetectionResult.SubwooferDetectedMinimum;
            }
            else if (spireNoiseBandDiff > SpkInadequateLevel || subNoiseBandDiff > SubInadequateLevel)
            {
                // Either margin above 9, but none of the rules above matched.
                detResult = DetectionResult.SpeakerDetectedInadequateSnr;
            }
            else
            {
                detResult = DetectionResult.NoSpeaker;
            }

            // NoMic replaces only NoSpeaker; when it applies, the remaining checks are skipped.
            if (detResult == DetectionResult.NoSpeaker && noiseBandIntensity < HighIntenistyImprovedEqSubThreshold && noiseHiBandIntensity < NoMicHighBandThreshold)
            {
                detResult = DetectionResult.NoMic;
            }
            else if (noiseBandIntensity > MaxLowBandNoise || noiseHiBandIntensity > MaxHighBandNoise)
            {
                // Noise ceilings override any detection, even one with large margins.
                detResult = DetectionResult.TooMuchNoise;
            }
            else if (signalBandIntensity > SpkNoiseBandLevelThresholdC1 || signalHiBandIntensity > NoiseBandLevel)
            {
                // Example: signal low 31, signal high 40 gives max(3, -8) = 3, so the gain drops
                // by 3.
                float minReductionGainUnit2000 = Math.Max(signalBandIntensity - SpkNoiseBandLevelThresholdC1, signalHiBandIntensity - NoiseBandLevel);

                inOutIeqMarginGain -= minReductionGainUnit2000;

                detResult = DetectionResult.TooLoud;
            }
            else if (detResult == DetectionResult.NoSpeaker || detResult == DetectionResult.SpeakerDetectedInadequateSnr || detResult == DetectionResult.SpeakerDetectedMinimum && spireNoiseBandDiff < MinSpkLevel || detResult == DetectionResult.SubwooferDetectedMinimum && subNoiseBandDiff < MinSubLevel)
            {
                // If we're here, all that's wrong is that there isn't sufficient gain margin to improve the response to the predetermined settings.

                float boundedBoostGain = 6.0f;

                // Example: SpeakerDetectedMinimum with margin 18 gives max(6, 21 - 18) = 6 dB of
                // boost.
                if (detResult == DetectionResult.SubwooferDetectedMinimum)
                {
                    boundedBoostGain = Math.Max(boundedBoostGain, MinSubLevel - subNoiseBandDiff);
                }
                else if (detResult == DetectionResult.SpeakerDetectedMinimum)
                {
                    boundedBoostGain = Math.Max(boundedBoostGain, MinSpkLevel - spireNoiseBandDiff);
                }

                // The boost is also bounded by headroom below both signal ceilings and by
                // maxIeqBoost minus the current gain; with signal low 20, high 10, gain 0 and max
                // 10 it is min(10, min(6, min(8, 38))) = 6.
                inOutIeqMarginGain += Math.Min(maxIeqBoost - inOutIeqMarginGain, Math.Min(boundedBoostGain, Math.Min(SpkNoiseBandLevelThresholdC1 - signalBandIntensity, NoiseBandLevel - signalHiBandIntensity)));
            }
            else
            {
                // We're all good.
                if (detResult == DetectionResult.SpeakerDetectedMinimum)
                {
                    // Reached only when no ceiling is crossed and the margin meets 21 or 24, so
                    // Minimum becomes Ideal.
                    detResult = DetectionResult.SpeakerDetectedIdeal;
                }

                if (detResult == DetectionResult.SubwooferDetectedMinimum)
                {
                    detResult = DetectionResult.SubwooferDetectedIdeal;
                }
            }

            return detResult;
        }

        public virtual SpeakerRole DetectedType
        {
            get
            {
                float homeTheaterIeqMarginGain = 0f;

                // Passes zero gain and zero maximum boost and discards the adjusted gain; only the
                // classification is used. It is not cached, so each read reruns the checks, though
                // band levels come from the base-class cache.
                DetectionResult detRes = DetectSpeaker(OriginalDetectionMode, ref homeTheaterIeqMarginGain, 0.0f);

                switch (detRes)
                {
                    case DetectionResult.SpeakerDetectedIdeal:
                    case DetectionResult.SpeakerDetectedInadequateSnr:
                    case DetectionResult.SpeakerDetectedMinimum:
                        return SpeakerRole.Speaker;
                    case DetectionResult.SubwooferDetectedIdeal:
                    case DetectionResult.SubwooferDetectedMinimum:
                        return SpeakerRole.Subwoofer;
                    // TooLoud, TooMuchNoise, NoMic, NoSpeaker and Unknown all map to UnknownRole.
                    default:
                        return SpeakerRole.UnknownRole;
                }
            }
        }
        public float LevelOffset
        {
            get
            {
                if (!_levelOffset.HasValue)
                {
                    // Computed once with the type detected at that moment; later reads reuse it.
                    _levelOffset = new NormalizedValueSource(EnvelopeSignal, DetectedType).Value;
                }

                return _levelOffset.Value;
            }
        }

        public override void RemapInputChannel()
        {
            base.RemapInputChannel();
            // The base call remaps the input channel first; this adds the output channel, then the
            // noise measurement's channels.
            _outputChannel = ChannelResolver.ToClosestLegacyChannel(_outputChannel);
            if (_noiseMeasurement != null)
            {
                _noiseMeasurement.RemapInputChannel();
            }
        }
    }
}
