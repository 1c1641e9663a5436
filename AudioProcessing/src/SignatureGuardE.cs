/*
 * Holds no data; its only code is a static constructor calling the caller check.
 */
namespace AudioProcessing
{
	public struct SignatureGuardE
	{
		static SignatureGuardE()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
