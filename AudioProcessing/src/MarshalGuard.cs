/*
 * Memberless struct whose static constructor calls VerifyCaller once, at type initialization.
 */
namespace AudioProcessing
{
    public struct MarshalGuard
    {
        static MarshalGuard()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }
}
