using System;
using DspBoxPeer;
using Lanteno.MultEQ4;
using PHASE.DP4000.MultEQPro;
using Xunit;

namespace Lanteno.Tests
{
    /// <summary>
    /// Counts nothing and cancels on request: the measuring screen's status service as the
    /// drivers see it.
    /// </summary>
    internal sealed class DriverStatus : StatusService
    {
        public bool Cancel;

        public void UpdateStatus(float percent) { }

        public bool IsCancelled() { return Cancel; }

        public void NextChannel() { }

        public void SetStatusText(string text) { }
    }

    /// <summary>
    /// The DSP-box driver (PHASE.DP4000.MultEQPro) with its DP4000_PORT setting pointing at the stand-in box
    /// (stubs/DspBoxPeer). The driver keeps one processor per process, so every test here uses
    /// the same box.
    /// </summary>
    public class DspBoxDriverTests
    {
        private readonly DevMultEQDevice device = new DevMultEQDevice();
        private readonly DriverStatus status = new DriverStatus();

        public DspBoxDriverTests()
        {
            Environment.SetEnvironmentVariable(DevMultEQDevice.PortSetting, typeof(DspBoxPort).AssemblyQualifiedName);
            device.SetStatusService(status);
            Assert.True(device.Initialize(true));
        }

        private static DspBox Box
        {
            get { return ((DspBoxPort)DevResponseMeasurement._port).Box; }
        }

        [Fact]
        public void Initialize_PreparesTheBox()
        {
            byte[] meq = Box.Block(0x06);

            Assert.Equal(250, meq[14]);                       // Noise_Adj, the last step
            Assert.Equal(10, meq[6]);                         // OPMode InitDetection
            Assert.Equal(0xFF, meq[21]);                      // MicPolarity OutOfPhase
            Assert.Equal(50, Box.Block(0x20)[7]);             // SYS main speakers Large2
            Assert.Contains((ushort)0xF123, Box.Shortcuts);   // IO AnalogStereo48
            Assert.Equal(BitConverter.ToUInt32(Box.Block(0x20), 16), BitConverter.ToUInt32(meq, 0x78));
        }

        [Fact]
        public void MeasureThenGetResponse_DownloadsTheBoxRecording()
        {
            VSpeakerType type = VSpeakerType.SPEAKER_UNDETECTED;
            Assert.Equal(0, device.MeasureResponse(ref type, 0, false));
            Assert.Equal(VSpeakerType.SPEAKER_SMALL, type);

            float[] response = new float[device.GetResponseLength()];
            Assert.Equal(0, device.GetResponse(ref type, response, 0));

            Assert.Equal(16384, response.Length);
            Assert.Equal(Box.Response(DspBox.BoxChannels[0]), response);
        }

        [Fact]
        public void Detection_ReportsSubwooferAndMissingSpeaker()
        {
            VSpeakerType sub = VSpeakerType.SPEAKER_UNDETECTED;
            VSpeakerType missing = VSpeakerType.SPEAKER_SMALL;

            Assert.Equal(0, device.MeasureResponse(ref sub, 7, false));
            Assert.Equal((int)Win32Error.e_LANTENO_NOSPEAKERDETECTED, device.MeasureResponse(ref missing, 3, false));

            Assert.Equal(VSpeakerType.SUBWOOFER, sub);
            Assert.Equal(VSpeakerType.SPEAKER_UNDETECTED, missing);
        }

        [Fact]
        public void MeasureResponse_AfterTheFirstPositionCalibrates()
        {
            VSpeakerType type = VSpeakerType.SPEAKER_UNDETECTED;
            Assert.Equal(0, device.MeasureResponse(ref type, 1, true));

            Assert.Equal(0, device.MeasureResponse(ref type, 1, true));

            Assert.Equal(3, Box.Block(0x06)[6]);             // OPMode StartCalibration
            Assert.Equal(1, Box.Block(0x06)[30]);            // Calb_Done
        }

        [Fact]
        public void Detection_CancelledReportsCancelled()
        {
            status.Cancel = true;
            VSpeakerType type = VSpeakerType.SPEAKER_UNDETECTED;

            Assert.Equal((int)Win32Error.e_LANTENO_CANCELLED, device.MeasureResponse(ref type, 0, false));
        }

        [Fact]
        public void TrimsDelaysCrossovers_GoToRegistersAndEeprom()
        {
            float[,] trims = new float[8, 1];
            trims[0, 0] = 3f;
            trims[1, 0] = -2.5f;
            float[,] delays = new float[8, 1];
            delays[0, 0] = 10f;
            delays[7, 0] = 13.6f;

            device.SetTrimLevels(trims, new float[1], false);
            device.SetDelays(delays, device.GetDelayUnits());
            device.SetCrossovers(new float[] { 80, 100, 60, 120, 30, 250, 90, float.NaN }, null, null);

            Assert.Equal(6, Box.ReadWord(0x26, 88));          // VOL Left, half-dB steps
            Assert.Equal(unchecked((ushort)-5), Box.ReadWord(0x26, 96));
            Assert.Equal(new byte[] { 6, 0xFB, 0, 0, 0, 0, 0, 0 }, Box.Eeprom[2]);
            Assert.Equal(10, Box.ReadWord(0x2E, 22));         // PCE Left
            Assert.Equal(new byte[] { 10, 0, 0, 0, 0, 0, 0, 13 }, Box.Eeprom[3]);
            // Pairs take the larger value, clamped to 40..200: LR (80, 60), CEN 100, LSRS (120, 90), LBRB (30, 250).
            Assert.Equal(new byte[] { 80, 100, 120, 200 }, Box.Eeprom[4]);
            Assert.Equal(200, Box.Block(0x40)[30]);           // BM LBRB
        }
    }
}
