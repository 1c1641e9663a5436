/*
 * Field-less value type whose static constructor calls the caller verification routine.
 */
namespace AudioProcessing
{
	public struct NativeHandle47
	{
		static NativeHandle47()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
