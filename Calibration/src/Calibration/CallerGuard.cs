/*
 * Its static constructor calls VerifyCaller once, before the class's first use.
 */
using System.Security;

namespace Calibration;

internal class CallerGuard
{
    static CallerGuard()
    {
        global::Lanteno.Security.SignatureVerification.VerifyCaller();
	}
}
