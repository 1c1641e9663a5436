/*
 * Declares an empty struct; sizeof gives one byte, and a static constructor verifies the caller.
 */
namespace AudioProcessing
{
	public struct NativeHandle13
	{
		static NativeHandle13()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
