/*
 * Empty struct with no fields; its sole member runs caller verification at type initialization.
 */
namespace AudioProcessing
{
	public struct NativeHandle16
	{
		static NativeHandle16()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
