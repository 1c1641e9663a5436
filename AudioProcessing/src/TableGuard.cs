/*
 * Memberless struct whose static constructor calls VerifyCaller once, at type initialization.
 */
namespace AudioProcessing
{
    public struct TableGuard
    {
        static TableGuard()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }
}
