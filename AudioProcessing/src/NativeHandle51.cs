/*
 * Empty struct with no fields; its sole member runs caller verification at type initialization.
 */
namespace AudioProcessing
{
	public struct NativeHandle51
	{
		static NativeHandle51()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
