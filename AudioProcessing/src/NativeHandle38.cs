/*
 * Declares an empty struct; sizeof gives one byte, and a static constructor verifies the caller.
 */
namespace AudioProcessing
{
	public struct NativeHandle38
	{
		static NativeHandle38()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
