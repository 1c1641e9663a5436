/*
 * An empty type whose only behaviour is calling VerifyCaller once, on first use.
 */
namespace Calibration
{
    internal class PlaceholderType
    {
        public PlaceholderType()
        {
        }

        static PlaceholderType()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }
}
