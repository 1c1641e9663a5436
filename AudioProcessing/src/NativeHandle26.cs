/*
 * Empty struct with no fields; its sole member runs caller verification at type initialization.
 */
namespace AudioProcessing
{
	public struct NativeHandle26
	{
		static NativeHandle26()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
