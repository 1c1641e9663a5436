/*
 * Memberless struct; its static constructor runs VerifyCaller once, at type initialization.
 */
namespace AudioProcessing
{
    public struct LayoutGuard
    {
        static LayoutGuard()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }
}
