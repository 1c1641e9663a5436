/*
 * Declares an empty struct; sizeof gives one byte, and a static constructor verifies the caller.
 */
namespace AudioProcessing
{
	public struct NativeHandle43
	{
		static NativeHandle43()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
