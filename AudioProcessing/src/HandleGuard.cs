/*
 * Empty struct whose only code calls VerifyCaller during type initialization.
 */
namespace AudioProcessing
{
    public struct HandleGuard
    {
        static HandleGuard()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }
}
