using System.Linq;
using System.Windows.Forms;
using Calibration;
using Lanteno.MultEQ4;

namespace App.Calibration
{
    /// <summary>The state of the measurement results, as the calibration screen shows it.</summary>
    internal class CalibrationResults
    {
        private readonly ScreenOptions options;

        internal CalibrationResults(ScreenOptions options)
        {
            this.options = options;
        }

        private CalibrationController Controller
        {
            get { return options.Controller; }
        }

        /// <summary>A measurement may start once the device is licensed.</summary>
        internal bool mCanStart
        {
            get { return Controller.IsLicensed; }
        }

        internal bool mShowMessageArea
        {
            get { return Controller.SessionView.ShowLabels; }
        }

        /// <summary>The device measures (it takes part in the response measurement), so a measurement can be started.</summary>
        internal bool mHasMeasurements
        {
            get { return Controller.Device is IALResponseMeasurement; }
        }

        internal bool mHasCurves
        {
            get { return Controller.ValidActiveChannels.Any(); }
        }

        internal bool mShowEqCurves
        {
            get { return Controller.SessionView.ShowGraphs; }
        }

        internal bool CanSave()
        {
            return Controller.SessionView.CanSave;
        }

        /// <summary>The device's own results window, if it names one; else null.</summary>
        internal Form mCurveForm
        {
            get { return null; }
        }
    }

    /// <summary>The bass management limits and bands of the device.</summary>
    internal class BassLimits
    {
        private readonly CalibrationController controller;

        internal BassLimits(CalibrationController controller)
        {
            this.controller = controller;
        }

        internal PEQLimits[] BassManagementLimits
        {
            get { return controller.Configuration.PeqLimits; }
        }

        internal SpeakerSettings[] BassManagementBands
        {
            get { return controller.Configuration.SpeakerGroups; }
        }

        internal bool IsBassManagementAvailable()
        {
            return BassManagementBands != null;
        }

        internal bool IsLFEFilterAvailable()
        {
            return controller.Configuration.UseHighPassFilter;
        }

        internal bool IsLfcCurveAvailable
        {
            get
            {
                object value = controller.Device.GetConfigValue(ConfigKey.SUPPORTS_LFC);
                return value is bool && (bool)value;
            }
        }
    }

    /// <summary>The microphone choices of the device and settings.</summary>
    internal class MicrophoneInfo
    {
        private readonly CalibrationController controller;

        internal MicrophoneInfo(CalibrationController controller)
        {
            this.controller = controller;
        }

        internal string DefaultMicrophone
        {
            get
            {
                string[] names = controller.SessionView.MicNames;
                return names == null ? null : names.FirstOrDefault();
            }
        }

        internal int MaxDelay
        {
            get { return controller.Configuration.MaximumExternalDelay; }
        }

        internal DelayUnit SpeakerDelayUnits
        {
            get { return controller.Configuration.DelayUnitMode; }
        }
    }

    /// <summary>The settings the curve views and the report read.</summary>
    internal class ReportSettings
    {
        private readonly MultEqSettings settings;

        internal ReportSettings(MultEqSettings settings)
        {
            this.settings = settings;
        }

        internal DelayUnit DelayUnit
        {
            get { return settings.DelayUnitMode; }
        }

        internal bool AllowDataExport
        {
            get { return settings.CanSaveFilters(); }
        }

        internal int ExportPointCount
        {
            get { return settings.FftSize; }
        }

        internal float MinFrequency
        {
            get { return settings.MinimumFrequency; }
        }

        internal float MaxFrequency
        {
            get { return settings.MaximumFrequency; }
        }
    }

    /// <summary>Per-channel measurement results for the delay table and the report.</summary>
    internal static class SpeakerLookup
    {
        internal static VSpeakerType GetSpeakerType(int channel)
        {
            return ChannelMeasurements.GetSpeakerType(channel);
        }

        /// <summary>The channel's measured delay in milliseconds at the position.</summary>
        internal static float GetDistance(int channel, int position)
        {
            return ChannelMeasurements.GetDelay(channel, position);
        }

        /// <summary>The lowest crossover frequency the channel's measurement allows.</summary>
        internal static float GetMinimum(int channel)
        {
            return ChannelMeasurements.GetCutoffFrequency(channel);
        }

        /// <summary>The crossover filter order of the channel.</summary>
        internal static float GetMaximum(int channel)
        {
            return ChannelMeasurements.GetCutoffOrder(channel);
        }
    }
}

namespace App.Calibration
{
    /// <summary>The report's curves (App.Xml's GraphData) with the channel and measurement counts the report keeps.</summary>
    internal class ReportData : App.Xml.GraphData
    {
        internal int ChannelCount;
        internal int MeasurementCount;
    }
}

namespace App.Calibration
{
    /// <summary>How the delay table shows: the range column and the device's note under it.</summary>
    internal class DelayTableOptions
    {
        private readonly CalibrationController controller;

        internal DelayTableOptions(CalibrationController controller)
        {
            this.controller = controller;
        }

        /// <summary>True when the table shows each channel's range and the crossover choices' details.</summary>
        internal bool ExtendedMode
        {
            get { return controller.Configuration.ShowAdvancedOptions; }
        }

        /// <summary>The device's instructions for the detection results screen.</summary>
        internal string NoteText
        {
            get { return controller.Device.GetInstructions(MultEQProScreen.DetectionResults); }
        }
    }
}
