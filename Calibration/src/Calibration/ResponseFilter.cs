/*
 * Turns one channel's measurement and its BoostCutFilter into frequency responses in dB. Either a
 * single measurement position or the channel's cluster is chosen as the time-domain source. The
 * filter is fetched once and shared by the measured and inverse paths. Each requested result is
 * evaluated at the frequency grid, converted to dB, passed to FilterResultRecorder and copied into
 * the caller's array, in the order room, measured, inverse.
 */
using System;
using AudioProcessing;
using Lanteno.MultEQ4;
using Lanteno.AudioServer.Technologies.Measurement;
using Lanteno.MeasurementCalculationPlugin;
using Lanteno.Dsp2;

namespace Calibration
{
    public static class ResponseFilter
    {
        /// <summary>
        /// Fills whichever of the room, measured and inverse arrays are non-null, in dB; each array's
        /// length sets how many frequency points it gets between start and end frequency. The other
        /// parameters are not read here.
        /// </summary>
        public static void ApplyFilters(float[] roomResponse, float[] inverseResponse, float[] targetCurve, float[] filterCurve, float[] measuredResponse, int channel, int position, int filterLength, float gain, float trim, float delay, float sampleRate, float startFrequency, float endFrequency, bool applyTarget, bool applyFilter)
        {
            ISignal<float> impulseResponse_time;
            // Position 32 selects the channel's cluster and uses its combined signal; any other
            // value selects that single measurement position.
            if (position == 32)
            {
                Cluster cluster = ChannelMeasurements.GetCluster(channel);
                impulseResponse_time = cluster.Combined;
            }
            else
            {
                AcousticMeasurement acousticMeasurement = ChannelMeasurements.GetMeasurement(channel, position);
                impulseResponse_time = acousticMeasurement.Combined;
            }
            BoostCutFilter configuration_server = ChannelMeasurements.GetFilter(channel);
            if (roomResponse != null)
            {
                DftFilter roomResponse_Freq = new DftFilter(impulseResponse_time);
 // The grid has exactly roomResponse.Length points, so the evaluated array fits the destination in
 // the CopyTo below.
 float[] roomResponse_freq = roomResponse_Freq.Evaluate(DecibelConversion.GetFrequencies(startFrequency, endFrequency, roomResponse.Length), sampleRate);
                DecibelFilter.ConvertToDecibels(roomResponse_freq);
                FilterResultRecorder.Record(roomResponse_freq);
                roomResponse_freq.CopyTo(roomResponse, 0);
            }
            // The measured response is the DFT of the filter alone, with no room measurement
            // involved.
            DftFilter measuredResponse_Freq = new DftFilter(configuration_server);
            if (measuredResponse != null)
            {
                float[] measuredResponse_freq = measuredResponse_Freq.Evaluate(DecibelConversion.GetFrequencies(startFrequency, endFrequency, measuredResponse.Length), sampleRate);
                DecibelFilter.ConvertToDecibels(measuredResponse_freq);
                FilterResultRecorder.Record(measuredResponse_freq);
                measuredResponse_freq.CopyTo(measuredResponse, 0);
            }
            if (inverseResponse != null)
            {
                // The spectrum size comes from AudioMath.NextPowerOfTwo applied to the impulse
                // response length.
                int fftLength = AudioMath.NextPowerOfTwo(impulseResponse_time.Length);
                // The filter is passed through RealSpectrumTransform at fftLength and then
                // ComplexToRealTransform. It is paired with the impulse response in a
                // ChannelTracker, and that combination is evaluated the same way as the other two
                // curves.
                ChannelTracker complexResponse_Freq = new ChannelTracker(new ComplexToRealTransform(new RealSpectrumTransform(configuration_server, fftLength)), impulseResponse_time);
                DftFilter inverseResponse_Freq = new DftFilter(complexResponse_Freq);
                float[] inverseResponse_freq = inverseResponse_Freq.Evaluate(DecibelConversion.GetFrequencies(startFrequency, endFrequency, inverseResponse.Length), sampleRate);
                DecibelFilter.ConvertToDecibels(inverseResponse_freq);
                FilterResultRecorder.Record(inverseResponse_freq);
                inverseResponse_freq.CopyTo(inverseResponse, 0);
            }
        }
    }
}
