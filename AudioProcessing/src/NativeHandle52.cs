/*
 * Field-less value type whose static constructor calls the caller verification routine.
 */
namespace AudioProcessing
{
	public struct NativeHandle52
	{
		static NativeHandle52()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
