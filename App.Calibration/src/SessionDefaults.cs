/*
 * Gives the calibration screens one place to read and set session values, passing most of them
 * through to live objects held by the ScreenOptions given at construction. Device values come from
 * options.Device, and session values come from options.Controller.SessionView. Both are looked up
 * again on every access, so nothing from them is cached here. Only the active channel and the two
 * dynamic volume table choices are stored in fields. GetFlag and MessageText return a fallback
 * when there is no device, but the other device-backed members call the device directly.
 */
using System;
using Calibration;
using Lanteno.MultEQ4;

namespace App.Calibration
{
    /// <summary>
    /// The session values the screens read and set (Context.DefaultValues and
    /// CalibrationSession.DefaultValues): the engine session's settings, the device's defaults and
    /// configuration values, and the calibration screen's option choices.
    /// </summary>
    internal class SessionDefaults
    {
        /// <summary>
        /// Supplies the device, controller and config on every access, so a device swapped into
        /// options is seen on the next read.
        /// </summary>
        private readonly ScreenOptions options;
        /// <summary>
        /// Holds the last value set through ActiveChannel, starting at 0; it is never read back
        /// from the device.
        /// </summary>
        private int activeChannel;
        private bool dynVolTableDirect;
        /// <summary>
        /// Starts at 1 because the selection is counted from 1.
        /// </summary>
        private int dynVolTableSelection = 1;

        internal SessionDefaults(ScreenOptions options)
        {
            this.options = options;
        }

        /// <summary>
        /// May be null; only GetFlag and MessageText check for that.
        /// </summary>
        private IMultEQDevice Device
        {
            get { return options.Device; }
        }

        private IMultEQSettings Session
        {
            get { return options.Controller.SessionView; }
        }

        /// <summary>
        /// Returns false when there is no device, no value, or a value that is not a bool. For
        /// example, the string "true" gives false.
        /// </summary>
        private bool GetFlag(string key)
        {
            object value = Device == null ? null : Device.GetConfigValue(key);
            return value is bool && (bool)value;
        }

        #region Session values of the simple screens
        /// <summary>The device's text for the closing screen.</summary>
        internal string MessageText
        {
            // The as cast also gives null when the value exists but is not a string.
            get { return Device == null ? null : Device.GetConfigValue(ConfigKey.CALIBRATION_COMPLETE_STRING) as string; }
        }

        internal string DefaultValueOne
        {
            // Has no null check, so a device must be set before this is read.
            get { return Device.GetDefaultProcessor(); }
        }

        internal string DefaultValueTwo
        {
            get { return Device.GetDefaultAmplifier(); }
        }

        internal int ChannelCount
        {
            get { return Session.ChannelCount; }
        }

        /// <summary>The channel that plays the test noise during the level check.</summary>
        internal int ActiveChannel
        {
            get { return activeChannel; }
            set
            {
                activeChannel = value;
                // The value is stored locally first and then written to the device under SW_INDEX.
                // The getter returns the local copy, whatever the device holds.
                Device.SetConfigValue(ConfigKey.SW_INDEX, value);
            }
        }

        internal NoiseMode TestNoiseMode
        {
            set { Session.NoiseSetting = value; }
        }

        /// <summary>The level the device measures from the test noise (dB); 0 while it reports none.</summary>
        internal float MeasuredLevel
        {
            get
            {
                object value = Device.GetConfigValue(ConfigKey.CH_LEVEL);
                // Only a boxed float counts. A boxed double, for instance, fails the check and
                // gives 0.
                return value is float ? (float)value : 0f;
            }
        }

        internal bool AutoAdvance
        {
            get { return Session.AutoSelect; }
        }
        #endregion

        #region Calibration screen options
        internal bool mEqEnabled
        {
            // The screen's EQ option is stored as the session's UseAdvancedFilters.
            get { return Session.UseAdvancedFilters; }
            set { Session.UseAdvancedFilters = value; }
        }

        internal bool mEqOptionEnable
        {
            get { return Session.IsEnabled; }
        }

        internal bool mEqOptionVisible
        {
            get { return Session.IsVisible; }
        }

        internal bool mCanCalibrate
        {
            get { return Device.SupportsTransferFilter(); }
        }

        internal bool mCanContinue
        {
            // Comes from the controller rather than the session.
            get { return options.Controller.IsLicensed; }
        }

        internal bool mDynVolEnable
        {
            // This and the next four flags are read through GetFlag, so each is false without a
            // device.
            get { return GetFlag(ConfigKey.SUPPORT_ADV); }
        }

        internal bool mDynVolIndependent
        {
            get { return GetFlag(ConfigKey.SUPPORTS_ADV_WITHOUT_DEQ); }
        }

        internal bool mDynEqReferenceEnable
        {
            get { return GetFlag(ConfigKey.SUPPORT_DEQ_REF_LEVEL_OFFSET); }
        }

        internal bool mOutputModeEnable
        {
            get { return GetFlag(ConfigKey.SUPPORT_DSX); }
        }

        internal bool mSpeakerConfigEnable
        {
            get { return GetFlag(ConfigKey.SUPPORT_ADV_SLIDERS); }
        }

        internal string[] mDynVolProfiles
        {
            // Gives null when the value is absent or is not a string array.
            get { return Device.GetConfigValue(ConfigKey.ADV_PRESETTING_NAMES) as string[]; }
        }

        internal EventHandler mDynamicVolumeOnOffEventHandler
        {
            // Hands out the session's handler so the screen can attach it to its own control.
            get { return Session.ValueChanged; }
        }

        internal DynamicVolumeMode mDynamicVolumeMode
        {
            set { Session.VolumeMode = value; }
        }

        internal OutputMode mOutputMode
        {
            // Only OutputMode.On maps to Enabled; Off, and any other value cast to the enum, map
            // to Disabled.
            set { Session.OperationMode = value == OutputMode.On ? ToggleState.Enabled : ToggleState.Disabled; }
        }

        internal float mDynEqReferenceLevel
        {
            set { Session.RefLevelOffset = value; }
        }

        /// <summary>True when the dynamic volume table is chosen directly by index.</summary>
        internal bool mDynVolTableDirect
        {
            // A plain stored choice that is not pushed to the session or the device.
            get { return dynVolTableDirect; }
            set { dynVolTableDirect = value; }
        }

        /// <summary>The chosen dynamic volume table, counted from 1.</summary>
        internal int mDynVolTableSelection
        {
            get { return dynVolTableSelection; }
            set { dynVolTableSelection = value; }
        }
        #endregion

        #region Filter options
        /// <summary>The filter options the device offers.</summary>
        internal FilterOptions DefaultFilterOptions
        {
            get
            {
                // Starts at None, so if the device leaves the ref argument untouched the result is
                // None.
                FilterOptions filterOptions = FilterOptions.None;
                Device.GetFilterOptions(ref filterOptions);
                return filterOptions;
            }
        }

        /// <summary>The filter options the device turns on by default.</summary>
        internal FilterOptions ActiveFilterOptions
        {
            get
            {
                FilterOptions filterOptions = FilterOptions.None;
                // Uses the same pattern as DefaultFilterOptions, asking for the defaults instead.
                Device.GetFilterOptionDefaults(ref filterOptions);
                return filterOptions;
            }
        }

        /// <summary>True when the main channels' LFE curves may be edited (bass management PEQs).</summary>
        internal bool IsMainsLfeAvailable
        {
            // Depends only on whether a PeqLimits object exists, not on its contents.
            get { return options.Config.PeqLimits != null; }
        }
        #endregion
    }
}
