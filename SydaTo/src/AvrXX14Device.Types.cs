using Lanteno.MultEQ4;

namespace SydaTo
{
    /// <summary>
    /// What a layout handler of SpkChangeTbl reports: whether it rewrote satellite locations, and
    /// whether a subwoofer slot changed and is now selected.
    /// </summary>
    public struct SpkResult
    {
        public bool SatChanged;
        public bool SW_Changed;
        public bool SW_Select;

        public SpkResult(bool satChanged, bool swChanged, bool swSelect)
        {
            SatChanged = satChanged;
            SW_Changed = swChanged;
            SW_Select = swSelect;
        }
    }

    public partial class AvrXX14Device
    {
        /// <summary>
        /// A layout handler: checks the change at channel slot ch against the flags and may
        /// rewrite locations.
        /// </summary>
        public delegate void DelegSpkChanged(int ch, ref ChannelLocation[] locations, SpkChkFlg f, ref SpkResult ret);

        /// <summary>
        /// Trim adjustment of one extra subwoofer, in half-dB steps.
        /// </summary>
        public struct swTrimType
        {
            public int adjust;
        }

        /// <summary>
        /// Delay adjustment of one extra subwoofer: in samples at 48 kHz, and as the distance
        /// (feet or metres) SetDelays derives from it.
        /// </summary>
        public struct swDelayType
        {
            public int sample_adjust;
            public float dist;
        }

        /// <summary>
        /// The subwoofer mix of up to three subwoofers on one output.
        /// </summary>
        public struct swMixType
        {
            public bool detected;
            public swTrimType sw1trim;
            public swTrimType sw2trim;
            public swTrimType sw3trim;
            public swDelayType sw1delay;
            public swDelayType sw2delay;
            public swDelayType sw3delay;
        }

        /// <summary>
        /// One complex spectrum value.
        /// </summary>
        public struct Complex_tag
        {
            public float re;
            public float im;
        }
    }
}
