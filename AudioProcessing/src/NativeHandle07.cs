/*
 * Field-less value type whose static constructor calls the caller verification routine.
 */
namespace AudioProcessing
{
	public struct NativeHandle07
	{
		static NativeHandle07()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
