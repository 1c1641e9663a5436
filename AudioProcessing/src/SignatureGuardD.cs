/*
 * Holds no data; its only code is a static constructor calling the caller check.
 */
namespace AudioProcessing
{
	public struct SignatureGuardD
	{
		static SignatureGuardD()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
