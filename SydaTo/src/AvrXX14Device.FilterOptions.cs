/*
 * Answers the MultEQ device queries: the firmware version comes from the stored DSPVersion, the
 * filter level range is symmetric around zero, and the filter option methods leave the caller's
 * options unchanged unless a subclass overrides them.
 */
using Lanteno.MultEQ4;

namespace SydaTo
{
    public partial class AvrXX14Device : Lanteno.MultEQ4.LantenoMic, IMultEQDevice, IALResponseMeasurement, IALMeasurement
    {
        // IMultEQDevice
        public string GetDSPFirmwareVersion()
        {
            return DSPVersion;
        }

        /// <summary>
        /// If the maximum filter gain is 12, this yields -12 to 12.
        /// </summary>
        public void GetFilterLevelOffsetRange(ref float minimum, ref float maximum) 
        {
            minimum = -GetMaximumFilterGain();
            maximum = GetMaximumFilterGain();
        }

        public virtual void GetFilterOptionDefaults(ref FilterOptions options)
        {

        }

        public virtual void GetFilterOptions(ref FilterOptions options)
        {

        }

        public string GetHardwareVersion()
        {
            return "unavailable";
        }
    }
}
