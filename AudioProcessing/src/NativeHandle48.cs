/*
 * Declares an empty struct; sizeof gives one byte, and a static constructor verifies the caller.
 */
namespace AudioProcessing
{
	public struct NativeHandle48
	{
		static NativeHandle48()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
