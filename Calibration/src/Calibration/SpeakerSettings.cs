/*
 * Holds one speaker's distance, level, gain, index and type; its static constructor calls
 * SignatureVerification.VerifyCaller.
 */
using Lanteno.MultEQ4;
using Lanteno.Security;

namespace Calibration
{
    public struct SpeakerSettings
    {
        static SpeakerSettings()
        {
            SignatureVerification.VerifyCaller();
        }

        internal float Distance;
        internal float Level;
        internal float Gain;
        internal int Index;
        internal MPEQ_TYPE SpeakerType;
    }
}
