/*
 * Empty struct carrying no data, just a static constructor that runs caller verification.
 */
namespace AudioProcessing
{
	public struct NativeHandle14
	{
		static NativeHandle14()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
