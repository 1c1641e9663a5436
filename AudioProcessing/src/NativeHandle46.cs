/*
 * Empty struct with no fields; its sole member runs caller verification at type initialization.
 */
namespace AudioProcessing
{
	public struct NativeHandle46
	{
		static NativeHandle46()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
