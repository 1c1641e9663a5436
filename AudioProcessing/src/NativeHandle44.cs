/*
 * Empty struct carrying no data, just a static constructor that runs caller verification.
 */
namespace AudioProcessing
{
	public struct NativeHandle44
	{
		static NativeHandle44()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
