using System;
using Lanteno.Core;
using AudioProcessing;
namespace Lanteno.Internal
{
	public partial class ShelfFilterCurve
	{
		private readonly ICurveFilter frequencyFunction;
		private readonly SegmentProcessor boostCurve;
		private readonly SegmentProcessor cutCurve;

		/// <summary>
		/// What a correction has to undo: the source over the frequency function (the wanted
		/// response), kept between the limits. The boost allowed runs from none at the start point
		/// to the boost limit at the end point; the cut allowed from none at 10 Hz to the cut limit
		/// at the plateau point; both evenly in dB over log frequency, and flat beyond their points.
		/// </summary>
		private ShelfFilterCurve(ISignal<float> source, Point startPoint, Point endPoint, Point plateauPoint, ICurveFilter frequencyFunction)
			: base(source)
		{
			this.startPoint = startPoint;
			this.endPoint = endPoint;
			this.plateauPoint = plateauPoint;
			this.frequencyFunction = frequencyFunction;
			boostCurve = new SegmentProcessor(new Lanteno.Dsp2.PointCollection(new Point[] { startPoint, endPoint }));
			cutCurve = new SegmentProcessor(new Lanteno.Dsp2.PointCollection(new Point[] { DefaultStartPoint, plateauPoint }));
			boostCurve.Changed += OnLimitsChanged;
			cutCurve.Changed += OnLimitsChanged;
			frequencyFunction.Changed += OnLimitsChanged;
		}

		protected override float[] BuildValues(ISignal<float> signal)
		{
			float[] values = signal.GetSamples();
			float[] frequencies = ArrayMath.GetFrequencyList(values.Length, signal.SamplingRate);
			float[] wanted = frequencyFunction.Evaluate(frequencies, signal.SamplingRate);
			float[] boost = boostCurve.Evaluate(frequencies, signal.SamplingRate);
			float[] cut = cutCurve.Evaluate(frequencies, signal.SamplingRate);
			for (int i = 0; i < values.Length; i++)
			{
				if (wanted[i] != 0f)
				{
					values[i] /= wanted[i];
				}
				values[i] = Math.Min(Math.Max(values[i], 1f / boost[i]), 1f / cut[i]);
			}
			return values;
		}
	}
}
