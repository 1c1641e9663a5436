/*
 * An observable collection of Point values that can be serialized as a data-contract collection;
 * its static constructor runs a caller signature check before first use.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Lanteno.Core;
using Lanteno.Security;

namespace Lanteno.Dsp2
{
	[CollectionDataContract]
	public class PointCollection : ObservableCollection<Point>
	{
		public PointCollection()
		{
		}

		public PointCollection(IEnumerable<Point> points) : base(points)
		{
		}

		static PointCollection()
		{
			SignatureVerification.VerifyCaller();
		}
	}
}
