/*
 * Holds no data; its only code is a static constructor calling the caller check.
 */
namespace AudioProcessing
{
	public struct SignatureGuardA
	{
		static SignatureGuardA()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
