/*
 * Empty struct with no fields; its sole member runs caller verification at type initialization.
 */
namespace AudioProcessing
{
	public struct NativeHandle11
	{
		static NativeHandle11()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
