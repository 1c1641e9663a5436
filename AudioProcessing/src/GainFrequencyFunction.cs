/*
 * Scales another frequency curve by a gain factor. The source is required and is subscribed to
 * with an ordinary event handler, so its changes are re-raised here as Changed. Changing Value
 * raises PropertyChanged for binding and Changed for consumers of the curve. Evaluate takes the
 * source's values and multiplies them by the current gain.
 */
using System;
using System.ComponentModel;
using System.Threading;
using Lanteno.Core;
using Lanteno.Dsp2;
using Lanteno.Security;

namespace AudioProcessing
{

	public class GainFrequencyFunction : FrequencyFunctionBase, INotifyPropertyChanged
	{
		private ICurveFilter source;

		private float value;

		private PropertyChangedEventHandler propertyChanged;

		public float Value
		{
			get
			{
				return this.value;
			}
			set
			{
				// Exact float comparison: setting the same gain again raises no events, while NaN
				// never compares equal and so notifies on every set.
				if (this.value != value)
				{
					this.value = value;
					OnPropertyChanged(StringResources.GetString(304));
					OnChanged();
				}
			}
		}

		private void OnSourceChanged(object sender, EventArgs e)
		{
			OnChanged();
		}

		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				// Lock-free add that retries Combine and CompareExchange until no other thread has
				// replaced the handler list in between, so concurrent subscriptions are not lost;
				// remove below works the same way.
				PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
				PropertyChangedEventHandler propertyChangedEventHandler2;
				do
				{
					propertyChangedEventHandler2 = propertyChangedEventHandler;
					PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);
					propertyChangedEventHandler = Interlocked.CompareExchange(ref propertyChanged, value2, propertyChangedEventHandler2);
				}
				while ((object)propertyChangedEventHandler != propertyChangedEventHandler2);
			}
			remove
			{
				PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
				PropertyChangedEventHandler propertyChangedEventHandler2;
				do
				{
					propertyChangedEventHandler2 = propertyChangedEventHandler;
					PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);
					propertyChangedEventHandler = Interlocked.CompareExchange(ref propertyChanged, value2, propertyChangedEventHandler2);
				}
				while ((object)propertyChangedEventHandler != propertyChangedEventHandler2);
			}
		}

		public GainFrequencyFunction(ICurveFilter input, float gain)
		{
			if (input == null)
			{
				throw new Exception(StringResources.GetString(3071));
			}
			source = input;
			// A plain event subscription, unlike the weak listeners in the sibling classes, so the
			// source holds a reference to this object.
			source.Changed += OnSourceChanged;
			// Writing the field directly sets the initial gain without raising PropertyChanged or
			// Changed.
			value = gain;
		}

		static GainFrequencyFunction()
		{
			SignatureVerification.VerifyCaller();
		}

		private void OnPropertyChanged(string propertyName)
		{
			NotifyPropertyChangedBase.RaisePropertyChanged(propertyChanged, propertyName, this);
		}

		public override float[] Evaluate(float[] frequencies, float sampleRate)
		{
			float[] result = source.Evaluate(frequencies, sampleRate);
			// Scales the source's returned array in place by the gain value.
			ScalarBuffer.ScaleBuffer(result, value);
			return result;
		}
	}

}
