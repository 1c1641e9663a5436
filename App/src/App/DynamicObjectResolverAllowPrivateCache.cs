/*
 * Keeps a target list mirroring a source list by listening to the source's collection-change
 * notifications through the WPF weak event pattern. A generic base class uses reflection in its
 * constructor to bind two static listener-registration methods of a manager type. It checks each
 * incoming event by manager, sender and argument type and passes matching ones to DeliverEvent.
 * CollectionSynchronizer replays each change on the target and passes every item through a
 * converter. An optional paired reverse synchronizer is paused while a change is replayed, so the
 * write to the target is not fed back to the source.
 */
namespace App {
    using System;
    
    
    public abstract class WeakEventListenerBase : DisposableObject, System.Windows.IWeakEventListener {
        
        protected abstract bool ReceiveWeakEventCore(System.Type managerType, object sender, System.EventArgs e);
        
        /// <summary>
        /// Forwards straight to the abstract core, so subclasses supply only the handling and
        /// return whether the event was accepted.
        /// </summary>
        public bool ReceiveWeakEvent(System.Type managerType, object sender, System.EventArgs e) {
            return this.ReceiveWeakEventCore(managerType, sender, e);
        }
    }
    
    /// <summary>
    /// TNotifier is what the manager's registration methods accept, TSender and TEventArgs are the
    /// types an event must carry to be delivered, and TManager is the type searched for those
    /// methods.
    /// </summary>
    public abstract class WeakEventManagerBase<TNotifier, TSender, TEventArgs, TManager> : WeakEventListenerBase
        where TNotifier : class
        where TSender : class
        where TEventArgs : class {
        
        private readonly WeakEventManagerBase<TNotifier, TSender, TEventArgs, TManager>.ListenerAction addListener;
        
        private readonly WeakEventManagerBase<TNotifier, TSender, TEventArgs, TManager>.ListenerAction removeListener;
        
        private readonly System.Type managerType;
        
        protected abstract void DeliverEvent(TSender sender, TEventArgs e);
        
        /// <summary>
        /// Binds addListener and removeListener once per instance, so StartListening and
        /// StopListening need no reflection later.
        /// </summary>
        public WeakEventManagerBase() {
            this.managerType = typeof(TManager);
            System.Reflection.MethodInfo c = this.GetManagerMethod(StringTable.GetString(2246));
            // With throwOnBindFailure set to true, a found method whose signature does not fit
            // ListenerAction throws here instead of leaving a null delegate.
            System.Delegate d = System.Delegate.CreateDelegate(typeof(WeakEventManagerBase<TNotifier, TSender, TEventArgs, TManager>.ListenerAction), c, true);
            this.addListener = ((WeakEventManagerBase<TNotifier, TSender, TEventArgs, TManager>.ListenerAction)(d));
            c = this.GetManagerMethod(StringTable.GetString(2269));
            d = System.Delegate.CreateDelegate(typeof(WeakEventManagerBase<TNotifier, TSender, TEventArgs, TManager>.ListenerAction), c, true);
            this.removeListener = ((WeakEventManagerBase<TNotifier, TSender, TEventArgs, TManager>.ListenerAction)(d));
        }
        
        private System.Reflection.MethodInfo GetManagerMethod(string name) {
            return this.managerType.GetMethod(name);
        }
        
        public bool ReceiveWeakEventNotSupported(System.Type managerType, object sender, System.EventArgs e) {
            // Always throws, whatever its arguments.
            throw new System.Exception(StringTable.GetString(2067));
        }
        
        /// <summary>
        /// Returns false, and delivers nothing, when the event comes from another manager type or
        /// when the sender or the arguments cannot be cast. A null sender or null arguments also
        /// fail the cast and are rejected.
        /// </summary>
        protected override bool ReceiveWeakEventCore(System.Type managerType, object sender, System.EventArgs e) {
            TSender c = (sender as TSender);
            TEventArgs d = (e as TEventArgs);
            if ((this.managerType.Equals(managerType) 
                        && ((c != null) 
                        && (d != null)))) {
                this.DeliverEvent(c, d);
                return true;
            }
            return false;
        }
        
        protected void StartListening(TNotifier notifier) {
            this.addListener(notifier, this);
        }
        
        protected void StopListening(TNotifier notifier) {
            this.removeListener(notifier, this);
        }
        
        /// <summary>
        /// A sender that is not a TNotifier, including null, is ignored when throwIfNotNotifier is
        /// false and raises ArgumentException when it is true.
        /// </summary>
        protected void StartListening(TSender sender, bool throwIfNotNotifier) {
            TNotifier c = (sender as TNotifier);
            if ((c != null)) {
                this.addListener(c, this);
            }
            else {
                if (throwIfNotNotifier) {
                    throw new System.ArgumentException(StringTable.GetString(2132), StringTable.GetString(2233));
                }
            }
        }
        
        protected void StopListening(TSender sender, bool throwIfNotNotifier) {
            TNotifier c = (sender as TNotifier);
            if ((c != null)) {
                this.removeListener(c, this);
            }
            else {
                if (throwIfNotNotifier) {
                    throw new System.ArgumentException(StringTable.GetString(2132), StringTable.GetString(2233));
                }
            }
        }
        
        protected void StartListening2(TSender sender) {
            this.StartListening(sender, true);
        }
        
        protected void StopListening2(TSender sender) {
            this.StopListening(sender, true);
        }
        
        private delegate void ListenerAction(TNotifier notifier, System.Windows.IWeakEventListener listener);
    }
    
    public abstract class SyncListBase<TList> : WeakEventManagerBase<System.Collections.Specialized.INotifyCollectionChanged, TList, System.Collections.Specialized.NotifyCollectionChangedEventArgs, System.Collections.Specialized.CollectionChangedEventManager>
        where TList : class {
        
        /// <summary>
        /// Routes events to the virtual hook. A subclass that overrides DeliverEvent itself, as
        /// CollectionSynchronizer does, bypasses OnSourceCollectionChanged.
        /// </summary>
        protected override void DeliverEvent(TList sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
            this.OnSourceCollectionChanged(sender, e);
        }
        
        protected virtual void OnSourceCollectionChanged(TList sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
        }
        
        protected void Synchronize(TList source) {
            this.StartListening(source, true);
        }
        
        protected void StopSynchronizing(TList source) {
            this.StopListening(source, true);
        }
    }
    
    public class CollectionSynchronizer : SyncListBase<System.Collections.IList>, System.IDisposable {
        
        private readonly System.Collections.IList source;
        
        private readonly System.Collections.IList target;
        
        /// <summary>
        /// Applied to every item copied into the target. When no converter is given, a shared
        /// identity converter copies items unchanged.
        /// </summary>
        private readonly System.Converter<object, object> converter;
        
        private CollectionSynchronizer reverseSynchronizer;
        
        /// <summary>
        /// Static, so every instance without its own converter reuses one delegate, created on
        /// first need.
        /// </summary>
        private static System.Converter<object, object> identityConverter;
        
        public CollectionSynchronizer(System.Collections.IList source, System.Collections.IList target, System.Converter<object, object> converter, CollectionSynchronizer reverseSynchronizer) {
            if ((source == null)) {
                throw new System.ArgumentNullException(StringTable.GetString(2298));
            }
            if ((target == null)) {
                throw new System.ArgumentNullException(StringTable.GetString(2319));
            }
            this.source = source;
            this.target = target;
            if ((converter == null)) {
                if ((CollectionSynchronizer.identityConverter == null)) {
                    CollectionSynchronizer.identityConverter = new System.Converter<object, object>(Identity);
                }
                this.converter = CollectionSynchronizer.identityConverter;
            }
            else {
                this.converter = converter;
            }
            // Only a synchronizer without a reverse partner clears and refills the target. With a
            // partner, the target is left as it is and is expected to match the source already.
            this.ReverseSynchronizer = reverseSynchronizer;
            if ((reverseSynchronizer == null)) {
                this.ResetTarget();
            }
            // Listening starts only after the target is filled, so the initial copy is not
            // replayed as change events.
            this.StartListening();
        }
        
        private void StartListening() {
            this.StartListening2(this.source);
        }
        
        private void StopListening() {
            this.StopListening2(this.source);
        }
        
        public CollectionSynchronizer ReverseSynchronizer {
            get {
                return this.reverseSynchronizer;
            }
            set {
                this.reverseSynchronizer = value;
            }
        }
        
        protected override void DeliverEvent(System.Collections.IList sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
            // The target is the reverse synchronizer's source, so pausing it stops the writes
            // below from being copied back into this synchronizer's source.
            if ((this.ReverseSynchronizer != null)) {
                this.ReverseSynchronizer.StopListening();
            }
            switch (e.Action) {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    this.InsertItems(e.NewItems, e.NewStartingIndex);
                    break;
                // Treated as a remove followed by an insert. Example: source [a,b,c] with a moved
                // from 0 to 2. The target drops index 0 to give [b,c], and then index 2 is not
                // below Count 2, so a is appended to give [b,c,a].
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    this.RemoveItems(e.OldItems.Count, e.OldStartingIndex);
                    this.InsertItems(e.NewItems, e.NewStartingIndex);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    this.RemoveItems(e.OldItems.Count, e.OldStartingIndex);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    this.RemoveItems(e.OldItems.Count, e.OldStartingIndex);
                    this.InsertItems(e.NewItems, e.NewStartingIndex);
                    break;
                // Rebuilds the target from the current source contents and does not use the
                // event's item lists.
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    this.ResetTarget();
                    break;
            }
            // Listening resumes even when no case matched. An exception thrown by the list
            // operations above would skip this step.
            if ((this.ReverseSynchronizer != null)) {
                this.ReverseSynchronizer.StartListening();
            }
        }
        
        private void InsertItems(System.Collections.IEnumerable items, int startIndex) {
            // An index at or past the end of the target, or -1 for an add with no reported
            // position, appends instead, because Insert would reject it.
            if (((startIndex < 0) || (startIndex >= this.target.Count))) {
                this.AddItems(items);
                return;
            }
            // Each item goes in just after the previous one, so the inserted items keep their
            // order.
            int index = startIndex;
            foreach (object item in items) {
                this.target.Insert(index, this.converter(item));
                index = (index + 1);
                continue;
            }
        }
        
        private void AddItems(System.Collections.IEnumerable items) {
            foreach (object item in items) {
                this.target.Add(this.converter(item));
                continue;
            }
        }
        
        /// <summary>
        /// Removes at the same index repeatedly, because each removal shifts the later items down.
        /// Example: count 2 at index 1 on [a,b,c,d] removes b and then c, leaving [a,d].
        /// </summary>
        private void RemoveItems(int count, int startIndex) {
            for (int i = 0; (i < count); i = (i + 1)) {
                this.target.RemoveAt(startIndex);
            }
        }
        
        /// <summary>
        /// Clears first so that items in the target with no counterpart in the source do not
        /// survive.
        /// </summary>
        private void ResetTarget() {
            this.target.Clear();
            this.AddItems(this.source);
        }
        
        /// <summary>
        /// Unsubscribes from the source's notifications.
        /// </summary>
        protected override void OnDispose() {
            this.StopListening();
        }
        
        private static object Identity(object item) {
            return item;
        }
    }
}
