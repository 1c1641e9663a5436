using System.Linq;
using Calibration;
using Lanteno.MultEQ4;
using StandInProcessor;
using Xunit;

namespace Lanteno.Tests
{
    /// <summary>
    /// The calibration engine (Calibration) driven as the wizard drives it, against the stand-in processor
    /// (stubs/StandInProcessor) and its simulated room. Licensing is turned off by each test's own
    /// call where the job lies behind the licence.
    /// </summary>
    public class EngineTests
    {
        /// <summary>
        /// Initialize must return s_OK here, or every later step of the test would fail for an
        /// unrelated reason. The licence lookup answers null for every serial.
        /// </summary>
        private static CalibrationController Start(StandInProcessorDevice device)
        {
            CalibrationController controller = new CalibrationController();
            Assert.Equal(Win32Error.s_OK, controller.Initialize(device, serial => null));
            controller.SetMicrophone(string.Empty, 0);
            // A fresh calibration (the measurements are kept for the whole program run).
            controller.ResetCalibration();
            return controller;
        }

        /// <summary>
        /// The flag is set before the device reaches Initialize, because Initialize is where the
        /// licence check answers (see Initialize_RefusesEveryLicenceText).
        /// </summary>
        private static StandInProcessorDevice Unlicensed()
        {
            StandInProcessorDevice device = new StandInProcessorDevice();
            device.RequiresLicensing = false;
            return device;
        }

        /// <summary>The progress the engine reports, in the order it comes.</summary>
        private class RecordingStatus : StatusService
        {
            /// <summary>
            /// The engine reports from its optimiser threads, so Enqueue is called concurrently.
            /// </summary>
            public readonly System.Collections.Concurrent.ConcurrentQueue<float> Progress = new System.Collections.Concurrent.ConcurrentQueue<float>();

            public void UpdateStatus(float percent) { Progress.Enqueue(percent); }

            /// <summary>
            /// Never cancelling lets every pass run to its end.
            /// </summary>
            public bool IsCancelled() { return false; }

            public void NextChannel() { }

            public void SetStatusText(string text) { }
        }

        /// <summary>
        /// A channel's curves in dB at 20 Hz, 200 Hz, 2 kHz and 20 kHz (the target band, log spaced):
        /// the room (the cluster's response), the corrected room and the filter.
        /// </summary>
        private static float[][] Curves(CalibrationController controller, int channel, int points)
        {
            float[] room = new float[points], corrected = new float[points], filter = new float[points];
            // sampleRate is passed by reference starting at 0, and what comes back is not used
            // here.
            int sampleRate = 0;
            controller.TransferFilterResponse(room, corrected, null, null, filter, channel, 32, ref sampleRate, 0.33333334f, true, true, false);
            return new[] { room, corrected, filter };
        }

        /// <summary>
        /// YesNo questions get the given answer and every other box gets OK, so one handler serves
        /// both kinds of dialog.
        /// </summary>
        private static System.Windows.MessageBoxResult Answer(System.Windows.MessageBoxButton buttons, System.Windows.MessageBoxResult yesNo)
        {
            return buttons == System.Windows.MessageBoxButton.YesNo ? yesNo : System.Windows.MessageBoxResult.OK;
        }

        [Fact]
        public void Initialize_RefusesEveryLicenceText()
        {
            StandInProcessorDevice device = new StandInProcessorDevice();
            CalibrationController controller = new CalibrationController();

            Win32Error result = controller.Initialize(device, serial => "a licence text");

            // The refusal is reported as the system-time error: the hidden text that failure
            // messages are compared with is blank, so every message starts with it.
            Assert.Equal(Win32Error.e_LANTENO_SYSTEM_TIME, result);
            // After a refusal the controller is not licensed and the device is not left in
            // calibration mode.
            Assert.False(controller.IsLicensed);
            Assert.False(device.InCalibrationMode);
        }

        [Fact]
        public void Initialize_PutsEveryChannelInZoneZero()
        {
            StandInProcessorDevice device = Unlicensed();
            CalibrationController controller = Start(device);

            int channels = device.GetDeviceCapabilities().numChannels;
            // Zone 0 holds each channel index 0 to n-1 exactly once; the order is not fixed, hence
            // OrderBy.
            Assert.Equal(Enumerable.Range(0, channels), controller.ZoneChannelMap[0].OrderBy(c => c));
            // The device gets one zone entry per channel mapped to zone 0.
            Assert.Equal(controller.ZoneChannelMap[0].Length, device.ZoneConfig.Length);
        }

        [Fact]
        public void RunSpeakerDetection_ThreePositions_GivesRoomDistances()
        {
            StandInProcessorDevice device = Unlicensed();
            CalibrationController controller = Start(device);

            for (int position = 0; position < 3; position++)
            {
                controller.RunSpeakerDetection();
            }

            // PositionNumber is the next position to measure, counted from 1: three passes give 4.
            Assert.Equal(4, controller.PositionNumber);
            float resolution = device.GetDelayResolution(DelayUnit.METERS);
            // Channel 0 of the room file stands 3.00 m away at position 0 and 0.40 m further at
            // position 1.
            Assert.InRange(controller.GetRoundedDelay(0, 0, DelayUnit.METERS), 3.00f - 2 * resolution, 3.00f + 2 * resolution);
            Assert.InRange(controller.GetRoundedDelay(0, 1, DelayUnit.METERS), 3.40f - 2 * resolution, 3.40f + 2 * resolution);
            // Channel 3 plays 3 dB quieter than channel 0, so its trim is about 3 dB higher.
            Assert.InRange(controller.GetAverageTrim(3) - controller.GetAverageTrim(0), 2.5f, 4f);
            // Channel 0's 40 Hz corner, lowered by the room's 48 Hz mode, is its cutoff (impulses unclipped).
            Assert.InRange(ChannelMeasurements.GetCutoffFrequency(0), 30f, 40f);
        }

        [Fact]
        public void StepBackPosition_DropsTheLastPosition()
        {
            CalibrationController controller = Start(Unlicensed());
            controller.RunSpeakerDetection();
            controller.RunSpeakerDetection();

            controller.StepBackPosition();

            // Stepping back from 3 (after two passes) gives 2.
            Assert.Equal(2, controller.PositionNumber);
        }

        [Fact]
        public void GetAverageTrim_IsAStepOfTheDeviceResolution()
        {
            StandInProcessorDevice device = Unlicensed();
            CalibrationController controller = Start(device);
            controller.RunSpeakerDetection();

            float trim = controller.GetAverageTrim(1);

            // A trim on the device grid divides into a whole number of steps, e.g. 1.5 dB over a
            // 0.5 dB step gives 3.000.
            float steps = trim / device.GetTrimLevelResolution();
            Assert.Equal(System.Math.Round(steps), steps, 3);
        }

        [Fact]
        public void ApplyCutoffs_SendsTheChosenCrossoversOfTheSpeakers()
        {
            StandInProcessorDevice device = Unlicensed();
            CalibrationController controller = Start(device);
            controller.RunSpeakerDetection();
            RecordingStatus status = new RecordingStatus();
            // The status service is set after detection, so the progress recorded is BuildCutoffs'
            // alone.
            controller.SetStatusService(status);

            controller.BuildCutoffs();
            // The optimiser threads report through one aggregate that ends at 1; the best
            // protection filters differ by speaker.
            Assert.Equal(1f, status.Progress.Max());
            Assert.True(controller.ActiveChannels.Where(channel => controller.CutoffTable[channel] != null)
                .Select(channel => controller.CutoffTable[channel][0].BestFrequency).Distinct().Count() > 1);
            // One frequency per active channel, in ActiveChannels order; a channel without a table
            // sends 0. ApplyCutoffs takes them by position.
            int[] chosen = controller.ActiveChannels
                .Select(channel => controller.CutoffTable[channel] == null ? 0 : (int)controller.CutoffTable[channel][0].Frequency)
                .ToArray();
            controller.ApplyCutoffs(chosen);

            // The subwoofer (channel 5) gets no table and keeps its crossover (NaN).
            Assert.Null(controller.CutoffTable[5]);
            // Compared by position, which holds while the first five active channels are device
            // channels 0 to 4.
            Assert.Equal(chosen.Take(5).Select(frequency => (float)frequency), device.Crossovers.Take(5));
            Assert.True(float.IsNaN(device.Crossovers[5]));
        }

        [Fact]
        public void RunSpeakerDetection_TypeMismatchAtTheFirstPosition_AsksAndCancelsThePass()
        {
            StandInProcessorDevice device = Unlicensed();
            CalibrationController controller = Start(device);
            // The subwoofer location answers as a small speaker.
            device.Room.Channels[5].SpeakerType = VSpeakerType.SPEAKER_SMALL;
            int questions = 0;
            MessageBoxHelper.SetHandler((owner, text, caption, buttons, icon, defaultResult, error) =>
            {
                // Only YesNo boxes count as questions; OK notices do not.
                questions += buttons == System.Windows.MessageBoxButton.YesNo ? 1 : 0;
                return Answer(buttons, System.Windows.MessageBoxResult.Yes);
            });

            controller.RunSpeakerDetection();

            // Answering Yes to the one question cancels the pass: the position does not advance
            // and channel 0 stays unmeasured.
            Assert.Equal(1, questions);
            Assert.Equal(1, controller.PositionNumber);
            Assert.False(ChannelMeasurements.IsMeasured(0));
        }

        [Fact]
        public void RunSpeakerDetection_MissingSpeakerAtTheFirstPosition_GoesOnWithoutIt()
        {
            StandInProcessorDevice device = Unlicensed();
            CalibrationController controller = Start(device);
            device.Room.Channels[1].SpeakerType = VSpeakerType.SPEAKER_UNDETECTED;
            // Answering No to the missing-speaker question lets the passes continue without
            // channel 1.
            MessageBoxHelper.SetHandler((owner, text, caption, buttons, icon, defaultResult, error) => Answer(buttons, System.Windows.MessageBoxResult.No));

            controller.RunSpeakerDetection();
            controller.RunSpeakerDetection();

            // Both passes count (1 + 2) even though channel 1 was never measured.
            Assert.Equal(3, controller.PositionNumber);
            Assert.False(ChannelMeasurements.IsMeasured(1));
            Assert.True(ChannelMeasurements.IsMeasured(0));
        }

        [Fact]
        public void GetRoundedDelay_GivesTheDistanceInFeetMetresAndMilliseconds()
        {
            CalibrationController controller = Start(Unlicensed());
            controller.RunSpeakerDetection();

            // Channel 0 stands 3.00 m away: 9.84 ft, 8.74 ms at 343.2 m/s.
            Assert.InRange(controller.GetRoundedDelay(0, 0, DelayUnit.METERS), 2.98f, 3.02f);
            Assert.InRange(controller.GetRoundedDelay(0, 0, DelayUnit.FEET), 9.7f, 10.0f);
            Assert.InRange(controller.GetRoundedDelay(0, 0, DelayUnit.MILLISECONDS), 8.68f, 8.80f);
        }

        [Fact]
        public void BuildTargetCurve_CarriesTheChannelsPeqBandAndMidrangeCompensation()
        {
            CalibrationController controller = Start(Unlicensed());
            // Response puts 6 dB at the middle of the three points and 0 dB at the outer two.
            ChannelData[] peqs = { new ChannelData { ChannelIndex = 1, Coefficients = new[] { 1000f, 2000f, 4000f }, Response = new[] { 0f, 6f, 0f } } };

            float[] plain = controller.BuildTargetCurve(new FilterOptions[0], null, peqs, 0, null, 0, 4, 20f, 20000f);
            float[] other = controller.BuildTargetCurve(new FilterOptions[0], null, peqs, 0, null, 1, 4, 20f, 20000f);
            float[] midrange = controller.BuildTargetCurve(new[] { FilterOptions.MidrangeComp }, null, peqs, 0, null, 0, 4, 20f, 20000f);

            // The points are 20 Hz, 200 Hz, 2 kHz and 20 kHz; the band is on channel 0 only.
            Assert.InRange(20f * (float)System.Math.Log10(plain[2] / plain[1]), 5f, 7f);
            Assert.InRange(20f * (float)System.Math.Log10(other[2] / other[1]), -0.5f, 0.5f);
            // Midrange compensation lowers the 2 kHz point below the plain curve.
            Assert.True(midrange[2] < plain[2]);
        }

        [Fact]
        public void ApplyTargetCurves_PeqBandRaisesOnlyItsChannelsFilter()
        {
            CalibrationController controller = Start(Unlicensed());
            controller.RunSpeakerDetection();
            controller.ApplyTargetCurves(new FilterOptions[0], null, null, 0, null);
            // The baseline comes from a plain ApplyTargetCurves, so only the PEQ band differs
            // between before and after.
            float[] before0 = Curves(controller, 0, 4)[2], before1 = Curves(controller, 1, 4)[2];
            ChannelData[] peqs = { new ChannelData { ChannelIndex = 1, Coefficients = new[] { 1000f, 2000f, 4000f }, Response = new[] { 0f, 6f, 0f } } };

            controller.ApplyTargetCurves(new FilterOptions[0], null, peqs, 0, null);

            float[] after0 = Curves(controller, 0, 4)[2], after1 = Curves(controller, 1, 4)[2];
            // Each channel's own 200 Hz to 2 kHz slope cancels in the difference of differences,
            // which leaves only the band's lift on channel 0 and about 0 dB on channel 1.
            Assert.InRange((after0[2] - after0[1]) - (before0[2] - before0[1]), 4.5f, 7.5f);
            Assert.InRange((after1[2] - after1[1]) - (before1[2] - before1[1]), -0.5f, 0.5f);
        }

        [Fact]
        public void TransferFilterResponse_CorrectedRoomIsFlatterThanTheRoom()
        {
            CalibrationController controller = Start(Unlicensed());
            for (int position = 0; position < 3; position++)
            {
                controller.RunSpeakerDetection();
            }
            controller.ApplyTargetCurves(new FilterOptions[0], null, null, 0, null);

            // 40 points from 20 Hz to 20 kHz; the front's corner (40 Hz) and the mode at 48 Hz are
            // within 40 Hz-16 kHz (points 6 to 36).
            float[][] curves = Curves(controller, 0, 40);

            System.Func<float[], double> spread = curve =>
            {
                // The RMS deviation about the mean is taken over points 6 to 36 only (Skip 6, Take
                // 31).
                double[] band = curve.Skip(6).Take(31).Select(value => (double)value).ToArray();
                double mean = band.Average();
                return System.Math.Sqrt(band.Select(value => (value - mean) * (value - mean)).Average());
            };
            // Every value must stay within ±60 dB, so a runaway value fails the test before the
            // spread is compared.
            Assert.All(curves.SelectMany(curve => curve), value => Assert.InRange(value, -60f, 60f));
            Assert.True(spread(curves[1]) < 0.6 * spread(curves[0]), spread(curves[1]) + " vs " + spread(curves[0]));
        }

        [Fact]
        public void TransferFilterResponse_BeforeTheFiltersAreDesigned_GivesTheCorrectedRoom()
        {
            CalibrationController controller = Start(Unlicensed());
            controller.RunSpeakerDetection();

            float[][] curves = Curves(controller, 0, 4);

            // The corrected room is the room (dB) plus the channel's filter curve as it stands.
            Assert.All(Enumerable.Range(0, 4), i => Assert.InRange(curves[1][i] - curves[0][i] - curves[2][i], -0.1f, 0.1f));
        }

        [Fact]
        public void TransferFilters_SendsADesignedFilterForEveryChannel()
        {
            StandInProcessorDevice device = Unlicensed();
            CalibrationController controller = Start(device);
            controller.RunSpeakerDetection();
            controller.ApplyTargetCurves(new FilterOptions[0], null, null, 0, null);

            controller.TransferFilters();

            // One filter goes out per active channel, in ActiveChannels order.
            Assert.Equal(controller.ActiveChannels, device.TransferredFilters.Select(filter => filter.Key));
            Assert.All(device.TransferredFilters, filter =>
            {
                Assert.Equal(1024, filter.Value.taps.Length);
                // More than one nonzero tap means a designed filter rather than a bare impulse.
                Assert.True(filter.Value.taps.Count(tap => tap != 0f) > 1);
                Assert.All(filter.Value.taps, tap => Assert.False(float.IsNaN(tap)));
            });
            // Trims and delays (metres, the device's unit) go with the filters.
            Assert.InRange(((float[,])device.Delays)[0, 0], 2.98f, 3.02f);
            Assert.Equal(DelayUnit.METERS, device.DelaysUnit);
            // Exact equality: the trim sent is the same value the controller reports.
            Assert.Equal(controller.GetAverageTrim(1), ((float[,])device.Trims)[1, 0]);
            // Sending the filters takes the device out of calibration mode.
            Assert.False(device.InCalibrationMode);
        }

        [Fact]
        public void CommitCalibration_CommitsTheFiltersOfADeviceWithoutLicensing()
        {
            StandInProcessorDevice device = Unlicensed();
            CalibrationController controller = Start(device);
            controller.RunSpeakerDetection();
            controller.ApplyTargetCurves(new FilterOptions[0], null, null, 0, null);
            MessageBoxHelper.SetHandler((owner, text, caption, buttons, icon, defaultResult, error) => System.Windows.MessageBoxResult.OK);

            controller.CommitCalibration();

            // All device channels are committed, not only the active ones.
            Assert.Equal(device.GetDeviceCapabilities().numChannels, device.CommittedFilters.Length);
            Assert.True(device.CalibrationSaved);
        }

        [Fact]
        public void CommitCalibration_CommitsNothingWithoutALicence()
        {
            // Licensing stays on and the licence text is refused, as in
            // Initialize_RefusesEveryLicenceText.
            StandInProcessorDevice device = new StandInProcessorDevice();
            CalibrationController controller = new CalibrationController();
            controller.Initialize(device, serial => "a licence text");
            int messages = 0;
            MessageBoxHelper.SetHandler((owner, text, caption, buttons, icon, defaultResult, error) =>
            {
                messages++;
                return System.Windows.MessageBoxResult.OK;
            });

            controller.CommitCalibration();

            Assert.Null(device.CommittedFilters);
            // The refusal shows exactly one message and commits nothing.
            Assert.Equal(1, messages);
        }
    }
}
