/*
 * Evaluates two frequency curves at the same points, merges them with IppLibrary.CombineInPlace,
 * and returns the first curve's array. Both filters are watched through weak listeners. Any
 * assignment to First or Second raises Changed, including one with the same instance.
 * ReceiveWeakEvent reports an event as handled only when it comes from WeakListenerManager and
 * from one of the two current filters.
 */
using System;
using System.Windows;
using Lanteno.Dsp2;
using Lanteno.Security;

namespace AudioProcessing
{

	public class PairedFrequencyFunction : FrequencyFunctionBase, IWeakEventListener
	{
		private ICurveFilter first;

		private ICurveFilter second;

		public PairedFrequencyFunction(ICurveFilter firstFilter, ICurveFilter secondFilter)
		{
			First = firstFilter;
			Second = secondFilter;
		}

		static PairedFrequencyFunction()
		{
			SignatureVerification.VerifyCaller();
		}

		public ICurveFilter First
		{
			get
			{
				return first;
			}
			set
			{
				// The listener is moved only on a real replacement, but Changed below is raised
				// either way.
				if (!object.ReferenceEquals(value, first))
				{
					if (first != null)
					{
						WeakListenerManager.RemoveListener(first, this);
					}
					first = value;
					if (first != null)
					{
						WeakListenerManager.AddListener(first, this);
					}
				}
				OnChanged();
			}
		}

		public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			if (managerType.Equals(typeof(WeakListenerManager)) && (object.ReferenceEquals(sender, first) || object.ReferenceEquals(sender, second)))
			{
				OnChanged();
				return true;
			}
			// False tells the weak-event manager the event was not handled, for example when the
			// sender is no longer either current filter.
			return false;
		}

		public ICurveFilter Second
		{
			get
			{
				return second;
			}
			set
			{
				if (!object.ReferenceEquals(value, second))
				{
					if (second != null)
					{
						WeakListenerManager.RemoveListener(second, this);
					}
					second = value;
					if (second != null)
					{
						WeakListenerManager.AddListener(second, this);
					}
				}
				OnChanged();
			}
		}

		public override float[] Evaluate(float[] frequencies, float sampleRate)
		{
			// Second is evaluated before first. CombineInPlace receives the second array first and
			// the first array second, and the first array is the one returned.
			float[] secondValues = second.Evaluate(frequencies, sampleRate);
			float[] firstValues = first.Evaluate(frequencies, sampleRate);
			unsafe
			{
				fixed (float* secondPtr = secondValues)
				{
					fixed (float* firstPtr = firstValues)
					{
						ErrorCode status = IppLibrary.CombineInPlace(secondPtr, firstPtr, frequencies.Length);
					}
				}
			}
			return firstValues;
		}
	}

}
