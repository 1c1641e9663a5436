/*
 * Holds no fields; its static constructor invokes caller verification when the runtime initializes
 * it.
 */
namespace AudioProcessing
{
	public struct NativeHandle30
	{
		static NativeHandle30()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
