/*
 * Memberless struct whose static constructor calls VerifyCaller once, at type initialization.
 */
namespace AudioProcessing
{
    public struct ScopeGuard
    {
        static ScopeGuard()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }
}
