/*
 * Empty struct with no fields; its sole member runs caller verification at type initialization.
 */
namespace AudioProcessing
{
	public struct NativeHandle06
	{
		static NativeHandle06()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
