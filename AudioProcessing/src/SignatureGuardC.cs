/*
 * Holds no data; its only code is a static constructor calling the caller check.
 */
namespace AudioProcessing
{
	public struct SignatureGuardC
	{
		static SignatureGuardC()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
