/*
 * Field-less value type whose static constructor calls the caller verification routine.
 */
namespace AudioProcessing
{
	public struct NativeHandle32
	{
		static NativeHandle32()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
