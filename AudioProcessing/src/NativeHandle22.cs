/*
 * Field-less value type whose static constructor calls the caller verification routine.
 */
namespace AudioProcessing
{
	public struct NativeHandle22
	{
		static NativeHandle22()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
