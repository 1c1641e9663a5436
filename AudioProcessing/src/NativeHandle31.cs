/*
 * Empty struct with no fields; its sole member runs caller verification at type initialization.
 */
namespace AudioProcessing
{
	public struct NativeHandle31
	{
		static NativeHandle31()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
