/*
 * Supplies an elevation target curve that can be switched on or off. The static constructor builds
 * a fixed table of 30 points into one shared interpolating function, and each instance samples
 * that function over its own source. Each instance is a two-way source selector whose IsEnabled
 * flag maps directly onto the selector's SelectSource2 flag.
 */
using Lanteno.Dsp2;
using AudioProcessing;
using Lanteno.Core;
using Lanteno.Internal;
namespace Lanteno.MeasurementCalculationPlugin
{
	[System.Runtime.Serialization.DataContractAttribute()]
	public class DolbyElevationTargetCurve : SourceSelector<float>
	{
		private static InterpolatingFunction elevationResponse;
		
		/// <summary>
		/// The first source is a SignalBuffer built from 1f and the source's length, sampling rate,
		/// buffer type and evenness. The second samples elevationResponse over the source; the
		/// static constructor has already set it by the time this runs.
		/// </summary>
		public DolbyElevationTargetCurve(ISignal<float> source) : 
				base(new SignalBuffer(1f, source.Length, source.SamplingRate, source.BufferType
						, source.IsEven, true), new SampledFunction((ICurveFilter)elevationResponse, source))
		{
		}
		
		static DolbyElevationTargetCurve()
		{
			Point[] elevationPoints = new
				Point[] {
					new Point(20d, 0.992087551d),
					new Point(40d, 0.992087551d),
					new Point(80d, 0.992087551d),
					new Point(100d, 0.992087551d),
					new Point(200d, 0.991859141d),
					new Point(400d, 0.991288345d),
					new Point(800d, 0.988894588d),
					new Point(1000d, 0.987074653d),
					new Point(2000d, 0.972411307d),
					new Point(2244d, 0.967609225d),
					new Point(2518d, 0.961944465d),
					new Point(2825d, 0.955542482d),
					new Point(3170d, 0.949073834d),
					new Point(3557d, 0.944604478d),
					new Point(3991d, 0.947327185d),
					new Point(4477d, 0.968835402d),
					new Point(5024d, 1.026951657d),
					new Point(5637d, 1.128106236d),
					new Point(6325d, 1.230835461d),
					new Point(7096d, 1.273649707d),
					new Point(7962d, 1.240794901d),
					new Point(8934d, 1.135141496d),
					new Point(10024d, 0.94330036d),
					new Point(11247d, 0.724352561d),
					new Point(12619d, 0.715896106d),
					new Point(14159d, 0.855953161d),
					new Point(15887d, 0.967052384d),
					new Point(17825d, 1.032642512d),
					new Point(20000d, 1.068562675d),
					new Point(24000d, 1.083926914d)};
			Lanteno.Dsp2.PointCollection elevationCollection = new Lanteno.Dsp2.PointCollection(elevationPoints);
			elevationResponse = new InterpolatingFunction(elevationCollection);
		}
		
		
		/// <summary>
		/// Gets/sets whether filter is active
		/// </summary>
		public bool IsEnabled
		{
			get
			{
				return SelectSource2;
			}
			set
			{
				// Setting the current value again does nothing, so no change event is raised.
				if ((value != SelectSource2))
				{
					SelectSource2 = value;
					RaisePropertyChangedFor(() => IsEnabled);
				}
			}
		}
	}
}
