using System.Windows;
using Lanteno.Security;

namespace AudioProcessing {
	/// <summary>
	/// Provides a strong-typed <see cref="IWeakEventListener"/> that listens to <see cref="IChangeNotifier.SamplesChanged"/> events.
	/// </summary>
	public sealed class WeakEventRelay : WeakEventManagerBase {
		/// <summary>
		/// Creates a new instance of <see cref="WeakEventRelay"/>.
		/// </summary>
		public WeakEventRelay() {
		}

		/// <summary>
		/// The static constructor runs SignatureVerification.VerifyCaller once, before any use of
		/// the type, including CurrentManager lookups.
		/// </summary>
		static WeakEventRelay() {
			SignatureVerification.VerifyCaller();
		}

		/// <summary>
		/// Adds a listener.
		/// </summary>
		public static void AddListener(IChangeNotifier source, IWeakEventListener listener) {
			// CurrentManager returns the single manager registered for this type, so all listeners
			// share one subscription per source.
			GetCurrentManager<WeakEventRelay>().ProtectedAddListener(source, listener);
		}

		/// <summary>
		/// Removes a listener.
		/// </summary>
		public static void RemoveListener(IChangeNotifier source, IWeakEventListener listener) {
			GetCurrentManager<WeakEventRelay>().ProtectedRemoveListener(source, listener);
		}

		/// <summary>
		/// Starts listening to the given source.
		/// </summary>
		/// <param name="source">The source to listen to.</param>
		protected override void StartListening(object source) {
			IChangeNotifier typedSource = source as IChangeNotifier;
			// A source that does not implement IChangeNotifier is ignored without error, so adding
			// it registers a listener that never fires.
			if (typedSource != null) typedSource.SamplesChanged += DeliverEvent;
		}

		/// <summary>
		/// Stops listening to the given source.
		/// </summary>
		/// <param name="source">The source to stop listening to.</param>
		protected override void StopListening(object source) {
			IChangeNotifier typedSource = source as IChangeNotifier;
			// Must remove the same DeliverEvent handler added in StartListening, or the source
			// keeps this manager alive.
			if (typedSource != null) typedSource.SamplesChanged -= DeliverEvent;
		}
	}
}
