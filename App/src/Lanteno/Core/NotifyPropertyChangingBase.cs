/*
 * Adds a PropertyChanging event whose arguments are PropertyChangingValueArgs, which carry the
 * proposed value as well as the property name. The expression overload resolves the name through
 * ExpressionExtensions.GetDynamicMemberName.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Linq.Expressions;
using App;

namespace Lanteno.Core
{
    [DataContract]
    public class NotifyPropertyChangingBase : NotifyPropertyChangedBase
    {
        public NotifyPropertyChangingBase()
        {
        }
        public event PropertyChangingEventHandler PropertyChanging;

   
        protected void RaisePropertyChanging(String propertyName, Object value)
        {
            RaisePropertyChanging(PropertyChanging, propertyName, value, this);
        }

        public static void RaisePropertyChanging<T>(PropertyChangingEventHandler PropertyChanging, Expression <Func <T>> e, Object value, object sender)
        {
            RaisePropertyChanging(PropertyChanging, ExpressionExtensions.GetDynamicMemberName(e), value, sender);
        }

        public static void RaisePropertyChanging(PropertyChangingEventHandler PropertyChanging,  string propertyName, Object value, object sender)
        {
            // The handler arrives as a parameter, so the null check and the call use the same
            // delegate. When there are no subscribers, nothing is raised.
            if (PropertyChanging != null)
                PropertyChanging(sender, new PropertyChangingValueArgs(propertyName, value));
        }

    }
}
