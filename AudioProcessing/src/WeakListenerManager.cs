/*
 * Routes ICurveFilter.Changed events to IWeakEventListener objects through one shared manager: the
 * static methods register or unregister a listener for a source, and the overrides attach
 * DeliverEvent to that source or detach it.
 */
using System.Windows;
using Lanteno.Security;

namespace AudioProcessing {
	/// <summary>
	/// Provides a strong-typed <see cref="IWeakEventListener"/> that listens to <see cref="ICurveFilter.Changed"/> events.
	/// </summary>
	public sealed class WeakListenerManager : WeakEventManagerBase {
		public WeakListenerManager() {
		}

		/// <summary>
		/// Runs VerifyCaller once, before the type is first used.
		/// </summary>
		static WeakListenerManager() {
			SignatureVerification.VerifyCaller();
		}

		public static void AddListener(ICurveFilter source, IWeakEventListener listener) {
			GetCurrentManager<WeakListenerManager>().ProtectedAddListener(source, listener);
		}

		public static void RemoveListener(ICurveFilter source, IWeakEventListener listener) {
			GetCurrentManager<WeakListenerManager>().ProtectedRemoveListener(source, listener);
		}

		protected override void StartListening(object source) {
			ICurveFilter typedSource = source as ICurveFilter;
			// A source that is not an ICurveFilter is ignored.
			if (typedSource != null) typedSource.Changed += DeliverEvent;
		}

		protected override void StopListening(object source) {
			ICurveFilter typedSource = source as ICurveFilter;
			if (typedSource != null) typedSource.Changed -= DeliverEvent;
		}
	}
}
