/*
 * Checks how a Cluster builds its summary from the measurements in a MeasurementSet for one
 * channel. Measure builds a response of a unit impulse plus an echo three samples later, against a
 * unit-impulse reference, with a microphone position named after the round. One test expects the
 * cluster summary to be the mean of each measurement's summary divided by its own mean. The other
 * checks that the cluster summary keeps the buffer kind of its measurements' curves after the set
 * is emptied.
 */
using System;
using System.Linq;
using AudioProcessing;
using Lanteno.AudioServer.Technologies.Measurement;
using Lanteno.HardwareApi;
using Lanteno.MeasurementCalculationPlugin;
using Channel = Lanteno.HardwareApi.Channel;
using Xunit;

namespace Lanteno.Tests
{
    public class ClusterTests
    {
        private static AcousticMeasurement Measure(Channel channel, float echo, int round)
        {
            float[] impulse = new float[256];
            impulse[0] = 1f;
            float[] response = new float[256];
            response[0] = 1f;
            // Opposite echo signs across rounds give two different responses, so the average is
            // not just a copy of one of them.
            response[3] = echo;
            return new AcousticMeasurement(new SampledSignal(response, 48000f), channel, 1, null,
                MicPosition.GetOrCreate(round.ToString()), channel, new SampledSignal(impulse, 48000f), 0f, null,
                MeasurementSignalType.LogChirp, round);
        }

        private static float[] Normalized(float[] values)
        {
            float mean = values.Average();
            // Each value is divided by the mean, so {1, 3} with mean 2 becomes {0.5, 1.5}.
            return values.Select(v => v / mean).ToArray();
        }

        [Fact]
        public void ClusterOfOneChannelAveragesItsNormalizedResponses()
        {
            if (ChannelManager.CurrentInstance == null)
            {
                ChannelManager.CurrentInstance = new ChannelManager();
            }
            Channel channel = ChannelManager.GetChannels(ChannelManager.GetChannelsByTags("cluster-test", "cluster-test-out"));
            MeasurementSet set = new MeasurementSet("set");
            AcousticMeasurement first = Measure(channel, 0.5f, 1);
            AcousticMeasurement second = Measure(channel, -0.5f, 2);
            set.Add(first);
            set.Add(second);

            Cluster cluster = new Cluster(set, channel);
            float[] a = Normalized(first.Summary.GetSamples());
            float[] b = Normalized(second.Summary.GetSamples());
            float[] summary = cluster.Summary.GetSamples();

            Assert.Equal(a.Length, summary.Length);
            for (int i = 0; i < summary.Length; i++)
            {
                // Each sample must equal the mean of the two normalized summaries to three decimal
                // places.
                Assert.Equal((a[i] + b[i]) / 2, summary[i], 3);
            }
            Assert.Equal(ClusterStatus.Measured, cluster.Status);
        }
    
        [Fact]
        public void EmptiedClusterKeepsTheKindOfItsCurves()
        {
            if (ChannelManager.CurrentInstance == null)
            {
                ChannelManager.CurrentInstance = new ChannelManager();
            }
            Channel channel = ChannelManager.GetChannels(ChannelManager.GetChannelsByTags("cluster-empty", "cluster-empty-out"));
            MeasurementSet set = new MeasurementSet("set");
            AcousticMeasurement measurement = Measure(channel, 0.5f, 1);
            set.Add(measurement);
            Cluster cluster = new Cluster(set, channel);

            // The engine follows a measurement's low-frequency curve over the cluster's summary and
            // goes back to the summary when the measurement leaves; the switch checks both kinds.
            SwitchableBuffer<float> lowFrequency = new SwitchableBuffer<float>(cluster.Summary);
            lowFrequency.Source = measurement.LowFrequency;
            set.Remove(measurement);
            lowFrequency.Source = null;
            // After the only measurement is removed, the cluster summary must keep the buffer kind
            // that measurement's summary had.
            Assert.Equal(measurement.Summary.BufferType, cluster.Summary.BufferType);
        }
    }
}
