/*
 * Declares an empty struct; sizeof gives one byte, and a static constructor verifies the caller.
 */
namespace AudioProcessing
{
	public struct NativeHandle53
	{
		static NativeHandle53()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
