/*
 * Holds no fields; its static constructor invokes caller verification when the runtime initializes
 * it.
 */
namespace AudioProcessing
{
	public struct NativeHandle45
	{
		static NativeHandle45()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
