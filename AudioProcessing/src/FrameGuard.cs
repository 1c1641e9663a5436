/*
 * Memberless struct whose static constructor calls VerifyCaller once, at type initialization.
 */
namespace AudioProcessing
{
    public struct FrameGuard
    {
        static FrameGuard()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }
}
