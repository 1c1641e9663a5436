/*
 * Supplies fixed FIR coefficient tables as an ILoudspeakerAnalyzer. A subwoofer gets three
 * different tables. Any other speaker type gets WideLowPassTaps in all three slots. No mask flags
 * are returned, and channel and crossover are ignored.
 */
using Lanteno.AudioServer.Technologies.Measurement;
using Lanteno.MultEQ4;

namespace Calibration
{
    internal class AlternateSpeakerCurves
        : ILoudspeakerAnalyzer
    {
        public AlternateSpeakerCurves()
        {
        }

        /// <summary>
        /// The static constructor runs once, before the first instance or static member is used, so
        /// VerifyCaller has run before ComputeCurves can be reached.
        /// </summary>
        static AlternateSpeakerCurves()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }

        public virtual float[][] ComputeCurves(int channel, VSpeakerType speakerType, float crossover)
        {
            if(speakerType == VSpeakerType.SUBWOOFER)
                return new float[3][]
                {
                    FirCoefficientTables.ShortSmoothingTaps,
                    FirCoefficientTables.NarrowLowPassTaps,
                    FirCoefficientTables.MidLowPassTaps
                };
            // Every non-subwoofer type, including ones added later to VSpeakerType, takes this
            // branch.
            return new float[3][]
            {
                FirCoefficientTables.WideLowPassTaps,
                FirCoefficientTables.WideLowPassTaps,
                FirCoefficientTables.WideLowPassTaps
            };
        }

        public virtual bool[] GetMaskFlags(int channel, VSpeakerType speakerType, float crossover)
        {
            // Null stands for no mask at all, whatever the arguments are, so callers must handle a
            // null result.
            return null;
        }
    }
}
