/*
 * Switches between two frequency curves with a flag. Evaluate uses Primary unless UseSecondary is
 * set, and falls back to a constant curve built from 1 when the chosen curve is null. Both curves
 * stay registered as weak listeners, but Changed is raised only for what affects the active curve:
 * replacing it, its own notifications, or flipping the flag.
 */
using System;
using System.Windows;
using Lanteno.Dsp2;
using Lanteno.Security;

namespace AudioProcessing
{

	public class SelectableFrequencyFunction : FrequencyFunctionBase, IWeakEventListener
	{
		private ICurveFilter primary;

		private ICurveFilter secondary;

		private bool useSecondary;

		public ICurveFilter Primary
		{
			get
			{
				return primary;
			}
			set
			{
				if (object.ReferenceEquals(value, primary))
				{
					return;
				}
				if (primary != null)
				{
					WeakListenerManager.RemoveListener(primary, this);
				}
				primary = value;
				if (primary != null)
				{
					WeakListenerManager.AddListener(primary, this);
				}
				// Replacing the primary while the secondary is active leaves the output unchanged,
				// so no Changed is raised; the new curve takes effect when UseSecondary is
				// cleared, which does raise Changed.
				if (!UseSecondary)
				{
					OnChanged();
				}
			}
		}

		public ICurveFilter Secondary
		{
			get
			{
				return secondary;
			}
			set
			{
				if (object.ReferenceEquals(value, secondary))
				{
					return;
				}
				if (secondary != null)
				{
					WeakListenerManager.RemoveListener(secondary, this);
				}
				secondary = value;
				if (secondary != null)
				{
					WeakListenerManager.AddListener(secondary, this);
				}
				if (UseSecondary)
				{
					OnChanged();
				}
			}
		}

		public bool UseSecondary
		{
			get
			{
				return useSecondary;
			}
			set
			{
				if (value != useSecondary)
				{
					useSecondary = value;
					OnChanged();
				}
			}
		}

		/// <summary>
		/// Resolved on every read, so it always follows the current flag and the current filter
		/// fields.
		/// </summary>
		private ICurveFilter Active
		{
			get
			{
				if (!UseSecondary)
				{
					return Primary;
				}
				return Secondary;
			}
		}

		public SelectableFrequencyFunction(ICurveFilter primaryFilter, ICurveFilter secondaryFilter)
		{
			Primary = primaryFilter;
			Secondary = secondaryFilter;
		}

		static SelectableFrequencyFunction()
		{
			SignatureVerification.VerifyCaller();
		}

		public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			// Events from the inactive curve are still reported as handled but raise nothing.
			if (object.ReferenceEquals(sender, Active))
			{
				OnChanged();
			}
			return true;
		}

		public override float[] Evaluate(float[] frequencies, float sampleRate)
		{
			if (Active != null)
			{
				return Active.Evaluate(frequencies, sampleRate);
			}
			// For example, UseSecondary true with Secondary null returns a constant curve built
			// from 1 with frequencies.Length entries.
			return SignalBuffer.ToArray(1f, frequencies.Length);
		}
	}

}
