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

            Assert.Equal(Win32Error.e_LANTENO_BAD_LICENSE, result);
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
