/*
 * Memberless struct; its static constructor runs VerifyCaller once, at type initialization.
 */
namespace AudioProcessing
{
    public struct QueueGuard
    {
        static QueueGuard()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }
}
