using System.Linq;
using Lanteno.Dsp2;

namespace AudioProcessing
{
	/// <summary>
	/// A curve through points that is evaluated in two steps a subclass supplies: the slopes at the
	/// points, then the interpolation at the requested frequencies.
	/// </summary>
	public abstract class CurveBase : ResponseCurve
	{
		protected CurveBase ( PointCollection points ) : base ( points )
		{
		}

		protected abstract float[] Slopes ( float[] xs, float[] ys );

		protected abstract float[] Interpolate ( float[] xs, float[] ys, float[] slopes, float[] frequencies );

		public override float[] Evaluate ( float[] frequencies, float samplingRate )
		{
			float[] xs = Frequencies.ToArray ();
			float[] ys = Magnitudes.ToArray ();
			return Interpolate ( xs, ys, Slopes ( xs, ys ), frequencies );
		}
	}
}
