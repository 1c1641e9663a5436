/*
 * Holds no fields; its static constructor invokes caller verification when the runtime initializes
 * it.
 */
namespace AudioProcessing
{
	public struct NativeHandle20
	{
		static NativeHandle20()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
