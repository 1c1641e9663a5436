/*
 * Empty struct; its static constructor runs VerifyCaller when the type initializes.
 */
namespace AudioProcessing
{
    public struct TokenGuard
    {
        static TokenGuard()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }
}
