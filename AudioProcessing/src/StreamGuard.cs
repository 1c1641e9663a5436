/*
 * Memberless struct; its static constructor runs VerifyCaller once, at type initialization.
 */
namespace AudioProcessing
{
    public struct StreamGuard
    {
        static StreamGuard()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }
}
