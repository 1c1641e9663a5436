// Stand-in for WPF's System.ComponentModel.PropertyChangedEventManager (WindowsBase).
// A listener added for string.Empty receives every property change of its source; otherwise
// only changes of its property, and changes that name no property.
using System.Windows;

namespace System.ComponentModel
{
    public sealed class PropertyChangedEventManager : WeakEventManager
    {
        private PropertyChangedEventManager()
        {
        }

        public static void AddListener(INotifyPropertyChanged source, IWeakEventListener listener, string propertyName)
        {
            CurrentManager.AddKeyedListener(source, listener, propertyName ?? string.Empty);
        }

        public static void RemoveListener(INotifyPropertyChanged source, IWeakEventListener listener, string propertyName)
        {
            CurrentManager.RemoveKeyedListener(source, listener, propertyName ?? string.Empty);
        }

        private static PropertyChangedEventManager CurrentManager
        {
            get
            {
                Type managerType = typeof(PropertyChangedEventManager);
                lock (managerType)
                {
                    PropertyChangedEventManager manager = (PropertyChangedEventManager)GetCurrentManager(managerType);
                    if (manager == null)
                    {
                        manager = new PropertyChangedEventManager();
                        SetCurrentManager(managerType, manager);
                    }
                    return manager;
                }
            }
        }

        protected override void StartListening(object source)
        {
            ((INotifyPropertyChanged)source).PropertyChanged += OnPropertyChanged;
        }

        protected override void StopListening(object source)
        {
            ((INotifyPropertyChanged)source).PropertyChanged -= OnPropertyChanged;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            string name = args.PropertyName;
            if (string.IsNullOrEmpty(name))
                DeliverEvent(sender, args, null);
            else
                DeliverEvent(sender, args, key => key.Length == 0 || key == name);
        }
    }
}
