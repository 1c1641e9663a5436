using Lanteno.Dsp2;
using Lanteno.Security;

namespace AudioProcessing
{
	/// <summary>
	/// The C-weighting magnitude (IEC 61672), linear, 1 at 1 kHz: the level-meter weighting that
	/// LinearPhaseFunction, AlternateCombinedFunction and NormalizedValueSource multiply with the
	/// pink-noise slope (SqrtTenFunction) and a crossover band.
	/// </summary>
	public class MagnitudeFunction : FrequencyFunctionBase
	{
		private const double LowPole = 20.6;
		private const double HighPole = 12194.0;

		static MagnitudeFunction()
		{
			SignatureVerification.VerifyCaller();
		}

		public override float[] Evaluate(float[] frequencies, float samplingRate)
		{
			float[] result = new float[frequencies.Length];
			double reference = Weight(1000.0);
			for (int i = 0; i < frequencies.Length; i++)
			{
				result[i] = (float)(Weight(frequencies[i]) / reference);
			}
			return result;
		}

		private static double Weight(double frequency)
		{
			double f2 = frequency * frequency;
			return HighPole * HighPole * f2 / ((f2 + LowPole * LowPole) * (f2 + HighPole * HighPole));
		}
	}
}
