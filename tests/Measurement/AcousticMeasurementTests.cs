/*
 * Checks that an AcousticMeasurement's Combined curve recovers a known impulse response from a
 * recording made by circularly convolving that response with a log sweep. It also checks
 * DelayEstimator on a steady ramp that has no onset peak.
 */
using System.Linq;
using AudioProcessing;
using Lanteno.AudioServer.Technologies.Measurement;
using Lanteno.HardwareApi;
using Channel = Lanteno.HardwareApi.Channel;
using Xunit;

namespace Lanteno.Tests
{
    public class AcousticMeasurementTests
    {
        [Fact]
        public void CombinedIsTheRecordingWithTheReferenceDividedOut()
        {
            // The manager is created only if none exists, so an instance left by other tests is
            // reused.
            if (ChannelManager.CurrentInstance == null)
            {
                ChannelManager.CurrentInstance = new ChannelManager();
            }
            Channel channel = ChannelManager.GetChannels(ChannelManager.GetChannelsByTags("combined-test", "combined-test-out"));
            int n = 1024;
            float[] impulse = new float[n];
            // Two taps, 12 samples apart and of opposite sign, make a response whose recovered
            // shape is easy to check.
            impulse[128] = 1f;
            impulse[140] = -0.5f;
            float[] sweep = SweepGenerator.GenerateSweep(10f, 24000f, n, 48000f, 1f);
            float[] recording = new float[n];
            for (int i = 0; i < n; i++)
            {
                for (int k = 0; k < n; k++)
                {
                    // The index wraps around: for i = 0 and k = 128 it reads sweep[896]. Dividing
                    // the reference back out therefore undoes this circular convolution.
                    recording[i] += impulse[k] * sweep[(i - k + n) % n];
                }
            }
            AcousticMeasurement measurement = new AcousticMeasurement(new SampledSignal(recording, 48000f), channel, 1, null,
                MicPosition.GetOrCreate("combined"), channel, new SampledSignal(sweep, true, 48000f), 0f, null,
                MeasurementSignalType.LogChirp, 1);

            float[] combined = measurement.Combined.GetSamples();
            Assert.Equal(n, combined.Length);
            for (int i = 0; i < n; i++)
            {
                Assert.Equal(impulse[i], combined[i], 3);
            }
        }

        [Fact]
        public void DelayOfAResponseWithNoClearOnsetIsEstimated()
        {
            // A steady rise has no onset peak, so the comparison span widens to 24 and 48 frames.
            float[] response = Enumerable.Range(0, 400).Select(i => (float)i).ToArray();
            float delay;
            bool positive;
            Analysis.DelayEstimator.EstimateDelay(response, 128, SpeakerRole.Subwoofer, out delay, out positive);
            Assert.Equal(5f, delay);
        }
    }
}
