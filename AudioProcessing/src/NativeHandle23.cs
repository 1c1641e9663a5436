/*
 * Declares an empty struct; sizeof gives one byte, and a static constructor verifies the caller.
 */
namespace AudioProcessing
{
	public struct NativeHandle23
	{
		static NativeHandle23()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
