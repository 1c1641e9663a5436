/*
 * Empty struct; its static constructor runs VerifyCaller when the type initializes.
 */
namespace AudioProcessing
{
    public struct ResultGuard
    {
        static ResultGuard()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }
}
