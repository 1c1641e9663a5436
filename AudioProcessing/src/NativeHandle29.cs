/*
 * Empty struct carrying no data, just a static constructor that runs caller verification.
 */
namespace AudioProcessing
{
	public struct NativeHandle29
	{
		static NativeHandle29()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
