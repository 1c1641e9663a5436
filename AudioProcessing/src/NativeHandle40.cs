/*
 * Holds no fields; its static constructor invokes caller verification when the runtime initializes
 * it.
 */
namespace AudioProcessing
{
	public struct NativeHandle40
	{
		static NativeHandle40()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
