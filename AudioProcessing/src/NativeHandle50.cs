/*
 * Holds no fields; its static constructor invokes caller verification when the runtime initializes
 * it.
 */
namespace AudioProcessing
{
	public struct NativeHandle50
	{
		static NativeHandle50()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
