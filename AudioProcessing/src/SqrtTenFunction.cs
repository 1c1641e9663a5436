/*
 * Computes √10/√f for each frequency, so 10 Hz gives 1 and 1000 Hz gives 0.1.
 */
using Lanteno.Dsp2;
using Lanteno.Security;

namespace AudioProcessing
{
	public class SqrtTenFunction : FrequencyFunctionBase
	{
		public SqrtTenFunction()
		{
		}

		static SqrtTenFunction()
		{
			SignatureVerification.VerifyCaller();
		}

		public override float[] Evaluate(float[] frequencies, float samplingRate)
		{
			return SqrtTenFunction.Evaluate(frequencies);
		}

		public unsafe static float[] Evaluate(float[] frequencies)
		{
			int count = frequencies.Length;
			float[] result = new float[count];
			if (count > 0)
			{
				bool startsAtZero = frequencies[0] == 0f;
				fixed (float* source = frequencies)
				{
					fixed (float* destination = result)
					{
						IppLibrary.Sqrt(source, destination, count);
						// A leading zero frequency copies the next bin's square root, or uses a
						// small positive constant if it is alone, so the reciprocal stays finite.
						if (startsAtZero)
						{
							if (result.Length > 1)
							{
								result[0] = result[1];
							}
							else
							{
								result[0] = 1.4012985e-36f;
							}
						}
						ErrorCode status = IppLibrary.DivCRev(SqrtOfTen, destination, count);
						// Converts a non-success status from the division into an exception.
						IppStatusException.ThrowIfError(status);
					}
				}
			}
			return result;
		}

		private const float SqrtOfTen = 3.1622777f;
	}
}
