/*
 * Holds no data; its only code is a static constructor calling the caller check.
 */
namespace AudioProcessing
{
	public struct SignatureGuardG
	{
		static SignatureGuardG()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
