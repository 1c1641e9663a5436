/*
 * Memberless struct whose static constructor calls VerifyCaller once, at type initialization.
 */
namespace AudioProcessing
{
    public struct RegistryGuard
    {
        static RegistryGuard()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }
}
