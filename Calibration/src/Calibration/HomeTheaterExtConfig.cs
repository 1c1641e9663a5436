using Lanteno.MultEQ4;

namespace Calibration
{
    /// <summary>
    /// The Mrate3 stage filters for Mrate3HomeTheaterEXT processors: subwoofers get the resampling
    /// tables of DefaultSpeakerCurves, and the other speakers the wide low-pass of
    /// AlternateSpeakerCurves.
    /// </summary>
    internal class HomeTheaterExtConfig : DefaultSpeakerCurves
    {
        private readonly AlternateSpeakerCurves speakerCurves = new AlternateSpeakerCurves();

        public override float[][] ComputeCurves(int channel, VSpeakerType speakerType, float crossover)
        {
            if (speakerType == VSpeakerType.SUBWOOFER)
                return base.ComputeCurves(channel, speakerType, crossover);
            return speakerCurves.ComputeCurves(channel, speakerType, crossover);
        }
    }
}
