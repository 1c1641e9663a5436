/*
 * Declares an empty struct; sizeof gives one byte, and a static constructor verifies the caller.
 */
namespace AudioProcessing
{
	public struct NativeHandle33
	{
		static NativeHandle33()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
