using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using Lanteno.MultEQ4;

namespace PHASE.DP4000.MultEQPro
{
    /// <summary>
    /// The device class the program loads for the DSP box. It opens the port, builds the shared
    /// MEQProcessor that DevResponseMeasurement measures through, and hands trims, delays and
    /// crossovers to the processor and its EEPROM. The port is DevSerialPort unless the
    /// environment variable named by PortSetting holds the assembly-qualified name of another
    /// ICommunicationPort type, such as the stand-in box.
    /// </summary>
    public class DevMultEQDevice : DevResponseMeasurement, IMultEQDevice, IALResponseMeasurement
    {
        public const string PortSetting = "DP4000_PORT";

        public string GetName() { return "PHASE DP4000"; }

        public string GetShortName() { return "DP4000"; }

        public MultEQProScreen[] GetScreensToSkip() { return null; }

        public MultEQProScreen[] GetScreensToShow() { return null; }

        /// <summary>
        /// The box reports no serial number.
        /// </summary>
        public string GetSerialNumber() { return "unavailable"; }

        /// <summary>
        /// This class measures itself, so no separate measurement or audio class is named.
        /// </summary>
        public string GetMeasurementClassName() { return null; }

        public string GetAudioClassName() { return null; }

        /// <summary>
        /// Opens the port and initialises the box once, then prepares it for measuring; returns
        /// false when the box cannot be reached.
        /// </summary>
        public new bool Initialize(bool reinitializeDetection)
        {
            try
            {
                if (_meqProcessor == null)
                {
                    string portType = Environment.GetEnvironmentVariable(PortSetting);
                    _port = string.IsNullOrEmpty(portType)
                        ? new DevSerialPort()
                        : (ICommunicationPort)Activator.CreateInstance(Type.GetType(portType, true));
                    _meqProcessor = new MEQProcessor(_port);
                    _meqProcessor.Open();
                    _meqProcessor.Init();
                }
                _meqProcessor.Prepare();
                if (reinitializeDetection)
                {
                    Reinitialize();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void ResetToDefaults() {}

        public bool SupportsEnableMultEQ() { return false; }

        public bool SupportsDisableMultEQ() { return false; }

        public bool CanReenterCalibrationMode() { return false; }

        public void EnableMultEQ() {}

        public void DisableMultEQ() {}

        public bool GetMultEQOn() { return true; }

        public string[] GetMicList() { return _lantenoMic.GetMicList(); }

        public void SetSelectedMic(int i) { _lantenoMic.SetSelectedMic(i); }

        public float[] GetMicCorrection() { return _lantenoMic.GetMicCorrection(); }

        /// <summary>
        /// Trims go to the VOLUME block and to the EEPROM, column 0 (the first position) only.
        /// </summary>
        public bool SetTrimLevels(Array levels_dB, float[] trimShift, bool multEQOn)
        {
            _meqProcessor.SetValueTrime(levels_dB);
            _meqProcessor.setMCUVOLTrim(levels_dB);
            return true;
        }

        public float GetTrimMax() { return 12.0f; }

        public float GetTrimMin() { return -12.0f; }

        public bool AllowTrimShiftAdjustment(ref bool showTrimShift, ref bool clipTrims, ref bool useRelativeTrims)
        {
            return false;
        }

        /// <summary>
        /// The processor sends trims in half-dB steps.
        /// </summary>
        public float GetTrimLevelResolution() { return 0.5f; }

        public bool SupportsCrossovers() { return true; }

        /// <summary>
        /// Crossovers go to the BM block and to the EEPROM, grouped by channel pair.
        /// </summary>
        public Win32Error SetCrossovers(float[] crossovers, VSpeakerType[] speakerTypes, ChannelLocation[] locs)
        {
            _meqProcessor.SetCrossovers(crossovers);
            _meqProcessor.setMCUCrossovers(crossovers);
            return Win32Error.s_OK;
        }

        /// <summary>
        /// Delays are distances: the EEPROM keeps them as whole bytes, so feet in steps of one.
        /// </summary>
        public DelayUnit GetDelayUnits() { return DelayUnit.FEET; }

        public float GetDelayResolution(DelayUnit delayUnit) { return 1.0f; }

        /// <summary>
        /// Delays go to the PCE block and to the EEPROM, column 0 (the first position) only.
        /// </summary>
        public void SetDelays(Array delays, DelayUnit timeUnit)
        {
            _meqProcessor.SetValueDelay(delays);
            _meqProcessor.setDistanceDelay(delays);
        }

        public void GetTargetCurves(ArrayList curveList) {}

        public int GetInternalTargetCurveIndex(int selectedIndex, int channel) { return selectedIndex; }

        public float[] GetTargetCurve(int selectedIndex, int channel) { return null; }

        public int[] GetTargetCurvesToTransfer(int selectedIndex) { return new int[] { selectedIndex }; }

        public int GetDefaultTargetCurveIndex() { return 0; }

        public DeviceCapabilities GetDeviceCapabilities() { return DevDef.DeviceCapabilities; }

        /// <summary>
        /// The box calculates its own filters from what it measured (see ExitCalibrationMode), so
        /// none are transferred.
        /// </summary>
        public bool SupportsTransferFilter() { return false; }

        public void TransferFilter(FIRFilter filter, int channel, bool lastChannel) {}

        public void CommitFilters(Array[] filterList) {}

        public float GetMaximumFilterGain() { return 9.0f; }

        public float GetMaximumFilterCut() { return -20.0f; }

        public void GetFilterLevelOffsetRange(ref float minimum, ref float maximum)
        {
            minimum = GetMaximumFilterCut();
            maximum = GetMaximumFilterGain();
        }

        public string GetDefaultProcessor() { return GetName(); }

        public string GetDefaultAmplifier() { return null; }

        public string GetDSPFirmwareVersion() { return "unavailable"; }

        public string GetMicroFirmwareVersion() { return "unavailable"; }

        public string GetHardwareVersion() { return "unavailable"; }

        public void OnApplicationExiting(object futureUse)
        {
            if (_meqProcessor != null)
            {
                _meqProcessor.Close();
            }
        }

        public float[] GetCustomNoiseProfile(VSpeakerType speakerType) { return null; }

        public string GetInstructions(MultEQProScreen screen) { return null; }

        public bool GetRequiresLicensing() { return true; }

        public bool GetUseStrictConfiguration() { return false; }

        public Win32Error CheckZoneConfiguration(Array[] zoneChannels, ArrayList[] locationChoices, ChannelLocation[] channelLocations, int[] changedZones, int changedChannel)
        {
            return Win32Error.s_OK;
        }

        public int[] CheckDetectionResults(VSpeakerType[] detectedSpeakers, ChannelLocation[] locations) { return null; }

        /// <summary>
        /// Saving has the box calculate its filters from the measurements, trims, delays and
        /// crossovers it holds.
        /// </summary>
        public void ExitCalibrationMode(bool saveResults)
        {
            if (saveResults)
            {
                _meqProcessor.PerformCalculation();
            }
        }

        public bool ReenterCalibrationMode() { return false; }

        public Win32Error CheckCrossoverConfiguration(Array[] allScores, ArrayList[] choices, int[] crossoverSelections, int indexChanged, ChannelLocation[] channelLocations, int[] crossoverFrequenciesReference, float[] cutoffs)
        {
            return Win32Error.s_OK;
        }

        public void GetFilterOptions(ref FilterOptions options) {}

        public void GetFilterOptionDefaults(ref FilterOptions options) {}

        public Image GetLogo(Size size, PixelFormat format) { return null; }

        public object GetConfigValue(string name) { return null; }

        public void SetConfigValue(string name, object obj) {}
    }
}
