/*
 * Static constructor hands the executing assembly to SignatureVerification once, before first use.
 */
using Lanteno.Security;

namespace Calibration
{
    public class SignatureGuard
    {
        static SignatureGuard()
        {
            SignatureVerification.c732a12d4ccf3bda6a7bb94c33d2b14ab(System.Reflection.Assembly.GetExecutingAssembly());

        }
   }

}
