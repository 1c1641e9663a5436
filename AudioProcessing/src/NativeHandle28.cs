/*
 * Declares an empty struct; sizeof gives one byte, and a static constructor verifies the caller.
 */
namespace AudioProcessing
{
	public struct NativeHandle28
	{
		static NativeHandle28()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
