/*
 * Adds a Process overload that fixes the sample rate at 48000 and hands everything else on
 * unchanged.
 */
namespace Calibration
{
    public static partial class ChannelProcessor
    {
        public static void Process(float[] output, ChannelData[] channels, int channelIndex)
        {
            ChannelProcessor.Process(output, channels, channelIndex, 48000);
        }

    }
}
