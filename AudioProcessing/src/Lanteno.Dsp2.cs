/*
 * Runs a caller signature check once, through the static constructor, before the type's first use.
 */
using System.Runtime.CompilerServices;

namespace AudioProcessing
{
    public class VerificationGuard
    {
        public VerificationGuard()
        {
        }

        static VerificationGuard()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }
}
