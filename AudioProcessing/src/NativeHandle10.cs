/*
 * Holds no fields; its static constructor invokes caller verification when the runtime initializes
 * it.
 */
namespace AudioProcessing
{
	public struct NativeHandle10
	{
		static NativeHandle10()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
