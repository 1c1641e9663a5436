using Lanteno.MultEQ4;

namespace Calibration
{
    /// <summary>
    /// The header of a measurement file as read by EqualizerFileIO.ParseCurveData: the format
    /// version, the channels and their locations (null in the older formats), the saved levels and
    /// the channels they belong to, the counts and the speaker type of every channel.
    /// </summary>
    public class EqCurveData
    {
        public int FileVersion;
        public int[] Channels;
        public ChannelLocation[] ChannelLocations;
        public float[] Levels;
        public int[] LevelChannels;
        public int ChannelCount;
        public int PositionCount;
        public int CurveLength;
        public int HeaderOption;
        public VSpeakerType[] SpeakerTypes;
    }
}
