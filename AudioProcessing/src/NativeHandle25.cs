/*
 * Holds no fields; its static constructor invokes caller verification when the runtime initializes
 * it.
 */
namespace AudioProcessing
{
	public struct NativeHandle25
	{
		static NativeHandle25()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
