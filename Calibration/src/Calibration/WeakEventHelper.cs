using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using App;

namespace Calibration
{
    /// <summary>
    /// Change notice of static properties. Each type has one notifier object; instances of the type
    /// listen to it through PropertyChangedEventManager, so they hear its static properties change
    /// without being held alive by a static event.
    /// </summary>
    internal static class WeakEventHelper
    {
        private static readonly Dictionary<Type, StaticNotifier> notifiers = new Dictionary<Type, StaticNotifier>();

        /// <summary>
        /// The object that raises the static property changes of the type.
        /// </summary>
        internal static INotifyPropertyChanged GetNotifier(Type type)
        {
            lock (notifiers)
            {
                StaticNotifier notifier;
                if (!notifiers.TryGetValue(type, out notifier))
                {
                    notifier = new StaticNotifier();
                    notifiers[type] = notifier;
                }
                return notifier;
            }
        }

        /// <summary>
        /// Raises the static event (with no sender) and the type's notifier for the property.
        /// </summary>
        internal static void OnStaticPropertyChanged<T>(EventHandler<PropertyChangedEventArgs> handler, Expression<Func<T>> propertyExpression, Type type)
        {
            PropertyChangedEventArgs args = new PropertyChangedEventArgs(propertyExpression.GetDynamicMemberName());
            if (handler != null)
            {
                handler(null, args);
            }
            ((StaticNotifier)GetNotifier(type)).Raise(args);
        }

        private sealed class StaticNotifier : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;

            internal void Raise(PropertyChangedEventArgs args)
            {
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, args);
                }
            }
        }
    }
}
