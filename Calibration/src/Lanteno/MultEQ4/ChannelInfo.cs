namespace Lanteno.MultEQ4
{
    /// <summary>
    /// The capabilities of one device channel: the locations it may take (the first is the one used
    /// when nothing else is chosen; defaultLocationIndex is the one offered first), the zones it
    /// belongs to, and per-channel sample rates and taps that override the device-wide lists in
    /// DeviceCapabilities when they are not null.
    /// </summary>
    public class ChannelInfo
    {
        public bool level0Switchable;
        public bool level1Switchable;
        public bool isActiveSpeaker;
        public int[] bassManagementFrequencies;
        public int[] sampleRates;
        public int[][] supportedTaps;
        public int[] ALFCSampleRates;
        public int[][] ALFCSupportedTaps;
        public bool supportsALFC;
        public int[] supportedZones;
        public ChannelLocation[] supportedLocations;
        public int defaultLocationIndex;

        public ChannelInfo(bool level0Switchable,
                           bool level1Switchable,
                           bool isActiveSpeaker,
                           int[] bassManagementFrequencies,
                           int[] sampleRates,
                           int[][] supportedTaps,
                           int[] ALFCSampleRates,
                           int[][] ALFCSupportedTaps,
                           int[] supportedZones,
                           ChannelLocation[] supportedLocations,
                           int defaultLocationIndex)
        {
            this.level0Switchable = level0Switchable;
            this.level1Switchable = level1Switchable;
            this.isActiveSpeaker = isActiveSpeaker;
            this.bassManagementFrequencies = bassManagementFrequencies;
            this.sampleRates = sampleRates;
            this.supportedTaps = supportedTaps;
            this.ALFCSampleRates = ALFCSampleRates;
            this.ALFCSupportedTaps = ALFCSupportedTaps;
            // ALFC counts as supported when the channel lists ALFC rates or taps of its own.
            this.supportsALFC = ALFCSampleRates != null || ALFCSupportedTaps != null;
            this.supportedZones = supportedZones;
            this.supportedLocations = supportedLocations;
            this.defaultLocationIndex = defaultLocationIndex;
        }
    }
}
