/*
 * Field-less value type whose static constructor calls the caller verification routine.
 */
namespace AudioProcessing
{
	public struct NativeHandle12
	{
		static NativeHandle12()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
