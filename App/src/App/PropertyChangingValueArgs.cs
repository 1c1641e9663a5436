using System.ComponentModel;

namespace App
{
    /// <summary>
    /// A property-changing notice that also carries the value the property is about to take.
    /// </summary>
    public class PropertyChangingValueArgs : PropertyChangingEventArgs
    {
        private readonly object newValue;

        public PropertyChangingValueArgs(string propertyName, object newValue)
            : base(propertyName)
        {
            this.newValue = newValue;
        }

        public object NewValue
        {
            get { return newValue; }
        }
    }
}
