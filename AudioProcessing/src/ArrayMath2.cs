/*
 * Computes the largest magnitude in a float array, its index, and sums over a whole array or a
 * slice. Each method pins the array with fixed, so the garbage collector cannot move it during the
 * native call, then passes the pointer and element count to a native min/max or sum routine.
 */
using System;

namespace AudioProcessing
{
	public static class ArrayMath2
	{
		public unsafe static float MaxAbsValue(float[] values)
		{
			float max, min;
			fixed (float* source = values)
			{
				ErrorCode status = IppLibrary.ippsMinMax_32f(source, values.Length, &min, &max);
			}
			min = Math.Abs(min);
			// Example: {-5, 3} gives min -5 and max 3; |min| is 5, 3 > 5 fails, so 5 is returned.
			if (max > min)
			{
				return Math.Abs(max);
			}
			return min;
		}
		public unsafe static int MaxAbsIndex(float[] values)
		{
			float max, min;
			int maxIndex, minIndex;
			fixed (float* source = values)
			{
				ErrorCode status = IppLibrary.ippsMinMaxIndx_32f(source, values.Length, &min, &minIndex, &max, &maxIndex);
			}
			// A tie goes to the minimum: {-4, 4} returns the index of -4.
			if (max > Math.Abs(min))
			{
				return maxIndex;
			}
			return minIndex;
		}
		public static float Sum(float[] values)
		{
			return Sum(values, 0, values.Length);
		}
		public unsafe static float Sum(float[] values, int offset, int length)
		{
			float sum;
			fixed (float* source = values)
			{
				// Shifting the pinned pointer by offset sums elements offset through offset +
				// length - 1, so both must stay inside the array.
				ErrorCode status = IppLibrary.ippsSum_32f(source + offset, length, &sum);
				IppStatusException.ThrowIfError(status);
			}
			return sum;
		}
	}
}
