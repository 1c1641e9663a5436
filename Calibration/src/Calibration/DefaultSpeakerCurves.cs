/*
 * Supplies fixed FIR coefficient tables as an ILoudspeakerAnalyzer. Subwoofers get three
 * resampling tables. Every other speaker type gets SharpLowPassTaps in all three slots. No mask
 * flags are returned, and channel and crossover play no part.
 */
using Lanteno.AudioServer.Technologies.Measurement;
using Lanteno.MultEQ4;

namespace Calibration
{
    internal class DefaultSpeakerCurves : ILoudspeakerAnalyzer
    {
        public DefaultSpeakerCurves()
        {
        }

        /// <summary>
        /// Runs once before the type is first used, so VerifyCaller precedes any ComputeCurves
        /// call.
        /// </summary>
        static DefaultSpeakerCurves()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }

        public virtual float[][] ComputeCurves(int channel, VSpeakerType speakerType, float crossover)
        {
            if (speakerType == VSpeakerType.SUBWOOFER)
                return new float[3][]
                {
                    FirCoefficientTables.ShortResampleTaps,
                    FirCoefficientTables.NarrowResampleTaps,
                    FirCoefficientTables.MidResampleTaps
                };
            // This branch covers every speaker type other than SUBWOOFER.
            return new float[3][]
            {
                FirCoefficientTables.SharpLowPassTaps,
                FirCoefficientTables.SharpLowPassTaps,
                FirCoefficientTables.SharpLowPassTaps
            };
        }

        public virtual bool[] GetMaskFlags(int channel, VSpeakerType speakerType, float crossover)
        {
            // Null means no mask for any input.
            return null;
        }
    }
}
