/*
 * Field-less value type whose static constructor calls the caller verification routine.
 */
namespace AudioProcessing
{
	public struct NativeHandle42
	{
		static NativeHandle42()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
