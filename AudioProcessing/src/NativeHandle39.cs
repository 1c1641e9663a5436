/*
 * Empty struct carrying no data, just a static constructor that runs caller verification.
 */
namespace AudioProcessing
{
	public struct NativeHandle39
	{
		static NativeHandle39()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
