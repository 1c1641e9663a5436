/*
 * Computes a decibel trim per output channel from the measurements taken at one microphone
 * position. ComputeChannelTrims takes the first matching measurement for each channel and converts
 * its level offset to decibels. It then builds either relative trims centred on the midpoint of
 * the measured levels, or absolute trims from input sensitivity, the reference levels and the
 * microphone's 1 kHz gain. When Range is set, the trims can then be shifted into it, clipped to
 * it, or both. Set the properties before calling; the constructor supplies the defaults.
 */
using System;
using AudioProcessing;
using System.Collections.Generic;
using System.Linq;
using Lanteno.AudioServer.Technologies.Measurement;
using Lanteno.HardwareApi;
using Channel = Lanteno.HardwareApi.Channel;
using Lanteno.Security;

namespace Calibration
{
    internal class TrimCalculator
    {
        public const float FullScaleSplOffset = 93.97f;

        /// <summary>
        /// Runs once, before the type is first used.
        /// </summary>
        static TrimCalculator() { SignatureVerification.VerifyCaller(); }

        private readonly MeasurementSet set;

        internal TrimCalculator(MeasurementSet measurementSet)
        {
            set = measurementSet;

            CalculateAbsoluteTrimsIfPossible = true;
            ReferenceSpl = 85;
            ReferenceFullScaleDecibels = -20;
            AllowShift = false;
            Clip = true;
        }

        public bool CalculateAbsoluteTrimsIfPossible
        {
            get;
            set;
        }

        public float ReferenceSpl
        {
            get;
            set;
        }

        public float ReferenceFullScaleDecibels
        {
            get;
            set;
        }

        public bool AllowShift
        {
            get;
            set;
        }

        public bool Clip
        {
            get;
            set;
        }

        /// <summary>
        /// Left null by the constructor, so no shifting or clipping happens unless a range is
        /// assigned.
        /// </summary>
        public Range<float, DecibelUnit> Range
        {
            get;
            set;
        }

        public Dictionary<Channel, float> ComputeChannelTrims(MicPosition micPosition, out float offset)
        {
            offset = 0;

            // Channels with no measurement at this position are dropped, so later arrays follow
            // the order of measurements rather than set.Channels.
            var measurements = set.Channels.Select(channel => set.FirstOrDefault(measurement => measurement.OutputChannel.Equals(channel) && measurement.Position.Equals(micPosition))).Where(measurement => measurement != null).ToArray();
            var measuredLevels = measurements.Select(measurement => ArrayMath.ToDecibels(measurement.LevelOffset)).ToArray();

            float[] levels = null;

            // Absolute trims need a sensitivity for every measurement, so one missing value
            // switches all channels to relative trims.
            if (!CalculateAbsoluteTrimsIfPossible || measurements.Any(measurement => measurement.InputSensitivity == null))
            {
                // Needs at least one measurement, because Max and Min throw on an empty sequence.
                // For example, levels of -3 and 1 dB give a midpoint of -1 and trims of 2 and -2.
                var midpoint = (measuredLevels.Max() + measuredLevels.Min())/2;
                levels = measuredLevels.Select(value => midpoint - value).ToArray();
            }
            else
            {
                var adjustments = measurements.Select(MicrophoneAdjustment).ToArray();
                // With the defaults this is 85 - (-20) - 93.97 = 11.03 dB.
                var referenceOffset = ReferenceSpl - ReferenceFullScaleDecibels - FullScaleSplOffset;

                var llist =
                    measurements.Select(measurement => ArrayMath.ToDecibels(measurement.InputSensitivity.Value) + referenceOffset)
                        .Select((value, n) => value + adjustments[n]);
                // Each trim is the target level minus that channel's measured level.
                levels = llist.Select((value, n) => value - measuredLevels[n])
                              .ToArray();
            }

            if (Range != null)
            {
                // Shifting runs before clipping and changes levels in place, so the clip check
                // sees the shifted values.
                if (AllowShift && levels.Any(value => value < Range.Minimum || value > Range.Maximum))
                    offset = InclusiveShift(levels, Range);

                if (Clip && levels.Any(value => value < Range.Minimum || value > Range.Maximum))
                    levels = Clipped(levels, Range);
            }

            var calculations = new Dictionary<Channel, float>();
            for (int i = 0; i < measurements.Count(); ++i)
                calculations.Add(measurements[i].OutputChannel, levels[i]);
            return calculations;
        }

        static float MicrophoneAdjustment(AcousticMeasurement measurement)
        {
            // Takes the microphone response at 1 kHz; without a microphone the gain is 1, which is
            // 0 dB.
            float gain;
            if (measurement.Microphone != null)
                gain = new DftFilter(measurement.Microphone.ResponseCurve).Evaluate(new[] { 1000f }, 0f)[0];
            else
                gain = 1;
            return ArrayMath.ToDecibels(gain);
        }

        float[] Clipped(float[] trims, Range<float, DecibelUnit> range)
        {
            return trims.Select(value => value < range.Minimum ? range.Minimum : value > range.Maximum ? range.Maximum : value).ToArray();
        }

        float InclusiveShift(float[] trims, Range<float, DecibelUnit> range)
        {
            float shift = 0;

            float min = trims.Min();
            float max = trims.Max();

            // If the range is wider than the spread of the trims, the whole set fits, and shifting
            // moves it just far enough to bring the out-of-range end to the nearer bound. For
            // example, trims -8..-2 with a range of -6..6 shift by +2. Otherwise the set is
            // centred on the range.
            if (range.Maximum - range.Minimum > max - min)
            {
                shift = min < range.Minimum ? range.Minimum - min : range.Maximum - max;
            }
            else
            {
                float average = (trims.Min() + trims.Max())/2;
                float targetAverage = (range.Minimum + range.Maximum)/2;
                shift = targetAverage - average;
            }

            // Changes the caller's array directly; the return value only reports the amount of the
            // shift.
            for (int i = 0; i < trims.Length; i++) trims[i] += shift;

            return shift;
        }
    }
}
