// Stand-in for the processor hardware (an AV receiver or DSP box running the calibration): no
// hardware exists here. DeviceFactory finds this class in the program folder like any device
// plug-in. It measures a simulated room (SimulatedRoom, from StandInProcessor.room.txt beside this
// assembly), keeps whatever the engine sends it (trims, delays, crossovers, filters) for tests to
// read back, reads its config values back as a processor does, reports bass management (PEQ) limits
// and the level check's reading, and asks for a licence like the real devices; only a test's own call
// turns that off.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Lanteno.MultEQ4;
using MicrophoneStorage;

namespace StandInProcessor
{
    public class StandInProcessorDevice : ILantenoMultEQDevice, IALResponseMeasurement
    {
        private const int SampleRate = 48000;
        private const int ResponseLength = 16384;
        private const int SystemDelay = 100;
        // The input's full scale in the room file's level scale (12 dB): the recorded impulses stay
        // within full scale (+-1) and the engine adds the lineup back into the trims.
        private const float AdcLineup = 4f;

        private readonly SimulatedRoom room;
        private readonly Dictionary<int, float[]> responses = new Dictionary<int, float[]>();
        private StatusService statusService;
        private int position;
        private bool multEQOn;
        private int selectedMic;

        public StandInProcessorDevice()
        {
            room = SimulatedRoom.Load(Path.Combine(
                Path.GetDirectoryName(typeof(StandInProcessorDevice).Assembly.Location), "StandInProcessor.room.txt"));
            RequiresLicensing = true;
        }

        /// <summary>
        /// True, as on the real devices; only a test's own call sets it false.
        /// </summary>
        public bool RequiresLicensing { get; set; }

        public SimulatedRoom Room { get { return room; } }

        // What the engine sent, kept for reading back.
        public Array Trims { get; private set; }
        public Array Delays { get; private set; }
        public DelayUnit DelaysUnit { get; private set; }
        public float[] Crossovers { get; private set; }
        public readonly List<KeyValuePair<int, FIRFilter>> TransferredFilters = new List<KeyValuePair<int, FIRFilter>>();
        public Array[] CommittedFilters { get; private set; }
        public readonly Dictionary<string, object> ConfigValues = new Dictionary<string, object>();
        public int[] ZoneConfig { get; private set; }
        public bool InCalibrationMode { get; private set; }
        public bool CalibrationSaved { get; private set; }

        public string GetName() { return "Stand-in processor (simulated room)"; }

        public string GetShortName() { return "Stand-in"; }

        public MultEQProScreen[] GetScreensToSkip() { return null; }

        public MultEQProScreen[] GetScreensToShow() { return null; }

        public string GetSerialNumber() { return "SIM-0001"; }

        public string GetMeasurementClassName() { return null; }

        public string GetAudioClassName() { return null; }

        public void SetStatusService(StatusService statusService) { this.statusService = statusService; }

        public bool Initialize(bool reinitializeDetection)
        {
            InCalibrationMode = true;
            return Reinitialize();
        }

        /// <summary>
        /// Starts a new measurement run at the first listening position.
        /// </summary>
        public bool Reinitialize()
        {
            responses.Clear();
            position = 0;
            return true;
        }

        public void ResetToDefaults()
        {
            Trims = null;
            Delays = null;
            Crossovers = null;
            TransferredFilters.Clear();
            CommittedFilters = null;
            ConfigValues.Clear();
        }

        public bool SupportsEnableMultEQ() { return true; }

        public bool SupportsDisableMultEQ() { return true; }

        public bool CanReenterCalibrationMode() { return true; }

        public void EnableMultEQ() { multEQOn = true; }

        public void DisableMultEQ() { multEQOn = false; }

        public bool GetMultEQOn() { return multEQOn; }

        /// <summary>
        /// Any calibrated microphone the program holds can be plugged in.
        /// </summary>
        public string[] GetMicList()
        {
            return MicrophoneLibrary.Microphones.Select(mic => mic.FileName).ToArray();
        }

        public void SetSelectedMic(int i) { selectedMic = i; }

        public bool SetTrimLevels(Array levels_dB, float[] trimShift, bool multEQOn)
        {
            Trims = levels_dB;
            return true;
        }

        public float GetTrimMax() { return 12.0f; }

        public float GetTrimMin() { return -12.0f; }

        public bool AllowTrimShiftAdjustment(ref bool showTrimShift, ref bool clipTrims, ref bool useRelativeTrims)
        {
            showTrimShift = false;
            clipTrims = true;
            return false;
        }

        public float GetTrimLevelResolution() { return 0.5f; }

        public bool SupportsCrossovers() { return true; }

        public Win32Error SetCrossovers(float[] crossovers, VSpeakerType[] speakerTypes, ChannelLocation[] locs)
        {
            Crossovers = crossovers;
            return Win32Error.s_OK;
        }

        public DelayUnit GetDelayUnits() { return DelayUnit.METERS; }

        public float GetDelayResolution(DelayUnit delayUnit)
        {
            switch (delayUnit)
            {
                case DelayUnit.METERS:
                    return 0.01f;
                case DelayUnit.CENTIMETERS:
                    return 1f;
                case DelayUnit.SAMPLES48K:
                    return 1f;
                case DelayUnit.MILLISECONDS:
                    return 0.01f;
            }
            return 0.1f;
        }

        public void SetDelays(Array delays, DelayUnit timeUnit)
        {
            Delays = delays;
            DelaysUnit = timeUnit;
        }

        public float[] GetMicCorrection() { return null; }

        public void GetTargetCurves(ArrayList curveList) { }

        public int GetInternalTargetCurveIndex(int selectedIndex, int channel) { return selectedIndex; }

        public float[] GetTargetCurve(int selectedIndex, int channel) { return null; }

        public int[] GetTargetCurvesToTransfer(int selectedIndex) { return new[] { selectedIndex }; }

        public int GetDefaultTargetCurveIndex() { return 0; }

        /// <summary>
        /// One channel per room file channel, each at its one location, all in zone 0; 48 kHz
        /// filters of 1024 taps; the crossovers the receivers offer.
        /// </summary>
        public DeviceCapabilities GetDeviceCapabilities()
        {
            int[] sampleRates = { SampleRate };
            int[][] taps = { new[] { 1024 } };
            ChannelInfo[] infos = room.Channels.Select(channel => new ChannelInfo(
                true,                   // level0Switchable
                false,                  // level1Switchable
                true,                   // isActiveSpeaker
                null,                   // bassManagementFrequencies: the device's
                null,                   // sampleRates: the device's
                null,                   // supportedTaps: the device's
                null,                   // ALFCSampleRates
                null,                   // ALFCSupportedTaps
                null,                   // supportedZones: every zone
                new[] { channel.Location },
                0)).ToArray();          // defaultLocationIndex
            return new DeviceCapabilities(infos.Length,
                new[] { 40, 60, 80, 90, 100, 110, 120, 150, 200, 250 },
                sampleRates, taps, null, null,
                new[] { "Zone 1" }, false, false, infos);
        }

        public bool SupportsTransferFilter() { return true; }

        public void TransferFilter(FIRFilter filter, int channel, bool lastChannel)
        {
            TransferredFilters.Add(new KeyValuePair<int, FIRFilter>(channel, filter));
        }

        public void CommitFilters(Array[] filterList) { CommittedFilters = filterList; }

        public float GetMaximumFilterGain() { return 9.0f; }

        public float GetMaximumFilterCut() { return -20.0f; }

        public void GetFilterLevelOffsetRange(ref float minimum, ref float maximum)
        {
            minimum = 0f;
            maximum = 0f;
        }

        public string GetDefaultProcessor() { return null; }

        public string GetDefaultAmplifier() { return null; }

        public string GetDSPFirmwareVersion() { return "1.0"; }

        public string GetMicroFirmwareVersion() { return "1.0"; }

        public string GetHardwareVersion() { return "1.0"; }

        public void OnApplicationExiting(object futureUse) { }

        public float[] GetCustomNoiseProfile(VSpeakerType speakerType) { return null; }

        public string GetInstructions(MultEQProScreen screen) { return null; }

        public bool GetRequiresLicensing() { return RequiresLicensing; }

        public bool GetUseStrictConfiguration() { return false; }

        public Win32Error CheckZoneConfiguration(Array[] zoneChannels, ArrayList[] locationChoices, ChannelLocation[] channelLocations, int[] changedZones, int changedChannel)
        {
            return Win32Error.s_OK;
        }

        public int[] CheckDetectionResults(VSpeakerType[] detectedSpeakers, ChannelLocation[] locations)
        {
            return new int[0];
        }

        public void ExitCalibrationMode(bool saveResults)
        {
            InCalibrationMode = false;
            CalibrationSaved = saveResults;
        }

        public bool ReenterCalibrationMode()
        {
            InCalibrationMode = true;
            return true;
        }

        public Win32Error CheckCrossoverConfiguration(Array[] allScores, ArrayList[] choices, int[] crossoverSelections, int indexChanged, ChannelLocation[] channelLocations, int[] crossoverFrequenciesReference, float[] cutoffs)
        {
            return Win32Error.s_OK;
        }

        public void GetFilterOptions(ref FilterOptions options) { }

        public void GetFilterOptionDefaults(ref FilterOptions options) { }

        public Image GetLogo(Size size, PixelFormat format) { return null; }

        /// <summary>
        /// What was set under a key reads back. A key the blank string tables left empty names no
        /// setting (every hidden key reads ""), so it reads null. The processor supports low
        /// frequency containment, and while its test noise plays (SW Noise Mode on) CH Level is the
        /// level the microphone reads from the channel SW Index selects.
        /// </summary>
        public object GetConfigValue(string name)
        {
            object value;
            if (name == ConfigKey.SUPPORTS_LFC)
                return true;
            if (name == ConfigKey.CH_LEVEL && ConfigValues.TryGetValue(ConfigKey.SW_NOISE_MODE, out value) && Equals(value, NoiseMode.On)
                && ConfigValues.TryGetValue(ConfigKey.SW_INDEX, out value) && value is int && (int)value < room.Channels.Count)
                return NoiseLevel((int)value);
            return name != string.Empty && ConfigValues.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>
        /// The level check's reading (dB SPL): the test noise at -30 dBFS, raised by the channel's
        /// level in the room file (the gain of its recordings, the same at every position), on an
        /// input whose full scale is 93.97 dB SPL (the engine's TrimCalculator.FullScaleSplOffset).
        /// </summary>
        private float NoiseLevel(int channel)
        {
            return (float)(93.97 - 30.0 + room.Channels[channel].LevelDb);
        }

        public void SetConfigValue(string name, object obj) { ConfigValues[name] = obj; }

        public bool SupportsSaveMeasurements() { return true; }

        public bool SupportsLoadMeasurements() { return true; }

        public bool SupportsLoadTargetCurve() { return false; }

        public bool SupportsDesignTargetCurve() { return false; }

        public bool SupportsSaveTargetCurve() { return false; }

        // Every filter export format Calibration has, so each can be chosen in the export dialog.
        public SaveFormat[] GetSaveFormats() { return ((SaveFormat[])Enum.GetValues(typeof(SaveFormat))).Where(f => f != SaveFormat.None).ToArray(); }

        public bool SupportsSaveFilters() { return true; }

        public bool SupportsAdvancedFilterOptions() { return false; }

        public bool ShowGraphFrequencyLines() { return false; }

        /// <summary>
        /// Its bass management curves: a low shelf for the subwoofers and a high shelf for the
        /// surrounds, one band each, in these frequency and gain ranges.
        /// </summary>
        public PEQLimits[] GetPEQLimits()
        {
            return new[]
            {
                new PEQLimits(MPEQ_TYPE.LOW_SHELF, 1, 2, 20f, 250f, -12f, 6f, 0.5f, 2f),
                new PEQLimits(MPEQ_TYPE.HIGH_SHELF, 1, 2, 1000f, 20000f, -6f, 6f, 0.5f, 2f)
            };
        }

        public int GetMaximumExternalDelay() { return 0; }

        public int GetMinimumPositions() { return 1; }

        public int SetInputChannel(int channel) { return 0; }

        public int GetSampleRate() { return SampleRate; }

        public int GetSystemDelay() { return SystemDelay; }

        public int GetResponseLength() { return ResponseLength; }

        public bool SupportsExternalDelay() { return false; }

        public void SetExternalDelay(int delay) { }

        public int GetExternalDelay() { return 0; }

        /// <summary>
        /// The input's lineup the recordings are divided by (12 dB).
        /// </summary>
        public float GetADCLineup() { return AdcLineup; }

        public bool HasSeparateMicInput() { return false; }

        public float GetPreampGainFrom30dB() { return 0f; }

        public float GetBypassCut() { return 0f; }

        public void SetZoneConfig(int[] zoneConfig) { ZoneConfig = zoneConfig; }

        /// <summary>
        /// Measures the channel's impulse response at the current listening position; the position
        /// moves on after the last channel of the pass. A channel the room has no speaker on
        /// reports none.
        /// </summary>
        public int MeasureResponse(ref VSpeakerType speakerType, int channel, bool lastChannel)
        {
            if (statusService != null && statusService.IsCancelled())
                return (int)Win32Error.e_LANTENO_CANCELLED;

            Win32Error result;
            if (channel < room.Channels.Count && room.Channels[channel].SpeakerType != VSpeakerType.SPEAKER_UNDETECTED)
            {
                speakerType = room.Channels[channel].SpeakerType;
                responses[channel] = room.Record(channel, position, ResponseLength, SampleRate, SystemDelay).Select(value => value / AdcLineup).ToArray();
                result = Win32Error.s_OK;
            }
            else
            {
                speakerType = VSpeakerType.SPEAKER_UNDETECTED;
                responses.Remove(channel);
                result = Win32Error.e_LANTENO_NOSPEAKERDETECTED;
            }

            if (lastChannel)
                position++;
            return (int)result;
        }

        public int GetResponse(ref VSpeakerType speakerType, float[] responseData, int channel)
        {
            float[] response;
            if (!responses.TryGetValue(channel, out response))
                return (int)Win32Error.e_LANTENO_DETECTION_NOT_DONE;

            speakerType = room.Channels[channel].SpeakerType;
            Array.Copy(response, responseData, Math.Min(response.Length, responseData.Length));
            return (int)Win32Error.s_OK;
        }
    }
}
