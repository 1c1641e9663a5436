/*
 * Memberless struct whose static constructor calls VerifyCaller once, at type initialization.
 */
namespace AudioProcessing
{
    public struct ContextGuard
    {
        static ContextGuard()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }
}
