using System.Collections.Generic;
using System.Runtime.Serialization;
using Lanteno.Core;
using Support;

namespace Lanteno.HardwareApi
{
    /// <summary>
    /// An item that is returned from an EnumParameter
    /// </summary>
    /// <typeparam name="T">The element type of the item returned by the EnumParameter</typeparam>
    [DataContract]
    public class EnumParameterItem<T> : NotifyPropertyChangedBase
        where T : struct
    {
        /// <summary>
        /// 	The value of the element.
        /// </summary>
        [DataMember(Name = "Value")]
        private readonly T _value;

        /// <summary>
        /// 	Construct an enum parameter item from a given value.
        /// </summary>
        /// <param name="value">The value of the enum element.</param>
        public EnumParameterItem(T value)
        {
            _value = value;
        }

        /// <summary>
        /// Built once per item type; values without an entry fall back to ToString in Name.
        /// </summary>
        private static Dictionary<T, string> sMyEnum = EnumNames.CreateParameterList<T>();

        public T Value
        {
            get
            {
                return _value;
            }
        }

        /// <summary>
        /// 	The translated name of the value, for display in a UI.
        /// </summary>
        public virtual string Name
        {
            get
            {
                return (sMyEnum.ContainsKey(_value) ? sMyEnum[_value] : _value.ToString());
            }
        }

        /// <summary>
        /// 	A description of the value for display in a UI.
        /// </summary>
        public virtual string Description
        {
            get
            {
                return Value.ToString();
            }
        }
    }
}
