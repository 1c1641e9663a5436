using System.Collections.Generic;

namespace Calibration
{
    /// <summary>
    /// Marks the channels that stand in for a missing LFE subwoofer (front left and right) when
    /// crossovers are chosen.
    /// </summary>
    internal static class ChannelFlagSetter
    {
        private static readonly Dictionary<int, bool> flags = new Dictionary<int, bool>();

        internal static void SetFlag(int channel, bool value)
        {
            lock (flags)
            {
                flags[channel] = value;
            }
        }

        internal static bool GetFlag(int channel)
        {
            lock (flags)
            {
                bool value;
                return flags.TryGetValue(channel, out value) && value;
            }
        }
    }
}
