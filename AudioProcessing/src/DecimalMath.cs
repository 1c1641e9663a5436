namespace AudioProcessing
{
	/// <summary>
	/// Logarithm, exponential and sine in decimal precision, for ResponseDesigner's decimal sweep.
	/// </summary>
	public static class DecimalMath
	{
		/// <summary>
		/// Pi.
		/// </summary>
		public const decimal Pi = 3.1415926535897932384626433833m;

		private const decimal Ln2 = 0.6931471805599453094172321215m;

		/// <summary>
		/// Natural logarithm of a positive value: the value is halved or doubled into [1, 2), then
		/// ln m = 2 atanh((m - 1) / (m + 1)) is summed as a series.
		/// </summary>
		public static decimal Log(decimal value)
		{
			int exponent = 0;
			while (value >= 2m)
			{
				value /= 2m;
				exponent++;
			}
			while (value < 1m)
			{
				value *= 2m;
				exponent--;
			}
			decimal z = (value - 1m) / (value + 1m);
			decimal z2 = z * z;
			decimal term = z;
			decimal sum = 0m;
			for (int n = 1; term != 0m; n += 2)
			{
				sum += term / n;
				term *= z2;
			}
			return 2m * sum + exponent * Ln2;
		}

		/// <summary>
		/// e to the power of value: e^x = (e^(x / 2^k))^(2^k) with the small power summed as a
		/// Taylor series.
		/// </summary>
		public static decimal Exp(decimal value)
		{
			int halvings = 0;
			while (value > 1m || value < -1m)
			{
				value /= 2m;
				halvings++;
			}
			decimal term = 1m;
			decimal sum = 1m;
			for (int n = 1; term != 0m; n++)
			{
				term = term * value / n;
				sum += term;
			}
			for (int i = 0; i < halvings; i++)
			{
				sum *= sum;
			}
			return sum;
		}

		/// <summary>
		/// Sine of an angle in radians, reduced to [-pi, pi] and summed as a Taylor series.
		/// </summary>
		public static decimal Sin(decimal angle)
		{
			decimal twoPi = 2m * Pi;
			angle -= decimal.Truncate(angle / twoPi) * twoPi;
			if (angle > Pi)
			{
				angle -= twoPi;
			}
			else if (angle < -Pi)
			{
				angle += twoPi;
			}
			decimal a2 = angle * angle;
			decimal term = angle;
			decimal sum = 0m;
			for (int n = 1; term != 0m; n += 2)
			{
				sum += term;
				term = -term * a2 / ((n + 1) * (n + 2));
			}
			return sum;
		}
	}
}
