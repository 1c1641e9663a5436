/*
 * Wraps one int; its static constructor calls Lanteno's VerifyCaller.
 */
namespace AudioProcessing
{
    public struct CallerStamp
    {
        public int Value;

        static CallerStamp()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }
}
