/*
 * Empty struct whose only code calls VerifyCaller during type initialization.
 */
namespace AudioProcessing
{
    public struct ProfileGuard
    {
        static ProfileGuard()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }
}
