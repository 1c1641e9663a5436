using System;
using System.Collections.Generic;
using System.Linq;

namespace AudioProcessing
{
	/// <summary>
	/// Decibel conversion, the frequency axis of a spectrum and small numeric helpers. A spectrum
	/// of <c>length</c> bins comes from a real transform of 2 * (length - 1) samples, so bin i lies
	/// at i * samplingRate / (2 * (length - 1)).
	/// </summary>
	public static class ArrayMath
	{
		public static float dBToLinear(float decibels)
		{
			return (float)Math.Pow(10.0, decibels / 20.0);
		}

		public static float DecibelsToLinear(float decibels)
		{
			return dBToLinear(decibels);
		}

		public static float ToDecibels(float value)
		{
			return (float)(20.0 * Math.Log10(value));
		}

		/// <summary>
		/// The distance in hertz between two bins of a spectrum of <paramref name="length"/> bins.
		/// </summary>
		public static float GetBinSpacing(int length, float samplingRate)
		{
			return samplingRate / (2f * (length - 1));
		}

		public static float[] CreateFrequencyAxis(int length, float samplingRate)
		{
			float[] frequencies = new float[length];
			FillFrequencies(frequencies, samplingRate);
			return frequencies;
		}

		public static float[] GetFrequencyList(int length, float samplingRate)
		{
			return CreateFrequencyAxis(length, samplingRate);
		}

		/// <summary>
		/// Writes the frequency of each bin into <paramref name="frequencies"/>.
		/// </summary>
		public static void FillFrequencies(float[] frequencies, float samplingRate)
		{
			float spacing = GetBinSpacing(frequencies.Length, samplingRate);
			for (int i = 0; i < frequencies.Length; i++)
			{
				frequencies[i] = i * spacing;
			}
		}

		/// <summary>
		/// The bin nearest to <paramref name="frequency"/>, kept within the spectrum.
		/// </summary>
		public static int FrequencyToIndex(float frequency, int length, float samplingRate)
		{
			int index = (int)Math.Round(frequency / GetBinSpacing(length, samplingRate));
			return Math.Max(0, Math.Min(length - 1, index));
		}

		public static int ToIndex(float frequency, int length, float samplingRate)
		{
			return FrequencyToIndex(frequency, length, samplingRate);
		}

		/// <summary>
		/// The sample nearest to <paramref name="time"/> seconds, kept within the signal.
		/// </summary>
		public static int ConvertTimeToSampleCount(float time, int length, float samplingRate)
		{
			int index = (int)Math.Round(time * samplingRate);
			return Math.Max(0, Math.Min(length - 1, index));
		}

		/// <summary>
		/// A copy of the values as a new array.
		/// </summary>
		public static float[] IFromValues(IEnumerable<float> values)
		{
			return values.ToArray();
		}

		public static float[] Copy(float[] values)
		{
			return (float[])values.Clone();
		}

		/// <summary>
		/// The normalised sinc, sin(pi x) / (pi x), 1 at x = 0.
		/// </summary>
		public static double Sinc(double x)
		{
			if (x == 0.0)
			{
				return 1.0;
			}
			return Math.Sin(Math.PI * x) / (Math.PI * x);
		}

		public static double Acosh(double x)
		{
			return Math.Log(x + Math.Sqrt(x * x - 1.0));
		}
	}
}
