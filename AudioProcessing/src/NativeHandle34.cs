/*
 * Empty struct carrying no data, just a static constructor that runs caller verification.
 */
namespace AudioProcessing
{
	public struct NativeHandle34
	{
		static NativeHandle34()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
