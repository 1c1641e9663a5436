/*
 * Field-less value type whose static constructor calls the caller verification routine.
 */
namespace AudioProcessing
{
	public struct NativeHandle17
	{
		static NativeHandle17()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
