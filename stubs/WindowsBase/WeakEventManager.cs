// Stand-in for WPF's System.Windows.WeakEventManager (WindowsBase). Holds sources and listeners
// weakly; a derived manager subscribes once per source (StartListening) and hands each event to
// DeliverEvent, which passes it to the live listeners of that source.
using System;
using System.Collections.Generic;

namespace System.Windows
{
    public abstract class WeakEventManager
    {
        private static readonly Dictionary<Type, WeakEventManager> managers = new Dictionary<Type, WeakEventManager>();

        private readonly List<SourceEntry> sources = new List<SourceEntry>();

        protected WeakEventManager()
        {
        }

        protected abstract void StartListening(object source);

        protected abstract void StopListening(object source);

        protected static WeakEventManager GetCurrentManager(Type managerType)
        {
            lock (managers)
            {
                WeakEventManager manager;
                managers.TryGetValue(managerType, out manager);
                return manager;
            }
        }

        protected static void SetCurrentManager(Type managerType, WeakEventManager manager)
        {
            lock (managers)
            {
                managers[managerType] = manager;
            }
        }

        protected void ProtectedAddListener(object source, IWeakEventListener listener)
        {
            AddKeyedListener(source, listener, null);
        }

        protected void ProtectedRemoveListener(object source, IWeakEventListener listener)
        {
            RemoveKeyedListener(source, listener, null);
        }

        protected void DeliverEvent(object sender, EventArgs args)
        {
            DeliverEvent(sender, args, null);
        }

        /// <summary>Registers a listener; key narrows the events it receives (null: all).</summary>
        internal void AddKeyedListener(object source, IWeakEventListener listener, string key)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (listener == null) throw new ArgumentNullException("listener");
            bool start = false;
            lock (sources)
            {
                Purge();
                SourceEntry entry = Find(source);
                if (entry == null)
                {
                    entry = new SourceEntry(source);
                    sources.Add(entry);
                    start = true;
                }
                entry.Listeners.Add(new ListenerEntry(listener, key));
            }
            if (start) StartListening(source);
        }

        internal void RemoveKeyedListener(object source, IWeakEventListener listener, string key)
        {
            if (source == null) throw new ArgumentNullException("source");
            bool stop = false;
            lock (sources)
            {
                SourceEntry entry = Find(source);
                if (entry == null) return;
                for (int i = 0; i < entry.Listeners.Count; i++)
                {
                    ListenerEntry l = entry.Listeners[i];
                    if (ReferenceEquals(l.Listener.Target, listener) && l.Key == key)
                    {
                        entry.Listeners.RemoveAt(i);
                        break;
                    }
                }
                entry.Listeners.RemoveAll(l => !l.Listener.IsAlive);
                if (entry.Listeners.Count == 0)
                {
                    sources.Remove(entry);
                    stop = true;
                }
            }
            if (stop) StopListening(source);
        }

        /// <summary>Hands the event to every live listener of sender whose key the filter accepts.</summary>
        internal void DeliverEvent(object sender, EventArgs args, Func<string, bool> accepts)
        {
            List<IWeakEventListener> targets = new List<IWeakEventListener>();
            lock (sources)
            {
                SourceEntry entry = Find(sender);
                if (entry == null) return;
                foreach (ListenerEntry l in entry.Listeners)
                {
                    IWeakEventListener listener = l.Listener.Target as IWeakEventListener;
                    if (listener != null && (accepts == null || accepts(l.Key))) targets.Add(listener);
                }
                entry.Listeners.RemoveAll(l => !l.Listener.IsAlive);
            }
            Type managerType = GetType();
            foreach (IWeakEventListener listener in targets)
            {
                listener.ReceiveWeakEvent(managerType, sender, args);
            }
        }

        private SourceEntry Find(object source)
        {
            foreach (SourceEntry entry in sources)
            {
                if (ReferenceEquals(entry.Source.Target, source)) return entry;
            }
            return null;
        }

        /// <summary>Drops sources that were collected and sources whose listeners all were.</summary>
        private void Purge()
        {
            for (int i = sources.Count - 1; i >= 0; i--)
            {
                SourceEntry entry = sources[i];
                entry.Listeners.RemoveAll(l => !l.Listener.IsAlive);
                object source = entry.Source.Target;
                if (source == null)
                {
                    sources.RemoveAt(i);
                }
                else if (entry.Listeners.Count == 0)
                {
                    sources.RemoveAt(i);
                    StopListening(source);
                }
            }
        }

        private sealed class SourceEntry
        {
            public readonly WeakReference Source;
            public readonly List<ListenerEntry> Listeners = new List<ListenerEntry>();

            public SourceEntry(object source)
            {
                Source = new WeakReference(source);
            }
        }

        private sealed class ListenerEntry
        {
            public readonly WeakReference Listener;
            public readonly string Key;

            public ListenerEntry(IWeakEventListener listener, string key)
            {
                Listener = new WeakReference(listener);
                Key = key;
            }
        }
    }
}
