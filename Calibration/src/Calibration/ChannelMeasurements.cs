using System;
using System.Collections.Generic;
using System.Linq;
using Lanteno.AudioServer.Technologies.Measurement;
using Lanteno.HardwareApi;
using Lanteno.MeasurementCalculationPlugin;
using Lanteno.MultEQ4;
using LantenoMic = Lanteno.Microphone.LantenoMic;

namespace Calibration
{
    /// <summary>
    /// The measurements of the calibration run: for each channel its speaker type, one
    /// PositionMeasurement per measured position, the cluster of its measurements and the
    /// correction filter designed from that cluster. Delays and trims are computed from the
    /// measurements of a position.
    /// </summary>
    internal static class ChannelMeasurements
    {
        private static readonly object sync = new object();

        private static MeasurementSet measurementSet = new MeasurementSet(string.Empty);

        private static readonly Dictionary<int, VSpeakerType> speakerTypes = new Dictionary<int, VSpeakerType>();

        private static readonly Dictionary<int, SortedDictionary<int, PositionMeasurement>> measurements =
            new Dictionary<int, SortedDictionary<int, PositionMeasurement>>();

        private static readonly Dictionary<int, Cluster> clusters = new Dictionary<int, Cluster>();

        private static readonly Dictionary<int, BoostCutFilter> filters = new Dictionary<int, BoostCutFilter>();

        private static TrimCalculator trimCalculator = new TrimCalculator(measurementSet);

        static ChannelMeasurements()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }

        /// <summary>
        /// Sets how trims are computed: absolute (from the microphone's sensitivity) when asked and
        /// possible, the reference level in dB SPL and in dB full scale, whether the trims may be
        /// shifted together into the device's range, and that range.
        /// </summary>
        internal static void ConfigureTrim(bool absolute, float referenceSpl, float referenceFullScaleDecibels,
            bool allowShift, float minimum, float maximum)
        {
            lock (sync)
            {
                trimCalculator.CalculateAbsoluteTrimsIfPossible = absolute;
                trimCalculator.ReferenceSpl = referenceSpl;
                trimCalculator.ReferenceFullScaleDecibels = referenceFullScaleDecibels;
                trimCalculator.AllowShift = allowShift;
                trimCalculator.Range = new Range<float, DecibelUnit>(minimum, maximum, 0.5f, 1f, new DecibelUnitSelector());
            }
        }

        /// <summary>
        /// Adds the response of a channel at a position. index is the sample of the response that
        /// stands for time zero (the system delay); status is the polarity found by the run.
        /// </summary>
        internal static void AddMeasurement(float[] response, int channel, int position, VSpeakerType speakerType,
            int index, int sampleRate, LantenoMic microphone, float[] noiseProfile, float adcLineup,
            float preampGainFrom30dB, float bypassCut, int status)
        {
            PositionMeasurement measurement = new PositionMeasurement(response, sampleRate, microphone, position, channel,
                speakerType, adcLineup, preampGainFrom30dB, bypassCut, status, index);

            lock (sync)
            {
                SortedDictionary<int, PositionMeasurement> positions;
                if (!measurements.TryGetValue(channel, out positions))
                {
                    positions = new SortedDictionary<int, PositionMeasurement>();
                    measurements[channel] = positions;
                }

                PositionMeasurement previous;
                if (positions.TryGetValue(position, out previous))
                {
                    measurementSet.Remove(previous);
                }
                positions[position] = measurement;
                measurementSet.Add(measurement);

                // The speaker type is the one found at the first position.
                if (position == 0 || !speakerTypes.ContainsKey(channel))
                {
                    speakerTypes[channel] = speakerType;
                }

                if (!clusters.ContainsKey(channel))
                {
                    Cluster cluster = new Cluster(measurementSet, measurement.OutputChannel);
                    clusters[channel] = cluster;
                    filters[channel] = new BoostCutFilter(cluster);
                }
            }
        }

        /// <summary>
        /// Forgets every measurement, cluster and filter.
        /// </summary>
        internal static void ResetCalibration()
        {
            lock (sync)
            {
                measurementSet = new MeasurementSet(string.Empty);
                TrimCalculator calculator = new TrimCalculator(measurementSet);
                calculator.CalculateAbsoluteTrimsIfPossible = trimCalculator.CalculateAbsoluteTrimsIfPossible;
                calculator.ReferenceSpl = trimCalculator.ReferenceSpl;
                calculator.ReferenceFullScaleDecibels = trimCalculator.ReferenceFullScaleDecibels;
                calculator.AllowShift = trimCalculator.AllowShift;
                calculator.Range = trimCalculator.Range;
                trimCalculator = calculator;
                speakerTypes.Clear();
                measurements.Clear();
                clusters.Clear();
                filters.Clear();
            }
        }

        /// <summary>
        /// Drops the measurements of one position from every channel.
        /// </summary>
        internal static void RemovePosition(int position)
        {
            lock (sync)
            {
                foreach (SortedDictionary<int, PositionMeasurement> positions in measurements.Values)
                {
                    PositionMeasurement measurement;
                    if (positions.TryGetValue(position, out measurement))
                    {
                        positions.Remove(position);
                        measurementSet.Remove(measurement);
                    }
                }
            }
        }

        internal static bool IsMeasured(int channel)
        {
            lock (sync)
            {
                SortedDictionary<int, PositionMeasurement> positions;
                return measurements.TryGetValue(channel, out positions) && positions.Count > 0;
            }
        }

        /// <summary>
        /// A channel is active when a speaker was found on it.
        /// </summary>
        internal static bool IsChannelActive(int channel)
        {
            return IsMeasured(channel) && GetSpeakerType(channel) != VSpeakerType.SPEAKER_UNDETECTED;
        }

        internal static bool IsSubwoofer(int channel)
        {
            return GetSpeakerType(channel) == VSpeakerType.SUBWOOFER;
        }

        internal static VSpeakerType GetSpeakerType(int channel)
        {
            lock (sync)
            {
                VSpeakerType type;
                return speakerTypes.TryGetValue(channel, out type) ? type : VSpeakerType.SPEAKER_UNDETECTED;
            }
        }

        internal static BoostCutFilter GetFilter(int channel)
        {
            lock (sync)
            {
                BoostCutFilter filter;
                return filters.TryGetValue(channel, out filter) ? filter : null;
            }
        }

        internal static Cluster GetCluster(int channel)
        {
            lock (sync)
            {
                Cluster cluster;
                return clusters.TryGetValue(channel, out cluster) ? cluster : null;
            }
        }

        internal static PositionMeasurement GetMeasurement(int channel, int position)
        {
            lock (sync)
            {
                SortedDictionary<int, PositionMeasurement> positions;
                PositionMeasurement measurement;
                if (measurements.TryGetValue(channel, out positions) && positions.TryGetValue(position, out measurement))
                {
                    return measurement;
                }
                return null;
            }
        }

        /// <summary>
        /// The arrival time of the channel's sound at the position, in milliseconds after time zero:
        /// the peak of the measured impulse, which the measurement places time zero at sample 128 of.
        /// </summary>
        internal static float GetDelay(int channel, int position)
        {
            PositionMeasurement measurement = GetMeasurement(channel, position);
            if (measurement == null)
            {
                return 0f;
            }
            float[] impulse = measurement.Combined.GetSamples();
            int peak = 0;
            for (int i = 1; i < impulse.Length; i++)
            {
                if (Math.Abs(impulse[i]) > Math.Abs(impulse[peak]))
                {
                    peak = i;
                }
            }
            return (peak - 128) * 1000f / measurement.Combined.SamplingRate;
        }

        /// <summary>
        /// The trims (dB) of the channels at a position, in the order asked; total receives the
        /// shift applied to every trim of that position to bring them into the device's range.
        /// </summary>
        internal static float[] GetTrims(int[] channels, int position, out float total)
        {
            lock (sync)
            {
                total = 0f;
                MicPosition micPosition = measurements.Values
                    .Where(positions => positions.ContainsKey(position))
                    .Select(positions => positions[position].Position)
                    .FirstOrDefault();
                if (micPosition == null)
                {
                    return channels.Select(channel => 0f).ToArray();
                }

                Dictionary<Channel, float> trims = trimCalculator.ComputeChannelTrims(micPosition, out total);
                float[] result = new float[channels.Length];
                for (int i = 0; i < channels.Length; i++)
                {
                    PositionMeasurement measurement = GetMeasurement(channels[i], position);
                    float trim;
                    if (measurement != null && trims.TryGetValue(measurement.OutputChannel, out trim))
                    {
                        result[i] = trim;
                    }
                }
                return result;
            }
        }

        internal static float[] GetTrimLevels(int[] channels, int position, out float total)
        {
            return GetTrims(channels, position, out total);
        }

        internal static float GetCutoffFrequency(int channel)
        {
            return GetFilter(channel).Cutoff.Frequency;
        }

        internal static int GetCutoffOrder(int channel)
        {
            return GetFilter(channel).Cutoff.Order;
        }
    }
}
