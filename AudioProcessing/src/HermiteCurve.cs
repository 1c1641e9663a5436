/*
 * Evaluates the curve at each requested frequency, optionally on log-scaled positions. Each
 * position is matched to its surrounding pair of control points, which are blended with the
 * Hermite weights h00 and h01 only, so each segment eases between the two point values. The result
 * is optionally passed through a magnitude transform. A static constructor calls
 * SignatureVerification.VerifyCaller before first use.
 */
using Lanteno.Dsp2;
using Lanteno.Security;

namespace AudioProcessing
{
	public class HermiteCurve : CurveBase
	{
		public HermiteCurve ( PointCollection points ) : base ( points )
		{
		}

		static HermiteCurve ()
		{
			SignatureVerification.VerifyCaller ();
		}

		protected override float[] Slopes ( float[] xs, float[] ys )
		{
			return null;
		}

		protected override float[] Interpolate ( float[] xs, float[] ys, float[] slopes, float[] frequencies )
		{
			float[] positions;
			if ( UseLogFrequencies )
			{
				positions = ArrayMath.Copy ( frequencies );
				// A zero first frequency is replaced by float.Epsilon so it stays positive before
				// the log step.
				if ( positions[0] == 0f )
				{
					positions[0] = float.Epsilon;
				}
				ComplexLogFilter.ApplyLogInPlace ( positions );
			}
			else
			{
				positions = frequencies;
			}
			
			// lower and upper are passed by ref, so each search starts from the previous segment.
			int lower = 0;
			int upper = 1;
			float[] result = new float[frequencies.Length];

			for ( int i = 0; i < frequencies.Length; i++ )
			{
				ResponseCurve.FindSegment ( positions[i], xs, ref lower, ref upper );
				float width = xs[upper] - xs[lower];
				// Example: points at 100 and 200 and position 150 give t=0.5, h00=h01=0.5, the
				// midpoint average.
				float t = ( positions[i] - xs[lower] ) / width;
				float t2 = t * t;
				float t3 = t2 * t;
				float h00 = 2f * t3 - 3f * t2 + 1f;
				float h01 = -2f * t3 + 3f * t2;
				result[i] = ys[lower] * h00 + ys[upper] * h01;
			}

			if ( LogMagnitudes )
			{
				FloatSpectrumTransform.TransformInPlace ( result );
			}
			return result;
		}
	}
}
