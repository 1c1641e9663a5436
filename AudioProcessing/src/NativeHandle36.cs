/*
 * Empty struct with no fields; its sole member runs caller verification at type initialization.
 */
namespace AudioProcessing
{
	public struct NativeHandle36
	{
		static NativeHandle36()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
