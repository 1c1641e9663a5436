using System.Runtime.Serialization;

namespace Lanteno.Core
{
	/// <summary>
	/// A point of a curve (X: frequency, Y: gain) that tells its listeners when it is moved.
	/// </summary>
	[DataContract]
	public class Point : NotifyPropertyChangedBase
	{
		[DataMember(Name = "X")]
		private double _x;
		[DataMember(Name = "Y")]
		private double _y;

		public Point()
		{
		}

		public Point(double x, double y)
		{
			_x = x;
			_y = y;
		}

		public virtual double X
		{
			get { return _x; }
			set
			{
				if (_x != value)
				{
					_x = value;
					RaisePropertyChanged("X");
				}
			}
		}

		public virtual double Y
		{
			get { return _y; }
			set
			{
				if (_y != value)
				{
					_y = value;
					RaisePropertyChanged("Y");
				}
			}
		}
	}
}
