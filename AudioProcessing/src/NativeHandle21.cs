/*
 * Empty struct with no fields; its sole member runs caller verification at type initialization.
 */
namespace AudioProcessing
{
	public struct NativeHandle21
	{
		static NativeHandle21()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
