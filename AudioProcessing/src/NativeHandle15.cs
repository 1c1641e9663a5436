/*
 * Holds no fields; its static constructor invokes caller verification when the runtime initializes
 * it.
 */
namespace AudioProcessing
{
	public struct NativeHandle15
	{
		static NativeHandle15()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
