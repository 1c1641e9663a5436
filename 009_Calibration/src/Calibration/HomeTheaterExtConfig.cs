using Lanteno.MultEQ4;

namespace Calibration
{
    /// <summary>
    /// The Mrate3 stage filters for Mrate3HomeTheaterEXT processors: subwoofers get the resampling
    /// tables, as in DefaultSpeakerCurves, and the other speakers the wide low-pass of
    /// AlternateSpeakerCurves.
    /// </summary>
    internal class HomeTheaterExtConfig : ILoudspeakerAnalyzer
    {
        public virtual float[][] ComputeCurves(int channel, VSpeakerType speakerType, float crossover)
        {
            if (speakerType == VSpeakerType.SUBWOOFER)
                return new float[3][]
                {
                    FirCoefficientTables.ShortResampleTaps,
                    FirCoefficientTables.NarrowResampleTaps,
                    FirCoefficientTables.MidResampleTaps
                };
            return new float[3][]
            {
                FirCoefficientTables.WideLowPassTaps,
                FirCoefficientTables.WideLowPassTaps,
                FirCoefficientTables.WideLowPassTaps
            };
        }

        public virtual bool[] GetMaskFlags(int channel, VSpeakerType speakerType, float crossover)
        {
            return null;
        }
    }
}
