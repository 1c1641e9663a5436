using AudioProcessing;
using Lanteno.MeasurementCalculationPlugin;
namespace Lanteno.Internal
{
	public partial class TargetCurveSet
	{
		/// <summary>
		/// The target on the bins of a source curve: the base target curve, its modifiers and the
		/// interpolated (PEQ) points, times the Dolby elevation curve while that is enabled. A custom
		/// curve, once set, is used instead of all of these; setting it to null goes back to them.
		/// </summary>
		public TargetCurveSet(ISignal<float> source)
		{
			baseTargetCurve = new BaseTargetCurve();
			targetCurveModifiers = new TargetCurveModifiers(new ModifierKind[0], source.SamplingRate);
			interpolatedCurve = new Lanteno.Dsp2.InterpolatedCurve(1000.0, 1.0);
			dolbyElevation = new DolbyElevationTargetCurve(source);
			ISignal<float> computed = new BinaryBuffer(dolbyElevation,
				(ISignal<float>)new SampledFunction(new CompositeFunction(baseTargetCurve, targetCurveModifiers, interpolatedCurve), source));
			customCurveSource = new SwitchableBuffer<float>(computed);
		}

		/// <summary>
		/// The target curve, on the bins of the source curve it was made for.
		/// </summary>
		public ISignal<float> Curve
		{
			get
			{
				return customCurveSource;
			}
		}
	}
}
