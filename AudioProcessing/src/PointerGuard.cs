/*
 * Memberless struct whose static constructor calls VerifyCaller once, at type initialization.
 */
namespace AudioProcessing
{
    public struct PointerGuard
    {
        static PointerGuard()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }
}
