using System;
using Lanteno.Core;
using AudioProcessing;
namespace Lanteno.Internal
{
	/// <summary>
	/// A targetcurve impl, not giving the full range of the default one
	///  </summary>
	public partial class ShelfFilterCurve : CurveModifierBase
	{
		
		private readonly Point startPoint;	// first pnt, determining the part influenced by the cost function
		private readonly Point endPoint;	// last pnt, determining part infleunced by the cost function
		private readonly Point plateauPoint;	// plateau pnt when changing the limit
		private float			cutLimit;
		private float			boostLimit;
		private float cutoffFrequency;
		/// <summary>
		/// The three points are built from the arguments before this body runs, so the stored
		/// fields match them only because the same values are copied here.
		/// </summary>
		public ShelfFilterCurve(ISignal<float> source, ICurveFilter frequencyFunction, float boostLimit, float cutLimit, float cutoffFrequency) : 
				this(source, new Point(GetStartFrequency(cutoffFrequency), 1), new Point(GetEndFrequency(cutoffFrequency), boostLimit), new Point(GetPlateauFrequency(cutLimit), cutLimit), frequencyFunction)
		{
			this.cutLimit = cutLimit;
			this.boostLimit = boostLimit;
			this.cutoffFrequency = cutoffFrequency;
		}
		
		
		private static readonly Point DefaultStartPoint = new Point(10, 1);

		
		private static float GetStartFrequency(float frequency)
		{
			// One octave below the cutoff, e.g. 1000 Hz gives a start at 500 Hz.
			return (frequency/2);
		}
		
		private static float GetEndFrequency(float frequency)
		{
			// About one and a half octaves above the cutoff: 1000 Hz gives an end near 2828 Hz.
			return (float) (2*Math.Sqrt(2)*frequency);
		}
		
		private static float GetPlateauFrequency(float limit)
		{
			// Never below 20 Hz; the plateau only moves up when the cut limit is under 1 (a
			// negative decibel value), e.g. -10 dB gives 35 Hz.
			return System.Math.Max(20f, 20f - (1.5f) * ArrayMath.ToDecibels(limit));
		}
		
		
		/// <summary>
		/// Gets/sets cut db limit. Setting changes limit within this class, 
		/// and points which the user can modify.
		///  </summary>
		public float CutLimit
		{
			get
			{
				return cutLimit;
			}
			set
			{
				cutLimit = value;
				// The plateau frequency and height both follow the cut limit.
				plateauPoint.X = GetPlateauFrequency(cutLimit);
				plateauPoint.Y = cutLimit;
			}
		}
		
		
		/// <summary>
		/// Gets/sets boost limit setting, cut off frequency and mid point remain the same )
		///  </summary>
		public float BoostLimit
		{
			get
			{
				return boostLimit;
			}
			set
			{
				boostLimit = value;
				endPoint.Y = boostLimit;
			}
		}
		
		
		/// <summary>
		/// Gets/sets cutoff freqeuncy for bass filter. Setting it, changes the place of pnts.
		/// </summary>
		public float CutoffFrequency
		{
			get
			{
				return cutoffFrequency;
			}
			set
			{
				cutoffFrequency = value;
				// Start and end move together so the shelf keeps its width relative to the cutoff.
				startPoint.X = GetStartFrequency(cutoffFrequency);
				endPoint.X = GetEndFrequency(cutoffFrequency);
			}
		}
	}
}
