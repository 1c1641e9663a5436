/*
 * Holds one filter's gain, frequency and bandwidth; loading the type runs a caller check.
 */
using Lanteno.Security;

namespace Calibration
{
	public struct FilterBand
	{
		internal float Gain;

		internal float Frequency;

		internal float Bandwidth;

		static FilterBand()
		{
			SignatureVerification.VerifyCaller();
		}
	}
}
