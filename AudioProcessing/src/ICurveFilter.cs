/*
 * Contract: returns one value per frequency for a scale, and raises Changed.
 */
using System;

namespace AudioProcessing
{
	public interface ICurveFilter
	{
		float[] Evaluate ( float[] frequencies, float scale );

		event EventHandler Changed;
	}
}
