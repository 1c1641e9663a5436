/*
 * Empty struct carrying no data, just a static constructor that runs caller verification.
 */
namespace AudioProcessing
{
	public struct NativeHandle24
	{
		static NativeHandle24()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
