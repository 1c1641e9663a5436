/*
 * Pairs up channels in list order, keeping only pairs whose tags pass the left/right metadata
 * check.
 */
namespace Support
{
    using Lanteno.HardwareApi;
    using System.Collections.Generic;
    using System.Linq;

    public static class ChannelPairExtensions
    {
        public static IEnumerable<Channel[]> GetOrderedChannelPairs(this IEnumerable<Channel> channelSeq)
        {
            // Materialising once gives IndexOf stable positions and avoids re-enumerating the
            // source for every channel.
            var channels = channelSeq.ToList();
            return channels.SelectMany(
                    first =>
                        channels,
                        (first, second) => new { ch1 = first, ch2 = second })
                .Where(pair => pair.ch1 != pair.ch2 &&
                                                            (channels.IndexOf(pair.ch1) <
                                                            channels.IndexOf(pair.ch2)))
                .Select(pair =>
                        new[] { pair.ch1, pair.ch2 })
                .Where(pairArray =>
                        ChannelTag.HasSameLeftRightMetadata(pairArray[0].ChannelTag, pairArray[1].ChannelTag));
        }
    }
}
