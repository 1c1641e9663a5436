using System.Windows;

namespace AudioProcessing {
	/// <summary>
	/// Base of the weak event managers of this assembly (WeakEventRelay, WeakListenerManager): one
	/// manager instance per manager type, made on first use.
	/// </summary>
	public abstract class WeakEventManagerBase : WeakEventManager {
		/// <summary>
		/// Returns the manager registered for <typeparamref name="TManager"/>, registering a new one
		/// the first time.
		/// </summary>
		protected static TManager CurrentManager<TManager>() where TManager : WeakEventManagerBase, new() {
			TManager manager = GetCurrentManager(typeof(TManager)) as TManager;
			if (manager == null) {
				manager = new TManager();
				SetCurrentManager(typeof(TManager), manager);
			}
			return manager;
		}
	}
}
