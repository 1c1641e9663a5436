/*
 * Empty struct whose only code calls VerifyCaller during type initialization.
 */
namespace AudioProcessing
{
    public struct ConfigGuard
    {
        static ConfigGuard()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }
}
