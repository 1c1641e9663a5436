using Lanteno.HardwareApi;

namespace Analysis
{
    /// <summary>
    /// Maps a channel of stored data onto the channel set in use.
    /// </summary>
    internal static class ChannelResolver
    {
        /// <summary>
        /// This tree knows one generation of channels, so every channel is already its own
        /// closest legacy channel and comes back unchanged.
        /// </summary>
        internal static Channel ToClosestLegacyChannel(Channel channel)
        {
            return channel;
        }
    }
}
