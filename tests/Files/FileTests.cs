/*
 * Checks measurement files and filter export by driving a CalibrationController over a
 * StandInProcessorDevice. The four kinds of test are a text-format round trip, an encrypted save
 * that must throw, loading a plain list of values, and exporting each save format. Every test
 * starts from Measured, which turns licensing off, initializes the controller, clears the static
 * measurements and runs speaker detection once per position. Dialogs are answered by handlers set
 * on FileDialogHelper, and every message box answers OK. Each test instance writes into its own
 * temporary folder, which Dispose deletes after clearing the save handler.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Calibration;
using Lanteno.MultEQ4;
using StandInProcessor;
using Xunit;

namespace Lanteno.Tests
{
    /// <summary>
    /// Measurement files and filter export (Calibration) against the stand-in processor. Dialogs are
    /// answered through FileDialogHelper; licensing is turned off by the test's own call (the
    /// licence refusal and the commit it stops are tests/Engine's). The engine keeps its measurements in static
    /// state, so these run in one collection with the other tests that drive it.
    /// </summary>
    [Collection("ui")]
    public class FileTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a fresh folder with a
        /// 32-hex-digit name. Runs never share or collide on files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "lanteno-files-" + Guid.NewGuid().ToString("N"));

        public FileTests()
        {
            Directory.CreateDirectory(folder);
            // Any prompt raised by the code under test returns OK at once, so it goes on as if the
            // user had accepted instead of blocking the test.
            MessageBoxHelper.SetHandler((owner, text, caption, buttons, icon, defaultResult, error) => System.Windows.MessageBoxResult.OK);
        }

        public void Dispose()
        {
            // Clearing the save handler keeps this test's dialog answer from reaching later tests
            // in the collection. The recursive delete also removes files the exports wrote.
            FileDialogHelper.SetSaveFileHandler(null);
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Each RunSpeakerDetection call adds one measurement position, so positions is the number
        /// of positions measured; zero leaves the controller initialized but empty.
        /// </summary>
        private static CalibrationController Measured(StandInProcessorDevice device, int positions)
        {
            device.RequiresLicensing = false;
            CalibrationController controller = new CalibrationController();
            // The serial resolver returns null for any serial, and initialization must still
            // report s_OK.
            Assert.Equal(Win32Error.s_OK, controller.Initialize(device, serial => null));
            controller.SetMicrophone(string.Empty, 0);
            // The measurements are static; an earlier test's controller leaves its own behind.
            controller.ResetCalibration();
            for (int position = 0; position < positions; position++)
            {
                controller.RunSpeakerDetection();
            }
            return controller;
        }

        /// <summary>The text format's own writer and reader, which the save and load dialogs wrap.</summary>
        private class CurveFile : InstanceProvider
        {
            /// <summary>
            /// The round-trip test expects PositionNumber to be 3 after two positions are loaded
            /// back, so PositionNumber - 1 is the count of positions written.
            /// </summary>
            internal void Write(Stream stream, CalibrationController controller, ChannelLocation[] locations, int curveLength)
            {
                WriteCurveFile(stream, controller.PositionNumber - 1, controller.ActiveChannels, locations, null, curveLength);
            }

            internal void Read(StreamReader reader, CalibrationController controller)
            {
                EqCurveData data = ParseCurveData(reader);
                Assert.True(controller.ValidateTrimConfiguration(data));
                // The reset comes after the header has been parsed and accepted, so the values
                // read next fill an emptied store instead of adding to the measurements already
                // taken.
                controller.ResetCalibration();
                ReadCurveValues(controller, reader, data);
            }
        }

        [Fact]
        public void TextFormat_SaveThenLoad_GivesBackCurvesTrimsAndDistances()
        {
            StandInProcessorDevice device = new StandInProcessorDevice();
            CalibrationController controller = Measured(device, 2);
            int[] channels = controller.ActiveChannels;
            // Each channel's location is the first one it supports, giving WriteCurveFile one
            // location per channel in capability order.
            ChannelLocation[] locations = device.GetDeviceCapabilities().channelInfos.Select(info => info.supportedLocations[0]).ToArray();
            // Delays are flattened as two values per channel, positions 0 then 1, in meters, so
            // the later comparison also checks their order.
            float[] delays = channels.SelectMany(c => new[] { controller.GetRoundedDelay(c, 0, DelayUnit.METERS), controller.GetRoundedDelay(c, 1, DelayUnit.METERS) }).ToArray();
            float[] trims = channels.Select(c => controller.GetAverageTrim(c)).ToArray();
            // The curve kept for comparison is the second active channel at the second position.
            float[] curve = ChannelMeasurements.GetMeasurement(channels[1], 1).Curve.GetSamples();
            MemoryStream file = new MemoryStream();
            new CurveFile().Write(file, controller, locations, curve.Length);

            // Reading goes through a new stream over the written bytes because the written stream
            // is left positioned at its end.
            new CurveFile().Read(new StreamReader(new MemoryStream(file.ToArray())), controller);

            Assert.Equal(3, controller.PositionNumber);
            Assert.Equal(delays, channels.SelectMany(c => new[] { controller.GetRoundedDelay(c, 0, DelayUnit.METERS), controller.GetRoundedDelay(c, 1, DelayUnit.METERS) }));
            Assert.Equal(trims, channels.Select(c => controller.GetAverageTrim(c)));
            float[] loaded = ChannelMeasurements.GetMeasurement(channels[1], 1).Curve.GetSamples();
            Assert.Equal(curve.Length, loaded.Length);
            // The tolerance scales with the curve: for a peak magnitude of 0.5 the largest sample
            // difference may be 5e-7, leaving room for rounding in the text form.
            Assert.InRange(curve.Zip(loaded, (a, b) => Math.Abs(a - b)).Max(), 0f, 1e-6f * curve.Max(Math.Abs));
        }

        [Fact]
        public void Save_RefusesTheBlankKey_AndWritesNoPlainText()
        {
            CalibrationController controller = Measured(new StandInProcessorDevice(), 1);
            string path = Path.Combine(folder, "measurement");
            // The name has no extension and FilterIndex 1 picks the dialog's first filter, since
            // filter indexes count from 1.
            FileDialogHelper.SetSaveFileHandler(dialog =>
            {
                dialog.FileName = path;
                dialog.FilterIndex = 1;
                return true;
            });

            // Every name ends with the blank encrypted-file extension, and the blank key is refused.
            Assert.Throws<CryptographicException>(() => controller.RebuildTargetConfig());

            // FileInfo.Length throws when the file is missing, so this also requires the file to
            // have been created, only empty.
            Assert.Equal(0, new FileInfo(path).Length);
        }

        [Fact]
        public void Load_PlainValueFile_BecomesChannelZeroAtThatPosition()
        {
            CalibrationController controller = Measured(new StandInProcessorDevice(), 1);
            float delay = controller.GetRoundedDelay(0, 0, DelayUnit.METERS);
            float[] curve = ChannelMeasurements.GetMeasurement(0, 0).Curve.GetSamples();
            string path = Path.Combine(folder, "channel0.txt");
            // The "R" format with the invariant culture writes each float so it parses back to the
            // same value, which lets the check below use exact equality.
            File.WriteAllLines(path, curve.Select(v => v.ToString("R", System.Globalization.CultureInfo.InvariantCulture)));
            // The delay and curve were captured before this reset, so the load must restore them.
            controller.ResetCalibration();
            FileDialogHelper.SetOpenFileHandler(dialog =>
            {
                dialog.FileName = path;
                dialog.FilterIndex = 3;
                return System.Windows.Forms.DialogResult.OK;
            });

            // The test expects this call to go through the open-file handler above, picking the
            // third filter for the value file.
            controller.RefreshCrossovers();

            Assert.Equal(curve, ChannelMeasurements.GetMeasurement(0, 0).Curve.GetSamples());
            Assert.Equal(delay, controller.GetRoundedDelay(0, 0, DelayUnit.METERS));
        }

        [Theory]
        [InlineData(SaveFormat.TIConfig, new[] { "out.txt" })]
        [InlineData(SaveFormat.TIEncrypted, new[] { "out.txt" })]
        [InlineData(SaveFormat.TIConfig2, new[] { "out0.txt", "out1.txt", "out2.txt", "out3.txt", "out4.txt", "out5.txt" })]
        [InlineData(SaveFormat.TIConfigOld, new[] { "out0.txt", "out1.txt", "out2.txt", "out3.txt", "out4.txt", "out5.txt" })]
        [InlineData(SaveFormat.TIConfigSolvimex, new[] { "out0.txt", "out1.txt", "out2.txt", "out3.txt", "out4.txt", "out5.txt" })]
        [InlineData(SaveFormat.Float, new[] { "out0.txt", "out1.txt", "out2.txt", "out3.txt", "out4.txt", "out5.txt" })]
        [InlineData(SaveFormat.ALFC_XML, new[] { "out.txt" })]
        [InlineData(SaveFormat.ALFC_TXT, new[] { "out.txt" })]
        [InlineData(SaveFormat.NecHeaderFile, new[] { "out.txt" })]
        public void ExportFilters_WritesTheFormatsFiles(SaveFormat format, string[] names)
        {
            StandInProcessorDevice device = new StandInProcessorDevice();
            CalibrationController controller = Measured(device, 1);
            // The target curves are applied with empty options before export so there are filters
            // to write.
            controller.ApplyTargetCurves(new FilterOptions[0], null, null, 0, null);
            FileDialogHelper.SetSaveFileHandler(dialog =>
            {
                dialog.FileName = Path.Combine(folder, "out.txt");
                // The filter index is the format's place in the device's save formats plus one. A
                // format missing from the list gives IndexOf -1, so the index is 0.
                dialog.FilterIndex = Array.IndexOf(device.GetSaveFormats(), format) + 1;
                return true;
            });

            controller.ExportFilters(null);

            // Formats that split their output write six numbered files (out0 to out5) instead of
            // out.txt. Sorting the names makes the comparison independent of the order the folder
            // is listed in.
            Assert.Equal(names, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n));
            Assert.All(names, name => Assert.NotEqual(0, new FileInfo(Path.Combine(folder, name)).Length));
        }
    }
}
