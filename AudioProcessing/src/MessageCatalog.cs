/*
 * Empty struct used as the pointer target type for the native message catalog calls.
 */
namespace AudioProcessing
{
	public struct MessageCatalog
	{
		static MessageCatalog()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
