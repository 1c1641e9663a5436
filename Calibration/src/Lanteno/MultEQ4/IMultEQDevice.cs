/*
 * Contract for a MultEQ device covering identity and firmware strings, entering and leaving
 * calibration mode, mic selection, trims, crossovers, delays, target curves, filter transfer and
 * commit, and named configuration values. Several calls return results through ref parameters or a
 * caller-supplied ArrayList rather than a return value, and the check methods take arrays of
 * channel locations alongside their other data.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;

namespace Lanteno.MultEQ4;

public interface IMultEQDevice
{
    string GetName();

    string GetShortName();

    MultEQProScreen[] GetScreensToSkip();

    MultEQProScreen[] GetScreensToShow();

    string GetSerialNumber();

    string GetMeasurementClassName();

    string GetAudioClassName();

    void SetStatusService(StatusService statusService);

    bool Initialize(bool reinitializeDetection);

    void ResetToDefaults();

    bool SupportsEnableMultEQ();

    bool SupportsDisableMultEQ();

    bool CanReenterCalibrationMode();

    void EnableMultEQ();

    void DisableMultEQ();

    bool GetMultEQOn();

    string[] GetMicList();

    void SetSelectedMic(int i);

    /// <summary>
    /// levels_dB is a plain Array, so this signature does not fix its element type.
    /// </summary>
    bool SetTrimLevels(Array levels_dB, float[] trimShift, bool multEQOn);

    float GetTrimMax();

    float GetTrimMin();

    /// <summary>
    /// All three flags are ref, so the implementation can read and overwrite the caller's values
    /// alongside the bool result.
    /// </summary>
    bool AllowTrimShiftAdjustment(ref bool showTrimShift, ref bool clipTrims, ref bool useRelativeTrims);

    float GetTrimLevelResolution();

    bool SupportsCrossovers();

    /// <summary>
    /// Takes the crossovers, speaker types and locations as separate arrays and reports the outcome
    /// as a Win32Error.
    /// </summary>
    Win32Error SetCrossovers(float[] crossovers, VSpeakerType[] speakerTypes, ChannelLocation[] locs);

    DelayUnit GetDelayUnits();

    float GetDelayResolution(DelayUnit delayUnit);

    void SetDelays(Array delays, DelayUnit timeUnit);

    float[] GetMicCorrection();

    /// <summary>
    /// Fills the caller's ArrayList rather than returning a list.
    /// </summary>
    void GetTargetCurves(ArrayList curveList);

    int GetInternalTargetCurveIndex(int selectedIndex, int channel);

    float[] GetTargetCurve(int selectedIndex, int channel);

    int[] GetTargetCurvesToTransfer(int selectedIndex);

    int GetDefaultTargetCurveIndex();

    DeviceCapabilities GetDeviceCapabilities();

    bool SupportsTransferFilter();

    void TransferFilter(FIRFilter filter, int channel, bool lastChannel);

    void CommitFilters(Array[] filterList);

    float GetMaximumFilterGain();

    float GetMaximumFilterCut();

    /// <summary>
    /// The range comes back through the two ref floats, and nothing is returned.
    /// </summary>
    void GetFilterLevelOffsetRange(ref float minimum, ref float maximum);

    string GetDefaultProcessor();

    string GetDefaultAmplifier();

    string GetDSPFirmwareVersion();

    string GetMicroFirmwareVersion();

    string GetHardwareVersion();

    void OnApplicationExiting(object futureUse);

    float[] GetCustomNoiseProfile(VSpeakerType speakerType);

    string GetInstructions(MultEQProScreen screen);

    bool GetRequiresLicensing();

    bool GetUseStrictConfiguration();

    Win32Error CheckZoneConfiguration(Array[] zoneChannels, ArrayList[] locationChoices, ChannelLocation[] channelLocations, int[] changedZones, int changedChannel);

    int[] CheckDetectionResults(VSpeakerType[] detectedSpeakers, ChannelLocation[] locations);

    void ExitCalibrationMode(bool saveResults);

    bool Reinitialize();

    bool ReenterCalibrationMode();

    Win32Error CheckCrossoverConfiguration(Array[] allScores, ArrayList[] choices, int[] crossoverSelections, int indexChanged, ChannelLocation[] channelLocations, int[] crossoverFrequenciesReference, float[] cutoffs);

    /// <summary>
    /// GetFilterOptions and GetFilterOptionDefaults both write FilterOptions flags through a ref
    /// argument.
    /// </summary>
    void GetFilterOptions(ref FilterOptions options);

    void GetFilterOptionDefaults(ref FilterOptions options);

    Image GetLogo(Size size, PixelFormat format);

    /// <summary>
    /// Values are typed as object, so callers must cast what GetConfigValue returns.
    /// </summary>
    object GetConfigValue(string name);

    void SetConfigValue(string name, object obj);
}
