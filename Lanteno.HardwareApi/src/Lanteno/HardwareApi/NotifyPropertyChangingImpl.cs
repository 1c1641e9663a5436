/*
 * Raises PropertyChanging events that carry both the property name and its incoming value,
 * alongside the change notifications inherited from NotifyPropertyChangedBase; the lambda overload
 * resolves the name and then hands off to the string overload.
 */
namespace Lanteno.HardwareApi
{
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using Lanteno.Core;
    using Support;

    using App;
    [ DataContract() ]
    public class NotifyPropertyChangingImpl : NotifyPropertyChangedBase, INotifyPropertyChanging {
        protected void OnPropertyChanging(string propertyname, object newvalue) {
            // A local copy keeps the null check and the call on the same delegate, even if the
            // last handler unsubscribes in between.
            var changing = PropertyChanging;

            if (changing != null) changing(this, new PropertyChangingValueArgs(propertyname, newvalue));
        }

        /// <summary>
        /// The same, with the property named by a lambda.
        /// </summary>
        protected void OnPropertyChanging<T>(System.Linq.Expressions.Expression<System.Func<T>> property, object newvalue) {
            OnPropertyChanging(ExpressionExtensions.GetDynamicMemberName(property), newvalue);
        }

        public event PropertyChangingEventHandler PropertyChanging;
    }
}
