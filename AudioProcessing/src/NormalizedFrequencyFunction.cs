/*
 * Wraps a required frequency curve and post-processes each evaluation by calling
 * IppLibrary.ApplyConstant with the value 1 over the source's returned array. Source changes
 * arrive through a plain event subscription and are re-raised as Changed.
 */
using System;
using Lanteno.Dsp2;
using Lanteno.Security;

namespace AudioProcessing
{

	internal class NormalizedFrequencyFunction : FrequencyFunctionBase
	{
		private ICurveFilter source;

		public NormalizedFrequencyFunction(ICurveFilter input)
		{
			if (input == null)
			{
				throw new Exception(StringResources.GetString(3071));
			}
			source = input;
			source.Changed += OnSourceChanged;
		}

		static NormalizedFrequencyFunction()
		{
			SignatureVerification.VerifyCaller();
		}

		private void OnSourceChanged(object sender, EventArgs e)
		{
			OnChanged();
		}

		public override float[] Evaluate(float[] frequencies, float sampleRate)
		{
			float[] values = source.Evaluate(frequencies, sampleRate);
			unsafe
			{
				// Pinning stops the array from moving while native code works through the pointer;
				// the element count passed is the frequency count, not the array length.
				fixed (float* valuesPtr = values)
				{
					IppLibrary.ApplyConstant(1f, valuesPtr, frequencies.Length);
				}
			}
			return values;
		}
	}

}
