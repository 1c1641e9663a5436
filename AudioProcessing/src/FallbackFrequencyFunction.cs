/*
 * Passes a frequency curve through while one is set, and otherwise yields a constant curve built
 * from the value 1 with one entry per requested frequency. The source is watched through a weak
 * listener, and changes to it or its replacement raise Changed.
 */
using System;
using System.Windows;
using Lanteno.Dsp2;
using Lanteno.Security;

namespace AudioProcessing
{

	public class FallbackFrequencyFunction : FrequencyFunctionBase, IWeakEventListener
	{
		private ICurveFilter source;

		public ICurveFilter Source
		{
			get
			{
				return source;
			}
			set
			{
				// Null is accepted: it unregisters the old source and switches Evaluate to the
				// constant curve.
				if (object.ReferenceEquals(value, source))
				{
					return;
				}
				if (source != null)
				{
					WeakListenerManager.RemoveListener(source, this);
				}
				source = value;
				if (source != null)
				{
					WeakListenerManager.AddListener(source, this);
				}
				OnChanged();
			}
		}

		public FallbackFrequencyFunction(ICurveFilter input)
		{
			Source = input;
		}

		static FallbackFrequencyFunction()
		{
			SignatureVerification.VerifyCaller();
		}

		public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			OnChanged();
			return true;
		}

		public override float[] Evaluate(float[] frequencies, float sampleRate)
		{
			if (source != null)
			{
				return source.Evaluate(frequencies, sampleRate);
			}
			return SignalBuffer.ToArray(1f, frequencies.Length);
		}
	}

}
