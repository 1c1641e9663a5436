/*
 * Evaluates two frequency curves at the same points and bounds the first by the second, returning
 * the first curve's array. The second curve is passed to ApplyLimits as the lower limit by
 * default, or as the upper limit when the constructor flag is false. Both inputs are watched
 * through weak listeners, and replacing either one, or a change in either, raises Changed.
 */
using System;
using System.Windows;
using Lanteno.Dsp2;
using Lanteno.Security;

namespace AudioProcessing
{

	public class CombinedFrequencyFunction : FrequencyFunctionBase, IWeakEventListener
	{
		private ICurveFilter first;

		private ICurveFilter second;

		/// <summary>
		/// Fixed at construction; selects the argument slot of ApplyLimits that receives the second
		/// curve.
		/// </summary>
		private readonly bool useLowerLimit;

		public ICurveFilter First
		{
			get
			{
				return first;
			}
			set
			{
				// Assigning the same instance again does nothing, so each filter is registered as
				// a listener only once.
				if (object.ReferenceEquals(first, value))
				{
					return;
				}
				if (first != null)
				{
					WeakListenerManager.RemoveListener(first, this);
				}
				first = value;
				if (first != null)
				{
					WeakListenerManager.AddListener(first, this);
				}
				OnChanged();
			}
		}

		public ICurveFilter Second
		{
			get
			{
				return second;
			}
			set
			{
				if (object.ReferenceEquals(second, value))
				{
					return;
				}
				if (second != null)
				{
					WeakListenerManager.RemoveListener(second, this);
				}
				second = value;
				if (second != null)
				{
					WeakListenerManager.AddListener(second, this);
				}
				OnChanged();
			}
		}

		public CombinedFrequencyFunction(ICurveFilter firstFilter, ICurveFilter secondFilter)
			: this(firstFilter, secondFilter, useLowerLimit: true)
		{
		}

		public CombinedFrequencyFunction(ICurveFilter firstFilter, ICurveFilter secondFilter, bool useLowerLimit)
		{
			First = firstFilter;
			Second = secondFilter;
			this.useLowerLimit = useLowerLimit;
		}

		/// <summary>
		/// Runs once, before the first instance is created or a static member is used.
		/// </summary>
		static CombinedFrequencyFunction()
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
			// Both filters must be set here, since neither is checked for null. ApplyLimits
			// receives the first array as the values to limit, and that same array is returned.
			float[] firstValues = first.Evaluate(frequencies, sampleRate);
			float[] secondValues = second.Evaluate(frequencies, sampleRate);
			if (useLowerLimit)
			{
				LimitedFilter.ApplyLimits(firstValues, secondValues, null);
			}
			else
			{
				LimitedFilter.ApplyLimits(firstValues, null, secondValues);
			}
			return firstValues;
		}
	}

}
