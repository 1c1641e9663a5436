/*
 * Static constructor calls SignatureVerification.VerifyCaller once, before the type's first use.
 */
using Lanteno.Security;

namespace AudioProcessing
{
    internal class CallerVerifier
	{
		static CallerVerifier()
		{
			SignatureVerification.VerifyCaller();
		}
	}
}
