/*
 * Fits a two-piece quadratic shape over one span of magnitudeResponse. It finds a split index
 * where the values cross a threshold halfway between the two normalized-frequency bounds. It then
 * fills the part before the split, and the part from the split onward, with
 * QuadraticSegment.FillSegment. The second piece's first control point is taken from the first
 * piece's last one.
 */
using Lanteno.Dsp2;
using Lanteno.Security;

namespace AudioProcessing
{
	public class CurveSegmentFitter : ResponseCurve
	{
		public CurveSegmentFitter(PointCollection points) : base(points, true, true)
		{
		}

		static CurveSegmentFitter()
		{
			SignatureVerification.VerifyCaller();
		}

		public override void InterpolateSegment(float[] magnitudeResponse, int initIndex, int length, float minimumNormalizedFrequency, float maximumNormalizedFrequency, float passbandErrorP0, float stopbandErrorP2, float[] ultraLowFrequencySlope)
		{
		    var pointsPolynomial = new QuadraticSegment();

            // Example: bounds 0.1 and 0.3 give 0.2. That value is both the crossing threshold for
            // magnitudeResponse and the frequency where the first piece ends and the second
            // starts.
            float maximumAmplitude = (minimumNormalizedFrequency + maximumNormalizedFrequency)/2f;

            int i = length / 2;
            // Walks left from the centre to below the threshold, then right to the crossing; i can
            // reach length, which leaves the second piece empty.
            while (magnitudeResponse[initIndex + i] > maximumAmplitude && i > 0)
            {
                i--;
            }

            while (i < length && magnitudeResponse[initIndex + i] < maximumAmplitude)
            {
                i++;
            }

            pointsPolynomial.P0 = passbandErrorP0;
            pointsPolynomial.P1 = pointsPolynomial.P0;
            pointsPolynomial.P2 = (passbandErrorP0 + stopbandErrorP2) / 2f;

            pointsPolynomial.FillSegment(magnitudeResponse, initIndex, i, minimumNormalizedFrequency, maximumAmplitude, ultraLowFrequencySlope, initIndex);

            // Example: passband 0 and stopband 1 give control points 0, 0, 0.5 for the first piece
            // and 0.5, 1, 1 here, so both pieces share the value 0.5 at index i.
            pointsPolynomial.P0 = pointsPolynomial.P2;
            pointsPolynomial.P1 = stopbandErrorP2;
            pointsPolynomial.P2 = stopbandErrorP2;

            pointsPolynomial.FillSegment(magnitudeResponse, initIndex + i, length - i, maximumAmplitude, maximumNormalizedFrequency, ultraLowFrequencySlope, initIndex + i);
		}
	}
}
