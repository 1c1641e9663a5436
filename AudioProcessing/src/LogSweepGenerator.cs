/*
 * Builds an exponential sine sweep with phase 2π·T·f1/ln(f2/f1)·((f2/f1)^u − 1), where u ramps
 * from 0 to 1 over the buffer. Both methods compute this same formula into a new array. The first
 * raises each element with Math.Pow in a loop, and the second uses a vectorized power call.
 */
using System;
using Lanteno.Security;

namespace AudioProcessing
{
	public class LogSweepGenerator
	{
		public LogSweepGenerator()
		{
		}

		static LogSweepGenerator()
		{
			SignatureVerification.VerifyCaller();
		}

		public unsafe static float[] GenerateLogSweep(float startFrequency, float endFrequency, int length, float samplingRate)
		{
			// T covers length−1 sample intervals, so 48001 samples at 48000 Hz span exactly 1
			// second.
			float duration = (length - 1) / samplingRate;
			float[] sweep = new float[length];
			float[] phase = new float[length];
			fixed (float* phasePtr = phase)
			{
				// Fills u = 0, 1/(length−1), … , 1 so the sweep starts at startFrequency and ends
				// at endFrequency.
				IppLibrary.VectorSlope(phasePtr, length, 0f, 1f / (length - 1));
				for (int i = 0; i < length; i++)
				{
					phasePtr[i] = (float)Math.Pow(endFrequency / startFrequency, phasePtr[i]);
				}
				IppLibrary.AddC(-1f, phasePtr, length);
				IppLibrary.MulC(6.2831855f * duration * startFrequency / (float)Math.Log(endFrequency / startFrequency), phasePtr, length);
				fixed (float* sweepPtr = sweep)
				{
					IppvmNative.ippsSin_32f_A24(phasePtr, sweepPtr, length);
				}
			}
			return sweep;
		}

		public unsafe static float[] GenerateLogSweepWithInverse(float startFrequency, float endFrequency, int length, float samplingRate)
		{
			float duration = (length - 1) / samplingRate;
			float[] sweep = new float[length];
			float[] phase = new float[length];
			float[] ramp = new float[length];
			fixed (float* sweepPtr = sweep)
			{
				fixed (float* phasePtr = phase)
				{
					fixed (float* rampPtr = ramp)
					{
						IppLibrary.VectorSlope(rampPtr, length, 0f, 1f / (length - 1));
						// The sweep buffer temporarily holds the constant base f2/f1 for the power
						// call and is then overwritten by the sine.
						IppLibrary.Set(endFrequency / startFrequency, sweepPtr, length);
						IppvmNative.ippsPow_32f_A24(sweepPtr, rampPtr, phasePtr, length);
						IppLibrary.AddC(-1f, phasePtr, length);
						IppLibrary.MulC(6.2831855f * duration * startFrequency / (float)Math.Log(endFrequency / startFrequency), phasePtr, length);
						IppvmNative.ippsSin_32f_A24(phasePtr, sweepPtr, length);
					}
				}
			}
			return sweep;
		}
	}
}
