/*
 * Declares an empty struct; sizeof gives one byte, and a static constructor verifies the caller.
 */
namespace AudioProcessing
{
	public struct NativeHandle08
	{
		static NativeHandle08()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
