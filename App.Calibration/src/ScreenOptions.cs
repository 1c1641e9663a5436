using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Calibration;
using Lanteno.MultEQ4;

namespace App.Calibration
{
    /// <summary>
    /// The screens' context: one calibration controller and the device it drives. Each member is
    /// the controller (or its settings) member of the same meaning, under the name the screens use.
    /// </summary>
    public class ScreenOptions
    {
        private readonly CalibrationController controller = new CalibrationController();
        private readonly SessionDefaults defaultValues;
        private readonly CalibrationResults results;
        private readonly LicenseState microphone = new LicenseState();

        public ScreenOptions()
        {
            defaultValues = new SessionDefaults(this);
            results = new CalibrationResults(this);
            CalibrationSession.Options = this;
        }

        internal CalibrationController Controller
        {
            get { return controller; }
        }

        #region Device and session
        public IMultEQDevice Device
        {
            get { return controller.Device; }
        }

        /// <summary>The device the session is connected to; null before the first connect.</summary>
        public IMultEQDevice AdhocDevice
        {
            get { return controller.Device; }
        }

        /// <summary>
        /// Leaving the connected device discards its results; confirm asks the user first. False
        /// keeps the current device.
        /// </summary>
        public bool ConnectToAdHocDevice(bool confirm)
        {
            return controller.ConfirmReset(confirm);
        }

        /// <summary>Connects the device and checks its licence through the callback.</summary>
        public Win32Error SendIPData(IMultEQDevice device, CalibrationController.SerialProvider callback)
        {
            return controller.Initialize(device, callback);
        }

        public static string ReportWin32Error(Win32Error error)
        {
            return CalibrationController.DescribeError(error);
        }

        internal SessionDefaults DefaultValues
        {
            get { return defaultValues; }
        }

        internal ReportSettings Settings
        {
            get { return new ReportSettings(controller.Configuration); }
        }

        internal MultEqSettings Config
        {
            get { return controller.Configuration; }
        }

        internal CalibrationResults mResults
        {
            get { return results; }
        }

        internal BassLimits Limits
        {
            get { return new BassLimits(controller); }
        }

        internal MicrophoneInfo MultEQInfo
        {
            get { return new MicrophoneInfo(controller); }
        }

        /// <summary>The selected microphone's wiring and delay.</summary>
        internal object Microphone
        {
            get { return microphone; }
        }

        /// <summary>Whether a reference level has been measured.</summary>
        internal object ReferenceLevel
        {
            get { return new LicenseState { IsReferenceLevelSet = controller.AccumulatedLevel != 0f }; }
        }

        /// <summary>The session the bass management dialogs edit for.</summary>
        internal object SoundMode
        {
            get { return controller.SessionView; }
        }

        /// <summary>Applies the calibration screen's option choices to the device.</summary>
        public void ApplySettings()
        {
            controller.RefreshCrossovers();
        }

        /// <summary>Leaves calibration mode, keeping the results on the device; the message is kept with the job.</summary>
        public void SaveResults(string message)
        {
            if (message != null)
            {
                string customerText = null, techName = null;
                controller.GetCustomerInfo(ref customerText, ref techName);
                controller.SetCustomerInfo(message, techName);
            }
            controller.ExitCalibration(true);
        }

        /// <summary>Marks the filters as built (false) or to be rebuilt (true).</summary>
        public void SetDirty(bool dirty)
        {
            if (dirty)
            {
                controller.ResetCalibration();
            }
        }

        internal IMultEQSettings Session
        {
            get { return controller.SessionView; }
        }
        #endregion

        #region Zones
        public DeviceCapabilities DeviceCapabilities
        {
            get { return controller.Capabilities; }
        }

        public DeviceCapabilities Capabilities
        {
            get { return controller.Capabilities; }
        }

        public string GetLocationName(ChannelLocation location)
        {
            return controller.GetChannelName(location);
        }

        public static string GetLocationText(ChannelLocation location)
        {
            return CalibrationController.DescribeChannelLocation(location);
        }

        public void ResetProCals()
        {
            controller.ResetCalibration();
        }

        public bool ConfirmDiscardResults(bool confirm, Form owner)
        {
            return controller.ConfirmReset(confirm, owner);
        }

        public bool ValidateZone(bool confirm)
        {
            return controller.ConfirmReset(confirm);
        }

        public void UpdateZoneConfiguration(int[][] zones, ChannelLocation[] locations)
        {
            controller.SetZoneMap(zones, locations);
        }

        /// <summary>The device checks each zone configuration the user makes.</summary>
        public IMultEQDevice ZoneConfig
        {
            get { return controller.Device; }
        }

        public int[][] ZoneChannelMap
        {
            get { return controller.ZoneChannelMap; }
        }

        public int SelectedZone
        {
            get { return controller.CurrentZone; }
            set { controller.CurrentZone = value; }
        }

        public string[] ChannelNames
        {
            get { return controller.ChannelLocationNames; }
        }
        #endregion

        #region Room and microphone
        public void SetRoomSize(int area, int height)
        {
            controller.SetRoomSize(area, height);
        }

        public IMultEQDevice MultEQCommands
        {
            get { return controller.Device; }
        }

        public void SelectMicrophone(string name, int index)
        {
            controller.SetMicrophone(name, index);
        }
        #endregion

        #region Measurement and calibration
        /// <summary>
        /// The engine reports from its worker threads; a screen's reports go to the thread of its
        /// controls (under Mono, a control touched from another thread corrupts the drawing's native
        /// memory while the screen paints).
        /// </summary>
        public void SetStatusService(StatusService service)
        {
            BaseForm screen = service as BaseForm;
            controller.SetStatusService(screen == null ? service : new ScreenStatus(service, screen.GetCanvasPanel()));
        }

        private class ScreenStatus : StatusService
        {
            private readonly StatusService screen;
            private readonly Control canvas;

            internal ScreenStatus(StatusService screen, Control canvas)
            {
                this.screen = screen;
                this.canvas = canvas;
            }

            private void Run(MethodInvoker call)
            {
                if (canvas.IsHandleCreated && canvas.InvokeRequired)
                    canvas.Invoke(call);
                else
                    call();
            }

            public void UpdateStatus(float percent) { Run(() => screen.UpdateStatus(percent)); }
            public bool IsCancelled() { return screen.IsCancelled(); }
            public void NextChannel() { Run(screen.NextChannel); }
            public void SetStatusText(string text) { Run(() => screen.SetStatusText(text)); }
        }

        public int GetNumSpeakerPercentages()
        {
            return controller.CountTransferFilters();
        }

        /// <summary>
        /// Measures every channel of the zone at the next position, then works out each channel's
        /// crossover candidates from the measurements so far.
        /// </summary>
        public void Measure()
        {
            controller.RunSpeakerDetection();
            controller.BuildCutoffs();
        }

        /// <summary>Designs the filters, transfers them to the device and commits them.</summary>
        public void Calibrate()
        {
            controller.TransferFilters();
            controller.CommitCalibration();
        }
        #endregion

        #region Target curves
        public string[] GetTargetCurveNames()
        {
            return controller.GetTargetCurveNames();
        }

        public float[] ExtractShowSetting(FilterOptions[] options, SpeakerSettings[] speakers, ChannelData[] peqs,
            int targetCurveIndex, float[] gains, int channel, int pointCount, float minFrequency, float maxFrequency)
        {
            return controller.BuildTargetCurve(options, speakers, peqs, targetCurveIndex, gains, channel, pointCount, minFrequency, maxFrequency);
        }

        public void SaveTargetCurvesAndFilterOptions(FilterOptions[] options, SpeakerSettings[] speakers, ChannelData[] peqs,
            int targetCurveIndex, float[] gains)
        {
            controller.ApplyTargetCurves(options, speakers, peqs, targetCurveIndex, gains);
        }

        public void WriteTargetCurvesAndFilterOptions(FilterOptions[] options, SpeakerSettings[] speakers, ChannelData[] peqs,
            int targetCurveIndex, float[] gains)
        {
            controller.ApplyTargetCurves(options, speakers, peqs, targetCurveIndex, gains);
        }

        public IMultEQDevice Curves
        {
            get { return controller.Device; }
        }
        #endregion

        #region Delays and crossovers
        public int[] UsedSpeakerList
        {
            get { return controller.ActiveChannels; }
        }

        internal DelayTableOptions DelayTable
        {
            get { return new DelayTableOptions(controller); }
        }

        public CrossoverCandidate[][] ChannelCandidates
        {
            get { return controller.CutoffTable; }
        }

        public DeviceCapabilities BassCrossovers
        {
            get { return controller.Capabilities; }
        }

        public Win32Error SortModuleList(float[][] responses, ArrayList[] candidates, int[] channels, int count, int[] results, float[] levels)
        {
            return controller.ValidateCrossovers(responses, candidates, channels, count, results, levels);
        }

        /// <summary>The channel's delay in milliseconds at the first position.</summary>
        public float GetDelay(int channel)
        {
            return controller.GetRoundedDelay(channel, 0, DelayUnit.MILLISECONDS);
        }

        /// <summary>The crossover chosen for the channel at this index of the active channels.</summary>
        public int GetCrossover(int index)
        {
            return controller.GetChannelDelay(index);
        }

        public int[] SpeakerIndexes
        {
            get { return controller.ActiveChannels; }
        }

        public HashSet<int> SubwooferChannels
        {
            get { return new HashSet<int>(controller.ActiveChannels.Where(ch => ChannelMeasurements.IsSubwoofer(ch))); }
        }

        /// <summary>The trim shift the device applies to every channel (0 when none).</summary>
        public float TrimAdjustment
        {
            get { return controller.AllowTrimShift ? controller.AccumulatedLevel : 0f; }
        }

        public bool ShowWarning
        {
            get { return controller.AllowTrimShift; }
        }

        public float GetDisplayDelay(int channel, int position, DelayUnit unit)
        {
            return controller.GetRoundedDelay(channel, position, unit);
        }

        public void SetModuleSelection(int[] crossovers)
        {
            controller.ApplyCutoffs(crossovers);
        }
        #endregion

        #region Report and curves
        public int MeasurementCount
        {
            get { return controller.PositionNumber; }
        }

        public int[] ActiveChannels
        {
            get { return controller.ActiveChannels; }
        }

        /// <summary>Each channel's detected speaker type, shown beside its curves.</summary>
        public object[] ChannelDetails
        {
            get { return Enumerable.Range(0, controller.Capabilities.numChannels).Select(ch => (object)ChannelMeasurements.GetSpeakerType(ch)).ToArray(); }
        }

        /// <summary>The selected target curve's name; the tolerance is left as it is.</summary>
        public void GetTargetCurve(ref string name, ref string tolerance)
        {
            int index = controller.Device.GetDefaultTargetCurveIndex();
            string[] names = controller.GetTargetCurveNames();
            if (index >= 0 && index < names.Length)
            {
                name = names[index];
            }
        }

        public int[] Channels
        {
            get { return controller.ActiveChannels; }
        }

        public IEnumerable<int> MeasuredChannels
        {
            get { return controller.ValidActiveChannels; }
        }

        public float GetTrimLevel(int channel)
        {
            return controller.GetAverageTrim(channel);
        }

        public void GetCurves(float[] input, float[] magnitude, float[] phase, float[] groupDelay, int channel, int position, ref int sampleRate)
        {
            controller.TransferFilterResponse(input, magnitude, phase, groupDelay, channel, position, ref sampleRate);
        }

        public void GetResponseCurves(float[] input, float[] magnitude, float[] phase, float[] groupDelay, float[] reference,
            int channel, int position, ref int sampleRate, float smoothing, bool useFilter, bool normalize, bool fullRange)
        {
            controller.TransferFilterResponse(input, magnitude, phase, groupDelay, reference, channel, position, ref sampleRate, smoothing, useFilter, normalize, fullRange);
        }
        #endregion
    }
}
