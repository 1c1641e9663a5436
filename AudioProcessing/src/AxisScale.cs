/*
 * Two members, Scale0 and Scale1, with default int values 0 and 1.
 */
using System.Runtime.CompilerServices;
using Lanteno.Core;

namespace AudioProcessing
{
	public enum AxisScale
	{
		Scale0,
		Scale1
	}
}
