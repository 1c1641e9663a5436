/*
 * Empty struct with no fields; its sole member runs caller verification at type initialization.
 */
namespace AudioProcessing
{
	public struct NativeHandle41
	{
		static NativeHandle41()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
