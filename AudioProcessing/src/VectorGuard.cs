/*
 * Memberless struct whose static constructor calls VerifyCaller once, at type initialization.
 */
namespace AudioProcessing
{
    public struct VectorGuard
    {
        static VectorGuard()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }
}
