using Lanteno.Core;
using AudioProcessing;
namespace Lanteno.Internal
{
	public partial class TargetCurveSet : TargetCurveBase
	{
		/// <summary>
		/// Points from this curve take precedence over all other points.
		/// </summary>
		private SwitchableBuffer<float> customCurveSource;	// custom curve, has point which overrides all other points
		private Lanteno.MeasurementCalculationPlugin.DolbyElevationTargetCurve dolbyElevation;
		private readonly Lanteno.MeasurementCalculationPlugin.BaseTargetCurve baseTargetCurve;	// interpolated base curve
		private readonly Lanteno.MeasurementCalculationPlugin.TargetCurveModifiers targetCurveModifiers;	// editable target curve modifiers from UI
		private Lanteno.Dsp2.InterpolatedCurve interpolatedCurve;	// interpolated, graphed curve
		
		static TargetCurveSet()
		{
			// Runs once before any use of this type; if the check throws, the type cannot be used
			// at all.
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
		
		
		/// <summary>
		/// Sets A source with custom points
		/// </summary>
		public ISignal<float> CustomCurve
		{
			set
			{
				// Assigning replaces the source of the existing holder, so customCurveSource must
				// be set before this is called.
				customCurveSource.Source = value;
			}
		}
		
		
		/// <summary>
		/// Returns dolby elevation curve.
		///  </summary>
		public Lanteno.MeasurementCalculationPlugin.DolbyElevationTargetCurve DolbyElevation
		{
			get
			{
				return dolbyElevation;
			}
		}
		
		
		/// <summary>
		/// 1st coupler's serie, Target curve from caller
		/// </summary>
		public Lanteno.MeasurementCalculationPlugin.BaseTargetCurve BaseTargetCurve
		{
			get
			{
				return baseTargetCurve;
			}
		}
		
		
		/// <summary>
		/// Returns Target curve modifiers being used by this object
		/// </summary>
		public Lanteno.MeasurementCalculationPlugin.TargetCurveModifiers TargetCurveModifiers
		{
			get
			{
				return targetCurveModifiers;
			}
		}
		
		
		/// <summary>
		/// Returns interpolated curve that is created in calculation of target curve.
		///  </summary>
		public Lanteno.Dsp2.InterpolatedCurve InterpolatedCurve
		{
			get
			{
				return interpolatedCurve;
			}
		}
	}
}
