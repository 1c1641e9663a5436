/*
 * Holds no data; its only code is a static constructor calling the caller check.
 */
namespace AudioProcessing
{
	public struct SignatureGuardB
	{
		static SignatureGuardB()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
