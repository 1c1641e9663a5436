/*
 * Empty struct carrying no data, just a static constructor that runs caller verification.
 */
namespace AudioProcessing
{
	public struct NativeHandle09
	{
		static NativeHandle09()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
