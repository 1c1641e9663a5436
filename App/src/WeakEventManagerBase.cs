using System.Windows;

/// <summary>
/// Base of the project's weak-event managers: one manager instance per manager type, made on
/// first use and registered with WeakEventManager.
/// </summary>
public abstract class WeakEventManagerBase : WeakEventManager
{
	private static readonly object sync = new object();

	public static T GetCurrentManager<T>() where T : WeakEventManagerBase, new()
	{
		lock (sync)
		{
			T manager = (T)GetCurrentManager(typeof(T));
			if (manager == null)
			{
				manager = new T();
				SetCurrentManager(typeof(T), manager);
			}
			return manager;
		}
	}
}
