/*
 * Holds no data; its only code is a static constructor calling the caller check.
 */
namespace AudioProcessing
{
	public struct SignatureGuardF
	{
		static SignatureGuardF()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
