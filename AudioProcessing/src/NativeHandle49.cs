/*
 * Empty struct carrying no data, just a static constructor that runs caller verification.
 */
namespace AudioProcessing
{
	public struct NativeHandle49
	{
		static NativeHandle49()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
