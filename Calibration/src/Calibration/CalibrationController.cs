/*
 * Drives a speaker calibration against an IMultEQDevice. Initialize binds the device, a
 * SettingsBase session, the license state and a single default zone. RunSpeakerDetection adds
 * measured positions to the static ChannelMeasurements store, BuildCutoffs and ApplyCutoffs choose
 * and send crossovers, and ApplyTargetCurves and RebuildFilters turn each channel's BoostCutFilter
 * into an FIR filter. TransferFilters or CommitCalibration then send filters, trims and delays and
 * leave calibration mode, and CommitCalibration also writes an encrypted archive. Nearly every
 * member reads state that Initialize sets, so it must run first, and positionCount, filters,
 * crossovers and the zone's channel lists are shared between these steps.
 */
using Lanteno.MultEQ4;
using AudioProcessing;
using Lanteno.Security;
using Lanteno.HardwareApi;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Soap;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Lanteno.Microphone;
using LantenoMic = Lanteno.Microphone.LantenoMic;
using Lanteno.MeasurementCalculationPlugin;


namespace Calibration
{
    /// <summary>
    /// Methods to detect speakers and measure frequency response.
    /// </summary>
    public class CalibrationController
    {
        

        #region Fields
        //
        private static string[] targetCurveNames;
        //
        private string errorCaption = StringTable.LookupString(10953);
        //
        private int[] channelsToMeasure;                                                                    // array of channel numbers to complete.
        //
        private int targetCurve = -1;                                                                       // the target curve to measure
        //
        private ChannelLocation[] channelLocations;                                                         // array of channel locations.
        //
        private FIRFilter[] filters;                                                                        // filters to apply once detection is complete.
        //
        private bool inCalibrationMode = false;                                                             // whether the system is in calibrate mode.
        //
        private float[] lastGains;                                                                          // the gains generated last time the filters were created, per channel
        //
        private int[] lastDelays;                                                                           // the delays generated last time the filters were created, per channel
        //
        private StatusService statusService = new ProgressReporter();
        //
        private readonly CalibrationData calibrationData = new CalibrationData();
        //
        private int[] crossovers = null;                                                                    // speaker crossovers per channel in zone
        //
        private int positionCount;
        //
        private float accumulatedLevel = 0.0f;
        //
        private int filterSize;                                                                             // the FIR filter size to compute the response
        //
        private bool isLicensed = false;                                                                    // whether the user is licensed to use this product
        //
        private string licensedSerial = null;                                                               // the serial number of the device, for use in verifying license
        //
        private bool filtersDirty;
        //
        private int[][] zoneChannelMap;
        //
        private int currentZone = 0;                                                                        // the zone to measure
        //
        private DeviceCapabilities capabilities;                                                            // the device capabilities
        //
        private int channelCount;                                                                           // the number of channels
        //
        private bool allowTrimShift = false;                                                                // whether the device supports using the SpeakerTrim filters for reference level calibration
        //
        private IMultEQDevice device;                                                                       // object to communicate with the device hardware interface
        //
        private SettingsBase session;
        //
        private MultEqSettings settings;
        //
        private string microphoneName;
        //
        private CrossoverCandidate[][] cutoffTable;
        //
        private float[] filterSlopes;
        //
        private float[] crossoverFrequencies;
        //
        public CompletionCallback OnCompleted;

        #endregion

        /// <summary>
        /// Default Constructor
        /// </summary>
        public CalibrationController()
        {
        }

        /// <summary>
        /// Runs once for the type, before its first use. It fills the four built-in target curve
        /// names that GetTargetCurveNames starts from and passes the executing assembly to
        /// SignatureVerification.c732a12d4ccf3bda6a7bb94c33d2b14ab. It also installs a fresh
        /// ChannelManager as the shared current instance.
        /// </summary>
        static CalibrationController()
        {
            targetCurveNames = new string[] {
                StringTable.LookupString(18653),
                StringTable.LookupString(18662),
                StringTable.LookupString(18713),
                StringTable.LookupString(18764),
            };
            
            SignatureVerification.c732a12d4ccf3bda6a7bb94c33d2b14ab(Assembly.GetExecutingAssembly());
            ChannelManager.CurrentInstance = new ChannelManager();
        }

        #region Public Methods

        /// <summary>
        /// Gets the <see cref="DeviceCapabilities"/> which contains common information about the current device.
        /// </summary>
        /// <value>
        /// The <see cref="DeviceCapabilities"/> describing the current device.
        /// </value>
        /// <remarks>
        /// This is <b>null</b> until <see cref="Initialize"/> has returned successfully.
        /// </remarks>
        public DeviceCapabilities Capabilities
        {
            // channelCount, the size of the filters array and every GetSampleRates and GetTaps
            // lookup in this class come from this object.
            get { return capabilities; }
        }

        /// <summary>
        /// Gets a value that states whether the current device supports calibrating reference level by using the trim filters.
        /// </summary>
        /// <value><c>true</c> if filters are used for reference level calibration, otherwise <c>false</c>.</value>
        internal bool AllowTrimShift
        {
            // Initialize sets this to true and then passes it by reference to
            // device.AllowTrimShiftAdjustment, so the device's answer is the value read here.
            get { return allowTrimShift; }
        }

        /// <summary>
        /// Read-only view of accumulatedLevel. Every assignment in the shown code sets it to zero:
        /// ResetCalibration does, and so does StepBackPosition when the last position is removed.
        /// </summary>
        public float AccumulatedLevel
        {
            get { return accumulatedLevel; }
        }

        /// <summary>
        /// Gets the number of measured positions, starting with 1.
        /// </summary>
        internal int PositionNumber
        {
            get
            {
                // positionCount counts completed positions, so this is the 1-based number of the
                // next position to measure. After two positions it returns 3. ConfirmReset and
                // NeedsRecalibration compare against this value.
                return positionCount + 1;
            }
        }

        /// <summary>
        /// Gets a value that states whether the current license supports measurement.
        /// </summary>
        /// <value><c>true</c> if the device is licensed to measure, otherwise <c>false</c>.</value>
        internal bool IsLicensed
        {
            // Set by CheckLicense, or set to true directly by Initialize when the device needs no
            // licensing. CommitCalibration checks licensedSerial rather than this flag.
            get { return isLicensed; }
        }

        internal bool FiltersDirty
        {
            // Initialize, ResetCalibration and StepBackPosition (when no positions remain) set
            // this to true. RefreshCrossovers overwrites it with session.IsLocked, which can clear
            // it.
            get { return filtersDirty; }
        }

        internal IMultEQDevice Device
        {
            // The device passed to Initialize, which is null before that call. SetMicrophone and
            // every other device call therefore need Initialize first.
            get { return device; }
        }

        /// <summary>
        /// Gets the session settings managed by this instance.
        /// </summary>
        internal IMultEQSettings SessionView
        {
            // session is a single SettingsBase created in Initialize. It is exposed here as
            // IMultEQSettings and in SessionState as IMicrophoneControl, and both views reflect
            // the same object.
            get { return session; }
        }

        /// <summary>
        /// Gets the filter options managed by this instance.
        /// </summary>
        /// <value>
        /// The <see cref="MultEqSettings"/> with the options used for generating filters for the user.
        /// </value>
        internal MultEqSettings Configuration
        {
            // Created in Initialize from the device. The frequency limits, smoothing flag and
            // minimum position count used across this class come from it.
            get { return settings; }
        }

        internal IMicrophoneControl SessionState
        {
            get { return session; }
        }

        /// <summary>
        /// Gets the FIR filter lengths for each channel's filter.
        /// </summary>
        /// <value>
        /// An array of the FIR lengths, where <c>FilterDesignLengths[ch]</c> is the FIR filter size
        /// for channel <c>ch</c>.
        /// </value>
        /// <remarks>
        /// A value of zero indicates that the channel has no filter.
        /// </remarks>
        internal int[] FilterDesignLengths
        {
            get
            {
                // Allocates a new array on every read, with one slot per device channel. A null
                // filter leaves its slot at 0. filters is null until Initialize, so reading this
                // earlier throws.
                int[] lengths = new int[filters.Length];
                for (int ch = 0; ch < filters.Length; ch++)
                {
                    if (filters[ch] != null)
                        lengths[ch] = filters[ch].designLength;
                }

                return lengths;
            }
        }

        /// <summary>
        /// Gets the channel indices for each zone.
        /// </summary>
        /// <value>An array where <c>zones[i]</c> is the array of 0-based indices <c>m</c> of the channels contained within zone <c>i</c>.</value>
        internal int[][] ZoneChannelMap
        {
            get
            {
                // Returns the jagged array given to SetZoneMap as is. Initialize builds a single
                // zone, so index 0 is the only zone unless SetZoneMap is called again.
                return zoneChannelMap;
            }
        }

        /// <summary>
        /// Gets or sets the 0-based zone index to be measured.
        /// </summary>
        /// <value>
        /// The 0-based index of the zone to measure.
        /// </value>
        internal int CurrentZone
        {
            get
            {
                return currentZone;
            }
            set
            {
                // The index is stored without a range check. The zoneChannelMap lookup below
                // throws IndexOutOfRangeException for an index outside the map, and settings must
                // exist, so Initialize must have run.
                currentZone = value;

                // With smoothing, channels are measured in the zone's own order. Otherwise
                // ChannelSorter reorders them using their locations, so positions in
                // channelsToMeasure and in ActiveChannels may differ.
                if (settings.UseSmoothing)
                    channelsToMeasure = zoneChannelMap[currentZone];
                else
                    channelsToMeasure = ChannelSorter.SortChannels
                        (zoneChannelMap[currentZone], channelLocations);

                // The session gets the same ordered list. CommitCalibration assigns it again
                // before committing filters.
                session.ZoneConfig = channelsToMeasure;
            }
        }

        internal int[] ActiveChannels
        {
            // The zone's channels in map order, unsorted. Crossovers, cutoff protection and
            // transfers are indexed by position in this array.
            get { return zoneChannelMap[currentZone]; }
        }

        internal IEnumerable<int> ValidActiveChannels
        {
            get
            {
                int[] channels = ActiveChannels;
                // Where is deferred, so the measured test runs when the caller enumerates the
                // sequence. The channel array itself is captured now.
                return channels.Where(channel => ChannelMeasurements.IsMeasured(channel));
            }
        }

        internal ChannelLocation[] ChannelLocations
        {
            get { return channelLocations; }
        }

        internal string[] ChannelLocationNames
        {
            // Names each location through GetChannelName, so session labels take precedence over
            // built-in names. The result is parallel to ChannelLocations.
            get { return channelLocations.Select(location => GetChannelName(location)).ToArray(); }
        }

        internal Win32Error ValidateCrossovers(float[][] responses, ArrayList[] candidates, int[] channels, int count, int[] results, float[] levels)
        {
            // Delegates to device.CheckCrossoverConfiguration, adding the stored channelLocations.
            // The device's return value is passed back unchanged.
            return device.CheckCrossoverConfiguration(responses, candidates, channels, count, channelLocations, results, levels);
        }

        /// <summary>
        /// Builds a display name in two steps. First a base name is picked from the direction and
        /// role bits, then an optional suffix is picked from the speaker-group bits. For example,
        /// LEFT|FRONT|SPEAKER_A masks to LEFT|FRONT in the first switch and to SPEAKER_A in the
        /// second. The result is the LEFT|FRONT name plus the SPEAKER_A suffix.
        /// </summary>
        internal static string DescribeChannelLocation(ChannelLocation location)
        {
            string name;

            // Only these bits decide the base name. A combination not listed falls to the default
            // lookup.
            switch (location & (ChannelLocation.LEFT | ChannelLocation.CENTER | ChannelLocation.RIGHT | ChannelLocation.FRONT |
                ChannelLocation.SURROUND | ChannelLocation.BACK | ChannelLocation.LOC_SUBWOOFER | ChannelLocation.LFE | ChannelLocation.MAIN))
            {
                case ChannelLocation.POSITION_UNUSED:
                    name = StringTable.LookupString(10491);
                    break;
                case ChannelLocation.LEFT | ChannelLocation.FRONT:
                    name = StringTable.LookupString(9368);
                    break;
                case ChannelLocation.CENTER | ChannelLocation.FRONT:
                    name = StringTable.LookupString(9412);
                    break;
                case ChannelLocation.LEFT | ChannelLocation.CENTER | ChannelLocation.FRONT:
                    name = StringTable.LookupString(10500);
                    break;
                case ChannelLocation.RIGHT | ChannelLocation.FRONT:
                    name = StringTable.LookupString(9389);
                    break;
                case ChannelLocation.CENTER | ChannelLocation.RIGHT | ChannelLocation.FRONT:
                    name = StringTable.LookupString(10523);
                    break;
                case ChannelLocation.LEFT | ChannelLocation.SURROUND:
                    name = StringTable.LookupString(9444);
                    break;
                case ChannelLocation.RIGHT | ChannelLocation.SURROUND:
                    name = StringTable.LookupString(9471);
                    break;
                case ChannelLocation.LEFT | ChannelLocation.FRONT | ChannelLocation.SURROUND:
                    name = StringTable.LookupString(10548);
                    break;
                case ChannelLocation.RIGHT | ChannelLocation.FRONT | ChannelLocation.SURROUND:
                    name = StringTable.LookupString(10567);
                    break;
                case ChannelLocation.LEFT | ChannelLocation.BACK:
                    name = StringTable.LookupString(10252);
                    break;
                case ChannelLocation.RIGHT | ChannelLocation.BACK:
                    name = StringTable.LookupString(10271);
                    break;
                case ChannelLocation.LOC_SUBWOOFER:
                    name = StringTable.LookupString(9425);
                    break;
                case ChannelLocation.CENTER_BACK:
                    name = StringTable.LookupString(10292);
                    break;
                case ChannelLocation.LEFT | ChannelLocation.LOC_SUBWOOFER:
                    name = StringTable.LookupString(10315);
                    break;
                case ChannelLocation.RIGHT | ChannelLocation.LOC_SUBWOOFER:
                    name = StringTable.LookupString(10344);
                    break;
                case ChannelLocation.FRONT | ChannelLocation.LOC_SUBWOOFER:
                    name = StringTable.LookupString(10375);
                    break;
                case ChannelLocation.BACK | ChannelLocation.LOC_SUBWOOFER:
                    name = StringTable.LookupString(10406);
                    break;
                case ChannelLocation.LOC_SUBWOOFER | ChannelLocation.LFE:
                    name = StringTable.LookupString(10435);
                    break;
                case ChannelLocation.LOC_SUBWOOFER | ChannelLocation.MAIN:
                    name = StringTable.LookupString(10462);
                    break;
                default:
                    name = StringTable.LookupString(10588);
                    break;
            }

            // The second mask keeps the group bits plus SURROUND and LOC_SUBWOOFER. SURROUND with
            // group A or B gets the same suffix as A or B alone, while LOC_SUBWOOFER with a group
            // picks a separate suffix. Any other combination returns the base name alone.
            switch (location & (ChannelLocation.SPEAKER_A | ChannelLocation.SPEAKER_B | ChannelLocation.SURROUND | ChannelLocation.LOC_SUBWOOFER))
            {
                case ChannelLocation.SPEAKER_A | ChannelLocation.LOC_SUBWOOFER:
                    return name + StringTable.LookupString(10619);
                case ChannelLocation.SPEAKER_B | ChannelLocation.LOC_SUBWOOFER:
                    return name + StringTable.LookupString(10624);
                case ChannelLocation.SPEAKER_A | ChannelLocation.SPEAKER_B | ChannelLocation.LOC_SUBWOOFER:
                    return name + StringTable.LookupString(10629);
                case ChannelLocation.SPEAKER_A:
                case ChannelLocation.SPEAKER_A | ChannelLocation.SURROUND:
                    return name + StringTable.LookupString(10634);
                case ChannelLocation.SPEAKER_B:
                case ChannelLocation.SPEAKER_B | ChannelLocation.SURROUND:
                    return name + StringTable.LookupString(10639);
                case ChannelLocation.SPEAKER_C:
                    return name + StringTable.LookupString(10644);
                case ChannelLocation.SPEAKER_A | ChannelLocation.SPEAKER_B | ChannelLocation.SURROUND:
                    return name + StringTable.LookupString(10649);
                default:
                    return name;
            }
        }

        /// <summary>
        /// Clears every measured position in ChannelMeasurements and in the session and returns the
        /// controller to position zero, so PositionNumber reads 1 again. Filters are flagged dirty.
        /// </summary>
        internal void ResetCalibration()
        {
            ChannelMeasurements.ResetCalibration();
            filtersDirty = true;
            positionCount = 0;
            accumulatedLevel = 0f;
            session.ResetMeasurements();
        }

        /// <summary>
        /// Does nothing unless the session is measuring. Otherwise the profile name is passed
        /// through the formatter from settings.ExtraOptions, together with this controller and
        /// filterSize. filtersDirty is then overwritten with session.IsLocked, which can clear a
        /// flag set earlier.
        /// </summary>
        internal void RefreshCrossovers()
        {
            if (!session.IsMeasuring)
            {
                return;
            }

            IMessageFormatter formatter = settings.ExtraOptions;
            settings.ProfileName = formatter.FormatMessage(this, settings.ProfileName, filterSize);
            filtersDirty = session.IsLocked;
        }

        /// <summary>
        /// Runs only when the session's advanced mode is on. The formatter receives the saved
        /// offsets and positions only if both the normalized levels from Initialize and the
        /// session's current arrays exist. Otherwise it receives a null dictionary.
        /// </summary>
        internal void RebuildTargetConfig()
        {
            if (!session.EnableAdvanced)
            {
                return;
            }

            IMessageFormatter formatter = settings.ExtraOptions;
            Dictionary<string, object> values = null;

            if (lastGains != null && lastDelays != null)
            {
                float[] offsets = session.Offsets;
                int[] positions = session.Positions;

                if (offsets != null && positions != null)
                {
                    values = new Dictionary<string, object>();
                    // These are the same string-table keys that SaveLevelConfig uses with
                    // device.SetConfigValue.
                    values[StringTable.LookupString(934)] = offsets;
                    values[StringTable.LookupString(977)] = positions;
                }
            }

            // Formats with positionCount, the active zone's channels and all channel locations.
            // The result replaces the profile name.
            settings.ProfileName = formatter.FormatTable(positionCount, ActiveChannels, channelLocations, values, settings.ProfileName, filterSize);
        }

        /// <summary>
        /// Stores the name that GetSelectedMicrophone and RunSpeakerDetection's measurement calls
        /// use as a file-name prefix, then passes the index to the device. Device is null before
        /// Initialize.
        /// </summary>
        internal void SetMicrophone(string name, int index)
        {
            microphoneName = name;
            Device.SetSelectedMic(index);
        }

        internal LantenoMic GetSelectedMicrophone()
        {
            // Returns the first library entry whose file name starts with the stored name, or null
            // when none match. If no name has been set, StartsWith throws ArgumentNullException.
            return MicrophoneStorage.MicrophoneLibrary.Microphones.FirstOrDefault(mic => mic.FileName.StartsWith(microphoneName));
        }

        /// <summary>
        /// These values are stored only in calibrationData, which SaveCalibrationArchive
        /// serializes. Nothing else in the controller reads them.
        /// </summary>
        internal void SetRoomSize(int area, int height)
        {
            calibrationData.roomInfo.area = area;
            calibrationData.roomInfo.height = height;
        }

        /// <summary>
        /// Copies each text into calibrationData.equipmentInfo for the archive. The back-speaker
        /// text goes into the field named backSpeakersText.
        /// </summary>
        internal void SetEquipmentInfo(string source, string prepro, string amplifier, string mainSpeakers, string centerSpeakers,
            string subSpeakers, string surroundSpeakers, string backSpeakers, string heightSpeakers, string wideSpeakers)
        {
            calibrationData.equipmentInfo.source = source;
            calibrationData.equipmentInfo.prepro = prepro;
            calibrationData.equipmentInfo.amplifier = amplifier;
            calibrationData.equipmentInfo.mainSpeakers = mainSpeakers;
            calibrationData.equipmentInfo.centerSpeakers = centerSpeakers;
            calibrationData.equipmentInfo.subSpeakers = subSpeakers;
            calibrationData.equipmentInfo.surroundSpeakers = surroundSpeakers;
            calibrationData.equipmentInfo.backSpeakersText = backSpeakers;
            calibrationData.equipmentInfo.heightSpeakers = heightSpeakers;
            calibrationData.equipmentInfo.wideSpeakers = wideSpeakers;
        }

        internal void SetCustomerInfo(string customerText, string techName)
        {
            calibrationData.customerText = customerText;
            calibrationData.techName = techName;
        }

        /// <summary>
        /// Returns whatever SetCustomerInfo last stored in calibrationData.
        /// </summary>
        internal void GetCustomerInfo(ref string customerText, ref string techName)
        {
            customerText = calibrationData.customerText;
            techName = calibrationData.techName;
        }

        /// <summary>
        /// Exports only when settings allow it. Names are built for every channel location, while
        /// filters are exported for the measuring-order list channelsToMeasure. Any exception is
        /// shown in a message box and not rethrown, so callers get no failure signal.
        /// </summary>
        internal void ExportFilters(string path)
        {
            try
            {
                if (settings.CanSaveFilters())
                {
                    int count = channelLocations.Length;
                    string[] names = new string[count];
                    for (int i = 0; i < count; i++)
                    {
                        names[i] = GetChannelName(channelLocations[i]);
                    }

                    FilterExporter.SaveFilters(filters, channelsToMeasure, names, path, settings.Device);
                }
            }
            catch (System.Exception e)
            {
                MessageBoxResult foo = MessageBoxHelper.Show(StringTable.LookupString(10662) + e.ToString(), errorCaption);
            }
        }

        /// <summary>
        /// A null service is replaced by a new ProgressReporter, so the field stays non-null. The
        /// session receives the same instance. This reads session, so Initialize must come first.
        /// </summary>
        internal void SetStatusService(StatusService service)
        {
            StatusService newService = service;

            if (service == null)
            {
                newService = new ProgressReporter();
            }

            this.statusService = newService;
            session.SetStatusService(statusService);
        }

        /// <summary>
        /// Replaces the zone map and locations together, then reassigns CurrentZone through its
        /// setter so channelsToMeasure and session.ZoneConfig are rebuilt. The current zone is
        /// clamped to the last zone: with 3 zones and currentZone 5 it becomes 2. An empty zones
        /// array gives -1, and the setter's lookup then throws. The return value is always true.
        /// </summary>
        internal bool SetZoneMap(int[][] zones, ChannelLocation[] locations)
        {
            zoneChannelMap = zones;
            channelLocations = locations;
            CurrentZone = System.Math.Min(zones.Length - 1, CurrentZone);
            return true;
        }

        /// <summary>
        /// Shorthand for the two-argument form with a null owner.
        /// </summary>
        internal bool ConfirmReset(bool confirm)
        {
            return ConfirmReset(confirm, null);
        }

        /// <summary>
        /// Acts only when at least one position has been measured, that is when PositionNumber is
        /// above 1. With confirm, the user is asked: any answer but Yes returns false and keeps the
        /// data, and Yes resets everything. Without confirm, the device is reinitialized but
        /// measurements are kept. Every other path returns true.
        /// </summary>
        internal bool ConfirmReset(bool confirm, System.Windows.Forms.Form owner)
        {
            if (PositionNumber > 1)
            {
                if (confirm)
                {
                    MessageBoxResult result = MessageBoxHelper.Show(StringTable.LookupString(10787), StringTable.LookupString(10953),
                        MessageBoxButton.YesNo, MessageBoxImage.Exclamation);

                    if (result != MessageBoxResult.Yes)
                    {
                        return false;
                    }

                    ResetCalibration();
                }
                else
                {
                    bool reinitialized = device.Reinitialize();
                }
            }

            return true;
        }

        /// <summary>
        /// Gets license text from the delegate, parses it, and accepts it only if the issue date is
        /// not in the future, the expiry is not past and the license matches the serial. The result
        /// starts as e_FAIL and each path replaces it with one specific code. A null answer from
        /// the delegate means the user cancelled; that returns at once and skips the licensedSerial
        /// update below. With no delegate, Parse receives null.
        /// </summary>
        private Win32Error CheckLicense(string serial, SerialProvider requestDelegate)
        {
            Win32Error result = Win32Error.e_FAIL;

            try
            {
                string licenseText = null;

                if (requestDelegate != null)
                {
                    licenseText = requestDelegate(serial);

                    if (licenseText == null)
                    {
                        return Win32Error.e_LANTENO_CANCELLED;
                    }
                }

                LicenseInfo license = LicenseInfo.Parse(licenseText);
                DateTime now = DateTime.UtcNow;

                // The issue date is compared with UTC now, and the expiry goes through
                // ExpiryChecker. Both must pass before the serial is matched, so an expired
                // license reports e_LANTENO_LICENSE_EXPIRED even when the serial would also
                // mismatch.
                if (license.IssueDate <= now && !ExpiryChecker.IsPastDate(license.ExpiryDate))
                {
                    isLicensed = license.Matches(serial);

                    if (isLicensed)
                    {
                        result = Win32Error.s_OK;
                    }
                    else
                    {
                        result = Win32Error.e_LANTENO_LICENSE_MISMATCH;
                    }
                }
                else
                {
                    isLicensed = false;
                    result = Win32Error.e_LANTENO_LICENSE_EXPIRED;
                }
            }
            catch (System.Exception e)
            {
                // Exceptions from parsing or checking are logged and then mapped. A message that
                // starts with the string-table prefix becomes e_LANTENO_SYSTEM_TIME, and anything
                // else becomes e_LANTENO_BAD_LICENSE. An exception thrown by LogException itself
                // leaves this method.
                LogException(e, StringTable.LookupString(10974));

                if (e.Message.StartsWith(StringTable.LookupString(11009)))
                {
                    result = Win32Error.e_LANTENO_SYSTEM_TIME;
                }
                else
                {
                    result = Win32Error.e_LANTENO_BAD_LICENSE;
                }

                isLicensed = false;
            }

            // licensedSerial holds the serial only on success. CommitCalibration later refuses to
            // proceed when the connected device's serial differs from it.
            if (isLicensed)
            {
                licensedSerial = serial;
            }
            else
            {
                licensedSerial = null;
            }

            return result;
        }

        /// <summary>
        /// Collects the exception's text and then each inner exception's text, joined by a
        /// string-table separator and followed by another table entry. The text is written through
        /// a keyed write stream that SecureSerializer builds over a new file. Exceptions from
        /// creating or writing the file are not caught here and reach the caller.
        /// </summary>
        public static void LogException(System.Exception exception, string path)
        {
            StringBuilder text = new StringBuilder();
            text.Append(exception.ToString());

            // Inner exceptions are appended outermost first, each after the separator.
            while (exception.InnerException != null)
            {
                exception = exception.InnerException;
                text.Append(StringTable.LookupString(11042));
                text.Append(exception.ToString());
            }

            text.Append(StringTable.LookupString(6398));
            // The file name comes from the hidden string table, which reads blank here: with no
            // name there is no file to write, and the caller's result stands.
            if (path.Length == 0)
            {
                return;
            }
            StreamWriter writer = null;

            try
            {
                // FileMode.Create truncates an existing file, so each call replaces the previous
                // log at that path.
                Stream stream = new FileStream(path, FileMode.Create);
                stream = SecureSerializer.CreateKeyedWriteStream(stream);
                writer = new StreamWriter(stream);
                writer.Write(text.ToString());
            }
            finally
            {
                // Closing the writer also closes the streams beneath it.
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Prepares a measurement, configuring the device and its dependencies.
        /// </summary>
        /// <param name="newDevice">an instance of <see cref="IMultEQDevice"/> to communicate with the device hardware.</param>
        /// <param name="requestDelegate">A delegate to receive the license string at runtime. May be <c>null</c>.</param>
        /// <returns>An error condition, or <see cref="Win32Error.s_OK"/>.</returns>
        internal Win32Error Initialize(IMultEQDevice newDevice, SerialProvider requestDelegate)
        {
            // Every later call depends on these fields. Calling Initialize again replaces the
            // device, session and settings and discards the filters and crossovers.
            device = newDevice;
            session = new SettingsBase(newDevice);
            // Marks calibration mode as active so that ExitCalibration will call
            // device.ExitCalibrationMode. The device is not asked to enter the mode here.
            inCalibrationMode = true;
            filtersDirty = true;
            // Defaults to true. The device can change it through the ref argument of
            // AllowTrimShiftAdjustment further down.
            allowTrimShift = true;
            // filterSize is the session's impulse length. It sizes the per-position sample records
            // and the tap buffer written to the archive.
            filterSize = session.ImpulseLength;
            settings = new MultEqSettings(device);
            filterSlopes = settings.FilterSlopes;
            crossoverFrequencies = settings.CrossoverFrequencies;

            capabilities = device.GetDeviceCapabilities();

            // One FIR slot per device channel, all null until RebuildFilters runs. crossovers is
            // cleared, so ApplyCutoffs must run before anything reads it.
            channelCount = capabilities.numChannels;
            filters = new FIRFilter[channelCount];
            crossovers = null;

            Win32Error err = Win32Error.s_OK;

            // If the license fails, calibration mode is left without saving. The method still
            // builds zones and trim settings before returning the error code.
            if (device.GetRequiresLicensing())
            {
                string serial = device.GetSerialNumber();
                isLicensed = false;
                err = CheckLicense(serial, requestDelegate);
                if (err != Win32Error.s_OK)
                {
                    ExitCalibration(false);
                }
            }
            else
                isLicensed = true;

            // Saved gains and delays are loaded and normalized only when the license check passed
            // or was not needed.
            if (err == Win32Error.s_OK)
                NormalizeSavedLevels();

            // Builds a single zone, index 0. It holds each channel that has info and either lists
            // no supported zones or lists zone 0. For infos [A with zones null, null, B with zones
            // {1}, C with zones {0,1}] the zone is [0, 3].
            int[][] zones = new int[][] { capabilities.channelInfos
                .Select((info, index) => info == null ||
                    info.supportedZones != null &&
                    !info.supportedZones.Contains(0) ? -1 : index)
                    .Where(channel => channel != -1).ToArray() };
            // One location per device channel: POSITION_UNUSED for missing info, otherwise the
            // first supported location. Every supportedLocations array that is present must be
            // non-empty.
            ChannelLocation[] locations = capabilities.channelInfos
                .Select(info => info == null ? ChannelLocation.POSITION_UNUSED :
                    info.supportedLocations[0]).ToArray();
            bool zoneOk = SetZoneMap(zones, locations);

            CurrentZone = 0;

            // The boost and cut limits are static on BoostCutFilter, so they apply to every filter
            // designed afterwards, whichever controller designs it.
            BoostCutFilter.BoostLimit = device.GetMaximumFilterGain();
            BoostCutFilter.CutLimit = device.GetMaximumFilterCut();

            bool singlePointTrimAdjust = false, noTrimAdjust = false;
            // The device fills the three ref flags and returns whether trim adjustment is
            // supported. allowTrimShift keeps whatever the device leaves in it.
            bool trimAdjustSupported = device.AllowTrimShiftAdjustment(
                ref allowTrimShift,
                ref singlePointTrimAdjust,
                ref noTrimAdjust);

            // Trim adjustment is enabled unless the device set noTrimAdjust. The reference is
            // channel 0's level from settings, a fixed -20 is passed alongside, and the device's
            // trim minimum and maximum bound the range.
            ChannelMeasurements.ConfigureTrim(!noTrimAdjust,
                settings.GetChannelLevel(0), -20f,
                trimAdjustSupported, device.GetTrimMin(), device.GetTrimMax());

            return err;
        }

        /// <summary>
        /// Loads the session's saved per-channel gains and delays and rebases them: gains so the
        /// loudest is 0, delays so the earliest is 0. Gains {-2, 1, 0} become {-3, 0, -1}, and
        /// delays {5, 3, 7} become {2, 0, 4}. The arrays are changed in place.
        /// </summary>
        private void NormalizeSavedLevels()
        {
            lastGains = session.Offsets;
            lastDelays = null;

            if (lastGains != null)
            {
                lastDelays = session.Positions;
                int count = lastGains.Length;

                if (lastDelays == null || lastDelays.Length != count)
                {
                    // lastDelays can stay set here. Later code tests both arrays, so clearing
                    // lastGains alone makes the saved levels count as absent.
                    lastGains = null;
                    return;
                }

                // Starting from float.MinValue means any real gain replaces it on the first
                // comparison.
                float maxGain = float.MinValue;
                for (int i = 0; i < count; i++)
                {
                    float gain = lastGains[i];
                    if (gain > maxGain)
                    {
                        maxGain = gain;
                    }
                }

                for (int i = 0; i < count; i++)
                {
                    lastGains[i] -= maxGain;
                }

                // Same approach for delays, starting from int.MaxValue.
                int minDelay = int.MaxValue;
                for (int i = 0; i < count; i++)
                {
                    int delay = lastDelays[i];
                    if (delay < minDelay)
                    {
                        minDelay = delay;
                    }
                }

                for (int i = 0; i < count; i++)
                {
                    lastDelays[i] -= minDelay;
                }
            }
        }

        /// <summary>
        /// Writes gain and delay arrays to the device under the two string-table keys. The new
        /// arrays are written only when saved levels exist and both new arrays match their lengths;
        /// otherwise the normalized saved arrays are written back. Nothing is written without a
        /// device or saved levels. Clone passes copies, so later edits to these arrays do not reach
        /// what the device received.
        /// </summary>
        internal void SaveLevelConfig(float[] gains, int[] delays)
        {
            if (device != null)
            {
                if (lastGains != null && lastDelays != null)
                {
                    if (gains != null && delays != null && gains.Length == lastGains.Length && delays.Length == lastDelays.Length)
                    {
                        device.SetConfigValue(StringTable.LookupString(934), (float[])gains.Clone());
                        device.SetConfigValue(StringTable.LookupString(977), (int[])delays.Clone());
                        return;
                    }

                    device.SetConfigValue(StringTable.LookupString(934), (float[])lastGains.Clone());
                    device.SetConfigValue(StringTable.LookupString(977), (int[])lastDelays.Clone());
                }
            }
        }

        /// <summary>
        /// True once positionCount reaches settings.MinimumPositions, or whenever the session is
        /// locked. With a minimum of 3, it turns true after the third position, when PositionNumber
        /// is 4.
        /// </summary>
        internal bool NeedsRecalibration()
        {
            return PositionNumber > settings.MinimumPositions || session.IsLocked;
        }

        /// <summary>
        /// Adds one externally supplied measurement for a channel and position. It uses a fixed
        /// system delay of 128, the microphone whose file name equals a fixed string-table name, a
        /// level offset of 0 and status 0. positionCount never shrinks here: it becomes the larger
        /// of its value and position + 1, so adding position 4 when 2 positions exist makes it 5.
        /// </summary>
        internal void RunCalibrationStep(float[] values, int position, int channel, VSpeakerType speakerType)
        {
            int measurementStatus = 0;

            ChannelMeasurements.AddMeasurement(values, channel, position, speakerType, 128, session.SampleRate,
                MicrophoneStorage.MicrophoneLibrary.Microphones.FirstOrDefault(mic => mic.FileName.Equals(StringTable.LookupString(18626))),
                device.GetCustomNoiseProfile(speakerType), session.AdcLineup, 0f, session.BypassCut, measurementStatus);

            positionCount = System.Math.Max(positionCount, position + 1);
        }

        /// <summary>
        /// The flag prevents calling device.ExitCalibrationMode twice. save is passed through:
        /// CommitCalibration passes true, while Initialize and TransferFilters pass false.
        /// </summary>
        internal void ExitCalibration(bool save)
        {
            if (inCalibrationMode)
            {
                device.ExitCalibrationMode(save);
                inCalibrationMode = false;
            }
        }

        /// <summary>
        /// Re-enters only when the flag shows calibration mode was left. The device's answer
        /// becomes the flag, so a failed re-entry is tried again on the next call.
        /// </summary>
        internal bool EnsureCalibrationMode()
        {
            if (!inCalibrationMode)
            {
                inCalibrationMode = device.ReenterCalibrationMode();
            }

            return inCalibrationMode;
        }

        /// <summary>
        /// Starts with the four built-in names, lets the device extend or change the list in place,
        /// then copies the result. Any non-string entry the device leaves comes out as null through
        /// the as cast.
        /// </summary>
        internal string[] GetTargetCurveNames()
        {
            ArrayList names = new ArrayList();

            for (int i = 0; i < targetCurveNames.Length; i++)
            {
                names.Add(targetCurveNames[i]);
            }

            device.GetTargetCurves(names);
            string[] result = new string[names.Count];

            for (int i = 0; i < names.Count; i++)
            {
                result[i] = names[i] as string;
            }

            return result;
        }

        /// <summary>
        /// Removes the most recent position: with 3 positions, index 2 is removed and the count
        /// becomes 2.
        /// </summary>
        internal void StepBackPosition()
        {
            if (positionCount > 0)
            {
                positionCount--;
                ChannelMeasurements.RemovePosition(positionCount);
            }

            // Once no positions remain, the level, the dirty flag and the session measurements are
            // reset. ChannelMeasurements.ResetCalibration is not called here. This block also runs
            // when the count was already zero.
            if (positionCount == 0)
            {
                accumulatedLevel = 0f;
                filtersDirty = true;
                bool reset = session.ResetMeasurements();
            }
        }

        /// <summary>
        /// Default view: smoothing of one third (0.33333334), the channel's designed filter
        /// applied, normalized output, the target frequency range and no reference curve.
        /// </summary>
        internal void TransferFilterResponse(float[] input, float[] magnitude, float[] phase, float[] groupDelay,
            int channel, int position, ref int sampleRate)
        {
            TransferFilterResponse(input, magnitude, phase, groupDelay, null, channel, position, ref sampleRate, 0.33333334f, true, true, false);
        }

        /// <summary>
        /// Fills the magnitude, phase and group delay arrays for one channel and position. With
        /// useFilter and a designed filter, the response goes through that filter. With no filter
        /// but raw input, the bare measurement is used. With neither, whichever output arrays are
        /// given are zeroed. fullRange selects settings.MinimumFrequency to MaximumFrequency;
        /// otherwise the target range is used.
        /// </summary>
        internal void TransferFilterResponse(float[] input, float[] magnitude, float[] phase, float[] groupDelay, float[] reference,
            int channel, int position, ref int sampleRate, float smoothing, bool useFilter, bool normalize, bool fullRange)
        {
            FIRFilter filter = null;

            if (useFilter)
            {
                filter = filters[channel];
            }

            float minFrequency, maxFrequency;

            if (fullRange)
            {
                minFrequency = settings.MinimumFrequency;
                maxFrequency = settings.MaximumFrequency;
            }
            else
            {
                minFrequency = settings.MinimumTargetFrequency;
                maxFrequency = settings.MaximumTargetFrequency;
            }

            if (filter != null)
            {
                // On multirate devices with band lengths for the channel, the filter is split into
                // stages and recombined into a single tap set. The displayed response then comes
                // from the staged design, and the copied metadata keeps the offset, rate and curve
                // index.
                if (capabilities.usesMrate3)
                {
                    int[][] bandLengths = session.BandLengths;

                    // Multirate devices require band lengths. Without them, an ArgumentException
                    // with a string-table message is thrown.
                    if (bandLengths == null)
                    {
                        throw new System.ArgumentException(StringTable.LookupString(11091));
                    }

                    if (bandLengths[channel] != null)
                    {
                        ILoudspeakerAnalyzer analyzer = MrateConfigFactory.SelectConfig(session.Mrate3Choice);
                        // The stage configuration is looked up at a fixed 48000 Hz here, while
                        // MergeMultirateFilters uses each filter's own sample rate.
                        bool[] measured = MrateConfigFactory.GetActiveChannels(channel, ChannelMeasurements.GetSpeakerType(channel), 48000f,
                            analyzer, device, settings.Device);
                        float[][] stageFilters = MrateConfigFactory.GetChannelFilters(channel, ChannelMeasurements.GetSpeakerType(channel), 48000f,
                            analyzer, device, settings.Device);
                        // One cut per boundary between bands, so 3 band lengths give 2 cuts. The
                        // same array is passed to both the stage design and the recombination.
                        int[] cuts = new int[bandLengths[channel].Length - 1];
                        float[][] combined = FirDesigner.DesignStageFilters(filter, bandLengths[channel], stageFilters, measured, cuts);

                        // A null design is reported as an exception rather than falling back to
                        // the unstaged filter.
                        if (combined == null)
                        {
                            throw new System.ArgumentException(StringTable.LookupString(11162));
                        }

                        float[] taps = FirDesigner.ReverseFilterChain(combined, stageFilters, cuts);
                        filter = new FIRFilter()
                        {
                            taps = taps,
                            designLength = filter.designLength,
                            offset = filter.offset,
                            sampleRate = filter.sampleRate,
                            targetCurveIndex = filter.targetCurveIndex
                        };
                    }
                }

                // The caller's sampleRate is set to the filter's rate and then to 48000 after
                // ApplyFilters, so on this path the caller receives 48000.
                sampleRate = filter.sampleRate;
                // The level passed is BypassCut minus the filter offset, plus the ADC lineup
                // divided by 1.5 and converted to dB. A lineup of 1.5 gives 0 dB, so the level is
                // BypassCut minus the offset. The system delay is converted from samples to
                // milliseconds at the session rate.
                ResponseFilter.ApplyFilters(input, magnitude, phase, groupDelay, reference, channel, position, filter.sampleRate,
                    AudioMath.SamplesToMilliseconds(session.SystemDelay, session.SampleRate), filter.offset,
                    session.BypassCut - filter.offset + AudioMath.LinearToDecibels(session.AdcLineup / 1.5f),
                    smoothing, minFrequency, maxFrequency, normalize, fullRange);
                sampleRate = 48000;
                return;
            }

            if (input != null)
            {
                // Unfiltered path: session sample rate, zero offset and zero level. sampleRate is
                // left as the caller passed it.
                ResponseFilter.ApplyFilters(input, magnitude, phase, groupDelay, reference, channel, position, session.SampleRate,
                    AudioMath.SamplesToMilliseconds(session.SystemDelay, session.SampleRate), 0f, 0f,
                    smoothing, minFrequency, maxFrequency, normalize, fullRange);
                return;
            }

            // With no filter and no input, the outputs are cleared rather than left holding old
            // data.
            if (magnitude != null)
            {
                for (int i = 0; i < magnitude.Length; i++)
                {
                    magnitude[i] = 0f;
                }
            }

            if (phase != null)
            {
                for (int i = 0; i < phase.Length; i++)
                {
                    phase[i] = 0f;
                }
            }

            if (groupDelay != null)
            {
                for (int i = 0; i < groupDelay.Length; i++)
                {
                    groupDelay[i] = 0f;
                }
            }
        }

        /// <summary>
        /// Copies detected types into a channelCount array, mapping every type other than
        /// subwoofer, large, small or undetected to undetected, and asks the device to check them
        /// against the channel locations. RunSpeakerDetection treats the device's result as a
        /// crossover array, and a non-empty result turns off one-shot mode. detectedTypes must hold
        /// at least channelCount entries.
        /// </summary>
        private int[] CheckDetectionResults(VSpeakerType[] detectedTypes)
        {
            VSpeakerType[] types = new VSpeakerType[channelCount];
            types[0] = VSpeakerType.SPEAKER_LARGE;

            for (int ch = 0; ch < channelCount; ch++)
            {
                switch (detectedTypes[ch])
                {
                    case VSpeakerType.SUBWOOFER:
                        types[ch] = VSpeakerType.SUBWOOFER;
                        break;
                    case VSpeakerType.SPEAKER_LARGE:
                        types[ch] = VSpeakerType.SPEAKER_LARGE;
                        break;
                    case VSpeakerType.SPEAKER_SMALL:
                        types[ch] = VSpeakerType.SPEAKER_SMALL;
                        break;
                    case VSpeakerType.SPEAKER_UNDETECTED:
                        types[ch] = VSpeakerType.SPEAKER_UNDETECTED;
                        break;
                    default:
                        types[ch] = VSpeakerType.SPEAKER_UNDETECTED;
                        break;
                }
            }

            return device.CheckDetectionResults(types, channelLocations);
        }

        /// <summary>
        /// True when every entry is SPEAKER_UNDETECTED. It is also true for an empty array, since
        /// Any is then false.
        /// </summary>
        private bool NoSpeakersDetected(VSpeakerType[] detectedTypes)
        {
            return !detectedTypes.Any(type => type != VSpeakerType.SPEAKER_UNDETECTED);
        }
        
        /// <summary>
        /// Launches a raw auto calibration. <see cref="Initialize"/> must be called first.
        /// </summary>
        /// <remarks>
        /// This function blocks until the measurement is complete or cancelled. For this reason,
        /// the caller will generally want to invoke this function on a background thread to avoid
        /// freezing the UI.
        /// </remarks>
        internal void RunSpeakerDetection()
        {
            // status, cherr and cherr2 are indexed by position i in channelsToMeasure, while
            // detected and dtypes are indexed by channel number. All of them rely on
            // ActiveChannels and channelsToMeasure having the same length.
            int[] status = new int[ActiveChannels.Length];

            // If calibration mode cannot be entered, nothing is measured, but OnCompleted still
            // fires at the end.
            if (EnsureCalibrationMode())
            {
                // oneShot starts true when the device does not use strict configuration. On a
                // later position, a polarity, delay or no-speaker result turns it off, and so does
                // a non-empty crossover result. It decides which error dialog is shown.
                bool oneShot = !device.GetUseStrictConfiguration();
                // Each impulse buffer read in the second loop has the session's impulse length.
                int fsample = session.ImpulseLength;
                
                VSpeakerType[] detected = new VSpeakerType[channelCount];
                VSpeakerType[] dtypes = new VSpeakerType[channelCount];
                Win32Error[] cherr = new Win32Error[ActiveChannels.Length];
                Win32Error[] cherr2 = new Win32Error[channelsToMeasure.Length];
                Win32Error err = Win32Error.s_OK;
                bool foundSpeaker = false;

                // First loop: measure each channel in order, stopping after the first error that
                // the switch below does not absorb.
                for (int i = 0; i < channelsToMeasure.Length && err == Win32Error.s_OK; i++)
                {
                    VSpeakerType dtype = ChannelMeasurements.GetSpeakerType(channelsToMeasure[i]);

                    // On later positions, a channel whose stored type is 0 is skipped. It is
                    // marked e_LANTENO_SKIP_CHANNEL, which the report and read loops leave out.
                    if (positionCount > 0 && dtype == 0)
                    {
                        cherr[i] = Win32Error.e_LANTENO_SKIP_CHANNEL;
                        if (statusService != null)
                            statusService.NextChannel();
                        continue;
                    }

                    if (statusService != null)
                    {
                        string clocstr = GetChannelName(channelLocations[channelsToMeasure[i]]);
                        statusService.SetStatusText(StringTable.LookupString(11265) + clocstr + StringTable.LookupString(11286));
                    }

                    cherr2[i] = Win32Error.s_OK;
                    // The last argument is true only for the final channel in the measuring order.
                    cherr[i] = session.MeasureChannel(ref dtype, channelsToMeasure[i], i == channelsToMeasure.Length - 1);

                    // On the first position only, the detected type must fit the location. A
                    // location with LOC_SUBWOOFER must come back as SUBWOOFER, and any other as
                    // SMALL or LARGE. A mismatch replaces an OK result, or is kept in cherr2 when
                    // the channel already has an error, so both can be reported. A type of 0 is
                    // not checked.
                    if (positionCount == 0 && dtype != 0)
                    {
                        if ((channelLocations[channelsToMeasure[i]] & ChannelLocation.LOC_SUBWOOFER) != 0 &&
                            dtype != VSpeakerType.SUBWOOFER ||
                            (channelLocations[channelsToMeasure[i]] & ChannelLocation.LOC_SUBWOOFER) == 0 &&
                            dtype != VSpeakerType.SPEAKER_SMALL &&
                            dtype != VSpeakerType.SPEAKER_LARGE)
                        {
                            if (cherr[i] == Win32Error.s_OK)
                                cherr[i] = Win32Error.e_LANTENO_SPEAKER_TYPE_MISMATCH;
                            else
                                cherr2[i] = Win32Error.e_LANTENO_SPEAKER_TYPE_MISMATCH;
                        }
                    }

                    // err carries this channel's result to the loop condition. The cases below
                    // reset it to OK for outcomes that should not stop the loop.
                    err = cherr[i];
                    detected[channelsToMeasure[i]] = dtype;
                    dtypes[channelsToMeasure[i]] = dtype;

                    switch (cherr[i])
                    {
                        // Polarity on the first position: if the session cannot save, the
                        // channel's status is -1. Otherwise its status is 1 and any mismatch held
                        // in cherr2 moves into cherr. On later positions polarity is cleared to
                        // OK. Either way, the loop continues.
                        case Win32Error.e_LANTENO_POLARITY:
                            if (positionCount == 0)
                            {
                                if (!session.CanSave)
                                {
                                    status[i] = -1;
                                }
                                else
                                {
                                    status[i] = 1;
                                    cherr[i] = cherr2[i];
                                    cherr2[i] = Win32Error.s_OK;
                                }

                            }
                            else
                            {
                                cherr[i] = Win32Error.s_OK;
                            }

                            if (positionCount > 0)
                            {
                                oneShot = false;
                            }
                            foundSpeaker = true;
                            err = Win32Error.s_OK;
                            break;

                        // A delay failure is kept on the first position so it is reported later,
                        // and cleared on later positions. The loop continues.
                        case Win32Error.e_LANTENO_DELAY_FAILED:
                            if (positionCount != 0)
                            {
                                cherr[i] = Win32Error.s_OK;
                            }

                            if (positionCount > 0)
                            {
                                oneShot = false;
                            }
                            foundSpeaker = true;
                            err = Win32Error.s_OK;
                            break;

                        // No speaker keeps its code, which makes the read loop skip this channel,
                        // but measuring carries on.
                        case Win32Error.e_LANTENO_NOSPEAKERDETECTED:
                            if (positionCount > 0)
                            {
                                oneShot = false;
                            }
                            foundSpeaker = true;
                            err = Win32Error.s_OK;
                            break;

                        // A type mismatch stays in cherr for the report and does not stop the
                        // loop.
                        case Win32Error.e_LANTENO_SPEAKER_TYPE_MISMATCH:
                            foundSpeaker = true;
                            err = Win32Error.s_OK;
                            break;

                        // Cancel leaves err non-OK, so the loop stops, the report is skipped and
                        // the read loop never runs.
                        case Win32Error.e_LANTENO_CANCELLED:
                            break;

                        // A clean channel on the first position gets status 1, which is passed on
                        // to AddMeasurement.
                        case Win32Error.s_OK:
                            if (positionCount == 0)
                                status[i] = 1;

                            break;
                        // Any other error is shown at once. Since err stays non-OK, it ends the
                        // loop.
                        default:
                            MessageBoxResult foo = MessageBoxHelper.Show(
                                DescribeError(cherr[i]), StringTable.LookupString(11303),
                                cherr[i]);
                            break;
                    }

                    statusService.NextChannel();
                }

                string errAppend = null;
                int errCount = 0;
                // The device's crossover check runs on all channels' types, including after a
                // stopped loop.
                int[] _newxovers = CheckDetectionResults(dtypes);

                if (_newxovers != null && _newxovers.Length > 0)
                {
                    oneShot = false;
                }

                // errSetXovers stays true only when every channel's result is OK, polarity or
                // delay failure and no channel has a secondary error.
                bool errSetXovers = true;

                for (int i = 0; i < channelsToMeasure.Length; i++)
                {
                    if (cherr[i] != Win32Error.s_OK && cherr[i] != Win32Error.e_LANTENO_POLARITY && cherr[i] != Win32Error.e_LANTENO_DELAY_FAILED ||
                        cherr2[i] != Win32Error.s_OK)
                    {
                        errSetXovers = false;
                    }
                }

                // Report phase, reached only if the first loop ended without a stopping error.
                if (err == Win32Error.s_OK)
                {
                    for (int i = 0; i < channelsToMeasure.Length; i++)
                    {
                        // Skipped channels are not reported. Each remaining failure adds one
                        // entry, and a secondary error adds a second entry for the same channel.
                        // Channel numbers are shown 1-based, so channel 0 appears as 1.
                        if (cherr[i] != Win32Error.s_OK && cherr[i] != Win32Error.e_LANTENO_SKIP_CHANNEL)
                        {
                            errCount++;

                            // errAppend starts empty for the first entry and gets a separator
                            // before each later one.
                            if (errAppend != null)
                                errAppend += StringTable.LookupString(6398);
                            else
                                errAppend = string.Empty;

                            errAppend += StringTable.LookupString(11314) + (channelsToMeasure[i] + 1).ToString() +
                                StringTable.LookupString(11321) + GetChannelName(channelLocations[channelsToMeasure[i]]) +
                                StringTable.LookupString(11326) + DescribeError(cherr[i]);

                            if (cherr2[i] != Win32Error.s_OK)
                            {
                                errCount++;
                                errAppend += StringTable.LookupString(6398) + StringTable.LookupString(11314) + (channelsToMeasure[i] + 1).ToString() +
                                    StringTable.LookupString(11321) + GetChannelName(channelLocations[channelsToMeasure[i]]) +
                                    StringTable.LookupString(11326) + DescribeError(cherr2[i]);
                            }

                        }
                    }

                    if (errCount > 0)
                    {
                        // Three outcomes. If no speaker was detected anywhere, a notice is shown
                        // and the pass is cancelled. If no speaker was found, one-shot still
                        // holds, or all errors are of the tolerated kinds, the user chooses and
                        // Yes cancels. Otherwise the errors are shown and the pass is cancelled.
                        if (NoSpeakersDetected(detected))
                        {
                            MessageBoxHelper.Show(StringTable.LookupString(11333), errorCaption, MessageBoxButton.OK);
                            err = Win32Error.e_LANTENO_CANCELLED;
                        }
                        else if (!foundSpeaker || oneShot || errSetXovers)
                        {
                            // The question ends with the singular or plural string-table entry,
                            // depending on errCount.
                            if (MessageBoxHelper.Show(
                                    errAppend + StringTable.LookupString(11471) +
                                    (errCount > 1 ? StringTable.LookupString(11652) : StringTable.LookupString(11629)),
                                    errorCaption,
                                    MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                            {
                                err = Win32Error.e_LANTENO_CANCELLED;
                            }
                        }
                        else
                        {
                            MessageBoxHelper.Show(
                                errAppend + StringTable.LookupString(11679),
                                errorCaption,
                                MessageBoxButton.OK);
                            err = Win32Error.e_LANTENO_CANCELLED;
                        }
                    }
                }

                // A failed first position clears all measurements. A failed later position keeps
                // the earlier ones.
                if (err != Win32Error.s_OK && positionCount == 0)
                {
                    ResetCalibration();
                }

                // Second loop: read each channel's impulse and store it at index positionCount,
                // stopping on the first read error or cancel.
                for (int i = 0; i < channelsToMeasure.Length && err == Win32Error.s_OK; i++)
                {
                    float[] impulse = new float[fsample];

                    statusService.SetStatusText(StringTable.LookupString(11915));
                    VSpeakerType speakerType = dtypes[channelsToMeasure[i]];

                    // Channels with no speaker, or skipped in the first loop, are not read. Their
                    // cherr is not OK, so the store step below passes over them too.
                    if (cherr[i] != Win32Error.e_LANTENO_NOSPEAKERDETECTED && cherr[i] != Win32Error.e_LANTENO_SKIP_CHANNEL)
                    {
                        if (statusService.IsCancelled())
                        {
                            err = Win32Error.e_LANTENO_CANCELLED;
                            break;
                        }

                        // ReadResponse can update speakerType. The impulse is logged before its
                        // result is checked.
                        cherr[i] = session.ReadResponse(ref speakerType,
                            impulse, channelsToMeasure[i]);
                        DataLogger.Log(StringTable.LookupString(11960) + channelsToMeasure[i] + StringTable.LookupString(11985), impulse);

                        err = cherr[i];
                    }

                    if (cherr[i] == Win32Error.s_OK)
                    {
                        // On later positions, the type stored from the first position is used, so
                        // every position of a channel shares one speaker type.
                        if (positionCount != 0)
                        {
                            speakerType = ChannelMeasurements.GetSpeakerType(channelsToMeasure[i]);
                        }

                        // Stored with the session's system delay, sample rate, lineup, level
                        // offset and bypass cut, plus the status chosen in the first loop. The
                        // microphone is the one whose file name starts with microphoneName.
                        ChannelMeasurements.AddMeasurement(impulse,
                            channelsToMeasure[i], positionCount,
                            speakerType, session.SystemDelay, session.SampleRate,
                            MicrophoneStorage.MicrophoneLibrary.Microphones.FirstOrDefault(mic => mic.FileName.StartsWith(microphoneName)),
                            device.GetCustomNoiseProfile(speakerType),
                            session.AdcLineup,
                            session.LevelOffset, session.BypassCut,
                            status[i]);
                    }

                    statusService.NextChannel();
                }

                // Only a fully successful pass advances positionCount, so after a failed later
                // pass the next run measures the same position index again.
                if (err == Win32Error.s_OK)
                {
                    positionCount++;
                }
            }

            // Fires on every path, including failure and cancel, synchronously on the thread
            // running this method.
            if (OnCompleted != null)
            {
                OnCompleted();
            }
        }

        /// <summary>
        /// Writes one value per line using the current culture's number format. An existing file is
        /// replaced, and a null array gives an empty file.
        /// </summary>
        private void WriteValuesToFile(float[] values, string path)
        {
            FileStream fs = System.IO.File.Open(path, FileMode.Create);
            StreamWriter sw = new StreamWriter(fs);

            if (values != null)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    sw.WriteLine(values[i].ToString());
                }
            }

            sw.Close();
        }

        /// <summary>
        /// Sets the crossover frequencies of speaker channels.
        /// </summary>
        /// <param name="newCrossovers">an array of crossover frequencies to set, one per active channel.</param>
        internal void ApplyCutoffs(int[] newCrossovers)
        {
            // newCrossovers is indexed by position in ActiveChannels, not by channel number, and
            // is stored as is. SendCrossovers, GetChannelDelay and the archive all read this same
            // array.
            crossovers = newCrossovers;
            Win32Error err = SendCrossovers();

            // A device error is shown, but the protection cutoffs below are still set.
            if (err != Win32Error.s_OK)
            {
                MessageBoxResult foo = MessageBoxHelper.Show(DescribeError(err), errorCaption, err);
            }

            CrossoverCandidate pcut = default(CrossoverCandidate);
            for (int i = 0; i < newCrossovers.Length; i++)
            {
                // Requires BuildCutoffs to have run. Channels whose table entry is null, meaning
                // subwoofers and unmeasured channels, are skipped. The candidate whose Frequency
                // equals the chosen crossover provides the best frequency and order for a
                // positive-polarity IIR protection cutoff on that channel's filter.
                if (cutoffTable[ActiveChannels[i]] != null)
                {
                    pcut = cutoffTable[ActiveChannels[i]].FirstOrDefault(
                            candidate =>
                                candidate.Frequency == newCrossovers[i]);
                    ChannelMeasurements.GetFilter(ActiveChannels[i]).ProtectionCutoff = new ConfigurableIir(
                        pcut.BestFrequency,
                        (int)pcut.BestOrder,
                        Polarity.Positive);
                }
            }
        }

        /// <summary>
        /// Sets the trim levels and delays of the speaker channels.
        /// </summary>
        private void CommitDelaysAndTrims()
        {
            // Trims are sent before delays. Both send a channel-by-position matrix covering all
            // measured positions.
            SendTrims();
            SendDelays();
        }

        /// <summary>
        /// Builds full-width arrays for the device. Every channel starts undetected with a NaN
        /// crossover, then each measured active channel is filled: subwoofers keep NaN and are
        /// marked SUBWOOFER, and other channels take crossovers[i], where 0 means LARGE and any
        /// other value SMALL. For active channels [0, 2] with crossovers {0, 80}, channel 0 is
        /// LARGE at 0, channel 2 is SMALL at 80, and channel 1 stays NaN and undetected.
        /// </summary>
        private Win32Error SendCrossovers()
        {
            // Returns OK without contacting the device when it has no crossover support.
            if (!device.SupportsCrossovers())
            {
                return Win32Error.s_OK;
            }

            float[] xoverValues = new float[channelCount];
            VSpeakerType[] speakerTypes = new VSpeakerType[channelCount];
            int[] channels = ActiveChannels;

            for (int ch = 0; ch < channelCount; ch++)
            {
                speakerTypes[ch] = VSpeakerType.SPEAKER_UNDETECTED;
                xoverValues[ch] = float.NaN;
            }

            for (int i = 0; i < channels.Length; i++)
            {
                VSpeakerType vsp = ChannelMeasurements.GetSpeakerType(channels[i]);

                // A stored type of 0 leaves the default undetected entry in place.
                if (vsp != 0)
                {
                    if (vsp == VSpeakerType.SUBWOOFER)
                    {
                        speakerTypes[channels[i]] = VSpeakerType.SUBWOOFER;
                    }
                    else
                    {
                        xoverValues[channels[i]] = crossovers[i];

                        if (xoverValues[channels[i]] == 0f)
                        {
                            speakerTypes[channels[i]] = VSpeakerType.SPEAKER_LARGE;
                        }
                        else if (!float.IsNaN(xoverValues[channels[i]]))
                        {
                            speakerTypes[channels[i]] = VSpeakerType.SPEAKER_SMALL;
                        }
                        else
                        {
                            speakerTypes[channels[i]] = vsp;
                        }
                    }
                }
            }

            return device.SetCrossovers(xoverValues, speakerTypes, channelLocations);
        }

        /// <summary>
        /// Each measured channel gets its delay per position in the session's time unit, rounded by
        /// GetDelay. Unmeasured channels get NaN in every column. With no positions, the matrix has
        /// zero columns.
        /// </summary>
        private void SendDelays()
        {
            float[,] delays = new float[channelCount, positionCount];
            DelayUnit delayUnits = session.TimeUnit;

            for (int ch = 0; ch < channelCount; ch++)
            {
                for (int pos = 0; pos < positionCount; pos++)
                {
                    if (ChannelMeasurements.IsMeasured(ch))
                    {
                        delays[ch, pos] = GetDelay(ch, pos, delayUnits);
                    }
                    else
                    {
                        delays[ch, pos] = float.NaN;
                    }
                }
            }

            device.SetDelays(delays, delayUnits);
        }

        /// <summary>
        /// For each position, the total trim is obtained by asking ChannelMeasurements with an
        /// empty channel list, then rounded to the device's step: 2.37 with a 0.5 step becomes 2.5.
        /// Channel trims come from GetAverageTrim starting at that position, with NaN for
        /// unmeasured channels.
        /// </summary>
        private void SendTrims()
        {
            float[,] trims = new float[channelCount, positionCount];
            float[] trimTotals = new float[positionCount];
            float trimStep = device.GetTrimLevelResolution();

            for (int pos = 0; pos < positionCount; pos++)
            {
                float ntrims;
                ChannelMeasurements.GetTrims(new int[] { }, pos, out ntrims);

                trimTotals[pos] = trimStep * (float)System.Math.Round(ntrims / trimStep);

                for (int ch = 0; ch < channelCount; ch++)
                {
                    if (ChannelMeasurements.IsMeasured(ch))
                    {
                        trims[ch, pos] = GetAverageTrim(ch, pos);
                    }
                    else
                    {
                        trims[ch, pos] = float.NaN;
                    }
                }
            }

            bool success = device.SetTrimLevels(trims, trimTotals, false);
        }

        /// <summary>
        /// Counts the active channels whose type is not 0, weighted by how many sample rates each
        /// supports when the device computes all rates. That count is multiplied by the number of
        /// target curves, and the number of curves is added once more. With 2 curves and 5 counted
        /// channels at one rate each, the result is 2*5 + 2 = 12.
        /// </summary>
        internal int CountTransferFilters()
        {
            int ntargets = device.GetTargetCurvesToTransfer(targetCurve).Length;
            int[] channelNumbers = ActiveChannels;
            int[] sampleRates;
            int nmeasurements = 0;

            for (int i = 0; i < channelNumbers.Length; i++)
            {
                VSpeakerType vsp = ChannelMeasurements.GetSpeakerType(channelNumbers[i]);

                if (vsp != 0)
                {
                    if (capabilities.computeAllSampleRates)
                    {
                        sampleRates = capabilities.GetSampleRates(channelNumbers[i], vsp == VSpeakerType.SUBWOOFER);
                        nmeasurements += sampleRates.Length;
                    }
                    else
                    {
                        nmeasurements++;
                    }
                }
            }

            return (ntargets * nmeasurements) + ntargets;
        }

        /// <summary>
        /// Uploads the filters to the device. If the user has stopped the transfer, the method returns early.
        /// </summary>
        internal void TransferFilters()
        {
            bool oneshot = EnsureCalibrationMode(); // calibration mode required for all transfers

            // The device chooses which curves to send for the selected targetCurve. The zone order
            // is sent first through IALResponseMeasurement, and the cast throws
            // InvalidCastException for a device that does not implement it.
            int[] targetCurves = device.GetTargetCurvesToTransfer(targetCurve);
            ((IALResponseMeasurement)device).SetZoneConfig(channelsToMeasure);

            int[] channels = ActiveChannels;
            

            for (int i = 0; i < targetCurves.Length; i++)
            {
                // filters is rebuilt for each curve in turn, so after the loop it holds the last
                // curve's filters.
                RebuildFilters(targetCurves[i]);

                for (int j = 0; j < channels.Length; j++)
                {
                    bool isSub = ChannelMeasurements.GetSpeakerType(channels[j]) == VSpeakerType.SUBWOOFER;
                    FIRFilter filtr = filters[channels[j]];

                    // A channel with no designed filter is still sent, as an empty FIRFilter.
                    if (filtr == null)
                        filtr = new FIRFilter();

                    int[] sampleRates = capabilities.GetSampleRates(channels[j], isSub);
                    int[][] taps = capabilities.GetTaps(channels[j], isSub);

                    for (int r = 0; r < sampleRates.Length; r++)
                    {                        
                        // Cancel returns at once: delays and trims are not committed and
                        // calibration mode is not left.
                        if (statusService.IsCancelled())
                            return;

                        statusService.SetStatusText(StringTable.LookupString(11994));

                        FIRFilter r_chj = null;
                        // Resampling to a channel's other rates is done on a clone, using the
                        // first tap count listed for that rate, so the designed filter stays
                        // intact for the next rate. A filter with sample rate 0 is sent unchanged.
                        if (filtr.sampleRate != 0 && sampleRates[r] != filtr.sampleRate)
                        {
                            r_chj = filtr.Clone() as FIRFilter;
                            FilterResampler.ApplyResampledFilter(r_chj, sampleRates[r], taps[r][0]);
                        }
                        else
                            r_chj = filtr;

                        DataLogger.Log(StringTable.LookupString(12035) + channels[j] + StringTable.LookupString(11985), r_chj.taps);

                        // The final flag is true only for the last rate of the last channel of
                        // each curve.
                        device.TransferFilter(r_chj, channels[j], (j == channels.Length - 1 && r == sampleRates.Length - 1));
                    }
                }
            }

            // The transfer ends by committing delays and trims and leaving calibration mode
            // without saving, unlike CommitCalibration.
            CommitDelaysAndTrims();
            ExitCalibration(false);
        }

        /// <summary>
        /// Writes one archive for the current zone. It holds a SOAP-serialized CalibrationData
        /// summary, then three encrypted, deflated entries for each measured active channel, and
        /// finally a SOAP-serialized detection list. The three channel entries hold the combined
        /// impulse of every position, the magnitudes of the minimum-phase cluster summary, and the
        /// current filter taps.
        /// </summary>
        private void SaveCalibrationArchive(int targetCurveIndex)
        {
            using (LogArchiveWriter cfile = new LogArchiveWriter(currentZone))
            {
                int[] channels = ActiveChannels;
                // The summary records the assembly version, device serial, selected curve, zone,
                // session levels, and the delay and trim resolutions for the current unit.
                calibrationData.version = Assembly.GetExecutingAssembly().GetName().Version;
                calibrationData.numChannels = channels.Length;
                calibrationData.numPositions = positionCount;
                calibrationData.serialNumber = device.GetSerialNumber();
                calibrationData.selectedTargetCurve = targetCurveIndex;
                calibrationData.channelMapping = null;
                calibrationData.channelList = channels;
                calibrationData.channelLocations = channelLocations;
                calibrationData.zone = currentZone;
                calibrationData.bypassCut = session.BypassCut;
                calibrationData.ADCLineup = session.AdcLineup;
                calibrationData.systemDelay = session.SystemDelay;
                calibrationData.sampleRate = session.SampleRate;
                DelayUnit delUnit = session.TimeUnit;
                calibrationData.delayUnit = (int)delUnit;
                calibrationData.delayResolution = device.GetDelayResolution(delUnit);
                calibrationData.trimResolution = device.GetTrimLevelResolution();
                SoapFormatter formatter = new SoapFormatter();
                using (Stream str = cfile.OpenEntry(StringTable.LookupString(12050)))
                {
                    formatter.Serialize(str, calibrationData);
                }

                for (int i = 0; i < channels.Length; i++)
                {
                    if (ChannelMeasurements.IsMeasured(channels[i]))
                    {
                        int id = channels[i];
                        Stream str = null;
                        CryptoStream cstr = null;

                        try
                        {
                            str = cfile.OpenEntry(StringTable.LookupString(12089) + channels[i].ToString() + StringTable.LookupString(12094));
                            cstr = SecureSerializer.CreateEncryptingStream(str);

                            // str is set to null once wrapped, so the finally finalizes and closes
                            // the encrypting stream. If creating the encrypting stream failed, the
                            // raw entry is closed instead.
                            using (Stream mem = LogArchiveWriter.WrapWithDeflater(cstr))
                            {
                                str = null;
                                // One record of filterSize floats per position, written in
                                // position order. With a filterSize of 8192, each record is 32768
                                // bytes.
                                byte[] bytes = new byte[filterSize * sizeof(float)];
                                float[] floats = new float[filterSize];
                                for (int pos = 0; pos < positionCount; pos++)
                                {
                                    ChannelMeasurements.GetMeasurement(id, pos).Combined.CopySamplesTo(floats);
                                    Buffer.BlockCopy(floats, 0, bytes, 0, bytes.Length);
                                    mem.Write(bytes, 0, bytes.Length);
                                }
                                mem.Flush();
                            }
                        }
                        finally
                        {
                            if (cstr != null)
                            {
                                cstr.FlushFinalBlock();
                                cstr.Close();
                            }
                            else if (str != null)
                            {
                                str.Close();
                            }
                        }

                        try
                        {
                            str = cfile.OpenEntry(StringTable.LookupString(12089) + channels[i].ToString() + StringTable.LookupString(12113));
                            cstr = SecureSerializer.CreateEncryptingStream(str);

                            using (Stream mem = LogArchiveWriter.WrapWithDeflater(cstr))
                            {
                                str = null;
                                Cluster clust = ChannelMeasurements.GetCluster(channels[i]);
                                ComplexValue[] cmp = new ComplexValue[clust.Summary.Length];
                                ComplexBuffer.FillComplex(clust.Summary.GetSamples(), cmp);

                                // The cluster summary is made minimum phase and reduced to
                                // magnitudes at filterSize bin frequencies before it is stored.
                                cmp = MinimumPhaseFilter.BuildMinimumPhase(cmp, true);
                                float[] mags = FilterOrderHelper.ToMagnitudes(cmp, DecibelConversion.GetBinFrequencies(filterSize));
                                byte[] bmag = new byte[mags.Length * sizeof(float)];

                                Buffer.BlockCopy(mags, 0, bmag, 0, bmag.Length);

                                mem.Write(bmag, 0, bmag.Length);
                                mem.Flush();
                            }
                        }
                        finally
                        {
                            if (cstr != null)
                            {
                                cstr.FlushFinalBlock();
                                cstr.Close();
                            }
                            else if (str != null)
                            {
                                str.Close();
                            }
                        }

                        try
                        {
                            str = cfile.OpenEntry(StringTable.LookupString(12089) + channels[i].ToString() + StringTable.LookupString(12132));
                            cstr = SecureSerializer.CreateEncryptingStream(str);

                            using (Stream mem = LogArchiveWriter.WrapWithDeflater(cstr))
                            {
                                str = null;
                                byte[] bytes = new byte[filterSize * sizeof(float)];
                                // The channel must have a designed filter whose taps fit in
                                // filterSize floats. Only taps.Length floats are written.
                                FIRFilter filt = filters[channels[i]];
                                Buffer.BlockCopy(filt.taps, 0, bytes, 0, filt.taps.Length * sizeof(float));
                                mem.Write(bytes, 0, filt.taps.Length * sizeof(float));
                                mem.Flush();
                            }
                        }
                        finally
                        {
                            if (cstr != null)
                            {
                                cstr.FlushFinalBlock();
                                cstr.Close();
                            }
                            else if (str != null)
                            {
                                str.Close();
                            }
                        }
                    }
                }

                using (Stream str = cfile.OpenEntry(StringTable.LookupString(12153)))
                {
                    DetectionResult[] detections = new DetectionResult[channelCount];
                    int[] chans = ActiveChannels;
                    
                    // Each active channel gets its number plus one and the crossovers entry at its
                    // position in the active list. Every other channel gets (0, 0). crossovers
                    // must have been set by ApplyCutoffs.
                    for (int ch = 0; ch < chans.Length; ch++)
                    {
                        detections[chans[ch]] = new DetectionResult(ActiveChannels[ch] + 1,
                            GetChannelDelay(ch));
                    }

                    for (int ch = 0; ch < detections.Length; ch++)
                    {
                        if (!chans.Contains(ch))
                        {
                            detections[ch] = new DetectionResult(0, 0);
                        }
                    }

                    formatter.Serialize(str, detections);
                }
            }
        }

        /// <summary>
        /// Returns units per millisecond of delay: MILLISECONDS is 1 and SAMPLES48K is 48, the
        /// number of samples per millisecond at 48 kHz. NONE uses the feet factor, and unknown
        /// units use 1. So 10 ms is 11.26 ft, 3.432 m or 343.2 cm.
        /// </summary>
        private float GetUnitFactor(DelayUnit unit)
        {
            switch (unit)
            {
                case DelayUnit.NONE:
                case DelayUnit.FEET:
                    return 1.126f;
                case DelayUnit.METERS:
                    return 0.3432f;
                case DelayUnit.CENTIMETERS:
                    return 34.32f;
                case DelayUnit.SAMPLES48K:
                    return 48;
                case DelayUnit.MILLISECONDS:
                    return 1;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Gets the speaker delay, to use in arranging the speakers in the room.
        /// </summary>
        /// <param name="channel">the index of the channel to get delay. from 0 to NumChannels - 1</param>
        /// <param name="position">the measured position.</param>
        /// <param name="unit">the unit of the returned delay.</param>
        /// <returns>the delay for the speaker, rounded to the resolution of the device.</returns>
        internal float GetRoundedDelay(int channel, int position, DelayUnit unit)
        {
            // GetDelay has already rounded in the device's own unit. This rounds again at the
            // device's resolution for the requested unit, so the result is a multiple of that
            // resolution.
            float delay = GetDelay(channel, position, unit);
            float resolution = device.GetDelayResolution(unit);
            return resolution * (float)System.Math.Round(delay / resolution);
        }

        /// <summary>
        /// Converts a channel's measured delay, which is scaled as milliseconds, into the device's
        /// unit, rounds it to the device's resolution there, and converts it to the requested unit
        /// if that differs. With 10 ms, a FEET device at resolution 0.1 and a METERS request, 11.26
        /// ft rounds to 11.3, and 11.3 / 1.126 * 0.3432 gives about 3.444 m.
        /// </summary>
        private float GetDelay(int channel, int position,
            DelayUnit unit)
        {
            float delay = ChannelMeasurements.GetDelay(channel, position);
            DelayUnit curUnits = device.GetDelayUnits();
            float meterLength = GetUnitFactor(curUnits);
            delay *= meterLength;
            float resolution = device.GetDelayResolution(curUnits);
            delay = resolution * (float)System.Math.Round(delay / resolution);

            if (curUnits != unit)
            {
                delay /= meterLength;
                delay *= GetUnitFactor(unit);
            }

            return delay;
        }

        /// <summary>
        /// Gets the trim level (in dB) for the first measured position.
        /// </summary>
        /// <param name="channel">The index of the channel, from 0 to NumChannels - 1</param>
        /// <returns>The trim level, rounded to the resolution of the device.</returns>
        internal float GetAverageTrim(int channel)
        {
            return GetAverageTrim(channel, 0);
        }

        /// <summary>
        /// Gets the trim level (in dB) averaged over the measured positions starting at the given position.
        /// </summary>
        /// <param name="channel">The index of the channel, from 0 to NumChannels - 1</param>
        /// <param name="position">The first position of the average.</param>
        /// <returns>The averaged trim level, rounded to the resolution of the device.</returns>
        internal float GetAverageTrim(int channel, int position)
        {
            // Averages a channel's trim relative to the total trim over a window of positions,
            // then rounds to the device step. The window length is the smaller of
            // session.SubwooferCount and positionCount, and its start is moved back so the window
            // fits: with SubwooferCount 3, 5 positions and position 4, positions 2, 3 and 4 are
            // used. A mean of -3.3 with a 0.5 step rounds to -3.5.
            float trim;
            int npositions = System.Math.Min(this.session.SubwooferCount, this.positionCount);
            float trimTotal = 0;
            int positionOffset = System.Math.Min(position, this.positionCount - npositions);

            for (int i = 0; i < npositions; i++)
            {
                float[] trims = ChannelMeasurements.GetTrims(
                    new int[] { channel }, i + positionOffset, out trim);
                // Each position contributes the channel's trim minus the total trim returned for
                // that position.
                trimTotal += trims[0] - trim;
            }

            float curTrim = trimTotal / npositions;
            float trimStep = this.device.GetTrimLevelResolution();
            return trimStep * (float)System.Math.Round(curTrim / trimStep);
        }

        /// <summary>
        /// Final step: check licensing, save the archive, build every filter for every target curve
        /// and sample rate, merge multirate stages when needed, and commit the filters. After that,
        /// trims and delays are committed and calibration mode is left with saving.
        /// </summary>
        internal void CommitCalibration()
        {
            EnsureCalibrationMode();

            if (device.GetRequiresLicensing())
            {
                // The serial licensed in Initialize must still match the connected device.
                // Otherwise a message is shown and nothing is committed.
                if (licensedSerial == null ||
                    !licensedSerial.Equals(device.GetSerialNumber()))
                {
                    MessageBoxResult foo = MessageBoxHelper.Show(StringTable.LookupString(12186));
                    return;
                }
            }

            // The archive is written only when
            // SignatureVerification.c6ed4be09a2f53164a8cb31c29b689874 returns false for the
            // device's assembly. Archive errors are shown, and the commit goes on.
            if (!SignatureVerification.c6ed4be09a2f53164a8cb31c29b689874(device.GetType().Assembly))
            {
                try
                {
                    SaveCalibrationArchive(targetCurve);
                }
                catch (System.Exception e)
                {
                    MessageBoxResult foo = MessageBoxHelper.Show(StringTable.LookupString(12346) + e.ToString(), errorCaption);
                }
            }

            session.ZoneConfig = channelsToMeasure;

            int[] targetCurves = device.GetTargetCurvesToTransfer(targetCurve);

            // when no target curves are listed, transfer the one measured curve.
            if (targetCurves == null)
                targetCurves = new int[] { targetCurve };

            // Indexed by channel number. Each entry that is present holds one filter per rate and
            // curve pair, at index r * curveCount + curve. With 2 curves and 3 rates the array has
            // 6 slots, and rate 1 of curve 1 sits at 1*2 + 1 = 3.
            FIRFilter[][] channelFilters = new FIRFilter[channelCount][];

            for (int tcurveidx = 0; tcurveidx < targetCurves.Length; tcurveidx++)
            {
                // Filters are rebuilt for each curve. The inner loop copies or resamples them
                // before the next curve overwrites filters.
                RebuildFilters(targetCurves[tcurveidx]);
                int[] channelNumbers = this.ActiveChannels;

                for (int i = 0; i < channelNumbers.Length; i++)
                {
                    bool issub = ChannelMeasurements.IsSubwoofer(channelNumbers[i]);
                    FIRFilter filtr = filters[channelNumbers[i]];

                    int[] sampleRates;

                    if (filtr == null)
                        filtr = new FIRFilter();

                    if (capabilities.computeAllSampleRates)
                    {
                        sampleRates = capabilities.GetSampleRates(channelNumbers[i], issub);
                    }
                    else
                    {
                        // set only the primary filter if the device doesn't support multirate
                        sampleRates = new int[] { filtr.sampleRate };
                    }

                    int[][] taps = capabilities.GetTaps(channelNumbers[i], issub);
                    

                    for (int r = 0; r < sampleRates.Length; r++)
                    {

                        if (statusService != null)
                        {
                            if (statusService.IsCancelled())
                                return;
                        }

                        FIRFilter r_chj;

                        // Resampling needs taps and a target rate that is nonzero and different
                        // from the filter's rate. The tap count is the design length on multirate
                        // devices, and the capability table's first entry for that rate otherwise.
                        if (filtr.taps != null && sampleRates[r] != 0 && sampleRates[r] != filtr.sampleRate)
                        {
                            int taplen = filtr.designLength;

                            if (!capabilities.usesMrate3)
                            {
                                taplen = taps[r][0];
                            }

                            r_chj = filtr.Clone() as FIRFilter;
                            FilterResampler.ApplyResampledFilter(r_chj, sampleRates[r], taplen);
                        }
                        else
                        {
                            r_chj = filtr;
                        }

                        // The slot array is created on the first rate of the first curve, so each
                        // curve must have the same rate count for the later indexes to fit.
                        if (r == 0 && tcurveidx == 0)
                        {
                            channelFilters[channelNumbers[i]] = new FIRFilter[targetCurves.Length * sampleRates.Length];
                        }

                        channelFilters[channelNumbers[i]][(r) * targetCurves.Length + tcurveidx] = r_chj;
                    }
                }
            }

            // if using multi-rate filters, do merging and transfer
            if (capabilities.usesMrate3)
            {
                // A multirate commit needs band lengths. Without them, an ArgumentException is
                // thrown after the archive step but before anything is committed.
                int[][] taps_new = session.BandLengths;

                if (taps_new == null)
                {
                    throw new System.ArgumentException(StringTable.LookupString(11091));
                }

                // When the session is saved, each channel's first filter (rate 0, curve 0) is also
                // sent as a magnitude spectrum. Its taps are zero-padded to the next power of two
                // above the design length, and the nFFT/2 + 1 bin magnitudes are set on the device
                // after the channel index. A design length of 3000 gives nFFT 4096 and 2049
                // values.
                if (session.IsSaved)
                {
                    statusService.SetStatusText(StringTable.LookupString(12506));

                    int ch_count = channelFilters.Length;
                    statusService.NextChannel();

                    // Progress alternates: even channels advance one channel step, and odd
                    // channels report half progress.
                    for (int i = 0; i < ch_count; i++)
                    {
                        if (i % 2 == 0)
                        {
                            statusService.NextChannel();
                        }
                        else
                        {
                            statusService.UpdateStatus(0.5f);
                        }

                        if (channelFilters[i] != null)
                        {
                            int nFFT = 1 << (int)System.Math.Ceiling(System.Math.Log(channelFilters[i][0].designLength) / System.Math.Log(2d));
                        
                            float[] taps = new float[nFFT];
                            float[] lastTaps = channelFilters[i][0].taps;
                            int lastFilterLength = channelFilters[i][0].designLength;

                            for (int j = 0; j < lastFilterLength; j++)
                            {
                                taps[j] = lastTaps[j];
                            }

                            for (int j = lastFilterLength; j < nFFT; j++)
                            {
                                taps[j] = 0;
                            }

                            ComplexValue[] dftTaps = RealSpectrumTransform.ComputeSpectrum(taps);
                            float[] tap_new = new float[nFFT / 2 + 1];

                            for (int j = 0; j < nFFT / 2 + 1; j++)
                            {
                                tap_new[j] = (float)System.Math.Sqrt(
                                    dftTaps[j]._real * dftTaps[j]._real +
                                    dftTaps[j]._imag * dftTaps[j]._imag
                                    );
                            }

                            device.SetConfigValue(StringTable.LookupString(12549), i);
                            device.SetConfigValue(StringTable.LookupString(12616), tap_new);
                        }
                    }

                    // After all channels, a null bool[] is set under a further key.
                    device.SetConfigValue(StringTable.LookupString(12667), (bool[])null);
                }

                // Merging replaces entries of channelFilters in place before the commit.
                MergeMultirateFilters(channelFilters, taps_new);
            }

            device.CommitFilters(channelFilters);

            // If a cancel was requested by this point, trims, delays and leaving calibration mode
            // are all skipped.
            if (!statusService.IsCancelled())
            {
                CommitDelaysAndTrims();
                ExitCalibration(true);
            }
        }

        /// <summary>
        /// Replaces each filter that has taps, in channels with band lengths, by a staged
        /// Mrate3FIRFilter built for that filter's own sample rate. The stage configuration is
        /// chosen once from session.Mrate3Choice.
        /// </summary>
        private void MergeMultirateFilters(FIRFilter[][] channelFilters, int[][] bandLengths)
        {
            ILoudspeakerAnalyzer progData = MrateConfigFactory.SelectConfig(session.Mrate3Choice);

            for (int ch = 0; ch < channelFilters.Length; ch++)
            {
                if (channelFilters[ch] != null && bandLengths[ch] != null)
                {
                    FIRFilter[] chFilters = channelFilters[ch];

                    for (int c = 0; c < chFilters.Length; c++)
                    {
                        if (chFilters[c] != null && chFilters[c].taps != null)
                        {
                            bool[] measured = MrateConfigFactory.GetActiveChannels(
                                ch, ChannelMeasurements.GetSpeakerType(ch),
                                chFilters[c].sampleRate,
                                progData, device, settings.Device);
                            float[][] lowhigh_new = MrateConfigFactory.GetChannelFilters(
                                ch,
                                ChannelMeasurements.GetSpeakerType(ch),
                                chFilters[c].sampleRate,
                                progData, device,
                                settings.Device);

                            chFilters[c] = BuildMrate3Filter(chFilters[c], bandLengths[ch], lowhigh_new, measured);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Designs one stage per band length and requires exactly that many stages, otherwise it
        /// throws. The combined taps from ReverseFilterChain become the filter's own taps and
        /// design length, and the cut array becomes its delays. Stage 0 is kept at the original
        /// rate as highFilter, and stage r runs at fs / (4 * r), so at 48000 Hz stages 1 and 2 run
        /// at 12000 and 6000 Hz.
        /// </summary>
        private Mrate3FIRFilter BuildMrate3Filter(FIRFilter filter,
            int[] bandLengths, float[][] stageFilters, bool[] measured)
        {
            Mrate3FIRFilter mrFilt = new Mrate3FIRFilter();

            int fs = filter.sampleRate;
            float offset = filter.offset;
            int targetidx = filter.targetCurveIndex;

            mrFilt.sampleRate = filter.sampleRate;
            mrFilt.offset = offset;
            mrFilt.targetCurveIndex = targetidx;

            // One cut slot per band, passed to both the design and the recombination.
            int[] ovcuts = new int[bandLengths.Length];
            float[][] ccombo_new = FirDesigner.DesignStageFilters(
                filter, bandLengths, stageFilters,
                measured,
                ovcuts);

            if (ccombo_new == null || ccombo_new.Length != bandLengths.Length)
            {
                throw new System.ArgumentException(StringTable.LookupString(11162));
            }

            float[] ntaps = FirDesigner.ReverseFilterChain(ccombo_new, stageFilters, ovcuts);
            mrFilt.taps = ntaps;
            mrFilt.designLength = ntaps.Length;
            mrFilt.delays = ovcuts;

            FIRFilter highFilter = new FIRFilter();
            highFilter.taps = ccombo_new[0];
            highFilter.designLength = ccombo_new[0].Length;
            highFilter.sampleRate = fs;
            highFilter.offset = offset;
            highFilter.targetCurveIndex = targetidx;
            mrFilt.highFilter = highFilter;

            mrFilt.stageFilters = new FIRFilter[ccombo_new.Length - 1];

            for (int r = 1; r < ccombo_new.Length; r++)
            {
                highFilter = new FIRFilter();
                highFilter.taps = ccombo_new[r];
                highFilter.designLength = ccombo_new[r].Length;
                highFilter.sampleRate = fs / (4 * r);
                highFilter.offset = offset;
                highFilter.targetCurveIndex = targetidx;
                mrFilt.stageFilters[r - 1] = highFilter;
            }

            return mrFilt;
        }

        /// <summary>
        /// Returns the position of a channel number in ActiveChannels, or -1. For [0, 2, 5],
        /// channel 5 gives 2 and channel 1 gives -1.
        /// </summary>
        private int IndexOfChannel(int channel)
        {
            int[] channels = ActiveChannels;
            for (int i = 0; i < channels.Length; i++)
            {
                if (channels[i] == channel)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Looks for an active subwoofer whose location lacks the LFE bit. Only when none exists
        /// does it set the channel flag for locations exactly LEFT_FRONT or RIGHT_FRONT and clear
        /// it for every other channel; otherwise the flags are left untouched.
        /// </summary>
        private void MarkFrontCrossovers()
        {
            bool hasLFE = false;

            // determine if a subwoofer is not measured
            for (int i = 0; i < channelCount; i++)
            {
                if (IndexOfChannel(i) != -1)
                {
                    if (ChannelMeasurements.IsSubwoofer(i)
                        && (channelLocations[i] & ChannelLocation.LFE) == 0)
                    {
                        hasLFE = true;
                        break;
                    }
                }
            }

            if (!hasLFE)
            {
                for (int i = 0; i < channelCount; i++)
                {
                    if (channelLocations[i] == ChannelLocation.LEFT_FRONT ||
                        channelLocations[i] == ChannelLocation.RIGHT_FRONT)
                    {
                        ChannelFlagSetter.SetFlag(i, true);
                    }
                    else
                    {
                        ChannelFlagSetter.SetFlag(i, false);
                    }
                }
            }
        }

        /// <summary>
        /// Picks the subwoofer a channel's crossover is tuned against. Candidates are active
        /// subwoofer channels whose location lacks LFE or has MAIN. For a center channel, a RIGHT
        /// subwoofer becomes the partner and a LEFT one the main. Otherwise each candidate becomes
        /// main in turn, and the search stops at one that matches the channel's LCR membership, or
        /// shares FRONT, or shares SURROUND or BACK with it. Returns -1 when there is no candidate.
        /// For a center channel with subwoofers at LEFT and RIGHT, the left one is main and the
        /// right one is the partner.
        /// </summary>
        internal int FindCenterPartner(int channel, out int partner)
        {
            partner = -1;

            bool center = false;

            if ((this.channelLocations[channel] & ChannelLocation.CENTER) == ChannelLocation.CENTER)
            {
                center = true;
            }

            int main = -1;

            for (int j = 0; j < ActiveChannels.Length; j++)
            {
                int curCh = this.ActiveChannels[j];

                if ((this.channelLocations[curCh] & ChannelLocation.LFE) == 0
                    || (this.channelLocations[curCh] & ChannelLocation.MAIN) != 0)
                {
                    if (ChannelMeasurements.IsSubwoofer(curCh))
                    {
                        if (center)
                        {
                            if ((this.channelLocations[curCh] & ChannelLocation.RIGHT) == ChannelLocation.RIGHT)
                            {
                                partner = curCh;
                                continue;
                            }
                            else if ((this.channelLocations[curCh] & ChannelLocation.LEFT) == ChannelLocation.LEFT)
                            {
                                main = curCh;
                                continue;
                            }
                        }

                        main = curCh;

                        const ChannelLocation SS_LOCS = ChannelLocation.SURROUND | ChannelLocation.BACK;

                        // The first test holds when both locations have some LCR bit or both have
                        // none.
                        if (((this.channelLocations[curCh] & ChannelLocation.LCR) != 0) ==
                            ((this.channelLocations[channel] & ChannelLocation.LCR) != 0) ||
                            ((this.channelLocations[curCh] & ChannelLocation.FRONT) != 0 &&
                            (this.channelLocations[channel] & ChannelLocation.FRONT) != 0) ||
                            ((this.channelLocations[curCh] & SS_LOCS) != 0 &&
                            (this.channelLocations[channel] & SS_LOCS) != 0))
                        {
                            break;
                        }

                    }
                }
            }

            return main;
        }

        internal CrossoverCandidate[][] CutoffTable
        {
            get { return cutoffTable; }
        }

        /// <summary>
        /// Must be called after the zones are set, so the correct zone may be used to test.
        /// </summary>
        internal void BuildCutoffs()
        {
            // A fresh table on each call, with one slot per device channel. Subwoofers and
            // unmeasured channels keep null.
            cutoffTable = new CrossoverCandidate[channelCount][];

            foreach (int s in ActiveChannels)
            {
                BoostCutFilter filter = ChannelMeasurements.GetFilter(s);

                if ((object)filter != null)
                {
                    bool csub = ChannelMeasurements.IsSubwoofer(s);
                    int[] sampleRates = capabilities.GetSampleRates(s, csub);
                    // Each filter's length is the tap count at 48 kHz. When 48 kHz is not offered,
                    // it is eight times the 6 kHz tap count, since 6000 * 8 = 48000. A channel
                    // offering neither fails the index lookup.
                    int a = Array.IndexOf(sampleRates, 48000);

                    if (a < 0)
                    {
                        a = Array.IndexOf(sampleRates, 6000);
                        filter.Length = 8 * capabilities.GetTaps(s, csub)[a].FirstOrDefault();
                    }
                    else
                    {
                        filter.Length = capabilities.GetTaps(s, csub)[a].FirstOrDefault();
                    }
                }
            }

            List<Thread> threads = new List<Thread>();
            ProgressAggregator progress = new ProgressAggregator(statusService);
            int low, high;
            Thread thread;

            foreach (int channel in this.ActiveChannels)
            {
                if (!ChannelMeasurements.IsSubwoofer(channel))
                {
                    if (ChannelMeasurements.IsMeasured(channel))
                    {
                        // A channel with a main subwoofer is optimized on its own thread. Other
                        // channels get plain candidates from the device's bass management
                        // frequencies, except locations exactly LEFT_FRONT or RIGHT_FRONT, which
                        // get an empty list.
                        low = FindCenterPartner(channel, out high);

                        if (low != -1)
                        {
                            thread = new Thread(OptimizeCrossover);
                            threads.Add(thread);
                            // Each thread receives its channel, main and partner, plus its own
                            // reporter from the aggregator. Each writes only cutoffTable[channel],
                            // so the threads touch separate slots.
                            thread.Start(new object[] { new int[] { channel, low, high }, progress.CreateReporter() });
                        }
                        else if (channelLocations[channel] != ChannelLocation.LEFT_FRONT &&
                            channelLocations[channel] != ChannelLocation.RIGHT_FRONT)
                        {
                            cutoffTable[channel] = CrossoverOptimizer.CreateCandidates(
                                ChannelMeasurements.GetFilter(channel),
                                capabilities.GetBassManagementFrequencies());
                        }
                        else
                        {
                            cutoffTable[channel] = new CrossoverCandidate[] { };
                        }
                    }
                }
            }

            // Joins every worker, so the table is complete when BuildCutoffs returns.
            foreach (Thread t in threads)
            {
                t.Join();
            }
        }

        /// <summary>
        /// Worker body for BuildCutoffs. The candidate range is the overlap around the channel's
        /// own cutoff, capped by the lower of the main and partner subwoofer cutoffs. With no
        /// partner, 1000000 is used so only the main's cutoff counts.
        /// </summary>
        private void OptimizeCrossover(object parameters)
        {
            object[] parms = parameters as object[];
            StatusService s = parms[1] as StatusService;
            int[] lowHighIndex = parms[0] as int[];
            int ch = lowHighIndex[0];
            int lo = lowHighIndex[1];
            int hi = lowHighIndex[2];


            BoostCutFilter cfg1 = ChannelMeasurements.GetFilter(ch);
            BoostCutFilter cfg2 = ChannelMeasurements.GetFilter(lo);
            BoostCutFilter cfg3 = hi == -1 ? null : ChannelMeasurements.GetFilter(hi);

            float xAMax = Math.Min(cfg2.Cutoff.Frequency, (object)cfg3 == null ? 1000000f : cfg3.Cutoff.Frequency);

            int[] xos = GetOverlapCrossovers(cfg1.Cutoff.Frequency, xAMax, this.capabilities.GetBassManagementFrequencies());

            // When the channel has a mirror on the other side, the list is intersected with the
            // mirror's list, so the result lies in both channels' ranges.
            int chAMix = this.FindMirrorChannel(ch);

            if (chAMix >= 0)
            {
                int[] posX = GetOverlapCrossovers(ChannelMeasurements.GetFilter(chAMix).Cutoff.Frequency,
                    xAMax, this.capabilities.GetBassManagementFrequencies());
                xos = this.IntersectCrossovers(xos, posX);
            }

            // With advanced options, the optimizer scores the candidates using the position-0
            // delays in milliseconds and the linear trim gains of the main, the partner and the
            // channel. A missing partner gets delay 0 and gain 1. Otherwise the first candidate,
            // or 0 if there is none, is used with score 1.
            if (this.settings.ShowAdvancedOptions)
                this.cutoffTable[ch] = CrossoverOptimizer.FindBestCrossovers(cfg2,
                    this.GetDelay(lo, 0, DelayUnit.MILLISECONDS),
                    ArrayMath.DecibelsToLinear(this.GetAverageTrim(lo)),
                    cfg3,
                    hi == -1 ? 0f : this.GetDelay(hi, 0, DelayUnit.MILLISECONDS),
                    hi == -1 ? 1f : ArrayMath.DecibelsToLinear(this.GetAverageTrim(hi)),
                    cfg1,
                    this.GetDelay(ch, 0, DelayUnit.MILLISECONDS),
                    ArrayMath.DecibelsToLinear(this.GetAverageTrim(ch)),
                    xos, s);
            else
                this.cutoffTable[ch] = new CrossoverCandidate[] {
                    new CrossoverCandidate(xos.FirstOrDefault()) { BestScore = 1f }};
        }

        private int FindMirrorChannel(int channel)
        {
            ChannelLocation mirror;

            // Swaps LEFT and RIGHT and keeps only the LANTENO bits, then looks for a location
            // with the same masked bits. Returns -1 when the channel is on neither side or no
            // match exists.
            if ((this.channelLocations[channel] & ChannelLocation.LEFT) == ChannelLocation.LEFT)
            {
                // flip the opposite direction, preserve other flags
                mirror = this.channelLocations[channel] & ~ChannelLocation.LEFT & ChannelLocation.LANTENO;
                mirror |= ChannelLocation.RIGHT;
            }
            else if ((this.channelLocations[channel] & ChannelLocation.RIGHT) == ChannelLocation.RIGHT)
            {
                mirror = this.channelLocations[channel] & ~ChannelLocation.RIGHT & ChannelLocation.LANTENO;
                mirror |= ChannelLocation.LEFT;
            }
            else
            {
                return -1;
            }

            // FirstOrDefault swaps the masked value for the full matching location, or 0 when none
            // matches, so IndexOf below can find it by exact equality.
            mirror = this.channelLocations.FirstOrDefault(
                location => (location & ChannelLocation.LANTENO) == mirror);

            if (mirror != 0)
                return System.Array.IndexOf(this.channelLocations, mirror);
            else
                return -1;
        }

        /// <summary>
        /// Returns the common candidates in first's order, without duplicates. When none are
        /// common, it returns the larger of the two first elements: {60, 80} and {100, 120} give
        /// {100}. That fallback needs both arrays to be non-empty.
        /// </summary>
        private int[] IntersectCrossovers(int[] first, int[] second)
        {
            int[] i = first.Intersect(second).ToArray();

            if (i.Length == 0)
                return new int[] { Math.Max(first[0], second[0]) };

            return i;
        }

        /// <summary>
        /// Keeps the candidates between a low and a high limit. The low limit is a third of an
        /// octave (2^(1/3) = 1.2599211) above maxFrequency, but not below the smallest candidate or
        /// a third of an octave below frequency. The high limit is an octave above frequency,
        /// capped at the largest candidate. For candidates {40, 60, 80, 90, 100, 120, 150},
        /// frequency 60 and maxFrequency 40, the limits are 50.4 and 120, giving {60, 80, 90, 100,
        /// 120}.
        /// </summary>
        private static int[] GetOverlapCrossovers(float frequency, float maxFrequency, int[] candidates)
        {
            // find overlap region
            float lowLimit;
            float highLimit;

            {
                // Min and Max throw InvalidOperationException on an empty candidate array.
                float mincond = candidates.Min();
                lowLimit = Math.Max(maxFrequency * 1.2599211f, mincond);
                lowLimit = Math.Max(lowLimit, frequency / 1.2599211f);

                highLimit = Math.Min(frequency * 2f, (float)candidates.Max());

                // If the limits cross, both collapse to the larger of the smallest candidate and
                // the lower of frequency and maxFrequency. For frequency 60 and maxFrequency 120,
                // the low limit of 151.2 exceeds the high limit of 120, so both become 60, and the
                // 80 floor below widens the result to {60, 80}.
                if (lowLimit > highLimit)
                {
                    lowLimit = Math.Max(mincond, Math.Min(frequency, maxFrequency));
                    highLimit = lowLimit;
                }

                highLimit = Math.Max(highLimit, 80f);
            }

            // create a list of crossovers in overlap region
            return candidates.Where(candidate => lowLimit <= candidate
                && candidate <= highLimit).ToArray();
        }

        /// <summary>
        /// Evaluates the composed target curve for one channel at pointCount points from
        /// minFrequency to maxFrequency, and records the values before returning them.
        /// </summary>
        internal float[] BuildTargetCurve(FilterOptions[] options,
            SpeakerSettings[] speakers,
            ChannelData[] peqs,
            int targetCurveIndex, float[] gains,
            int channel, int pointCount, float minFrequency, float maxFrequency)
        {
            ICurveFilter computeOps = CreateTargetCurve(options,
                speakers, peqs, targetCurveIndex, gains,
                channel);
            
            float[] values = computeOps.Evaluate(
                DecibelConversion.CreateFrequencyAxis(minFrequency, maxFrequency, pointCount), 0f);
            FilterResultRecorder.Record(values);
            return values;
        }

        /// <summary>
        /// Only the three compensation options map to modifiers. Any other value throws.
        /// </summary>
        private ModifierKind ToModifierKind(FilterOptions option)
        {
            switch (option)
            {
                case FilterOptions.MidrangeComp:
                    return ModifierKind.EMID_LRP;
                case FilterOptions.HighFrequencyComp1:
                    return ModifierKind.EHIGH1;
                case FilterOptions.HighFrequencyComp2:
                    return ModifierKind.EHIGH2;
                default:
                    throw new Exception(StringTable.LookupString(12752));
            }
        }

        private IEnumerable<ModifierKind> ToModifierKinds(FilterOptions[] options)
        {
            // Select is deferred, so an unsupported option throws only when the sequence is
            // enumerated.
            return options.Select(option => ToModifierKind(option));
        }

        /// <summary>
        /// Picks the first PEQ entry whose ChannelIndex bit mask includes the channel; ChannelIndex
        /// 5, which is binary 101, covers channels 0 and 2. Its frequencies and dB responses become
        /// linear-gain points. Shift binds tighter than &amp;, so the test reads ChannelIndex &amp;
        /// (1 &lt;&lt; channel). Returns null when there are no entries or none matches.
        /// </summary>
        private IEnumerable<Lanteno.Core.Point> GetPeqPoints(ChannelData[] peqs, int channel)
        {
            if (peqs != null)
            {
                ChannelData peq = peqs
                    .FirstOrDefault(data => ((data.ChannelIndex
                        & 0x1 << channel) != 0));
                if (peq != null)
                    return peq.Coefficients.Select((frequency, i) => new Lanteno.Core.Point(frequency, ArrayMath.DecibelsToLinear(peq.Response[i])));
            }

            return null;
        }

        /// <summary>
        /// Composes a channel's target at a fixed 48 kHz, in this order: the device's internal base
        /// curve, the compensation modifiers, then biquads for speaker entries whose Index mask
        /// includes the channel and whose SpeakerType is not negative. The sampled gains, the PEQ
        /// points and any device custom curve follow.
        /// </summary>
        private ICurveFilter CreateTargetCurve(FilterOptions[] options,
            SpeakerSettings[] speakers,
            ChannelData[] peqs,
            int targetCurveIndex, float[] gains,
            int channel)
        {
            float sampleRate = 48000f;
            
            int effectiveTargetCurveIndex =
                device.GetInternalTargetCurveIndex(targetCurveIndex, channel);

            BaseTargetCurve bt = new BaseTargetCurve()
            {
                BaseTargetCurveType = (PositionSlot)effectiveTargetCurveIndex
            };

            List<ICurveFilter> parts = new List<ICurveFilter>();
            parts.Add(bt);
            parts.Add(new TargetCurveModifiers(ToModifierKinds(options), sampleRate));
            
            if (speakers != null)
            {
                // Speaker gain is given in dB and converted to linear for the biquad.
                var biquads = speakers.Where(speaker => ((speaker.Index & (0x1 << channel)) != 0)
                    && speaker.SpeakerType >= 0).Select(speaker => new Lanteno.Dsp2.Biquad((Glyph)speaker.SpeakerType,
                    speaker.Distance, speaker.Level, ArrayMath.DecibelsToLinear(speaker.Gain), sampleRate)).Cast<ICurveFilter>();
                parts.AddRange(biquads);
            }

            if (gains != null)
                parts.Add(
                    new SegmentProcessor(
                        new SampledSignal(gains, sampleRate)
                    ));

            if (peqs != null)
            {
                var points = this.GetPeqPoints(peqs, channel);
                if (points != null)
                    parts.Add(new SegmentProcessor(new Lanteno.Dsp2.PointCollection(points)));
            }

            float[] customCurve = device.GetTargetCurve(targetCurveIndex, channel);

            if (customCurve != null)
            {
                parts.Add(new SegmentProcessor(new SampledSignal(customCurve, sampleRate)));
            }

            return new CompositeFunction(parts.Cast<object>());
        }

        /// <summary>
        /// Stores the chosen curve index and updates each channel's BoostCutFilter in place, then
        /// rebuilds all FIR filters for that curve.
        /// </summary>
        internal void ApplyTargetCurves(FilterOptions[] options,
            SpeakerSettings[] speakers,
            ChannelData[] peqs,
            int targetCurveIndex, float[] gains)
        {
            targetCurve = targetCurveIndex;

            for (int i = 0; i < channelCount; i++)
            {
                BoostCutFilter filter = ChannelMeasurements.GetFilter(i);

                if ((object)filter != null)
                {
                    // Channels whose location has all DOLBY_ELEVATION bits get DolbyElevation
                    // enabled and never the midrange modifier. Subwoofers never get the midrange
                    // modifier either.
                    bool extras = (this.channelLocations[i] & ChannelLocation.DOLBY_ELEVATION) == ChannelLocation.DOLBY_ELEVATION;

                    if (!ChannelMeasurements.IsSubwoofer(i)
                        && !extras
                        && options.Contains(FilterOptions.MidrangeComp))
                    {
                        if (!filter.TargetCurve.TargetCurveModifiers.Contains(ModifierKind.EMID_LRP))
                        {
                            filter.TargetCurve.TargetCurveModifiers.Add(ModifierKind.EMID_LRP);
                        }
                    }

                    else if (filter.TargetCurve.TargetCurveModifiers.Contains(ModifierKind.EMID_LRP))
                    {
                        bool removed =
                            filter.TargetCurve.TargetCurveModifiers.Remove(
                                ModifierKind.EMID_LRP);
                    }

                    filter.TargetCurve.DolbyElevation.IsEnabled = extras;

                    IEnumerable<Lanteno.Core.Point> pp = GetPeqPoints(peqs, i);

                    // The interpolated points are cleared one by one and replaced with the
                    // channel's PEQ points, so points from an earlier call do not accumulate.
                    while (filter.TargetCurve.InterpolatedCurve.PointCollection.Count > 0)
                        filter.TargetCurve.InterpolatedCurve.PointCollection.RemoveAt(0);

                    if (pp != null)
                        foreach (Lanteno.Core.Point p1 in pp)
                            filter.TargetCurve.InterpolatedCurve.PointCollection.Add(p1);

                    float[] curve = device.GetTargetCurve(targetCurveIndex, i);

                    if (curve != null)
                    {
                        // A device custom curve is wrapped as a 16384-point spectrum of a 48 kHz
                        // signal. Without one, any earlier custom curve is removed.
                        filter.TargetCurve.CustomCurve = new ComplexToRealTransform(
                            new RealSpectrumTransform(new SampledSignal(curve, 48000f),
                            16384));
                    }
                    else
                        filter.TargetCurve.CustomCurve = null;
                }
            }

            // When SignatureVerification.c6ed4be09a2f53164a8cb31c29b689874 returns true for the
            // device's assembly, a message is shown and three random points are added to each
            // active channel's curve before the rebuild.
            if (SignatureVerification.c6ed4be09a2f53164a8cb31c29b689874(device.GetType().Assembly))
            {
                MessageBoxResult foo = System.Windows.MessageBox.Show(StringTable.LookupString(12793), StringTable.LookupString(10953));
                Random r = new Random();

                for (int i = 0; i < this.channelCount; i++)
                {
                    if (this.IndexOfChannel(i) != -1)
                    {
                        BoostCutFilter cfg = ChannelMeasurements.GetFilter(i);

                        for (int j = 0; j < 3; j++)
                        {
                            // Gain is drawn from -9 to 9 dB and pushed 6 dB away from zero, so its
                            // size lies between 6 and 15 dB.
                            float gain = (float)(r.NextDouble() * 18d - 9d);
                            gain += gain > 0f ? 6 : -6;

                            float frequency;

                            if (ChannelMeasurements.IsSubwoofer(i))
                            {
                                // Log-uniform frequency: 50 to 400 Hz (50 times 8) for subwoofers,
                                // and 500 to 10000 Hz (500 times 20) otherwise.
                                frequency = (float)System.Math.Pow(10d, r.NextDouble() * System.Math.Log10(8d) + System.Math.Log10(50d));
                            }
                            else
                            {
                                frequency = (float)System.Math.Pow(10d, r.NextDouble() * System.Math.Log10(20d) + System.Math.Log10(500d));
                            }

                            cfg.TargetCurve.InterpolatedCurve.PointCollection.Add(new Lanteno.Core.Point(frequency, ArrayMath.DecibelsToLinear(gain)));
                        }
                    }
                }
            }

            // After this, filters matches targetCurveIndex and each filter is tagged with that
            // public index.
            RebuildFilters(targetCurveIndex);
        }

        /// <summary>
        /// Appends PEQ entries for the chosen compensation options to a copy of the speaker array,
        /// each applied to every non-subwoofer channel through a bit mask. Options outside the
        /// three compensation flags are dropped. When both high-frequency flags are set, 2 is
        /// subtracted from the combined value.
        /// </summary>
        private SpeakerSettings[] AddCompensationFilters(SpeakerSettings[] speakers, FilterOptions options)
        {
            options &= FilterOptions.MidrangeComp | FilterOptions.HighFrequencyComp1 | FilterOptions.HighFrequencyComp2;

            if ((options & FilterOptions.HighFrequencyComp1) == FilterOptions.HighFrequencyComp1
                && (options & FilterOptions.HighFrequencyComp2) == FilterOptions.HighFrequencyComp2)
            {
                options = (FilterOptions)((int)options - 2);
            }

            if (options == FilterOptions.None) return speakers;

            int includedCount = 0;

            // The count adds one for each enum value contained in options. The midrange option
            // adds one more because it produces two entries.
            foreach (FilterOptions fo in System.Enum.GetValues(typeof(FilterOptions)))
            {
                if ((options & fo) == fo)
                {
                    includedCount++;
                }
            }

            // Midrange has two filters when both enabled
            if ((options & FilterOptions.MidrangeComp) == FilterOptions.MidrangeComp)
            {
                includedCount++;
            }

            int currentCount = 0;

            if (speakers != null)
            {
                currentCount = speakers.Length;
                SpeakerSettings[] tempPEQ = speakers;
                // The old entries are copied to the front of a larger array, and the new ones
                // follow from currentCount.
                speakers = new SpeakerSettings[currentCount + includedCount];
                tempPEQ.CopyTo(speakers, 0);
            }
            else
            {
                currentCount = 0;
                speakers = new SpeakerSettings[includedCount];
            }

            int channelMask = 0;

            for (int i = 0; i < channelCount; i++)
            {
                if (!ChannelMeasurements.IsSubwoofer(i))
                {
                    // Mask of non-subwoofer channels: with 4 channels and channel 3 a subwoofer,
                    // it is 1 + 2 + 4 = 7.
                    channelMask += (int)System.Math.Pow(2, i);
                }
            }

            foreach (FilterOptions fo in System.Enum.GetValues(typeof(FilterOptions)))
            {
                switch (fo & options)
                {
                    // High shelves: -2 dB for the first option and -4 dB for the second, both with
                    // Distance 10000 and Level 0.
                    case FilterOptions.HighFrequencyComp1:
                        speakers[currentCount].Index = channelMask;
                        speakers[currentCount].Gain = -2.0f;
                        speakers[currentCount].Distance = 10000f;
                        speakers[currentCount].Level = 0f;
                        speakers[currentCount].SpeakerType = MPEQ_TYPE.HIGH_SHELF;
                        currentCount++;
                        break;

                    case FilterOptions.HighFrequencyComp2:
                        speakers[currentCount].Index = channelMask;
                        speakers[currentCount].Gain = -4.0f;
                        speakers[currentCount].Distance = 10000f;
                        speakers[currentCount].Level = 0f;
                        speakers[currentCount].SpeakerType = MPEQ_TYPE.HIGH_SHELF;
                        currentCount++;
                        break;

                    // Midrange adds two parametric entries of -2.4 dB with Level 3.0, at Distance
                    // 1800 and 2250.
                    case FilterOptions.MidrangeComp:
                        speakers[currentCount].Index = channelMask;
                        speakers[currentCount].Gain = -2.4f;
                        speakers[currentCount].Distance = 1800f;
                        speakers[currentCount].Level = 3.0f;
                        speakers[currentCount].SpeakerType = MPEQ_TYPE.PARAMETRIC;
                        currentCount++;

                        speakers[currentCount].Index = channelMask;
                        speakers[currentCount].Gain = -2.4f;
                        speakers[currentCount].Distance = 2250f;
                        speakers[currentCount].Level = 3.0f;
                        speakers[currentCount].SpeakerType = MPEQ_TYPE.PARAMETRIC;
                        currentCount++;
                        break;
                }
            }

            return speakers;
        }

        /// <summary>
        /// Designs a fresh FIR filter for every channel that has a BoostCutFilter and sets the
        /// others to null. The device maps the public curve index to an internal one per channel,
        /// and an internal index of 100 throws. Subwoofers keep their own base curve, while other
        /// channels get the mapped one. Each filter is tagged with the public index, not the
        /// internal one.
        /// </summary>
        private void RebuildFilters(int targetCurveIndex)
        {
            for (int i = 0; i < channelCount; i++)
            {
                BoostCutFilter filter = ChannelMeasurements.GetFilter(i);
                if ((object)filter == null)
                {
                    filters[i] = null;
                    continue;
                }

                int eTargetCurveIndex = device.GetInternalTargetCurveIndex(targetCurveIndex, i);

                if (eTargetCurveIndex == 100)
                {
                    throw new System.Exception(StringTable.LookupString(12896));
                }

                if (!ChannelMeasurements.IsSubwoofer(i))
                {
                    filter.TargetCurve.BaseTargetCurve.BaseTargetCurveType = (PositionSlot)eTargetCurveIndex;
                }

                filters[i] = filter.BuildFirFilter();
                filters[i].targetCurveIndex = targetCurveIndex;
            }
        }

        /// <summary>
        /// Returns the crossovers entry at the given index. crossovers is indexed by position in
        /// ActiveChannels and is null until ApplyCutoffs runs.
        /// </summary>
        internal int GetChannelDelay(int channel)
        {
            return crossovers[channel];
        }

        /// <summary>
        /// Maps an error code to a message. The 23 codes from -2147220992 up to -2147220970 index
        /// the first 23 entries directly, so -2147220990 gives entry 2. Two other codes share one
        /// separate message. Any other code returns the last entry followed by the numeric code.
        /// </summary>
        internal static string DescribeError(Win32Error error)
        {
            string[] messages = new string[] {
                StringTable.LookupString(12947),
                StringTable.LookupString(13044),
                StringTable.LookupString(13194),
                StringTable.LookupString(13502),
                StringTable.LookupString(13738),
                StringTable.LookupString(14032),
                StringTable.LookupString(14278),
                StringTable.LookupString(14391),
                StringTable.LookupString(14727),
                StringTable.LookupString(14830),
                StringTable.LookupString(14974),
                StringTable.LookupString(15240),
                StringTable.LookupString(15351),
                StringTable.LookupString(15647),
                StringTable.LookupString(15760),
                StringTable.LookupString(15984),
                StringTable.LookupString(16176),
                StringTable.LookupString(16374),
                StringTable.LookupString(16658),
                StringTable.LookupString(16992),
                StringTable.LookupString(17148),
                StringTable.LookupString(17452),
                StringTable.LookupString(17726),
                StringTable.LookupString(17912)
            };

            int code = (int)error;

            if (code >= -2147220992 && code < -2147220969)
            {
                return messages[code - (-2147220992)];
            }

            if (code == -2147023729 || code == -2147024865)
            {
                return StringTable.LookupString(17983);
            }

            return messages[messages.Length - 1] + code.ToString();
        }

        /// <summary>
        /// Session labels take precedence for an exact location key; otherwise the built-in
        /// description is used. This reads session, so Initialize must have run.
        /// </summary>
        internal string GetChannelName(ChannelLocation location)
        {
            IDictionary<ChannelLocation, string> labels = this.session.LocationLabels;

            if (labels != null)
            {
                if (labels.ContainsKey(location))
                    return labels[location];
            }
            
            return DescribeChannelLocation(location);
        }

        /// <summary>
        /// Accepts input whose channel list and locations match the active zone exactly and in the
        /// same order. On a mismatch, a licensed session shows the processor name and rejects. An
        /// unlicensed session rejects only when the input lists channels and locations and none of
        /// the active channels appears among them; otherwise it warns and accepts.
        /// </summary>
        internal bool ValidateTrimConfiguration(EqCurveData input)
        {
            bool warnconf = true;
            int[] channels = ActiveChannels;

            if (input.Channels != null &&
                input.ChannelLocations != null &&
                channels.Length == input.Channels.Length)
            {
                for (int i = 0; i < channels.Length; i++)
                {
                    if (channels[i] != input.Channels[i] ||
                        input.ChannelLocations[i] != channelLocations[channels[i]])
                    {
                        warnconf = false;
                        break;
                    }
                }
            }
            else
            {
                warnconf = false;
            }

            if (!warnconf)
            {
                string processorName;

                if (this.session.IsLicensed)
                {
                    processorName = this.session.ProcessorName;
                    MessageBoxResult foo = MessageBoxHelper.Show(processorName,
                        StringTable.LookupString(11303),
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                    return false;
                }

                bool notFound = true;

                if (input.Channels != null &&
                    input.ChannelLocations != null)
                {
                    for (int i = 0; i < channels.Length; i++)
                    {

                        // BinarySearch requires input.Channels to be sorted ascending. An unsorted
                        // list can report a channel that is present as missing.
                        if (Array.BinarySearch(input.Channels, channels[i]) > -1)
                        {
                            notFound = false;
                            break;
                        }
                    }
                }
                else
                {
                    notFound = false;
                }

                if (notFound)
                    return false;

                MessageBoxHelper.Show(StringTable.LookupString(18175),
                    StringTable.LookupString(18611), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return true;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Receives the device serial and returns license text. A null return tells CheckLicense
        /// the user cancelled.
        /// </summary>
        public delegate string SerialProvider(string serial);

        public delegate void NotifyHandler();

        /// <summary>
        /// Signature of OnCompleted, which RunSpeakerDetection raises at its end.
        /// </summary>
        public delegate void CompletionCallback();

        public delegate void StepHandler();
    }
}
