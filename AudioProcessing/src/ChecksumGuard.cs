/*
 * Memberless struct; its static constructor runs VerifyCaller once, at type initialization.
 */
namespace AudioProcessing
{
    public struct ChecksumGuard
    {
        static ChecksumGuard()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }
}
