// Stand-in for WPF's System.Collections.Specialized.CollectionChangedEventManager (WindowsBase).
using System.Windows;

namespace System.Collections.Specialized
{
    public sealed class CollectionChangedEventManager : WeakEventManager
    {
        private CollectionChangedEventManager()
        {
        }

        public static void AddListener(INotifyCollectionChanged source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        public static void RemoveListener(INotifyCollectionChanged source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        private static CollectionChangedEventManager CurrentManager
        {
            get
            {
                Type managerType = typeof(CollectionChangedEventManager);
                lock (managerType)
                {
                    CollectionChangedEventManager manager = (CollectionChangedEventManager)GetCurrentManager(managerType);
                    if (manager == null)
                    {
                        manager = new CollectionChangedEventManager();
                        SetCurrentManager(managerType, manager);
                    }
                    return manager;
                }
            }
        }

        protected override void StartListening(object source)
        {
            ((INotifyCollectionChanged)source).CollectionChanged += OnCollectionChanged;
        }

        protected override void StopListening(object source)
        {
            ((INotifyCollectionChanged)source).CollectionChanged -= OnCollectionChanged;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            DeliverEvent(sender, args);
        }
    }
}
