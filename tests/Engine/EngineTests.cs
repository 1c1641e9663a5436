using System.Linq;
using Calibration;
using Lanteno.MultEQ4;
using StandInProcessor;
using Xunit;

namespace Lanteno.Tests
{
    /// <summary>
    /// The calibration engine (009) driven as the wizard drives it, against the stand-in processor
    /// (stubs/StandInProcessor) and its simulated room. Licensing is turned off by each test's own
    /// call where the job lies behind the licence.
    /// </summary>
    public class EngineTests
    {
        private static CalibrationController Start(StandInProcessorDevice device)
        {
            CalibrationController controller = new CalibrationController();
            Assert.Equal(Win32Error.s_OK, controller.Initialize(device, serial => null));
            controller.SetMicrophone(string.Empty, 0);
            return controller;
        }

        private static StandInProcessorDevice Unlicensed()
        {
            StandInProcessorDevice device = new StandInProcessorDevice();
            device.RequiresLicensing = false;
            return device;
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
            Assert.False(controller.IsLicensed);
            Assert.False(device.InCalibrationMode);
        }

        [Fact]
        public void Initialize_PutsEveryChannelInZoneZero()
        {
            StandInProcessorDevice device = Unlicensed();
            CalibrationController controller = Start(device);

            int channels = device.GetDeviceCapabilities().numChannels;
            Assert.Equal(Enumerable.Range(0, channels), controller.ZoneChannelMap[0].OrderBy(c => c));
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

            Assert.Equal(4, controller.PositionNumber);
            float resolution = device.GetDelayResolution(DelayUnit.METERS);
            // Channel 0 of the room file stands 3.00 m away at position 0 and 0.40 m further at
            // position 1.
            Assert.InRange(controller.GetRoundedDelay(0, 0, DelayUnit.METERS), 3.00f - 2 * resolution, 3.00f + 2 * resolution);
            Assert.InRange(controller.GetRoundedDelay(0, 1, DelayUnit.METERS), 3.40f - 2 * resolution, 3.40f + 2 * resolution);
        }

        [Fact]
        public void StepBackPosition_DropsTheLastPosition()
        {
            CalibrationController controller = Start(Unlicensed());
            controller.RunSpeakerDetection();
            controller.RunSpeakerDetection();

            controller.StepBackPosition();

            Assert.Equal(2, controller.PositionNumber);
        }

        [Fact]
        public void GetAverageTrim_IsAStepOfTheDeviceResolution()
        {
            StandInProcessorDevice device = Unlicensed();
            CalibrationController controller = Start(device);
            controller.RunSpeakerDetection();

            float trim = controller.GetAverageTrim(1);

            float steps = trim / device.GetTrimLevelResolution();
            Assert.Equal(System.Math.Round(steps), steps, 3);
        }

        [Fact]
        public void GetTargetCurveNames_StartsWithTheFourBuiltInCurves()
        {
            CalibrationController controller = Start(Unlicensed());

            Assert.Equal(4, controller.GetTargetCurveNames().Length);
        }

        [Fact]
        public void ApplyCutoffs_SendsTheChosenCrossoversOfTheSpeakers()
        {
            StandInProcessorDevice device = Unlicensed();
            CalibrationController controller = Start(device);
            controller.RunSpeakerDetection();

            controller.BuildCutoffs();
            int[] chosen = controller.ActiveChannels
                .Select(channel => controller.CutoffTable[channel] == null ? 0 : (int)controller.CutoffTable[channel][0].Frequency)
                .ToArray();
            controller.ApplyCutoffs(chosen);

            // The subwoofer (channel 5) gets no table and keeps its crossover (NaN).
            Assert.Null(controller.CutoffTable[5]);
            Assert.Equal(chosen.Take(5).Select(frequency => (float)frequency), device.Crossovers.Take(5));
            Assert.True(float.IsNaN(device.Crossovers[5]));
        }

        [Fact]
        public void TransferFilters_SendsADesignedFilterForEveryChannel()
        {
            StandInProcessorDevice device = Unlicensed();
            CalibrationController controller = Start(device);
            controller.RunSpeakerDetection();
            controller.ApplyTargetCurves(new FilterOptions[0], null, null, 0, null);

            controller.TransferFilters();

            Assert.Equal(controller.ActiveChannels, device.TransferredFilters.Select(filter => filter.Key));
            Assert.All(device.TransferredFilters, filter =>
            {
                Assert.Equal(1024, filter.Value.taps.Length);
                Assert.True(filter.Value.taps.Count(tap => tap != 0f) > 1);
                Assert.All(filter.Value.taps, tap => Assert.False(float.IsNaN(tap)));
            });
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

            Assert.Equal(device.GetDeviceCapabilities().numChannels, device.CommittedFilters.Length);
            Assert.True(device.CalibrationSaved);
        }

        [Fact]
        public void CommitCalibration_CommitsNothingWithoutALicence()
        {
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
            Assert.Equal(1, messages);
        }
    }
}
