/*
 * Empty struct; its static constructor runs VerifyCaller when the type initializes.
 */
namespace AudioProcessing
{
    public struct MatrixGuard
    {
        static MatrixGuard()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }
}
