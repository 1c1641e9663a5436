/*
 * Empty struct; its static constructor runs VerifyCaller when the type initializes.
 */
namespace AudioProcessing
{
    public struct CursorGuard
    {
        static CursorGuard()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }
}
