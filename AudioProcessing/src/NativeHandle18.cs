/*
 * Declares an empty struct; sizeof gives one byte, and a static constructor verifies the caller.
 */
namespace AudioProcessing
{
	public struct NativeHandle18
	{
		static NativeHandle18()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
