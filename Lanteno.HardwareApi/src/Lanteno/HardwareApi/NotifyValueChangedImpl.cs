/*
 * Supplies the DataChanged event and helpers that raise it with ValueChangedEventArgs. The static
 * overloads let any class raise any such handler with its own sender, while the instance overloads
 * use this object and its own event.
 */
using System;
using System.Runtime.Serialization;
using Lanteno.Core;
using Support;

namespace Lanteno.HardwareApi
{
    [DataContract]
    public class NotifyValueChangedImpl : NotifyPropertyChangedBase, IDataChangeNotifier
    {
        public event EventHandler<ValueChangedEventArgs> DataChanged;

        protected void RaiseValueChanged()
        {
            RaiseValueChanged(this, DataChanged, null, null);
        }
        protected void RaiseValueChanged(object oldValue, ValueChangedEventArgs args)
        {
            RaiseValueChanged(this, DataChanged, oldValue, args);
        }
        public static void RaiseValueChanged(object sender, EventHandler<ValueChangedEventArgs> handler)
        {
            RaiseValueChanged(sender, handler, null, null);
        }
        public static void RaiseValueChanged(object sender, EventHandler<ValueChangedEventArgs> handler, object oldValue, ValueChangedEventArgs args)
        {
            // The XOR is true when exactly one argument is null: (null, null) and (value, args)
            // pass, while (value, null) or (null, args) throw.
            if ((oldValue == null) ^ (args == null))
            {
                throw new ArgumentException("Either both oldValue and args must be null or neither");
            }
            EventHandler<ValueChangedEventArgs> tempHandler = handler;
            if (tempHandler != null)
            {
                // The given oldValue and args are wrapped in a new ValueChangedEventArgs; with no
                // subscribers nothing happens.
                tempHandler(sender, new ValueChangedEventArgs(oldValue, args));
            }
        }
    }
}
