/*
 * Memberless struct whose static constructor calls VerifyCaller once, at type initialization.
 */
namespace AudioProcessing
{
    public struct BufferGuard
    {
        static BufferGuard()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }
}
