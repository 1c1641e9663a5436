/*
 * Empty struct whose only code calls VerifyCaller during type initialization.
 */
namespace AudioProcessing
{
    public struct SessionGuard
    {
        static SessionGuard()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }
}
