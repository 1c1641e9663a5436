/*
 * Wraps one device object and exposes its measurement calls and its stored settings as properties,
 * each read from or written to the device at the moment of access rather than cached. Settings
 * pass through GetConfig and SetConfig under ConfigKey names, and a missing value or one of the
 * wrong type falls back to a default. Measurement members cast the device to
 * IALResponseMeasurement, while save and load features are reached through ILantenoMultEQDevice
 * only when the device implements it. A few fields hold session state of their own: the last
 * channel used, the last error code, the count of measured positions, and two flags that are never
 * written to the device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanteno.MultEQ4;

namespace Calibration
{
    /// <summary>
    /// The calibration session of one device: its stored settings (read with GetConfigValue under
    /// the ConfigKey names) and the measurement side of the device (IALResponseMeasurement), through
    /// which channels are measured and their responses read.
    /// </summary>
    public class SettingsBase : IMultEQSettings, IMicrophoneControl
    {
        /// <summary>
        /// Every member goes through this object, so it must be non-null for anything other than
        /// IsConnected to work.
        /// </summary>
        private readonly IMultEQDevice device;

        private StatusService statusService;

        private int channelIndex;

        private bool autoSelect;

        private bool useAdvancedFilters;

        private int positionCount;

        private int lastErrorCode;

        public SettingsBase(IMultEQDevice device)
        {
            this.device = device;
        }

        /// <summary>
        /// The device the session calculates with.
        /// </summary>
        protected IMultEQDevice CalculationPlugin
        {
            get { return device; }
        }

        private IALResponseMeasurement Measurement
        {
            // A direct cast, so any measurement member throws InvalidCastException if the device
            // does not implement IALResponseMeasurement.
            get { return (IALResponseMeasurement)device; }
        }

        private ILantenoMultEQDevice ExtendedDevice
        {
            // Uses as, so this is null for devices without the extended interface; every caller
            // checks for null before use.
            get { return device as ILantenoMultEQDevice; }
        }

        /// <summary>
        /// The stored value of key when it has the asked type, else defaultValue.
        /// </summary>
        protected virtual T GetConfig<T>(string key, T defaultValue)
        {
            return GetConfig(key, defaultValue, device);
        }

        /// <summary>
        /// Static so other code can read a device's settings without building a session around it.
        /// </summary>
        internal static T GetConfig<T>(string key, T defaultValue, IMultEQDevice device)
        {
            // The is test fails both for null and for a boxed value of another type, so both give
            // the default. For example, an int stored under a key read as float is not converted
            // and yields defaultValue.
            object value = device.GetConfigValue(key);
            if (value is T)
            {
                return (T)value;
            }
            return defaultValue;
        }

        private void SetConfig(string key, object value)
        {
            device.SetConfigValue(key, value);
        }

        #region Measurement

        internal int ImpulseLength
        {
            get { return Measurement.GetResponseLength(); }
        }

        internal int SampleRate
        {
            get { return Measurement.GetSampleRate(); }
        }

        internal int SystemDelay
        {
            get { return Measurement.GetSystemDelay(); }
        }

        internal float AdcLineup
        {
            get { return Measurement.GetADCLineup(); }
        }

        internal float BypassCut
        {
            get { return Measurement.GetBypassCut(); }
        }

        internal float LevelOffset
        {
            get { return Measurement.GetPreampGainFrom30dB(); }
        }

        public int[] ZoneConfig
        {
            set { Measurement.SetZoneConfig(value); }
        }

        public Win32Error MeasureChannel(ref VSpeakerType speakerType, int channel, bool lastChannel)
        {
            // Records the channel without calling SetInputChannel; only the ChannelIndex setter
            // selects the device input.
            channelIndex = channel;
            // The device may change speakerType through the ref argument. The raw code is kept so
            // LastErrorCode can report it after the call.
            lastErrorCode = Measurement.MeasureResponse(ref speakerType, channel, lastChannel);
            return (Win32Error)lastErrorCode;
        }

        public Win32Error ReadResponse(ref VSpeakerType speakerType, float[] responseData, int channel)
        {
            channelIndex = channel;
            // The device fills responseData, which the caller allocates and owns.
            lastErrorCode = Measurement.GetResponse(ref speakerType, responseData, channel);
            return (Win32Error)lastErrorCode;
        }

        /// <summary>
        /// Forgets the positions measured in this session.
        /// </summary>
        internal bool ResetMeasurements()
        {
            // Only the session counter is cleared, which makes IsDirty false; nothing is sent to
            // the device, and the result is always true.
            positionCount = 0;
            return true;
        }

        public void SetStatusService(StatusService statusService)
        {
            this.statusService = statusService;
            device.SetStatusService(statusService);
            IALMeasurement measurement = device as IALMeasurement;
            if (measurement != null && !ReferenceEquals(measurement, device))
            {
                measurement.SetStatusService(statusService);
            }
        }

        public float NoiseFloor
        {
            // Reads the same device value as BypassCut.
            get { return Measurement.GetBypassCut(); }
        }

        public float SignalLevel
        {
            // Reads the same device value as AdcLineup.
            get { return Measurement.GetADCLineup(); }
        }

        public int ChannelIndex
        {
            get { return channelIndex; }
            // Unlike MeasureChannel and ReadResponse, setting this also switches the device's
            // input channel.
            set { channelIndex = value; Measurement.SetInputChannel(value); }
        }

        public bool IsReady
        {
            // A response length of zero means there is nothing measured to read yet.
            get { return Measurement.GetResponseLength() > 0; }
        }

        public bool TrySetEnabled(bool enabled)
        {
            if (enabled)
            {
                device.EnableMultEQ();
            }
            else
            {
                device.DisableMultEQ();
            }
            // Reads the state back, so the result is false when the device did not take the
            // requested state.
            return device.GetMultEQOn() == enabled;
        }

        public float Gain
        {
            get { return Measurement.GetPreampGainFrom30dB(); }
        }

        public bool Validate()
        {
            // ChannelNames, ChannelCount and IsSaved dereference the capabilities without a null
            // check, so this should hold before they are used.
            return device.GetDeviceCapabilities() != null;
        }

        public int SampleCount
        {
            get { return Measurement.GetResponseLength(); }
        }

        public int RetryCount
        {
            // Always 0; the session does no retries of its own.
            get { return 0; }
        }

        public bool IsConnected
        {
            get { return device != null; }
        }

        public int LastErrorCode
        {
            get { return lastErrorCode; }
        }

        #endregion

        #region Settings

        public DynamicVolumeMode VolumeMode
        {
            set { SetConfig(ConfigKey.DSX_MODE, value); }
        }

        public string[] ChannelNames
        {
            get
            {
                // Yields one name per capability entry. A null entry is named as an unused
                // position; otherwise the first supported location is used, so each non-null entry
                // must list at least one location. For example, entries {null, front-left info}
                // give the unused name and then the front-left name.
                return device.GetDeviceCapabilities().channelInfos
                    .Select(info => info == null ? CalibrationController.DescribeChannelLocation(ChannelLocation.POSITION_UNUSED)
                        : CalibrationController.DescribeChannelLocation(info.supportedLocations[0])).ToArray();
            }
        }

        public float[] TargetLevels
        {
            set { SetConfig(ConfigKey.CH_LEVEL, value); }
        }

        /// <summary>
        /// Whether the device still allows measuring after measurement files were loaded.
        /// </summary>
        public bool IsLocked
        {
            // False when the key is missing or not stored as a bool.
            get { return GetConfig(ConfigKey.ALLOWS_MEASUREMENT_AFTER_LOADING, false); }
        }

        public float ReferenceLevel
        {
            get { return GetConfig(ConfigKey.REF_LEVEL_OFFSET, 0f); }
        }

        public bool HasSubwoofer
        {
            get { return GetConfig(ConfigKey.SW_COUNT, 0) > 0; }
        }

        public IDictionary<ChannelLocation, string> LocationLabels
        {
            // Null when no custom names are stored; ShowLabels depends on that.
            get { return GetConfig<IDictionary<ChannelLocation, string>>(ConfigKey.CUSTOM_LOCATION_NAME, null); }
        }

        public float[] CrossoverFrequencies
        {
            set { SetConfig(ConfigKey.SHOW_CUT_OFF, value); }
        }

        public float[] FilterGains
        {
            get { return GetConfig<float[]>(ConfigKey.DSX_LEVELS, null); }
        }

        public ToggleState OperationMode
        {
            set { SetConfig(ConfigKey.ADV_MODE, value); }
        }

        public string[] MicNames
        {
            get { return device.GetMicList(); }
        }

        /// <summary>
        /// Whether measurements of this device can be saved; a reversed polarity at the first
        /// position is then accepted.
        /// </summary>
        public bool CanSave
        {
            // The same test as EnableAdvanced; false for devices without the extended interface.
            get { return ExtendedDevice != null && ExtendedDevice.SupportsSaveMeasurements(); }
        }

        public float[] PeakLevels
        {
            get { return GetConfig<float[]>(ConfigKey.SW_LEVEL, null); }
        }

        public float[] Distances
        {
            get { return GetConfig<float[]>(ConfigKey.DEVICE_SUB_DISTANCES, null); }
        }

        /// <summary>
        /// The stored delays between the subwoofers, one per subwoofer.
        /// </summary>
        public int[] Positions
        {
            // Null when the key is missing or does not hold an int array.
            get { return GetConfig<int[]>(ConfigKey.INTERSUB_DISTANCES, null); }
        }

        /// <summary>
        /// The stored gains between the subwoofers, one per subwoofer.
        /// </summary>
        public float[] Offsets
        {
            get { return GetConfig<float[]>(ConfigKey.INTERSUB_TRIMS, null); }
        }

        public int PositionCount
        {
            get { return positionCount; }
            set { positionCount = value; }
        }

        public bool UseAdvancedFilters
        {
            get { return useAdvancedFilters; }
            set { useAdvancedFilters = value; }
        }

        public string ProcessorName
        {
            get { return device.GetName(); }
        }

        /// <summary>
        /// Whether the device takes part in licensing.
        /// </summary>
        public bool IsLicensed
        {
            get { return device.GetRequiresLicensing(); }
        }

        public int[][] BandLengths
        {
            get { return GetConfig<int[][]>(ConfigKey.MRATE3_BAND_FILTER_LENGTHS, null); }
        }

        public Mrate3ConfigChoice Mrate3Choice
        {
            get { return GetConfig(ConfigKey.MRATE3_CONFIG_CHOICE, Mrate3ConfigChoice.None); }
        }

        /// <summary>
        /// How many positions the trims are averaged over.
        /// </summary>
        public int SubwooferCount
        {
            // Defaults to 1, so averaging over a single position is assumed when nothing is
            // stored.
            get { return GetConfig(ConfigKey.NUM_POSITIONS_TO_AVERAGE, 1); }
        }

        public float RefLevelOffset
        {
            set { SetConfig(ConfigKey.REF_LEVEL_OFFSET, value); }
        }

        public float[] TargetCurve
        {
            // Uses the device's default curve index; the second argument is always 0.
            get { return device.GetTargetCurve(device.GetDefaultTargetCurveIndex(), 0); }
        }

        public float[] NoiseProfile
        {
            // Always asks for the profile of the large speaker type.
            get { return device.GetCustomNoiseProfile(VSpeakerType.SPEAKER_LARGE); }
        }

        public void ResetDefaults()
        {
            device.ResetToDefaults();
        }

        public Dictionary<MultEQProScreen, string> ScreenNames
        {
            get
            {
                Dictionary<MultEQProScreen, string> names = new Dictionary<MultEQProScreen, string>();
                // Builds a new dictionary on each read, with one device call per enum value,
                // Unknown included.
                foreach (MultEQProScreen screen in Enum.GetValues(typeof(MultEQProScreen)))
                {
                    names[screen] = device.GetInstructions(screen);
                }
                return names;
            }
        }

        public bool IsCalibrated
        {
            get { return device.GetMultEQOn(); }
        }

        public int ChannelCount
        {
            get { return device.GetDeviceCapabilities().numChannels; }
        }

        public float MaxLevel
        {
            get { return device.GetTrimMax(); }
        }

        public NoiseMode NoiseSetting
        {
            set { SetConfig(ConfigKey.SW_NOISE_MODE, value); }
        }

        public int NoiseLevel
        {
            set { SetConfig(ConfigKey.SW_LEVEL, value); }
        }

        public bool ShowGraphs
        {
            get { return ExtendedDevice != null && ExtendedDevice.ShowGraphFrequencyLines(); }
        }

        public bool AllowTrim
        {
            get { return GetConfig(ConfigKey.USER_SETTING_GAIN_OFFSET, false); }
        }

        public bool HasLogo
        {
            // Requests a 1×1 logo only to learn whether the device has one; the image itself is
            // discarded.
            get { return device.GetLogo(new System.Drawing.Size(1, 1), System.Drawing.Imaging.PixelFormat.Format32bppArgb) != null; }
        }

        public bool UseStrictMode
        {
            get { return device.GetUseStrictConfiguration(); }
        }

        public bool IsDetected
        {
            // A device that reports no serial number counts as not detected.
            get { return device.GetSerialNumber() != null; }
        }

        public bool CanAdjust
        {
            get { return GetConfig(ConfigKey.SUPPORT_ADV_SLIDERS, false); }
        }

        public bool ShowLabels
        {
            get { return LocationLabels != null; }
        }

        /// <summary>
        /// Whether measurement files can be loaded into this session.
        /// </summary>
        public bool IsMeasuring
        {
            get { return ExtendedDevice != null && ExtendedDevice.SupportsLoadMeasurements(); }
        }

        /// <summary>
        /// Whether the device filters at several rates (Mrate3) and takes the measured spectra.
        /// </summary>
        public bool IsSaved
        {
            get { return device.GetDeviceCapabilities().usesMrate3; }
        }

        public bool IsDirty
        {
            // True once callers set PositionCount above zero, and false again after
            // ResetMeasurements.
            get { return positionCount > 0; }
        }

        /// <summary>
        /// Whether the measurements of this session can be saved to a file.
        /// </summary>
        public bool EnableAdvanced
        {
            get { return ExtendedDevice != null && ExtendedDevice.SupportsSaveMeasurements(); }
        }

        public bool IsSupported
        {
            get { return MultEqSettings.IsCalibrationSupported(device); }
        }

        public string Title
        {
            get { return device.GetShortName(); }
        }

        public EventHandler ValueChanged
        {
            // Always null, so nothing can subscribe through it.
            get { return null; }
        }

        public DelayUnit TimeUnit
        {
            get { return device.GetDelayUnits(); }
        }

        public string Label
        {
            get { return device.GetName(); }
        }

        public string Description
        {
            get { return device.GetInstructions(MultEQProScreen.Unknown); }
        }

        public bool IsEnabled
        {
            get { return device.SupportsEnableMultEQ(); }
        }

        public bool IsVisible
        {
            get { return device.SupportsDisableMultEQ(); }
        }

        public bool CanLoad
        {
            // Mirrors IsMeasuring: loading depends on the extended device's load support.
            get { return IsMeasuring; }
        }

        public bool IsReadOnly
        {
            // Read-only means the device cannot take transferred filters.
            get { return !device.SupportsTransferFilter(); }
        }

        public FilterOptions MinFilterOptions
        {
            get
            {
                // Starts at None and lets the device fill in its defaults through the ref
                // argument, so None remains if the device writes nothing.
                FilterOptions options = FilterOptions.None;
                device.GetFilterOptionDefaults(ref options);
                return options;
            }
        }

        public FilterOptions MaxFilterOptions
        {
            get
            {
                // Starts at None as well; here the device reports its full set of options.
                FilterOptions options = FilterOptions.None;
                device.GetFilterOptions(ref options);
                return options;
            }
        }

        public bool AutoSelect
        {
            get { return autoSelect; }
            // A session flag like UseAdvancedFilters; it stays in this object and is never written
            // to the device.
            set { autoSelect = value; }
        }

        #endregion
    }
}
