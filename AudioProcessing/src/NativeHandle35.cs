/*
 * Holds no fields; its static constructor invokes caller verification when the runtime initializes
 * it.
 */
namespace AudioProcessing
{
	public struct NativeHandle35
	{
		static NativeHandle35()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
