/*
 * Field-less value type whose static constructor calls the caller verification routine.
 */
namespace AudioProcessing
{
	public struct NativeHandle27
	{
		static NativeHandle27()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
