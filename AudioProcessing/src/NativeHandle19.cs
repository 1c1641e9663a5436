/*
 * Empty struct carrying no data, just a static constructor that runs caller verification.
 */
namespace AudioProcessing
{
	public struct NativeHandle19
	{
		static NativeHandle19()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
