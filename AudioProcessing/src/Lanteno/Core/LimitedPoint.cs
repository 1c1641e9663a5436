/*
 * Clamps a point's X and Y to stored limits: every assignment, the constructor's included, goes
 * through Limit before Point's setter, which reports only a real change.
 */
using System;
using System.Runtime.Serialization;

namespace Lanteno.Core
{
	/// <summary>
	/// A point whose X and Y are kept within limits; a NaN limit is no limit.
	/// </summary>
	[DataContract]
	public class LimitedPoint : Point
	{
		[DataMember(Name = "XMin")]
		private double _xMin;
		[DataMember(Name = "XMax")]
		private double _xMax;
		[DataMember(Name = "YMin")]
		private double _yMin;
		[DataMember(Name = "YMax")]
		private double _yMax;

		/// <summary>
		/// The limits are set before X and Y because the setters read them; left unset they would
		/// be 0 and clamp both coordinates to 0.
		/// </summary>
		public LimitedPoint(double x, double y, double xMin, double xMax, double yMin, double yMax)
		{
			_xMin = xMin;
			_xMax = xMax;
			_yMin = yMin;
			_yMax = yMax;
			X = x;
			Y = y;
		}

		public override double X
		{
			get { return base.X; }
			set { base.X = Limit(value, _xMin, _xMax); }
		}

		public override double Y
		{
			get { return base.Y; }
			set { base.Y = Limit(value, _yMin, _yMax); }
		}

		/// <summary>
		/// NaN bounds are skipped; if min exceeds max, max wins, so 5 with min 6 and max 3 gives 3.
		/// </summary>
		private static double Limit(double value, double min, double max)
		{
			if (!double.IsNaN(min)) value = Math.Max(value, min);
			if (!double.IsNaN(max)) value = Math.Min(value, max);
			return value;
		}
	}
}
