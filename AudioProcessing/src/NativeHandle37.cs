/*
 * Field-less value type whose static constructor calls the caller verification routine.
 */
namespace AudioProcessing
{
	public struct NativeHandle37
	{
		static NativeHandle37()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
