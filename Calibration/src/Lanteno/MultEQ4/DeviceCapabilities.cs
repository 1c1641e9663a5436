/*
 * Describes what a device accepts: channel count, crossover frequencies, sample rates and tap
 * counts for normal and ALFC modes, zone names, and one ChannelInfo entry per channel. The
 * per-channel getters first reject a channel above numChannels. They then prefer the ChannelInfo
 * value and fall back to the device-wide field when that value is null. Crossover frequencies fall
 * back to a built-in list when none were given.
 */
using Calibration;

namespace Lanteno.MultEQ4
{
    public class DeviceCapabilities
    {
        public int numChannels;     // Total number of channels in the system, not including subwoofers.
        public int[] bassManagementFrequencies;  // lists possible bass management frequencies the system can accept.
        public int[] sampleRates;                // supported sample rates (Hz)
        public int[][] supportedTaps;            // supported taps for each sample rate
        public int[] ALFCSampleRates;            // supported ALFC sample rates (Hz)
        public int[][] ALFCSupportedTaps;        // supported ALFC taps for each sample rate
        public bool usesMrate3;                  // Specifies whether the processing platform's DSP uses 3x sample rate during normal mode, else 2x sample rate.
        public string[] supportedZoneNames;      // supported zone names ("Direct", "Natural", "Actual")
        public bool channelPairBassManagementFrequenciesMustBeTheSame;    // true if bass crossovers of the main and surround speakers (if exists) must be identical.
        public bool computeAllSampleRates;       // true if filters must be computed for all supported sample rates
        public ChannelInfo[] channelInfos;       // Specifies the capabilities corresponding to each possible speaker configuration on each channel.

        /// <summary>
        /// Leaves usesMrate3 false; use the overload below to set it.
        /// </summary>
        public DeviceCapabilities(int numChannels,      // Constructor
                                  int[] bassManagementFrequencies, 
                                  int[] sampleRates, 
                                  int[][] supportedTaps, 
                                  int[] ALFCSampleRates, 
                                  int[][] ALFCSupportedTaps, 
                                  string[] supportedZoneNames, 
                                  bool channelPairBassManagementFrequenciesMustBeTheSame,
                                  bool computeAllSampleRates,
                                  ChannelInfo[] channelInfos)
        {
            this.numChannels = numChannels;
            this.bassManagementFrequencies = bassManagementFrequencies;
            this.sampleRates = sampleRates;
            this.supportedTaps = supportedTaps;
            this.ALFCSampleRates = ALFCSampleRates;
            this.ALFCSupportedTaps = ALFCSupportedTaps;
            this.supportedZoneNames = supportedZoneNames;
            this.channelPairBassManagementFrequenciesMustBeTheSame = channelPairBassManagementFrequenciesMustBeTheSame;
            this.computeAllSampleRates = computeAllSampleRates;
            this.channelInfos = channelInfos;
            this.usesMrate3 = false;
        }

        /// <summary>
        /// Identical to the constructor above, but also takes the usesMrate3 flag.
        /// </summary>
        public DeviceCapabilities(int numChannels,      // Constructor
                                  int[] bassManagementFrequencies,
                                  int[] sampleRates,
                                  int[][] supportedTaps,
                                  int[] ALFCSampleRates,
                                  int[][] ALFCSupportedTaps,
                                  string[] supportedZoneNames,
                                  bool channelPairBassManagementFrequenciesMustBeTheSame,
                                  bool computeAllSampleRates,
                                  ChannelInfo[] channelInfos,
                                  bool useMrate3)
        {
            this.numChannels = numChannels;
            this.bassManagementFrequencies = bassManagementFrequencies;
            this.sampleRates = sampleRates;
            this.supportedTaps = supportedTaps;
            this.ALFCSampleRates = ALFCSampleRates;
            this.ALFCSupportedTaps = ALFCSupportedTaps;
            this.supportedZoneNames = supportedZoneNames;
            this.channelPairBassManagementFrequenciesMustBeTheSame = channelPairBassManagementFrequenciesMustBeTheSame;
            this.computeAllSampleRates = computeAllSampleRates;
            this.channelInfos = channelInfos;
            this.usesMrate3 = useMrate3;
        }


        /// <summary>
        /// Defaults to 8 channels with every list null and paired crossovers required to match.
        /// Because channelInfos is null here, the per-channel getters need it assigned before use.
        /// </summary>
        public DeviceCapabilities()
        {
            this.numChannels = 8;
            this.bassManagementFrequencies = null;
            this.sampleRates = null;
            this.supportedTaps = null;
            this.ALFCSampleRates = null;
            this.ALFCSupportedTaps = null;
            this.supportedZoneNames = null;
            this.channelPairBassManagementFrequenciesMustBeTheSame = true;
            this.computeAllSampleRates = false;
            this.channelInfos = null;
            this.usesMrate3 = false;
        }

        /// <summary>
        /// Used when no bass management list was supplied. It holds 18 values, from 40 to 200 Hz in
        /// steps of 10, then 250.
        /// </summary>
        private static readonly int[] _defaultCrossoverFrequencies =
           { 40, 50, 60, 70, 80, 90, 100, 110, 120, 130, 140, 150, 160, 170, 180, 190, 200, 250 };

        /// <summary>
        /// Valid channels run from 0 to numChannels, and channelInfos needs an entry at each such
        /// index. Above numChannels the result is null.
        /// </summary>
        public int[] GetZones(int ch)   // returns array of indices of zones supported on channel ch
        {
            if (ch > numChannels)
                return null;

            // Per-channel zones take priority. Otherwise every zone name is allowed: with three
            // names, a new array {0, 1, 2} is built on each call. With neither set, the result is
            // null.
            if (channelInfos[ch].supportedZones != null)
                return channelInfos[ch].supportedZones;
            else if (supportedZoneNames != null)
            {
                int[] zones = new int[supportedZoneNames.Length];
                for (int i = 0; i < supportedZoneNames.Length; ++i)
                    zones[i] = i;
                return zones;
            }
            else
                return null;
        }

        public bool SupportsALFC(int ch)
        {
            if (ch > numChannels)
                return false;
            // Above numChannels the answer is false; otherwise it is the channel's own flag.
            return channelInfos[ch].supportsALFC;
        }

        public int[][] GetTaps(int ch, bool useALFCIfSupported)
        {
            if (ch > numChannels)
                return null;

            // ALFC taps are used only when both requested and supported. If a channel without ALFC
            // is asked with useALFCIfSupported true, it gets its normal taps. In either mode a
            // per-channel list overrides the device-wide one.
            if (useALFCIfSupported && SupportsALFC(ch))
            {
                if (channelInfos[ch].ALFCSupportedTaps != null)
                    return channelInfos[ch].ALFCSupportedTaps;
                else
                    return ALFCSupportedTaps;
            }
            else
            {
                if (channelInfos[ch].supportedTaps != null)
                    return channelInfos[ch].supportedTaps;
                else
                    return supportedTaps;
            }
        }

        public int[] GetSampleRates(int ch, bool useALFCIfSupported)
        {
            if (ch > numChannels)
                return null;

            // Follows the same selection as GetTaps: ALFC only when requested and supported, and a
            // per-channel list before the device-wide list.
            if (useALFCIfSupported && SupportsALFC(ch))
            {
                if (channelInfos[ch].ALFCSampleRates != null)
                    return channelInfos[ch].ALFCSampleRates;
                else
                    return ALFCSampleRates;
            }
            else
            {
                if (channelInfos[ch].sampleRates != null)
                    return channelInfos[ch].sampleRates;
                else
                    return sampleRates;
            }
        }


        public int[] GetBassManagementFrequencies()   // returns list of possible standard crossover frequencies
        {
            // Returns the stored array reference itself, so a caller that edits it changes what
            // later calls see, including the shared default list.
            return bassManagementFrequencies != null ? bassManagementFrequencies : _defaultCrossoverFrequencies;
        }

    }
}
