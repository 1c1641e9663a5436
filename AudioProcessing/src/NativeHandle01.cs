/*
 * Empty struct with no fields; its sole member runs caller verification at type initialization.
 */
namespace AudioProcessing
{
	public struct NativeHandle01
	{
		static NativeHandle01()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
