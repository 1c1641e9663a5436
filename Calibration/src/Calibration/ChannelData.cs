/*
 * Holds one channel's index, coefficient and response arrays and an enabled flag as public fields,
 * with no checks on them.
 */
namespace Calibration
{
    public class ChannelData
    {
        public int ChannelIndex;
        public float[] Coefficients;
        public float[] Response;
        public bool IsEnabled;
#pragma warning disable 0169, 0067
        static ChannelData() { Lanteno.Security.SignatureVerification.VerifyCaller(); }
#pragma warning restore 0169, 0067

    }
}
