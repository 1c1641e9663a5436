/*
 * Evaluates a response curve at requested frequencies: each frequency is turned into its natural
 * log, looked up against the stored Frequencies/Magnitudes arrays by piecewise quadratic
 * interpolation, and the result is exponentiated. Evaluate snapshots the points into arrays and
 * resets a cursor, and Interpolate advances that cursor across calls. The lock on the instance
 * keeps the cursor and snapshot fields consistent while concurrent callers evaluate.
 */
using System;
using System.Linq;
using System.Threading;
using Lanteno.Dsp2;
using Lanteno.Security;

namespace AudioProcessing
{
	public class InterpolatingFunction : ResponseCurve
	{
		public InterpolatingFunction(PointCollection points) : base(points)
		{
		}

		static InterpolatingFunction()
		{
			SignatureVerification.VerifyCaller();
		}

		public override unsafe float[] Evaluate(float[] frequencies, float samplingRate)
		{
			float[] result = new float[frequencies.Length];
			// With no points the curve is flat, so every output is 1.
			if (this.Frequencies.Count<float>() == 0)
			{
				fixed (float* resultPtr = result)
				{
					IppLibrary.Set(1f, resultPtr, result.Length);
				}
			}
			else
			{
				bool lockTaken = false;
				try
				{
					Monitor.Enter(this, ref lockTaken);
					// The cursor must restart at the first interval on each call because
					// Interpolate only rewinds when x drops below the current lower bound.
					this.lowerIndex = 0;
					this.upperIndex = 1;
					this.xValues = this.Frequencies.ToArray<float>();
					this.yValues = this.Magnitudes.ToArray<float>();
					for (int i = 0; i < frequencies.Length; i++)
					{
						// A zero frequency has no logarithm, so it is mapped to float.Epsilon, a
						// tiny positive x.
						result[i] = (float)Math.Exp((double)this.Interpolate((frequencies[i] == 0f) ? float.Epsilon : ((float)Math.Log((double)frequencies[i]))));
					}
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(this);
					}
				}
			}
			return result;
		}

		private float Interpolate(float x)
		{
			int count = this.xValues.Count<float>();
			// Moves forward from the last interval found, which is fast for ascending inputs; a
			// smaller x resets the search to the start.
			if (this.lowerIndex >= count || this.xValues[this.lowerIndex] > x)
			{
				if (x <= this.xValues[0])
				{
					return this.yValues[0];
				}
				this.upperIndex = 1;
			}
			if (x >= this.xValues[count - 1])
			{
				return this.yValues[count - 1];
			}
			while (this.xValues[this.upperIndex] < x)
			{
				this.upperIndex++;
			}
			this.lowerIndex = this.upperIndex - 1;
			float middle = (this.xValues[this.lowerIndex] + this.xValues[this.upperIndex]) / 2f;
			float t;
			float first;
			float control;
			float last;
			// Each interval is split at its midpoint into two quadratic Bezier halves meeting at
			// the average y. For x from 0 to 2, y from 0 to 4 and x=0.5: middle=1, t=0.5, first=0,
			// control=0, last=2, giving 0.5.
			if (x <= middle)
			{
				t = (x - this.xValues[this.lowerIndex]) / (middle - this.xValues[this.lowerIndex]);
				first = this.yValues[this.lowerIndex];
				control = this.yValues[this.lowerIndex];
				last = (this.yValues[this.lowerIndex] + this.yValues[this.upperIndex]) / 2f;
			}
			else
			{
				t = (x - middle) / (this.xValues[this.upperIndex] - middle);
				first = (this.yValues[this.lowerIndex] + this.yValues[this.upperIndex]) / 2f;
				control = this.yValues[this.upperIndex];
				last = this.yValues[this.upperIndex];
			}
			float s = 1f - t;
			return first * s * s + control * 2f * s * t + last * t * t;
		}

		private int upperIndex;

		private int lowerIndex;

		private float[] xValues;

		private float[] yValues;
	}
}
